// Stand-in for the Unity engine (UnityEngine.ParticleSystem and ParticleCollisionEvent): own code written from the game's callers.
// A particle system keeps its settings and its playback state and draws nothing. It plays for its duration
// (Time.deltaTime times simulationSpeed, each frame while its object is active); a looping system wraps round,
// a one-shot stops playing at the end, so scripts that wait on isPlaying / IsAlive see it end. Activating its
// object plays it when playOnAwake is set; deactivating stops and clears it. No particle is spawned by the
// emission rate: only Emit adds particles (they live for startLifetime), and no collision is ever reported.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct ParticleCollisionEvent
	{
		internal Vector3 m_Intersection;
		internal Vector3 m_Normal;
		internal Vector3 m_Velocity;
		internal Component m_ColliderComponent;

		public Vector3 intersection { get { return m_Intersection; } }
		public Vector3 normal { get { return m_Normal; } }
		public Vector3 velocity { get { return m_Velocity; } }
		public Component colliderComponent { get { return m_ColliderComponent; } }
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		// ---- values the game reads and writes ----

		public struct MinMaxCurve
		{
			[SerializeField] private float m_ConstantMin;
			[SerializeField] private float m_ConstantMax;
			[SerializeField] private bool m_TwoConstants;

			public MinMaxCurve(float constant)
			{
				m_ConstantMin = m_ConstantMax = constant;
				m_TwoConstants = false;
			}

			public MinMaxCurve(float min, float max)
			{
				m_ConstantMin = min;
				m_ConstantMax = max;
				m_TwoConstants = true;
			}

			public float constant
			{
				get { return m_ConstantMax; }
				set { m_ConstantMin = m_ConstantMax = value; m_TwoConstants = false; }
			}

			public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }
			public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }

			public float Evaluate(float time) { return Evaluate(time, 0.5f); }
			public float Evaluate(float time, float lerpFactor) { return m_TwoConstants ? Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor) : m_ConstantMax; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			[SerializeField] private Color m_ColorMin;
			[SerializeField] private Color m_ColorMax;
			[SerializeField] private bool m_TwoColors;

			public MinMaxGradient(Color color)
			{
				m_ColorMin = m_ColorMax = color;
				m_TwoColors = false;
			}

			public MinMaxGradient(Color min, Color max)
			{
				m_ColorMin = min;
				m_ColorMax = max;
				m_TwoColors = true;
			}

			public Color color
			{
				get { return m_ColorMax; }
				set { m_ColorMin = m_ColorMax = value; m_TwoColors = false; }
			}

			public Color colorMin { get { return m_ColorMin; } set { m_ColorMin = value; } }
			public Color colorMax { get { return m_ColorMax; } set { m_ColorMax = value; } }

			public Color Evaluate(float time) { return m_TwoColors ? Color.Lerp(m_ColorMin, m_ColorMax, 0.5f) : m_ColorMax; }

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		public struct Particle
		{
			private Vector3 m_Position;
			private Vector3 m_Velocity;
			private float m_Lifetime;
			private float m_StartLifetime;
			private float m_StartSize;

			public Vector3 position { get { return m_Position; } set { m_Position = value; } }
			public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
			public float remainingLifetime { get { return m_Lifetime; } set { m_Lifetime = value; } }
			public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
			public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		}

		/// <summary>A view of the system's main settings (a struct, as in Unity: writes go to the system).</summary>
		public struct MainModule
		{
			private readonly ParticleSystem m_PS;
			internal MainModule(ParticleSystem ps) { m_PS = ps; }

			public float duration { get { return m_PS.m_Duration; } set { m_PS.m_Duration = Math.Max(0.05f, value); } }
			public bool loop { get { return m_PS.m_Looping; } set { m_PS.m_Looping = value; } }
			public bool prewarm { get { return m_PS.m_Prewarm; } set { m_PS.m_Prewarm = value; } }
			public MinMaxCurve startDelay { get { return m_PS.m_StartDelay; } set { m_PS.m_StartDelay = value; } }
			public MinMaxCurve startLifetime { get { return m_PS.m_StartLifetime; } set { m_PS.m_StartLifetime = value; } }
			public float startLifetimeMultiplier { get { return m_PS.m_StartLifetime.constant; } set { m_PS.m_StartLifetime.constant = value; } }
			public MinMaxCurve startSpeed { get { return m_PS.m_StartSpeed; } set { m_PS.m_StartSpeed = value; } }
			public float startSpeedMultiplier { get { return m_PS.m_StartSpeed.constant; } set { m_PS.m_StartSpeed.constant = value; } }
			public MinMaxCurve startSize { get { return m_PS.m_StartSize; } set { m_PS.m_StartSize = value; } }
			public float startSizeMultiplier { get { return m_PS.m_StartSize.constant; } set { m_PS.m_StartSize.constant = value; } }
			public MinMaxCurve startRotation { get { return m_PS.m_StartRotation; } set { m_PS.m_StartRotation = value; } }
			public MinMaxGradient startColor { get { return m_PS.m_StartColor; } set { m_PS.m_StartColor = value; } }
			public MinMaxCurve gravityModifier { get { return m_PS.m_GravityModifier; } set { m_PS.m_GravityModifier = value; } }
			public float simulationSpeed { get { return m_PS.m_SimulationSpeed; } set { m_PS.m_SimulationSpeed = value; } }
			public bool playOnAwake { get { return m_PS.m_PlayOnAwake; } set { m_PS.m_PlayOnAwake = value; } }
			public int maxParticles { get { return m_PS.m_MaxParticles; } set { m_PS.m_MaxParticles = Math.Max(0, value); } }
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem m_PS;
			internal EmissionModule(ParticleSystem ps) { m_PS = ps; }

			public bool enabled { get { return m_PS.m_EmissionEnabled; } set { m_PS.m_EmissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get { return m_PS.m_RateOverTime; } set { m_PS.m_RateOverTime = value; } }
			public float rateOverTimeMultiplier { get { return m_PS.m_RateOverTime.constant; } set { m_PS.m_RateOverTime.constant = value; } }
			public MinMaxCurve rateOverDistance { get { return m_PS.m_RateOverDistance; } set { m_PS.m_RateOverDistance = value; } }
		}

		public struct ShapeModule
		{
			private readonly ParticleSystem m_PS;
			internal ShapeModule(ParticleSystem ps) { m_PS = ps; }

			public bool enabled { get { return m_PS.m_ShapeEnabled; } set { m_PS.m_ShapeEnabled = value; } }
			public float radius { get { return m_PS.m_ShapeRadius; } set { m_PS.m_ShapeRadius = value; } }
			public float angle { get { return m_PS.m_ShapeAngle; } set { m_PS.m_ShapeAngle = value; } }
		}

		// ---- settings (serialized: Instantiate copies them) ----

		[SerializeField] private float m_Duration = 5f;
		[SerializeField] private bool m_Looping = true;
		[SerializeField] private bool m_Prewarm;
		[SerializeField] private MinMaxCurve m_StartDelay = 0f;
		[SerializeField] private MinMaxCurve m_StartLifetime = 5f;
		[SerializeField] private MinMaxCurve m_StartSpeed = 5f;
		[SerializeField] private MinMaxCurve m_StartSize = 1f;
		[SerializeField] private MinMaxCurve m_StartRotation = 0f;
		[SerializeField] private MinMaxGradient m_StartColor = Color.white;
		[SerializeField] private MinMaxCurve m_GravityModifier = 0f;
		[SerializeField] private float m_SimulationSpeed = 1f;
		[SerializeField] private bool m_PlayOnAwake = true;
		[SerializeField] private int m_MaxParticles = 1000;
		[SerializeField] private bool m_EmissionEnabled = true;
		[SerializeField] private MinMaxCurve m_RateOverTime = 10f;
		[SerializeField] private MinMaxCurve m_RateOverDistance = 0f;
		[SerializeField] private bool m_ShapeEnabled = true;
		[SerializeField] private float m_ShapeRadius = 1f;
		[SerializeField] private float m_ShapeAngle = 25f;

		// ---- playback state ----

		[NonSerialized] private bool m_Playing;
		[NonSerialized] private bool m_Paused;
		[NonSerialized] private bool m_Emitting;
		[NonSerialized] private float m_Time;
		[NonSerialized] private List<Particle> m_Particles = new List<Particle>();

		private ParticleSystem() { }

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }

		// The legacy (pre-module) properties the game still uses.
		public float duration { get { return m_Duration; } }
		public bool loop { get { return m_Looping; } set { m_Looping = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public float startLifetime { get { return m_StartLifetime.constant; } set { m_StartLifetime.constant = value; } }
		public float startSpeed { get { return m_StartSpeed.constant; } set { m_StartSpeed.constant = value; } }
		public float startSize { get { return m_StartSize.constant; } set { m_StartSize.constant = value; } }
		public Color startColor { get { return m_StartColor.color; } set { m_StartColor = value; } }
		public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = Math.Max(0, value); } }

		/// <summary>Seconds into the current cycle.</summary>
		public float time
		{
			get { return m_Time; }
			set { m_Time = Mathf.Clamp(value, 0f, m_Duration); }
		}

		public bool isPlaying { get { return m_Playing; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isEmitting { get { return m_Playing && m_Emitting; } }
		public bool isStopped { get { return !m_Playing && !m_Paused && m_Particles.Count == 0; } }
		public int particleCount { get { return m_Particles.Count; } }

		private IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			yield return this;
			if (!withChildren || transform == null) yield break;
			foreach (var ps in gameObject.GetComponentsInChildren<ParticleSystem>(true))
				if (!ReferenceEquals(ps, this)) yield return ps;
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (var ps in Systems(withChildren)) ps.PlaySelf();
		}

		private void PlaySelf()
		{
			// startDelay and prewarm are kept but never applied, so playback starts at time 0 at
			// once, whereas Unity waits out startDelay and starts a prewarmed looping system as if
			// one full cycle had already run.
			if (!m_Paused && !m_Playing) m_Time = 0f;
			m_Playing = true;
			m_Emitting = true;
			m_Paused = false;
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			foreach (var ps in Systems(withChildren))
			{
				ps.m_Playing = false;
				ps.m_Paused = false;
				ps.m_Emitting = false;
				ps.m_Time = 0f;
			}
		}

		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			foreach (var ps in Systems(withChildren))
			{
				if (!ps.m_Playing && ps.m_Particles.Count == 0) continue;
				ps.m_Playing = false;
				ps.m_Paused = true;
			}
		}

		public void Clear() { Clear(true); }
		public void Clear(bool withChildren)
		{
			foreach (var ps in Systems(withChildren)) ps.m_Particles.Clear();
		}

		/// <summary>Playing or paused (a paused system keeps its particles), or particles from Emit still live.</summary>
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren)
		{
			foreach (var ps in Systems(withChildren))
				if (ps.m_Playing || ps.m_Paused || ps.m_Particles.Count > 0) return true;
			return false;
		}

		/// <summary>Adds count particles at the system's position, moving along its forward at startSpeed.</summary>
		public void Emit(int count)
		{
			var pos = transform.position;
			// The shape module's enabled flag, radius and angle are ignored, so every particle
			// starts at the same point and moves in the same direction, whereas Unity spreads
			// emitted particles over the shape.
			var dir = transform.forward;
			for (int i = 0; i < count && m_Particles.Count < m_MaxParticles; i++)
			{
				// When startLifetime, startSpeed or startSize holds two constants, every emitted
				// particle takes their midpoint, whereas Unity picks a random value between them
				// for each particle.
				float life = m_StartLifetime.Evaluate(m_Time);
				var p = new Particle();
				p.position = pos;
				p.velocity = dir * m_StartSpeed.Evaluate(m_Time);
				p.startLifetime = life;
				p.remainingLifetime = life;
				p.startSize = m_StartSize.Evaluate(m_Time);
				m_Particles.Add(p);
			}
		}

		/// <summary>Fast-forwards by t seconds and leaves the system paused, as Unity does.</summary>
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (var ps in Systems(withChildren))
			{
				if (restart)
				{
					ps.m_Time = 0f;
					ps.m_Particles.Clear();
				}
				ps.m_Playing = true;
				ps.m_Emitting = true;
				ps.m_Paused = false;
				ps.Advance(t);
				if (ps.m_Playing)
				{
					ps.m_Playing = false;
					ps.m_Paused = true;
				}
			}
		}

		public int GetParticles(Particle[] particles)
		{
			if (particles == null) throw new ArgumentNullException("particles");
			int n = Math.Min(particles.Length, m_Particles.Count);
			m_Particles.CopyTo(0, particles, 0, n);
			return n;
		}

		/// <summary>Replaces the live particles; ones whose remainingLifetime is 0 die on the next update.</summary>
		public void SetParticles(Particle[] particles) { SetParticles(particles, particles == null ? 0 : particles.Length); }
		public void SetParticles(Particle[] particles, int size)
		{
			m_Particles.Clear();
			if (particles == null) return;
			for (int i = 0; i < size && i < particles.Length && i < m_MaxParticles; i++) m_Particles.Add(particles[i]);
		}

		/// <summary>No physics runs the particles, so there is never a collision to report.</summary>
		public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
		{
			if (collisionEvents == null) throw new ArgumentNullException("collisionEvents");
			collisionEvents.Clear();
			return 0;
		}

		// ---- engine side ----

		private void Advance(float dt)
		{
			if (dt <= 0f) return;
			for (int i = m_Particles.Count - 1; i >= 0; i--)
			{
				var p = m_Particles[i];
				p.remainingLifetime -= dt;
				if (p.remainingLifetime <= 0f) { m_Particles.RemoveAt(i); continue; }
				// Particles move in a straight line at their velocity; gravityModifier is kept but
				// never applied here, whereas Unity adds gravity scaled by it each step.
				p.position += p.velocity * dt;
				m_Particles[i] = p;
			}
			if (!m_Playing) return;
			m_Time += dt;
			if (m_Time < m_Duration) return;
			if (m_Looping)
			{
				m_Time = m_Duration > 0f ? m_Time % m_Duration : 0f;
				return;
			}
			m_Time = m_Duration;
			m_Playing = false;
			m_Emitting = false;
		}

		internal override void EngineUpdate()
		{
			if (m_Paused) return;
			Advance(Time.deltaTime * m_SimulationSpeed);
		}

		// Sent by the engine when the object becomes active / inactive, as to any component.
		private void OnEnable()
		{
			if (m_PlayOnAwake && !m_Playing) PlaySelf();
		}

		private void OnDisable()
		{
			m_Playing = false;
			m_Paused = false;
			m_Emitting = false;
			m_Time = 0f;
			m_Particles.Clear();
		}
	}
}
