/*
 * Stores fifteen texture rectangles, one per ID value, in a static table that the first
 * constructor call fills, and draws them through the SpriteRender base class. Entries are reached
 * by ID, by int index, or by name through FindIDFromName. The Draw overloads pass the chosen slot
 * by reference to AddSprite or AddSpriteRotated, with defZ as the default depth.
 */
using UnityEngine;

/// <summary>
/// UI Buttons
/// </summary>
public class UIButtons3 : SpriteRender
{
    /// <summary>
    /// Depth for the overloads without z; it is 0 by default.
    /// </summary>
    float defZ = 0;

    /// <summary>
    /// Sets the fallback depth, then fills the shared table if this is the first UIButtons3.
    /// </summary>
    public UIButtons3(float defaultZ)
    {
        defZ = defaultZ;
        InitializeUVRect();
    }

    public UIButtons3()
    {
        InitializeUVRect();
    }

    /// <summary>
    /// Declaration order sets the slot index, so BUTTERFLY_MEDIUM is slot 7. None is 15, equal to
    /// the table size, and has no slot.
    /// </summary>
    public enum ID
    {
        BUTTERFLY_SMAL,
        OCT_SMALL,
        OCT_MEDIUM,
        OCT_LARGE,
        PUFFER_SMALL,
        PUFFER_MEDIUM,
        PUFFER_LARGE,
        BUTTERFLY_MEDIUM,
        BUTTERFLY_LARGE,
        GROUPER_SMALL,
        GROUPER_MEDIUM,
        GROUPER_LARGE,
        LIONFISH_SMALL,
        LIONFISH_MEDIUM,
        LIONFISH_LARGE,
        None,
    };

    static bool initRect = false;
    /// <summary>
    /// Size 15 matches the number of ID values before None.
    /// </summary>
    static Rect[] uvRect = new Rect[15];

    void InitializeUVRect()
    {
            // uvs
            if (initRect)
            {
                return;
            }

            // The flag is set first, and the table holds only default rects until a UIButtons3 is
            // constructed.
            initRect = true;
            uvRect[(int)ID.BUTTERFLY_SMAL] = new Rect(0, 0, 0.25f, 0.125f);
            uvRect[(int)ID.OCT_SMALL] = new Rect(0.2529297f, 0, 0.5029297f, 0.125f);
            uvRect[(int)ID.OCT_MEDIUM] = new Rect(0.5058594f, 0, 0.7558594f, 0.125f);
            uvRect[(int)ID.OCT_LARGE] = new Rect(0, 0.1264648f, 0.25f, 0.2514648f);
            uvRect[(int)ID.PUFFER_SMALL] = new Rect(0.2529297f, 0.1264648f, 0.5029297f, 0.2514648f);
            uvRect[(int)ID.PUFFER_MEDIUM] = new Rect(0.5058594f, 0.1264648f, 0.7558594f, 0.2514648f);
            uvRect[(int)ID.PUFFER_LARGE] = new Rect(0, 0.2529297f, 0.25f, 0.3779297f);
            uvRect[(int)ID.BUTTERFLY_MEDIUM] = new Rect(0.2529297f, 0.2529297f, 0.5029297f, 0.3779297f);
            uvRect[(int)ID.BUTTERFLY_LARGE] = new Rect(0.5058594f, 0.2529297f, 0.7558594f, 0.3779297f);
            uvRect[(int)ID.GROUPER_SMALL] = new Rect(0, 0.3793945f, 0.25f, 0.5043945f);
            uvRect[(int)ID.GROUPER_MEDIUM] = new Rect(0.2529297f, 0.3793945f, 0.5029297f, 0.5043945f);
            uvRect[(int)ID.GROUPER_LARGE] = new Rect(0.7587891f, 0, 0.8837891f, 0.0625f);
            uvRect[(int)ID.LIONFISH_SMALL] = new Rect(0.5058594f, 0.3793945f, 0.7558594f, 0.5043945f);
            uvRect[(int)ID.LIONFISH_MEDIUM] = new Rect(0, 0.5058594f, 0.25f, 0.6308594f);
            uvRect[(int)ID.LIONFISH_LARGE] = new Rect(0, 0.6323242f, 0.25f, 0.7573242f);
    }


    public static int Length { get { return uvRect.Length; } }

    //original texture size is 1024 x 1024

    public static void PadRect(ID id, float x, float y)
    {
        // Moves each edge out by the amount, so the entry grows by twice x and twice y for every
        // instance.
        uvRect[(int)id].xMin -= x;
        uvRect[(int)id].xMax += x;
        uvRect[(int)id].yMin -= y;
        uvRect[(int)id].yMax += y;
    }
    public static Rect GetAtlasRect(ID id)
    {
        // Returns a copy of the struct; None would index past the end.
        return uvRect[(int)id];
    }

    public Rect GetAtlasRect(int index)
    {
        return uvRect[index];
    }

    public static ID FindIDFromName(string name)
    {
        // Compares lowercased names, so "oct_large" returns OCT_LARGE (3). "butterfly_small" finds
        // nothing and returns None, because the member is spelled BUTTERFLY_SMAL.
        for (int ui = 0; ui < Length; ui++)
        {
            ID i = (ID)ui;

            if (i.ToString().ToLower() == name.ToLower())
            {
                return i;
            }
        }

        return ID.None;
    }

    public bool DrawSprite(ID id, float x1, float y1, float x2, float y2, float z)
    {
        // The slot is passed by ref, and the bool result comes straight from AddSprite.
        return AddSprite(x1, y1, x2, y2, z, ref uvRect[(int)id]);
    }

    public bool DrawSprite(ID id, float x1, float y1, float x2, float y2)
    {
        // Uses defZ as the depth.
        return AddSprite(x1, y1, x2, y2, defZ, ref uvRect[(int)id]);
    }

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
        // Depth comes from pos.z.
        return AddSpriteRotated(pos.x, pos.y, pos.z, radius, rotation, ref uvRect[(int)id]);
    }

    public bool DrawSprite(int index, float x1, float y1, float x2, float y2, float z)
    {
        // Raw index, not checked; it must be between 0 and 14.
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
