/*
 * Gives this object controller focus at Start unless it sits inside a dialog.
 */
using UnityEngine;

public class GuiSetDefaultFocus : MonoBehaviour
{
    void Start()
    {
        if (!DialogController.IsChildOfDialog(gameObject))
        {
            GuiManager.Instance.ControllerFocus = gameObject;
        }
    }
}
