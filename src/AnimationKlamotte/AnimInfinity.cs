namespace AnimationKlamotte
{
	/// <summary>
	/// How a clip continues outside its keys. linear holds the end values.
	/// </summary>
	public enum AnimInfinity {
		linear,
		cycle,
		cycleStacked,
		oscillate
	}
}
