// http://www.autodesk.com/techpubs/autocad/acad2000/dxf/spline_curve_knot_values.htm
namespace AnimationKlamotte
{
	/// <summary>
	/// A timed sequence of parameter animations which will be sampled on demand by function
	/// </summary>
	public class AnimClipBase {
		
		/// <summary>
		/// Time step for converting curves to polylines: one point per 1/60 along axis 0.
		/// </summary>
		private const float FPS = 60.0f;
		
		/// <summary>
		/// Bezier curves which define the animation.
		/// </summary>
		/// <value>The animation curves.</value>
		public AnimCurve[] animationCurves;
		
		/// <summary>
		/// Time at which sampling begins within animation curves, relative to animation curve start.
		/// </summary>
		/// <value>The crop start.</value>
		public float cropStart;
		
		/// <summary>
		/// Time at which sampling ends within animation curves, relative to animation curve start.
		/// </summary>
		/// <value>The crop end.</value>
		public float cropEnd;
		
		
		/// <summary>
		/// Start time (absolute).
		/// </summary>
		/// <value>The start.</value>
		public float start;
		
		/// <summary>
		/// End time (absolute).
		/// </summary>
		/// <value>The end.</value>
		public float end;
		
		/// <summary>
		/// End time calculated from last hanlde plus loops
		/// </summary>
		/// <value>The real end.</value>
		public float realEnd {
			// One pass times loops. For example, start 2, end 5 and loops 3 give 11.
			get { return start + duration; }
			set { end = start + (value-start)/loops; }
		}

		public float duration {
			// loops is a float, so a fractional final repeat is allowed.
			get { return (end-start)*loops; }
		}
		
		/// <summary>
		/// Speed multiplier, adjusted for specified start and end points
		/// </summary>
		/// <value>The speed.</value>
		public float playbackSpeed {
			// Curve time per unit of absolute time. The constructor makes end - start equal
			// cropEnd - cropStart, so this starts at 1. If every curve spans zero time, it is not
			// finite.
			get { return (cropEnd-cropStart) / (end-start); }
		}
		
		/// <summary>
		/// The number of loops described by the AnimClip. You must specify how to handle when the loops end.
		/// </summary>
		/// <value>The loops.</value>
		public float loops = 1f;
		
		/// <summary>
		/// loopType applies to every time up to loops cycles, including times before start.
		/// postInfinity applies after that. preInfinity only acts through its linear clamp in
		/// Sample.
		/// </summary>
		public AnimInfinity loopType = AnimInfinity.cycle;
		public AnimInfinity postInfinity;
		public AnimInfinity preInfinity;

		/// <summary>
		/// Relative clips are summed onto the active clip's values by AnimSequence. They count only
		/// between start and realEnd.
		/// </summary>
		public bool relative;

		/// <summary>
		/// Initializes a new instance of the <see cref="AnimationKlamotte.AnimClipBase"/> class.
		/// </summary>
		/// <param name='inCurves'>
		/// The animation curves of the clip.
		/// </param>
		/// <param name='timeOffset'>
		/// Time offset, which defines the start time and thusly end time. By default this is 0, but if you have multiple Bezier curve clips in an AnimSequence, use this to build a sequence of animations.
		/// </param>
		public AnimClipBase(AnimCurve[] inCurves, float timeOffset = 0.0f) {
			animationCurves = inCurves;
			// Start and end are the earliest first time and the latest last time across all axial
			// polylines. Curves that yield no points are skipped.
			var inStart = 0.0f;
			var inEnd = 0.0f;
			var found = false;
			for (var i = 0; i < inCurves.Length; i++){
				var line = inCurves[i].AsPolyLine(BezierConversion.Axial, 1.0f/FPS);
				if (line.Length == 0)
					continue;
				if (!found) {
					found = true;
					inStart = line[0][0];
					inEnd = line[line.Length-1][0];
				}
				else {
					if (line[0][0] < inStart)
						inStart = line[0][0];
					if (line[line.Length-1][0] > inEnd)
						inEnd = line[line.Length-1][0];
				}
			}
			// end - start equals the key span. For example, keys from 1 to 3 with offset 5 give
			// start 5, end 7, cropStart 1 and cropEnd 3.
			start = timeOffset;
			end = (inEnd - inStart) + timeOffset;
			cropStart = inStart;
			cropEnd = inEnd;
			
		}
		
		/// <summary>
		/// Samples the value of the animations contained in this AnimClip at a given time.
		/// </summary>
		/// <returns>
		/// An array of values, which can be applied respectively to a setter function.
		/// </returns>
		/// <param name='inTime'>
		/// Time in seconds.
		/// </param>
		public float[][] Sample(float inTime) {
			
			// signed x position along curves
			var keyPos = (inTime - start) * playbackSpeed;
			
			// the range of crops in curves
			var range = cropEnd - cropStart;
			
			// number of cycles along curves, where x = 0 is cycle 0
			var cycles = (keyPos / range);
			
			// the current infinity relative to the end of the curve.
			// before the clip, there are no loops for now so we can treat it as a basic spline.
			var curInfinity = preInfinity;
			
			// if x is before the beginning of the clip, use the start.
			if (cycles < 0.0f && preInfinity == AnimInfinity.linear)
				keyPos = cycles = 0.0f;
				
			// if x is within the number of loops, finite end repetitions
			if (cycles <= loops) {
				// adjust x to be relative to the range of the curve
				// also known as the modulo of range
				curInfinity = loopType;
			}
			
			
			// if x exceeds cycle end, linear range
			// extends forever based on poststate, use the end.
			else {
				// Past the last loop, postInfinity decides. Linear holds the end value.
				curInfinity = postInfinity;
				if (postInfinity == AnimInfinity.linear)
					keyPos = range;
			}


			/// hard edit to break wrap
			if (keyPos != range || curInfinity != AnimInfinity.linear)
				keyPos = (keyPos % range);
			// from time along the clip to curve time
			keyPos += cropStart;
			
			/// perform the second loop back
			if (curInfinity == AnimInfinity.oscillate && (int)cycles % 2 == 1)
				keyPos = cropEnd + cropStart - keyPos;

			// Curves with fewer than two polyline points leave a null entry.
			var outValues = new float[animationCurves.Length][];
			for (var i = 0; i < animationCurves.Length; i++) {
			
				// get the cropped version of the curve
				var cropLine = animationCurves[i].AsPolyLine(BezierConversion.Axial, 1.0f/FPS);
				if (cropLine.Length < 2 || cropLine[0].Length < 1)
					continue;
					
				// chceck if the first breakpoint is late into the series
				// if so, the amount of which it is late times the spline's position along the range
				// this is to keep the front end of the curve's timing consistent
				// Each pass adds the rise from cropFront, the first point at or after cropStart, to
				// frontOffset, the last point at or before cropEnd.
				var frontOffset = 0;
				var cropFront = 0;
				if (cycles != 0.0f && curInfinity == AnimInfinity.cycleStacked) {
					for (var j = 1; j < cropLine.Length+1; j++) {
						// single knot animation has a back, is not a loop, and should be sampled with 'before' rules.
						if (j == 1 && cropLine[0][0] > cropEnd)
							break;
						// single knot animation has a back, is not a loop, and should be sampled with 'after' rules.
						if (j == cropLine.Length || cropLine[j][0] > cropEnd) {
							frontOffset = j-1;
							break;
						}
						if (cropLine[j-1][0] < cropStart)
							cropFront = j;
					}
				}
					
					
				// This is a step lookup. It returns the point at or before keyPos without
				// interpolating, relying on points being about 1/60 apart. Column 0 is time and is
				// dropped, so each result has Length - 1 values.
				for (var j = 1; j < cropLine.Length+1; j++) {
					// single knot animation has a back, is not a loop, and should be sampled with 'before' rules.
					if (j == 1 && keyPos < cropLine[0][0] ) {
						// Before the first point, the first point's values hold.
						outValues[i] = new float[cropLine[j-1].Length - 1];
						for (var k = 0; k < outValues[i].Length; k++) {
							outValues[i][k] = cropLine[j-1][k+1];
							
							// cycleStacked adds one full rise per completed cycle. For example, a
							// curve going 0 to 10 sampled at cycles 2.3 gets +20. (int) truncates
							// toward zero.
							if (cycles != 0.0f && curInfinity == AnimInfinity.cycleStacked)
								outValues[i][k] += (cropLine[frontOffset][k+1] - cropLine[cropFront][k+1]) * (int)cycles;
						}
						break;
					}
					// find the first segment that has relevant values
					if (cropLine[j-1][0] <= keyPos && (j == cropLine.Length || keyPos < cropLine[j][0])) {
						outValues[i] = new float[cropLine[j-1].Length - 1];
						for (var k = 0; k < outValues[i].Length; k++) {
							outValues[i][k] = cropLine[j-1][k+1];
							
							// loop back the front values if stacking the animation end before the back
							if (cycles != 0.0f && curInfinity == AnimInfinity.cycleStacked)
								outValues[i][k] += (cropLine[frontOffset][k+1] - cropLine[cropFront][k+1]) * (int)cycles;
						}
						break;
					}
				}
			}
			return outValues;
		}
	}
}
