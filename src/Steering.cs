/*
 * Holds steering tuning values that Unity serializes for editing, while the NonSerialized fields
 * hold values that are not saved.
 */
using System;
using UnityEngine;

	[Serializable]
	public class Steering {
		[NonSerialized]
		public float wheelBase;
		[NonSerialized]
		public float wheelTurnAmount;
		public float turnAccel = 350.0F;
		public float maxTurnSpeed = 100.0F;
		public float minSpeedForFullSteering = 20.0F;
		public float speedToStartReducingMaxTurnSpeed = 30.0F;
		public float speedForMaximumTurnSpeedReduction = 80.0F;
		public float maxTurnSpeedAtFullSpeed = 50.0F;
		/// <summary>
		/// Starts at zero for each new instance because it is never serialized.
		/// </summary>
		[NonSerialized]
		public Vector3 turnSpeed = Vector3.zero;	
	}
