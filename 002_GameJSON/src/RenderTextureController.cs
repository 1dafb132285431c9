/*
 * Packs one icon per distinct monster id into a shared RenderTexture atlas, which a dedicated
 * camera renders once. RenderToTexture merges the second queue into the first, picks a grid from
 * the number of distinct ids, lays icons out in front of the camera, and records each id's UV
 * rectangle in uvs. DisableCamera then lets the camera render, puts icons back under their
 * parents, and either destroys them or gives them a material on the atlas with their UVs.
 * UnloadRenderTexture drops all of this so the next call builds a new atlas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RenderTextureController : MonoBehaviour
{
	/// <summary>
	/// One queued icon: its object, the id that picks its atlas slot, the parent it returns to, and
	/// whether to destroy it after rendering.
	/// </summary>
	public class renderIcon
	{
		public GameObject icon_Go;
		public string monsterId;
		public bool willDestory;
		public Transform parenbt_T;

		public renderIcon(GameObject icon_Go, string monsterId, Transform parenbt_T, bool willDestory = false)
		{
			this.icon_Go = icon_Go;
			this.monsterId = monsterId;
			this.parenbt_T = parenbt_T;
			this.willDestory = willDestory;
		}
	}

	private List<renderIcon> renderIconList;

	private List<renderIcon> renderIconList2;

	private static RenderTextureController _instance;

	public Dictionary<string, Vector2[]> uvs = new Dictionary<string, Vector2[]>();

	public Camera camera;

	public RenderTexture renderTex;

	public Material icon_mat;

	private Mesh shareMesh;

	private List<float> oScaleList;

	/// <summary>
	/// Created on first use from the "TextureRender_Camera" resource, placed at (30, 30, 30).
	/// </summary>
	public static RenderTextureController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (Object.Instantiate (Resources.Load ("TextureRender_Camera"), new Vector3 (30, 30, 30), Quaternion.identity) as GameObject).GetComponent<RenderTextureController> ();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Needs at least one icon added through AddRenderIconData; the first list must exist, and its
	/// first entry supplies the shared mesh.
	/// </summary>
	public RenderTexture RenderToTexture()
	{
		int row = 0;
        int lineNum = 0;
		if(renderIconList2 != null && renderIconList2.Count > 0)
		{
			foreach(renderIcon r in renderIconList2)
			{
				renderIconList.Add(r);
			}
		}
		// Distinct ids only, so each atlas slot is used once per monster id.
		List<string> uv_mark = new List<string>();
		for(int i = 0; i < renderIconList.Count; i++)
		{
			if(uv_mark.IndexOf(renderIconList[i].monsterId) == -1)
			{
				uv_mark.Add(renderIconList[i].monsterId);
			}
		}
		// Fewer than 4 ids uses one column, otherwise three.
		if(uv_mark.Count < 4)
		{
			row = 1;
		}
		else
		{
			row = 3;
		}
        float iconSpacingRate = 0.02f;
		float textureWidth = row == 1 ? 256 : 512;
		// 1 id gives 1 line, 2 to 9 ids give 3 lines, more than 9 give 6. With 3 columns that is
		// at most 18 slots.
		lineNum = uv_mark.Count == 1 ? 1 : uv_mark.Count > 9 ? 6 : 3;
		// lineNum × 160 is mapped up to 256, 512 or 1024; for example 3 lines gives 480, which
		// becomes 512.
		float textureHeight = (lineNum * 160) < 256 ? 256 : (lineNum * 160) > 512 ? 1024 : 512;
		float eachUV_y = 0;
		if(uv_mark.Count == 1)
		{
			iconSpacingRate = 0;
			textureWidth = 256;
			textureHeight = 256;
		}
		else if(uv_mark.Count > 1 && uv_mark.Count < 4)
		{
			// Two or three ids share a single narrow column, so 0.16 is trimmed from each side of
			// the U range. For example, u runs from 0.17 to 0.83.
			eachUV_y = 0.16f;
		}
		// While a texture exists, it is returned without any new layout; only UnloadRenderTexture
		// clears renderTex.
		if(renderTex == null)
		{
			renderTex = new RenderTexture((int)textureWidth, (int)textureHeight, 0, RenderTextureFormat.ARGB32);
		}
		else
		{
			return renderTex;
		}
		camera.targetTexture = renderTex;
		// For 3 lines with spacing 0.02, this gives 1.502 + 0.04 = 1.542 half-height, enough for
		// three cells of 1.02.
		camera.orthographicSize = 0.5006667f  * lineNum + (iconSpacingRate == 1 ?0: iconSpacingRate / 2 * (1 + lineNum));
		oScaleList = new List<float>();
		for(int i = 0; i < renderIconList.Count; i++)
		{
			// The original x scale is kept at the same index as the icon, so DisableCamera can
			// restore it.
			oScaleList.Add(renderIconList[i].icon_Go.transform.localScale.x);
			renderIconList[i].icon_Go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			// Only the first icon with each id is laid out; later icons with the same id reuse
			// that slot's UVs.
			if(!uvs.ContainsKey(renderIconList[i].monsterId))
			{
				renderIconList[i].icon_Go.transform.parent = null;
				float pos_x = 0;
				if(row % 2 != 0)
				{
					// uvs.Count is the next slot index. With 3 columns and spacing 0.02, slots 0,
					// 1 and 2 land at x -1.03, 0 and 1.02.
					pos_x = -((row - 1) / 2) * (iconSpacingRate + 1) + uvs.Count % row * (iconSpacingRate + 1) 
						- (uvs.Count % row == 0 && row != 1 ? iconSpacingRate / 2 : 0);
				}
				else
				{
					pos_x = -(row / 2) + 0.5f + uvs.Count % row * (iconSpacingRate + 1) 
						- (uvs.Count % row == 0 && row != 1 ? iconSpacingRate / 2 : 0);
				}

				float pos_y = 0;
				if(lineNum % 2 != 0)
				{
					// With 3 lines, slots 0, 3 and 6 sit at y 1.02, 0 and -1.02. Integer division
					// picks the row.
					pos_y = (lineNum - 1) / 2 * (iconSpacingRate + 1) - uvs.Count / row * (iconSpacingRate + 1);
				}
				else
				{
					pos_y = lineNum / 2 * (iconSpacingRate + 1) - 0.5f - uvs.Count / row * (iconSpacingRate + 1);
				}
				// Icons marked willDestory are shifted half a unit left and up. z is 1 in front of
				// the camera.
				renderIconList[i].icon_Go.transform.position = transform.position + new Vector3(pos_x-(renderIconList[i].willDestory?0.5f:0),pos_y+(renderIconList[i].willDestory?0.5f:0), 1);
				// uvs.Count is read before Add runs, so it still equals this slot's index. Vertex
				// order is bottom-left, bottom-right, top-left, top-right. For slot 0 in a 3×3
				// grid this is (0.0033, 0.67) to (0.33, 0.9967).
				uvs.Add(renderIconList[i].monsterId, new Vector2[]{new Vector2(((float)(uvs.Count % row)) / (float)row + (iconSpacingRate / 2 / row+eachUV_y), 1 - ((float)((uvs.Count / row) + 1)) / (float)lineNum	+ iconSpacingRate / 2 / lineNum),
					new Vector2(((float)(uvs.Count % row + 1)) / (float)row - (iconSpacingRate / 2 / row+eachUV_y), 1 - ((float)((uvs.Count / row) + 1)) / (float)lineNum + iconSpacingRate / 2 / lineNum),
					new Vector2(((float)(uvs.Count % row )) / (float)row + (iconSpacingRate / 2 / row+eachUV_y), 1 - ((float)((uvs.Count / row) )) / (float)lineNum -iconSpacingRate / 2 / lineNum),
					new Vector2(((float)(uvs.Count % row + 1)) / (float)row - (iconSpacingRate / 2 / row+eachUV_y), 1 - ((float)(uvs.Count / row)) / (float)lineNum - iconSpacingRate / 2 / lineNum)});
			}
		}
		// Reading MeshFilter.mesh gives an instance mesh, which SetIconRender later copies to
		// icons that lack a MeshFilter.
		shareMesh = renderIconList[0].icon_Go.GetComponent<MeshFilter>().mesh;
        StartCoroutine(DisableCamera());
		return renderTex;
	}

	/// <summary>
	/// The camera is enabled only until CoroutineControl.wait0 completes, giving it a chance to
	/// draw into renderTex before it is switched off again.
	/// </summary>
	private IEnumerator DisableCamera()
	{
		camera.enabled = true;
		yield return CoroutineControl.wait0;
		camera.enabled = false;
		for(int i = 0; i < renderIconList.Count; i++)
		{
			renderIconList[i].icon_Go.transform.parent = renderIconList[i].parenbt_T;
			renderIconList[i].icon_Go.transform.localScale = new Vector3(oScaleList[i],oScaleList[i],oScaleList[i]);
			renderIconList[i].icon_Go.transform.localPosition = new Vector3(0,0,0);
		}
        icon_mat = new Material(ShaderLib.normalShader);
		icon_mat.mainTexture = renderTex;
		for(int i = 0; i < renderIconList.Count; i++)
		{
			// Icons flagged willDestory, or icons with no parent to return to, are removed once
			// rendered.
			if(renderIconList[i].willDestory || renderIconList[i].parenbt_T == null)
			{
				Object.Destroy(renderIconList[i].icon_Go);
			}
			else
			{
				SetIconRender(renderIconList[i].icon_Go.GetComponent<Renderer>(), renderIconList[i].monsterId, icon_mat);
			}
		}
		ResourcesManager.TextureLoader.UnloadCardIconMaterials(false);
	}

	/// <summary>
	/// An id with no slot gets the whole texture.
	/// </summary>
	public Vector2[] GetTargetUV(string key)
	{
		if(uvs.ContainsKey(key))
		{
			return uvs[key];
		}
		return new Vector2[]{new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0)};
	}

	public void SetIconRender(Renderer r, string key, Material mat)
	{
		r.material = mat;
		if(r.GetComponent<MeshFilter>() == null)
		{
			MeshFilter mf = r.gameObject.AddComponent<MeshFilter>();
			mf.mesh = shareMesh;
		}
		// MeshFilter.mesh returns a per-renderer instance, so setting uv here does not change
		// other icons using the same mesh.
		r.GetComponent<MeshFilter>().mesh.uv = GetTargetUV(key);
	}

	/// <summary>
	/// Only references are cleared. The next RenderToTexture call sees a null renderTex and
	/// rebuilds the atlas and uvs from scratch.
	/// </summary>
	public void UnloadRenderTexture()
	{
		if(renderIconList != null)
		{
			renderIconList.Clear();
			renderIconList = new List<renderIcon>();
		}
		if(renderIconList2 != null)
		{
			renderIconList2.Clear();
			renderIconList2 = new List<renderIcon>();
		}
		if(uvs != null)
		{
			uvs.Clear();
            uvs = new Dictionary<string, Vector2[]>();
		}
		if(camera != null)
		{
			camera.targetTexture = null;
		}
        icon_mat = null;
        renderTex = null;
	}

	public void AddRenderIconData(renderIcon data)
	{
		// An empty list is replaced as well, so entries left from a finished batch do not carry
		// over.
		if(renderIconList == null || renderIconList.Count == 0)
		{
			renderIconList = new List<renderIcon>();
		}
		renderIconList.Add(data);
	}

	/// <summary>
	/// This second queue is appended to the first at the start of RenderToTexture.
	/// </summary>
	public void AddRenderIconData2(renderIcon data)
	{
		if(renderIconList2 == null || renderIconList2.Count == 0)
		{
			renderIconList2 = new List<renderIcon>();
		}
		renderIconList2.Add(data);
	}

    private void Update()
    {

    }
}
