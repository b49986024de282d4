/*
 * Scatters the children over time along paths that start at the matching children of reference,
 * and stops each one where its path meets the terrain. _Init picks one random impulse per child,
 * and _Update turns editor time into seconds past startTime and repositions the children every
 * frame. While that time is negative, hideTarget is shown and all children are hidden.
 */
using UnityEngine;

using AnimationKlamotte;

public class ExplodeChildren : UEditorBase {
    public Vector3 gravityPerSecond = Physics.gravity;
    public float startTime = 0;
    public TerrainCollider terrain;
    public Transform reference;
    public GameObject hideTarget;
    
    private Vector3[] _impulse;
    private Transform[] _children;
    private Transform[] _originalChildren;
    private float[] _hitTime;
    
    public Vector3 minForce = -Vector3.one;
    public Vector3 maxForce = Vector3.one;

    public float minMagnitude = 1.0f;
    
    protected override void _Init () {
        // Seeding by startTime gives the same impulses on every _Init, including the one in each
        // _EditorUpdate, so children don't jump between calls; 1.5 and 1.9 share seed 1.
        Random.seed = (int)startTime;
        
        int tmpChildCount = _transform.childCount;
        _children = new Transform[tmpChildCount];
        _originalChildren = new Transform[tmpChildCount];
        _impulse = new Vector3[tmpChildCount];
        _hitTime = new float[tmpChildCount];
        for (int i = 0; i < tmpChildCount; i++) {
            _hitTime[i] = -1;
            _children[i] = _transform.GetChild(i);
            // Children are matched to reference's children by index, so reference needs at least
            // as many.
            _originalChildren[i] = reference.GetChild(i);
            
            _impulse[i] = new Vector3(Random.value * (maxForce.x - minForce.x) + minForce.x, 
                Random.value * (maxForce.y - minForce.y) + minForce.y,
                Random.value * (maxForce.z - minForce.z) + minForce.z);
            // A short impulse is stretched to minMagnitude along its own direction; a zero impulse
            // stays zero because its normalized vector is zero.
            if (_impulse[i].sqrMagnitude < minMagnitude * minMagnitude) {
                _impulse[i] = _impulse[i].normalized * minMagnitude;
            }
            
        }
    }
    protected override void _EditorUpdate () {
        _Init();
        _Update();
    }
    protected override void _Update () {
        // EditorTime.time is divided by timeScale, so multiplying it back gives unscaled seconds
        // before startTime is subtracted.
        float tmpUsageTime = EditorTime.time * EditorTime.timeScale - startTime;
        if (tmpUsageTime < 0) {
            hideTarget.SetActive(true);
            // all are hidden until the time is hit
            for (int i = 0; i < _children.Length; i++) {
                _children[i].gameObject.SetActive(false);
            }
            return;
        } else {
            hideTarget.SetActive(false);
        }
        
        for (int i = 0; i < _children.Length; i++) {
            // A child that hit the terrain stays where it landed for all later times; earlier
            // times recompute it.
            if (_hitTime[i] != -1 && tmpUsageTime > _hitTime[i]) {
                continue;
            }
    
            Vector3 tmpTarget;
            
            Bounds tmpSourceBounds = _originalChildren[i].renderer.bounds;
            // we predict where the source object would lie first, so we start the raycast down the line.
            tmpTarget = tmpSourceBounds.center + (_impulse[i]) * Mathf.Sqrt(tmpUsageTime) + gravityPerSecond * tmpUsageTime * tmpUsageTime;
            
            Vector3 tmpDiff = tmpTarget - _children[i].renderer.bounds.center;
            RaycastHit tmpHit;
            
            // center the object based on the raycast.
            if (terrain.Raycast(new Ray(_children[i].renderer.bounds.center, tmpDiff), out tmpHit, tmpDiff.magnitude)) {
                tmpTarget = tmpHit.point;
                _hitTime[i] = tmpUsageTime;
            } else {
                _hitTime[i] = -1;
            }

            _children[i].gameObject.SetActive(true);
            // Shifting by target minus bounds center puts the bounds center, not the pivot, on the
            // target.
            _children[i].position = tmpTarget - _children[i].renderer.bounds.center + _children[i].position;
        }
    }
}
