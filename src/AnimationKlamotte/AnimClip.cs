using System;

namespace AnimationKlamotte
{
	/// <summary>
	/// A timed sequence of parameter animations which will be applied in order by value.
	/// </summary>
	public class AnimClip : AnimClipBase {
		
		/// <summary>
		/// Functions to invoke with with interpolated arrays of sampled values.
		/// </summary>
		/// <value>The setter functions.</value>
		public Action<float[]>[] setterFunctions;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="AnimationKlamotte.AnimClip"/> class.
		/// </summary>
		/// <param name='inSetters'>
		/// An array of functions to call with sample values
		/// </param>
		/// <param name='inCurves'>
		/// An array of AnimCurves to assign to the respective functions in inSetters during sample
		/// </param>
		/// <param name='timeOffset'>
		/// The amount of time to offset the start and end of the clip.
		/// Useful for keeping relative timing but shifting the entire curve offset.
		/// </param>
		public AnimClip(Action<float[]>[] inSetters, AnimCurve[] inCurves, float timeOffset = 0.0f) :
			base(inCurves, timeOffset) {
			
			// Setters pair with curves by index, and Sample returns one value array per curve.
			// Equal lengths keep setterFunctions[i] fed by curve i. The base constructor has
			// already converted the curves before this check runs.
			if (inSetters.Length != inCurves.Length)
				throw new ArgumentException("AnimClip argument length mismatch. Setters and AnimCurves must be of equal length.");
			
			// The caller's array is kept by reference.
			setterFunctions = inSetters;
		
		}
	}
}
