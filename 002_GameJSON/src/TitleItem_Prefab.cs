/*
 * Draws one sub-title row in a grid. Init casts the given data to TitleData and uses it to set the
 * icon, the new badge, the radio sprite, the text colour, the current-title marker and the spark
 * effect. On the title-change view, a long tap opens a dialog with the requirement text, and the
 * progress is added for titles that are incomplete and whose requirement is not hidden.
 */
using UnityEngine;

public class TitleItem_Prefab : GridOption
{
  public TextContent text_TC;
  public TextContent bot_Right_TC;
  public tk2dSprite icon_Sprite;
  public GameObject newBadge_GO;
  public tk2dSlicedSprite highLight_Sprite;
  public GameObject container_GO;
  public ParticleSystem sparkParticle;
  public Button button;
  
  private TitleData _tData;

  public override void Setup()    // setup is called only in the initialization of the Grid
  {
	}

  public override void Init(object data)  // Setup different view with different data
  {
    // Data of any other type throws InvalidCastException here.
    this._tData = (TitleData)data;
    
    // Id 0 uses LABEL_990 instead of a sub-title name and is always drawn white.
    string text = this._tData.id == 0 ? Locale.t("LABEL_990") : this._tData.subTitleName;

    this._SetIcon(_tData.subNameLevel);
    this.newBadge_GO.SetActive(this._tData.isNew);
    if (this._tData.isCompleted)
    {
      // On the title-change view the equipped title gets the plain radio sprite and the other
      // completed titles get the selected sprite; on other views every completed title shows as
      // selected.
      if (ViewController.currentViewIndex == ViewIndex.PREFERENCES_TITLE_CHANGE && this._tData.id == Game.runtimeData.subNameId)
      {
        highLight_Sprite.SetSprite("radioButton");
      }
      else
      {
        highLight_Sprite.SetSprite("radioButtonSelected");
      }
      text = Common.ColorText(text, 255, 255, 255);
    }
    else
    {
      highLight_Sprite.SetSprite("radioButton");
      if (this._tData.id == 0)
      {
        text = Common.ColorText(text, 255, 255, 255);
      }
      else
      {
        text = Common.ColorText(text, 100, 100, 100);
      }
    }

    this.text_TC.Text = text;

    // The current marker and its heartbeat appear only for the equipped id, and never for id 0.
    if (this._tData.id == Game.runtimeData.subNameId && this._tData.id > 0)
    {
      bot_Right_TC.SetActive(true);
      bot_Right_TC.Text = Common.ColorText(Locale.t("LABEL_83"), 255, 200, 0); // current
      PresetAnimation.HeartBeat.Start(bot_Right_TC.gameObject);
    }
    else
    {
      PresetAnimation.HeartBeat.Stop(this.bot_Right_TC.gameObject);
      bot_Right_TC.SetActive(false);
    }

    // Only level 2 titles show sparks.
    if(_tData.subNameLevel == 2)
    {
      sparkParticle.gameObject.SetActive(true);
    }
    else
    {
      sparkParticle.gameObject.SetActive(false);
    }

    if (ViewController.currentViewIndex == ViewIndex.PREFERENCES_TITLE_CHANGE)
    {
      this.button.onLongTap = () =>
      {
        if (this._tData.id > 0)
        {
          AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
          DialogBuilder d = new DialogBuilder();
          d.SetTitle(_tData.subTitleName);
          string content = this._tData.subTitleRequirement;
          if (!this._tData.isCompleted && !this._tData.hideRequirement)
            content = content + "\n\n" + this._tData.progressDescription;
          d.SetMessage(content);
          d.AddButton(Locale.t("LABEL_OK"));
          d.Show();
        }
      };
    }
  }

  /// <summary>
  /// Level -1 uses RUNE_REMOVE and levels 0 to 2 use their TITLE_ sprites; any other value hides
  /// the icon.
  /// </summary>
  private void _SetIcon(int subLevel)
  {
    this.icon_Sprite.gameObject.SetActive(true);
    switch (subLevel)
    {
      case -1:
        this.icon_Sprite.SetSprite("RUNE_REMOVE"); 
        break;

      case 0:
        this.icon_Sprite.SetSprite("TITLE_COPPER");
        break;

      case 1:
        this.icon_Sprite.SetSprite("TITLE_SILVER");
        break;
      
      case 2:
        this.icon_Sprite.SetSprite("TITLE_GOLD");
        break;

      default:
        this.icon_Sprite.gameObject.SetActive(false);
        break;
    }
  }

  public override void Show()        // Grid show mean       -> enable
  {
    this.collider.enabled = true;
    this.enable = true;
    container_GO.SetActive(true);
  }

  public override void Hide()       // Grid hide mean       -> disable
  {
    this.collider.enabled = false;
    container_GO.SetActive(false);
  }
}
