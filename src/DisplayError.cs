/*
 * Shows a given error message in its text component.
 */
using UnityEngine;

public class DisplayError : MonoBehaviour {
	public CCText text;
	public void SetError(string error)
	{
		text.Text = error;
	}
}
