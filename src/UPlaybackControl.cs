using System;
using UnityEngine;

using AnimationKlamotte;

/// <summary>
/// Replays animation clips and timed messages against EditorTime.time. Target i uses
/// clipsPerTarget[i], whose clips, offsets and scales are read at the same index.
/// </summary>
public class UPlaybackControl : UEditorBase {
    public float globalOffset = 0;
    public GameObject[] animationTargets = new GameObject[0];
    private AnimationSampler[] animationSamplers = new AnimationSampler[0];
    public PlaybackSequence[] clipsPerTarget = new PlaybackSequence[0];
    public GameObject[] messageTargets = new GameObject[0];
    public string[] messages = new string[0];
    public float[] messageOffsets = new float[0];
    public bool[] messageIsRepeating = new bool[0];
    public float[] messageFrequency = new float[0];
    
    private float _previousTime = 0;
    
    /// <summary>
    /// In edit mode, scrubbing the editor time resamples through ForceUpdate. EditorTimeChanged
    /// ignores duplicates, so the repeated _Init calls from Awake, Start and OnEnable register it
    /// only once. The samplers are rebuilt on every call.
    /// </summary>
    protected override void _Init () {
        if (!Application.isPlaying) {
            EditorTime.EditorTimeChanged(ForceUpdate);
        }
        
        animationSamplers = new AnimationSampler[animationTargets.Length];
        for (int i = 0; i < animationTargets.Length; i++) {
            animationSamplers[i] = new AnimationSampler(animationTargets[i]);
        }
    }
    
    public void ForceUpdate () {
        _Update();
    }
    
    /// <summary>
    /// Returns the first match or -1. If a target is listed twice, its bounds always come from its
    /// first entry.
    /// </summary>
    private int _IndexOf (GameObject inAnimationTarget) {
        for (int i = 0; i < animationTargets.Length; i++) {
            if (animationTargets[i] == inAnimationTarget) {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Both outputs stay -1 when the target is absent or has no clips, when its first or last clip
    /// is null, or when it has fewer scales than clips. Otherwise end = last offset + globalOffset
    /// + scale * length. For example, 10 + 2 + 0.5 * 4 gives 14.
    /// </summary>
    private void _GetObjectBounds (GameObject inAnimationTarget, out float startTime, out float endTime) {
        startTime = -1;
        endTime = -1;
        
        int index = _IndexOf(inAnimationTarget);
        if (index == -1) {
            return;
        }
        int maxClip = clipsPerTarget[index].clips.Length - 1;
        if (maxClip == -1 || clipsPerTarget[index].clips[0] == null || clipsPerTarget[index].clips[maxClip] == null) {
            return;
        }
        if (clipsPerTarget[index].scales.Length < clipsPerTarget[index].clips.Length) {
            return;
        }

        startTime = clipsPerTarget[index].offsets[0] + globalOffset;
        endTime = clipsPerTarget[index].offsets[maxClip] + globalOffset + clipsPerTarget[index].scales[maxClip] * clipsPerTarget[index].clips[maxClip].length;
    }
    /// <summary>
    /// Returns false only when _GetObjectBounds reported -1 for both ends.
    /// </summary>
    private bool _ValidatePlaybackRange(GameObject inAnimationTarget, float inTime) {
        float tmpStartTime, tmpEndTime;
        _GetObjectBounds(inAnimationTarget, out tmpStartTime, out tmpEndTime);
        
        if (tmpStartTime == -1 && tmpEndTime == -1) {
            return false;
        }
        
        return true;
    }
    
    protected override void _Update () {
        // Only indices that exist in all five message arrays are used; extra entries in longer
        // arrays are ignored.
        int tmpMessageActive = Mathf.Min(new int[] {messageTargets.Length, // number of targets
                                        messages.Length, // messages themselves
                                        messageOffsets.Length, // offsets to use when messages should be sent
                                        messageIsRepeating.Length,  // if it's one time only, or repeated
                                        messageFrequency.Length}); // if repeated, how many seconds per repetition
        
        for (int i = 0; i < tmpMessageActive; i++) {
            if (messageIsRepeating[i]) {
                // Fires when (time - messageOffsets) modulo messageFrequency wraps to a smaller
                // value than on the last frame. With messageOffsets 2 and messageFrequency 0.5,
                // going from 2.4 to 2.6 moves the phase from 0.4 to 0.1, so the message is sent
                // once a period. A zero messageFrequency gives NaN, and the message never fires.
                // Like a one-shot message, it waits until time is past messageOffsets.
                if (EditorTime.time > messageOffsets[i] && (EditorTime.time - messageOffsets[i]) % messageFrequency[i] < (_previousTime - messageOffsets[i]) % messageFrequency[i]) {
                    messageTargets[i].SendMessage(messages[i], SendMessageOptions.DontRequireReceiver);
                }
            } else {
                // Fires on the frame that time crosses messageOffsets[i]. Scrubbing back before it
                // and then forward sends it again.
                if (EditorTime.time > messageOffsets[i] &&
                    _previousTime <= messageOffsets[i]) {
                    messageTargets[i].SendMessage(messages[i], SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        
        for (int i = 0; i < animationTargets.Length; i++) {
            if (animationTargets[i] == null) {
                continue;
            }
            
            // disable the animation so we don't conflict with the sampling.
            if (Application.isPlaying && animationTargets[i].animation != null) {
                animationTargets[i].animation.enabled = false;
            }
            

            // A target with no PlaybackSequence still gets its Animation disabled, but it is not
            // sampled.
            if (i >= clipsPerTarget.Length) {
                continue;
            }
            if (!_ValidatePlaybackRange(animationTargets[i], EditorTime.time)) {
                // if the time is out of bounds, we just dont sample.
                continue;
            }
            
            
            // line up the offsets and clips lists here so that we can contain individual paths per GameObject.
            for (int j = 0; j < clipsPerTarget[i].clips.Length; j++) {
                float tmpAnimSampleTime = Mathf.Max(0, EditorTime.time - (clipsPerTarget[i].offsets[j] + globalOffset)); // if there seems to be a negative amount, truncate it to zero.
                // the time delta is in base time, so we divide it by the timescale to tell how much of the animation we want to sample.
                if (tmpAnimSampleTime != 0) {
                    tmpAnimSampleTime /= clipsPerTarget[i].scales[j];
                }
                
                // Clip choice: the first clip that starts later than now hands over to its nearest
                // non-null left neighbour, or to clip 0 when there is none before it. If no clip
                // starts later, the last clip is used. Each target samples at most one clip per
                // frame.
                AnimationClip curClip = null;
                if (clipsPerTarget[i].offsets[j] + globalOffset > EditorTime.time) {
                    // this clip starts later, search the bank for clips to the left
                    if (j == 0) {
                        // there are no more strides, just grab the very first clip
                        curClip = clipsPerTarget[i].clips[0];
                    } else {
                        // we return the clip to our left
                        int tmpIndex = j - 1;
                        while (tmpIndex >= 0 && clipsPerTarget[i].clips[tmpIndex] == null) {
                            tmpIndex--;
                        }
                        if (tmpIndex == -1) {
                            // we didn't find anything to the left hand side that was valid
                            continue;
                        }
                        
                        curClip = clipsPerTarget[i].clips[tmpIndex];
                        tmpAnimSampleTime = Mathf.Max(0, EditorTime.time - (clipsPerTarget[i].offsets[tmpIndex] + globalOffset)); // if there seems to be a negative amount, truncate it to zero.
                        // the time delta is in base time, so we divide it by the timescale to tell how much of the animation we want to sample.
                        if (tmpAnimSampleTime != 0) {
                            tmpAnimSampleTime /= clipsPerTarget[i].scales[tmpIndex];
                        }
                    }
                } else if (j == clipsPerTarget[i].clips.Length - 1) {
                    // no clips on the right, just clamp to the last clip
                    curClip = clipsPerTarget[i].clips[j];
                } else {
                    // A clip that has already started and is not the last one is passed over here;
                    // a later iteration picks it up as the left neighbour.
                    continue;
                }
                
                if (curClip == null) {
                    // sometimes the 0th entry in a clip bank is null, because Unity's editor won't initalize them properly, so skip those.
                    continue;
                }
                // This holds the final pose once a clip has run out. For example, 10 s elapsed at
                // scale 2 gives 5, which is clamped to a length of 3.
                tmpAnimSampleTime = Mathf.Min(tmpAnimSampleTime, curClip.length); // we clamp the same part of the clip at the beginning and end for longer spans of time.
                
                // When the target appears again later in the list, sampling here is skipped while
                // it rests at either end of the whole sequence, so the later entry decides the
                // pose.
                if (ArrayUtils.LastIndexOf(animationTargets, animationTargets[i]) != i &&
                    ((tmpAnimSampleTime == 0 && j == 0) ||  // the duration is non zero, and has reached the end, AND it's not the last track. we move on, letting the last track resample.
                    (tmpAnimSampleTime == curClip.length && j == clipsPerTarget[i].clips.Length - 1))) {
                    break;
                }
                
                // normal sampling
                animationSamplers[i].Sample(curClip,tmpAnimSampleTime);
                break;
            }
            
        }
        
        // This must run after the message checks, which compare against the previous frame's time.
        _previousTime = EditorTime.time;
    }
}
