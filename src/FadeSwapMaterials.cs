using UnityEngine;

/// <summary>
/// Changes the renderer's material with a fade: the old material fades out, the new one fades in.
/// A null material fades the old one out and hides the renderer. Asking again for the material
/// already shown or on its way does nothing, so callers may ask every frame (PreviewSelection).
/// </summary>
public class FadeSwapMaterials : MonoBehaviour
{
    /// <summary>
    /// Seconds for each fade, out and in.
    /// </summary>
    public float fadeTime = 0.25f;

    private Material shown;
    private Material target;
    private float alpha = 1.0f;

    void Awake()
    {
        shown = renderer.sharedMaterial;
        target = shown;
    }

    /// <summary>
    /// Fades to material. With waitForFadeOut the new material appears only once the old one has
    /// faded out; without it, the new material replaces the old at once and fades in.
    /// </summary>
    public void SwapMaterial(Material material, bool waitForFadeOut)
    {
        if (material == target)
        {
            return;
        }
        target = material;
        if (!waitForFadeOut)
        {
            ShowTarget();
        }
    }

    void ShowTarget()
    {
        shown = target;
        renderer.sharedMaterial = shown;
        renderer.enabled = shown != null;
        SetAlpha(0);
    }

    void SetAlpha(float a)
    {
        alpha = a;
        if (shown != null)
        {
            // Reading renderer.material gives this renderer its own copy, so the shared material
            // keeps its colour.
            Color color = renderer.material.color;
            color.a = alpha;
            renderer.material.color = color;
        }
    }

    void Update()
    {
        float step = fadeTime > 0 ? Time.deltaTime / fadeTime : 1;
        if (shown != target)
        {
            SetAlpha(Mathf.Clamp01(alpha - step));
            if (alpha <= 0)
            {
                ShowTarget();
            }
        }
        else if (shown != null && alpha < 1)
        {
            SetAlpha(Mathf.Clamp01(alpha + step));
        }
    }
}
