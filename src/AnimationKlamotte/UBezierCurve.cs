using UnityEngine;

namespace AnimationKlamotte
{
	public class UBezierCurve : UPolyLine {
		// Bezier Spline control values
		public Vector3[] CVs; // array of key values.
		
		public BezierCurve curve = null;
		
		/// <summary>
		/// Defaults to 1, unlike UAnimCurve's 1/60.
		/// </summary>
		public float sampleRate = 1.0f;
	}
}
