// Stand-in for the game engine, written for the members this project calls: vectors, rotations,
// colours, bounds, rays and float maths. System.Numerics does the arithmetic where that is shorter.
using System;
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		/// <summary>
		/// Here only an exact zero length gives zero; Unity also returns zero for any length up to
		/// 1e-5.
		/// </summary>
		public Vector3 normalized { get { return sqrMagnitude == 0 ? zero : this * (1 / magnitude); } }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp(t, 0, 1); }
		internal N.Vector3 n { get { return new N.Vector3(x, y, z); } }
		internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
	}

	public struct Vector4 {
		public float x, y, z, w;
		public static Vector4 zero { get { return new Vector4(); } }
	}

	/// <summary>
	/// Left-handed, y up, z forward. Products and rotations of vectors are the plain quaternion
	/// algebra; handedness shows only in which way a positive angle turns.
	/// </summary>
	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		internal N.Quaternion n { get { return new N.Quaternion(x, y, z, w); } }
		internal static Quaternion From(N.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

		/// <summary>
		/// Turns +z onto forward, with +y as near upwards as it can be. A zero forward gives identity.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
			// Unity also logs a message when forward is zero; this stub returns identity without
			// one.
			if (forward.sqrMagnitude == 0)
				return identity;
			var z = N.Vector3.Normalize(forward.n);
			var x = N.Vector3.Cross(upwards.n, z);
			if (x.LengthSquared() < 1e-12f)
				x = N.Vector3.Cross(Math.Abs(z.Y) < 0.9f ? N.Vector3.UnitY : N.Vector3.UnitX, z);
			x = N.Vector3.Normalize(x);
			var y = N.Vector3.Cross(z, x);
			return From(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)));
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			return From(N.Quaternion.Slerp(a.n, b.n, Mathf.Clamp(t, 0, 1)));
		}
		/// <summary>
		/// Degrees; turns about z first, then x, then y.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) {
			const float rad = (float)Math.PI / 180;
			return From(N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitY, y * rad) * N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitX, x * rad) * N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitZ, z * rad));
		}
		/// <summary>
		/// a * b turns by b first, then by a.
		/// </summary>
		public static Quaternion operator *(Quaternion a, Quaternion b) { return From(a.n * b.n); }
		public static Vector3 operator *(Quaternion q, Vector3 v) { return Vector3.From(N.Vector3.Transform(v.n, q.n)); }
	}

	public struct Matrix4x4 {
		N.Matrix4x4 _m;
		internal Matrix4x4(N.Matrix4x4 m) { _m = m; }
		/// <summary>
		/// Unlike Unity's MultiplyPoint, this stub does not divide by w. For the affine matrices
		/// built from transforms, both give the same result.
		/// </summary>
		public Vector3 MultiplyPoint(Vector3 point) { return Vector3.From(N.Vector3.Transform(point.n, _m)); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color yellow { get { return new Color(1, 1, 0); } }
	}

	public struct Bounds {
		Vector3 _size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; _size = size; }
		public Vector3 center { get; }
		public Vector3 extents { get { return _size * 0.5f; } }
	}

	public struct Ray {
		internal Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public Vector3 point { get; internal set; }
	}

	public static class Mathf {
		public static int Min(int a, int b) { return Math.Min(a, b); }
		/// <summary>
		/// An empty array throws at values[0] in this stub, whereas Unity returns 0.
		/// </summary>
		public static int Min(params int[] values) {
			var m = values[0];
			foreach (var v in values)
				m = Math.Min(m, v);
			return m;
		}
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	}
}
