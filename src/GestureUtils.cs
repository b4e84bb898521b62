/*
 * Classifies a snapshot of touches into gestures by finger count. One finger gives horizontal
 * and/or vertical swipes. Two moving fingers give a scroll when their directions agree, and
 * otherwise pinch and rotation tests on their motion relative to each other. Three to five fingers
 * give a plain finger-count gesture. GetGesture returns every match in GestureResult entries, each
 * with a scale carrying a length or sign, and returns false when nothing matched.
 */
using UnityEngine;
using System.Collections.Generic;

public class GestureUtils {       
    public enum Gesture{
        None,
        SwipeLeft,
        SwipeRight,
        SwipeUp,
        SwipeDown,
        PinchZoomIn,
        PinchZoomOut,
        ScrollHorizontal,
        ScrollVertical,
        RotateCW,
        RotateCCW,
        ThreeFinger,
        FourFinger,
        FiveFinger,
    }

    /// <summary>
    /// Input for one finger. direction is its movement vector, compared in screen units for swipes
    /// and normalized for the two-finger tests.
    /// </summary>
    public class Touch{
        public Vector2 position;
        public Vector2 direction;
        public bool moving;

        public Touch( Vector2 p, Vector2 d, bool m ){ position=p; direction=d; moving = m; }
        public Touch(){ position=Vector2.zero; direction=Vector2.zero; moving=false; }
    }

    public class GestureResult
    {
        public Gesture gesture;
        /// <summary>
        /// Length or sign attached to the gesture: scroll travel, pinch separation, -1 for vertical
        /// swipes and clockwise rotation, otherwise 1.
        /// </summary>
        public float scale;
        public GestureResult( Gesture g, float s=1 )
        {
            gesture = g;
            scale = s;
        }
    }

    /// <summary>
    /// Returns false with result set to null when no gesture matched, and touches must not be null.
    /// Several results can come back at once, for example a diagonal swipe, or a pinch that also
    /// passes the rotation test.
    /// </summary>
    public static bool GetGesture( Touch[] touches, out GestureResult[] result )
    {   
        List<GestureResult> results = new List<GestureResult>();
        result = null;

        if( touches.Length == 1 )
        {
            //swipe
            Vector2 dir = touches[0].direction;
            // The horizontal swipe test uses only the x part and needs travel over a quarter of
            // the screen width. On a 800 px wide screen the finger must move more than 200 px.
            dir.y = 0;
            if( dir.magnitude > Screen.width / 4.0f  )
            {
                if( dir.x < 0 )
                {
                    results.Add( new GestureResult( Gesture.SwipeLeft ));
                }
                else
                {
                    results.Add( new GestureResult( Gesture.SwipeRight ));
                }
            }
            dir = touches[0].direction;
            dir.x = 0;
            // The vertical test likewise needs travel over a quarter of the screen height.
            // Negative y reports SwipeUp and positive y reports SwipeDown, both with scale -1.
            if( dir.magnitude > Screen.height / 4.0f  )
            {
                if( dir.y < 0 )
                {
                    results.Add( new GestureResult( Gesture.SwipeUp, -1 ));
                }
                else
                {
                    results.Add( new GestureResult( Gesture.SwipeDown, -1));
                }
            }
        }

        if( touches.Length == 2 )
        {
            // Two-finger gestures are only considered when both fingers are moving.
            if( touches[0].moving && touches[1].moving )
            {
                Vector2 dir1 = touches[0].direction;
                Vector2 dir2 = touches[1].direction;
                dir1.Normalize();
                dir2.Normalize();

                bool found = false;
                Vector2 dir = touches[0].direction;
                // A dot product above 0.96 means the fingers move within about 16 degrees of each
                // other. The shared direction must then also lie within that angle of an axis to
                // count as a scroll, with the first finger's signed travel length as scale.
                if( Vector2.Dot( dir1, dir2 ) > 0.96 )
                {
                    if( Vector2.Dot( dir1, Vector2.up ) > 0.96f )
                    {
                        results.Add( new GestureResult( Gesture.ScrollVertical, dir.magnitude ));
                        found = true;
                    }
                    else
                    if( Vector2.Dot( dir1, -Vector2.up ) > 0.96f )
                    {
                        results.Add( new GestureResult( Gesture.ScrollVertical, -dir.magnitude ));
                        found = true;
                    }
                    else
                    if( Vector2.Dot( dir1, -Vector2.right ) > 0.96f )
                    {
                        results.Add( new GestureResult( Gesture.ScrollHorizontal, -dir.magnitude ));
                        found = true;
                    }
                    else
                    if( Vector2.Dot( dir1, Vector2.right ) > 0.96f )
                    {
                        results.Add( new GestureResult( Gesture.ScrollHorizontal, dir.magnitude ));
                        found = true;
                    }
                }


                // When it is not a scroll, each finger's direction is compared with the line
                // joining the two fingers.
                if( !found )
                {
                    Vector2 planarDir = touches[0].position - touches[1].position;
                    Vector2 originalPlanarDir = planarDir;
                    planarDir.Normalize();

                    float planarDot1 = Vector2.Dot(planarDir, dir1);
                    float planarDot2 = Vector2.Dot(planarDir, dir2);

                    // The first finger's dot is kept before sorting, so the pinch sign tells
                    // whether finger 0 moves away from finger 1 along the joining line.
                    float pinchCross = planarDot1;
                    if( planarDot1 > planarDot2 )
                    {
                        float temp = planarDot1;
                        planarDot1 = planarDot2;
                        planarDot2 = temp;
                    }

                    Utils.Log("Planar Dot 1: " + planarDot1 + " Planar Dot 2: " + planarDot2 + " Planar: " + planarDir + " dir 1 " + dir1 + " dir 2 " + dir2);
                    // After sorting, one finger moving toward the other and one moving away, each
                    // within about 53 degrees of the joining line, counts as a pinch. Finger 0
                    // moving away reports PinchZoomOut, and scale is the current finger
                    // separation.
                    if( planarDot1 <= -0.60f && planarDot2 >= 0.60f )
                    {
                        float s = originalPlanarDir.magnitude;
                        if( pinchCross > 0 )
                        {
                            results.Add( new GestureResult( Gesture.PinchZoomOut, s ));
                        }
                        else
                        {
                            results.Add( new GestureResult( Gesture.PinchZoomIn, s ));
                        }
                    }
                    
                    // Both dots inside ±0.71 means neither finger moves within about 45 degrees of
                    // the joining line, so the motion is mostly sideways and is read as rotation.
                    // The ranges overlap, so dots of -0.65 and 0.65 yield both a pinch and a
                    // rotation.
                    if( planarDot1 > -0.71f && planarDot2 < 0.71f )
                    {
                        //rotation
                        Vector3 c = dir1;
                        Vector3 r = planarDir;
                        // The sign of the z component of dir1 × planarDir decides the turn
                        // direction. RotateCW carries scale -1 and RotateCCW the default 1.
                        float cross = Vector3.Cross(c,r).z;

                        if( cross > 0 )
                        {
                            results.Add( new GestureResult( Gesture.RotateCW, -1));
                        }
                        else
                        {
                            results.Add( new GestureResult( Gesture.RotateCCW ));
                        }
                    }            
                }
            }
        }
        // Three to five fingers report only their count, regardless of motion. Six or more fingers
        // match nothing.
        if( touches.Length == 3)
        {
            results.Add( new GestureResult( Gesture.ThreeFinger));            
        }
        if( touches.Length == 4 )
        {
            results.Add( new GestureResult( Gesture.FourFinger ));
        }
        if( touches.Length == 5 )
        {
            results.Add( new GestureResult( Gesture.FiveFinger ));
        }

        if(results.Count == 0)
        {
            return false;
        }

        result = results.ToArray();
        return true;
    }
}
