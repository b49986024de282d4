using UnityEngine;
using System.Collections.Generic;

namespace AnimationKlamotte
{
	/// <summary>
	/// A Bezier curve with a start and end time, which can calculate a float[] value at a time within its range.
	/// </summary>
	public class AnimCurve : BezierCurve {
		
		// cache of generated lines, one per conversion mode
		new protected PolyLine[] _lines = new PolyLine[3];
		
		// call Update() to check bits for relevant dirty update operations
		new protected int _update = UPDATEBITS;
		
		public AnimCurve() { }
		
		public AnimCurve(float[][] inInTans, float[][] inCoords, float[][] inOutTans) : base(inInTans, inCoords, inOutTans) { }
		
		public AnimCurve(float[][] inCVs) : base(inCVs) { }
		
		public AnimCurve(EditPoint[] inEditPoints) : base(inEditPoints) { }
		
		/// <summary>
		/// These members hide the base ones, and hiding is not virtual. Bit 2 marks the axial line
		/// stale. Base methods still read and write BezierCurve's _update and UPDATEBITS; Dirty
		/// resets both fields.
		/// </summary>
		new protected static int UPDATEBITS = 7;
		
		public override void Dirty() {
			base.Dirty();
			_update = UPDATEBITS;
		}
		
		/// <summary>
		/// The start.
		/// </summary>
		/// <value>The start.</value>
		public float start { get { return ValueAtParam(0)[0]; } }
		
		/// <summary>
		/// The end.
		/// </summary>
		/// <value>The end.</value>
		public float end { get { return ValueAtParam(maxParameter)[0]; } }
		
		/// <summary>
		/// The duration.
		/// </summary>
		/// <value>The duration.</value>
		public float duration { get { return end - start; } }
		
		
		/// <summary>
		/// Gets the PolyLine.
		/// </summary>
		/// <returns>The poly line.</returns>
		/// <param name="mode">Selects axial (time-weighted) or Resampled (line-weighted) generation modes</param>
		public override PolyLine AsPolyLine(BezierConversion mode, float argument) {
		
			// _Retimed fills the Axial slot of this class's array. _Drawable and _Resampled are base
			// methods and fill the base's own _lines, which the base's AsPolyLine allocates.
			if (_lines[(int)mode] == null)
				_lines[(int)mode] = new PolyLine();
		
			switch (mode) {
				case BezierConversion.Axial :
					return _Retimed(argument);
				default :
					return base.AsPolyLine(mode, argument);
			}
		}
		
		/// <summary>
		/// Given a desired value along an axis, returns the point at which the curve is nearest to this value within a tolerance
		/// </summary>
		/// <returns>The at axis.</returns>
		/// <param name="desiredValue">Desired value.</param>
		/// <param name="axis">Axis.</param>
		/// <param name="tolerance">Tolerance.</param>
		public float[] ValueAtAxis(float desiredValue, int axis = 0, float tolerance = 0.05f) {

			// Bisection on the parameter, which assumes the axis value rises with the parameter.
			// Targets outside the curve's range return an endpoint. Otherwise the loop has no
			// iteration limit and ends only when a sample falls within tolerance.
			var low = 0.0f;
			var high = (float)maxParameter;
			var interval = (float)maxParameter;
			
			var outValue = ValueAtParam(low);
			if (outValue[axis] > desiredValue)
				return outValue;
			outValue = ValueAtParam(high);
			if (outValue[axis] < desiredValue)
				return outValue;
			while(true){
			
				outValue = ValueAtParam(interval);
				var delta = outValue[axis] - desiredValue;
				
				
				// too high, look lower
				if (delta - tolerance > 0.0f) {
					high = interval;
					interval = (low + high) * 0.5f;
				}
				
				// too low, look higher
				else if (delta + tolerance < 0.0f) {
					low = interval;
					interval = (low + high) * 0.5f;
				}
				
				// just right
				else {
					return outValue;
				}
			}
		}
		
		/// <summary>
		/// Walks the parameter so that each kept point advances axis 0 by axialStep ±
		/// tolerance·axialStep. The defaults give 1/60 ± 0.0025. Bit 2 of _update caches the result
		/// until it is set again.
		/// </summary>
		protected PolyLine _Retimed(float axialStep = 1.0f/60.0f, float tolerance = 0.15f, int axis = 0) {
			
			// if maximum parameter is newly 0, or parameter step is 0, there is no valid output
			if (maxParameter <= 0 || axialStep <= 0.0f)
				return _lines[(int)BezierConversion.Axial];
			
			// if line positions are current, return the current line
			if ((_update >> 2) % 2 == 0)
				return _lines[(int)BezierConversion.Axial];
		
			// count update
			_update = _update - 4;
			
			// axial steps of only past a certain time are generated and then upscaled
			tolerance *= axialStep;
			
			var outCoords = new List<float[]>();
			
			var curCoord = ValueAtParam(0);
			var low = 0.0f;
			var high = (float)maxParameter;
			var interval = (float)maxParameter;
			
			outCoords.Add(curCoord);
			
			
			while(true){
			
				var maybeCoord = ValueAtParam(interval);
				var delta = maybeCoord[axis] - curCoord[axis];
				
				
				// too slow, look faster
				if (delta - tolerance > axialStep) {
					high = interval;
					interval = (low + high) * 0.5f;
				}
				
				// too fast, look slower
				else if (delta + tolerance < axialStep) {
					
					// if even the end is too near, sampling is done
					if (interval == maxParameter)
						break;
					
					// Each accepted point restarts the search between itself and maxParameter. The
					// walk ends when even the curve's end is closer than one step.
					low = interval;
					interval = (low + high) * 0.5f;
				}
				
				// just right
				else {
					curCoord = maybeCoord;
					outCoords.Add(curCoord);
					low = interval;
					high = maxParameter;
					interval = maxParameter;
				}
			}
			
			// The true end is always appended. The last gap can therefore be shorter than one
			// step.
			outCoords.Add (ValueAtParam(maxParameter));
			
			// repurpose the coords list into a new polyline
			_lines[(int)BezierConversion.Axial].SetCoords(outCoords);
			
			return _lines[(int)BezierConversion.Axial];		
		}
	}
}
