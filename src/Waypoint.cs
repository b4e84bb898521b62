/*
 * Turns this object into a trigger sphere that passes each entering Enemy to registered callbacks;
 * Start makes the rigidbody kinematic and gravity-free so triggers fire without it moving.
 */
using UnityEngine;

/// <summary>
/// Waypoint.
/// </summary>
[AddComponentMenu("SelviRo/In-Game/Misc/Waypoint")]
[RequireComponent( typeof( SphereCollider ))]
[RequireComponent( typeof( Rigidbody ))]
public class Waypoint : MonoBehaviour {
        public TriggerCallback callback;

        public virtual void Start() {
            SphereCollider sphereCollider = this.GetComponent<SphereCollider>();
            Rigidbody rigidBody = GetComponent<Rigidbody>();
            sphereCollider.isTrigger = true;
            rigidBody.isKinematic = true;
            rigidBody.useGravity = false;
        }

		/// <summary>
		/// Callbacks accumulate as a multicast delegate, so registering one twice runs it twice.
		/// </summary>
		public virtual void RegisterTriggerCallback(TriggerCallback c) {
			if(callback == null) {
				callback = c;
			}
			else {
				callback += c;
			}
		}

		public virtual void OnTriggerEnter( Collider other ) {
			// Colliders without an Enemy component are ignored.
			Enemy enemy = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
			if(enemy != null && callback != null) {
				callback( enemy );
			}
		}
	
		private void OnDrawGizmos () {
			Gizmos.DrawIcon(transform.position, "Waypoint");
		}
}
