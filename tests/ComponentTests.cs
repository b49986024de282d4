/*
 * Checks the constraint and helper components against the stub engine. Each test builds a small
 * scene with Make, sets public fields, runs Load or sends Awake, Update or FixedUpdate by name,
 * and compares world positions and directions with Near. Application.isPlaying, Time.time and
 * EditorTime.editorTime are static, so the tests that depend on play mode or a clock set them
 * before sending. Forward gives an object's world +z, which is how every aim and rotation result
 * here is read.
 */
using AnimationKlamotte;
using UnityEngine;
using Xunit;
using static Host;

public class ComponentTests {
	static Vector3 Forward(GameObject gameObject) { return gameObject.transform.rotation * Vector3.forward; }

	[Fact]
	public void AimTurnsTowardTheAimByEachMethod() {
		Application.isPlaying = false;
		var target = Make(new Vector3(10, 0, 0));
		var aimer = Make(Vector3.zero);
		var aim = aimer.AddComponent<AimConstraint>();
		aim.objectAim = target.transform;
		Load(aimer);
		Send("Update", aimer);
		// The target sits at (10,0,0) and the aimer at the origin, so the default method turns
		// forward onto +x.
		Near(new Vector3(1, 0, 0), Forward(aimer));

		// CopyBoth: aim and up are directions.
		aim.objectAim = null;
		aim.method = AimConstraint.Method.CopyBoth;
		// CopyBoth normalizes this direction, so (0,0,-3) becomes a forward of (0,0,-1).
		aim.aim = new Vector3(0, 0, -3);
		aim.up = new Vector3(1, 0, 0);
		Send("Update", aimer);
		Near(new Vector3(0, 0, -1), Forward(aimer));
		Near(new Vector3(1, 0, 0), aimer.transform.up);

		// CopyBoth with objects: their forward and up are copied.
		aim.objectAim = target.transform;
		aim.objectUp = Make(new Vector3(0, 5, 0)).transform;
		// This keeps objectUp's forward at +z but flips its up to -y. The aimer should copy the
		// target's identity forward and this flipped up.
		aim.objectUp.rotation = Quaternion.LookRotation(Vector3.forward, new Vector3(0, -1, 0));
		Send("Update", aimer);
		Near(Vector3.forward, Forward(aimer));
		Near(new Vector3(0, -1, 0), aimer.transform.up);
		aim.objectAim = aim.objectUp = null;

		// CopyNone: aim and up are points seen from the object.
		aimer.transform.position = new Vector3(0, 0, 5);
		aim.method = AimConstraint.Method.CopyNone;
		// The aimer is now at (0,0,5). The aim point (0,0,9) gives the direction (0,0,4), so
		// forward is +z. The up point (0,-4,5) gives (0,-4,0), so up is -y.
		aim.aim = new Vector3(0, 0, 9);
		aim.up = new Vector3(0, -4, 5);
		Send("Update", aimer);
		Near(new Vector3(0, 0, 1), Forward(aimer));
		Near(new Vector3(0, -1, 0), aimer.transform.up);

		// Smoothed in play mode, and only in FixedUpdate.
		Application.isPlaying = true;
		aimer.transform.position = Vector3.zero;
		aimer.transform.rotation = Quaternion.identity;
		aim.method = AimConstraint.Method.CopyUp;
		aim.up = Vector3.up;
		aim.objectAim = target.transform;
		aim.smoothFactor = 0.5f;
		aim.useFixedUpdate = true;
		// With useFixedUpdate on, Update must leave the identity rotation alone.
		Send("Update", aimer);
		Near(Vector3.forward, Forward(aimer));
		Send("FixedUpdate", aimer);
		// One FixedUpdate with smoothFactor 0.5 turns halfway from +z toward the target's +x,
		// which is 45 degrees: (1,0,1) normalized.
		Near(new Vector3(1, 0, 1).normalized, Forward(aimer));
	}

	void ParentFollows<T>() where T : Component {
		var parent = Make(new Vector3(4, 0, 0));
		parent.transform.rotation = Quaternion.Euler(0, 90, 0);
		var child = Make(Vector3.zero);
		// dynamic lets the same steps set fields on whichever constraint type T is.
		dynamic constraint = child.AddComponent<T>();
		constraint.parentObject = parent.transform;
		Load(child);

		Application.isPlaying = false;
		Send("Update", child);
		Near(new Vector3(4, 0, 0), child.transform.position);
		// The parent was turned 90 degrees about y, so an unsmoothed child faces +x.
		Near(new Vector3(1, 0, 0), Forward(child));

		Application.isPlaying = true;
		constraint.rotationSmoothFactor = 0.5f;
		parent.transform.position = new Vector3(8, 0, 0);
		parent.transform.rotation = Quaternion.identity;
		Send("Update", child);
		Near(new Vector3(8, 0, 0), child.transform.position);
		// Position still snaps to (8,0,0). The rotation, smoothed by 0.5, goes halfway from +x
		// back to the parent's +z.
		Near(new Vector3(1, 0, 1).normalized, Forward(child));

		constraint.useFixedUpdate = true;
		constraint.positionSmoothFactor = 0.5f;
		parent.transform.position = new Vector3(12, 0, 0);
		Send("Update", child);
		Near(new Vector3(8, 0, 0), child.transform.position);
		Send("FixedUpdate", child);
		// Update moves nothing now. FixedUpdate moves halfway from 8 to the parent's 12, which
		// gives 10.
		Near(new Vector3(10, 0, 0), child.transform.position);
	}

	[Fact]
	public void ParentConstraintsSnapInEditModeAndSmoothInPlayMode() {
		// Both constraint types must pass the same edit-mode and play-mode checks.
		ParentFollows<ParentConstraint>();
		ParentFollows<LateParentConstraint>();
	}

	[Fact]
	public void MultiParentBlendsTwoParents() {
		Application.isPlaying = false;
		var first = Make(Vector3.zero);
		var second = Make(new Vector3(10, 0, 0));
		second.transform.rotation = Quaternion.Euler(0, 90, 0);
		var child = Make(new Vector3(0, 7, 0));
		var multi = child.AddComponent<MultiParentConstraint>();
		multi.parentObjects = new[] { first.transform, second.transform };
		multi.primary = 0;
		multi.secondary = 1;
		multi.weight = 0.25f;
		Load(child);
		Send("Update", child);
		// A weight of 0.25 between the parents at x 0 and x 10 gives x 2.5. It also gives a
		// quarter of the second parent's 90-degree yaw, which is 22.5 degrees.
		Near(new Vector3(2.5f, 0, 0), child.transform.position);
		Near(Quaternion.Euler(0, 22.5f, 0) * Vector3.forward, Forward(child));

		// There are only two parents, so index 2 lies past the list. The child is still expected
		// exactly on the second parent.
		multi.primary = 1.7f;
		multi.secondary = 2;
		Send("Update", child);
		Near(new Vector3(10, 0, 0), child.transform.position);

		child.transform.position = new Vector3(0, 7, 0);
		// A negative primary must leave the child where it was just put.
		multi.primary = -1;
		multi.secondary = 0;
		Send("Update", child);
		Near(new Vector3(0, 7, 0), child.transform.position);
	}

	[Fact]
	public void PointCopiesPositionAndScaleCopiesLocalScale() {
		var parent = Make(new Vector3(1, 2, 3));
		parent.transform.localScale = new Vector3(2, 3, 4);
		var child = Make(Vector3.zero);
		child.transform.rotation = Quaternion.Euler(0, 45, 0);
		child.AddComponent<PointConstraint>().parentObject = parent.transform;
		child.AddComponent<ScaleConstraint>().other = parent.transform;
		Send("Awake", child);
		// Awake alone already copies the parent's local scale but must not move the child yet.
		Near(new Vector3(2, 3, 4), child.transform.localScale);
		Near(Vector3.zero, child.transform.position);

		parent.transform.localScale = Vector3.one;
		Send("Update", child);
		Near(new Vector3(1, 2, 3), child.transform.position);
		Near(Vector3.one, child.transform.localScale);
		// After Update, the position follows the parent and the scale follows its new scale. The
		// child's own 45-degree yaw is left untouched.
		Near(Quaternion.Euler(0, 45, 0) * Vector3.forward, Forward(child));
	}

	[Fact]
	public void OrbitCirclesTheTargetByEditorTime() {
		Application.isPlaying = false;
		var target = Make(new Vector3(1, 2, 3));
		var moon = Make(Vector3.zero);
		var orbit = moon.AddComponent<OrbitAround>();
		orbit.orbitTarget = target.transform;
		orbit.distance = 2;
		orbit.speed = 0.5f;
		orbit.startAngle = 0.25f;
		Load(moon);
		EditorTime.editorTime = 2;
		Send("Update", moon);
		// In edit mode the angle comes from editorTime: 0.25 + 0.5 * 2 / timeScale. The moon then
		// sits at target + distance * (sin, 0, cos) of that angle.
		var angle = 0.25f + 0.5f * 2 / EditorTime.timeScale;
		Near(new Vector3(1 + 2 * Mathf.Sin(angle), 2, 3 + 2 * Mathf.Cos(angle)), moon.transform.position);
	}

	[Fact]
	public void SuspensionArmsLookAtAQuarterOfTheWheel() {
		var chassis = Make(Vector3.zero);
		foreach (var side in new[] { 1, -1 }) {
			var wheel = Make(new Vector3(3 * side, 0, 0));
			// The mesh spans x -1 to 1, so the renderer's bounds are 2 wide. A quarter of that
			// width is 0.5, so the expected spot is 2.5 * side.
			wheel.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(-1, -1, 0), new Vector3(1, 1, 0) } };
			wheel.AddComponent<MeshRenderer>();
			var arm = Make(new Vector3(side, 0, 1.5f), chassis.transform);
			arm.AddComponent<SuspensionLookAt>().target = wheel.transform;
			Load(arm);
			Send("Update", arm);
			// The arm looks at the wheel's centre less a quarter of its width, then turns by 90
			// degrees about y, so its right axis points at that spot on either side.
			Near((new Vector3(2.5f * side, 0, 0) - arm.transform.position).normalized * side, arm.transform.right);
			Near(Vector3.up, arm.transform.up);
		}
	}

	[Fact]
	public void MaterialPropertyWritesTheChosenField() {
		var material = new Material();
		var holder = Make(Vector3.zero);
		var property = holder.AddComponent<AnimatableMaterialProperty>();
		property.sourceMaterial = material;
		property.propertyName = "_Main";
		property.colorValue = new Color(1, 0.5f, 0);
		property.floatValue = 3;
		property.offsetValue = new Vector2(1, 2);
		property.scaleValue = new Vector2(3, 4);
		property.vec4Value = new Vector4 { x = 1, w = 2 };
		property.tex2dValue = new RenderTexture();
		// Each pass writes the one field matching the chosen type. The stub Material's getters
		// throw for a name that was never set, so every assertion below proves its pass ran.
		for (var type = AnimatableMaterialProperty.MaterialPropertyType.Color; type <= AnimatableMaterialProperty.MaterialPropertyType.Texture2D; type++) {
			property.propertyType = type;
			Send("Update", holder);
		}
		Assert.Equal(property.colorValue, material.GetColor("_Main"));
		Assert.Equal(3f, material.GetFloat("_Main"));
		Assert.Equal(property.offsetValue, material.GetTextureOffset("_Main"));
		Assert.Equal(property.scaleValue, material.GetTextureScale("_Main"));
		Assert.Equal(property.vec4Value, material.GetVector("_Main"));
		Assert.Same(property.tex2dValue, material.GetTexture("_Main"));
	}

	[Fact]
	public void MatrixSequenceFollowsTheMarkers() {
		var path = Make(Vector3.zero);
		for (var i = 0; i < 5; i++) {
			var marker = Make(new Vector3(i, 0, 0), path.transform);
			marker.transform.rotation = Quaternion.Euler(0, 30 * i, 0);
			marker.transform.localScale = Vector3.one * (1 + i);
		}
		var cart = Make(Vector3.zero, path.transform);
		var sequence = path.AddComponent<UMatrixSequence>();
		sequence.target = cart.transform;
		sequence.keyTimes = new float[] { 0, 1, 2, 3, 4 };
		Load(path);
		Time.time = 1.5f;
		Send("Update", path);
		// Time 1.5 lies halfway between the markers at x 1 and x 2. The range leaves room for
		// easing.
		Assert.InRange(cart.transform.position.x, 1.45f, 1.55f);
		Time.time = 5;
		Send("Update", path);
		Near(new Vector3(3, 0, 0), cart.transform.position);
		Near(Quaternion.Euler(0, 90, 0) * Vector3.forward, Forward(cart));
		// Past the last key time of 4, time 5 expects the pose of the marker at index 3 (x 3, yaw
		// 90, scale 4) rather than the last marker's.
		Near(new Vector3(4, 4, 4), cart.transform.localScale);

		var padded = Make(Vector3.zero);
		for (var i = 0; i < 4; i++)
			Make(new Vector3(i, 0, 0), padded.transform);
		var padding = padded.AddComponent<UMatrixSequence>();
		padding.keyTimes = new float[] { 0, 2 };
		Send("Awake", padded);
		// Four children but only two key times: Awake pads the list to one time per child by
		// repeating the last time.
		Assert.Equal(new float[] { 0, 2, 2, 2 }, padding.keyTimes);
	}
}
