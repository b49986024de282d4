// Stand-in for the game engine, written for the members this project calls: game objects, their
// components and a real transform hierarchy. The host (example/ and the tests) drives the loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {
	public class GameObject {
		List<Component> _components = new List<Component>();

		public GameObject(string name) {
			transform = (Transform)_Attach(typeof(Transform));
		}
		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; } = true;
		public AnimationClip sampledClip { get; private set; }
		public float sampledTime { get; private set; }
		public Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>
		/// Adds what [RequireComponent] names first; calls nothing on the new component.
		/// </summary>
		public T AddComponent<T>() where T : Component {
			return (T)_Attach(typeof(T));
		}
		Component _Attach(Type type) {
			foreach (RequireComponentAttribute required in type.GetCustomAttributes(typeof(RequireComponentAttribute), true)) {
				foreach (var t in required.types) {
					if (_Find(t) == null)
						_Attach(t);
				}
			}
			var component = (Component)Activator.CreateInstance(type);
			component._gameObject = this;
			_components.Add(component);
			if (component is Camera)
				Camera.main = (Camera)component;
			return component;
		}
		Component _Find(Type type) {
			return _components.Find(c => type.IsInstanceOfType(c));
		}
		public T GetComponent<T>() where T : Component {
			return (T)_Find(typeof(T));
		}
		public void SetActive(bool value) {
			activeSelf = value;
		}

		/// <summary>
		/// Calls the parameterless method of that name on every MonoBehaviour, public or not, taking
		/// the one declared nearest the component's own class.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options) {
			var received = false;
			foreach (var component in _components.ToArray()) {
				for (var t = component.GetType(); component is MonoBehaviour && t != typeof(MonoBehaviour); t = t.BaseType) {
					var method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (method != null) {
						method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
						received = true;
						break;
					}
				}
			}
			if (!received && options != SendMessageOptions.DontRequireReceiver)
				throw new MissingMethodException("No receiver for " + methodName);
		}

		/// <summary>
		/// No animation system poses anything here: the clip and time are kept for the host to read.
		/// </summary>
		public void SampleAnimation(AnimationClip clip, float time) {
			sampledClip = clip;
			sampledTime = time;
		}
	}

	public class Component {
		internal GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
	}

	/// <summary>
	/// position and rotation are world values, read and written through the parents.
	/// </summary>
	public class Transform : Component {
		Transform _parent;
		List<Transform> _children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>
		/// Setting it keeps the world position and rotation.
		/// </summary>
		public Transform parent {
			get { return _parent; }
			set {
				var worldPosition = position;
				var worldRotation = rotation;
				if (_parent != null)
					_parent._children.Remove(this);
				_parent = value;
				if (_parent != null)
					_parent._children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }

		internal N.Matrix4x4 _LocalToWorld() {
			var local = N.Matrix4x4.CreateScale(localScale.n) * N.Matrix4x4.CreateFromQuaternion(localRotation.n) * N.Matrix4x4.CreateTranslation(localPosition.n);
			return _parent == null ? local : local * _parent._LocalToWorld();
		}
		public Vector3 position {
			get { return _parent == null ? localPosition : Vector3.From(N.Vector3.Transform(localPosition.n, _parent._LocalToWorld())); }
			set { localPosition = _parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint(value); }
		}
		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.From(N.Quaternion.Inverse(_parent.rotation.n) * value.n); }
		}
		public Vector3 lossyScale {
			get {
				var s = _parent == null ? Vector3.one : _parent.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}
		public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
		}
		public Matrix4x4 worldToLocalMatrix {
			get {
				N.Matrix4x4 inverse;
				N.Matrix4x4.Invert(_LocalToWorld(), out inverse);
				return new Matrix4x4(inverse);
			}
		}
	}
}
