// Stands in for the Unity engine: the legacy Animation component, AnimationState, AnimationClip, Animator. Nothing is
// animated: a state counts as playing while its clip would still run (the art is missing, so clips are blank and
// have no length; a looping state plays until stopped).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Motion : Object
	{
	}

	public partial class AnimationClip : Motion
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public partial class AnimationState
	{
		internal bool m_Playing;
		internal double m_StartTime;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }

		public float time
		{
			get { return m_Playing ? (float)((Time.s_Time - m_StartTime) * speed) : 0f; }
			set { m_StartTime = Time.s_Time - (speed != 0f ? value / speed : 0f); }
		}

		internal bool Running
		{
			get
			{
				if (!m_Playing) return false;
				WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : (clip != null ? clip.wrapMode : WrapMode.Default);
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
				return time < length;
			}
		}
	}

	public sealed partial class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		// The state of that name (a blank clip stands in for missing art).
		public AnimationState this[string name] { get { return State(name); } }

		AnimationState State(string name)
		{
			foreach (AnimationState s in m_States) if (s.name == name) return s;
			AnimationClip c = new AnimationClip();
			c.name = name;
			return AddState(c, name);
		}

		AnimationState AddState(AnimationClip c, string name)
		{
			AnimationState s = new AnimationState();
			s.name = name;
			s.clip = c;
			s.wrapMode = wrapMode;
			m_States.Add(s);
			return s;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			foreach (AnimationState s in m_States)
			{
				if (s.name == newName) { s.clip = clip; return; }
			}
			AddState(clip, newName);
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_States) if (s.Running) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			foreach (AnimationState s in m_States) if (s.name == name) return s.Running;
			return false;
		}

		public bool Play()
		{
			if (clip == null) return false;
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			// Play creates a missing state and returns true, where Unity returns false when no
			// such animation exists.
			AnimationState target = State(animation);
			foreach (AnimationState s in m_States) { s.m_Playing = false; s.enabled = false; }
			target.m_Playing = true;
			target.enabled = true;
			target.m_StartTime = Time.s_Time;
			return true;
		}

		// Starts the state when the ones playing now would end.
		public AnimationState PlayQueued(string animation)
		{
			double end = Time.s_Time;
			foreach (AnimationState s in m_States)
			{
				if (!s.Running) continue;
				double sEnd = s.m_StartTime + (s.speed != 0f ? s.length / Math.Abs(s.speed) : 0f);
				if (sEnd > end) end = sEnd;
			}
			AnimationState target = State(animation);
			target.m_Playing = true;
			target.enabled = true;
			target.m_StartTime = end;
			return target;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_States) { s.m_Playing = false; s.enabled = false; }
		}

		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
	}

	public partial class Animator : Behaviour
	{
		readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

		/// <summary>
		/// Any name is stored here; Unity warns when the Animator has no such parameter.
		/// </summary>
		public void SetBool(string name, bool value) { m_Bools[name] = value; }
	}

	public partial class Component
	{
	}
}
