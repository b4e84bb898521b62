/*
 * Bundles one spawn request: the emitter, enemy type, lane position and ID, all set together by
 * the constructor.
 */
using UnityEngine;

public struct EnemyEmission 
{

	public EnemyEmitter emitter;
	
    public EnemyController.enemyType type;

	/// <summary>
	/// Spawn lanes ordered left to right; an Enemy keeps one of these.
	/// </summary>
	public enum EmitPosition
	{
		FarLeft = 0,
		Left,
		Middle,
		Right,
		FarRight
	}
	
	
	
	
	public int ID;
	
     public EnemyEmission(EnemyEmitter emitter,EnemyController.enemyType type,EmitPosition pos,int ID)
     {
		this.emitter=emitter;
     	this.type=type;
    	this.pos=pos;
		this.ID=ID;
 	}
	
	
	public EmitPosition pos;
}
