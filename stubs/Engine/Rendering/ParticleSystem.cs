// Stand-in for the engine's ParticleSystem: emission and max particle settings, and a stored particle buffer.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class ParticleSystem : Component {
		[SerializeField] bool m_EmissionEnabled = true;
		[SerializeField] int m_MaxParticles = 1000;
		readonly List<Particle> particles = new List<Particle>();

		public struct EmissionModule {
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get { return ps.m_EmissionEnabled; } set { ps.m_EmissionEnabled = value; } }
		}

		public struct MainModule {
			readonly ParticleSystem ps;
			internal MainModule(ParticleSystem ps) { this.ps = ps; }
			/// <summary>
			/// Read-only here, whereas Unity's MainModule also lets maxParticles be set.
			/// </summary>
			public int maxParticles { get { return ps.m_MaxParticles; } }
		}

		public struct Particle {
			public Vector3 position { get; set; }
			public float remainingLifetime { get; set; }
			public uint randomSeed { get; set; }
		}

		public EmissionModule emission { get { return new EmissionModule(this); } }
		public MainModule main { get { return new MainModule(this); } }

		public int GetParticles(Particle[] buffer) {
			int n = Math.Min(particles.Count, buffer.Length);
			particles.CopyTo(0, buffer, 0, n);
			return n;
		}
		public void SetParticles(Particle[] buffer, int size) {
			particles.Clear();
			for (int i = 0; i < size && i < buffer.Length; i++) particles.Add(buffer[i]);
		}
	}
}
