/*
 * Wraps GameObject.SampleAnimation for one target, skipping the call when the same clip and local
 * time as the last sample are requested again.
 */
using UnityEngine;

public class AnimationSampler {

	public GameObject target;
	
	public AnimationClip lastClip;
	public float lastLocalTime;

	public AnimationSampler(GameObject inTarget) {
		target = inTarget;
	}
	
	public void Sample (AnimationClip clip, float localTime) {
		if (clip == lastClip && localTime == lastLocalTime)
			return;
		target.SampleAnimation(clip,localTime);
		lastLocalTime = localTime;
		lastClip = clip;
	}
	
}
