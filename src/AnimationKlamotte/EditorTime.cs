using UnityEngine;
using System;
using System.Collections.Generic;

namespace AnimationKlamotte {
	/// <summary>
	/// Shared clock. In play mode it follows the AudioSource on Camera.main; otherwise it follows
	/// editorTime. Every branch except a stopped source divides by timeScale.
	/// </summary>
	public static class EditorTime {
        static float _editorTime = 0;
        
        /// <summary>
        /// This is -1 until time is first read, and it is reassigned on every read. Code that reads
        /// time before timeScale in the same expression sees the updated value.
        /// </summary>
        public static float timeScale = -1.0f;
        static float[] diffSamples = new float[100];
        static int curSample = 0;
        static float timeDiffWithAudio = 0;
        static float prevSampledTime = 0;
        
        static List<Action> _editorTimeChanged = new List<Action>();
        /// <summary>
        /// Duplicates are ignored, and nothing removes a listener once it is added.
        /// </summary>
        public static void EditorTimeChanged (Action func) {
            if (!_editorTimeChanged.Contains(func)) {
                _editorTimeChanged.Add(func);
            }
        }
        /// In editor only.
        public static float editorTime {
            get { return _editorTime; }
            // Every listener runs synchronously inside the setter; null entries are skipped.
            set {
                _editorTime = value;
                
                for (int i = 0; i < _editorTimeChanged.Count; i++) {
                    if (_editorTimeChanged[i] != null) {
                        _editorTimeChanged[i]();
                    }
                }
            }
        }
        
		/// The current time of the editor context
        public static float time {
            get {
                // Recomputed on every read of time.
                timeScale = 1.0f / (29.0f / 40.0f);
            	if (Application.isPlaying) {
                    if (Camera.main != null) {
                        AudioSource audioSource = Camera.main.GetComponent<AudioSource>();
                        if (audioSource != null &&
                            audioSource.audio != null &&
                            audioSource.clip != null &&
                            audioSource.enabled) {
                            // time is audio based, latency is a problem
                            if (audioSource.isPlaying) {
                                // Calibration: until an offset exists, the audio-minus-game-time
                                // difference is collected once per distinct audio reading above
                                // 0.1 s, and the raw audio time is returned. After 100 samples,
                                // their mean becomes the offset.
                                if (timeDiffWithAudio == 0) {
                                    if (audioSource.audio.time > 0.1f && audioSource.audio.time != prevSampledTime) {
                                        float tmpTimeDiff = audioSource.audio.time - Time.time;
                                        
                                        // Repeated audio readings add no sample, so frames where
                                        // the audio position stalls do not skew the mean.
                                        diffSamples[curSample++] = tmpTimeDiff;
                                        
                                        // keep track of this, because when the audio freezes we don't want to freeze on the spot
                                        prevSampledTime = audioSource.audio.time;
                                    }
                                    
                                    if (curSample == diffSamples.Length) {
                                        float tmpAveSum = 0;
                                        foreach (float f in diffSamples) {
                                            tmpAveSum += f;
                                        }
                                        timeDiffWithAudio = tmpAveSum / diffSamples.Length;
                                        Debug.Log("Time diff: " + timeDiffWithAudio);
                                    }
                                    return audioSource.audio.time / timeScale;
                                    
                                } else {
                                    if (audioSource.audio.time != prevSampledTime) {
                                        float tmpTimeDiff = audioSource.audio.time - Time.time;
                                        
                                        // smoothly adjust to the current time
                                        timeDiffWithAudio -= (timeDiffWithAudio - tmpTimeDiff) * 0.05f;

                                        // keep track of this, because when the audio freezes we don't want to freeze on the spot
                                        prevSampledTime = audioSource.audio.time;
                                    }
	            					return (Time.time + timeDiffWithAudio) / timeScale;
                                }
                                
                                
                            } else {
                                // A source that is not playing reports its clip length.
                                return audioSource.clip.length;
                            }
                        }
                    }
					// With no usable audio, game time drives the clock.
					return Time.time / timeScale;
				}
			
				return _editorTime / timeScale;
            }
        }
	}
}
