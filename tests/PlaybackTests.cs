/*
 * Drives the playback components through host-style message sends and the editor or game clock,
 * then checks which clip each target sampled, at which clip time, and which messages reached a
 * receiver. The At helper scrubs the editor clock so that EditorTime.time reads the given time;
 * Soundtrack supplies the camera and audio source the clock and audio offset look for.
 */
using AnimationKlamotte;
using UnityEngine;
using Xunit;
using static Host;

public class Receiver : MonoBehaviour {
	public int pings, ticks;
	void Ping() { pings++; }
	void Tick() { ticks++; }
}

public class PlaybackTests {
	// EditorTime's timeScale; scrubbing the editor clock to t * Scale makes EditorTime.time read t.
	const float Scale = 40f / 29f;
	static void At(float t) { EditorTime.editorTime = t * Scale; }
	static AudioSource Soundtrack() {
		var camera = Make(Vector3.zero);
		camera.AddComponent<Camera>();
		return camera.AddComponent<AudioSource>();
	}
	static AnimationClip Clip() { return new AnimationClip { length = 3 }; }
	static PlaybackSequence Sequence(AnimationClip[] clips, float[] offsets, float[] scales) {
		return new PlaybackSequence { clips = clips, offsets = offsets, scales = scales };
	}

	[Fact]
	public void PlaybackSamplesTheClipOfTheTimeAndSendsMessages() {
		Application.isPlaying = false;
		var target = Make(Vector3.zero);
		var receiver = Make(Vector3.zero).AddComponent<Receiver>();
		var clips = new[] { Clip(), Clip() };
		var holder = Make(Vector3.zero);
		var control = holder.AddComponent<UPlaybackControl>();
		// Clip offsets count from this global offset of 10; clip time is (t − 10 − offset) /
		// scale, clamped to the clip length 3.
		control.globalOffset = 10;
		// A target whose sequence has no clips yet is passed over.
		control.animationTargets = new[] { Make(Vector3.zero), target };
		control.clipsPerTarget = new[] { Sequence(new AnimationClip[0], new float[0], new float[0]), Sequence(clips, new float[] { 0, 5 }, new float[] { 1, 2 }) };
		control.messageTargets = new[] { receiver.gameObject, receiver.gameObject };
		control.messages = new[] { "Ping", "Tick" };
		control.messageOffsets = new float[] { 2, 2 };
		control.messageIsRepeating = new[] { false, true };
		control.messageFrequency = new float[] { 0, 0.5f };
		Load(holder);

		// For example 17 gives (17 − 10 − 5) / 2 = 1 in the second clip, 30 clamps to 3, and 9,
		// before any clip, holds the first clip at 0.
		foreach (var (time, clip, clipTime) in new[] { (9f, 0, 0f), (12f, 0, 2f), (17f, 1, 1f), (30f, 1, 3f) }) {
			At(time);
			Assert.Same(clips[clip], target.sampledClip);
			Assert.Equal(clipTime, target.sampledTime, 3);
		}

		At(0);
		receiver.pings = receiver.ticks = 0;
		// Forty frames walk the clock from 0.05 to 3.95 in steps of 0.1.
		for (var frame = 0; frame < 40; frame++)
			At(0.05f + frame * 0.1f);
		Assert.Equal(1, receiver.pings);
		Assert.Equal(3, receiver.ticks);

		target.AddComponent<Animation>();
		Application.isPlaying = true;
		// In play mode the component disables the target's Animation instead of sampling it.
		Send("Update", holder);
		Assert.False(target.animation.enabled);
	}

	[Fact]
	public void TargetListedTwiceTakesThePoseOfTheLaterEntryAtTheEnds() {
		Application.isPlaying = false;
		var target = Make(Vector3.zero);
		var early = Clip();
		var late = Clip();
		var holder = Make(Vector3.zero);
		var control = holder.AddComponent<UPlaybackControl>();
		control.animationTargets = new[] { target, target };
		control.clipsPerTarget = new[] { Sequence(new[] { early }, new float[] { 0 }, new float[] { 1 }), Sequence(new[] { late }, new float[] { 10 }, new float[] { 1 }) };
		Load(holder);
		At(13);
		// At 14 both entries are past their clips' ends, and the later entry's pose, its clip at
		// length 3, is the one left.
		At(14);
		Assert.Same(late, target.sampledClip);
		Assert.Equal(3f, target.sampledTime);
	}

	[Fact]
	public void PlayModeClockFollowsTheAudio() {
		Application.isPlaying = true;
		var audio = Soundtrack();
		audio.clip = new AudioClip { length = 42 };
		audio.isPlaying = true;
		// At 60 frames a second the audio runs 0.1 s behind game time, counting up from 0.
		var log = Output(() => {
			for (var frame = 6; frame < 120; frame++) {
				Time.time = frame / 60f;
				audio.time = Time.time - 0.1f;
				// The game-time seconds are converted to the scaled clock.
				Assert.Equal(audio.time / Scale, EditorTime.time, 5);
			}
		});
		Assert.Contains("Time diff: -0.1", log);
		Time.time = 10;
		// Between audio reads the clock runs on game time less the measured 0.1 difference: 10 −
		// 0.1 = 9.9.
		Assert.Equal(9.9f / Scale, EditorTime.time, 4);

		audio.isPlaying = false;
		// A stopped soundtrack reads as its clip length, unscaled.
		Assert.Equal(42f, EditorTime.time);
		Make(Vector3.zero).AddComponent<Camera>();
		// Once another camera exists the clock reads plain game time, without the 0.1 difference.
		Assert.Equal(10f / Scale, EditorTime.time, 5);
	}

	[Fact]
	public void AudioOffsetMovesTheSoundtrack() {
		Application.isPlaying = false;
		var audio = Soundtrack();
		audio.time = 5;
		var holder = Make(Vector3.zero);
		var offset = holder.AddComponent<AudioOffset>();
		offset.offset = 3;
		Load(holder);
		// Loading resets both the stored offset and the audio time to 0.
		Assert.Equal(0f, offset.offset);
		Assert.Equal(0f, audio.time);

		EditorTime.editorTime = 7;
		Send("OnPlayFromEditor", holder);
		// The raw editor clock value 7, not the scaled time, becomes both the offset and the audio
		// position.
		Assert.Equal(7f, offset.offset);
		Assert.Equal(7f, audio.time);
	}
}
