// Engine stand-in: Unity's ParticleSystem. Nothing is emitted or simulated; it holds its settings, whether it plays, and the particles that were set.
using System;

namespace UnityEngine {
	public class ParticleSystem : Component {
		public struct Particle {
			public Vector3 position;
			public float rotation;
			public Vector3 axisOfRotation;
			public float startSize;
			public float size { get => startSize; set => startSize = value; }
		}

		public bool playOnAwake = true;
		public bool enableEmission { get; set; } = true;
		public Color startColor { get; set; } = Color.white;
		public int maxParticles { get; set; } = 1000;
		[NonSerialized] bool m_Playing;
		[NonSerialized] Particle[] m_Particles = new Particle[0];

		public bool isPlaying => m_Playing;

		// As in Unity, a system set to play on awake starts when its object becomes active.
		void OnEnable() { if (playOnAwake) m_Playing = true; }

		ParticleSystem[] Targets(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		public void Play(bool withChildren) { foreach (var p in Targets(withChildren)) p.m_Playing = true; }
		public void Stop(bool withChildren) { foreach (var p in Targets(withChildren)) p.m_Playing = false; }
		public void Clear(bool withChildren) { foreach (var p in Targets(withChildren)) p.m_Particles = new Particle[0]; }

		public int GetParticles(Particle[] particles) {
			int n = Math.Min(particles.Length, m_Particles.Length);
			Array.Copy(m_Particles, particles, n);
			return n;
		}
		public void SetParticles(Particle[] particles, int size) {
			m_Particles = new Particle[Math.Min(Math.Min(size, particles.Length), maxParticles)];
			Array.Copy(particles, m_Particles, m_Particles.Length);
		}
	}
}
