using UnityEngine;

using AnimationKlamotte;

/// <summary>
/// Allows one transform to follow two Transforms at the same time, selecting between n of one tag at the final step of the mix.
/// </summary>
/* acts like the Transform constraint, but is executed in the editor to support our Path walking feature */
[ExecuteInEditMode]
public class MultiParentConstraint : UEditorBase {
	public Transform[] parentObjects = new Transform[0];
    
    public float primary, secondary, weight;
    
    /// <summary>
    /// Indices are floats, range-checked, then truncated: 1.7 selects parent 1. A weight of 0 gives
    /// primary and 1 gives secondary. An invalid secondary copies primary; an invalid primary
    /// leaves the transform untouched.
    /// </summary>
    protected override void Update () {
        if (primary >= 0 && primary < parentObjects.Length) {
            if (secondary >= 0 && secondary < parentObjects.Length) {
                _transform.position = Vector3.Lerp(parentObjects[(int)primary].position, parentObjects[(int)secondary].position, weight);
                _transform.rotation = Quaternion.Slerp(parentObjects[(int)primary].rotation, parentObjects[(int)secondary].rotation, weight);
            } else {
                _transform.position = parentObjects[(int)primary].position;
                _transform.rotation = parentObjects[(int)primary].rotation;
            }
        }
    }
}
