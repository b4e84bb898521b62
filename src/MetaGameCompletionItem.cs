/// <summary>
/// A row of the metagame completion list.
/// </summary>
public class MetaGameCompletionItem 
	: UnityEngine.MonoBehaviour
{
	#region public variables
    public UnityEngine.MeshRenderer checkBox;
    public UnityEngine.Material uncheckedMat;
    public UnityEngine.Material checkedMat;

    public LocalizeText titleText;
    public LocalizeText helperText;

    [UnityEngine.HideInInspector]
	public MetagameObject metagameObject;
	#endregion
    public void UpdateItem()
    {
        // Only a name equal to string.Empty is skipped; a null name would still build text IDs.
        if (metagameObject.MetagameName == string.Empty)
        {
            return;
        }

        titleText.textID = "metagame_" + metagameObject.MetagameName + "_title";
        titleText.RebuildText();

        helperText.textID = "metagame_" + metagameObject.MetagameName + "_helper";
        helperText.RebuildText();

        // The helper line is hidden when no localized text exists for its ID.
        if (helperText.Text == string.Empty)
        {
            helperText.renderer.enabled = false;
        }
        else
        {
            helperText.renderer.enabled = true;
        }

        // The box swaps only when it currently shows one of the two known materials (the shared one:
        // the material getter would hand out an instance copy that matches neither).
        if (checkBox.sharedMaterial == uncheckedMat && metagameObject.IsComplete)
        {
            checkBox.material = checkedMat;
        }
        if (checkBox.sharedMaterial == checkedMat && (!metagameObject.IsComplete))
        {
            checkBox.material = uncheckedMat;
        }
    }
}
