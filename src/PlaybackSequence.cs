using UnityEngine;

/// <summary>
/// Serializable so Unity can store and show it as a field of a component.
/// </summary>
[System.Serializable]
/// <summary>
/// A sequence of animations that are scaled to specified durations and offsetted to specified times
/// </summary>
public class PlaybackSequence {

	public AnimationClip[] clips = new AnimationClip[0];
	/// <summary>
	/// Entry i of offsets and scales is read with clips[i].
	/// </summary>
	public float[] offsets = new float[0];
	public float[] scales = new float[0];
}
