// Stands in for the Unity engine: UnityEngine.TextMesh and the text enums (the text is held; nothing is drawn).
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public sealed partial class Font : Object
	{
	}

	[RequireComponent(typeof(MeshRenderer))]
	public sealed partial class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}
}
