using UnityEngine;
using System;

namespace AnimationKlamotte
{
	/// <summary>
	/// Serialized key data next to a runtime AnimCurve.
	/// </summary>
	public class UAnimCurve: UPolyLine {
		/// Array of KeyFrame Times
		public Vector3[] Keys;
		/// Array Of keyFrame In-Tangents.
		public Vector3[] InTangents;
		/// Array of KeyFrame Out-Tangents.
		public Vector3[] OutTangents;
		
		public AnimCurve curve = null;

		public float sampleRate = (1.0f/60.0f);
	}
}
