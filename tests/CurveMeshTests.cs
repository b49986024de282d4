/*
 * Checks the components that bake curves and build meshes or particles from them. The cases cover
 * curves from child markers and from text rows, a loft between curves, a trail grown from a moving
 * player, exploding child pieces, and particles placed on baked points. Curve puts four children
 * at x 0 to 3 on one z under a holder and adds a ChildBasedBezierCurve, which the loft and
 * particle tests then read. Point turns a PolyLine entry, indexed by point and then coordinate,
 * into a Vector3.
 */
using System.Linq;
using AnimationKlamotte;
using UnityEngine;
using Xunit;
using static Host;

public class CurveMeshTests {
	/// <summary>
	/// Control points evenly spaced along x make the cubic Bezier linear, x = 3t, so a sample rate
	/// of r gives 1/r + 1 points along x 0 to 3.
	/// </summary>
	static ChildBasedBezierCurve Curve(GameObject holder, float z, float sampleRate) {
		for (var i = 0; i < 4; i++)
			Make(new Vector3(i, 0, z), holder.transform);
		var curve = holder.AddComponent<ChildBasedBezierCurve>();
		curve.sampleRate = sampleRate;
		return curve;
	}
	static Vector3 Point(PolyLine line, int i) { return new Vector3(line[i][0], line[i][1], line[i][2]); }

	[Fact]
	public void ChildCurveBakesThroughTheChildrenAndDrawsGizmos() {
		var holder = Make(new Vector3(0, 1, 0));
		var curve = Curve(holder, 5, 0.25f);
		var output = Output(() => Send("OnDrawGizmos", holder));
		// Four Gizmos.DrawLine lines are expected in the output captured from the send.
		Assert.Equal(4, output.Split('\n').Count(l => l.StartsWith("Gizmos.DrawLine")));
		var line = curve.bakedCurve;
		Assert.Equal(5, line.Length);
		Near(new Vector3(0, 0, 5), Point(line, 0));
		// With sampleRate 0.25 the parameter steps 0, 0.25, ..., 1. At 0.25, x = 3 * 0.25 = 0.75.
		Near(new Vector3(0.75f, 0, 5), Point(line, 1));
		Near(new Vector3(3, 0, 5), Point(line, 4));
	}

	[Fact]
	public void TextCurveBakesTheLinesBetweenTheOffsets() {
		var holder = Make(Vector3.zero);
		var data = holder.AddComponent<CurveByTransformData>();
		data.transformData = new TextAsset("9,9,9\n0,0,0\n1,0,0\n2,0,0\n3,0,1.5\n9,9,9\n");
		data.offset = 1;
		// offset and endOffset of 1 skip the first and last 9,9,9 rows, which leaves the four
		// points from (0,0,0) to (3,0,1.5).
		data.endOffset = 1;
		data.resampleDistance = 0.5f;
		Load(holder);
		Assert.Equal(3, data.bakedCurve.Length);
		Near(Vector3.zero, Point(data.bakedCurve, 0));
		Near(new Vector3(3, 0, 1.5f), Point(data.bakedCurve, 2));
	}

	[Fact]
	public void LoftJoinsTheChildCurvesInLocalSpace() {
		var loft = Make(new Vector3(0, 0, -1));
		loft.transform.localScale = Vector3.one * 2;
		var component = loft.AddComponent<ChildLoft>();
		// RequireComponent on ChildLoft makes AddComponent add the renderer too.
		Assert.NotNull(loft.GetComponent<MeshRenderer>());
		var children = new[] { Make(Vector3.zero, loft.transform), Make(Vector3.zero, loft.transform) };
		Curve(children[0], 0, 0.5f);
		Curve(children[1], 2, 0.5f);
		Load(loft);

		var mesh = loft.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(6, mesh.vertices.Length);
		// The loft sits at (0,0,-1) with scale 2. The world point (0,0,0) is therefore local
		// ((0-0)/2, 0, (0+1)/2) = (0,0,0.5), and the rib end (3,0,2) becomes (1.5,0,1.5).
		Near(new Vector3(0, 0, 0.5f), mesh.vertices[0]);
		Near(new Vector3(0.75f, 0, 0.5f), mesh.vertices[1]);
		Near(new Vector3(1.5f, 0, 1.5f), mesh.vertices[5]);
		Assert.Equal(new[] { 0f, 0f, 0f, 1f, 1f, 1f }, mesh.uv.Select(u => u.x));
		Assert.Equal(new[] { 0f, 0.5f, 1f, 0f, 0.5f, 1f }, mesh.uv.Select(u => u.y));
		// Each rib has three points. A pair of neighbours i and i+1 makes the triangles (i, i+1,
		// i+3) and (i+1, i+4, i+3), with 3 being the rib length.
		Assert.Equal(new[] { 0, 1, 3, 1, 4, 3, 1, 2, 4, 2, 5, 4 }, mesh.triangles);
		foreach (var normal in mesh.normals)
			Near(new Vector3(0, -1, 0), normal);

		Make(Vector3.zero, loft.transform);
		// A third child with no curve is added before Awake runs again. The mesh read earlier is
		// still expected to hold six vertices.
		Send("Awake", loft);
		Assert.Equal(6, mesh.vertices.Length);

		// Ribs of 3 and 5 points, in both orders.
		var expected = new[] { new[] { 0, 1, 3, 1, 4, 3, 1, 2, 4, 2, 5, 4, 2, 6, 5, 2, 7, 6 }, new[] { 0, 1, 5, 1, 6, 5, 1, 2, 6, 2, 7, 6, 2, 3, 7, 3, 4, 7 } };
		for (var longer = 1; longer >= 0; longer--) {
			var uneven = Make(Vector3.zero);
			uneven.AddComponent<ChildLoft>();
			var ribs = new[] { Make(Vector3.zero, uneven.transform), Make(Vector3.zero, uneven.transform) };
			Curve(ribs[0], 0, 0.5f);
			Curve(ribs[1], 2, 0.5f);
			// Two more markers at x 4 and 5 make that rib's curve bake five points instead of
			// three.
			Make(new Vector3(4, 0, 2 * longer), ribs[longer].transform);
			Make(new Vector3(5, 0, 2 * longer), ribs[longer].transform);
			Load(uneven);
			// When the short rib runs out, its last point fans to the rest of the long rib:
			// (2,6,5),(2,7,6) when the second rib is longer, and 7 closes (2,3,7),(3,4,7) when the
			// first is.
			Assert.Equal(expected[1 - longer], uneven.GetComponent<MeshFilter>().sharedMesh.triangles);
		}
	}

	[Fact]
	public void GrowthTrailAddsSamplesThatWidenWithAge() {
		var player = Make(Vector3.zero);
		var trail = Make(Vector3.zero);
		trail.AddComponent<MeshFilter>();
		var growth = trail.AddComponent<GrowthMapData>();
		growth.player = player.transform;
		growth.maxWidth = 10;
		Load(trail);
		Time.time = 0;
		Send("Update", trail);
		Time.time = 1;
		player.transform.position = new Vector3(0, 0, 0.3f);
		Send("Update", trail);
		var mesh = trail.GetComponent<MeshFilter>().mesh;
		// After two updates, with the player moved 0.3, the mesh holds a single sample of three
		// vertices.
		Assert.Equal(3, mesh.vertices.Length);

		Time.time = 2;
		player.transform.position = new Vector3(0, 0, 1);
		Send("Update", trail);
		Assert.Equal(6, mesh.vertices.Length);
		// A second sample at z 1 brings the mesh to six vertices, two samples of three.
		Assert.Equal(new[] { 1, 0, 4, 3, 4, 0, 2, 1, 4, 4, 5, 2 }, mesh.triangles);
		// Age 2 at speed 0.5 and power 4 gives width 1; the new sample has none yet.
		Near(new Vector3(-1, 0, 0), mesh.vertices[0]);
		Near(new Vector3(1, 0, 0), mesh.vertices[2]);
		Near(new Vector3(0, 0, 1), mesh.vertices[5]);
		Assert.Equal(0.5f + 1f / 1000, mesh.uv[2].x, 5);
		Assert.Equal(0.5f + 1f / 1000, mesh.uv[4].y, 5);

		Time.time = 6;
		Send("Update", trail);
		// At age 6 the width from the rule above, (6 * 0.5)^4 = 81, is capped at maxWidth 10.
		Near(new Vector3(10, 0, 0), mesh.vertices[2]);
		Assert.Equal(1f, mesh.colors[1].r, 5);
		Assert.Equal(new Color(0, 0, 0), mesh.colors[0]);
	}

	[Fact]
	public void ExplosionHidesThenThrowsPiecesOntoTheGround() {
		Application.isPlaying = false;
		var terrain = Make(Vector3.zero).AddComponent<TerrainCollider>();
		var reference = Make(Vector3.zero);
		var hide = Make(Vector3.zero);
		GameObject Exploder() {
			var pieces = Make(Vector3.zero);
			for (var i = 0; i < 2; i++) {
				Make(new Vector3(i, 1, 0), pieces.transform).AddComponent<MeshRenderer>();
				if (reference.transform.childCount < 2)
					Make(new Vector3(i, 1, 0), reference.transform).AddComponent<MeshRenderer>();
			}
			var explode = pieces.AddComponent<ExplodeChildren>();
			explode.startTime = 1;
			explode.terrain = terrain;
			explode.reference = reference.transform;
			explode.hideTarget = hide;
			Load(pieces);
			return pieces;
		}
		var first = Exploder();
		var piece = first.transform.GetChild(1);
		EditorTime.editorTime = 0.5f;
		Send("Update", first);
		Assert.True(hide.activeSelf);
		// Before startTime 1 the hide target stays active and the pieces are hidden.
		Assert.False(piece.gameObject.activeSelf);

		EditorTime.editorTime = 1.1f;
		Send("Update", first);
		Assert.False(hide.activeSelf);
		Assert.True(piece.gameObject.activeSelf);
		// Just after startTime, the target hides, the pieces show, and piece 1 has moved off its
		// start at (1,1,0).
		Assert.True((piece.position - new Vector3(1, 1, 0)).sqrMagnitude > 0.05f);
		var second = Exploder();
		Send("Update", second);
		// A second exploder built the same way must put its piece in the same place, so the throw
		// repeats exactly.
		Near(piece.position, second.transform.GetChild(1).position);

		EditorTime.editorTime = 3;
		Send("Update", first);
		var landed = piece.position;
		// The stub TerrainCollider is flat at its own height, here 0, so the piece lands at y 0
		// and stays there.
		Assert.Equal(0f, landed.y, 4);
		EditorTime.editorTime = 4;
		Send("Update", first);
		Near(landed, piece.position);

		var explode = first.GetComponent<ExplodeChildren>();
		explode.gravityPerSecond = Vector3.zero;
		terrain.transform.position = new Vector3(0, -100, 0);
		explode.minForce = explode.maxForce = new Vector3(5, 0, 0);
		EditorTime.editorTime = 2;
		Send("_EditorUpdate", first);
		// With no gravity and the ground far below, one second after start at force 5 moves the
		// piece from x 1 to 1 + 5 * (2 - 1) = 6.
		Near(new Vector3(6, 1, 0), piece.position);

		// At 60 frames a second in play mode the first piece stops where its path meets the ground.
		Make(Vector3.zero).AddComponent<Camera>();
		Application.isPlaying = true;
		terrain.transform.position = Vector3.zero;
		explode.gravityPerSecond = Physics.gravity;
		explode.minForce = explode.maxForce = new Vector3(1, 0, 0);
		explode.startTime = 0;
		Send("Awake", first);
		piece = first.transform.GetChild(0);
		// 121 frames at 60 per second cover 0 to 2 seconds of play time.
		for (var frame = 0; frame <= 120; frame++) {
			Time.time = frame / 60f;
			Send("Update", first);
		}
		Near(new Vector3(0.565f, 0, 0), piece.position, 0.01f);
		Application.isPlaying = false;
		EditorTime.editorTime = 1;
		Send("_EditorUpdate", first);
		// Replaying in edit mode at editorTime 1 must land the piece where play mode left it.
		Near(new Vector3(0.565f, 0, 0), piece.position, 0.01f);
		EditorTime.editorTime = 0.1f;
		Send("_EditorUpdate", first);
		Near(new Vector3(0.316f, 0.902f, 0), piece.position);
	}

	[Fact]
	public void ParticlesSitOnTheBakedCurve() {
		var tree = Make(Vector3.zero);
		var curve = Curve(tree, 0, 0.5f);
		tree.AddComponent<TreeParticles>();
		var grass = Make(Vector3.zero);
		grass.AddComponent<GrassParticles>().childBasedCurveContainer = Curve(Make(Vector3.zero), 3, 0.25f);
		// The tree's curve at rate 0.5 bakes three points. The grass uses a separate curve at z 3
		// and rate 0.25, which bakes five.
		Load(tree, grass);

		foreach (var (holder, length, z) in new[] { (tree, 3, 0f), (grass, 5, 3f) }) {
			var particles = new ParticleSystem.Particle[8];
			// GetParticles copies at most the buffer's 8 particles, so the count returned is the
			// number of points baked.
			Assert.Equal(length, holder.GetComponent<ParticleSystem>().GetParticles(particles));
			Near(new Vector3(0, 0, z), particles[0].position);
			Near(new Vector3(3, 0, z), particles[length - 1].position);
		}
	}
}
