namespace AnimationKlamotte
{
	/// <summary>
	/// How a curve becomes a PolyLine. The values index the line caches: Linear steps the
	/// parameter, Resampled keeps points a distance apart, Axial (AnimCurve) steps along time.
	/// </summary>
	public enum BezierConversion {
		Linear,
		Resampled,
		Axial
	}
}
