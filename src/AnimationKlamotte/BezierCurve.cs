using System;
using System.Collections.Generic;

namespace AnimationKlamotte
{
	/// <summary>
	/// A Bezier Curve made of EditPoints.
	/// </summary>
	public class BezierCurve {
		
		/// <summary>
		/// Empty by default, which makes maxParameter -1.
		/// </summary>
		private EditPoint[] _curvePoints = new EditPoint[0];
		
		/// <summary>
		/// Number of EditPoints.
		/// </summary>
		/// <value>The number of points.</value>
		public int maxParameter { get { return _curvePoints.Length -1; } }
		
		// cache of generated lines of different numbers of points
		protected PolyLine[] _lines = new PolyLine[2];
		
		// anyone who cares can find the UPDATEBITS of each subclass
		protected static int UPDATEBITS = 3;
		
		// call Update() to check bits for relevant dirty update operations
		protected int _update = UPDATEBITS;


		
		/// <summary>
		/// Primordial BezierCurve
		/// </summary>
		public BezierCurve() { }
		
		/// <summary>
		/// Input tangent, coordinate, and output tangent arrays
		/// </summary>
		public BezierCurve(float[][] inInTans, float[][] inCoords, float[][] inOutTans) {
			// Each EditPoint checks its own value lengths.
			var pointCount = inInTans.Length;
			if (pointCount != inOutTans.Length || pointCount != inCoords.Length)
                throw new ArgumentException("BezierCurve argument length mismatch. Tangents and breakpoints must have same number of values.");

			_curvePoints = new EditPoint[pointCount];
			
			for (var i = 0; i < pointCount; i++) {
				_curvePoints[i] = new EditPoint(inInTans[i], inCoords[i], inOutTans[i]);
			}
		}
		
		/// <summary>
		/// Alternative pascal-style CVs.
		/// </summary>
		public BezierCurve(float[][] inCVs) {
			
			// infer which handle is in and out based on order
			// first Cv is an end and used as a single inTan
			// last Cv is an end and used as a single outTan
			var knotCount = inCVs.Length/2;
			
			// CVs come in (inTan, outTan) pairs per knot. An odd trailing CV is dropped.
			_curvePoints = new EditPoint[knotCount];
			
			for (var i = 0; i < knotCount; i++) {
				
				// The first in-handle is reflected to 2a - b, so the midpoint coord lands on the
				// first CV. For example, a = 1 and b = 3 give -1 and coord 1. The last out-handle
				// is treated the same way. The caller's arrays are changed in place.
				if ( i == 0 )
					for (var c = 0; c < inCVs[i*2].Length; c++) { inCVs[i*2][c] -= inCVs[i*2+1][c] - inCVs[i*2][c]; }
				if ( i == knotCount-1 )
					for (var c = 0; c < inCVs[i*2].Length; c++) { inCVs[i*2+1][c] += inCVs[i*2+1][c] - inCVs[i*2][c]; }
					
				_curvePoints[i] = new EditPoint(inCVs[i*2], inCVs[i*2+1]);
			}
			
		}
		
		/// <summary>
		/// Array of EditPoints
		/// </summary>
		public BezierCurve(EditPoint[] inEditPoints) {
			// The caller's array is kept by reference.
			_curvePoints = inEditPoints;
		}
				
		/// <summary>
		/// Sets the _update flag to indicate that the cached information no longer represents the curve.
		/// </summary>
		public virtual void Dirty() {
			// Resets BezierCurve's own _update to its UPDATEBITS. A subclass that hides _update with
			// new overrides this to reset its own field too.
			_update = UPDATEBITS;
		}
		
		/// <summary>
		/// Returns the interpolated value(s) of the animation at a given time ( which must be between start and end ).
		/// </summary>
		public float[] ValueAtParam(float param) {
			// gonna wing the time value lookup here for now
			
			// if animation is before start, all values are start
			if (param <= 0)
				return _curvePoints[0].coord;
			
			// Outside (0, maxParameter), the edit point's own coord array is returned, so writing
			// into the result changes the curve. Inside that range, a new array is returned.
			if (param >= maxParameter)
				return _curvePoints[maxParameter].coord;
		
			// get the whole curve point
			int idx = (int)param;
		
			// wrap the param around 1-0 based on index
			param -= idx;
		
			// Assumes every edit point has the same length.
			var arrLen = _curvePoints[idx].coord.Length;
			
			var inA = new float[arrLen];
			_curvePoints[idx].coord.CopyTo(inA,0);
			var inB = new float[arrLen];
			_curvePoints[idx].outTan.CopyTo(inB,0);
			var inC = new float[arrLen];
			_curvePoints[idx+1].inTan.CopyTo(inC, 0);
			var inD = new float[arrLen];
			_curvePoints[idx+1].coord.CopyTo(inD,0);
			
			// De Casteljau on the segment from idx to idx + 1, using three lerps, then two, then
			// one. For example, param 2.25 uses points 2 and 3 at t = 0.25. Controls 0, 0, 1, 1 at
			// t = 0.5 give 0.5.
			for (int i = 0; i < arrLen; i++) {
				inA[i] = (inB[i] - inA[i]) * param + inA[i];
				inB[i] = (inC[i] - inB[i]) * param + inB[i];
				inC[i] = (inD[i] - inC[i]) * param + inC[i];
				inA[i] = (inB[i] - inA[i]) * param + inA[i];
				inB[i] = (inC[i] - inB[i]) * param + inB[i];
				inA[i] = (inB[i] - inA[i]) * param + inA[i];
			}
			
			return inA;
			
		}
		
		/// <summary>
		/// Gets the PolyLine.
		/// </summary>
		/// <returns>The poly line.</returns>
		/// <param name="mode">Selects Resampled (line-weighted), or other generation mode</param>
		public virtual PolyLine AsPolyLine(BezierConversion mode, float argument) {
			
			if (_lines[(int)mode] == null)
				_lines[(int)mode] = new PolyLine();
			
			// Fewer than two edit points leave the line empty.
			if (_curvePoints.Length < 2)
				return _lines[(int)mode];
			
			switch (mode) {
				case BezierConversion.Resampled :		
					return _Resampled(argument);
				default :
					return _Drawable(argument);
			}
		}
		
		/// <summary>
		/// Gets the drawable PolyLine.
		/// </summary>
		/// <returns>The drawable PolyLine.</returns>
		/// <param name="step">step param along time intervals, number of Pos output is (maximum param * (1.0f/step))</param>
		protected PolyLine _Drawable(float parameterStep = 1.0f) 
		{
			// if maximum parameter is newly 0, there is no valid output
			if (maxParameter <= 0 || parameterStep <= 0.0f)
				return _lines[(int)BezierConversion.Linear];
			
			// if line positions are current, return the current line
			if (_update % 2 == 0)
				return _lines[(int)BezierConversion.Linear];
		
			// count update
			_update = _update - 1;
			
			var outCoords = new List<float[]>();
		
			
			// One point per parameterStep plus the exact end. For example, step 0.25 on
			// maxParameter 2 gives 9 points. Bit 0 of _update caches the result.
			for (var i = 0.0f; i < maxParameter; i = i + parameterStep) {
				
				outCoords.Add(ValueAtParam(i));
			}
			
			outCoords.Add(ValueAtParam(maxParameter));
			_lines[(int)BezierConversion.Linear].SetCoords(outCoords);
			
			// return
			return _lines[(int)BezierConversion.Linear];
		}
		
		/// <summary>
		/// Gets the resampled PolyLine.
		/// </summary>
		/// <returns>The resampled PolyLine.</returns>
		/// <param name="sampleDistance">The distance between points</param>
		/// <param name="tolerance">percentages off of the sampleStep which are considered acceptable</param>
		protected PolyLine _Resampled(float sampleDistance = 1.0f, float tolerance = 0.05f) {
			
			// if maximum parameter is newly 0, or parameter step is 0, there is no valid output
			if (maxParameter <= 0 || sampleDistance <= 0.0f)
				return _lines[(int)BezierConversion.Resampled];
			
			// if line positions are current, return the current line
			if ((_update >> 1) % 2 == 0)
				return _lines[(int)BezierConversion.Resampled];
		
			// count update
			_update = _update - 2;
			
			// resampling is subdivision, we don't need low resolution upscaling here
			// because resampled doesnt vary on time relative to world
			
			var sampleStep = sampleDistance * sampleDistance;
			// The tolerance is a fraction of sampleStep. Bit 1 of _update caches the result.
			var sampleTolerance = sampleStep * tolerance;
			
			var outCoords = new List<float[]>();
			
			var curCoord = ValueAtParam(0);
			var low = 0.0f;
			var high = (float)maxParameter;
			var interval = (float)maxParameter;
			
			outCoords.Add(curCoord);
			
			
			while(true){
			
				var maybeCoord = ValueAtParam(interval);
				// get the squared length of the distance between points
				var adjDistance = 0.0f;
				for (int i = 0; i < curCoord.Length; i++)
					adjDistance += (maybeCoord[i] - curCoord[i]) * (maybeCoord[i] - curCoord[i]);
				
				// too far, look lower
				if (adjDistance - sampleTolerance > sampleStep) {
					high = interval;
					interval = (low + high) * 0.5f;
				}
				
				// too short, look higher
				else if (adjDistance + sampleTolerance < sampleStep) {
					
					// if even the end is too near, sampling is done
					if (interval == maxParameter)
						break;
					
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
			
			// the end is added unless the last sample already is the end point itself
			if (curCoord != ValueAtParam(maxParameter))
				outCoords.Add (ValueAtParam(maxParameter));
			
			// repurpose the coords list into a new polyline
			_lines[(int)BezierConversion.Resampled].SetCoords(outCoords);
			
			return _lines[(int)BezierConversion.Resampled];		
		}
		
	}
}
