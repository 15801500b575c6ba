/*
 * Marks the saved record distance with a flag. Start places it at that X and 1000 units high, or
 * disables it when no record above 0 is saved. Each physics step drops it onto the terrain below
 * and aligns it to the ground's slope.
 */
using UnityEngine;

public class RecordSignal : MonoBehaviour {
	RaycastHit hit;
	LayerMask layerMask;
	void Start () {
		//posiciono la bandera de record;
		float newDistance = SGamePackageSaveNew.GetInstance().record_distance;
		
		Vector3 newPosition = new Vector3(SGamePackageSaveNew.GetInstance().record_distance,1000,transform.position.z);
		transform.position = newPosition;

		layerMask = 1 << LayerMask.NameToLayer ("terrain");
		hit = new RaycastHit ();

		this.gameObject.SetActive ( newDistance>0);
	}

	void FixedUpdate () {
		Vector3 fwd = transform.TransformDirection(Vector3.down);
		if (Physics.Raycast (transform.position, Vector3.down, out hit, float.PositiveInfinity,layerMask)) {
			transform.position = new Vector3 (transform.position.x, hit.point.y, transform.position.z);

			// The cross product gives a direction along the ground surface; flipping it to a
			// non-negative y and using the normal as up makes the flag stand on the slope.
			Vector3 direction = Vector3.Cross ( -hit.normal, transform.forward); 
			direction = direction.y < 0 ? -direction : direction;

			transform.rotation = Quaternion.LookRotation (direction, hit.normal);
		}
	}
}
