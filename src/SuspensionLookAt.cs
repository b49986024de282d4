/*
 * Each frame turns this object toward a point offset sideways from the target, then adds a
 * side-dependent 90-degree turn plus extraAngle, drawing debug lines to that point.
 */
using UnityEngine;

public class SuspensionLookAt : MonoBehaviour {
	
	public Transform target;
	
	public float extraAngle;
	
	Quaternion addedRotation;
	float addedRightVector;
	
	void Start () {
		// The offset is half the target's rendered half-width, fixed once in Start.
		addedRightVector = target.renderer.bounds.extents.x / 2f;
		
		if (transform.localPosition.x > 0) {
			// Objects on the positive local x side aim toward negative target.right instead.
			addedRightVector *= -1f;
		}
	}
	
	void Update () {
		Debug.DrawLine (target.position + (target.right * addedRightVector), transform.position, Color.green);
		
		Debug.DrawRay (target.position, (target.right * addedRightVector), Color.yellow);
		
		transform.LookAt (target.position + (target.right * addedRightVector), transform.parent.up);
		
		// not quite sure why I need the rotations and differing values depending on left/right
		if (transform.localPosition.x > 0) {
			transform.rotation *= Quaternion.Euler (0f, -90f, extraAngle);
		} else {
			transform.rotation *= Quaternion.Euler (0f, 90f, extraAngle);
		}
	}
}
