/*
 * Runs the tournament top bar: Setup points the two title buttons at the bracket and reward views
 * or blocks them, builds a row of small stamina crystals, sets up the large crystal and countdown,
 * and at its end starts the timer. The timer calls _AutoRechargeTimer once a second; it feeds the
 * clamped recovery time into SetTimeUpdate. SetTimeUpdate redraws the countdown, fades the red
 * crystal in once when the time reaches zero, and animates the crystals and stamina number when
 * stamina changes. crystals, _curStamina and recharged are shared by these steps, so Setup must
 * run before any tick. OnEnter and OnExit slide the bar's parts in and out with iTween.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
using GameJSON;
using TOS;

public class BuDoBattle_Top_Bar : MonoBehaviour
{
	//Button
	public Button titleBar_leftbtn;
	public tk2dSprite titleBar_leftbtn_sprite;
	public TextContent titleBar_leftbtn_TC;

	public Button titleBar_rightbtn;
	public tk2dSprite titleBar_rightbtn_sprite;
	public TextContent titleBar_rightbtn_TC;

	//Background
	public tk2dSprite countdownbg_sprite;

	//Mid Info
	public GameObject[] MidInfo;
	public Transform MidContainer;
	

	public Transform LeftCorner;
	public Transform RightCorner;
    float MIDLENGTH = 290f; //Width of MidInfo panels

    int showingIndex = 0;
    

	//timer
	public tk2dTextMesh hour_TM;
	public tk2dTextMesh min_TM;
	public tk2dTextMesh splitter_TM;

	//Stamina Recover
	public tk2dTextMesh currentStamina_TM;
	public tk2dTextMesh maxStamina_TM;
	public Transform crystalRoot_T;

	/// <summary>
	/// Stamina count last drawn; SetTimeUpdate compares the live value against it to decide whether
	/// the crystals and number need redrawing.
	/// </summary>
	int _curStamina;
	int _maxStamina;
	List<EnergyCrystal> crystals;
	public EnergyCrystal bigCrystal_Grey;
	public EnergyCrystal bigCrystal_Red;
	public ParticleSystem bigCrystal_PS;
	public ParticleSystem bigCrystal_PS2;
	public GameObject redCrystalPart;
	public GameObject yellowCrystalPart;

	private PopUpDialog waitingDialog;

	bool recharged = false;

    public void Setup()
    {
        titleBar_leftbtn.enable = true;
        titleBar_rightbtn.enable = true;

        //left button
        titleBar_leftbtn_TC.Text = Locale.t("LABEL_1555");
		// A blocked button keeps its localized label but gets the blocked sprite and never gets a
		// tap handler here.
		if (BudoBattleManager.GetInstance().isBattleEnable)
		{
			titleBar_leftbtn.onTap = () =>
			{
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
				ViewController.SwitchView(ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET);
			};
		}
		else
		{
			titleBar_leftbtn.enable = false;
			titleBar_leftbtn_sprite.SetSprite("leftClickButtonBlock");
		}

		//right button
		titleBar_rightbtn_TC.Text = Locale.t("LABEL_1556");
		if (BudoBattleManager.GetInstance().isRewardEnable)
		{
			titleBar_rightbtn.onTap = () =>
			{
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
				ViewController.SwitchView(ViewIndex.BUDO_BATTLE_REWARD_LIST);
			};
		}
		else
		{
			titleBar_rightbtn.enable = false;
			titleBar_rightbtn_sprite.SetSprite("leftClickButtonBlock");
		}

		//Crystal
		_curStamina = Game.runtimeData.user.currentMultiplayStamina;
		_SetText_CurrentStamina(_curStamina);
		_maxStamina = Game.runtimeData.user.maxMultiplayStamina;
		_SetText_MaxStamina(_maxStamina);

		int TempMaxTank = _maxStamina;
		
		// One small crystal per point of max stamina, each shifted 15 units further on x from the
		// prefab's own position; with max 5 the offsets are 0, 15, 30, 45 and 60.
		crystals = new List<EnergyCrystal>(_maxStamina);
		for (int i = 0; i < TempMaxTank; ++i)
		{
			EnergyCrystal go = ResourcesManager.PrefabLoader.Load<EnergyCrystal>(ResourcesManager.PrefabLoader.ID.EnergyCrystal_Prefab, crystalRoot_T);
			go.Setup(true);
			go.transform.localPosition += new Vector3(15 * i, 0, 0);
			crystals.Add(go);
		}

		// Crystal i shows only when i < current stamina: with 3 of 5, indices 0 to 2 show and 3 to
		// 4 hide. Stamina above max simply shows every crystal.
		for (int i = 0; i < crystals.Count; ++i)
		{
			EnergyCrystal crystal = crystals[i];
			if (i <= _curStamina - 1)
			{
				crystal.gameObject.SetActive(true);
			}
			else
			{
				crystal.gameObject.SetActive(false);
			}
		}
		bigCrystal_Grey.SetGrayBigCrystal();
		bigCrystal_Red.SetRedBigCrystal();

		// Time still left on recovery draws the large crystal grey; no time left draws it red and
		// animated.
		if (GuildWarController.GetInstance().GetUserProfile().recoveryTimeLeft > 0)
		{
			SetCrystalColor(true);
		}
		else
		{
			SetCrystalColor(false);
		}

		// With no time left the countdown is zeroed now and recharged is set, so the first tick at
		// zero does not replay the fade-in.
		if (GuildWarController.GetInstance().GetUserProfile().recoveryTimeLeft <= 0)
		{
			recharged = true;
			hour_TM.text = string.Format("{0:00}", 0);
			hour_TM.Commit();
			min_TM.text = string.Format("{0:00}", 0);
			min_TM.Commit();
		}
		SetTimer();

		showingIndex = 0;
        ShowIndexItem(showingIndex);

		redCrystalPart.SetActive(false); 
		yellowCrystalPart.transform.localPosition = new Vector3(8f, 29f, 0f);
		yellowCrystalPart.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);

        countdownbg_sprite.SetSprite("countdown_bg_s");
	}

	public void SetTimer()
	{
		// Cancelling first keeps repeated Setup or SetTimer calls from stacking several one-second
		// loops; the first tick runs at once, with no delay.
		CancelInvoke("_AutoRechargeTimer");
		InvokeRepeating("_AutoRechargeTimer", 0f, 1f);
	}

	private void _AutoRechargeTimer()
	{
		// Negative recovery time is clamped to 0 so it takes the zero branch in SetTimeUpdate.
		SetTimeUpdate(Mathf.Max(0, GuildWarController.GetInstance().GetUserProfile().recoveryTimeLeft));
	}

	/// <summary>
	/// Grey hides the red crystal (off sprite fully transparent, on sprite inactive) and stops its
	/// animation and particles; red makes the off sprite opaque, shows the on sprite transparent,
	/// and starts animation and particles.
	/// </summary>
	private void SetCrystalColor(bool isGrey)
	{
		if (isGrey)
		{
			bigCrystal_Red.crystal_off.color = new Color(1f, 1f, 1f, 0f);
			bigCrystal_Red.crystal_on.gameObject.SetActive(false);
			bigCrystal_Red.StopAnim();

			bigCrystal_PS.Stop();
		}
		else
		{
			bigCrystal_Red.crystal_off.color = new Color(1f, 1f, 1f, 1f);
			bigCrystal_Red.crystal_on.color = new Color(1f, 1f, 1f, 0f);
			bigCrystal_Red.crystal_on.gameObject.SetActive(true);
			bigCrystal_Red.StartAnim();

			bigCrystal_PS.Play();
		}
	}

    void SetTimeUpdate(int in_time)
	{
		// When CanUseRedCrystal is false the countdown and crystal fade are left as they are, but
		// the stamina check below still runs.
		if (GuildWarController.GetInstance().CanUseRedCrystal)
		{
			if (in_time == 0)
			{
				// Reaching zero plays the fade-in and particles once. recharged then blocks
				// repeats on later ticks at zero. A tick with time left sets it back to false.
				if (!recharged)
				{
					bigCrystal_PS2.Play();
					// Fades the red crystal's off sprite from alpha 0 to 1 over one second; on
					// completion SetCrystalColor(false) switches on its animation and particles.
					iTween.ValueTo(bigCrystal_Red.gameObject, iTween.Hash("from", (float)0, "to", (float)1, "time", 1f, "onupdate", (System.Action<object>)((newVal) =>
					{
						bigCrystal_Red.crystal_off.color = new Color(1f, 1f, 1f, (float)newVal);

					}), "oncomplete", (System.Action<object>)((newVal) =>
					{
						SetCrystalColor(false);
					})));

					hour_TM.text = string.Format("{0:00}", Mathf.Min(60, in_time / 60));
					hour_TM.Commit();
					min_TM.text = string.Format("{0:00}", Mathf.Min(60, in_time % 60));
					min_TM.Commit();

					recharged = true;
				}
			}
			else
			{
				recharged = false;
				// The first field shows in_time / 60 and the second in_time % 60, each capped at
				// 60 and padded to two digits: 125 gives 02 and 05, and 4000 gives 60 and 40.
				hour_TM.text = string.Format("{0:00}", Mathf.Min(60, in_time / 60));
				hour_TM.Commit();
				min_TM.text = string.Format("{0:00}", Mathf.Min(60, in_time % 60));
				min_TM.Commit();
			}
		}

		// Crystals with index below the new stamina show, others hide. Only the newly gained ones
		// play their gain animation: going from 2 to 4 plays it on indices 2 and 3.
		if (Game.runtimeData.user.currentMultiplayStamina != _curStamina)
		{
			for (int i = 0; i < crystals.Count; ++i)
			{
				EnergyCrystal crystal = crystals[i];
				if (i <= Game.runtimeData.user.currentMultiplayStamina - 1)
				{
					crystal.gameObject.SetActive(true);

					if (i + 1 > _curStamina)
					{
						crystal.PlayAnim();
					}
					crystal.StartAnim();
				}
				else
				{
					crystal.gameObject.SetActive(false);
				}
			}
			// The number tweens from the old count to the new over 0.4 s; each float is truncated
			// on display, so the text steps through whole numbers.
			iTween.ValueTo(currentStamina_TM.gameObject, iTween.Hash("from", _curStamina, "to", Game.runtimeData.user.currentMultiplayStamina, "time", 0.4f,
					"onupdate", (System.Action<object>)((newVal) =>
					{
						_SetText_CurrentStamina((float)newVal);
					})));

			// Updated only after the loop and tween, since both read the old count as their start.
			_curStamina = Game.runtimeData.user.currentMultiplayStamina;
		}
	}

    void ShowIndexItem(int index)
    {
        // Each step of the index shifts the container left by one panel width, so 1 puts it at x =
        // -290; panels other than the one at the index are deactivated.
        MidContainer.localPosition = new Vector3((-MIDLENGTH) * showingIndex, MidContainer.localPosition.y, MidContainer.localPosition.z);

        for (int j = 0; j < MidInfo.Length; j++)
        {
            if (showingIndex != j)
            {
                MidInfo[j].SetActive(false);
            }
        }
    }

	void _SetText_CurrentStamina(float stamina)
	{
		// The cast truncates, so 3.9 mid-tween shows as 3.
		currentStamina_TM.text = ((int)stamina).ToString();
		currentStamina_TM.Commit();
	}

	void _SetText_MaxStamina(float stamina)
	{
		maxStamina_TM.text = ((int)stamina).ToString();
		maxStamina_TM.Commit();
	}

	public void OnEnter()
	{
		// Buttons start off to the sides at ±210 and slide to x 0 after 0.25 s, ending at 0.5 s;
		// the mid container drops from y 260 to -53 and ends at 1.0 s.
		float partDelay = 0.25f;
		titleBar_leftbtn.transform.localPosition = new Vector3(-210, titleBar_leftbtn.transform.localPosition.y, titleBar_leftbtn.transform.localPosition.z);
		iTween.MoveTo(titleBar_leftbtn.gameObject, iTween.Hash("delay", partDelay, "x", 0, "islocal", true, "time", 0.25f));

		titleBar_rightbtn.transform.localPosition = new Vector3(210, titleBar_rightbtn.transform.localPosition.y, titleBar_rightbtn.transform.localPosition.z);
		iTween.MoveTo(titleBar_rightbtn.gameObject, iTween.Hash("delay", partDelay, "x", 0, "islocal", true, "time", 0.25f));

		MidContainer.localPosition = new Vector3(MidContainer.localPosition.x, 260, MidContainer.localPosition.z);
		iTween.MoveTo(MidContainer.gameObject, iTween.Hash("delay", partDelay, "y", -53, "islocal", true, "time", 0.75f));

		// Corners wait 1.0 s in total (0.25 + 0.25 + 0.5), so they move only once the buttons and
		// mid container have settled.
		partDelay += 0.25f;
		partDelay += 0.5f;

	   LeftCorner.localPosition = new Vector3(-92, LeftCorner.localPosition.y, LeftCorner.localPosition.z);
		iTween.MoveTo(LeftCorner.gameObject, iTween.Hash("delay", partDelay, "x", 130, "islocal", true, "time", 0.5f));

		RightCorner.localPosition = new Vector3(92, RightCorner.localPosition.y, RightCorner.localPosition.z);
		iTween.MoveTo(RightCorner.gameObject, iTween.Hash("delay", partDelay, "x", -130, "islocal", true, "time", 0.5f));
	}

	public float OnExit()
	{
		float totalDelay = 0;

		// Each running tween is stopped first so an unfinished entry slide cannot fight the exit
		// slide.
		iTween.Stop(LeftCorner.gameObject);
		iTween.MoveTo(LeftCorner.gameObject, iTween.Hash("delay", totalDelay, "x", -92, "islocal", true, "time", 0.75f));

		iTween.Stop(RightCorner.gameObject);
		iTween.MoveTo(RightCorner.gameObject, iTween.Hash("delay", totalDelay, "x", 92, "islocal", true, "time", 0.75f));

		totalDelay += 0.25f;

		iTween.Stop(MidContainer.gameObject);
		iTween.MoveTo(MidContainer.gameObject, iTween.Hash("delay", totalDelay, "y", 150, "islocal", true, "time", 0.5f));

		iTween.Stop(titleBar_leftbtn.gameObject);
		iTween.MoveTo(titleBar_leftbtn.gameObject, iTween.Hash("delay", totalDelay, "x", -210, "islocal", true, "time", 0.25f));

		iTween.Stop(titleBar_rightbtn.gameObject);
        iTween.MoveTo(titleBar_rightbtn.gameObject, iTween.Hash("delay", totalDelay, "x", 210, "islocal", true, "time", 0.25f));

		totalDelay += 0.25f;

		// Returns 0.5 s, the moment the title buttons finish leaving (0.25 delay plus 0.25
		// duration).
		return totalDelay;
	}
}
