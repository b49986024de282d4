/*
 * Parses a text asset of comma-separated x,y,z lines into Bezier control points and bakes them to
 * a PolyLine resampled at resampleDistance. offset skips lines at the start and endOffset at the
 * end, and the last split entry is never parsed.
 */
using UnityEngine;
using System;
using System.Globalization;

using AnimationKlamotte;

public class CurveByTransformData : UEditorBase {
    public TextAsset transformData;
    PolyLine _bakedCurve;
    public PolyLine bakedCurve {
        get {
            if (_bakedCurve == null) {
                _Init();
            }
            return _bakedCurve;
        }
    }
    public int offset = 0;
    public int endOffset = 0;
    public float resampleDistance = 0.1f;
    protected override void _Init () {
        string[] tmpCurveRead = transformData.text.Split(new char[] { '\n' });
        
        float[][] points = new float[tmpCurveRead.Length - 1 - offset - endOffset][];
        for (int i = offset; i < tmpCurveRead.Length - 1 - endOffset; i++) {
            string[] tmpLine = tmpCurveRead[i].Split(new char[] { ',' });
            points[i - offset] = new float[] {float.Parse(tmpLine[0], CultureInfo.InvariantCulture), float.Parse(tmpLine[1], CultureInfo.InvariantCulture),float.Parse(tmpLine[2], CultureInfo.InvariantCulture) };
        }
        
        BezierCurve curve = new BezierCurve(points);
        _bakedCurve = curve.AsPolyLine(BezierConversion.Linear, resampleDistance);
    }
}
