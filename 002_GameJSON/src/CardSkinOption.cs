/*
 * A list row that pairs a card icon, a title and a radio button. Init shows the card itself for
 * choosing a skin, and InitAsGridIcon draws a cached gallery grid icon instead. Each loads a fresh
 * radio button into buttonContainer and stores the callback, swapping in an empty delegate when
 * the entry is locked. selected forwards to that radio button, so it works only after one of the
 * Init methods has run.
 */
using UnityEngine;
using System;
using System.Linq;

public class CardSkinOption : Button
{
	private Card _card;

	public System.Action onSelectedAction = null;

	public Transform buttonContainer;
	public Transform iconContainer;
	public TextContent title_TC;

	private RadioButton radioButton = null;

	public Material scrollMat;

	/// <summary>
	/// Falls back to 0 when no card is stored. That includes rows set up only through
	/// InitAsGridIcon, since that method's parameter shadows _card and leaves the field unset.
	/// </summary>
	public int GetCardSkinID()
	{
		if (_card != null)
		{
			return _card.skinId;
		}
		return 0;
	}

	public bool selected
	{
		get 
		{
			return radioButton.selected;
		}

		set
		{
			radioButton.selected = value;
		}
	}

	/// <summary>
	/// Shared by every row. GetHeight returns 145 + 5 = 150 for layout spacing, even for grid rows
	/// whose radio button is only 140 high.
	/// </summary>
	static float height = 145f;
	static float heightPadding = 5f;

	public void Init(Card card, string title, System.Action onSelectedAction = null)
	{
		_card = card;
		CardIcon cardIcon = CardIcon.Create(_card, iconContainer);
		cardIcon.enableLongTap = false;
		radioButton = ResourcesManager.PrefabLoader.Load<RadioButton>(ResourcesManager.PrefabLoader.ID.RadioButton_Prefab, buttonContainer);
		radioButton.size = new Vector2(500f, height);
		selected = false;

		// Skin id 0 is always selectable. A nonzero skin the player does not own gets a grey title
		// and a do-nothing callback.
		if(card.skinId > 0 && !MonsterSkinManager.GetInstance().IsSkinOwned(card.skinId))
		{
			title = Common.ColorText(title, 100, 100, 100);
			this.onSelectedAction = delegate{}; //Grey out and disable the selection.
		}
		else
		{
			this.onSelectedAction = onSelectedAction;
		}

		title_TC.Text = title;

		title_TC.GetComponent<Renderer>().material = scrollMat;
	}

	public void InitAsGridIcon(Card _card, string title, System.Action onSelectedAction = null)
	{
		GridViewDataCardIcon icon = ResourcesManager.CachedCardIconManager.GetIcon();

		DataCardIcon dataCardIcon;
		// A refined card, or one whose monster id is in the user's appeared list, shows as a
		// gallery icon with its story available. Anything else shows as unseen and locked. The
		// passed card's isStoryAvailable flag is changed in place.
		if(_card.refineLevel > 0)
		{
			dataCardIcon = new DataCardIcon(_card, DataCardIcon.Type.GALLERY);
			_card.isStoryAvailable = true;
			this.onSelectedAction = onSelectedAction;
		}
		else if(Game.runtimeData.user.appearedMonsterIds.Contains(_card.monsterId))
		{
			dataCardIcon = new DataCardIcon(_card, DataCardIcon.Type.GALLERY);
			_card.isStoryAvailable = true;
			this.onSelectedAction = onSelectedAction;
		}
		else
		{
			dataCardIcon = new DataCardIcon(_card, DataCardIcon.Type.UNSEEN);
			_card.isStoryAvailable = false;
			title = Common.ColorText(title, 100, 100, 100);
			this.onSelectedAction = delegate{}; //Grey out and disable the selection.
		}
			
		icon.Init(dataCardIcon);

		icon.SetStoryBotText(_card.monsterIdName);
		icon.transform.parent = iconContainer;
		icon.transform.localPosition = Vector3.zero;

		radioButton = ResourcesManager.PrefabLoader.Load<RadioButton>(ResourcesManager.PrefabLoader.ID.RadioButton_Prefab, buttonContainer);

		radioButton.size = new Vector2(500f, 140);
		selected = false;

		title_TC.Text = title;
		title_TC.GetComponent<Renderer>().material = scrollMat;
	}

	public static float GetHeight()
	{
		return height + heightPadding;
	}

	public override void Hover()
	{

		base.Hover();
	}

	public override void Leave()
	{
		base.Leave();
	}

}
