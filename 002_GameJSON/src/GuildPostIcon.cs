using UnityEngine;

/// <summary>
/// A user's post in their guild (leader, committee or member) beside their name in a list; hidden
/// for a user without a guild.
/// </summary>
public class GuildPostIcon : MonoBehaviour
{
	public TextContent post_TC;

	private BaseUser _user;

	/// <summary>
	/// Loads the icon under parent (at its origin, unit scale) and shows the user's post.
	/// </summary>
	public static GuildPostIcon Create(BaseUser user, Transform parent_T = null)
	{
		GuildPostIcon icon = ResourcesManager.PrefabLoader.Load<GuildPostIcon>(ResourcesManager.PrefabLoader.ID.GuildPostIcon_Prefab);
		if (parent_T != null)
		{
			icon.transform.parent = parent_T;
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;
		}
		icon.Setup(user);
		return icon;
	}

	public void Setup(BaseUser user)
	{
		_user = user;
		bool show = user != null && user.guild != null;
		gameObject.SetActive(show);
		if (show && post_TC != null)
		{
			post_TC.Text = user.guildPositionName;
		}
	}

	public BaseUser user
	{
		get { return _user; }
	}
}
