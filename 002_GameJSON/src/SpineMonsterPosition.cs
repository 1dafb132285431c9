using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where an animated (Spine) monster sits on its card: an offset and a scale per skin (none set:
/// centred, unit scale).
/// </summary>
public class SpineMonsterPosition
{
	private static readonly Dictionary<int, SpineMonsterPosition> _positions = new Dictionary<int, SpineMonsterPosition>();
	private static readonly SpineMonsterPosition _default = new SpineMonsterPosition(Vector3.zero, Vector3.one);

	private readonly Vector3 _cardOffset;
	private readonly Vector3 _cardScale;

	public SpineMonsterPosition(Vector3 cardOffset, Vector3 cardScale)
	{
		_cardOffset = cardOffset;
		_cardScale = cardScale;
	}

	public static SpineMonsterPosition GetOffset(int skinId)
	{
		SpineMonsterPosition position;
		return _positions.TryGetValue(skinId, out position) ? position : _default;
	}

	public Vector3 GetCardOffset()
	{
		return _cardOffset;
	}

	public Vector3 GetCardScale()
	{
		return _cardScale;
	}
}
