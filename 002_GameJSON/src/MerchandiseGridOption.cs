/*
 * Shows one shop merchandise item in a grid cell. Init takes a Merchandise, sets the clock and
 * sold-out mask from stock and end time, removes icons left under iconPosition, and builds a card,
 * rune or menu icon by reward type, with a long-tap preview for cards, skins and dragon craft
 * runes. Weekly specials get a gold frame and two flares spun by a looping iTween tween named
 * specialFlare, which OnExit stops. Show and Hide switch input, the container and the flares.
 */
using System;
using TOS;
using UnityEngine;

public class MerchandiseGridOption : GridOption
{
    new private Button _iconObject;

    public TextContent      cost_TC;
    public Transform        iconPosition;
    public tk2dSpriteCollectionData menuIconCollection;
    private RalteZa.SpriteView cardIconSpriteView;

    /// <summary>
    /// Overwritten in Init: gold for weekly specials, silver otherwise.
    /// </summary>
    private string backgroundFrameName = "soul-gold-frame";

    public tk2dSprite backgroundFrame;
    public GameObject mask;
    public Transform[] specialFlare;
    public tk2dSprite clockSprite;

    public GameObject container_GO;

    private Merchandise _merchandise;

    private Card _card;
    private Rune _rune;

    private RuneIcon tempRuneIcon;
    private MenuIcon tempMenuIcon;

    private CardIcon tempCardIcon;
    private int monsterId;

    /// <summary>
    /// Day window for the clock: it shows when the end time is at most this many whole days away.
    /// </summary>
    private int showCountdownVal = 7;

    /// <summary>
    /// Latest tween angle; flare 0 turns by it and flare 1 by its negative.
    /// </summary>
    private float flareVal;

    public override void Setup()
    {
    }

    public override void Init(object data)
    {
        this._merchandise = (Merchandise)data;

        if (this._merchandise.remaining > 0) {
            // An endTime of 0 means no end time, so no clock.
            if (this._merchandise.endTime == 0) {
                this.clockSprite.gameObject.SetActive(false);
            }
            else { 
                // Compares the Days part of the difference with showCountdownVal, so with 7, a
                // Days of 7 still shows the clock and 8 hides it.
                if (Common.timeDifference(Watchdog.GetDateTime(this._merchandise.endTime), Common.UtcNow).Days <= showCountdownVal) { 
                    this.clockSprite.gameObject.SetActive(true);
                }
                else {
                    this.clockSprite.gameObject.SetActive(false);
                }
            }
            this.mask.SetActive(false);
        }
        else {
            // Sold out: mask on, clock and both flares off; the weekly-special step below can turn
            // the flares back on, and Show recomputes them.
            this.clockSprite.gameObject.SetActive(false);
            this.mask.SetActive(true);
            this.specialFlare[0].gameObject.SetActive(false);
            this.specialFlare[1].gameObject.SetActive(false);
        }

        // Removes icons left by an earlier Init so the new icon is not stacked on an old one; only
        // the first of each kind is found.
        if (this.iconPosition.gameObject.GetComponentInChildren<CardIcon>() != null)
        {
            Destroy(this.iconPosition.gameObject.GetComponentInChildren<CardIcon>().gameObject);
        }

        if (this.iconPosition.gameObject.GetComponentInChildren<MenuIcon>() != null) {
            Destroy(this.iconPosition.gameObject.GetComponentInChildren<MenuIcon>().gameObject);
        }

        if (this.iconPosition.gameObject.GetComponentInChildren<RuneIcon>() != null) {
            Destroy(this.iconPosition.gameObject.GetComponentInChildren<RuneIcon>().gameObject);
        }

        switch (this._merchandise.merchandiseType) {
            case RewardType.CARD:    // card 일때
            {
                // merchandiseValue is parsed into card data here; MONSTER_SKIN and DRAGON_CRAFT
                // instead parse it as an integer id, and int.Parse throws on non-numeric text.
                var value = GameJSON.ObjectParser.ParseCard(this._merchandise.merchandiseValue);
                this._card = new Card(value);

                this.tempCardIcon = CardIcon.Create(
                    this._card,
                    this.iconPosition);
                this.tempCardIcon.transform.localScale = new Vector3(1.4f, 1.4f, 1f);

                // Cleared before adding so repeated Init calls leave only the handler for the
                // current item.
                this.onLongTap = null;
                this.onLongTap += () =>
                {
                    // The preview opens only when long tap is enabled and no dialog block,
                    // tutorial or rune tutorial is active.
                    if (enableLongTap && !ViewController.dialogBlock && !Game.tutorialMode && !Game.runeTutorialMode)
                    {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        CardViewController.PopUp(this._card, this, () =>
                        {
                        });
                    }
                };
            }
            break;
            case RewardType.MONSTER_SKIN:
            {
                // The skin id is mapped to its monster id, and the skin id is also passed to the
                // Card.
                this._card = new Card(MonsterSkinManager.GetInstance().
                    GetMonsterIdWithSkinId(int.Parse(_merchandise.merchandiseValue)),
                    1, 1, 0, 0, int.Parse(this._merchandise.merchandiseValue), 0, false, 0);

                this.tempCardIcon = CardIcon.Create(
                        this._card,
                        this.iconPosition);
                this.tempCardIcon.transform.localScale = new Vector3(1.4f, 1.4f, 1f);

                this.onLongTap = null;
                this.onLongTap += () =>
                {
                    if (enableLongTap && !ViewController.dialogBlock && !Game.tutorialMode && !Game.runeTutorialMode)
                    {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        CardViewController.PopUp(this._card, this, () =>
                        {
                        });
                    }
                };
            }
            break;
            case RewardType.INVENTORY:
            {
                var value2 = GameJSON.ObjectParser.ParseCard(this._merchandise.merchandiseValue);
                this._card = new Card(value2);

                this.tempCardIcon = CardIcon.Create(
                    this._card,
                    this.iconPosition);
                this.tempCardIcon.transform.localScale = new Vector3(1.4f, 1.4f, 1f);

                // Inventory items show a card icon but get no long-tap preview.
                this.onLongTap = null;
            }
            break;
            case RewardType.RECOVERY:    // recovery 일때, stamina
            {
                this.tempMenuIcon = MenuIcon.Create(MenuIcon.IconType.REWARD_STAMINA, this.iconPosition);
                this.tempMenuIcon.transform.localScale = new Vector3(1.45f, 1.45f, 1f);
                this.onLongTap = null;
            }
            break;
            case RewardType.MULTIPLAY_STAMINA:    // multiplay_stamina 일때
            {
                this.tempMenuIcon = MenuIcon.Create(MenuIcon.IconType.REWARD_ENERGY, this.iconPosition);
                this.tempMenuIcon.transform.localScale = new Vector3(1.45f, 1.45f, 1f);
                this.onLongTap = null;
            }
        	break;
            case RewardType.ARENA_STAMINA:    // arena_stamina 일때
            {
                this.tempMenuIcon = MenuIcon.Create(MenuIcon.IconType.REWARD_ARENA_STAMINA, this.iconPosition);
                this.tempMenuIcon.transform.localScale = new Vector3(1.45f, 1.45f, 1f);
                this.onLongTap = null;
            }
            break;
            case RewardType.DRAGON_CRAFT:    // dragon_craft 일때
            {
                this._rune = new Rune(int.Parse(this._merchandise.merchandiseValue), 1);

                this.tempRuneIcon = RuneIcon.Create(
                    this._rune,
                    this.iconPosition);
                this.tempRuneIcon.transform.localScale = new Vector3(1.4f, 1.4f, 1f);

                this.onLongTap = null;
                this.onLongTap += () =>
                {
                    if (enableLongTap && !ViewController.dialogBlock && !Game.tutorialMode && !Game.runeTutorialMode)
                    {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        CardViewController_Rune.PopUp(this._rune, this, () =>
                        {
                        });
                    }
                };
            }
            break;
            default:
            {
                // Unlisted types get a NONE menu icon and no long tap.
                this.tempMenuIcon = MenuIcon.Create(MenuIcon.IconType.NONE, this.iconPosition);
                this.tempMenuIcon.transform.localScale = new Vector3(1.45f, 1.45f, 1f);
                this.onLongTap = null;
            }
            break;
        }

        this.cost_TC.Text = this._merchandise.requireValue.ToString();
        this.cost_TC.Commit();

        // Weekly specials spin the flares from 1 to 359 degrees over 10 s in a loop, flare 0
        // forward and flare 1 backward by the same angle; the tween's name lets OnExit stop it.
        if (this._merchandise.isWeeklySpecialMerchandise)
        {
            this.backgroundFrameName = "soul-gold-frame";

            this.specialFlare[0].gameObject.SetActive(true);
            this.specialFlare[1].gameObject.SetActive(true);

            iTween.ValueTo(specialFlare[0].gameObject, iTween.Hash(
                    "name", "specialFlare",
                    "delay", 0f,
                    "from", 1,
                    "to", 359,
                    "time", 10f,
                    "looptype", iTween.LoopType.loop,
                    "onupdate", (System.Action<System.Object>)((newVal) =>
                {
                    flareVal = (float)(newVal);
                    specialFlare[0].eulerAngles = new Vector3(0.0f, 0.0f, flareVal);
                    specialFlare[1].eulerAngles = new Vector3(0.0f, 0.0f, -flareVal);
                })
                )
            );
        }
        else
        {
            this.backgroundFrameName = "soul-silver-frame";

            this.specialFlare[0].gameObject.SetActive(false);
            this.specialFlare[1].gameObject.SetActive(false);
        }

        this.backgroundFrame.SetSprite(this.backgroundFrameName);

        this.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
    }

    public override void Show()
    {
        // Turns input back on and shows the container; with no merchandise yet, as before Init,
        // both flares stay off.
        this.collider.enabled = true;
        this.enable = true;

        this.container_GO.SetActive(true);
        // Show turns both flares on only for weekly specials that are still in stock.
        bool showFlare = this._merchandise != null && this._merchandise.isWeeklySpecialMerchandise && this._merchandise.remaining > 0;
        this.specialFlare[0].gameObject.SetActive(showFlare);
        this.specialFlare[1].gameObject.SetActive(showFlare);
    }

    public override void Hide()
    {
        // Mirror of Show: input, container and both flares go off whatever the item.
        this.collider.enabled = false;
        this.enable = false;

        this.container_GO.SetActive(false);
        this.specialFlare[0].gameObject.SetActive(false);
        this.specialFlare[1].gameObject.SetActive(false);
    }

    public float OnExit(float delay)
    {
        // Stops the flare tween by its name before the base exit; non-weekly items never started
        // one.
        if (this._merchandise.isWeeklySpecialMerchandise) iTween.StopByName("specialFlare");

        return base.OnExit(delay);
    }
}
