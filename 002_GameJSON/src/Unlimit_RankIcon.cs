using UnityEngine;

/// <summary>
/// The badge of the player's unlimited rank (Unlimit_RankIcon prefab): sprite "unlimit_rank_" + the badge number;
/// no badge (0 or less) hides it.
/// </summary>
public class Unlimit_RankIcon : MonoBehaviour {

	public tk2dSprite sprite;

	public static Unlimit_RankIcon Create(int rank, Transform parent) {
		Unlimit_RankIcon icon = ResourcesManager.PrefabLoader.Load<Unlimit_RankIcon>(ResourcesManager.PrefabLoader.ID.Unlimit_RankIcon, parent);
		if (icon == null) {
			icon = new GameObject("Unlimit_RankIcon").AddComponent<Unlimit_RankIcon>();
			icon.transform.parent = parent;
			icon.transform.localPosition = Vector3.zero;
		}
		icon.init(rank);
		return icon;
	}

	public void init(int rank) {
		if (sprite == null) {
			sprite = GetComponentInChildren<tk2dSprite>();
		}
		if (sprite == null) {
			return;
		}
		sprite.gameObject.SetActive(rank > 0);
		if (rank > 0) {
			sprite.SetSprite("unlimit_rank_" + rank);
		}
	}
}
