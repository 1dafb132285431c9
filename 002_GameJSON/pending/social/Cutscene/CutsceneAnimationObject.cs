using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The animated piece a cutscene shows (the CA_* prefabs): CutsceneAnimationController sets it up
/// with its data, drives its intro with a curve (OnStartAnimation, each channel going 0 to 1),
/// then lets it stay (OnStay) until the cutscene closes. Sprites added with AddSprite fade out
/// with it.
/// </summary>
public class CutsceneAnimationObject : MonoBehaviour
{
	private object _data;
	private readonly List<Component> _sprites = new List<Component>();
	private bool _isStaying;

	public object data
	{
		get { return _data; }
	}

	public bool isStaying
	{
		get { return _isStaying; }
	}

	public IList<Component> sprites
	{
		get { return _sprites.AsReadOnly(); }
	}

	public virtual void OnSetup(object data)
	{
		_data = data;
		_isStaying = false;
	}

	/// <summary>
	/// One step of the intro: offset is the time into it (seconds), curve the eased progress
	/// of its channels (x, y, z start one after another).
	/// </summary>
	public virtual void OnStartAnimation(float offset, Vector3 curve)
	{
	}

	public virtual void OnStay()
	{
		_isStaying = true;
	}

	/// <summary>
	/// Fades the added sprites with the cutscene (alpha 0..1).
	/// </summary>
	public virtual void OnFade(float alpha)
	{
		foreach (Component sprite in _sprites)
		{
			tk2dBaseSprite baseSprite = sprite as tk2dBaseSprite;
			if (baseSprite != null)
			{
				Color color = baseSprite.color;
				baseSprite.color = new Color(color.r, color.g, color.b, alpha);
			}
		}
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
