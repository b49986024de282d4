using UnityEngine;

using AnimationKlamotte;

/// <summary>
/// Very similar to look at, unless we also want to use the up coordinates to affect it's roll...
/// 
/// </summary>
public class AimConstraint : UEditorBase {
    /// <summary>
    /// CopyForward and CopyBoth treat aim as a direction, or copy objectAim's forward; the other
    /// methods treat it as a world point. The same applies to up with CopyUp and CopyBoth.
    /// </summary>
    public enum Method { CopyNone, CopyForward, CopyUp, CopyBoth };
    
    public Vector3 up = Vector3.up;
    public Vector3 aim = Vector3.forward;
    
	public Transform objectUp;
	public Transform objectAim;
    public bool useFixedUpdate = false;
    
    public float smoothFactor = 1.0f;
    
    public Method method = Method.CopyUp;
    
    protected override void Update () {
        // In edit mode this always runs from Update, because FixedUpdate does not tick outside
        // play mode.
        if (!useFixedUpdate || !Application.isPlaying) {
            DoUpdate();
        }
    }
    void FixedUpdate () {
        if (useFixedUpdate) {
            DoUpdate();
        }
    }
    void DoUpdate () {
	    Vector3 forward;
        if (objectAim == null) {
            if (method == Method.CopyForward || method == Method.CopyBoth) {
                forward = aim;
            } else {
                // aim is a world point here, so forward points from this object to it.
                forward = aim - _transform.position;
            }
        } else {
            if (method == Method.CopyForward || method == Method.CopyBoth) {
                // With CopyForward or CopyBoth, the aim object's forward is used as the direction.
                forward = objectAim.transform.forward;
            } else {
                forward = objectAim.transform.position - _transform.position;
            }
        }
        
        Vector3 normUp;
        if (objectUp == null) {
            if (method == Method.CopyUp || method == Method.CopyBoth) {
                normUp = up;
            } else {
                normUp = up - _transform.position;
            }
        } else {
            // When up is copied, objectUp's own up is used.
            if (method == Method.CopyUp || method == Method.CopyBoth) {
                normUp = objectUp.transform.up;
            } else {
                normUp = objectUp.transform.position - _transform.position;
            }
        }
        
        Quaternion look = Quaternion.LookRotation(forward, normUp);
        
        // The slerp fraction is smoothFactor scaled against 0.02 s steps. At a fixedDeltaTime of
        // 0.02 it equals smoothFactor; at 0.01 it is half.
        if (smoothFactor < 1) {
            // we can't scale the smooth factor because the editor time is too complicated, so we use 1 in editor mode.
            _transform.rotation = Quaternion.Slerp(_transform.rotation, look, Application.isPlaying ? smoothFactor / 0.02f * Time.fixedDeltaTime : 1);
        } else {
            _transform.rotation = look;
        }
	}
}
