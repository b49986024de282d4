using UnityEngine;

using AnimationKlamotte;

/// <summary>
/// We call this constraint when the parent is expected to be a child calculated after the child itself is updated.
/// </summary>

/* acts like the Transform constraint, but is executed in the editor to support our Path walking feature */
[ExecuteInEditMode]
public class LateParentConstraint : UEditorBase {
	public Transform parentObject;
    public bool useFixedUpdate;

    public float positionSmoothFactor = 1.0f;
    public float rotationSmoothFactor = 1.0f;
    
    /// <summary>
    /// Edit mode snaps to the parent. In play mode, Update only moves the object when
    /// useFixedUpdate is off. parentObject must be assigned.
    /// </summary>
    protected override void Update () {
        if (!Application.isPlaying) {
            _transform.position = parentObject.position;
            _transform.rotation = parentObject.rotation;
        } else if (!useFixedUpdate) {
            // playmode lerping
            if (positionSmoothFactor < 1 || rotationSmoothFactor < 1) {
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
                // Factors are scaled against 0.02 s steps. At a fixedDeltaTime of 0.01, a factor
                // of 0.1 becomes 0.05, which keeps the rate per second unchanged.
                _transform.position = Vector3.Lerp(_transform.position, parentObject.position, positionSmoothFactor / 0.02f * Time.fixedDeltaTime);
                _transform.rotation = Quaternion.Slerp(_transform.rotation, parentObject.rotation, rotationSmoothFactor / 0.02f * Time.fixedDeltaTime);
            } else {
                _transform.position = parentObject.position;
                _transform.rotation = parentObject.rotation;
            }
        }
    }


}
