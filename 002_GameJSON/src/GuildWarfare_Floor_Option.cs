/*
 * Fills one scroll-list row from a floor wrapped in Content: the name, stamina and wave labels, a
 * score per side, owner and zone sprites, a card icon and a raid fire effect. _Init reads the base
 * class's data field, so data must hold a Content before it runs. It destroys the icon and fire
 * object left by an earlier call before creating new ones, so a reused row never stacks them.
 */
using UnityEngine;

public class GuildWarfare_Floor_Option : ScrollMenuOption
{

	public class Content
	{
        public GuildWarfare_Floor floor;

		public Content(GuildWarfare_Floor floor) 
		{
            this.floor = floor;
		}
	}

	/// <summary>
	/// Set by _Init from data, and every later step dereferences it.
	/// </summary>
	Content _content = null;

	/// <summary>
	/// The spawned raid effect, kept so the next _Init can destroy it.
	/// </summary>
	GameObject _fireObj = null;

	public int id;
	public CardIcon cardIcon;
	public Transform iconTf;
	public Transform fireTf;
	public tk2dSprite fireSpr;
	public TextContent nameTxt;
	public TextContent staminaTxt;
	public TextContent waveTxt;

	public TextContent redTxt;
	public TextContent blueTxt;
	public TextContent greenTxt;

	public tk2dSprite locationSpr;

	public tk2dSprite ownerSpr;

	protected override void _Init()
	{
        _content = data as Content;

        id = _content.floor.id;

        nameTxt.Text = _content.floor.name;
        // Locale.t replaces @num in the label with the stamina value, and the text is then
        // coloured with RGB 115, 225, 225.
        staminaTxt.Text = Common.ColorText(Locale.t("LABEL_27_1", "@num", _content.floor.stamina), 115, 225, 225);
        waveTxt.Text = Common.ColorText(Locale.t("LABEL_28", "@num", _content.floor.wave), 100, 200, 100);

        // score is reused for all three sides. A side with no entry in scoreList shows "-", and
        // the side that captured the floor gets its score coloured 255, 255, 50.
        var score = 0;
        if (_content.floor.scoreList.TryGetValue(GuildWarfare_Floor.FloorCap.RED, out score))
        {
            if (_content.floor.captureStatus == GuildWarfare_Floor.FloorCap.RED)
                redTxt.Text = Common.ColorText(score.ToString(), 255, 255, 50);
            else
                redTxt.Text = score.ToString();
        }
        else
            redTxt.Text = "-";

        if (_content.floor.scoreList.TryGetValue(GuildWarfare_Floor.FloorCap.BLUE, out score))
        {
            if (_content.floor.captureStatus == GuildWarfare_Floor.FloorCap.BLUE)
                blueTxt.Text = Common.ColorText(score.ToString(), 255, 255, 50);
            else
                blueTxt.Text = score.ToString();
        }
        else
            blueTxt.Text = "-";

        if (_content.floor.scoreList.TryGetValue(GuildWarfare_Floor.FloorCap.GREEN, out score))
        {
            if (_content.floor.captureStatus == GuildWarfare_Floor.FloorCap.GREEN)
                greenTxt.Text = Common.ColorText(score.ToString(), 255, 255, 50);
            else
                greenTxt.Text = score.ToString();
        }
        else
            greenTxt.Text = "-";

        // The owner badge is hidden for neutral floors. A _captureStatus value outside the enum
        // matches no case and leaves the sprite as it was.
        switch (_content.floor.captureStatus)
        {
            case GuildWarfare_Floor.FloorCap.BLUE:
                ownerSpr.gameObject.SetActive(true);
                ownerSpr.SetSprite("blue HD");
                break;
            case GuildWarfare_Floor.FloorCap.RED:
                ownerSpr.gameObject.SetActive(true);
                ownerSpr.SetSprite("red HD");
                break;
            case GuildWarfare_Floor.FloorCap.GREEN:
                ownerSpr.gameObject.SetActive(true);
                ownerSpr.SetSprite("green HD");
                break;
            case GuildWarfare_Floor.FloorCap.NEUTRAL:
                ownerSpr.gameObject.SetActive(false);
                break;
        }

        // The zone sprite name joins colour and level; for example, a red floor scoring 12000000
        // gets "red-lv3", while neutral floors use a single grey sprite.
        switch (_content.floor.floorLocation)
        {
            case GuildWarfare_Floor.FloorCap.BLUE:
                locationSpr.SetSprite("blue-lv" + _content.floor.level);
                break;
            case GuildWarfare_Floor.FloorCap.RED:
                locationSpr.SetSprite("red-lv" + _content.floor.level);
                break;
            case GuildWarfare_Floor.FloorCap.GREEN:
                locationSpr.SetSprite("green-lv" + _content.floor.level);
                break;
            case GuildWarfare_Floor.FloorCap.NEUTRAL:
                locationSpr.SetSprite("grey");
                break;
        }

        // Removes the icon from a previous _Init before a new one is built.
        if (cardIcon != null)
            GameObject.Destroy(cardIcon.gameObject);

        cardIcon = CardIcon.Create(new Card(_content.floor.iconNum, 0, 1, 0, 0, 0, 0, false, 0), null);
        cardIcon.Init(new Card(_content.floor.iconNum, 0, 1, 0, 0, 0, 0, false, 0), -1, false);
        // Parented under iconTf with unit scale and zero offset, so it sits at the slot's origin.
        cardIcon.transform.parent = iconTf;
        cardIcon.transform.localScale = Vector3.one;
        cardIcon.transform.localPosition = Vector3.zero;

        cardIcon.CleanLongTap();
        cardIcon.passThrough = true;
        cardIcon.enableHover = false;

        if (_fireObj != null) 
            GameObject.Destroy(_fireObj);

		// isRaid is looked up in GuildWarfareManager each time, so a row reinitialised after the
		// raid floor list changes shows the current state.
		if (_content.floor.isRaid)
		{
			// The path is "Prefabs/" followed by the enum member's name.
			Object fireRes = Resources.Load("Prefabs/" + ResourcesManager.PrefabLoader.ID.WarFare_RaidFloor_Prefab.ToString());
			_fireObj = GameObject.Instantiate(fireRes) as GameObject;
			_fireObj.transform.SetParent(fireTf);
            _fireObj.transform.localPosition = Vector3.zero;
            _fireObj.transform.localScale = Vector3.one;

            fireSpr.gameObject.SetActive(true);
		}
		else
		{
			fireSpr.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// These overrides only forward to the base class; OnExit keeps a default time of 0.3.
	/// </summary>
	public override float OnExit(float delay, float time = 0.3f)
	{
		return base.OnExit(delay, time);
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
