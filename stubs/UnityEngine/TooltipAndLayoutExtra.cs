// Stands in for the Unity engine (UnityEngine): members the game's files use that the engine stand-in lacked:
// the Tooltip attribute (an inspector hint, kept on the field), SleepTimeout's two settings for
// Screen.sleepTimeout, and a RectTransform's corner offsets from its anchors (offsetMin/offsetMax, over anchoredPosition and sizeDelta).
using System;

namespace UnityEngine
{
	// The inspector's hint for a field; the text is kept.
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public partial class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;

		public TooltipAttribute(string tooltip)
		{
			this.tooltip = tooltip;
		}
	}

	// The values Screen.sleepTimeout takes: never dim the screen, or the device's own setting.
	public sealed partial class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public partial class RectTransform
	{
		// Where the pivot sits relative to the anchors.
		public Vector2 anchoredPosition { get; set; }

		// The lower-left corner relative to the lower-left anchor; setting it moves that corner only
		// (the size and position change so the upper-right corner stays).
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set
			{
				Vector2 offset = value - offsetMin;
				sizeDelta -= offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
			}
		}

		// The upper-right corner relative to the upper-right anchor; setting it moves that corner only.
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set
			{
				Vector2 offset = value - offsetMax;
				sizeDelta += offset;
				anchoredPosition += Vector2.Scale(offset, pivot);
			}
		}
	}
}
