using UnityEngine;

/// <summary>
/// A quad showing one image of the packed texture sheets (TexManager): texID picks the image,
/// the size is set by width (isAnchorByWidth) or by height, keeping the image's ratio. Commit
/// shows a changed texID.
/// </summary>
public class TexObj : MonoBehaviour
{
	public Transform myT;
	public Renderer myR;
	public Mesh mesh;
	public int texID;
	/// <summary>The size given is the width (true) or the height (false).</summary>
	public bool isAnchorByWidth = true;

	private float _width;
	private float _height;

	/// <summary>A new object showing the image at the given width.</summary>
	public static TexObj Create(int id, float width, Shader shader)
	{
		TexObj texObj = new GameObject("TexObj" + id).AddComponent<TexObj>();
		texObj.ReInit(id, width, shader);
		return texObj;
	}

	/// <summary>Shows the image at the given width, with the sheet's material (or the shader's).</summary>
	public void ReInit(int id, float width, Shader shader = null)
	{
		Setup();
		texID = id;
		_width = width;
		isAnchorByWidth = true;
		TexManager.SetMesh(id, mesh, width);
		_height = TexManager.GetHeight(id, width);
		myR.sharedMaterial = TexManager.GetMaterial(id, this, shader);
	}

	private void Setup()
	{
		myT = transform;
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
		{
			filter = gameObject.AddComponent<MeshFilter>();
		}
		if (mesh == null)
		{
			mesh = new Mesh();
			filter.mesh = mesh;
		}
		myR = GetComponent<Renderer>();
		if (myR == null)
		{
			myR = gameObject.AddComponent<MeshRenderer>();
		}
	}

	public float height
	{
		get { return _height; }
		set
		{
			_height = value;
			isAnchorByWidth = false;
			Commit();
		}
	}

	/// <summary>Rebuilds the quad for the current image and size.</summary>
	public void Commit()
	{
		if (mesh == null)
		{
			Setup();
		}
		if (isAnchorByWidth)
		{
			TexManager.SetMesh(texID, mesh, _width);
			_height = TexManager.GetHeight(texID, _width);
		}
		else
		{
			TexManager.SetMeshRelateToheight(texID, mesh, _height);
			_width = TexManager.GetWidth(texID, _height);
		}
	}
}
