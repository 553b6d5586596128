// Stand-in for the Unity engine (UnityEngine.AudioSource): own code written from the game's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	/// <summary>
	/// Keeps a sound's settings and playback state; nothing is heard. A playing clip runs for its length
	/// divided by |pitch| in real (unscaled) time, as Unity's audio ignores Time.timeScale; a non-looping
	/// source then stops. AudioListener.pause holds every source that does not set ignoreListenerPause.
	/// Enabling the source plays its clip when playOnAwake is set; disabling it stops it.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		private enum PlayState { Stopped, Delayed, Playing }

		private sealed class OneShot
		{
			public AudioClip Clip;
			public float Remaining;
		}

		[SerializeField] private AudioClip m_Clip;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private float m_Pitch = 1f;
		[SerializeField] private bool m_Loop;
		[SerializeField] private bool m_Mute;
		[SerializeField] private float m_SpatialBlend;
		[SerializeField] private float m_MinDistance = 1f;
		[SerializeField] private float m_MaxDistance = 500f;
		[SerializeField] private AudioRolloffMode m_RolloffMode = AudioRolloffMode.Logarithmic;
		[SerializeField] private bool m_PlayOnAwake = true;
		[SerializeField] private int m_Priority = 128;
		[SerializeField] private bool m_IgnoreListenerPause;
		[SerializeField] private bool m_IgnoreListenerVolume;

		[NonSerialized] private PlayState m_State;
		[NonSerialized] private bool m_Paused;
		[NonSerialized] private float m_Time;
		[NonSerialized] private float m_Delay;
		[NonSerialized] private readonly List<OneShot> m_OneShots = new List<OneShot>();

		/// <summary>Assigning another clip stops what the source was playing.</summary>
		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				if (ReferenceEquals(m_Clip, value)) return;
				m_Clip = value;
				m_State = PlayState.Stopped;
				m_Paused = false;
				m_Time = 0f;
			}
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return m_Pitch; }
			set { m_Pitch = Mathf.Clamp(value, -3f, 3f); }
		}

		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }

		public float spatialBlend
		{
			get { return m_SpatialBlend; }
			set { m_SpatialBlend = Mathf.Clamp01(value); }
		}

		public float minDistance
		{
			get { return m_MinDistance; }
			set { m_MinDistance = value < 0f ? 0f : value; }
		}

		public float maxDistance
		{
			get { return m_MaxDistance; }
			set { m_MaxDistance = value < 0.01f ? 0.01f : value; }
		}

		public AudioRolloffMode rolloffMode { get { return m_RolloffMode; } set { m_RolloffMode = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

		public int priority
		{
			get { return m_Priority; }
			set { m_Priority = value < 0 ? 0 : value > 256 ? 256 : value; }
		}

		public bool ignoreListenerPause { get { return m_IgnoreListenerPause; } set { m_IgnoreListenerPause = value; } }
		public bool ignoreListenerVolume { get { return m_IgnoreListenerVolume; } set { m_IgnoreListenerVolume = value; } }

		/// <summary>Playback position of the clip in seconds.</summary>
		public float time
		{
			get { return m_Time; }
			set
			{
				float len = m_Clip == null ? 0f : m_Clip.length;
				m_Time = value < 0f ? 0f : value > len ? len : value;
			}
		}

		/// <summary>True while the clip (or a one-shot) plays or waits for its delay, and is not paused.</summary>
		public bool isPlaying
		{
			get { return !m_Paused && (m_State != PlayState.Stopped || m_OneShots.Count > 0); }
		}

		/// <summary>Plays the clip: resumes it when paused, restarts it when playing.</summary>
		public void Play()
		{
			if (m_Paused && m_State != PlayState.Stopped)
			{
				m_Paused = false;
				return;
			}
			StartClip(0f);
		}

		public void PlayDelayed(float delay) { StartClip(delay < 0f ? 0f : delay); }

		private void StartClip(float delay)
		{
			m_Paused = false;
			if (m_Clip == null)
			{
				m_State = PlayState.Stopped;
				return;
			}
			if (m_State != PlayState.Stopped || m_Time >= m_Clip.length) m_Time = 0f;
			m_Delay = delay;
			m_State = delay > 0f ? PlayState.Delayed : PlayState.Playing;
		}

		public void Stop()
		{
			m_State = PlayState.Stopped;
			m_Paused = false;
			m_Time = 0f;
			m_Delay = 0f;
			m_OneShots.Clear();
		}

		public void Pause()
		{
			if (m_State != PlayState.Stopped || m_OneShots.Count > 0) m_Paused = true;
		}

		public void UnPause() { m_Paused = false; }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
			{
				Debug.LogError("PlayOneShot was called with a null AudioClip.");
				return;
			}
			m_OneShots.Add(new OneShot { Clip = clip, Remaining = clip.length });
		}

		/// <summary>Called by the engine when the source becomes enabled (and active).</summary>
		private void OnEnable()
		{
			if (m_PlayOnAwake && m_Clip != null) Play();
		}

		/// <summary>Called by the engine when the source is disabled or deactivated.</summary>
		private void OnDisable() { Stop(); }

		internal override void EngineUpdate() { Advance(Time.unscaledDeltaTime); }

		private void Advance(float dt)
		{
			if (m_Paused || dt <= 0f) return;
			if (AudioListener.pause && !m_IgnoreListenerPause) return;
			float rate = Math.Abs(m_Pitch);

			if (m_State == PlayState.Delayed)
			{
				m_Delay -= dt;
				if (m_Delay > 0f) dt = 0f;
				else
				{
					dt = -m_Delay;
					m_Delay = 0f;
					m_State = PlayState.Playing;
				}
			}
			float step = dt * rate;
			if (m_State == PlayState.Playing && step > 0f)
			{
				if (m_Clip == null) Stop();
				else
				{
					float len = m_Clip.length;
					m_Time += step;
					if (m_Loop)
					{
						if (len > 0f) m_Time %= len;
						else m_Time = 0f;
					}
					else if (m_Time >= len)
					{
						m_State = PlayState.Stopped;
						m_Time = 0f;
					}
				}
			}
			if (step > 0f)
			{
				for (int i = m_OneShots.Count - 1; i >= 0; i--)
				{
					m_OneShots[i].Remaining -= step;
					if (m_OneShots[i].Remaining <= 0f) m_OneShots.RemoveAt(i);
				}
			}
		}
	}
}
