/*
 * Maps input onto a ring of buttons listed clockwise. Start records each button's angle around
 * this object, and GetButtonForAngle returns the button whose sector, bounded by the midpoints
 * between neighbours, contains the angle. The Y and scroll lookups instead split a linear range
 * into equal bands over the currently active buttons. Start must run before GetButtonForAngle,
 * because it fills the angles array.
 */
using System.Collections.Generic;
using UnityEngine;

public class RadialUI : MonoBehaviour {
	public GamePushButton[] ClockwisePushButtons;
	float[] angles;
	
	public GamePushButton GetButtonForAngle(float angle) {
		Debug.Log("ANGLES length: " + angles.Length);
		// This is the midpoint of the gap that wraps from the last button to the first. For angles
		// 30, 150 and 270 the gap is 360 - 270 + 30 = 120, giving 300; any angle above 300 belongs
		// to the first button.
		float overlapAngle = 360.0f - (360f - angles[angles.Length-1] + angles[0]) / 2.0f;
		
		float lastPoint = 0.0f;
		
		if( angle > overlapAngle ) {
			return ClockwisePushButtons[0];
		}
		
		
		// With the same angles, the sectors are 0–90 for button 0, 90–210 for button 1 and 210–300
		// for button 2. An angle exactly on a boundary, or exactly 0, matches no sector, and the
		// method returns null.
		for(int i = 0; i < angles.Length; i++ ) {
			float nextPoint = overlapAngle;
			if( i < angles.Length-1 ) {
				float nextAngle = angles[i+1];
				nextPoint = (angles[i] + nextAngle) / 2.0f;
			}
			if( angle > lastPoint && angle < nextPoint) {
				return ClockwisePushButtons[i];
			}
			
			lastPoint = nextPoint;
		}
		return null;
	}
	
	/// <summary>
	/// Only the buttons active at this call are counted.
	/// </summary>
	public GamePushButton GetButtonForY(float y) {
        List<GamePushButton> buttons = new List<GamePushButton>();
        foreach (GamePushButton btn in ClockwisePushButtons)
        {
            if (btn.Active)
            {
                buttons.Add(btn);
            }
        }

        GamePushButton[] activeButtons = buttons.ToArray();
        
        y -= 1; // value from -1 to 1
        // The distance from 1 is split into bands of width 2/n. With 4 active buttons and y = 1.7,
        // the distance is 0.7, which falls in band 1 because 0.7 <= 1.0.
        y = Mathf.Abs(y);
        float inc = 2.0f / activeButtons.Length;

        for (int i = 0; i < activeButtons.Length; i++)
        {
            if (y <= (i + 1) * inc)
            {
                return activeButtons[i];
            }
        }
        return activeButtons.Length > 0 ? activeButtons[activeButtons.Length - 1] : null;
	}


    public GamePushButton GetButtonForScroll(float y)
    {
        List<GamePushButton> buttons = new List<GamePushButton>();
        foreach (GamePushButton btn in ClockwisePushButtons)
        {
            if (btn.Active)
            {
                buttons.Add(btn);
            }
        }

        GamePushButton[] activeButtons = buttons.ToArray();

        // The total span runs from 5 at full sensitivity to 10 at zero. At sensitivity 0.5 with 3
        // buttons, each band is 7.5 / 3 = 2.5, so y = 3 selects index 1; a y at or below the first
        // band's edge, including any negative y, selects index 0.
        float inc = (5f + (1f-UserPreferences.Instance.ScrollSensetivity)*5f) / activeButtons.Length;
        
        for (int i = 0; i < activeButtons.Length; i++)
        {
            if (y <= (i + 1) * inc)
            {
                return activeButtons[i];
            }
        }
        return activeButtons.Length > 0 ? activeButtons[activeButtons.Length - 1] : null;
    }
	
	// Use this for initialization
	void Start () {
		angles = new float[ClockwisePushButtons.Length];
		// Each button's angle around this object, clockwise from straight up, from 0 to 360.
		for (int i = 0; i < angles.Length; i++) {
			Vector3 d = ClockwisePushButtons[i].transform.position - transform.position;
			// Atan2 with (x, y) measures from straight up, and Repeat wraps negative results, so
			// -90 becomes 270.
			angles[i] = Mathf.Repeat(Mathf.Atan2(d.x, d.y) * Mathf.Rad2Deg, 360f);
		}
	}
}
