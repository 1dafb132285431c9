// Stands in for 2D Toolkit's tk2dTextMesh (text drawn from a sprite font). Rendering is not done:
// the colour is kept, and Commit applies nothing visible.
using UnityEngine;

public partial class tk2dTextMesh : MonoBehaviour
{
	Color _color = Color.white;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	/// <summary>
	/// In tk2d, pushes pending changes to the mesh; nothing is drawn here.
	/// </summary>
	public void Commit()
	{
	}
}
