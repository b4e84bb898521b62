/*
 * Drags a trap preview over the ground and drops it. Each Move shifts the indicator by the
 * ground-plane distance the pointer travelled since the previous call. It then casts a ray
 * straight down and marks the spot valid only if the ray hits the AllowTraps layer, tinting the
 * child projector to match. Drop releases the carried trap under gravity and destroys the
 * indicator; on an invalid spot it only forgets the last pointer position.
 */
using UnityEngine;

/// <summary>
/// Basically just moves the trap around, with some checking for valid position
/// </summary>
[AddComponentMenu("SelviRo/In-Game/Misc/Trap Indicator")]
public class TrapIndicator : MonoBehaviour 
{
	public Material materialValid;
	public Material materialInvalid;
	
	public GameObject trap;
	
	private static TrapIndicator m_ind;
	/// <summary>
	/// The first access searches the scene and caches the result. It returns null when no indicator
	/// exists.
	/// </summary>
	public static TrapIndicator Instance
	{
		get
		{
			if(m_ind) return m_ind;
			
			m_ind = FindObjectOfType(typeof(TrapIndicator)) as TrapIndicator;
			if(m_ind) return m_ind;
			
			return null;
		}
	}
	
	/// <summary>
	/// Null until the first Move, so that call only records the pointer without moving.
	/// </summary>
	public Vector3? lastPos = null;
	
	private Projector indicator;
	private bool validPosition = true;
	
	/**
	 * Places the trap
	 */
	public void Drop()
	{
		if(!validPosition) 
		{
			// Clearing it makes the next Move only record the pointer, instead of moving by the
			// gap since the last position.
			lastPos = null;
			return;
		}
		
		if(trap)
		{
			// Detached so the trap survives when the indicator object is destroyed below.
			trap.transform.parent = null;
			if(trap.rigidbody)
			{
				trap.rigidbody.useGravity = true;
			}
			LobsterTrap tmp = trap.GetComponent(typeof(LobsterTrap)) as LobsterTrap;
			if(tmp)
			{
				tmp.Drop();
			}
		}
		Destroy(gameObject);
	}
	
	public void Move(Vector3 mousePos)
	{
		if(lastPos.HasValue) // not the first move
		{
			if(lastPos.Value != mousePos || lastPos == null)
			{
				// Get the difference in world position
				Vector3 pos = CameraWorld.ActiveWorldCamera.GetPointIntersectGroundPlane(mousePos);
				Vector3 pos2 = CameraWorld.ActiveWorldCamera.GetPointIntersectGroundPlane(lastPos.Value);
				// Movement is a delta between two ground hits; for example, hits at (2,0,5) and
				// (1,0,5) move the indicator 1 unit along x.
				Vector3 diff = pos - pos2;
				
				// Move the position
				Vector3 position = transform.position;
				position += diff;
				transform.position = position;
				
				Ray r = new Ray(transform.position, Vector3.down);
				// Only the AllowTraps layer counts, so a ray that hits only other colliders leaves
				// the spot invalid.
				int mask = 1 << LayerMask.NameToLayer("AllowTraps");
				
				Debug.DrawRay(r.origin, r.direction * 10, Color.red, 20.0f);
				
				RaycastHit hit;
				if(Physics.Raycast(r, out hit, float.PositiveInfinity, mask))
				{
					validPosition = true;
					if(indicator)
					{
						indicator.material = materialValid;					
					}
				}
				else
				{
					validPosition = false;
					if(indicator)
					{
						indicator.material = materialInvalid;
					}
				}
			}
		}

		// Remember for the next pass
		lastPos = mousePos;
	}
	
	void Start()
	{
		// The projector is searched among the children and starts with the valid material.
		indicator = GetComponentInChildren(typeof(Projector)) as Projector;

		if(indicator && materialValid)
		{
			indicator.material = materialValid;
		}
	}	
}
