using UnityEngine;

public class SpeedController : MonoBehaviour {
    /// <summary>
    /// The inverse of UpdateControl: the dial's T of 0 to 1 sets the time scale 0 to 2.
    /// </summary>
    public void SetSpeedControl(float T) {
        Time.timeScale = Mathf.Clamp01(T) * 2;
    }

    void UpdateControl() {
        // Time scale 0 gives T 0 (90 degrees), 1 gives T 0.5 (0 degrees), and 2 or more clamps to
        // -90 degrees.
        float T = Mathf.Clamp01(Time.timeScale / 2);
        transform.localRotation = Quaternion.AngleAxis(Mathf.Lerp(90, -90
        , T), Vector3.forward);
    }

    void Start() {
        UpdateControl();
    }

    void Update() {
        UpdateControl();
    }
}
