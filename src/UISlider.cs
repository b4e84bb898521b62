/*
 * Slides the object's local position to a height that depends on device orientation. Start snaps
 * to the position for the orientation GameState reports. Once the reported orientation differs
 * from the stored one, Update interpolates over rate seconds using a Timer, and takes on the new
 * orientation when it finishes.
 */
using UnityEngine;

public class UISlider : MonoBehaviour {
    /// <summary>
    /// Taken from the same GameObject in Start. Without a Timer, Update does nothing.
    /// </summary>
    Timer timer;
    DeviceOrientation orientation;
    Vector3 currentPosition;

    public float rate = 0.5f;

    Vector3 PortraitDestination = new Vector3(0.0f, -30.5f, 0.0f);
    Vector3 PortraitUpsideDownDestination = new Vector3(0.0f, -30.5f, 0.0f);
    Vector3 LandscapeLeftDestination = new Vector3(0.0f, -14.8f, 0.0f);
    Vector3 LandscapeRightDestination = new Vector3(0.0f, -14.8f, 0.0f);

	// Use this for initialization
	void Start () {
        timer = GetComponent(typeof(Timer)) as Timer;
        orientation = GameState.Instance.Orientation;

        // Orientations with no case here, such as face up, leave x and y at zero.
        switch (orientation) {
            case DeviceOrientation.LandscapeLeft:
                currentPosition = LandscapeLeftDestination;
                break;
            case DeviceOrientation.LandscapeRight:
                currentPosition = LandscapeRightDestination;
                break;
            case DeviceOrientation.Portrait:
                currentPosition = PortraitDestination;
                break;
            case DeviceOrientation.PortraitUpsideDown:
                currentPosition = PortraitUpsideDownDestination;
                break;
        }

        // The scene's own z is kept, so only x and y ever move.
        currentPosition.z = gameObject.transform.localPosition.z;
        gameObject.transform.localPosition = currentPosition;
	}
	
	// Update is called once per frame
	void Update () {
        if (orientation == GameState.Instance.Orientation || !timer) {
            return;
        }

        if (!timer.IsTimerRunning()) {
            timer.StartTimer();
        }

        // T is the timer's SmoothTime divided by rate. With rate 0.5, a value of 0.25 gives T 0.5,
        // which is halfway. Past 1 it is clamped and the timer reset, so the next change starts
        // from zero.
        float T = timer.SmoothTime() / rate;
        if (T > 1.0f) {
            T = 1.0f;
            timer.Reset();
        }

        // Landscape left, and any orientation without a case, use the landscape left destination.
        Vector3 destination = LandscapeLeftDestination;
        switch (GameState.Instance.Orientation) {
            case DeviceOrientation.LandscapeRight:
                destination = LandscapeRightDestination;
                break;
            case DeviceOrientation.Portrait:
                destination = PortraitDestination;
                break;
            case DeviceOrientation.PortraitUpsideDown:
                destination = PortraitUpsideDownDestination;
                break;
        }

        Vector3 position = new Vector3();
        position.x = Mathf.Lerp(currentPosition.x, destination.x, T);
        position.y = Mathf.Lerp(currentPosition.y, destination.y, T);
        position.z = currentPosition.z;
        gameObject.transform.localPosition = position;

        // orientation and currentPosition change only on completion, so until then each frame
        // lerps from the same starting point.
        if (T >= 1.0f) {
            orientation = GameState.Instance.Orientation;
            currentPosition = position;
        }
	}
}
