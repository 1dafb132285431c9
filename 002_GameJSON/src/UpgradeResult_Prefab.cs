/*
 * Plays the result of a card upgrade. Setup records the before stats, clamps the exp gain, builds
 * a working card (_thisCard) at the starting exp and shows its exp bar and icon. Run then animates
 * one level at a time: it tweens the exp counter up to the room left in the current level, adds
 * that exp to _thisCard, and, when its level rises, runs ResetInformation (effects, an optional
 * max-level cutscene and share, then _UpdateData tweening HP/ATK/RCV) before calling itself again.
 * When no gain remains, the final stats come from the inventory card and the caller's callback
 * runs. Setup must come before Run; Skip and Stop jump to the final state read from the inventory.
 */
using System;
using UnityEngine;
using System.Collections;
using TOS;

public class UpgradeResult_Prefab : ContainerObject
{
    private CardIcon _cardicon;
    public Transform cardIconRoot;

    /// <summary>
    /// Number of sound steps per value tween; _PlayDataChangeAudio splits each range into this many
    /// parts.
    /// </summary>
    int _audioPlayCount = 7;
    Card card;

    public GameObject textureObj;
    public TextContent predict_title_TC;

    //LV
    public TextContent lv_title_TC;
    public TextContent lv_origin_data_TC;
    public TextContent lv_origin_max_data_TC;
    public TextContent lv_new_data_TC;
    public TextContent lv_new_max_data_TC;

    //HP
    public TextContent hp_title_TC;
    public TextContent hp_data_TC;
    public TextContent hp_new_data_TC;
    public TextContent hp_plus_data_TC;

    //ATK
    public TextContent atk_title_TC;
    public TextContent atk_data_TC;
    public TextContent atk_new_data_TC;
    public TextContent atk_plus_data_TC;

    //Recover
    public TextContent recover_title_TC;
    public TextContent recover_data_TC;
    public TextContent recover_new_data_TC;
    public TextContent recover_plus_data_TC;

    public TextContent gainExp_data_TC;

    //New LV
    public TextContent newLv_title_TC;

    //Next LV Remain
    public TextContent nextLvRemain_title_TC;
    public TextContent nextLvRemain_data_TC;

    //Accumulated LV
    public TextContent accumLv_title_TC;
    public TextContent accumLv_data_TC;

    public GameObject upgradeBonusPanel_GO;
    public TextContent upgradeBonus_TC;

    public TextContent percentage_TC;

    public ParticleSystem levelUp_particales;
    public ParticleSystem cardIcon_particales;

    Card _newCard;
    int _newLv;

    int _gainTotalExp;
    int _thisGainTotalExp;

    public Transform expBarContainer_T;
    private int _beforeEXP;
    private int _maxExp;
    /// <summary>
    /// Sets the max level and writes "/max" to both level columns; _afterLV and _gainExp compare
    /// against it, so it is set first.
    /// </summary>
    int _maxLV
    {
        set
        {
            maxLV = value;

            lv_origin_max_data_TC.Text = "/" + value.ToString();
            lv_new_max_data_TC.Text = "/" + value.ToString();
        }
    }
    int maxLV;
    int beforeLv;
    /// <summary>
    /// Records the starting level and right-aligns it against its "/max" label with a 6-unit gap.
    /// </summary>
    int _beforeLV
    {
        set
        {
            beforeLv = value;
            lv_origin_data_TC.Text = value.ToString();
            lv_origin_data_TC.transform.localPosition = new Vector3(lv_origin_max_data_TC.transform.localPosition.x - (lv_origin_max_data_TC.renderer.bounds.size.x + 6f), lv_origin_data_TC.transform.localPosition.y, lv_origin_data_TC.transform.localPosition.z);
        }
    }
    int afterLV;
    /// <summary>
    /// Shows the new level, or the LABEL_67 text in the title once it reaches maxLV, and turns both
    /// green only when above beforeLv.
    /// </summary>
    int _afterLV
    {
        get
        {
            return afterLV;
        }
        set
        {
            afterLV = value;
            lv_new_data_TC.Text = value.ToString();
            newLv_title_TC.Text = Locale.t("LABEL_18_1", "@num", value >= maxLV ? Locale.t("LABEL_67") : value.ToString());

            lv_new_data_TC.transform.localPosition = new Vector3(lv_new_max_data_TC.transform.localPosition.x - (lv_new_max_data_TC.renderer.bounds.size.x + 6f), lv_new_data_TC.transform.localPosition.y, lv_new_data_TC.transform.localPosition.z);
            if (value > beforeLv)
            {
                newLv_title_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
                lv_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
            }
            else
            {
                newLv_title_TC.removeSharedMaterial();
                lv_new_data_TC.removeSharedMaterial();
            }
        }
    }

    int beforeHP;
    /// <summary>
    /// Setting a before value writes the old column; setting the matching after value writes the
    /// new column and "(+diff)", green when it rose. ATK and RCV follow the same pattern.
    /// </summary>
    int _beforeHP
    {
        set
        {
            beforeHP = value;
            hp_data_TC.Text = value.ToString();
        }
    }
    int afterHP;
    int _afterHP
    {
        get
        {
            return afterHP;
        }
        set
        {
            afterHP = value;
            hp_new_data_TC.Text = value.ToString();
            hp_plus_data_TC.Text = "(+" + (value - beforeHP).ToString() + ")";
            if (value > beforeHP)
                hp_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
            else
                hp_new_data_TC.removeSharedMaterial();
        }
    }

    int beforeATK;
    int _beforeATK
    {
        set
        {
            beforeATK = value;
            atk_data_TC.Text = value.ToString();
        }
    }
    int afterATK;
    int _afterATK
    {
        get
        {
            return afterATK;
        }
        set
        {
            afterATK = value;
            atk_new_data_TC.Text = value.ToString();
            atk_plus_data_TC.Text = "(+" + (value - beforeATK).ToString() + ")";
            if (value > beforeATK)
                atk_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
            else
                atk_new_data_TC.removeSharedMaterial();
        }
    }

    int beforeRCV;
    int _beforeRCV
    {
        set
        {
            beforeRCV = value;
            recover_data_TC.Text = value.ToString();
        }
    }
    int afterRCV;
    int _afterRCV
    {
        get
        {
            return afterRCV;
        }
        set
        {
            afterRCV = value;
            recover_new_data_TC.Text = value.ToString();
            recover_plus_data_TC.Text = "(+" + (value - beforeRCV).ToString() + ")";
            if (value > beforeRCV)
                recover_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
            else
                recover_new_data_TC.removeSharedMaterial();
        }
    }

    int gainExp;
    /// <summary>
    /// Every set rewrites the gain, the accumulated total (_beforeEXP plus gain) and the remaining
    /// exp, so it depends on _beforeEXP, _maxExp, afterLV and maxLV being current.
    /// </summary>
    int _gainExp
    {
        get
        {
            return gainExp;
        }
        set
        {
            gainExp = value;
            gainExp_data_TC.Text = "+" + Common.number(value) + " Exp";

            accumLv_data_TC.Text = Common.number(_beforeEXP + value) + " Exp";

            if (value > 0)
                gainExp_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
            else
                gainExp_data_TC.removeSharedMaterial();

            if (afterLV < maxLV)
            {
                nextLvRemain_title_TC.Text = Locale.t("LABEL_1525");
                // Remaining exp is floored at zero; e.g. _maxExp 10000, before 9000, gain 1500
                // would be -500 and shows 0.
                int remainExp = _maxExp - (_beforeEXP + value);
                if (remainExp < 0) remainExp = 0;
                nextLvRemain_data_TC.Text = Common.number(remainExp) + " Exp";
            }
            else
            {
                nextLvRemain_data_TC.Text = "-- Exp";
            }
        }
    }

    /// <summary>
    /// Prepares the starting state only; nothing animates until Run.
    /// </summary>
    public void Setup(UpgradeCardInformation info, int gainExp)
    {
        // The icon and final stats use the inventory card with the same id, i.e. the card after
        // the upgrade.
        _resultCard = Game.runtimeData.user.inventory.GetCard(info.card.cardId);

        // Check gain exp with max level max exp only
        if (info.exp + gainExp > info.card.maxLevelMaxExp)
        {
            // e.g. exp 9500, gain 1000, cap 10000 clamps gain to 500.
            gainExp = info.card.maxLevelMaxExp - info.exp;
        }

        // _gainTotalExp is used up level by level in Run; _thisGainTotalExp keeps the full gain
        // for Skip.
        _gainTotalExp = gainExp;
        _thisGainTotalExp = gainExp;

        _beforeEXP = info.exp;
        _maxExp = info.maxExp;

        // Order matters: max level, then before level, then after level, because the level setters
        // compare against them.
        _maxLV = info.maxLevel;

        _beforeLV = info.level;
        _afterLV = info.level;

        _beforeHP = info.hp;
        _afterHP = info.card.noDualMaxBonusHP;

        _beforeATK = info.atk;
        _afterATK = info.card.noDualMaxBonusAttack;

        _beforeRCV = info.rcv;
        _afterRCV = info.card.noDualMaxBonusRecover;

        // The gain counter starts at zero and Run counts it up.
        _gainExp = 0;

        // Working card built at level 1 with the starting exp; Run raises its exp and compares its
        // level against the shown level to detect a level-up.
        _thisCard = new Card(info.card.monsterId, 1, 1, 0, info.card.refineLevel, 0, 0, false, 0);
        _thisCard.exp = info.exp;
        _thisCard.bonus = info.card.bonus;

        // The exp bar shows the percentage inside the current level, not overall exp.
        _expBar = (Instantiate(expBar_Prefab) as GameObject).GetComponent<ProgressBar>();
        _expBar.Setup(expBarContainer_T, new Rect(24, 10, 392, 22), new Vector2(440, 42));
        _expBar.ChangeTo(CountPercentage(_thisCard.currentLevelExp), false, 0.4f);

        percentage_TC.Text = CountPercentage(_thisCard.currentLevelExp) + "%";

        // Runtime bonus values 1 to 3 each show their own label in yellow; any other value hides
        // the panel.
        switch (Game.runtimeData.monsterUpgradeBonus)
        {
            case 1:
                upgradeBonusPanel_GO.SetActive(true);
                upgradeBonus_TC.SetColorText(Locale.t("LABEL_139"), new Color(1, 1, 0.3f, 1));
                break;

            case 2:
                upgradeBonusPanel_GO.SetActive(true);
                upgradeBonus_TC.SetColorText(Locale.t("LABEL_140"), new Color(1, 1, 0.3f, 1));
                break;

            case 3:
                upgradeBonusPanel_GO.SetActive(true);
                upgradeBonus_TC.SetColorText(Locale.t("LABEL_868"), new Color(1, 1, 0.3f, 1));
                break;

            default:
                upgradeBonusPanel_GO.SetActive(false);
                upgradeBonus_TC.Text = string.Empty;
                break;
        }

        upgradeBonus_TC.SetSharedMaterial(PresetAnimation.blueYellowBeatText_M);

        gvdci = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
        gvdci.transform.parent = cardIconRoot;
        gvdci.transform.localPosition = Vector3.zero;
        gvdci.transform.localScale = Vector3.one;
        gvdci.Setup();

        // The icon hides its bottom text and background while the animation runs; both are turned
        // back on when it ends.
        DataCardIcon iconData = new DataCardIcon(_resultCard);
        iconData.SetInitAction(
            (DataCardIcon data, GridViewDataCardIcon prefab) => {
                prefab.addOn.upgradeBonus_GO.SetActive(false);        
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
                prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);

                prefab.addOn.BotText_TC.SetActive(false);
            }

            );
        gvdci.Init(iconData);
        gvdci.onTap = gvdci.LongTap;
        _cardicon = gvdci._cardIcon;
    }

    /// <summary>
    /// Coroutine run after each level-up: effects and sound, then the bar and level labels move to
    /// info's state, then _UpdateData; onComplete is passed on to it.
    /// </summary>
    public IEnumerator ResetInformation(UpgradeCardInformation info, Action onComplete)
    {
        yield return new WaitForSeconds(0.15f);
        AudioController.sfx.Play(SfxId.STAGE_CLEAR);

        // Percentage within the new level, clamped to 0–100.
        var percent = Mathf.FloorToInt((float)info.card.currentLevelExp / (float)info.card.currentLevelMaxExp * 100f);
        if (percent > 100) percent = 100;
        if (percent < 0) percent = 0;

        _expBar.ChangeTo(percent, false, 0.4f);

        percentage_TC.Text = percent + "%";

        levelUp_particales.GetComponent<MonsterLvUpEffect>().IntEffect(cardIconRoot.position + new Vector3(51f, -51f, 0f), 2f, 0.65f, 40f);
        levelUp_particales.Play();
        yield return new WaitForSeconds(0.9f);
        cardIcon_particales.Play();
        _cardicon.PlayAnimationShinning();

        _maxExp = info.maxExp;

        _afterLV = info.level;
        // Reassigning the same gain re-runs its setter so the remaining-exp text uses the new
        // _maxExp and level.
        _gainExp = _gainExp;

        _ScaleUpAndDown(lv_new_data_TC.gameObject);

        if (info.level != info.card.maxLevel)
        {
            _ScaleUpAndDown(newLv_title_TC.gameObject);
        }

        yield return new WaitForSeconds(0.15f);

        // On reaching max level the cutscene and share run first and mark the inventory card as
        // shared; the stat update waits for the share callback.
        if (info.level == info.maxLevel)
        {
            CutsceneAnimationController.Create.CardLevelMax(_resultCard, () => {
                var socialSharing = new SocialSharing(ChatManager.MessageType.CARD_LV_CD_MAX, Game.runtimeData.user.inventory.GetCard(_resultCard.cardId));
                socialSharing.Share(() => {
                    Game.runtimeData.user.inventory.GetCard(_resultCard.cardId).alreadyShared = true;

                    StartCoroutine(_UpdateData(info, onComplete));
                }, 0);
            });
        }
        else
        {
            StartCoroutine(_UpdateData(info, onComplete));
        }
    }

    /// <summary>
    /// Tweens HP, ATK and RCV from their shown values to info's card; the three tweens run at once.
    /// </summary>
    private IEnumerator _UpdateData(UpgradeCardInformation info, Action onComplete)
    {
        yield return null;

        AudioController.sfx.Play(SfxId.MONSTER_DATA_UP);

        //HP
        _ScaleUpAndDown(hp_new_data_TC.gameObject);
        _ValueChange(_afterHP, info.card.noDualMaxBonusHP, false,
          (hp) =>
          {
              _afterHP = (int)hp;
          },
          null,
          SfxId.DATA_CHANGE
          );

        //ATK
        _ScaleUpAndDown(atk_new_data_TC.gameObject);
        _ValueChange(_afterATK, info.card.noDualMaxBonusAttack, false,
          (atk) =>
          {
              _afterATK = (int)atk;
          },
          null,
          SfxId.DATA_CHANGE
          );

        //RCV
        _ScaleUpAndDown(recover_new_data_TC.gameObject);
        _ValueChange(_afterRCV, info.card.noDualMaxBonusRecover, false,
          (rcv) =>
          {
              _afterRCV = (int)rcv;
          },
          () =>
          {
          },
          SfxId.DATA_CHANGE
          );

        // Waits the 0.4 s tween time so onComplete fires after the stat tweens end.
        yield return new WaitForSeconds(0.4f);

        onComplete();
    }

    /// <summary>
    /// Scales up to 1.8 by 1.5, then back to 1, about 0.27 s each way.
    /// </summary>
    private void _ScaleUpAndDown(GameObject go)
    {
        iTween.ScaleTo(go, iTween.Hash("x", 1.8f, "y", 1.5f, "time", 0.26666668f, "oncomplete", (System.Action<object>)(newVal =>
        {
            iTween.ScaleTo(go, iTween.Hash("x", 1f, "y", 1f, "time", 0.26666668f));

        })));
    }

    Action _onComplete;
    public GameObject expBar_Prefab;
    public GameObject cardLvUpPrefab;
    private ProgressBar _expBar;

    Card _thisCard;
    Card _resultCard;
    GridViewDataCardIcon gvdci;

    /// <summary>
    /// Stores onComplete in _onComplete so Skip knows an animation is running; it is cleared once
    /// Run finishes.
    /// </summary>
    public void Run(Action onComplete)
    {
        _onComplete = onComplete;

        // If the remaining gain exceeds the room left in this level, only that room is
        // used, e.g. 40/100 with 150 to go moves 60.
        var thisLevelGain = _gainTotalExp > _thisCard.currentLevelMaxExp - _thisCard.currentLevelExp ? _thisCard.currentLevelMaxExp - _thisCard.currentLevelExp : _gainTotalExp;

        // Captures the gain shown so far, so each level's tween adds to it rather than restarting
        // from zero.
        var thisGainExp = _gainExp;

        if (thisLevelGain > 0)
        {
            _ValueChange(_thisCard.currentLevelExp, _thisCard.currentLevelExp + thisLevelGain, true,
            (levelExp) =>
            {
                // e.g. 60 already shown, level exp starting at 0 and now at 25 shows 85.
                _gainExp = thisGainExp + ((int)levelExp - _thisCard.currentLevelExp);
                _expBar.ChangeTo(CountPercentage((int)levelExp), false, 0.4f);

                percentage_TC.Text = CountPercentage((int)levelExp) + "%";
            },
            () =>
            {
                // Once the tween ends, this level's share is taken from the remaining gain and
                // added to the working card.
                _gainTotalExp = _gainTotalExp - thisLevelGain;

                _thisCard.exp = _thisCard.exp + thisLevelGain;

                // A level-up triggers ResetInformation, which hands control back to Run for the
                // next level.
                if (_afterLV < _thisCard.level)
                {
                    var info = new UpgradeCardInformation(_thisCard);
                    StartCoroutine(ResetInformation(info, () =>
                    {
                        Run(onComplete);
                    }));
                }
                else
                {

                    // No further level-up: final stats come from the inventory card and the icon's
                    // bottom text is restored.
                    _afterHP = _resultCard.noDualMaxBonusHP;
                    _afterATK = _resultCard.noDualMaxBonusAttack;
                    _afterRCV = _resultCard.noDualMaxBonusRecover;

                    gvdci.addOn.BotText_TC.SetActive(true);
                    gvdci.addOn.textBackground_Sprite.gameObject.SetActive(true);

                    _onComplete = null;
                    onComplete();
                }

            },
            SfxId.DATA_CHANGE
            );
        }
        else
        {
            _afterHP = _resultCard.noDualMaxBonusHP;
            _afterATK = _resultCard.noDualMaxBonusAttack;
            _afterRCV = _resultCard.noDualMaxBonusRecover;

            gvdci.addOn.BotText_TC.SetActive(true);
            gvdci.addOn.textBackground_Sprite.gameObject.SetActive(true);
            _onComplete = null;
            onComplete();
        }
    }

    /// <summary>
    /// No clamp here; e.g. 37 of 120 gives 30.
    /// </summary>
    public int CountPercentage(int current)
    {
        return Mathf.FloorToInt((float)current / (float)_thisCard.currentLevelMaxExp * 100f);
    }

    private float _lastAudioPlayedValue;
    /// <summary>
    /// Tweens a value over 0.4 s on this object; onUpdate gets each step and onComplete runs at the
    /// end.
    /// </summary>
    private void _ValueChange(float fromVal, float toVal, bool playAudio, Action<float> onUpdate, Action onComplete = null, SfxId audioId = SfxId.DATA_CHANGE)
    {
        // Reset to -1 so the first update of each tween plays a sound.
        _lastAudioPlayedValue = -1;

        iTween.ValueTo(gameObject, iTween.Hash(
          "from", fromVal,
          "to", toVal,
          "time", 0.4f,
          "onupdate", (System.Action<object>)(newVal =>
          {
              if (onUpdate != null)
              {
                  onUpdate((float)newVal);
              }

              if (playAudio)
              {
                  // The range is always measured from 0 to toVal, not from fromVal.
                  _PlayDataChangeAudio(0, toVal, (float)newVal, audioId);
              }
          }),
          "oncomplete", (System.Action<object>)(newVal =>
          {
              if (onComplete != null)
              {
                  onComplete();
              }
          })
        ));
    }

    /// <summary>
    /// e.g. 0 to 700 gives steps of 100: a sound on the first update, then again each time the
    /// value moves at least 100 past the last sound. Equal from and to play nothing.
    /// </summary>
    private void _PlayDataChangeAudio(float fromValue, float toValue, float currentValue, SfxId audioId = SfxId.DATA_CHANGE)
    {
        if (fromValue == toValue)
        {
            return;
        }

        currentValue = Mathf.Abs(currentValue);
        fromValue = Mathf.Abs(fromValue);
        toValue = Mathf.Abs(toValue);
        var delta = (toValue - fromValue) / _audioPlayCount;

        if (_lastAudioPlayedValue < fromValue)
        {
            _lastAudioPlayedValue = currentValue;
            _PlayDataChangeAduio(audioId);
        }

        if (_lastAudioPlayedValue + delta <= currentValue)
        {
            _lastAudioPlayedValue = currentValue;
            _PlayDataChangeAduio(audioId);
        }
    }

    private void _PlayDataChangeAduio(SfxId audioId = SfxId.DATA_CHANGE)
    {
        AudioController.sfx.Play(audioId);
    }

    /// <summary>
    /// Halts tweens and coroutines, resets the time scale and shows the upgrade target's final
    /// state read from the inventory; no callback runs.
    /// </summary>
    public void Stop()
    {
        iTween.Stop(gameObject);
        StopAllCoroutines();
        Time.timeScale = 1;

        var info = new UpgradeCardInformation(Game.runtimeData.user.inventory.GetCard(Game.runtimeData.monsterUpgradeTarget.cardId));

        // Unlike ResetInformation, this percentage is not clamped.
        var percent = Mathf.FloorToInt((float)info.card.currentLevelExp / (float)info.card.currentLevelMaxExp * 100f);

        _expBar.ChangeTo(percent, false, 0.4f);
        percentage_TC.Text = percent + "%";

        _maxExp = info.maxExp;

        _afterLV = info.level;
        _gainExp = _gainExp;

        _afterHP = info.hp;
        _afterATK = info.atk;
        _afterRCV = info.rcv;
    }

    /// <summary>
    /// Only acts while Run is in progress; it jumps to the final state, then calls and clears the
    /// stored callback.
    /// </summary>
    public void Skip()
    {
        if (_onComplete != null)
        {
            iTween.Stop(gameObject);
            StopAllCoroutines();
            Time.timeScale = 1;

            // Writes the backing field without its setter; the _gainExp reassignment in
            // ResetInformation then shows the full gain.
            gainExp = _thisGainTotalExp;

            var info = new UpgradeCardInformation(Game.runtimeData.user.inventory.GetCard(Game.runtimeData.monsterUpgradeTarget.cardId));

            StartCoroutine(ResetInformation(info, () =>
            {
                gvdci.addOn.BotText_TC.SetActive(true);
                gvdci.addOn.textBackground_Sprite.gameObject.SetActive(true);
                
                _onComplete();
                _onComplete = null;
            }));
        }
    }
}
