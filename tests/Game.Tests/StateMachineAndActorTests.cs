/*
 * Tests the state machine container and the actor parts, using small subclasses defined here.
 * StateA writes each start and end into the shared static calls list, so the test can check the
 * exact order of callbacks. Control exposes the protected Set so values can be written directly.
 * The actor tests cover health and invulnerability, the collider index, per-control values, and
 * the player's steering around the eye.
 */
using System.Collections.Generic;
using Advance.StateMachine;
using UnityEngine;
using Xunit;

public class StateMachineAndActorTests : GameTest {
	/// <summary>
	/// Shared by StateA and its subclasses; being static it outlives a test, so the test that reads
	/// it clears it first.
	/// </summary>
	static readonly List<string> calls = new List<string>();

	public class StateA : AbstractState {
		/// <summary>
		/// Records a start as "start X from Y", using "none" when there was no previous state.
		/// </summary>
		public override void OnStateStart(AbstractState last) { base.OnStateStart(last); calls.Add("start " + name + " from " + (last == null ? "none" : last.name)); }
		public override void OnStateEnd(AbstractState next) { base.OnStateEnd(next); calls.Add("end " + name + " to " + next.name); }
	}
	public class StateB : StateA { }
	public class StateC : StateA { }
	public class Container : AbstractStateContainer { }
	public class TestActor : Actor { }
	public class Control : ActorControl { public void Put(string c, float v) { Set(c, v); } }

	static T Child<T>(GameObject parent, string name) where T : Component { return GameScenes.Child<T>(parent, name); }

	// States are found breadth-first under the StatesParent, one per type; the first enabled one starts; a change ends the old, starts the new, then tells.
	[Fact]
	public void AContainerStartsItsFirstEnabledStateAndChangesInOrder() {
		calls.Clear();
		// The root stays inactive until SetActive(true), so the container's setup runs only after
		// all child states exist.
		var root = Inactive("Root");
		var a = Child<StateA>(root, "A");
		a.IsEnabled = false;
		// B sits one level deeper, under Group, while A2 at the first level is a second StateA.
		// Breadth-first search yields A, then A2, rejected as a duplicate type with a warning,
		// then B.
		var b = Child<StateB>(new GameObject("Group") { transform = { parent = root.transform } }, "B");
		Child<StateA>(root, "A2");
		var container = root.AddComponent<Container>();
		container.OnStateChanged.AddListener((from, to) => calls.Add("changed " + from.name + " to " + to.name));
		root.SetActive(true);
		Assert.Equal(new AbstractState[] { a, b }, container.States);
		// A is disabled, so B, the first enabled state, becomes current.
		Assert.Same(b, container.CurrentState);
		Logged(LogType.Warning, "StateContainer already contains state of type StateMachineAndActorTests+StateA");

		// Both changes fail and leave B current: A because it is disabled, C because the container
		// holds no state of that type.
		Assert.False(container.ChangeState<StateA>());
		Assert.False(container.ChangeState<StateC>());
		Logged(LogType.Error, "State not found.");
		Assert.Same(b, container.CurrentState);
		a.IsEnabled = true;
		Assert.True(container.ChangeState<StateA>());
		Engine.Run(0.5f);
		// Duration counts time since the state started, here 0.5 s within about a frame.
		Assert.Equal(0.5f, a.Duration, 0.02f);
		Assert.Equal(new[] { "start B from none", "end B to A", "start A from B", "changed B to A" }, calls);
		Assert.Same(b, container.LastState);

		// A container with no child states only warns.
		Wake<Container>(c => { });
		Logged(LogType.Warning, "No states found.");
		var none = Inactive();
		var off = Child<StateA>(none, "Off");
		off.IsEnabled = false;
		var idle = none.AddComponent<Container>();
		none.SetActive(true);
		Logged(LogType.Warning, "No enabled state found for initial state");
		// With no current state, a change only starts the new one.
		off.IsEnabled = true;
		Assert.True(idle.ChangeState<StateA>());
		Assert.Same(off, idle.CurrentState);

		// The states may sit under another object, the StatesParent.
		var elsewhere = new GameObject("Elsewhere");
		var moved = Child<StateC>(elsewhere, "C");
		// Setting StatesParent before the container wakes makes it search there instead of among
		// its own children.
		Assert.Same(moved, Wake<Container>(x => x.StatesParent = elsewhere).CurrentState);
	}

	// Hits take health until death; nothing lands while invulnerable or dead; the invulnerability counts down.
	[Fact]
	public void ActorsTakeHitsUntilTheyDie() {
		var actor = Wake<TestActor>(a => a.MaxHealth = 3);
		var damage = new List<int>();
		int died = 0;
		var invulnerability = new List<float>();
		actor.OnDamaged.AddListener(damage.Add);
		actor.OnDied.AddListener(() => died++);
		actor.OnInvulnerabilityChanged.AddListener((from, to) => invulnerability.Add(to));
		Assert.Equal(3, actor.Health);
		actor.Hit(1);
		// During the 0.5 s of invulnerability the second hit is ignored, so health stays at 2 and
		// only one damage event fires.
		actor.InvulnerabilityTimer = 0.5f;
		actor.Hit(1);
		Assert.Equal(2, actor.Health);
		// After 0.6 s the timer has run out, and the last reported invulnerability value is 0.
		Engine.Run(0.6f);
		Assert.False(actor.IsInvulnerable);
		Assert.Equal(0f, invulnerability[invulnerability.Count - 1]);
		// A hit of 5 on 2 health kills, and the event reports the full 5. The following hit on the
		// dead actor is ignored, so death fires once.
		actor.Hit(5);
		actor.Hit(1);
		Assert.Equal(new[] { 1, 5 }, damage);
		Assert.Equal(1, died);
		Assert.True(actor.IsDead);
	}

	// Colliders are indexed by name (a duplicate name gets a number) and switched together.
	[Fact]
	public void ActorCollidersIndexAndSwitchTheirColliders() {
		// Two children share the name Hitbox; the second, though inactive, is indexed as Hitbox1.
		var root = Inactive();
		var hit = Child<CircleCollider2D>(root, "Hitbox");
		var twin = Child<BoxCollider2D>(root, "Hitbox");
		twin.gameObject.SetActive(false);
		var colliders = root.AddComponent<ActorColliders>();
		root.SetActive(true);
		Assert.Same(twin, colliders.Colliders["Hitbox1"]);
		Assert.True(colliders.Contains(hit));
		colliders.ChangeAllCollidersEnable(false);
		Assert.False(hit.enabled);
		Assert.False(twin.enabled);
	}

	[Fact]
	public void ActorControlKeepsEachControlAndItsLastValue() {
		var control = Wake<Control>(c => { });
		// A control never set reads 0.
		Assert.Equal(0f, control.Get(ActorControl.Fire1));
		control.Put(ActorControl.Fire1, 1f);
		// "FIRE 1", "fire 1" and Fire1 reach the same control here. The second Put overwrites the
		// first, and the earlier 1 remains as the last-frame value.
		control.Put("FIRE 1", 0.5f);
		Assert.Equal(0.5f, control.Get("fire 1"));
		Assert.Equal(1f, control.GetLastFrame(ActorControl.Fire1));
	}

	// Keys and held screen halves turn the player around the eye, the vertical axis moves it in and out;
	// each change of direction is reported once.
	[Fact]
	public void ThePlayerSteersAroundTheEye() {
		Level(GameDifficulty.Easy);
		var player = PlayerActor.Instance;
		var actions = new List<GameplayTrackingAction>();
		PlayerStandaloneControl.Instance.OnInputAction.AddListener(actions.Add);
		float turned = 0f;
		player.OnAngleChange.AddListener(d => turned += d);
		// The player starts at -90 degrees, below the eye.
		Assert.Equal(-90f, player.AngleToEye);
		Engine.SetAxis("Horizontal", 1f);
		Engine.Run(0.5f);
		Engine.SetAxis("Horizontal", 0f);
		Engine.Step();
		// Half a second of full right input turns it 45 degrees, about 90 degrees per second, at a
		// radius of 20.
		Assert.Equal(-45f, player.AngleToEye, 0.5f);
		Near(Eye.Instance.transform.position + new Vector3(Mathf.Cos(-Mathf.PI / 4f), Mathf.Sin(-Mathf.PI / 4f)) * 20f, player.transform.position, 0.01f);

		// Holding the mouse at (100, 100) turns the player left, as the InputLeft action shows.
		// The press frame itself does not turn it yet.
		Engine.SetMousePosition(new Vector2(100f, 100f));
		Engine.SetMouseButton(0, true);
		Engine.Step();
		Assert.Equal(-45f, player.AngleToEye, 0.5f);
		Engine.Run(2f);
		Engine.SetMouseButton(0, false);
		Engine.Step();
		// Two seconds at the same rate move the angle back by 180, from -45 to -225, which reads
		// as 135. The reported changes sum to 45 - 180 = -135.
		Assert.Equal(135f, player.AngleToEye, 0.5f);
		Assert.Equal(-135f, turned, 0.5f);
		Assert.Equal(new[] { GameplayTrackingAction.InputRight, GameplayTrackingAction.Stop, GameplayTrackingAction.InputLeft, GameplayTrackingAction.Stop }, actions);

		// Without a fixed radius, one second of upward input moves the player out from 20 to about
		// 28. Two more seconds stop it at the level's maximum, and 5 s downward reach the player's
		// minimum radius.
		LevelSettings.Instance.IsUsingFixedRadius = false;
		Engine.SetAxis("Vertical", 1f);
		Engine.Run(1f);
		Assert.Equal(28f, player.RadiusToEye, 0.5f);
		Engine.Run(2f);
		Assert.Equal(LevelSettings.Instance.PlayerMaxRadius, player.RadiusToEye);
		Engine.SetAxis("Vertical", -1f);
		Engine.Run(5f);
		Assert.Equal(player.MinRadius, player.RadiusToEye);
	}
}
