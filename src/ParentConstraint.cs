/*
 * Copies parentObject's world position and rotation onto this object. In edit mode it always
 * snaps, while in play mode it snaps or eases toward the parent. Update covers edit mode and
 * per-frame play, and FixedUpdate takes over when useFixedUpdate is set.
 */
using UnityEngine;

using AnimationKlamotte;

/* acts like the Transform constraint, but is executed in the editor to support our Path walking feature */
[ExecuteInEditMode]
public class ParentConstraint : UEditorBase {
	public Transform parentObject;
    public bool useFixedUpdate = false;
    
    public float positionSmoothFactor = 1.0f;
    public float rotationSmoothFactor = 1.0f;

    protected override void Update () {
        if (!Application.isPlaying) {
			_transform.position = parentObject.position;
			_transform.rotation = parentObject.rotation;
        } else if (!useFixedUpdate) {
            // playmode lerping
            if (positionSmoothFactor < 1 || rotationSmoothFactor < 1) {
                // If either factor is below 1, both position and rotation ease by a fixed fraction
                // per frame, so the speed depends on frame rate.
                _transform.position = Vector3.Lerp(_transform.position, parentObject.position, positionSmoothFactor);
                _transform.rotation = Quaternion.Slerp(_transform.rotation, parentObject.rotation, rotationSmoothFactor);
            } else {
                _transform.position = parentObject.position;
                _transform.rotation = parentObject.rotation;
            }
        }
    }
    void FixedUpdate () {
        if (useFixedUpdate) {
            if (positionSmoothFactor < 1 || rotationSmoothFactor < 1) {
                // The factor is per 0.02 s step: with fixedDeltaTime 0.01 and a factor of 0.5,
                // each step moves 25% of the way.
                _transform.position = Vector3.Lerp(_transform.position, parentObject.position, positionSmoothFactor / 0.02f * Time.fixedDeltaTime);
                _transform.rotation = Quaternion.Slerp(_transform.rotation, parentObject.rotation, rotationSmoothFactor / 0.02f * Time.fixedDeltaTime);
            } else {
                _transform.position = parentObject.position;
                _transform.rotation = parentObject.rotation;
            }
        }
    }
}
