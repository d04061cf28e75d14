// Stand-in for the Unity engine: a particle system counts what it emits; a particle lives 1 s.
using System.Collections.Generic;

namespace UnityEngine {
	public class ParticleSystem : Component {
		public struct Particle {
			public Vector3 position { get; internal set; }
			/// <summary>
			/// A velocity set here is discarded, while Unity stores it and moves the particle by
			/// it.
			/// </summary>
			public Vector3 velocity { set { } }
			internal float death;
		}

		public Color startColor = Color.white;
		public float startRotation;
		public float time;
		public float playbackSpeed = 1f;
		public int maxParticles = 1000;
		public bool isPlaying { get; private set; }
		public int emitCount { get; private set; }
		[System.NonSerialized] List<Particle> particles = new List<Particle> ();

		List<Particle> Live () {
			particles.RemoveAll (p => p.death <= Time.time);
			return particles;
		}

		public int particleCount { get { return Live ().Count; } }

		public void Emit (int count) {
			emitCount += count;
			// maxParticles is not checked, though Unity stops emitting at that cap.
			for (int i = 0; i < count; i++)
				particles.Add (new Particle { position = transform.position, death = Time.time + 1f });
		}

		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
		public void Clear () { particles.Clear (); }
		public bool IsAlive () { return isPlaying || particleCount > 0; }

		public int GetParticles (Particle[] particles) {
			int n = Mathf.Min (particles.Length, Live ().Count);
			this.particles.CopyTo (0, particles, 0, n);
			return n;
		}

		public void SetParticles (Particle[] particles, int size) {
			this.particles = new List<Particle> (particles[..size]);
		}
	}
}
