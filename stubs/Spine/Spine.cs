// Stands in for the Spine runtime (Spine, Spine.Unity): skeleton data known by its animations, the animation
// state with its tracks, track entries, atlas pages, attachments, and the SkeletonAnimation component. No
// skeleton is loaded or drawn: an animation keeps its name and duration, a track entry ends when its
// animation's duration has passed, and SetAnimation by a name the data lacks adds a blank animation of it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public partial class Animation
	{
		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}

		public string Name { get; private set; }
		public float Duration { get; set; }
	}

	public partial class SkeletonData
	{
		public string Name { get; set; }
		public List<Animation> Animations { get; } = new List<Animation>();

		public Animation FindAnimation(string animationName)
		{
			if (animationName == null)
				throw new ArgumentNullException("animationName");
			foreach (Animation a in Animations)
				if (a.Name == animationName)
					return a;
			return null;
		}
	}

	public partial class AnimationStateData
	{
		public AnimationStateData(SkeletonData skeletonData)
		{
			this.skeletonData = skeletonData;
		}

		public SkeletonData skeletonData { get; private set; }
		// Seconds two animations blend when one follows the other on a track.
		public float DefaultMix { get; set; }
	}

	public partial class TrackEntry
	{
		public int TrackIndex { get; internal set; }
		public Animation Animation { get; internal set; }
		public bool Loop { get; set; }
		public float MixDuration { get; set; }
		public float TimeScale { get; set; } = 1f;
		public float TrackTime { get; set; }
		public float AnimationEnd { get; set; }
		public TrackEntry Next { get; internal set; }

		// The animation has run its length once (a looping one goes on after it).
		public bool IsComplete
		{
			get { return TrackTime >= AnimationEnd; }
		}
	}

	public partial class AnimationState
	{
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public AnimationState(AnimationStateData data)
		{
			Data = data;
		}

		public AnimationStateData Data { get; private set; }
		public float TimeScale { get; set; } = 1f;

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation = Data.skeletonData.FindAnimation(animationName);
			if (animation == null)
			{
				animation = new Animation(animationName, 0f);
				Data.skeletonData.Animations.Add(animation);
			}
			return SetAnimation(trackIndex, animation, loop);
		}

		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			if (animation == null)
				throw new ArgumentNullException("animation");
			TrackEntry entry = new TrackEntry();
			entry.TrackIndex = trackIndex;
			entry.Animation = animation;
			entry.Loop = loop;
			entry.MixDuration = Data.DefaultMix;
			entry.AnimationEnd = animation.Duration;
			while (tracks.Count <= trackIndex)
				tracks.Add(null);
			tracks[trackIndex] = entry;
			return entry;
		}

		// Moves every track on by the time passed; a track whose animation has ended goes on to the next queued.
		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry e = tracks[i];
				if (e == null)
					continue;
				e.TrackTime += delta * TimeScale * e.TimeScale;
				if (e.IsComplete && !e.Loop && e.Next != null)
					tracks[i] = e.Next;
			}
		}
	}

	public partial class Skeleton
	{
		public Skeleton(SkeletonData data)
		{
			Data = data;
		}

		public SkeletonData Data { get; private set; }
	}

	// One page (texture) of a texture atlas.
	public partial class AtlasPage
	{
	}

	// A part drawn on a skeleton slot (region, mesh ...), known by its name.
	public abstract partial class Attachment
	{
		public string Name { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}
}

namespace Spine.Unity
{
	// The skeleton data asset a SkeletonAnimation plays (the data file is not loaded: a blank skeleton).
	public partial class SkeletonDataAsset : ScriptableObject
	{
		SkeletonData skeletonData;
		public float defaultMix;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (skeletonData == null)
				skeletonData = new SkeletonData { Name = name };
			return skeletonData;
		}
	}

	// Plays a skeleton's animations: the animation state moves on with the engine's frames.
	public partial class SkeletonAnimation : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public float timeScale = 1f;
		AnimationState _state;
		Skeleton _skeleton;

		public AnimationState state
		{
			get { Initialize(); return _state; }
		}

		void Initialize()
		{
			if (_state != null)
				return;
			if (skeletonDataAsset == null)
				skeletonDataAsset = (SkeletonDataAsset)ScriptableObject.CreateInstance(typeof(SkeletonDataAsset));
			SkeletonData data = skeletonDataAsset.GetSkeletonData(true);
			AnimationStateData stateData = new AnimationStateData(data);
			stateData.DefaultMix = skeletonDataAsset.defaultMix;
			_state = new AnimationState(stateData);
			_skeleton = new Skeleton(data);
		}

		void Update()
		{
			if (_state != null)
				_state.Update(Time.deltaTime * timeScale);
		}
	}
}
