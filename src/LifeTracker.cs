/*
 * Logs each lifecycle callback (Awake, Start, OnEnable, OnDisable, OnDestroy) with the object's
 * name, so call order can be traced.
 */
using UnityEngine;
public class LifeTracker 
	: MonoBehaviour
{
	void Awake()
	{
		Debug.Log (gameObject.name+".Awake()");
	}
	void Start()
	{
		Debug.Log (gameObject.name+".Start()");
	}
	
	void OnEnable()
	{
		Debug.Log (gameObject.name+".OnEnable()");
	}
	
	void OnDisable()
	{
		Debug.Log (gameObject.name+".OnDisable()");
	}
	
	void OnDestroy()
	{
		Debug.Log (gameObject.name+".OnDestroy()");
	}
}
