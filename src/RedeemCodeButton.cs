/// <summary>
/// Closes its parent dialog first; then, if a PromotionCodeStore instance exists, it redeems the
/// text entry's formatted text as a code before the base button action runs.
/// </summary>
public class RedeemCodeButton : PushButton
{
    public GuiTextEntry textEntry;

    public override void DoButtonAction()
    {
		DialogController.CloseParentDialog(gameObject);
		
	    if (PromotionCodeStore.Instance != null)
        {
            PromotionCodeStore.Instance.RedeemCode(textEntry.FormattedText);
        }

        base.DoButtonAction();
    }

    public override void InitializeButtonState()
    {
        base.InitializeButtonState();
    }
}
