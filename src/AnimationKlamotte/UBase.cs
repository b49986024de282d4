/*
 * Base components cache the transform and rerun the _Init hook on Awake, Start and OnEnable;
 * UEditorBase forwards Update to _Update and calls _Reset both on disable and on quit.
 */
using UnityEngine;

namespace AnimationKlamotte {
	public class UBase : MonoBehaviour {
		protected Transform _transform;
		
		protected virtual void _Init() {}
        
		void Awake() {
			_transform = transform;
			_Init();
		}
		void Start() {
			_transform = transform;
			_Init();
		}
		void OnEnable() {
			_transform = transform;
			_Init();
		}
	}
	public class UEditorBase : UBase {
		
		protected virtual void _Update() {}
        protected virtual void _EditorUpdate() {}
		protected virtual void Update() {
			_Update();
		}
		protected virtual void _Reset() {}
        void OnDisable() {
			_Reset();
		}
        void OnApplicationQuit() {
			_Reset();
		}
	}
}
