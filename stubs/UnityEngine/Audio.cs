// Stands in for the Unity engine: AudioClip. Nothing is heard (blank clips have no length).
using System;

namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		public float length { get; internal set; }
	}
}
