/*
 * Drives the card refine panel. Setup stores the card and two callbacks. UpdatePanel re-reads the
 * card from the user's inventory, binds the button tap and restarts the arrow tween before drawing
 * the soul values. UpdateInformation animates from one SoulInformation to another: it waits 0.5 s,
 * steps the shown values over 1 s with periodic sounds, and ends by calling UpdatePanel.
 * _SetSoulInformation chooses among the refine, charge and blocked button states, and the static
 * refineBlock flag is true while such an animation runs.
 */
using UnityEngine;
using System;

public class Overlay_CardOptions_Refine : iMonoBehaviour
{
	public class SoulInformation
	{
		public int soulGoingToCharge = 0;
		public int soul = 0;
		public int soulCapacity = 0;
		/// <summary>
		/// True when soul equals capacity, which includes the case where both are zero.
		/// </summary>
		public bool canRefine
        {
            get
		    {
                return soul == soulCapacity;
            }
        }
	}
    public Button               refineButton;
    public ParticleSystem       refineButtonClick_PS;
    public Transform            refineProgressContainer_T;
    public GameObject           refineProgress_Prefab;
    public GameObject           refineButtonArrow_GO;
    public tk2dTextMesh         refineprogressText_TM;
    public TextContent          refineButtonTitle_TC;
    private ProgressBar         _refineProgress;

	public tk2dSprite[] refineLevelIcon;
    
    private Card                _card;
    private Action<SoulInformation>        _onChargeSoul;
    private Action              _onRefine;
    public ParticleSystemSet    soulCoreNone_PSS;
    public ParticleSystemSet    soulCoreCharge_PSS;
    public ParticleSystemSet    soulCoreRefine_PSS;
	
	private float _lastAudioPlayedValue = 0f;
	private int _audioPlayCount = 9;

    public ProgressBar refineProgress
    {
        get
        {
            // The progress bar is instantiated from the prefab on first access and reused after
            // that.
            if (_refineProgress == null)
            {
                _refineProgress = ((GameObject)Instantiate(refineProgress_Prefab)).GetComponent<ProgressBar>();
                _refineProgress.Setup(refineProgressContainer_T, new Rect(24f, 10f, 342f, 22f), new Vector2(390f, 42f));
            }
            return _refineProgress;
        }
    }
    
    public void Setup(Card card, Action<SoulInformation> onChargeSoul, Action onRefine)
    {
		if (card != null)
		{
            refineButtonClick_PS.Clear();

            soulCoreNone_PSS.Init();
            soulCoreCharge_PSS.Init();
            soulCoreRefine_PSS.Init();

            _card = card;
            _onChargeSoul = onChargeSoul;
            _onRefine = onRefine;
            UpdatePanel();
        }
    }

    public void UpdatePanel()
	{
		// Requires Setup to have stored _card. The tap handler captures this inventory card and
		// the soul snapshot built here, and the charge callback receives that snapshot.
		Card card = Game.runtimeData.user.inventory.GetCard(this._card.cardId);
		SoulInformation soulInformation = new SoulInformation
		{
			soul = card.soul,
			soulCapacity = card.soulCapacity,
			soulGoingToCharge = card.soulGoingToCharge
		};

		RefineSystem.levelIconController(card, refineLevelIcon, true);     
    
		this.refineButton.onTap = delegate()
		{
			// Refine takes priority over charging. When neither is possible, only the block sound
			// plays and the click particles are cleared without replaying.
			if (card.canRefine)
			{
				this._onRefine();
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				this.refineButtonClick_PS.Clear();
				this.refineButtonClick_PS.Play();
			}
			else if (card.soulGoingToCharge > 0)
			{
				this._onChargeSoul(soulInformation);
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				this.refineButtonClick_PS.Clear();
				this.refineButtonClick_PS.Play();
			}
			else
			{
				AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
				this.refineButtonClick_PS.Clear();
			}
		};
		// Replaces any earlier looping arrow tween on each UpdatePanel call; the arrow swings 0 to 5
		// units left over 0.5 s, ping-pong.
		iTween.Stop(this.refineButtonArrow_GO);
		iTween.ValueTo(this.refineButtonArrow_GO, iTween.Hash(new object[]
		{
			"from",
			0f,
			"to",
			1f,
			"time",
			0.5f,
			"looptype",
			iTween.LoopType.pingPong,
			"onupdate",
			new Action<object>(delegate(object newVal)
			{
				float arrowOffset = (float)newVal * 5f;
				this.refineButtonArrow_GO.transform.localPosition = new Vector3(0f - arrowOffset, this.refineButtonArrow_GO.transform.localPosition.y, this.refineButtonArrow_GO.transform.localPosition.z);
			})
		}));
		//Place this at the end
		this._SetSoulInformation(soulInformation);
	}

	public void UpdateInformation(SoulInformation fromInfo, SoulInformation toInfo)
	{
		// When the from and to values are identical the method returns at once, so no animation,
		// no sound and no refineBlock change happen.
		bool result = fromInfo.soul == toInfo.soul && fromInfo.soulCapacity == toInfo.soulCapacity && fromInfo.soulGoingToCharge == toInfo.soulGoingToCharge;
		if (result)
		{
			return;
		}
		refineBlock = true;
        _lastAudioPlayedValue = 0f;
		// The first tween has an empty update, so it only waits 0.5 s before the visible 1 s
		// linear tween starts in its completion callback.
		Common.iTweenTo(this.gameObject, 0.5f, delegate(float i)
		{
        }, delegate()
		{
			Common.iTweenTo(base.gameObject, 1f, delegate(float offset)
			{
				// Each shown value is what Common.GetNormal returns for that field at the current
				// offset, rounded up with CeilToInt.
				int chargeShown = Mathf.CeilToInt(Common.GetNormal(fromInfo.soulGoingToCharge, toInfo.soulGoingToCharge, offset));
				this._SetSoulInformation(new SoulInformation
				{
					soulGoingToCharge = chargeShown,
					soul = Mathf.CeilToInt(Common.GetNormal(fromInfo.soul, toInfo.soul, offset)),
					soulCapacity = Mathf.CeilToInt(Common.GetNormal(fromInfo.soulCapacity, toInfo.soulCapacity, offset))
				});
                // Progress is passed as 0 to 1 rather than as soul values, so the spacing of the
                // sounds depends only on the tween offset; _lastAudioPlayedValue was reset to 0
                // above for this.
                _PlayDataChangeAudio(0, 1, offset, TOS.SfxId.DATA_CHANGE);
            }, delegate()
			{
				// UpdatePanel re-reads the inventory card so the final display and the tap binding
				// match the stored data, and only after that is refineBlock cleared.
				this.UpdatePanel();
				refineBlock = false;

            }, iTween.EaseType.linear);
		}, iTween.EaseType.easeOutExpo);
	}

    private void _SetSoulInformation(SoulInformation soulInformation)
    {
        refineprogressText_TM.text = soulInformation.soul + "/" + soulInformation.soulCapacity;
        refineprogressText_TM.Commit();

        // The bar takes a percentage: for example, 30 soul of 120 gives 25.
        refineProgress.ChangeTo((float)soulInformation.soul / (float)(soulInformation.soulCapacity) * 100.0f, false, 0.4f);

        refineButtonTitle_TC.removeSharedMaterial();
        if (soulInformation.canRefine)
        {
			refineButtonTitle_TC.Text = Locale.t("LABEL_424");
			refineButtonTitle_TC.SetSharedMaterial(PresetAnimation.blueYellowBeatText_M);
            soulCoreNone_PSS.SetActive(false);
            soulCoreCharge_PSS.SetActive(false);
            soulCoreRefine_PSS.SetActive(true);
            // Resume and Pause act on the arrow tween started in UpdatePanel, so the arrow moves
            // only while refining or charging is possible.
            iTween.Resume(refineButtonArrow_GO);
        }
        else if (soulInformation.soulGoingToCharge > 0)
        {
			refineButtonTitle_TC.Text = Locale.t("LABEL_423", "@soul", soulInformation.soulGoingToCharge);
			refineButtonTitle_TC.SetSharedMaterial(PresetAnimation.heartBeatText_M);
            soulCoreNone_PSS.SetActive(false);
            soulCoreCharge_PSS.SetActive(true);
            soulCoreRefine_PSS.SetActive(false);
            iTween.Resume(refineButtonArrow_GO);
        }
        else
        {
			refineButtonTitle_TC.Text = Locale.t("LABEL_434");
			refineButtonTitle_TC.SetSharedMaterial(PresetAnimation.redBeatText_M);
            soulCoreNone_PSS.SetActive(true);
            soulCoreCharge_PSS.SetActive(false);
            soulCoreRefine_PSS.SetActive(false);
            iTween.Pause(refineButtonArrow_GO);
        }
    }
	
	private void _PlayDataChangeAudio(float fromValue, float toValue, float currentValue, TOS.SfxId audioId = TOS.SfxId.DATA_CHANGE)
	{
		if(fromValue == toValue)
		{
			return;
		}
        currentValue = Mathf.Abs(currentValue);
        fromValue = Mathf.Abs(fromValue);
        toValue = Mathf.Abs(toValue);
        // With from 0, to 1 and _audioPlayCount 9, the step is about 0.111. A sound plays at the
        // first offset that reaches 0.111, and that offset becomes the new mark. The next sound
        // plays once the offset reaches the mark plus 0.111, giving at most nine sounds per
        // animation.
        float interval = (toValue - fromValue)/_audioPlayCount;
        // This branch fires only when the last mark lies below the start value; with the start of
        // 0 that UpdateInformation passes, it does not fire.
        if(_lastAudioPlayedValue < fromValue)
        {
            _lastAudioPlayedValue = currentValue;
            _PlayDataChangeAduio(audioId);
        }

        if(_lastAudioPlayedValue + interval <= currentValue)
        {
            _lastAudioPlayedValue = currentValue;
            _PlayDataChangeAduio(audioId);
        }
    }
	
	private void _PlayDataChangeAduio(TOS.SfxId audioId = TOS.SfxId.DATA_CHANGE)
	{
	    AudioController.sfx.Play(audioId);
	}
	
	public static bool refineBlock = false;
}
