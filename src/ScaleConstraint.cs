using UnityEngine;

using AnimationKlamotte;

/* acts like the Transform constraint, except it's for scale only */
public class ScaleConstraint : UEditorBase {
    public Transform other;
	
    protected override void _Init () {
        // Local scale is copied here as well, so it is correct before the first frame.
        _transform.localScale = other.localScale;
    }
    protected override void _Update () {
        _transform.localScale = other.localScale;
    }
}
