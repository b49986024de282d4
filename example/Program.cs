// The host's part for one small scene: a cart keyed along four markers, a moon orbiting it and a
// camera aiming at it, played for a few frames on the engine stand-in.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	static string Text(Vector3 v) {
		// Invariant culture keeps the decimal separator a point on any system locale, so the
		// printed frame lines look the same on every machine.
		return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", v.x, v.y, v.z);
	}

	public static void Main() {
		// The stub starts with this false; setting it before anything runs makes every script that
		// checks it act as in play mode for the whole run.
		Application.isPlaying = true;

		var path = new GameObject("Path");
		var markers = new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(4, 0, 2), new Vector3(6, 0, 2) };
		foreach (var position in markers) {
			var marker = new GameObject("Marker");
			marker.transform.position = position;
			// The parent setter keeps the world position, so each marker stays where it was just
			// placed after it joins Path.
			marker.transform.parent = path.transform;
		}
		var cart = new GameObject("Cart");
		var sequence = path.AddComponent<UMatrixSequence>();
		sequence.target = cart.transform;
		// One key time for each of the four markers, ending at 3.
		sequence.keyTimes = new float[] { 0, 1, 2, 3 };

		var moon = new GameObject("Moon");
		var orbit = moon.AddComponent<OrbitAround>();
		orbit.orbitTarget = cart.transform;
		orbit.distance = 2;
		orbit.speed = 1;

		var camera = new GameObject("Camera");
		camera.transform.position = new Vector3(0, 5, -10);
		camera.AddComponent<Camera>();
		var aim = camera.AddComponent<AimConstraint>();
		aim.objectAim = cart.transform;

		var scene = new[] { path, cart, moon, camera };
		// Each message reaches every object before the next message is sent, so all Awake calls
		// finish before any OnEnable or Start. DontRequireReceiver lets objects with no such
		// method, such as the cart, pass without an exception.
		foreach (var message in new[] { "Awake", "OnEnable", "Start" })
			foreach (var gameObject in scene)
				gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);

		for (var frame = 0; frame < 8; frame++) {
			// Eight frames half a second apart take Time.time from 0 to 3.5, which runs past the
			// last key time of 3.
			Time.time = frame * 0.5f;
			foreach (var gameObject in scene) {
				// Update and then FixedUpdate on each object every frame, so components set to
				// move in FixedUpdate still advance.
				gameObject.SendMessage("Update", SendMessageOptions.DontRequireReceiver);
				gameObject.SendMessage("FixedUpdate", SendMessageOptions.DontRequireReceiver);
			}
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "t={0:0.0} cart {1} moon {2} camera forward {3}",
				Time.time, Text(cart.transform.position), Text(moon.transform.position), Text(camera.transform.rotation * Vector3.forward)));
		}
	}
}
