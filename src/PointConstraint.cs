using UnityEngine;

using AnimationKlamotte;

/* acts like the Transform constraint, but is executed in the editor to support our Path walking feature */
[ExecuteInEditMode]
public class PointConstraint : UEditorBase {
	public Transform parentObject;

    /// <summary>
    /// Copies world position only, every frame including edit mode; rotation is left untouched.
    /// </summary>
    protected override void Update () {
		_transform.position = parentObject.position;
    }
}
