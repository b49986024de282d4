/*
 * Tests the curve, clip, sequence, editor clock and array helpers directly, with no scene load.
 * Each test builds small curves from literal control points through the Rise and Clip builders,
 * calls the library, and checks values, lengths and thrown exceptions against numbers traced by
 * hand.
 */
using System;
using System.Collections.Generic;
using AnimationKlamotte;
using UnityEngine;
using Xunit;

public class LibraryTests {
	// Keys at times t0 .. t0 + 2 rising from 0 to 10, as paired CVs.
	static AnimCurve Rise(float t0) {
		// The middle two CVs coincide at (t0 + 1, 5), so the curve is symmetric about its
		// midpoint.
		return new AnimCurve(new float[][] { new[] { t0, 0f }, new[] { t0 + 1, 5f }, new[] { t0 + 1, 5f }, new[] { t0 + 2, 10f } });
	}
	/// <summary>
	/// With no setter given, a do-nothing setter fills the clip's single channel, so the setter and
	/// curve counts match.
	/// </summary>
	static AnimClip Clip(float t0, float timeOffset = 0, Action<float[]> setter = null) {
		return new AnimClip(new Action<float[]>[] { setter ?? (v => { }) }, new[] { Rise(t0) }, timeOffset);
	}

	[Fact]
	public void BezierCurveGivesValuesAndLines() {
		// Two points at x 0 and 3 with handles one unit to each side put the CVs at 0, 1, 2 and 3,
		// so x grows evenly with the parameter.
		var curve = new BezierCurve(new[] { new[] { -1f, 0 }, new[] { 2f, 0 } }, new[] { new[] { 0f, 0 }, new[] { 3f, 0 } }, new[] { new[] { 1f, 0 }, new[] { 4f, 0 } });
		Assert.Equal(1.5f, curve.ValueAtParam(0.5f)[0], 4);
		// A step of 0.25 walks the parameter 0, 0.25 … 1, giving five points, and x = 3 × 0.25 =
		// 0.75 at the second.
		var linear = curve.AsPolyLine(BezierConversion.Linear, 0.25f);
		Assert.Equal(5, linear.Length);
		Assert.Equal(0.75f, linear[1][0], 4);
		Assert.Equal(3f, linear[4][0]);

		// These CVs make x move slowly near mid-parameter, so equal parameter steps would leave
		// uneven gaps; the loop checks that resampling keeps every gap near the distance 2.
		var resampled = new BezierCurve(new float[][] { new[] { 0f, 0 }, new[] { 8f, 0 }, new[] { 0f, 0 }, new[] { 8f, 0 } }).AsPolyLine(BezierConversion.Resampled, 2);
		Assert.Equal(0f, resampled[0][0]);
		Assert.Equal(8f, resampled[resampled.Length - 1][0]);
		for (var i = 1; i < resampled.Length; i++)
			Assert.InRange(resampled[i][0] - resampled[i - 1][0], 1.9f, 2.1f);
	}

	[Fact]
	public void MismatchedLengthsThrow() {
		Assert.Throws<ArgumentException>(() => new EditPoint(new float[2], new float[3], new float[2]));
		Assert.Throws<ArgumentException>(() => new EditPoint(new float[2], new float[3]));
		// Even matching lengths throw when each array holds only one value.
		Assert.Throws<ArgumentException>(() => new EditPoint(new float[1], new float[1]));
		Assert.Throws<ArgumentException>(() => new BezierCurve(new float[2][], new float[1][], new float[2][]));
		Assert.Throws<ArgumentException>(() => new PolyLine(new float[][] { new float[2] }).AddCoord(new float[3]));
		Assert.Throws<ArgumentException>(() => new PolyLine(new float[][] { new float[2], new float[3] }));
		// An empty line takes its dimension from the first coordinate added, and later coordinates
		// must match it.
		var started = new PolyLine();
		started.AddCoord(new[] { 1f, 2 });
		started.AddCoord(new[] { 3f, 4 });
		Assert.Equal(2, started.Length);
		Assert.Throws<ArgumentException>(() => started.AddCoord(new float[3]));
		// Two setters against one curve is a count mismatch.
		Assert.Throws<ArgumentException>(() => new AnimClip(new Action<float[]>[2], new[] { Rise(0) }));
	}

	[Fact]
	public void AnimCurveSpansItsKeysAndConvertsInEachMode() {
		var curve = Rise(1);
		// Span comes from the first and last key times: 1 to 3, so the duration is 2.
		Assert.Equal(new[] { 1f, 3f, 2f }, new[] { curve.start, curve.end, curve.duration });
		// ValueAtAxis finds the point whose first coordinate equals 2.5 and returns both
		// coordinates, so the first stays near 2.5.
		var value = curve.ValueAtAxis(2.5f);
		Assert.InRange(value[0], 2.45f, 2.55f);
		Assert.InRange(value[1], 7.2f, 7.8f);
		// Axial conversion steps along the time axis; the last gap is left unchecked because the
		// final key can sit closer than a full step.
		var axial = curve.AsPolyLine(BezierConversion.Axial, 1f / 60);
		for (var i = 1; i < axial.Length - 1; i++)
			Assert.InRange(axial[i][0] - axial[i - 1][0], 1f / 60 - 0.003f, 1f / 60 + 0.003f);

		foreach (var mode in new[] { BezierConversion.Linear, BezierConversion.Resampled }) {
			// In Linear and Resampled modes the key curve must convert point for point like a
			// plain BezierCurve with the same CVs.
			var expected = new BezierCurve(new float[][] { new[] { 1f, 0 }, new[] { 2f, 5 }, new[] { 2f, 5 }, new[] { 3f, 10 } }).AsPolyLine(mode, 0.5f);
			var line = Rise(1).AsPolyLine(mode, 0.5f);
			Assert.Equal(expected.Length, line.Length);
			for (var i = 0; i < line.Length; i++)
				Assert.Equal(expected[i], line[i]);
		}

		var points = new[] { new EditPoint(new[] { 0f, 0 }, new[] { 0f, 0 }, new[] { 1f, 5 }), new EditPoint(new[] { 1f, 5 }, new[] { 2f, 10 }, new[] { 3f, 15 }) };
		var edited = new AnimCurve(points);
		// Converting before the edit and calling Dirty after it checks that the rebuilt line
		// follows the changed key rather than the earlier conversion.
		edited.AsPolyLine(BezierConversion.Axial, 1f / 60);
		points[1].coord[1] = 20;
		edited.Dirty();
		var rebuilt = edited.AsPolyLine(BezierConversion.Axial, 1f / 60);
		// Point 61 lies near time 61/60, in the segment that the edited key shapes.
		var near = rebuilt[61];
		Assert.InRange(near[1] - edited.ValueAtAxis(near[0], 0, 0.001f)[1], -0.1f, 0.1f);
	}

	[Fact]
	public void ClipTakesItsRangeFromTheKeys() {
		var clip = Clip(1, 5);
		// start and end are the key span shifted by the time offset 5, while the crop keeps the
		// raw key times 1 to 3.
		Assert.Equal(new[] { 5f, 7f, 1f, 3f }, new[] { clip.start, clip.end, clip.cropStart, clip.cropEnd });
		// Past its end the clip holds the last key value.
		Assert.Equal(10f, clip.Sample(7.5f)[0][0]);
		clip.realEnd = 4;
		Assert.Equal(4f, clip.realEnd);
		clip.loops = 2;
		// With two loops, a realEnd of 9 leaves end at 7: the span 5 to 9 splits into two passes
		// of 2.
		clip.realEnd = 9;
		Assert.Equal(9f, clip.realEnd, 4);
		Assert.Equal(7f, clip.end, 4);
	}

	[Theory]
	[InlineData(0f)]
	[InlineData(1f)]
	public void SampleFollowsEachLoopMode(float t0) {
		// The keys start at t0, yet every expected value is the same for both cases, so sampling
		// is measured from the clip start.
		var clip = Clip(t0);
		Assert.Equal(0f, clip.Sample(-1)[0][0]);
		Assert.Equal(10f, clip.Sample(10)[0][0]);

		clip.loops = 4;
		var rising = clip.Sample(0.5f)[0][0];
		Assert.InRange(rising, 2.3f, 2.6f);
		// Plain cycling repeats every 2 units, so 2.5 samples like 0.5.
		Assert.Equal(rising, clip.Sample(2.5f)[0][0]);
		clip.loopType = AnimInfinity.oscillate;
		// Oscillate runs the second pass backwards, so 2.5 samples like 1.5 on the rising curve.
		Assert.InRange(clip.Sample(2.5f)[0][0], 7.3f, 7.55f);
		Assert.Equal(rising, clip.Sample(4.5f)[0][0]);
		clip.loopType = AnimInfinity.cycleStacked;
		// Stacked cycles add the 10-unit rise once per finished pass; 4.5 is in the third pass, so
		// 20 is added.
		Assert.Equal(rising + 20, clip.Sample(4.5f)[0][0], 4);
		Assert.Equal(0f, clip.Sample(-3)[0][0]);
		// Cropping to the middle unit of the keys and setting end to 1 makes each pass one unit
		// long; 1.25 falls a quarter into the second pass, so it carries one stacked rise.
		clip.cropStart = t0 + 0.5f;
		clip.cropEnd = t0 + 1.5f;
		clip.end = 1;
		Assert.InRange(clip.Sample(1.25f)[0][0], 8.6f, 8.9f);
	}

	[Fact]
	public void SequenceAppliesTheActiveClipAndAddsRelativeOnes() {
		var a = new List<float[]>();
		var c = new List<float[]>();
		Action<float[]> setA = a.Add, setC = c.Add;
		var first = Clip(0, 0, setA);
		var second = Clip(0, 2, setA);
		var relative = Clip(0, 0, setA);
		relative.relative = true;
		var late = Clip(0, 10, setC);
		// Clips are passed out of order; the sequence orders them by start, keeping input order
		// between the two that start at 0.
		var sequence = new AnimSequence(new AnimClipBase[] { second, first, relative });
		sequence.AddClip(late);
		Assert.Equal(new AnimClipBase[] { first, relative, second, late }, sequence.clips);

		AnimClipBase active;
		AnimClipBase[] relatives;
		sequence.ClipsAtTime(1, out active, out relatives);
		Assert.Same(first, active);
		Assert.Equal(new AnimClipBase[] { relative }, relatives);
		sequence.ClipsAtTime(2.5f, out active, out relatives);
		Assert.Same(second, active);
		Assert.Empty(relatives);

		// The active clip and the relative clip share setter a and the same curve, so one combined
		// value of twice the sample is set.
		sequence.ApplyTime(1);
		Assert.Equal(2 * first.Sample(1)[0][0], a[0][0], 4);
		// The late clip's setter is still called at time 1, with an empty array because that clip
		// is not active.
		Assert.Empty(c[0]);

		// Only relative clips: their values are set on their own.
		new AnimSequence(new AnimClipBase[] { relative }).ApplyTime(1);
		Assert.Equal(first.Sample(1)[0][0], a[a.Count - 1][0], 4);
	}

	[Fact]
	public void EditorClockCallsListenersOnceAndScalesTime() {
		Application.isPlaying = false;
		var calls = 0;
		Action listener = () => calls++;
		EditorTime.EditorTimeChanged(listener);
		// The second registration of the same listener does not add a second call.
		EditorTime.EditorTimeChanged(listener);
		EditorTime.editorTime = 3;
		Assert.Equal(1, calls);
		// time is the editor clock divided by timeScale: 3 / (40 / 29) = 2.175.
		Assert.Equal(3 * 29f / 40f, EditorTime.time, 5);
		Assert.Equal(40f / 29f, EditorTime.timeScale, 5);
	}

	[Fact]
	public void ArrayUtilsFindsAppendsAndInserts() {
		var values = new[] { 1, 2, 1 };
		Assert.Equal(2, ArrayUtils.LastIndexOf(values, 1));
		Assert.Equal(-1, ArrayUtils.LastIndexOf(values, 5));
		ArrayUtils.Append(ref values, 7);
		Assert.Equal(new[] { 1, 2, 1, 7 }, values);
		ArrayUtils.Insert(ref values, 1, 9);
		Assert.Equal(new[] { 1, 9, 2, 1, 7 }, values);
		// Inserting at the length appends.
		ArrayUtils.Insert(ref values, values.Length, 4);
		Assert.Equal(new[] { 1, 9, 2, 1, 7, 4 }, values);
	}
}
