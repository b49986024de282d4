using System.Collections.Generic;

namespace AnimationKlamotte
{
	/// <summary>
	/// A timed sequence of AnimClipBases for general purpose animation sampling
	/// </summary>
	public class AnimSequenceBase {
		
		/// <summary>
		/// The list of clips in the sequence.
		/// </summary>
		/// <value>The clips.</value>
		public List<AnimClipBase> clips = new List<AnimClipBase>();
		
		/// <summary>
		/// Initializes a new instance of the <see cref="AnimSequenceBase"/> class.
		/// </summary>
		public AnimSequenceBase() {
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="AnimSequenceBase"/> class by adding an array of animation clips ordered by time.
		/// </summary>
		/// <param name="inClips">In clips.</param>
		public AnimSequenceBase(AnimClipBase[] inClips) {
			// AddClip is virtual, so a subclass override runs here. C# runs derived field
			// initializers before this constructor, so AnimSequence.allSetters already exists.
			for (int i = 0; i < inClips.Length; i++) { AddClip(inClips[i]); }
		}
		
		/// <summary>
		///  Adds a clip to the clips array, maintaining order and resolving start times by index
		/// </summary>
		/// <param name='inClip'>
		/// A new clip to add to the sequence
		/// </param>
		public virtual void AddClip(AnimClipBase inClip){
			// Inserts before the first clip that starts later, so clips with equal starts keep
			// insertion order.
			var inserted = false;
			for (var i = 0; i < clips.Count; i++) {
				if (inClip.start < clips[i].start) {
					clips.Insert(i, inClip);
					inserted = true;
					break;
				}
			}
			if (!inserted)
				clips.Add(inClip);
		}
		
		/// <summary>
		/// Returns the singular active animation clip clip and a list of any relative animation clips.
		/// </summary>
		/// <param name="inTime">Input time in seconds.</param>
		/// <param name="outClip">Active animation clip.</param>
		/// <param name="outRelative">List of relative animation clips.</param>
		public void ClipsAtTime(float inTime, out AnimClipBase outClip, out AnimClipBase[] outRelative) {
			// An empty sequence yields null for both outputs.
			if (clips.Count == 0) {
				outClip = null;
				outRelative = null;
				return;
			}
			var prevList = null as AnimClipBase;
			var relList = new List<AnimClipBase>();
			// Relative clips count while start <= time < realEnd. Among the others, the last one
			// already started wins. Before all of them, the first one wins. With only relative
			// clips, outClip is null.
			for (int i = 0; i < clips.Count; i++) {
				if (clips[i].relative) {
					if (clips[i].start <= inTime && inTime < clips[i].realEnd) {
						relList.Add (clips[i]);
					}
				}
				else {
					if (clips[i].start <= inTime) {
						prevList = clips[i];
					}
					else {
						if (prevList == null)
							prevList = clips[i];
						// Clips are sorted by start, so a relative clip after this point has not
						// started yet.
						break;
					}
				}
			}
			outClip = prevList;
			outRelative = relList.ToArray();
		}
	}
}
