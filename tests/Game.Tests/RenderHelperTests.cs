/*
 * Checks small rendering helpers: hue and texture-offset animation on materials, sorting layers,
 * delayed enabling of renderers and behaviours, trails held off across frames and pool spawns, and
 * colliders placed around the main camera's view.
 */
using System;
using UnityEngine;
using Xunit;

public class RenderHelperTests : EngineTest {
	[Theory]
	[InlineData("", "_TintColor")]
	[InlineData("_Color", "_Color")]
	public void ChangeHueShiftsHueValueAndSaturationAndScrollsTheMaterial(string shaderColorName, string property) {
		var h = new GameObject("Glow").AddComponent<ChangeHue>();
		h.Material = new Material(); h.Color = Color.red; h.ShaderColorName = shaderColorName;
		h.HueShiftSpeed = 1 / 3f; h.ValueShiftPeriod = 1; h.SaturationShiftPeriod = 1; h.TilingXOffsetSpeed = 0.5f;
		Engine.Step(1f);
		// Red turned 120° is green; at t = 1 both sine factors are 0.5.
		Near(new Color(0.25f, 0.5f, 0.25f), h.Material.GetColor(property));
		// One second at TilingXOffsetSpeed 0.5 moves the X offset to 0.5.
		Assert.Equal(new Vector2(0.5f, 0), h.Material.mainTextureOffset);
	}

	[Fact]
	public void UpdateMaterialScrollsFromItsInitialOffset() {
		var u = new GameObject("Water").AddComponent<UpdateMaterial>();
		u.MyMaterial = new Material(); u.InitialOffset = new Vector2(1, 0); u.SpeedOffset = new Vector2(0.5f, 0.25f);
		Engine.Step(1f);
		Engine.Step(1f);
		// Two seconds from (1, 0) at (0.5, 0.25) per second gives (2, 0.5).
		Assert.Equal(new Vector2(2, 0.5f), u.MyMaterial.mainTextureOffset);
	}

	[Fact]
	public void SortingLayerAssignSetsTheRendererThatRendererHelperRequires() {
		var go = new GameObject("Sprite");
		go.AddComponent<RendererHelper>();
		go.AddComponent<SortingLayerAssign>().SortingLayerName = "Bullets";
		new GameObject("Bare").AddComponent<SortingLayerAssign>();
		Engine.Step();
		Assert.Equal("Bullets", go.GetComponent<Renderer>().sortingLayerName);
		// The object without a renderer logs this line and nothing else is checked for it.
		Logged(LogType.Log, "My renderer is null!");
	}

	[Fact]
	public void DelayedRendererEnableEnablesOnceCountedFromTheLastCall() {
		var go = Inactive();
		var r = go.AddComponent<MeshRenderer>();
		r.enabled = false;
		var d = go.AddComponent<DelayedRendererEnable>();
		d.ComponentToEnable = r; d.InitialDelay = 0.5f;
		go.SetActive(true);
		Engine.Run(0.3f);
		// Calling DelayedEnable at 0.3 s restarts the 0.5 s wait, so the renderer is still off at
		// 0.6 s and on by 0.9 s.
		d.DelayedEnable();
		Engine.Run(0.3f);
		Assert.False(r.enabled);
		Engine.Run(0.3f);
		Assert.True(r.enabled);
	}

	[Fact]
	public void DelayedMonoBehaviourEnableWithoutDelayEnablesInAwake() {
		var go = Inactive();
		var spin = go.AddComponent<Rotate2D>();
		spin.enabled = false;
		go.AddComponent<DelayedMonoBehaviourEnable>().ComponentToEnable = spin;
		go.SetActive(true);
		// With no delay the behaviour is enabled during activation, before any step.
		Assert.True(spin.enabled);
	}

	[Theory]
	[InlineData(typeof(DelayedRendererEnable))]
	[InlineData(typeof(DelayedMonoBehaviourEnable))]
	public void DelayedEnableWithoutTargetWarns(Type type) {
		new GameObject().AddComponent(type);
		Logged(LogType.Warning, "Component to enable is null!");
	}

	[Fact]
	public void TrailDelayControlHoldsTheTrailOffForItsFrames() {
		var go = Inactive();
		var trail = go.AddComponent<TrailRenderer>();
		trail.time = 2;
		go.AddComponent<TrailDelayControl>().TimeRestoreFrames = 3;
		go.SetActive(true);
		Engine.Step();
		Engine.Step();
		// For the first two of the three frames the trail is disabled with its time zeroed; the
		// third restores the time of 2.
		Assert.False(trail.enabled);
		Assert.Equal(0f, trail.time);
		Engine.Step();
		Assert.True(trail.enabled);
		Assert.Equal(2f, trail.time);
	}

	[Fact]
	public void TrailRendererSpawnControlHidesTheTrailWhilePooledAndRestoresItAFrameAfterSpawn() {
		var prefab = Engine.CreatePrefab("Comet");
		prefab.AddComponent<TrailRenderer>().time = 3;
		prefab.AddComponent<TrailRendererSpawnControl>();
		var pool = AdvancePool.Instance;
		var trail = pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity).GetComponent<TrailRenderer>();
		pool.Despawn(trail.transform);
		Assert.Equal(0f, trail.time);
		pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		// At spawn the time is still zero, and the kept time of 3 comes back one step later.
		Assert.Equal(0f, trail.time);
		Engine.Step();
		Assert.Equal(3f, trail.time);
	}

	[Fact]
	public void OffscreenCollidersFrameWhatTheMainCameraShows() {
		var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
		var m = new GameObject("Bounds").AddComponent<OffscreenColliderManager>();
		// The component finds the camera through its MainCamera tag.
		Assert.Same(camera, m.SceneCamera);
		// 1280x720 at orthographic size 5: 160/9 by 10 world units; boxes 10% out and 10% thick.
		var b = m.GetComponents<BoxCollider2D>();
		float w = 160 / 9f;
		Assert.Equal(4, b.Length);
		// The bottom and top boxes span 120% of the view's width, the side boxes 120% of its
		// height, 12 units.
		Near(new Vector3(w * 1.2f, 1), b[0].size);
		Near(new Vector3(0, -6), b[0].offset);
		Near(new Vector3(0, 6), b[1].offset);
		Near(new Vector3(w * 0.1f, 12), b[2].size);
		Near(new Vector3(-w * 0.6f, 0), b[2].offset);
		Near(new Vector3(w * 0.6f, 0), b[3].offset);
	}
}
