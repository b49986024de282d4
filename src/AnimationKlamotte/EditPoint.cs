using UnityEngine;
using System;

namespace AnimationKlamotte {
	/// <summary>
	/// A coordinate, and its incoming and outgoing tangent handle, to be used in a Bezier curve
	/// </summary>
	public class EditPoint {

		/// <summary>
		/// In tangent, a float[] of some length (usually 2 on axis 0 1, but EditPoints are dimensionless)
		/// </summary>
		public float[] inTan;
		
		/// <summary>
		/// The coordinate in space represented by this EditPoint, a float[] of some length representing dimensions.
		/// </summary>
		public float[] coord;
		
		/// <summary>
		/// Out tangent, a float[] of some length (look, I dunno, did you notice any Unity Vector3 references? If this were 2 or 3 dimensions I would tell you.)
		/// </summary>
		public float[] outTan;
		
		/// <summary>
		/// Create EditPoint from 3 component arrays ( a 3 reel tape recorder )
		/// </summary>
		public EditPoint(float[] inInTan, float[] inCoord, float[] inOutTan) {
			// All three arrays must have the same length, at least 2. AnimClipBase reads index 0
			// as time and the rest as values.
			var lengths = inInTan.Length;
			if (lengths != inOutTan.Length || lengths != inCoord.Length) {
				throw new ArgumentException("BreakPoint argument length mismatch. Tangents and breakpoint must have same number of values.");
			}
			if (inInTan.Length < 2)
				throw new ArgumentException("BreakPoint arguments must have a length of at least 2 (Time, Value)");
			// Arrays are stored by reference, not copied.
			inTan = inInTan;
			coord = inCoord;
			outTan = inOutTan;
		}
		
		/// <summary>
		/// Create EditPoint from 2 component arrays, deriving the breakpoint coord from the middle of these points
		/// </summary>
		public EditPoint(float[] inInTan, float[] inOutTan) {
			var lengths = inInTan.Length;
			if (lengths != inOutTan.Length) {
				throw new ArgumentException("BreakPoint argument length mismatch. Tangents and breakpoint must have same number of values.");
			}
			if (lengths < 2)
				throw new ArgumentException("BreakPoint arguments must have a length of at least 2 (Time, Value)");
			inTan = inInTan;
			coord = new float[lengths];
			outTan = inOutTan;
			for (var i = 0; i < lengths; i++) {
				// The coord is the midpoint of the handles. For example, in (0,2) and out (2,4)
				// give (1,3).
				coord[i] = 0.5f*(inInTan[i] + inOutTan[i]);
			}
		}
	}
}
