/*
 * Swaps one material slot of this object's renderer as the linked GuiObject reports hover, press
 * and release, so a plain mesh can show button states. Start subscribes the four handlers to obj's
 * events, and each handler then runs only when obj raises its event. A handler whose material is
 * unset does nothing, so the last applied material stays.
 */
using UnityEngine;

public class GuiObjUpdater : MonoBehaviour
{

    public Material normal, hover, pressed;
    public GuiObject obj;
    /// <summary>
    /// Index into the renderer's material slots; 0 uses sharedMaterial, and any other value must be
    /// below the renderer's material count.
    /// </summary>
    public int materialID;

    void HoverStart()
    {
        if (hover != null)
        {
            if (materialID == 0)
            {
                gameObject.renderer.sharedMaterial = hover;
            }
            else
            {
                // Renderer.materials returns a copy of the array, so the slot is changed on the
                // copy and the whole array is assigned back.
                Material[] mats = gameObject.renderer.materials;
                mats[materialID] = hover;
                gameObject.renderer.materials = mats;
            }
        }

    }

    void HoverEnd()
    {
        if (normal != null)
        {
            if (materialID == 0)
            {
                gameObject.renderer.sharedMaterial = normal;
            }
            else
            {
                Material[] mats = gameObject.renderer.materials;
                mats[materialID] = normal;
                gameObject.renderer.materials = mats;
            }
        }
    }

    void PressedEvent()
    {
        if (pressed != null)
        {
            if (materialID == 0)
            {
                gameObject.renderer.sharedMaterial = pressed;
            }
            else
            {
                Material[] mats = gameObject.renderer.materials;
                mats[materialID] = pressed;
                gameObject.renderer.materials = mats;
            }
        }
    }

    void ReleasedEvent()
    {
        // Release goes back to the hover material rather than normal; only HoverEnd restores
        // normal.
        if (hover != null)
        {
            if (materialID == 0)
            {
                gameObject.renderer.sharedMaterial = hover;
            }
            else
            {
                Material[] mats = gameObject.renderer.materials;
                mats[materialID] = hover;
                gameObject.renderer.materials = mats;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // obj must be assigned before Start runs, or these subscriptions throw.
        obj.HoverEndEvent += new GuiObject.ObjCallback(HoverEnd);
        obj.HoverStartEvent += new GuiObject.ObjCallback(HoverStart);
        obj.PressedEvent += new GuiObject.ObjCallback(PressedEvent);
        obj.ReleasedEvent += new GuiObject.ObjCallback(ReleasedEvent);
    }

}
