using System.Collections;
using UnityEngine;

/// <summary>
/// The burst of an erased mini-game gem: Split cuts the gem's picture (its UV rectangle) into four
/// quarters that fly apart from the gem's position and fade out.
/// </summary>
public class ExplodeGemAni
{
	public const float Duration = 0.4f;
	public const float Speed = 3f;

	private Transform _parentT;
	private Transform _gemT;
	private Material _mat;

	public void Init(Transform parentT, Transform gemT, Material splittedMat)
	{
		_parentT = parentT;
		_gemT = gemT;
		_mat = splittedMat;
	}

	/// <summary>Four pieces with the quarters of the given UVs (corners in mesh order) fly apart.</summary>
	public void Split(Vector2[] uv)
	{
		if (_gemT == null || uv == null || uv.Length < 4)
		{
			return;
		}
		Vector2 min = uv[0], max = uv[0];
		for (int i = 1; i < uv.Length; i++)
		{
			min = Vector2.Min(min, uv[i]);
			max = Vector2.Max(max, uv[i]);
		}
		Vector2 mid = (min + max) / 2f;
		float size = _gemT.lossyScale.x * 0.5f;
		Vector2[] directions = { new Vector2(-1f, -1f), new Vector2(-1f, 1f), new Vector2(1f, 1f), new Vector2(1f, -1f) };
		for (int q = 0; q < 4; q++)
		{
			float uMin = directions[q].x < 0f ? min.x : mid.x;
			float uMax = directions[q].x < 0f ? mid.x : max.x;
			float vMin = directions[q].y < 0f ? min.y : mid.y;
			float vMax = directions[q].y < 0f ? mid.y : max.y;
			Vector2[] pieceUV = { new Vector2(uMin, vMin), new Vector2(uMin, vMax), new Vector2(uMax, vMax), new Vector2(uMax, vMin) };
			GameObject piece = CreateRect.Create(size / 2f, _mat, pieceUV);
			Transform pieceT = piece.transform;
			pieceT.parent = _parentT;
			pieceT.position = _gemT.position + (Vector3)(directions[q] * size / 2f);
			CoroutineControl.instance.StartCoroutine(Fly(pieceT, directions[q].normalized * Speed));
		}
	}

	private static IEnumerator Fly(Transform pieceT, Vector2 velocity)
	{
		float t = 0f;
		while (t < Duration && pieceT != null)
		{
			t += Time.deltaTime;
			pieceT.position += (Vector3)(velocity * Time.deltaTime);
			pieceT.localScale = Vector3.one * Mathf.Clamp01(1f - t / Duration);
			yield return null;
		}
		if (pieceT != null)
		{
			Object.Destroy(pieceT.gameObject);
		}
	}
}
