/*
 * Builds each procedural 2D mesh component with small, hand-checkable settings and compares
 * vertices, triangle indices, colours, UVs and PolygonCollider2D paths with positions worked out
 * from angle and radius. Several tests then change a field and step the engine to see which edits
 * a component follows, such as radii and arch points, and which it undoes, such as vertex counts
 * and gap size. Pooled variants are spawned through AdvancePool to show generation and colouring
 * happening per spawn.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ProceduralMeshTests : EngineTest {
	/// <summary>
	/// Point at the given angle counter-clockwise from +X and the given distance from the origin,
	/// e.g. Dir(90, 2) is (0, 2).
	/// </summary>
	static Vector3 Dir(float degrees, float length = 1f) {
		return Quaternion.Euler(0, 0, degrees) * Vector3.right * length;
	}

	static Vector2[] Path<T>(T c, int index = 0) where T : Component {
		return c.GetComponent<PolygonCollider2D>().GetPath(index);
	}

	[Fact]
	public void CircleBuildsAColouredFanWithATriggerPathAndFollowsItsRadius() {
		var c = Wake<ProceduralMesh2DCircle>(m => {
			m.Radius = 2; m.VertexAroundCount = 4; m.IsUpdatingMesh = true;
			m.IsGeneratingVertexColors = true; m.InnerColor = Color.red; m.OuterColor = Color.blue;
		});
		var mesh = c.GetComponent<MeshFilter>().sharedMesh;
		// Vertex 0 is the centre and 1 to 4 the rim at 0°, 90°, 180° and 270°; each triangle runs
		// centre, next rim vertex, previous one, and the last closes back onto vertex 1.
		Assert.Equal(new[] { 0, 2, 1, 0, 3, 2, 0, 4, 3, 0, 1, 4 }, mesh.triangles);
		Near(Dir(90, 2), mesh.vertices[2]);
		// The centre takes InnerColor and every rim vertex OuterColor; the trigger path then holds
		// just the four rim points.
		Assert.Equal(new[] { Color.red, Color.blue, Color.blue, Color.blue, Color.blue }, mesh.colors);
		Assert.True(c.GetComponent<PolygonCollider2D>().isTrigger);
		Assert.Equal(4, Path(c).Length);

		// Radius edits move the vertices; the vertex count stays as built.
		c.Radius = 3;
		c.VertexAroundCount = 8;
		Engine.Step();
		Assert.Equal(4, c.VertexAroundCount);
		Near(Dir(90, 3), mesh.vertices[2]);
		Near(Dir(90, 3), Path(c)[1]);
	}

	[Fact]
	public void RingBuildsBothRimsWithUvsKeepsItsThicknessAndCanShareItsMesh() {
		var r = Wake<ProceduralMesh2DRing>(m => { m.InnerRadius = 1; m.OuterRadius = 2; m.VertexAroundCount = 4; m.IsGeneratingUV = true; m.IsUpdatingMesh = true; });
		// The inner rim is vertices 0 to 4 and the outer rim 5 to 9, each repeating its seam point
		// so its last vertex equals its first; four quads make 24 indices.
		var v = r.Mesh.vertices;
		Assert.Equal(10, v.Length);
		Assert.Equal(24, r.Mesh.triangles.Length);
		Near(Dir(0, 1), v[0]);
		Assert.Equal(v[0], v[4]);
		Near(Dir(0, 2), v[9]);
		// U marks the rim, 0 inner and 1 outer, and V the fraction of the way round, so vertex 2
		// of either rim has V 0.5.
		Assert.Equal(new Vector2(0, 0.5f), r.Mesh.uv[2]);
		Assert.Equal(new Vector2(1, 0.5f), r.Mesh.uv[7]);
		Assert.Equal(12, Path(r).Length);

		r.OuterRadius = 3;
		Engine.Step();
		// Raising OuterRadius pulls InnerRadius along to 2.9, and the path's first point follows
		// the new inner rim.
		Assert.Equal(2.9f, r.InnerRadius, 4);
		Near(Dir(0, 3), r.Mesh.vertices[9]);
		Near(Dir(0, 2.9f), Path(r)[0]);

		var copy = Wake<ProceduralMesh2DRing>(m => { m.IsUsingSourceRingForMesh = true; m.SourceRingForMesh = r; });
		// A second call, as at a spawn, leaves the shared mesh to its source.
		copy.GenerateMesh();
		Assert.Same(r.Mesh, copy.GetComponent<MeshFilter>().sharedMesh);
	}

	[Theory]
	[InlineData(0, 24, 26, new[] { 11, 0, 12, 12, 0, 23 })]
	[InlineData(2, 16, 16, new[] { 0, 0, 0, 0, 0, 0 })]
	public void RingCutoutLeavesItsGapOpen(int missingHalf, int vertexCount, int pathLength, int[] lastQuad) {
		var r = Wake<ProceduralMesh2DRingCutout>(m => { m.InnerRadius = 1; m.OuterRadius = 2; m.VertexAroundCount = 12; m.VertexMissingHalf = missingHalf; m.IsUpdatingMesh = true; });
		var v = r.Mesh.vertices;
		// Twelve around puts vertices 30° apart; with no gap both rims keep 12, while
		// VertexMissingHalf 2 drops two on each side of +X, leaving 8 per rim.
		Assert.Equal(vertexCount, v.Length);
		Assert.Equal(pathLength, Path(r).Length);
		// These are the final quad's six indices: closed, they join vertex 11 back to 0; with a
		// gap the slot stays all zeros, so no triangle spans the opening.
		Assert.Equal(lastQuad, r.Mesh.triangles.Skip(6 * vertexCount / 2 - 6));
		// The first inner vertex lies just past the gap, centred on +X; its outer twin is last.
		Near(Dir(30 * missingHalf), v[0]);
		Near(Dir(30 * missingHalf, 2), v[vertexCount - 1]);

		// A gap edit after creation is undone, so the layout stays as built.
		r.OuterRadius = 3;
		r.VertexMissingHalf = 1;
		Engine.Step();
		// The radius edit still applies, so the outer twin moves to radius 3 at its built angle.
		Near(Dir(30 * missingHalf, 3), r.Mesh.vertices[vertexCount - 1]);
		Near(Dir(30 * missingHalf, 3), Path(r)[vertexCount - 1]);
	}

	[Fact]
	public void ArchSquareBuildsItsArchAndBlockAndRebuildsOnChange() {
		var a = Wake<ProceduralMesh2DArchSquare>(m => { m.Width = 4; m.Depth = 2; m.PointsInArch = 5; m.Radius = 1; m.ColliderExtendDepth = 1; m.IsUpdatingMesh = true; });
		var v = a.Mesh.vertices;
		// Five arch points give 8 vertices, 18 indices and a 7-point path, and nine give 12, 30
		// and 11, so here the counts are PointsInArch + 3, 3 × (PointsInArch + 1) and PointsInArch
		// + 2.
		Assert.Equal(8, v.Length);
		Assert.Equal(18, a.Mesh.triangles.Length);
		// Vertex 0 is at y = Radius, vertex 4 at y = 3, and vertices 1 and 7 are the bottom
		// corners at x = ±Width/2, y = −1.
		Near(new Vector3(0, 1), v[0]);
		Near(new Vector3(-2, -1), v[1]);
		Near(new Vector3(0, 3), v[4]);
		Near(new Vector3(2, -1), v[7]);
		var path = Path(a);
		Assert.Equal(7, path.Length);
		// The path's end points lie one unit, the ColliderExtendDepth, below those corners.
		Near(new Vector3(-2, -2), path[0]);
		Near(new Vector3(2, -2), path[6]);

		a.PointsInArch = 9;
		Engine.Step();
		Assert.Equal(12, a.Mesh.vertexCount);
		Assert.Equal(30, a.Mesh.triangles.Length);
		Assert.Equal(11, Path(a).Length);
	}

	[Fact]
	public void RandomTriangleTakesNewRangesAtItsNextSpawn() {
		var prefab = Engine.CreatePrefab("Shard");
		var tri = prefab.AddComponent<ProceduralMesh2DRandomTriangle>();
		// Equal minimum and maximum collapse both random ranges, so the triangle is fixed: corners
		// at 0°, 90° and 180° on a unit circle.
		tri.MinMaxRadius = new Vector2(1, 1);
		tri.MinMaxDeltaAngle = new Vector2(90, 90);
		prefab.AddComponent<ProceduralMeshGenerateOnSpawn>();
		var pool = AdvancePool.Instance;
		var shard = pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity).GetComponent<ProceduralMesh2DRandomTriangle>();
		var v = shard.Mesh.vertices;
		Near(Dir(0), v[0]);
		Near(Dir(90), v[1]);
		Assert.Equal(new[] { 0, 2, 1 }, shard.Mesh.triangles);
		Near(Dir(180), Path(shard)[1]);

		pool.Despawn(shard.transform);
		// The range edit lands while pooled; ProceduralMeshGenerateOnSpawn rebuilds at the next
		// spawn, so the new radius of 2 shows up there.
		shard.MinMaxRadius = new Vector2(2, 2);
		pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		Near(Dir(90, 2), shard.Mesh.vertices[1]);
		Near(Dir(180, 2), Path(shard)[1]);
	}

	[Fact]
	public void CircleMeshUpdaterGrowsItsRingAndGoesBackToThePoolRestartingAtEachSpawn() {
		var prefab = Engine.CreatePrefab("Wave");
		var u = prefab.AddComponent<CircleMeshUpdater>();
		u.VertexAroundCount = 10; u.VertexMissingHalf = 2; u.InnerRadius = 1; u.DeltaRadius = 0.5f; u.RadiusGrowSpeed = 1; u.AutodespawnTime = 1;
		var pool = AdvancePool.Instance;
		var t = pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		var mesh = t.GetComponent<MeshFilter>().sharedMesh;
		// Ten around with VertexMissingHalf 2 leaves six vertices per rim and five quads; the
		// inner rim runs from 80° to 280°, and its outer twin lies DeltaRadius further out, at
		// 1.5.
		Assert.Equal(12, mesh.vertexCount);
		Assert.Equal(30, mesh.triangles.Length);
		Near(Dir(80), mesh.vertices[0]);
		Near(Dir(80, 1.5f), mesh.vertices[11]);
		Near(Dir(280), mesh.vertices[5]);

		Engine.Step(0.5f);
		// Half a second at RadiusGrowSpeed 1 takes the inner radius from 1 to 1.5; past the
		// one-second AutodespawnTime the object is back in the pool.
		Assert.Equal(1.5f, mesh.vertices[0].magnitude, 4);
		Engine.Step(0.6f);
		Assert.False(t.gameObject.activeSelf);
		pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		Engine.Step(0.1f);
		// A respawn starts again from InnerRadius: 1 + 0.1 × 1 = 1.1.
		Assert.Equal(1.1f, mesh.vertices[0].magnitude, 4);
	}

	[Fact]
	public void CircleMeshUpdaterInTheSceneRebuildsALostMeshAndDestroysItself() {
		var u = Wake<CircleMeshUpdater>(m => { m.IsUsingAwake = true; m.AutodespawnTime = 1; });
		Object.Destroy(u.Mesh);
		Engine.Step();
		Engine.Step();
		Logged(LogType.Log, "Mesh is null, generating");
		Assert.False(u.Mesh == null);
		Engine.Run(1f);
		// Outside the pool, reaching AutodespawnTime destroys the component's object instead of
		// despawning it.
		Assert.True(u == null);
	}

	[Fact]
	public void CircleSimpleMeshGeneratorBuildsAFanAndATriggerPathInStart() {
		var g = new GameObject("Disc").AddComponent<CircleSimpleMeshGenerator>();
		g.OuterRadius = 2;
		g.VertexAroundCount = 8;
		var own = new GameObject("Kept").AddComponent<PolygonCollider2D>();
		own.gameObject.AddComponent<CircleSimpleMeshGenerator>();
		Engine.Step();
		// Eight around gives a centre plus eight rim vertices and eight triangles; the path holds
		// the rim only, 45° apart, so point 2 is at 90°.
		Assert.Equal(9, g.Mesh.vertexCount);
		Assert.Equal(24, g.Mesh.triangles.Length);
		Assert.True(g.GetComponent<PolygonCollider2D>().isTrigger);
		Near(Dir(90, 2), Path(g)[2]);
		Assert.Equal(8, Path(g).Length);
		// A collider already there is used as it is.
		Assert.False(own.isTrigger);
		// The second generator runs on its defaults, which give a 96-point path.
		Assert.Equal(96, own.GetPath(0).Length);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SpiralMeshWindsOutwardsEitherWayAndReshapesWhileUpdating(bool clockwise) {
		var s = new GameObject("Spiral").AddComponent<SpiralMesh>();
		s.PointsPerCircle = 4; s.CircleCount = 1; s.EndRadius = 3; s.StartThickness = s.EndThickness = 0.5f; s.IsClockwise = clockwise;
		s.IsGeneratingUvs = true; s.IsGeneratingVertexColors = true; s.VertexColor = Color.red;
		Engine.Step();
		var mesh = s.GetComponent<MeshFilter>().sharedMesh;
		var v = mesh.vertices;
		Assert.Equal(8, v.Length);
		Assert.Equal(18, mesh.triangles.Length);
		// IsClockwise reverses the winding of the first triangle and mirrors the spiral about the
		// X axis, putting vertex 3 at −120° instead of 120°.
		Assert.Equal(clockwise ? new[] { 0, 1, 2 } : new[] { 0, 2, 1 }, mesh.triangles.Take(3));
		Near(new Vector3(-0.5f, 0), v[0]);
		Near(Dir(clockwise ? -120 : 120, 1.5f), v[3]);
		// The last vertex lies at EndRadius plus the thickness of 0.5, at 3.5 on +X.
		Near(Dir(0, 3.5f), v[7]);
		Assert.Equal(new Vector2(1 / 3f, 1), mesh.uv[3]);
		Assert.Equal(Enumerable.Repeat(Color.red, 8), mesh.colors);

		s.IsUpdating = true;
		s.RadiusAmpOffset = 2; s.RadiusAmp = 0; s.AngleAmp = 0; s.ThicknessAmp = 0;
		Engine.Step();
		// With IsUpdating on, RadiusAmpOffset 2 and the other amplitudes at zero move the end
		// vertex from 3.5 to 6.5.
		Near(Dir(0, 6.5f), mesh.vertices[7]);
	}

	[Fact]
	public void CollidingSpiralDrawsItsPresentStepsWithATriggerPathEach() {
		var s = new GameObject("Spiral").AddComponent<ProceduralCollidingSpiral>();
		s.PointsPerCircle = 4; s.CircleCount = 1; s.EndRadius = 3; s.StartThickness = s.EndThickness = 0.5f; s.IsCreatingPolygonCollider = true;
		Engine.Step();
		var mesh = s.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(8, mesh.vertexCount);
		// Four triangles for two present steps, each step drawn as one quad with its own trigger
		// path.
		Assert.Equal(12, mesh.triangles.Length);
		var collider = s.GetComponent<PolygonCollider2D>();
		Assert.True(collider.isTrigger);
		Assert.Equal(2, collider.pathCount);
		// Step 2 of 0..3 (step 1 is void) spans 240° to 360°.
		var path = collider.GetPath(1);
		Near(Dir(240, 1.5f), path[0]);
		Near(Dir(0, 3.5f), path[2]);
		// Each path holds the same four points as its step's quad, here vertices 4 to 7.
		Assert.Equal(path.Select(p => (Vector3)p), mesh.vertices.Skip(4));
	}

	[Fact]
	public void CollidingSpiralSkipsTheStepsBeforeItsPresenceOffset() {
		var s = new GameObject("Spiral").AddComponent<ProceduralCollidingSpiral>();
		s.PointsPerCircle = 4; s.CircleCount = 1; s.InitialPresenceOffset = 1;
		Engine.Step();
		Assert.Empty(Engine.Logs);
		// An offset that skips the first step logs nothing and still yields eight vertices.
		Assert.Equal(8, s.GetComponent<MeshFilter>().sharedMesh.vertexCount);
	}

	[Fact]
	public void SpiralRandomColourRecoloursTheBuiltSpiralWhenSpawned() {
		var prefab = Engine.CreatePrefab("Spiral");
		var s = prefab.AddComponent<ProceduralCollidingSpiral>();
		s.PointsPerCircle = 4; s.CircleCount = 1;
		var rc = prefab.AddComponent<SpiralMeshRandomVertexColor>();
		rc.IsRunningInAwake = false; rc.IsRunningInSpawned = true; rc.RandomColors = new[] { Color.green };
		var pool = AdvancePool.Instance;
		var t = pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		Engine.Step();
		var mesh = t.GetComponent<MeshFilter>().sharedMesh;
		// The first spawn shows no colours yet; the recolour is seen once the spiral is despawned
		// and spawned again, when the only colour on offer fills all eight vertices.
		Assert.Empty(mesh.colors);
		pool.Despawn(t);
		pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		Assert.Equal(Enumerable.Repeat(Color.green, 8), mesh.colors);
	}

	[Fact]
	public void SineMeshBuildsAWideningBandWhoseFarEndWaves() {
		var s = new GameObject("Wave").AddComponent<SineMesh>();
		s.OneSideVertexCount = 3; s.StartWidth = 2; s.EndWidth = 4;
		s.ColorGradient = new Gradient();
		s.ColorGradient.SetKeys(new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.blue, 1) }, new[] { new GradientAlphaKey(1, 0) });
		Engine.Step(0.5f);
		var mesh = s.GetComponent<MeshFilter>().sharedMesh;
		var v = mesh.vertices;
		Assert.Equal(6, v.Length);
		// Vertices pair up along X, bottom then top, and each pair joins the next with two
		// triangles; the start width of 2 puts the first pair at y = ±1.
		Assert.Equal(new[] { 0, 1, 2, 3, 2, 1, 2, 3, 4, 5, 4, 3 }, mesh.triangles);
		Near(new Vector3(0, -1), v[0]);
		Assert.Equal(2f, v[4].x, 4);
		Assert.Equal(4f, v[5].y - v[4].y, 4);
		// The far pair spans EndWidth 4 at x = 2, and after 0.5 s the wave has moved its centre
		// off the axis.
		Assert.Equal(-Mathf.Sin(1.5f), (v[4].y + v[5].y) / 2, 4);
		// The middle pair samples the gradient halfway between red and blue.
		Near(new Color(0.5f, 0, 0.5f), mesh.colors[2]);
	}

	[Fact]
	public void MeshRandomColourColoursItsOwnCopyOfTheSharedMesh() {
		var shared = new Mesh { vertices = new Vector3[3] };
		var prefab = Engine.CreatePrefab("Rock");
		prefab.AddComponent<MeshFilter>().sharedMesh = shared;
		prefab.AddComponent<MeshRandomColor>().RandomColors = new[] { Color.red };
		// Instantiation gives the copy its own coloured mesh and leaves the prefab's shared mesh
		// without colours.
		var mesh = Object.Instantiate(prefab).GetComponent<MeshFilter>().sharedMesh;
		Assert.NotSame(shared, mesh);
		Assert.Equal(new[] { Color.red, Color.red, Color.red }, mesh.colors);
		Assert.Empty(shared.colors);
	}
}
