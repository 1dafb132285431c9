// Stands in for the Unity engine: UnityEngine.TextMesh and the text enums (the text is held; nothing is drawn).
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2
	}

	/// <summary>
	/// Unity also names Italic = 2; this stub does not, so (FontStyle)2 has no name here.
	/// </summary>
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		BoldAndItalic = 3
	}

	public sealed partial class Font : Object
	{
	}

	[RequireComponent(typeof(MeshRenderer))]
	public sealed partial class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public bool richText { get; set; } = true;
	}
}
