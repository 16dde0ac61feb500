// Engine stand-in: Unity's Rigidbody2D (moves its transform by velocity and angularVelocity each physics step; no forces, no gravity) and Rigidbody (3D, values only).
using System;

namespace UnityEngine {
	public class Rigidbody2D : Component {
		[field: NonSerialized] public Vector2 velocity { get; set; }
		[field: NonSerialized] public float angularVelocity { get; set; }  // degrees per second
		public bool isKinematic { get; set; }
		[NonSerialized] Vector2? m_MoveTo;
		[NonSerialized] float? m_TurnTo;

		public Vector2 position {
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}
		public float rotation {
			get { return transform.eulerAngles.z; }
			set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
		}

		// Both apply at the next physics step, in place of that step's velocity move.
		public void MovePosition(Vector2 p) { m_MoveTo = p; }
		public void MoveRotation(float angle) { m_TurnTo = angle; }

		internal void Step(float dt) {
			if (m_MoveTo.HasValue) position = m_MoveTo.Value;
			else if (velocity.x != 0f || velocity.y != 0f) position += velocity * dt;
			if (m_TurnTo.HasValue) rotation = m_TurnTo.Value;
			else if (angularVelocity != 0f) rotation += angularVelocity * dt;
			m_MoveTo = null;
			m_TurnTo = null;
		}

		void Awake() { Physics2DWorld.Add(this); }
		void OnDestroy() { Physics2DWorld.bodies.Remove(this); }
	}

	public class Rigidbody : Component {
		[field: NonSerialized] public Vector3 velocity { get; set; }
		[field: NonSerialized] public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
	}
}
