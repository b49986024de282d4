using System;
using System.Collections.Generic;

namespace AnimationKlamotte
{

	/// <summary>
	/// A timed sequence of parameter animations which will be applied in order by value.
	/// </summary>
	public class AnimSequence : AnimSequenceBase {

		/// <summary>
		/// Every setter ever added, without duplicates. ApplyTime calls each one once per call,
		/// passing an empty array when no sampled clip supplies it.
		/// </summary>
		private List<Action<float[]>> allSetters = new List<Action<float[]>>();

		/// @cond
		/// this is all there is to allow overrides
		public AnimSequence() { }
		public AnimSequence(AnimClipBase[] inClips) : base(inClips) { }
		/// @endcond

		/// <summary>
		/// Use this in place of the base class AddClip(), or C# will complain
		/// </summary>
		/// <param name="inClip">Input (AnimClip) clip.</param>
		public override void AddClip(AnimClipBase inClip){
			// Same ordered insert as the base. A clip that is not an AnimClip throws
			// InvalidCastException at the cast.
			var inserted = false;
			for (var i = 0; i < clips.Count; i++) {
				if (inClip.start < clips[i].start) {
					clips.Insert(i, (AnimClip)inClip);
					inserted = true;
					break;
				}
			}
			if (!inserted)
				clips.Add((AnimClip)inClip);
			
			for (int i = 0; i < ((AnimClip)inClip).setterFunctions.Length; i++) {
				if (!allSetters.Contains(((AnimClip)inClip).setterFunctions[i]))
					allSetters.Add(((AnimClip)inClip).setterFunctions[i]);
			}
		}
		
		/// <summary>
		/// Perform the animation of this sequence. Samples each clip and performs the active and relative setters with their values.
		/// </summary>
		/// <param name="inTime">Input time in seconds.</param>
		public void ApplyTime(float inTime) {
		
			if (clips.Count == 0)
				return;
			
			AnimClipBase activeClip;
			AnimClipBase[] relativeClips;
		
			ClipsAtTime (inTime, out activeClip, out relativeClips);
			
				// With only relative clips there is no active clip, and the relative values stand alone.
				var setters = new List<Action<float[]>>(((AnimClip)activeClip)?.setterFunctions ?? new Action<float[]>[0]);
				var values = new List<float[]>(activeClip?.Sample(inTime) ?? new float[0][]);

				// Relative values are added element by element onto a setter that already has
				// values. Setters not yet present are appended with their own values.
				for (int i = 0; i < relativeClips.Length; i++) {
					var relValues = relativeClips[i].Sample(inTime);
					for (int j = 0; j < relValues.Length; j++){
						var setIndex = setters.IndexOf(((AnimClip)relativeClips[i]).setterFunctions[j]);
						if (setIndex == -1) {
							setters.Add (((AnimClip)relativeClips[i]).setterFunctions[j]);
							values.Add (relValues[j]);
						}
						else {
							for (int k = 0; k < relValues[j].Length; k++) {
								values[setIndex][k] += relValues[j][k];
							}
						}
					}
				}
				
				// Setters are called in the order they were first added, not in clip order.
				for (int i = 0; i < allSetters.Count; i++) {
					var setIndex = setters.IndexOf(allSetters[i]);
					if (setIndex == -1)
						allSetters[i](new float[0]);
					else
						setters[setIndex] (values[setIndex]);
				}
				
				
		}
		
	}

}
