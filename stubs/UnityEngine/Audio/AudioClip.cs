// Stand-in for the Unity engine (UnityEngine.AudioClip): own code written from the game's callers.
using System;

namespace UnityEngine
{
	/// <summary>A blank sound asset: no samples, only a length that playback times itself by.</summary>
	public sealed class AudioClip : Object
	{
		[SerializeField] private float m_Length = 1f;
		[SerializeField] private int m_Frequency = 44100;
		[SerializeField] private int m_Channels = 1;

		/// <summary>Stand-in: an empty clip one second long (Unity builds clips as imported assets).</summary>
		public AudioClip() { }

		/// <summary>Seconds; a placeholder the host may set (Unity derives it from the samples), default 1 s.</summary>
		public float length
		{
			get { return m_Length; }
			set { m_Length = value < 0f ? 0f : value; }
		}

		public int frequency { get { return m_Frequency; } }
		public int channels { get { return m_Channels; } }
		public int samples { get { return (int)Math.Round(m_Length * m_Frequency); } }
	}
}
