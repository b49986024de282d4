/*
 * Builds a Bezier curve whose control points are the children's world positions in child order,
 * and bakes it to a PolyLine sampled at sampleRate. Positions are read only when _Init runs,
 * either through the lifecycle calls or lazily on the first bakedCurve read, so later child moves
 * show after the next _Init.
 */
using UnityEngine;

using AnimationKlamotte;

public class ChildBasedBezierCurve : UEditorBase {
    public float sampleRate = 1.0f;
    PolyLine _bakedCurve;
    public PolyLine bakedCurve {
        get {
            if (_bakedCurve == null) {
                _Init();
            }
            return _bakedCurve;
        }
    }
    protected override void _Init () {
        _transform = transform;
        
        float[][] points = new float[_transform.childCount][];
        for (int i = 0; i < _transform.childCount; i++) {
            Vector3 curPos = _transform.GetChild(i).position;
            points[i] = new float[] {curPos.x, curPos.y, curPos.z};
        }
        
        BezierCurve curve = new BezierCurve(points);
        _bakedCurve = curve.AsPolyLine(BezierConversion.Linear, sampleRate);
    }
	void OnDrawGizmos () {
        // Starts at 1 so each segment joins point i-1 to i; reading bakedCurve here builds
        // _bakedCurve if it is missing.
        for (int i = 1; i < bakedCurve.Length; i++) {
            Vector3 last = new Vector3(_bakedCurve[i - 1][0], _bakedCurve[i - 1][1],_bakedCurve[i - 1][2]);
            Vector3 cur = new Vector3(_bakedCurve[i][0], _bakedCurve[i][1], _bakedCurve[i][2]);
            
    		Gizmos.DrawLine(last, cur);
    	}
	}
}
