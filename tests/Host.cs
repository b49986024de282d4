using System;
using System.IO;
using UnityEngine;
using Xunit;

// Engine state in the stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part, as a scene load and the engine loop do it.
/// </summary>
static class Host {
	public static GameObject Make(Vector3 position, Transform parent = null) {
		var gameObject = new GameObject("Object");
		gameObject.transform.position = position;
		gameObject.transform.parent = parent;
		return gameObject;
	}
	public static void Send(string message, params GameObject[] gameObjects) {
		foreach (var gameObject in gameObjects)
			gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
	public static void Load(params GameObject[] gameObjects) {
		Send("Awake", gameObjects);
		Send("OnEnable", gameObjects);
		Send("Start", gameObjects);
	}
	public static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) {
		Assert.True((expected - actual).sqrMagnitude < tolerance * tolerance, $"expected ({expected.x}, {expected.y}, {expected.z}), got ({actual.x}, {actual.y}, {actual.z})");
	}
	public static string Output(Action action) {
		var previous = Console.Out;
		var writer = new StringWriter();
		Console.SetOut(writer);
		try { action(); } finally { Console.SetOut(previous); }
		return writer.ToString();
	}
}
