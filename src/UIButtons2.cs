/*
 * Keeps a static table of 41 texture rectangles, one per ID value, and draws them through the
 * SpriteRender base class. The first constructor call fills the table and sets a flag, after which
 * every instance and every static method reads the same entries. Callers look up an entry by name
 * through FindIDFromName, by ID, or by raw int index, and PadRect can widen an entry. Each Draw
 * overload passes the slot by reference to AddSprite or AddSpriteRotated, using defZ unless a
 * depth is supplied.
 */
using UnityEngine;

/// <summary>
/// UI Buttons
/// </summary>
public class UIButtons2 : SpriteRender
{
    /// <summary>
    /// Fallback depth for the overloads without z; it is 0 unless given to the constructor.
    /// </summary>
    float defZ = 0;

    /// <summary>
    /// Sets the fallback depth before making sure the shared table is filled.
    /// </summary>
    public UIButtons2(float defaultZ)
    {
        defZ = defaultZ;
        InitializeUVRect();
    }

    /// <summary>
    /// Keeps defZ at 0 and fills the shared table on first use.
    /// </summary>
    public UIButtons2()
    {
        InitializeUVRect();
    }

    /// <summary>
    /// Values are array indices in declaration order, so TOP_MIDDLE_PEBBLE_CRAB_TRAP is slot 0 and
    /// its HIGHLIGHT variant is slot 11. None equals 41 and has no slot.
    /// </summary>
    public enum ID
    {
        TOP_MIDDLE_PEBBLE_CRAB_TRAP,
        TOP_LEFT_MENU_HIGHLIGHT,
        TOP_LEFT_MENU_NORMAL,
        TOP_LEFT_MENU_PUSHED,
        TOP_LEFT_CART_HIGHLIGHT,
        TOP_LEFT_CART_NORMAL,
        TOP_LEFT_CART_PUSHED,
        TOP_RIGHT_EGG,
        STORE_BTN_NORMAL,
        STORE_BTN_GREYED,
        STORE_BTN_PRESSED,
        TOP_MIDDLE_PEBBLE_CRAB_TRAP_HIGHLIGHT,
        BOTTOM_LEFT_ARROW_HIGHLIGHT,
        BOTTOM_LEFT_ARROW_NORMAL,
        BOTTOM_LEFT_ARROW_PUSHED,
        BOTTOM_RIGHT_ARROW_HIGHLIGHT,
        BOTTOM_RIGHT_ARROW_NORMAL,
        BOTTOM_RIGHT_ARROW_PUSHED,
        TOP_MIDDLE_PEBBLE_CRAB_TRAP_PRESSED,
        TOP_MIDDLE_PEBBLE_CRAB_TRAP_DISABLED,
        TOP_MIDDLE_PEBBLE_FISH_FRENZY,
        TOP_MIDDLE_PEBBLE_FISH_FRENZY_HIGHLIGHT,
        TOP_MIDDLE_PEBBLE_FISH_EGGHELP_HIGHLIGHT,
        TOP_MIDDLE_PEBBLE_FISH_EGGHELP,
        TOP_MIDDLE_PEBBLE_FISH_FRENZY_PRESSED,
        TOP_MIDDLE_PEBBLE_FISH_EGGHELP_PRESSED,
        TOP_MIDDLE_PEBBLE_FISH_FRENZY_DISABLED,
        TOP_LEFT_SAND_DOLLAR,
        HOTKEY,
        CURSOR_BURST,
        CURSOR_MENU,
        CURSOR_YELLOW,
        BTN_NEXT_OVER,
        BTN_NEXT_PRESS,
        BTN_NEXT_REG,
        BTN_REPLAY_OVER,
        BTN_REPLAY_PRESS,
        BTN_REPLAY_REG,
        BTN_RETURNSEARCH_OVER,
        BTN_RETURNSEARCH_PRESS,
        BTN_RETURNSEARCH_REG,
        None,
    }

    /// <summary>
    /// Static, so the fill below runs once for all UIButtons2 instances. This table is separate
    /// from the tables of UIButtons and UIButtons3.
    /// </summary>
    static bool initRect = false;
    /// <summary>
    /// Size 41 must match the count of ID values before None, so a new ID needs a larger array.
    /// </summary>
    static Rect[] uvRect = new Rect[41];

    void InitializeUVRect()
    {
            // uvs
            if (initRect)
            {
                return;
            }

            // Set first so that later constructors return early. Static callers reading the table
            // before any construction see only default rects.
            initRect = true;
            uvRect[(int)ID.TOP_MIDDLE_PEBBLE_CRAB_TRAP] = new Rect(0.8671875f, 0.7539063f, 0.9296875f, 0.8603516f);
            uvRect[(int)ID.TOP_LEFT_MENU_HIGHLIGHT] = new Rect(0.8842773f, 0.2529297f, 0.9667969f, 0.3818359f);
            uvRect[(int)ID.TOP_LEFT_MENU_NORMAL] = new Rect(0.08398438f, 0.8144531f, 0.1665039f, 0.9433594f);
            uvRect[(int)ID.TOP_LEFT_MENU_PUSHED] = new Rect(0, 0.8144531f, 0.08251953f, 0.9433594f);
            uvRect[(int)ID.TOP_LEFT_CART_HIGHLIGHT] = new Rect(0.8032227f, 0.6298828f, 0.8886719f, 0.7509766f);
            uvRect[(int)ID.TOP_LEFT_CART_NORMAL] = new Rect(0.8901367f, 0.5058594f, 0.9755859f, 0.6269531f);
            uvRect[(int)ID.TOP_LEFT_CART_PUSHED] = new Rect(0.8032227f, 0.5058594f, 0.8886719f, 0.6269531f);
            uvRect[(int)ID.TOP_RIGHT_EGG] = new Rect(0.3154297f, 0.8623047f, 0.3554688f, 0.9433594f);
            // Coordinates are texture fractions, so 0.25 on the 1024-pixel texture corresponds to
            // 256 pixels.
            uvRect[(int)ID.STORE_BTN_NORMAL] = new Rect(0, 0f, 0.25f, 0.2685547f);
            uvRect[(int)ID.STORE_BTN_GREYED] = new Rect(0, 0.2714844f, 0.25f, 0.5400391f);
            uvRect[(int)ID.STORE_BTN_PRESSED] = new Rect(0, 0.5429688f, 0.25f, 0.8115234f);
            uvRect[(int)ID.TOP_MIDDLE_PEBBLE_CRAB_TRAP_HIGHLIGHT] = new Rect(0.8842773f, 0.3847656f, 0.9506836f, 0.5019531f);
            uvRect[(int)ID.BOTTOM_LEFT_ARROW_HIGHLIGHT] = new Rect(0.2514648f, 0.7587891f, 0.3139648f, 0.9492188f);
            uvRect[(int)ID.BOTTOM_LEFT_ARROW_NORMAL] = new Rect(0.8837891f, 0, 0.9462891f, 0.1904297f);
            uvRect[(int)ID.BOTTOM_LEFT_ARROW_PUSHED] = new Rect(0.3779297f, 0.7587891f, 0.4404297f, 0.9492188f);
            uvRect[(int)ID.BOTTOM_RIGHT_ARROW_HIGHLIGHT] = new Rect(0.8208008f, 0.2529297f, 0.8828125f, 0.4433594f);
            uvRect[(int)ID.BOTTOM_RIGHT_ARROW_NORMAL] = new Rect(0.7573242f, 0.2529297f, 0.8193359f, 0.4433594f);
            uvRect[(int)ID.BOTTOM_RIGHT_ARROW_PUSHED] = new Rect(0.5043945f, 0.7587891f, 0.5664063f, 0.9492188f);
            uvRect[(int)ID.TOP_MIDDLE_PEBBLE_CRAB_TRAP_PRESSED] = new Rect(0.8032227f, 0.8632813f, 0.8657227f, 0.9697266f);
            uvRect[(int)ID.TOP_MIDDLE_PEBBLE_CRAB_TRAP_DISABLED] = new Rect(0.8032227f, 0.7539063f, 0.8657227f, 0.8603516f);
            uvRect[(int)ID.TOP_MIDDLE_PEBBLE_FISH_FRENZY] = new Rect(0.8901367f, 0.6298828f, 0.9570313f, 0.7373047f);
            uvRect[(int)ID.TOP_MIDDLE_PEBBLE_FISH_FRENZY_HIGHLIGHT] = new Rect(0.7226563f, 0.640625f, 0.793457f, 0.7597656f);
            uvRect[(int)ID.TOP_MIDDLE_PEBBLE_FISH_EGGHELP_HIGHLIGHT] = new Rect(0.1679688f, 0.8144531f, 0.2470703f, 0.9462891f);
            uvRect[(int)ID.TOP_MIDDLE_PEBBLE_FISH_EGGHELP] = new Rect(0.6308594f, 0.7617188f, 0.7099609f, 0.8935547f);
            uvRect[(int)ID.TOP_MIDDLE_PEBBLE_FISH_FRENZY_PRESSED] = new Rect(0.7226563f, 0.8730469f, 0.7895508f, 0.9804688f);
            uvRect[(int)ID.TOP_MIDDLE_PEBBLE_FISH_EGGHELP_PRESSED] = new Rect(0.7226563f, 0.5058594f, 0.8017578f, 0.6376953f);
            uvRect[(int)ID.TOP_MIDDLE_PEBBLE_FISH_FRENZY_DISABLED] = new Rect(0.7226563f, 0.7626953f, 0.7895508f, 0.8701172f);
            uvRect[(int)ID.TOP_LEFT_SAND_DOLLAR] = new Rect(0.3154297f, 0.7587891f, 0.3730469f, 0.859375f);
            uvRect[(int)ID.HOTKEY] = new Rect(0.3779297f, 0, 0.5029297f, 0.25f);
            uvRect[(int)ID.CURSOR_BURST] = new Rect(0.2514648f, 0.5058594f, 0.3764648f, 0.7558594f);
            uvRect[(int)ID.CURSOR_MENU] = new Rect(0.6308594f, 0.5058594f, 0.7211914f, 0.7587891f);
            uvRect[(int)ID.CURSOR_YELLOW] = new Rect(0.2514648f, 0.2529297f, 0.3764648f, 0.5029297f);
            uvRect[(int)ID.BTN_NEXT_OVER] = new Rect(0.2514648f, 0, 0.3764648f, 0.25f);
            uvRect[(int)ID.BTN_NEXT_PRESS] = new Rect(0.3779297f, 0.2529297f, 0.5029297f, 0.5029297f);
            uvRect[(int)ID.BTN_NEXT_REG] = new Rect(0.3779297f, 0.5058594f, 0.5029297f, 0.7558594f);
            uvRect[(int)ID.BTN_REPLAY_OVER] = new Rect(0.5043945f, 0, 0.6293945f, 0.25f);
            uvRect[(int)ID.BTN_REPLAY_PRESS] = new Rect(0.6308594f, 0, 0.7558594f, 0.25f);
            uvRect[(int)ID.BTN_REPLAY_REG] = new Rect(0.7573242f, 0, 0.8823242f, 0.25f);
            uvRect[(int)ID.BTN_RETURNSEARCH_OVER] = new Rect(0.5043945f, 0.2529297f, 0.6293945f, 0.5029297f);
            uvRect[(int)ID.BTN_RETURNSEARCH_PRESS] = new Rect(0.6308594f, 0.2529297f, 0.7558594f, 0.5029297f);
            uvRect[(int)ID.BTN_RETURNSEARCH_REG] = new Rect(0.5043945f, 0.5058594f, 0.6293945f, 0.7558594f);
    }


    /// <summary>
    /// Returns 41, the table size; None falls outside it.
    /// </summary>
    public static int Length { get { return uvRect.Length; } }

    //original texture size is 1024 x 1024

    public static void PadRect(ID id, float x, float y)
    {
        // Each edge moves outward by the given amount, so padding by x = 0.5/1024 widens the entry
        // by one texel in total. The change is shared by all instances and accumulates over
        // repeated calls.
        uvRect[(int)id].xMin -= x;
        uvRect[(int)id].xMax += x;
        uvRect[(int)id].yMin -= y;
        uvRect[(int)id].yMax += y;
    }
    /// <summary>
    /// Returns a copy of the struct. Do not pass None, whose value 41 is past the end.
    /// </summary>
    public static Rect GetAtlasRect(ID id)
    {
        return uvRect[(int)id];
    }

    /// <summary>
    /// Raw-index form; valid indices run from 0 to 40.
    /// </summary>
    public Rect GetAtlasRect(int index)
    {
        return uvRect[index];
    }

    /// <summary>
    /// Linear, case-insensitive search over the IDs that have slots.
    /// </summary>
    public static ID FindIDFromName(string name)
    {
        for (int ui = 0; ui < Length; ui++)
        {
            ID i = (ID)ui;

            // For example, "Hotkey" lowercases to "hotkey" and matches HOTKEY at 28. A null name
            // throws at name.ToLower().
            if (i.ToString().ToLower() == name.ToLower())
            {
                return i;
            }
        }

        // No match gives None, which callers must not use as a table index.
        return ID.None;
    }

    public bool DrawSprite(ID id, float x1, float y1, float x2, float y2, float z)
    {
        // Passes the shared slot by ref, not a copy, and returns AddSprite's bool as is.
        return AddSprite(x1, y1, x2, y2, z, ref uvRect[(int)id]);
    }

    public bool DrawSprite(ID id, float x1, float y1, float x2, float y2)
    {
        // Depth falls back to defZ.
        return AddSprite(x1, y1, x2, y2, defZ, ref uvRect[(int)id]);
    }

    /// <summary>
    /// Rotated drawing takes one point, a radius and a rotation instead of two corners.
    /// </summary>
    public bool DrawSpriteRotated(ID id, float x, float y, float z, float radius, float rotation)
    {
        return AddSpriteRotated(x, y, z, radius, rotation, ref uvRect[(int)id]);
    }

    public bool DrawSpriteRotated(ID id, float x, float y, float radius, float rotation)
    {
        return AddSpriteRotated(x, y, defZ, radius, rotation, ref uvRect[(int)id]);
    }

    public bool DrawSpriteRotated(ID id, Vector3 pos, float radius, float rotation)
    {
        // pos.z overrides defZ.
        return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref uvRect[(int)id]);
    }

    /// <summary>
    /// The index-based overloads follow the same pattern, without range checks.
    /// </summary>
    public bool DrawSprite(int index, float x1, float y1, float x2, float y2, float z)
    {
        return AddSprite(x1, y1, x2, y2, z, ref uvRect[index]);
    }

    public bool DrawSpriteRotated(int index, float x, float y, float z, float radius, float rotation)
    {
        return AddSpriteRotated(x, y, z, radius, rotation, ref uvRect[index]);
    }

    public bool DrawSprite(int index, float x1, float y1, float x2, float y2)
    {
        return AddSprite(x1, y1, x2, y2, defZ, ref uvRect[index]);
    }

    public bool DrawSpriteRotated(int index, float x, float y, float radius, float rotation)
    {
        return AddSpriteRotated(x, y, defZ, radius, rotation, ref uvRect[index]);
    }

    public bool DrawSpriteRotated(int index, Vector3 pos, float radius, float rotation)
    {
        return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref uvRect[index]);
    }
}
