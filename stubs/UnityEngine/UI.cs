// Stands in for the Unity engine: the UI classes the scripts name (UnityEngine.UI, UnityEngine.EventSystems,
// RectTransform, Sprite). Values are kept; nothing is drawn and no UI events are raised.
using System;

namespace UnityEngine
{
	public partial class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		// The rectangle in local space: its size is sizeDelta plus the stretch between the anchors inside the parent.
		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta;
				RectTransform p = parent as RectTransform;
				if (p != null)
				{
					Rect pr = p.rect;
					size += new Vector2((anchorMax.x - anchorMin.x) * pr.width, (anchorMax.y - anchorMin.y) * pr.height);
				}
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
	}

	public sealed partial class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		/// <summary>
		/// This stub builds a sprite from any input, including a null texture, a rect that runs
		/// past the texture's edges or a pixelsPerUnit of zero or less; Unity returns null for a
		/// null texture and throws ArgumentException for the other two.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.pixelsPerUnit = pixelsPerUnit;
			return s;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public partial interface IEventSystemHandler { }
	public partial interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public partial interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public partial interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public partial class AbstractEventData { }
	public partial class BaseEventData : AbstractEventData { }
	public partial class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
	}

	public abstract partial class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	public abstract partial class Graphic : UnityEngine.EventSystems.UIBehaviour
	{
	}

	public abstract partial class MaskableGraphic : Graphic { }

	public partial class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
	}

	public partial class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public partial class Selectable : UnityEngine.EventSystems.UIBehaviour { }

	public partial class Slider : Selectable
	{
		float m_Value;
		float m_Min;
		float m_Max = 1f;

		public float minValue { get { return m_Min; } set { m_Min = value; this.value = m_Value; } }
		public float maxValue { get { return m_Max; } set { m_Max = value; this.value = m_Value; } }

		// Kept between minValue and maxValue.
		public float value
		{
			get { return m_Value; }
			set { m_Value = Mathf.Clamp(value, m_Min, m_Max); }
		}
	}
}
