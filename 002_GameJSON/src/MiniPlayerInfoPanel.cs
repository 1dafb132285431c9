using UnityEngine;

/// <summary>
/// A small card of another player in the co-op lobby: name and leader monster, and whether the
/// player is ready.
/// </summary>
public class MiniPlayerInfoPanel : MonoBehaviour
{
	public TextContent name_TC;
	public GameObject ready_GO;
	public Transform iconContainer_T;

	private GridViewDataCardIcon _icon;

	public void Setup(MPRoomPlayer player)
	{
		if (player == null)
		{
			return;
		}
		if (name_TC != null)
		{
			name_TC.Text = player.name;
		}
		if (ready_GO != null)
		{
			ready_GO.SetActive(player.isReady || player.playerStatusDetails == MPGame.PlayerStatus.IsReady);
		}
		if (player.monsterID > 0)
		{
			Card card = new Card(player.monsterID, Mathf.Max(1, player.monsterLevel), Mathf.Max(1, player.monsterSkillLevel), 0, player.monsterRefineLevel, player.monsterSkinId);
			if (_icon == null)
			{
				_icon = ResourcesManager.CachedCardIconManager.GetIcon();
				_icon.passThrough = true;
				_icon.enableHover = false;
				if (iconContainer_T != null)
				{
					_icon.transform.parent = iconContainer_T;
					_icon.transform.localPosition = Vector3.zero;
				}
			}
			_icon.Init(new DataCardIcon(card));
		}
	}
}
