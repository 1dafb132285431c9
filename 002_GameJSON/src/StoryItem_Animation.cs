using UnityEngine;

/// <summary>
/// A story item (or key, ticket…) shown large above an owl dialog: an item id shows the item's
/// sprite, an icon type the menu icon of that type. It grows in over GROW_TIME; the caller
/// destroys it when the dialog closes.
/// </summary>
public class StoryItem_Animation : MonoBehaviour
{
	public const float GROW_TIME = 0.3f;

	public tk2dSprite item_Sprite;
	public Transform iconContainer_T;

	private int _itemId;
	private MenuIcon _icon;
	private float _time;

	public int itemId
	{
		get { return _itemId; }
	}

	public void Setup(int itemId)
	{
		_itemId = itemId;
		if (item_Sprite != null)
		{
			item_Sprite.gameObject.SetActive(true);
			item_Sprite.SetSprite(StoryItem.GetSpriteName(itemId));
		}
		_Start();
	}

	public void Setup(MenuIcon.IconType iconType)
	{
		_itemId = 0;
		if (item_Sprite != null)
		{
			item_Sprite.gameObject.SetActive(false);
		}
		if (_icon != null)
		{
			Destroy(_icon.gameObject);
		}
		_icon = MenuIcon.Create(iconType, iconContainer_T != null ? iconContainer_T : transform);
		_Start();
	}

	private void _Start()
	{
		_time = 0f;
		Transform target = iconContainer_T != null ? iconContainer_T : transform;
		target.localScale = Vector3.zero;
	}

	void Update()
	{
		if (_time >= GROW_TIME)
		{
			return;
		}
		_time += Time.deltaTime;
		Transform target = iconContainer_T != null ? iconContainer_T : transform;
		target.localScale = Vector3.one * Mathf.Clamp01(_time / GROW_TIME);
	}
}
