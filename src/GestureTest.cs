/*
 * Runs a fixed series of two-touch cases through GestureUtils.GetGesture once, at Start, and
 * reports each outcome to the Unity console. Each case builds a pair of GestureUtils.Touch values
 * and calls GetGesture. It then checks that the call returned true, that the result array is not
 * null, how many results came back, and which gesture comes first (and second, for the combined
 * cases). Passes go to Debug.Log and most failures go to Debug.LogError.
 */
using UnityEngine;

public class GestureTest : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Every GetGesture call below fills this array; each check reads only the results of the
		// latest call.
		GestureUtils.GestureResult[] out_results;
		GestureUtils.Touch[] touches = new GestureUtils.Touch[2];
		
		touches = new GestureUtils.Touch[2];
		// Both touches get the same second vector, (0,1,0); this case is expected to come back as
		// ScrollVertical.
		touches[0] = new GestureUtils.Touch( new Vector3( 1f, 1f, 0f ), new Vector3( 0f, 1f, 0f ), true );
		touches[1] = new GestureUtils.Touch( new Vector3( 1f, -1f, 0f ), new Vector3( 0f, 1f, 0f ), true );
		if( GestureUtils.GetGesture( touches, out out_results ) )
		{
			if( out_results != null )
			{
				if( out_results.Length > 1 )
					Debug.LogError("Invalid number of responses to pinch zoom "+out_results.Length);
				
				if( out_results[0].gesture != GestureUtils.Gesture.ScrollVertical &&
					out_results[0].scale > 0f )
				{
					Debug.LogError("Scroll Vertical out was expected. "+out_results[0].gesture+" was returned");
				} else {
					Debug.Log("Scroll Vertical out passed");
				}
			} else {
				Debug.LogError("GetGesture returned true but results was null");
			}
		} else {
			Debug.LogError("Unable to detect Scroll Vertical gesture");
		}

		touches = new GestureUtils.Touch[2];
		// Uses the same positions as the case above, with the second vector flipped to (0,-1,0)
		// for both touches.
		touches[0] = new GestureUtils.Touch( new Vector3( 1f, 1f, 0f ), new Vector3( 0f, -1f, 0f ), true );
		touches[1] = new GestureUtils.Touch( new Vector3( 1f, -1f, 0f ), new Vector3( 0f, -1f, 0f ), true );
		if( GestureUtils.GetGesture( touches, out out_results ) )
		{
			if( out_results != null )
			{
				if( out_results.Length > 1 )
					Debug.LogError("Invalid number of responses to pinch zoom "+out_results.Length);
				
				if( out_results[0].gesture != GestureUtils.Gesture.ScrollVertical &&
					out_results[0].scale < 0f )
				{
					Debug.LogError("Scroll Vertical out was expected. "+out_results[0].gesture+" was returned");
				} else {
					Debug.Log("Scroll vertical out passed");
				}
			} else {
				Debug.LogError("GetGesture returned true but results was null");
			}
		} else {
			Debug.LogError("Unable to detect scroll vertical gesture");
		}

		// Reuses the array from the previous case; both entries are overwritten, so nothing
		// carries over. Each second vector points from its touch toward the other touch, e.g. the
		// touch at (-1,1) gets (1,-1), and the case is expected to be PinchZoomIn.
		touches[0] = new GestureUtils.Touch( new Vector3( -1f, 1f, 0f ), new Vector3( 1f, -1f, 0f ), true );
		touches[1] = new GestureUtils.Touch( new Vector3( 1f, -1f, 0f ), new Vector3( -1f, 1f, 0f ), true );
		if( GestureUtils.GetGesture( touches, out out_results ) )
		{
			if( out_results != null )
			{
				if( out_results.Length > 1 )
					Debug.LogError("Invalid number of responses to pinch zoom");
			
				if( out_results[0].gesture != GestureUtils.Gesture.PinchZoomIn )
				{
					Debug.LogError("Pinch zoom in was expected. "+out_results[0].gesture+" was returned");
				} else {
					Debug.Log("Pinch zoom in passed");
				}
			} else {
				Debug.LogError("GetGesture returned true but results was null");
			}
		} else {
			Debug.LogError("Unable to detect Pinch Zoom in gesture");
		}
		
		touches = new GestureUtils.Touch[2];
		// Each second vector equals its touch's position, so it points away from the other touch;
		// this case is expected to be PinchZoomOut.
		touches[0] = new GestureUtils.Touch( new Vector3( -1f, 1f, 0f ), new Vector3( -1f, 1f, 0f ), true );
		touches[1] = new GestureUtils.Touch( new Vector3( 1f, -1f, 0f ), new Vector3( 1f, -1f, 0f ), true );
		if( GestureUtils.GetGesture( touches, out out_results ) )
		{
			if( out_results != null )
			{
				if( out_results.Length > 1 )
					Debug.LogError("Invalid number of responses to pinch zoom "+out_results.Length);
			
				if( out_results[0].gesture != GestureUtils.Gesture.PinchZoomOut )
				{
					Debug.LogError("Pinch zoom out was expected. "+out_results[0].gesture+" was returned");
				} else {
					Debug.Log("Pinch zoom out passed");
				}
			} else {
				Debug.LogError("GetGesture returned true but results was null");
			}
		} else {
			Debug.LogError("Unable to detect Pinch Zoom out gesture");
		}
		
		touches = new GestureUtils.Touch[2];
		// The touches sit left and right of the origin. The left one gets (0,1) and the right one
		// (0,-1), so they move in opposite directions at right angles to the line between them;
		// this case is expected to be RotateCW.
		touches[0] = new GestureUtils.Touch( new Vector3( -1f, 0f, 0f ), new Vector3( 0f, 1f, 0f ), true );
		touches[1] = new GestureUtils.Touch( new Vector3( 1f, 0f, 0f ), new Vector3( 0f, -1f, 0f ), true );
		if( GestureUtils.GetGesture( touches, out out_results ) )
		{
			if( out_results != null )
			{
				if( out_results.Length > 1 )
					Debug.LogError("Invalid number of responses to pinch zoom "+out_results.Length);
			
				if( out_results[0].gesture != GestureUtils.Gesture.RotateCW )
				{
					Debug.LogError("Rotate CW was expected. "+out_results[0].gesture+" was returned");
				} else {
					Debug.Log("Rotate CW passed");
				}
			} else {
				Debug.LogError("GetGesture returned true but results was null");
			}
		} else {
			Debug.LogError("Unable to detect Rotate CW out gesture");
		}
		
		touches = new GestureUtils.Touch[2];
		// Mirrors the previous case: the left touch gets (0,-1) and the right touch gets (0,1),
		// and the case is expected to be RotateCCW.
		touches[0] = new GestureUtils.Touch( new Vector3( -1f, 0f, 0f ), new Vector3( 0f, -1f, 0f ), true );
		touches[1] = new GestureUtils.Touch( new Vector3( 1f, 0f, 0f ), new Vector3( 0f, 1f, 0f ), true );
		if( GestureUtils.GetGesture( touches, out out_results ) )
		{
			if( out_results != null )
			{
				if( out_results.Length > 1 )
					Debug.Log("Invalid number of responses to pinch zoom "+out_results.Length);
			
				if( out_results[0].gesture != GestureUtils.Gesture.RotateCCW )
				{
					Debug.LogError("Rotate CCW was expected. "+out_results[0].gesture+" was returned");
				} else {
					Debug.Log("Rotate CCW passed");
				}
			} else {
				Debug.LogError("GetGesture returned true but results was null");
			}
		} else {
			Debug.LogError("Unable to detect Rotate CCW out gesture");
		}
		
		touches = new GestureUtils.Touch[2];
		// Each second vector is the RotateCW vector plus an inward part, e.g. left
		// (0,1)+(1,0)=(1,1). Two results are therefore expected: PinchZoomIn first, then RotateCW.
		touches[0] = new GestureUtils.Touch( new Vector3( -1f, 0f, 0f ), new Vector3( 1f, 1f, 0f ), true );
		touches[1] = new GestureUtils.Touch( new Vector3( 1f, 0f, 0f ), new Vector3( -1f, -1f, 0f ), true );
		if( GestureUtils.GetGesture( touches, out out_results ) )
		{
			if( out_results != null )
			{
				// The combined cases expect exactly two results. Here a wrong count, a null result
				// array and a false return are logged with Debug.Log rather than as errors.
				if( out_results.Length != 2 )
					Debug.Log("Invalid number of responses to Pinch/Rotate "+out_results.Length);
			
				if( out_results[0].gesture != GestureUtils.Gesture.PinchZoomIn )
				{
					Debug.LogError("Pinch zoom in was expected. "+out_results[0].gesture+" was returned");
				} else {
					Debug.Log("Pinch zoom in passed");
				}
				// Checks the length before reading the second entry, so a single result is
				// reported instead of read past the end of the array.
				if( out_results.Length < 2 )
				{
					Debug.LogError("Rotate CW was expected. No second result was returned");
				} else if( out_results[1].gesture != GestureUtils.Gesture.RotateCW )
				{
					Debug.LogError("Rotate CW was expected. "+out_results[1].gesture+" was returned");
				} else {
					Debug.Log("Rotate CW passed");
				}
			} else {
				Debug.Log("GetGesture returned true but results was null");
			}
		} else {
			Debug.Log("Unable to detect Rotate CCW out gesture");
		}
		
		touches = new GestureUtils.Touch[2];
		// Combines an outward pinch with a counter-clockwise turn: left (0,-1)+(-1,0)=(-1,-1) and
		// right (0,1)+(1,0)=(1,1). The expected results are PinchZoomOut, then RotateCCW.
		touches[0] = new GestureUtils.Touch( new Vector3( -1f, 0f, 0f ), new Vector3( -1f, -1f, 0f ), true );
		touches[1] = new GestureUtils.Touch( new Vector3( 1f, 0f, 0f ), new Vector3( 1f, 1f, 0f ), true );
		if( GestureUtils.GetGesture( touches, out out_results ) )
		{
			if( out_results != null )
			{
				if( out_results.Length != 2 )
					Debug.Log("Invalid number of responses to Pinch/Rotate "+out_results.Length);
			
				if( out_results[0].gesture != GestureUtils.Gesture.PinchZoomOut )
				{
					Debug.LogError("Pinch zoom out was expected. "+out_results[0].gesture+" was returned");
				} else {
					Debug.Log("Pinch zoom out passed");
				}
				if( out_results.Length < 2 )
				{
					Debug.LogError("Rotate CCW was expected. No second result was returned");
				} else if( out_results[1].gesture != GestureUtils.Gesture.RotateCCW )
				{
					Debug.LogError("Rotate CCW was expected. "+out_results[1].gesture+" was returned");
				} else {
					Debug.Log("Rotate CCW passed");
				}
			} else {
				Debug.Log("GetGesture returned true but results was null");
			}
		} else {
			Debug.Log("Unable to detect Rotate CCW out with pinch gesture");
		}
	}
}
