// Stand-in for the game engine, written for the members this project calls: engine state set by
// the host, seeded random values, gravity, debug output and the attributes the scripts carry.
using System;

namespace UnityEngine {
	public static class Application {
		/// <summary>
		/// False (edit mode) until the host sets it.
		/// </summary>
		public static bool isPlaying { get; set; }
	}

	public static class Time {
		public static float time { get; set; }
		public static float fixedDeltaTime { get { return 0.02f; } }
	}

	public static class Random {
		static System.Random _generator = new System.Random(0);
		/// <summary>
		/// The same seed gives the same values again.
		/// </summary>
		public static int seed {
			set { _generator = new System.Random(value); }
		}
		public static float value { get { return (float)_generator.NextDouble(); } }
	}

	public static class Physics {
		public static Vector3 gravity { get { return new Vector3(0, -9.81f, 0); } }
	}

	/// <summary>
	/// Each call writes one line to standard output.
	/// </summary>
	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { Console.WriteLine("DrawLine " + Text(start) + " " + Text(end)); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { Console.WriteLine("DrawRay " + Text(start) + " " + Text(dir)); }
		internal static string Text(Vector3 v) { return "(" + v.x + ", " + v.y + ", " + v.z + ")"; }
	}

	public static class Gizmos {
		public static void DrawLine(Vector3 from, Vector3 to) { Console.WriteLine("Gizmos.DrawLine " + Debug.Text(from) + " " + Debug.Text(to)); }
	}

	public enum SendMessageOptions {
		DontRequireReceiver = 1
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponentAttribute : Attribute {
		internal Type[] types;
		public RequireComponentAttribute(Type type) { types = new[] { type }; }
		public RequireComponentAttribute(Type type, Type type2) { types = new[] { type, type2 }; }
	}

	/// <summary>
	/// Marks a script; the host decides what to call.
	/// </summary>
	public class ExecuteInEditModeAttribute : Attribute {
	}
}
