/*
 * Holds one rectangle per ID value in texture (UV) space and draws those rectangles as sprites
 * through the SpriteRender base class. The table is static, so every instance and the static
 * helpers share one copy, which the first constructor call fills. Callers choose an entry by ID or
 * by raw int index and may widen it with PadRect. Each Draw overload hands the chosen entry by
 * reference to AddSprite or AddSpriteRotated, filling in defZ when no depth is given.
 * FindIDFromName turns a text name into an ID, for lookups driven by data.
 */
using UnityEngine;

/// <summary>
/// UI Buttons
/// </summary>
public class UIButtons : SpriteRender
{
    /// <summary>
    /// Depth given to the overloads that take no z. It stays 0 unless the float constructor sets
    /// it, and the Vector3 overloads use pos.z instead.
    /// </summary>
    float defZ = 0;

    /// <summary>
    /// Stores the depth first, then fills the shared table if no earlier instance has done so.
    /// </summary>
    public UIButtons(float defaultZ)
    {
        defZ = defaultZ;
        InitializeUVRect();
    }

    /// <summary>
    /// Leaves defZ at 0, but still calls InitializeUVRect because the static lookups read the same
    /// table.
    /// </summary>
    public UIButtons()
    {
        InitializeUVRect();
    }

    /// <summary>
    /// Each value before None is the array index of its rect. This declaration order, not any
    /// grouping by name, decides which uvRect slot a value reads. None equals 54, one past the last
    /// slot, and has no rect.
    /// </summary>
    public enum ID
    {
        BUILD_UI_GROUPER_HIGHLIGHT,
        BUILD_UI_LONGNOSE_NORMAL,
        BUILD_UI_LONGNOSE_PRESSED,
        BUILD_UI_LONGNOSE_DISABLED,
        BUILD_UI_OCT_HIGHLIGHT,
        BUILD_UI_OCT_NORMAL,
        BUILD_UI_OCT_PRESSED,
        BUILD_UI_OCT_DISABLED,
        BUILD_UI_PUFFER_HIGHLIGHT,
        BUILD_UI_PUFFER_NORMAL,
        BUILD_UI_PUFFER_PRESSED,
        BUILD_UI_GROUPER_NORMAL,
        BUILD_UI_PUFFER_DISABLED,
        BOTTOM_LEFT_MAG_HIGHLIGHT,
        BOTTOM_LEFT_MAG_NORMAL,
        BOTTOM_LEFT_MAG_PUSHED,
        BOTTOM_RIGHT_MAG_HIGHLIGHT,
        BOTTOM_RIGHT_MAG_NORMAL,
        BOTTOM_RIGHT_MAG_PUSHED,
        STORE_EXIT_HIGHLIGHT,
        STORE_EXIT_NORMAL,
        STORE_EXIT_PUSHED,
        BUILD_UI_GROUPER_PRESSED,
        TOP_MIDDLE_ALT,
        BOTTOM_RIGHT_BKG_ALT,
        BOTTOM_LEFT_BKG_ALT,
        SPEED_CONTROL_BKG,
        SPEED_CONTROL_LEVER_HIGHLIGHT,
        SPEED_CONTROL_LEVER_REGULAR,
        SPEED_CONTROL_LEVER_PUSH,
        BUILD_UI_GROUPER_DISABLED,
        BUILD_UI_LIONFISH_HIGHLIGHT,
        BUILD_UI_LIONFISH_NORMAL,
        BUILD_UI_LIONFISH_PRESSED,
        BUILD_UI_LIONFISH_DISABLED,
        BUILD_UI_LONGNOSE_HIGHLIGHT,
        BTN_CLOSE_OVER,
        BTN_CLOSE_PRESS,
        BTN_CLOSE_REG,
        BKG_BUILD_DEFENDERPICT,
        BUILD_BLUEMETER_TILE,
        BKG_BUILD_METER,
        INVADER_STATUS_OVERLAY,
        INVADER_STATUS_OVERLAY_METER,
        ROCK_HOTKEY_0,
        ROCK_HOTKEY_1,
        ROCK_HOTKEY_2,
        ROCK_HOTKEY_3,
        ROCK_HOTKEY_4,
        ROCK_HOTKEY_5,
        ROCK_HOTKEY_6,
        ROCK_HOTKEY_7,
        ROCK_HOTKEY_8,
        ROCK_HOTKEY_9,
        None,
    }
    /// <summary>
    /// Shared by all instances; once it is true, later constructors skip the fill.
    /// </summary>
    static bool initRect = false;
    /// <summary>
    /// Its size, 54, must equal the number of ID values before None, because Length, the
    /// FindIDFromName loop and every assignment below depend on it. A new ID added without growing
    /// the array makes its assignment throw IndexOutOfRangeException.
    /// </summary>
    static Rect[] uvRect = new Rect[54];
    void InitializeUVRect()
    {
            // uvs
            if (initRect)
            {
                return;
            }

            // The flag is set before filling, so the table is written only on the first
            // construction. Until then every slot holds a default Rect, and any PadRect made
            // before that point is overwritten by these assignments.
            initRect = true;
            // Values are fractions of the texture, so on the 1024-pixel texture noted below, 0.125
            // corresponds to 128 pixels.
            uvRect[(int)ID.BUILD_UI_GROUPER_HIGHLIGHT] = new Rect(0.7617188f, 0.128418f, 0.8916016f, 0.2329102f);
            uvRect[(int)ID.BUILD_UI_LONGNOSE_NORMAL] = new Rect(0.2021484f, 0.8334961f, 0.3188477f, 0.9301758f);
            uvRect[(int)ID.BUILD_UI_LONGNOSE_PRESSED] = new Rect(0.2021484f, 0.7353516f, 0.3188477f, 0.8320313f);
            uvRect[(int)ID.BUILD_UI_LONGNOSE_DISABLED] = new Rect(0.2021484f, 0.637207f, 0.3188477f, 0.7338867f);
            uvRect[(int)ID.BUILD_UI_OCT_HIGHLIGHT] = new Rect(0.2021484f, 0.5302734f, 0.3203125f, 0.6357422f);
            uvRect[(int)ID.BUILD_UI_OCT_NORMAL] = new Rect(0.6899414f, 0.3134766f, 0.8022461f, 0.409668f);
            uvRect[(int)ID.BUILD_UI_OCT_PRESSED] = new Rect(0.8037109f, 0.3134766f, 0.9160156f, 0.409668f);
            uvRect[(int)ID.BUILD_UI_OCT_DISABLED] = new Rect(0.5498047f, 0.4116211f, 0.6621094f, 0.5078125f);
            uvRect[(int)ID.BUILD_UI_PUFFER_HIGHLIGHT] = new Rect(0.2021484f, 0.3134766f, 0.3208008f, 0.4204102f);
            uvRect[(int)ID.BUILD_UI_PUFFER_NORMAL] = new Rect(0.3222656f, 0.8168945f, 0.4345703f, 0.9160156f);
            uvRect[(int)ID.BUILD_UI_PUFFER_PRESSED] = new Rect(0.4360352f, 0.4116211f, 0.5483398f, 0.5107422f);
            uvRect[(int)ID.BUILD_UI_GROUPER_NORMAL] = new Rect(0.3222656f, 0.3134766f, 0.4433594f, 0.4101563f);
            uvRect[(int)ID.BUILD_UI_PUFFER_DISABLED] = new Rect(0.3222656f, 0.7163086f, 0.4345703f, 0.8154297f);
            uvRect[(int)ID.BOTTOM_LEFT_MAG_HIGHLIGHT] = new Rect(0.4360352f, 0.7519531f, 0.5224609f, 0.8388672f);
            uvRect[(int)ID.BOTTOM_LEFT_MAG_NORMAL] = new Rect(0.4360352f, 0.840332f, 0.5224609f, 0.9272461f);
            uvRect[(int)ID.BOTTOM_LEFT_MAG_PUSHED] = new Rect(0.5703125f, 0.512207f, 0.6567383f, 0.5991211f);
            uvRect[(int)ID.BOTTOM_RIGHT_MAG_HIGHLIGHT] = new Rect(0.8930664f, 0.128418f, 0.9799805f, 0.215332f);
            uvRect[(int)ID.BOTTOM_RIGHT_MAG_NORMAL] = new Rect(0.4360352f, 0.5751953f, 0.5229492f, 0.6621094f);
            uvRect[(int)ID.BOTTOM_RIGHT_MAG_PUSHED] = new Rect(0.4360352f, 0.6635742f, 0.5229492f, 0.7504883f);
            uvRect[(int)ID.STORE_EXIT_HIGHLIGHT] = new Rect(0.4360352f, 0.512207f, 0.5688477f, 0.5737305f);
            uvRect[(int)ID.STORE_EXIT_NORMAL] = new Rect(0.7978516f, 0.4116211f, 0.9306641f, 0.4731445f);
            uvRect[(int)ID.STORE_EXIT_PUSHED] = new Rect(0.6635742f, 0.4116211f, 0.7963867f, 0.4731445f);
            uvRect[(int)ID.BUILD_UI_GROUPER_PRESSED] = new Rect(0.5673828f, 0.3134766f, 0.6884766f, 0.4101563f);
            uvRect[(int)ID.TOP_MIDDLE_ALT] = new Rect(0.2167969f, 0f, 0.5292969f, 0.07324219f);
            uvRect[(int)ID.BOTTOM_RIGHT_BKG_ALT] = new Rect(0.5307617f, 0f, 0.7426758f, 0.09521484f);
            uvRect[(int)ID.BOTTOM_LEFT_BKG_ALT] = new Rect(0, 0, 0.215332f, 0.1269531f);
            uvRect[(int)ID.SPEED_CONTROL_BKG] = new Rect(0.2021484f, 0.2548828f, 0.4414063f, 0.3120117f);
            uvRect[(int)ID.SPEED_CONTROL_LEVER_HIGHLIGHT] = new Rect(0.1293945f, 0.6835938f, 0.2006836f, 0.8964844f);
            uvRect[(int)ID.SPEED_CONTROL_LEVER_REGULAR] = new Rect(0.1293945f, 0.4692383f, 0.2006836f, 0.6821289f);
            uvRect[(int)ID.SPEED_CONTROL_LEVER_PUSH] = new Rect(0.1293945f, 0.2548828f, 0.2006836f, 0.4677734f);
            uvRect[(int)ID.BUILD_UI_GROUPER_DISABLED] = new Rect(0.4448242f, 0.3134766f, 0.565918f, 0.4101563f);
            uvRect[(int)ID.BUILD_UI_LIONFISH_HIGHLIGHT] = new Rect(0.2021484f, 0.421875f, 0.3198242f, 0.5288086f);
            uvRect[(int)ID.BUILD_UI_LIONFISH_NORMAL] = new Rect(0.3222656f, 0.4116211f, 0.4345703f, 0.5117188f);
            uvRect[(int)ID.BUILD_UI_LIONFISH_PRESSED] = new Rect(0.3222656f, 0.5131836f, 0.4345703f, 0.6132813f);
            uvRect[(int)ID.BUILD_UI_LIONFISH_DISABLED] = new Rect(0.3222656f, 0.6147461f, 0.4345703f, 0.7148438f);
            uvRect[(int)ID.BUILD_UI_LONGNOSE_HIGHLIGHT] = new Rect(0f, 0.8901367f, 0.1240234f, 0.9960938f);

            uvRect[(int)ID.BTN_CLOSE_OVER] = new Rect(0.3291016f, 0.07470703f, 0.3837891f, 0.125f);
            uvRect[(int)ID.BTN_CLOSE_PRESS] = new Rect(0.2729492f, 0.07470703f, 0.3276367f, 0.125f);
            uvRect[(int)ID.BTN_CLOSE_REG] = new Rect(0.2167969f, 0.07470703f, 0.2714844f, 0.125f);

            uvRect[(int)ID.BKG_BUILD_DEFENDERPICT] = new Rect(0f, 0.128418f, 0.1279297f, 0.2563477f);
            uvRect[(int)ID.BUILD_BLUEMETER_TILE] = new Rect(0.3852539f, 0.1049805f, 0.387207f, 0.1191406f);
            uvRect[(int)ID.BKG_BUILD_METER] = new Rect(0.3852539f, 0.07470703f, 0.5288086f, 0.09326172f);
            uvRect[(int)ID.INVADER_STATUS_OVERLAY] = new Rect(0.7441406f, 0f, 0.9418945f, 0.07910156f);
            uvRect[(int)ID.INVADER_STATUS_OVERLAY_METER] = new Rect(0.3852539f, 0.09472656f, 0.3950195f, 0.1035156f);

            // rock # hotkeys
            uvRect[(int)ID.ROCK_HOTKEY_0] = new Rect(0f, 0.2578125f, 0.125f, 0.3828125f);
            // Hotkeys 0 to 4 share an x of 0 and step upward in y, while 5 to 9 share one y band
            // and step along x.
            uvRect[(int)ID.ROCK_HOTKEY_1] = new Rect(0f, 0.3842773f, 0.125f, 0.5092773f);
            uvRect[(int)ID.ROCK_HOTKEY_2] = new Rect(0f, 0.5107422f, 0.125f, 0.6357422f);
            uvRect[(int)ID.ROCK_HOTKEY_3] = new Rect(0f, 0.637207f, 0.125f, 0.762207f);
            uvRect[(int)ID.ROCK_HOTKEY_4] = new Rect(0f, 0.7636719f, 0.125f, 0.8886719f);
            uvRect[(int)ID.ROCK_HOTKEY_5] = new Rect(0.1293945f, 0.128418f, 0.2543945f, 0.253418f);
            uvRect[(int)ID.ROCK_HOTKEY_6] = new Rect(0.2558594f, 0.128418f, 0.3808594f, 0.253418f);
            uvRect[(int)ID.ROCK_HOTKEY_7] = new Rect(0.3823242f, 0.128418f, 0.5073242f, 0.253418f);
            uvRect[(int)ID.ROCK_HOTKEY_8] = new Rect(0.5087891f, 0.128418f, 0.6337891f, 0.253418f);
            uvRect[(int)ID.ROCK_HOTKEY_9] = new Rect(0.6352539f, 0.128418f, 0.7602539f, 0.253418f);
    }

    /// <summary>
    /// Returns 54, the table size, which excludes None; it bounds the search in FindIDFromName.
    /// </summary>
    public static int Length { get { return uvRect.Length; } }

    //original texture size is 1024 x 1024

    public static void PadRect(ID id, float x, float y)
    {
        // Widens the shared entry in place for every instance. Each edge moves out by its amount,
        // so x = 1/1024 grows the rect by 2/1024 across. Calling it twice pads twice, and negative
        // amounts shrink the entry.
        uvRect[(int)id].xMin -= x;
        uvRect[(int)id].xMax += x;
        uvRect[(int)id].yMin -= y;
        uvRect[(int)id].yMax += y;
    }
    /// <summary>
    /// Rect is a struct, so callers get a copy, and editing it leaves the table unchanged. ID.None
    /// indexes past the end and throws.
    /// </summary>
    public static Rect GetAtlasRect(ID id)
    {
        return uvRect[(int)id];
    }

    /// <summary>
    /// Instance counterpart that takes a raw index. The index is not checked, so it must lie
    /// between 0 and Length - 1.
    /// </summary>
    public Rect GetAtlasRect(int index)
    {
        return uvRect[index];
    }

    /// <summary>
    /// Tries every ID from 0 up to Length - 1 and returns the first one whose name matches,
    /// ignoring case.
    /// </summary>
    public static ID FindIDFromName(string name)
    {
        for (int ui = 0; ui < Length; ui++)
        {
            ID i = (ID)ui;

            // Both sides are lowercased, so "store_exit_normal" matches STORE_EXIT_NORMAL and
            // returns value 20. A null name throws NullReferenceException at name.ToLower().
            if (i.ToString().ToLower() == name.ToLower())
            {
                return i;
            }
        }

        // Returned when nothing matches. This also covers the text "None", since the loop stops
        // before that value.
        return ID.None;
    }

    public bool DrawSprite(ID id, float x1, float y1, float x2, float y2, float z)
    {
        // The table slot is passed by ref, so AddSprite works on the shared entry itself rather
        // than a copy. Its bool result is returned unchanged.
        return AddSprite(x1, y1, x2, y2, z, ref uvRect[(int)id]);
    }

    public bool DrawSprite(ID id, float x1, float y1, float x2, float y2)
    {
        // Same as the overload above, but uses the instance's defZ as the depth.
        return AddSprite(x1, y1, x2, y2, defZ, ref uvRect[(int)id]);
    }

    /// <summary>
    /// Takes a single point, a radius and a rotation instead of two corners, and passes them to
    /// AddSpriteRotated along with the slot.
    /// </summary>
    public bool DrawSpriteRotated(ID id, float x, float y, float z, float radius, float rotation)
    {
        return AddSpriteRotated(x, y, z, radius, rotation, ref uvRect[(int)id]);
    }

    public bool DrawSpriteRotated(ID id, float x, float y, float radius, float rotation)
    {
        return AddSpriteRotated(x, y, defZ, radius, rotation, ref uvRect[(int)id]);
    }

    /// <summary>
    /// Depth comes from pos.z, so defZ has no effect here.
    /// </summary>
    public bool DrawSpriteRotated(ID id, Vector3 pos, float radius, float rotation)
    {
        return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref uvRect[(int)id]);
    }

    /// <summary>
    /// The int overloads mirror the ID ones for callers holding raw indices, such as a loop up to
    /// Length. The index is not checked.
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
