/*
 * Destroys its GameObject at start when the "showobjectives" user option is off.
 */
using UnityEngine;

public class ShowObjectivesDialog : MonoBehaviour 
{
	void Start () 
	{
		if(GameDatabase.Instance.GetUserOption("showobjectives") == false)
		{
			DestroyObject(gameObject);
		}
	}
}
