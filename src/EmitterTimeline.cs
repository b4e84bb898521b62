/*
 * Keeps a fixed pool of sprites, each with a T value. Emit activates the first inactive sprite
 * with the named material and a starting T. Each frame, any active sprite whose T has reached 1 is
 * deactivated.
 */
using UnityEngine;

// \ingroup Nature
public class EmitterTimeline : MonoBehaviour
{
	private static EmitterTimeline s_timeline;
	public float minX = -1;
	public float maxX = 1;
	
	public GameObject[] spriteList;
	public float[] T;
	
	public float seconds = 60;
	
	public static EmitterTimeline Instance
	{
		get
		{
			return s_timeline;
		}
	}
	
	public void Emit(string name, float startT = 0)
	{
		// When every sprite is already active, the request is dropped.
		for(int i = 0; i < spriteList.Length; i++)
		{
			if(spriteList[i].activeSelf)
				continue;
			
			Material mat = MaterialManagement.Instance.FindMaterial(name);
			spriteList[i].renderer.sharedMaterial = mat;
			T[i] = startT;
			spriteList[i].SetActive(true);
			PositionSprite(i);
			break;
		}
	}
	
	private void PositionSprite(int n)
	{
		if(!spriteList[n].activeSelf)
			return;
			
		if(T[n] >= 1)
			spriteList[n].SetActive(false);	
	}
	
	// Use this for initialization
	void Start()
	{
		s_timeline = this;
	}
	
	// Update is called once per frame
	void Update()
	{
		for(int i = 0; i < spriteList.Length; i++)
			PositionSprite(i);
	}
}
