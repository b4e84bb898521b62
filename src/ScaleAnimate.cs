/*
 * Scales an object from its starting scale to a target scale over a set time once BeginAnimation
 * is called, optionally fading its material out over the later part and deactivating the object
 * when done.
 */
using UnityEngine;

public class ScaleAnimate : MonoBehaviour {
    public Vector3 destScale;
    public float rate = 0.5f;
    public bool toggleActive = true;
    float startTime;
    bool animating;
    Vector3 startScale;
    public bool fadeOut;
    public float fadeBias;
    
    // Use this for initialization
    void Start() {
        startScale = transform.localScale;
    }
    
    public void BeginAnimation() {
        animating = true;
        startTime = Time.timeSinceLevelLoad;
        if ( toggleActive )
            gameObject.active = true;
    }
    
    // Update is called once per frame
    void Update() {
        if ( !animating ) return;
        // With rate 0.5, progress reaches 0.5 after 0.25 seconds.
        float progress = (Time.timeSinceLevelLoad - startTime) /rate;
        if (progress > 1f) {
            animating = false;
            progress = 1f;
            if (toggleActive)
                gameObject.active = false;
        }
        
        Vector3 newScale = new Vector3(Mathf.Lerp(startScale.x, destScale.x, progress), Mathf.Lerp(startScale.y, destScale.y, progress), Mathf.Lerp(startScale.z, destScale.z, progress));
        transform.localScale = newScale;
        if (fadeOut) {
            float fadeRange = 1f - fadeBias;
            // The fade starts at fadeBias: with bias 0.5, progress 0.75 maps to 0.5, giving alpha
            // 0.5; before the bias no fade is applied.
            progress = (progress - fadeBias)/fadeRange;
            if (progress > 0 ) {
                Color matColor = renderer.material.color;
                matColor.a = 1.0f - progress;
                renderer.material.color = matColor;
            }
        }

    }
}
