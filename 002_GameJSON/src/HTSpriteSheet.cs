using UnityEngine;

/// <summary>
/// Plays a sprite sheet on its material: the sheet is uvAnimationTileX x uvAnimationTileY frames
/// (left to right, top row first), shown framesPerSecond a second by moving the material's main
/// texture offset; with loop off it stops on the last frame. The texture is set by whoever loads it
/// (spriteSheetMaterial.mainTexture).
/// </summary>
public class HTSpriteSheet : MonoBehaviour
{
	public Material spriteSheetMaterial;
	public int uvAnimationTileX = 1;
	public int uvAnimationTileY = 1;
	public int framesPerSecond = 30;
	public bool loop = true;

	private float _time;

	void Start()
	{
		if (spriteSheetMaterial == null)
		{
			Renderer r = GetComponent<Renderer>();
			if (r != null)
			{
				spriteSheetMaterial = r.material;
			}
		}
		_time = 0f;
		ShowFrame(0);
	}

	void Update()
	{
		if (spriteSheetMaterial == null)
		{
			return;
		}
		_time += Time.deltaTime;
		int frames = Mathf.Max(1, uvAnimationTileX * uvAnimationTileY);
		int frame = (int)(_time * framesPerSecond);
		frame = loop ? frame % frames : Mathf.Min(frame, frames - 1);
		ShowFrame(frame);
	}

	void ShowFrame(int frame)
	{
		if (spriteSheetMaterial == null)
		{
			return;
		}
		int tilesX = Mathf.Max(1, uvAnimationTileX);
		int tilesY = Mathf.Max(1, uvAnimationTileY);
		Vector2 size = new Vector2(1f / tilesX, 1f / tilesY);
		int column = frame % tilesX;
		int row = frame / tilesX;
		spriteSheetMaterial.mainTextureScale = size;
		spriteSheetMaterial.mainTextureOffset = new Vector2(column * size.x, 1f - size.y - row * size.y);
	}
}
