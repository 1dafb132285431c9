using UnityEngine;

/// <summary>
/// The badge of a multiplayer rank group (MultiPlay_RankIcon prefab): sprite "mp_rank_" + the group (the small
/// version with "_s"); a group below 0 hides it.
/// </summary>
public class MultiPlay_RankIcon : MonoBehaviour {

	public tk2dSprite sprite;

	bool _isSmall;

	public static MultiPlay_RankIcon Create(int rankGroup, bool isSmall, Transform parent) {
		MultiPlay_RankIcon icon = ResourcesManager.PrefabLoader.Load<MultiPlay_RankIcon>(ResourcesManager.PrefabLoader.ID.MultiPlay_RankIcon, parent);
		if (icon == null) {
			icon = new GameObject("MultiPlay_RankIcon").AddComponent<MultiPlay_RankIcon>();
			icon.transform.parent = parent;
			icon.transform.localPosition = Vector3.zero;
		}
		icon.init(rankGroup, isSmall);
		return icon;
	}

	public void init(int rankGroup, bool isSmall) {
		_isSmall = isSmall;
		if (sprite == null) {
			sprite = GetComponentInChildren<tk2dSprite>();
		}
		if (sprite == null) {
			return;
		}
		sprite.gameObject.SetActive(rankGroup >= 0);
		if (rankGroup >= 0) {
			sprite.SetSprite("mp_rank_" + rankGroup + (_isSmall ? "_s" : string.Empty));
		}
	}
}
