using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The animated piece a cutscene shows (the CA_* prefabs), one kind of CutsceneAnimationBase:
/// set up with its data, its intro driven by its curves (OnStartAnimation, channels 0 to 1), then
/// it stays (OnStay) until the cutscene leaves, when it and the sprites added with AddSprite fade
/// out (OnLeaveAnimation).
/// </summary>
public class CutsceneAnimationObject : CutsceneAnimationBase
{
	private object _data;
	private readonly List<Component> _sprites = new List<Component>();
	private bool _isStaying;

	public object data
	{
		get { return _data; }
	}

	public override void OnSetup(object data)
	{
		_data = data;
		_isStaying = false;
	}

	public override void OnStartAnimation(float offset, Vector3 curve)
	{
	}

	public override void OnStay()
	{
		_isStaying = true;
	}

	/// <summary>
	/// Fades the piece's sprites and the added ones (offset 1 to 0).
	/// </summary>
	public override void OnLeaveAnimation(float offset)
	{
		foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>())
		{
			_SetAlpha(sprite, offset);
		}
		foreach (Component sprite in _sprites)
		{
			_SetAlpha(sprite as tk2dBaseSprite, offset);
		}
	}

	private static void _SetAlpha(tk2dBaseSprite sprite, float alpha)
	{
		if (sprite != null)
		{
			Color color = sprite.color;
			sprite.color = new Color(color.r, color.g, color.b, alpha);
		}
	}

	public override void OnKill()
	{
		_sprites.Clear();
	}

	/// <summary>
	/// A sprite made at setup (such as a card icon's) that fades out with this piece.
	/// </summary>
	public void AddSprite(Component sprite)
	{
		if (sprite != null && !_sprites.Contains(sprite))
		{
			_sprites.Add(sprite);
		}
	}
}
