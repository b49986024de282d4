using UnityEngine;
using System;
using AnimationKlamotte;

public class UMatrixSequence : UEditorBase {

	public float[] keyTimes = new float[0];
	public float currentTime = 0.0f;
	public Transform target;
	public AnimInfinity loopType;
		
	AnimClip matrixClip;
	
	override protected void _Init () {
		base._Init ();
		_BuildClip();
		}
	
	override protected void _Update() {
		// Time.time counts from game start, so playback is not reset when this component starts.
		currentTime = Time.time;
		_Animate();
	}
	
	/// Calculate an interpolated value and call the move method.
	private void _Animate() {
		if (keyTimes.Length == 0)
			return;
		
		if (matrixClip == null)
			return;
			
		var mtx = matrixClip.Sample(currentTime);
		// The three setters follow the curve order built in _BuildClip: position, rotation, scale.
		for (int i = 0; i < 3; i++) {
			matrixClip.setterFunctions[i](mtx[i]);
		}
	}
	
	//build the physical animation, to be converted into a float index to all values and return that value when asked. 
	protected void _BuildClip() {
		var output = new float[_transform.childCount][];
		var outputR = new float[_transform.childCount][];
		var outputS = new float[_transform.childCount][];
		var adjust = 0;
		// Children other than target become keys in order. The curves use the paired-CV
		// constructor, so two markers make one knot.
		for (int i = 0; i < _transform.childCount; i++) {
			var child = _transform.GetChild(i);
			
			// skip the target transform
			if (child == target) {
				adjust = 1;
				continue;
			}
			
			
			var adjustI = i - adjust;

			// Missing key times repeat the previous one, and the first defaults to 0. For example,
			// {0,1} with four markers becomes {0,1,1,1}. The serialized keyTimes field grows.
			if (keyTimes.Length == adjustI) {
				if (adjustI == 0)
					keyTimes = new float[1];
				else
					ArrayUtils.Append<float>(ref keyTimes, keyTimes[adjustI-1]);
			}
			
			// 0 TIME, XYZ POSITION
			output[adjustI] = new float[]{keyTimes[adjustI],child.position.x,child.position.y,child.position.z};
			// Quaternion components are interpolated independently.
			outputR[adjustI] = new float[]{keyTimes[adjustI],child.rotation.x,child.rotation.y,child.rotation.z,child.rotation.w};
			// World lossyScale is read, but SetScale writes localScale. The two match only under
			// an unscaled parent.
			outputS[adjustI] = new float[]{keyTimes[adjustI],child.lossyScale.x,child.lossyScale.y,child.lossyScale.z};
		}
		// A target among the children is no key, so the arrays hold the markers only.
		Array.Resize(ref output, output.Length - adjust);
		Array.Resize(ref outputR, outputR.Length - adjust);
		Array.Resize(ref outputS, outputS.Length - adjust);
		
		matrixClip = new AnimClip(new Action<float[]>[]{SetPosition,SetRotation,SetScale}, new AnimCurve[] {new AnimCurve(output), new AnimCurve(outputR),new AnimCurve(outputS)});
		// One mode governs before, during and after the keys.
		matrixClip.preInfinity = loopType;
		matrixClip.postInfinity = loopType;
		matrixClip.loopType = loopType;
	}
	
	public void SetPosition(float[] inPos) {
		if (target == null)
			return;
		target.position = new Vector3(inPos[0],inPos[1],inPos[2]);
	}
	
	public void SetRotation(float[] inQuat) {
		if (target == null)
			return;
		target.rotation = new Quaternion(inQuat[0],inQuat[1],inQuat[2],inQuat[3]);
	}
	
	public void SetScale(float[] inScale) {
		if (target == null)
			return;
		target.localScale = new Vector3(inScale[0],inScale[1],inScale[2]);
	}
	
}
