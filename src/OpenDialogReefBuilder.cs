/// <summary>
/// Opens its dialog like a normal OpenDialogButton, except that a press is ignored while the build
/// screen is dragging an object.
/// </summary>
public class OpenDialogReefBuilder : OpenDialogButton
{

    public override void DoButtonAction()
    {
        if (BuildScreenInputHandler.Instance != null && BuildScreenInputHandler.Instance.IsDragging)
        {
            return;
        }

        base.DoButtonAction();

    }
}
