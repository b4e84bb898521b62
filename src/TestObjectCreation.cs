/*
 * Spawns random prefabs from prefabObjectList, one each time the interval timer finishes, until
 * numObjectsToCreate objects have been made.
 */
using UnityEngine;

public class TestObjectCreation : MonoBehaviour {
	public GameObject[] prefabObjectList;
	public int numObjectsToCreate = 100;
	public int currentObjects = 0;
	public float createRate;
	public Timers.Interval interval;
	public bool randomLocations = true;
	public Vector3 minCreateRange = Vector3.zero;
	public Vector3 maxCreateRange = Vector3.zero;
	public bool localPosition = true;
	
	// Use this for initialization
	void Start () {
		interval = new Timers.Interval( createRate );
		interval.StartTimer();
	}
	
	void DoCreate() {
		// The timer restarts before the null check, so a missing list simply retries each interval
		// without adding to the count.
		interval.StartTimer();
		if( prefabObjectList == null )
			return;
		
		// The int overload excludes the upper bound, so for a non-empty list select is always a
		// valid index.
		int select = Random.Range( 0, prefabObjectList.Length );
		Vector3 pos = Vector3.zero;
		if( randomLocations ) {
			pos.x = Random.Range( minCreateRange.x, maxCreateRange.x );
			pos.y = Random.Range( minCreateRange.y, maxCreateRange.y );
			pos.z = Random.Range( minCreateRange.z, maxCreateRange.z );
		}
		
		// With localPosition set, pos is an offset under this object; otherwise it is a world
		// position, and the object takes the prefab's own rotation.
		if( localPosition )
			Utils.InstantiateAsChild( prefabObjectList[select], pos, gameObject, false );
		else
			Object.Instantiate( prefabObjectList[select], pos, prefabObjectList[select].transform.rotation );
		currentObjects++;
	}
	
	// Update is called once per frame
	void Update () {
		if( interval.IsDone && currentObjects < numObjectsToCreate )
			DoCreate();
	}
}
