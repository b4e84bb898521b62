/*
 * Hands out CollectCoins entries from two fixed arrays in round-robin order. Start records where
 * each gold entry sits and hides it, and Allocate reactivates the gold entry it returns.
 */
using UnityEngine;

public class CoinCollectorAnimator : MonoBehaviour 
{
	private static CoinCollectorAnimator s_mgr;
	public CollectCoins[]	goldCoins;
	public CollectCoins[]	sandDollars;

	public int				nextGold = 0;
	public int				nextSand = 0;
	
	public CollectCoins Allocate(bool sand)
	{
		if(sand)
		{
			// The index advances before use, so the first call returns element 1, or 0 for a
			// one-element array; an empty array throws.
			nextSand++;
			if(nextSand >= sandDollars.Length)
				nextSand = 0;
			
			return sandDollars[nextSand];
		}
		else
		{
			nextGold++;
			if(nextGold >= goldCoins.Length)
				nextGold = 0;
			
			goldCoins[nextGold].gameObject.SetActive(true);
			return goldCoins[nextGold];
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		s_mgr = this;		
		// setup starting coin values
		foreach(CollectCoins c in goldCoins)
		{
			c.startLocation = c.transform.position;
			c.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public static CoinCollectorAnimator Instance
	{
		get
		{
			return s_mgr;
		}
	}
}
