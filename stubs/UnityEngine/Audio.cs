// Stands in for the Unity engine: AudioClip, AudioSource, AudioListener. Nothing is heard: a source keeps what it is
// given and counts as playing while its clip would still be sounding (blank clips have no length).
using System;

namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public partial class AudioBehaviour : Behaviour
	{
	}

	public partial class AudioListener : AudioBehaviour
	{
	}

	public partial class AudioSource : AudioBehaviour
	{
		bool m_Playing;
		double m_StartTime;
		double m_EndTime = double.MaxValue;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public int priority { get; set; } = 128;

		double Elapsed { get { return (Time.s_Time - m_StartTime) * Math.Abs(pitch); } }

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || clip == null || Time.s_Time >= m_EndTime) return false;
				return loop || Elapsed < clip.length;
			}
		}

		public float time { get { return clip == null || clip.length <= 0f ? 0f : (float)(Elapsed % clip.length); } }
		public int timeSamples { get { return (int)(time * 44100f); } }

		public void Play()
		{
			m_Playing = true;
			m_StartTime = Time.s_Time;
			m_EndTime = double.MaxValue;
		}
		public void Pause() { m_Playing = false; }
		public void Stop() { m_Playing = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void SetScheduledEndTime(double time) { m_EndTime = time; }
	}
}
