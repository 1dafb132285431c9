using UnityEngine;

/// <summary>
/// One floor's marker on the guild warfare map: which group holds it (0 none, 1 blue, 2 red,
/// 3 green) and whether it is a raid floor. The map view makes one per floor from tmpFloor and
/// tells each to Exit when it closes.
/// </summary>
public class GuildWarfareMapFloor : MonoBehaviour
{
	public tk2dSprite owner_Sprite;
	public GameObject raidMark_GO;

	public int ownerGroup;
	public bool isRaid;

	/// <summary>
	/// ownerGroup is the owner field of the floor list entry.
	/// </summary>
	public void Setup(string owner, bool raid)
	{
		int group;
		ownerGroup = int.TryParse(owner, out group) ? group : 0;
		isRaid = raid;
		if (owner_Sprite != null)
		{
			owner_Sprite.SetSprite("guildwar_floor_" + ownerGroup);
		}
		if (raidMark_GO != null)
		{
			raidMark_GO.SetActive(isRaid);
		}
	}

	public void Exit()
	{
		Destroy(gameObject);
	}
}
