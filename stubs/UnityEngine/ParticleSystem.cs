// Stands in for the Unity engine: UnityEngine.ParticleSystem and Gradient. The settings given are kept; no particle
// is emitted or drawn (Play/Stop only change the playing state).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public partial struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public partial struct GradientAlphaKey
	{
		public float alpha;
		public float time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public partial class Gradient
	{
		GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public Gradient() { }

		public GradientColorKey[] colorKeys
		{
			get { return (GradientColorKey[])m_ColorKeys.Clone(); }
			// Any number of keys is kept here, while Unity allows at most eight of each kind.
			set { m_ColorKeys = Sorted(value, k => k.time); }
		}

		public GradientAlphaKey[] alphaKeys
		{
			get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set { m_AlphaKeys = Sorted(value, k => k.time); }
		}

		static T[] Sorted<T>(T[] keys, Func<T, float> time)
		{
			List<T> list = new List<T>(keys ?? new T[0]);
			list.Sort((a, b) => time(a).CompareTo(time(b)));
			return list.ToArray();
		}

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		// Linear blend between the keys around the time (clamped at the ends).
		public Color Evaluate(float time)
		{
			Color c = Color.white;
			if (m_ColorKeys.Length > 0)
			{
				c = m_ColorKeys[0].color;
				for (int i = 0; i < m_ColorKeys.Length; i++)
				{
					if (time <= m_ColorKeys[i].time)
					{
						if (i == 0) { c = m_ColorKeys[0].color; break; }
						GradientColorKey a = m_ColorKeys[i - 1], b = m_ColorKeys[i];
						float span = b.time - a.time;
						c = Color.Lerp(a.color, b.color, span > 0f ? (time - a.time) / span : 1f);
						break;
					}
					c = m_ColorKeys[i].color;
				}
			}
			float alpha = 1f;
			if (m_AlphaKeys.Length > 0)
			{
				alpha = m_AlphaKeys[0].alpha;
				for (int i = 0; i < m_AlphaKeys.Length; i++)
				{
					if (time <= m_AlphaKeys[i].time)
					{
						if (i == 0) { alpha = m_AlphaKeys[0].alpha; break; }
						GradientAlphaKey a = m_AlphaKeys[i - 1], b = m_AlphaKeys[i];
						float span = b.time - a.time;
						alpha = Mathf.Lerp(a.alpha, b.alpha, span > 0f ? (time - a.time) / span : 1f);
						break;
					}
					alpha = m_AlphaKeys[i].alpha;
				}
			}
			c.a = alpha;
			return c;
		}
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public partial class ParticleSystem : Component
	{
		bool m_Playing;

		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public float startRotation { get; set; }
		public bool loop { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public float playbackSpeed { get; set; } = 1f;
		public int maxParticles { get; set; } = 1000;

		public bool isPlaying { get { return m_Playing; } }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.m_Playing = true;
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.m_Playing = false;
		}

		// No particles are alive, so there is nothing to clear.
		public void Clear() { }

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			if (!withChildren) return new ParticleSystem[] { this };
			return gameObject.GetComponentsInChildren<ParticleSystem>(true);
		}

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

		internal MinMaxCurve m_StartSizeX = 1f;
		internal MinMaxCurve m_StartSizeY = 1f;
		internal MinMaxGradient m_MainStartColor = new MinMaxGradient(Color.white);
		internal float m_SimulationSpeed = 1f;
		internal bool m_ColorOverLifetimeEnabled;
		internal MinMaxGradient m_ColorOverLifetime = new MinMaxGradient(Color.white);

		// The modules are views of their system: setting a property on one sets it on the system.
		public partial struct MainModule
		{
			readonly ParticleSystem m_System;
			internal MainModule(ParticleSystem system) { m_System = system; }
			public MinMaxCurve startSizeX { get { return m_System.m_StartSizeX; } set { m_System.m_StartSizeX = value; } }
			public MinMaxCurve startSizeY { get { return m_System.m_StartSizeY; } set { m_System.m_StartSizeY = value; } }
			public MinMaxGradient startColor { get { return m_System.m_MainStartColor; } set { m_System.m_MainStartColor = value; m_System.startColor = value.color; } }
			public float simulationSpeed { get { return m_System.m_SimulationSpeed; } set { m_System.m_SimulationSpeed = value; } }
		}

		public partial struct EmissionModule
		{
			readonly ParticleSystem m_System;
			internal EmissionModule(ParticleSystem system) { m_System = system; }
			public MinMaxCurve rateOverTime
			{
				get { return m_System.emissionRate; }
				// Only a constant survives here, while Unity's MinMaxCurve also has curve and
				// random-between modes that this stub lacks.
				set { m_System.emissionRate = value.constant; }
			}
		}

		public partial struct ColorOverLifetimeModule
		{
			readonly ParticleSystem m_System;
			internal ColorOverLifetimeModule(ParticleSystem system) { m_System = system; }
			public bool enabled { get { return m_System.m_ColorOverLifetimeEnabled; } set { m_System.m_ColorOverLifetimeEnabled = value; } }
			public MinMaxGradient color { get { return m_System.m_ColorOverLifetime; } set { m_System.m_ColorOverLifetime = value; } }
		}

		public partial struct MinMaxCurve
		{
			public float constant { get; set; }
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public partial struct MinMaxGradient
		{
			public Color color { get; set; }
			public Gradient gradientMin { get; set; }
			public Gradient gradientMax { get; set; }
			public Gradient gradient { get; set; }

			public MinMaxGradient(Color color) : this() { this.color = color; }
			public MinMaxGradient(Gradient gradient) : this() { this.gradient = gradient; color = gradient.Evaluate(0f); }
			public MinMaxGradient(Gradient min, Gradient max) : this() { gradientMin = min; gradientMax = max; color = min.Evaluate(0f); }
			public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
		}

		/// <summary>
		/// Always returns 0 and leaves the array unchanged, while Unity copies the live particles
		/// into it and returns their count.
		/// </summary>
		public int GetParticles(Particle[] particles) { return 0; }
		/// <summary>
		/// Ignored here, while Unity replaces the system's particles with the first size entries of
		/// the array.
		/// </summary>
		public void SetParticles(Particle[] particles, int size) { }

		public partial struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public float size { get; set; }
		}
	}

	public partial class Component
	{
	}
}

namespace UnityEngine.SocialPlatforms
{
	public partial interface IAchievement
	{
	}
}
