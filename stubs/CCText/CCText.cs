// Stand-in for the CCText library's text-mesh component: it keeps its text, font and width, and draws nothing.
using UnityEngine;

public class CCText : MonoBehaviour
{
    private string text = string.Empty;

    private CCFont font;

    private float width;

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    public CCFont Font
    {
        get { return font; }
        set { font = value; }
    }

    /// <summary>
    /// Width of the text block; kept only, nothing is laid out.
    /// </summary>
    public float Width
    {
        get { return width; }
        set { width = value; }
    }

    /// <summary>
    /// Called once from Start; subclasses fill in their text here.
    /// </summary>
    public virtual void Initialize()
    {
    }

    public virtual void OnMonoBehaviorEnable()
    {
    }

    public virtual void OnMonoBehaviorDisable()
    {
    }

    private void OnEnable()
    {
        OnMonoBehaviorEnable();
    }

    private void OnDisable()
    {
        OnMonoBehaviorDisable();
    }

    private void Start()
    {
        Initialize();
    }
}
