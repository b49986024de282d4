using UnityEngine;

/// <summary>
/// This component's methods are empty, so adding it changes nothing on the object.
/// </summary>
public class TransformBlender : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
