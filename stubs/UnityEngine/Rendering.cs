// Stand-in for the game engine, written for the members this project calls: meshes, renderers,
// materials, particles, camera, sound, clips, text and colliders. It draws and plays nothing.
using System;
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine {
	public class Mesh {
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Vector3[] normals = new Vector3[0];

		/// <summary>
		/// Each vertex gets the normalized sum of the unit normals of the triangles that use it.
		/// </summary>
		public void RecalculateNormals() {
			var sums = new Vector3[vertices.Length];
			for (var i = 0; i + 2 < triangles.Length; i += 3) {
				var a = vertices[triangles[i]];
				var face = Vector3.From(N.Vector3.Cross((vertices[triangles[i + 1]] - a).n, (vertices[triangles[i + 2]] - a).n)).normalized;
				for (var k = 0; k < 3; k++)
					sums[triangles[i + k]] = sums[triangles[i + k]] + face;
			}
			normals = Array.ConvertAll(sums, s => s.normalized);
		}
	}

	public class MeshFilter : Component {
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Renderer : Component {
		/// <summary>
		/// The world box around the object's MeshFilter mesh; a zero box at its position without one.
		/// </summary>
		public Bounds bounds {
			get {
				var filter = GetComponent<MeshFilter>();
				if (filter == null || filter.mesh == null || filter.mesh.vertices.Length == 0)
					return new Bounds(transform.position, Vector3.zero);
				var toWorld = transform._LocalToWorld();
				var min = new N.Vector3(float.MaxValue);
				var max = new N.Vector3(float.MinValue);
				foreach (var v in filter.mesh.vertices) {
					var p = N.Vector3.Transform(v.n, toWorld);
					min = N.Vector3.Min(min, p);
					max = N.Vector3.Max(max, p);
				}
				return new Bounds(Vector3.From((min + max) * 0.5f), Vector3.From(max - min));
			}
		}
	}

	public class MeshRenderer : Renderer {
	}

	/// <summary>
	/// Keeps each value under its property's name.
	/// </summary>
	public class Material {
		Dictionary<string, object> _values = new Dictionary<string, object>();
		public void SetColor(string name, Color value) { _values["color " + name] = value; }
		public void SetFloat(string name, float value) { _values["float " + name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { _values["offset " + name] = value; }
		public void SetTextureScale(string name, Vector2 value) { _values["scale " + name] = value; }
		public void SetVector(string name, Vector4 value) { _values["vector " + name] = value; }
		public void SetTexture(string name, Texture value) { _values["texture " + name] = value; }
		public Color GetColor(string name) { return (Color)_values["color " + name]; }
		public float GetFloat(string name) { return (float)_values["float " + name]; }
		public Vector2 GetTextureOffset(string name) { return (Vector2)_values["offset " + name]; }
		public Vector2 GetTextureScale(string name) { return (Vector2)_values["scale " + name]; }
		public Vector4 GetVector(string name) { return (Vector4)_values["vector " + name]; }
		public Texture GetTexture(string name) { return (Texture)_values["texture " + name]; }
	}

	public class Texture {
	}

	public class RenderTexture : Texture {
	}

	public class ParticleSystem : Component {
		public struct Particle {
			public Vector3 position { get; set; }
		}
		Particle[] _particles = new Particle[0];
		public void SetParticles(Particle[] particles, int size) {
			_particles = new Particle[size];
			Array.Copy(particles, _particles, size);
		}
		public int GetParticles(Particle[] particles) {
			var count = Math.Min(particles.Length, _particles.Length);
			Array.Copy(_particles, particles, count);
			return count;
		}
	}

	public class Camera : Behaviour {
		/// <summary>
		/// The camera most recently added to a GameObject.
		/// </summary>
		public static Camera main { get; internal set; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		/// <summary>
		/// Where playback stands, in seconds; nothing advances it here.
		/// </summary>
		public float time;
		public bool isPlaying { get; set; }
	}

	public class AudioClip {
		public float length { get; set; }
	}

	public class AnimationClip {
		public float length { get; set; }
	}

	public class Animation : Behaviour {
	}

	public class TextAsset {
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	/// <summary>
	/// The ground here is flat at the height of the collider's transform, and is hit only from above.
	/// </summary>
	public class Collider : Component {
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			var distance = (transform.position.y - ray.origin.y) / ray.direction.y;
			if (ray.direction.y >= 0 || distance < 0 || distance > maxDistance)
				return false;
			hitInfo.point = ray.origin + ray.direction * distance;
			return true;
		}
	}

	public class TerrainCollider : Collider {
	}
}
