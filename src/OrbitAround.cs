/*
 * Circles the object around orbitTarget in the x-z plane at radius distance; the angle startAngle
 * + speed * EditorTime.time, in radians, sets x by sine and z by cosine.
 */
using UnityEngine;
using AnimationKlamotte;

public class OrbitAround : UEditorBase {
	public Transform orbitTarget;
    public float distance;
    public float speed;
    public float startAngle;
    
    private float _angle;
	
    protected override void Update() {
        _angle = startAngle + speed * EditorTime.time;
        Vector3 tmpPos = orbitTarget.position;
        tmpPos.x += Mathf.Sin(_angle) * distance;
        tmpPos.z += Mathf.Cos(_angle) * distance;
        _transform.position = tmpPos;
    }
}
