// Stand-in for the engine (not the engine itself): ParticleSystem (nothing is drawn), written from what the game's scripts call.
using System;

namespace UnityEngine
{
	// Plays when its object becomes active and stays alive a fixed time (scaled) after Play, so
	// effects that wait for IsAlive() to turn false end. It holds one particle at its position while alive.
	public class ParticleSystem : Component
	{
		public struct Particle { public Vector3 position; }

		const float Lifetime = 1f;
		public bool enableEmission = true;
		public float startRotation;
		public int maxParticles = 1000;
		bool playing;
		double until = -1;
		Particle[] parts = new Particle[0];

		public void Play()
		{
			playing = true;
			until = Time.t + Lifetime;
			parts = new[] { new Particle { position = transform.position } };
		}

		public void Stop() => playing = false;

		public void Clear()
		{
			parts = new Particle[0];
			if (!playing) until = -1;
		}

		public bool IsAlive(bool withChildren = true) => Time.t < until;
		public bool isPlaying => playing && IsAlive();

		public int GetParticles(Particle[] particles)
		{
			int n = IsAlive() ? Math.Min(parts.Length, particles.Length) : 0;
			Array.Copy(parts, particles, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			parts = new Particle[size];
			Array.Copy(particles, parts, size);
		}

		internal override void Attached() { if (go.activeInHierarchy) Play(); }
		internal override void Activated() => Play();
		internal override void Deactivated() { playing = false; until = -1; parts = new Particle[0]; }
		internal override void Cloned() => Deactivated();
	}
}
