/*
 * Drives a top bar on the guild warfare map that shows multiplayer stamina as a row of crystals,
 * the red, blue and green floor counts, a nerf badge and two countdowns. Setup must run first: it
 * builds the crystals, records the resting positions of the digit sprites and schedules SetTimer
 * one second later. SetTimer starts a once-per-second _AutoRechargeTimer that reads server end
 * times, feeds the battle countdown to SetTimeUpdate and the bonus countdown to
 * SetTimeUpdate_BonusTime. When the war end time passes, the tick switches views and logs back
 * into guild warfare.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildWarfare_Map_TopBar : MonoBehaviour
{
	public Transform crystalRoot_T;

	private int _curStamina;

	private int _maxStamina;

	private List<EnergyCrystal> crystals;

	public GameObject redCrystalPart;

	public GameObject yellowCrystalPart;

	public tk2dTextMesh redPoints_TM;

	public tk2dTextMesh bluePoints_TM;

	public tk2dTextMesh greenPoints_TM;

	public Button gamePlayInfo_Btn;

	public Button bonusInfo_Btn;

	public GameObject bonusEnable_TS;

	public GameObject bonusDisable_TS;

	public tk2dTextMesh bonusTime_TM;

	public tk2dSprite[] showingTime_TS;

	public tk2dSprite[] pendingTime_TS;

	/// <summary>
	/// Resting local positions of the digit sprites, captured in Setup; SetTimeUpdate snaps sprites
	/// back to these before each slide so tweens never accumulate drift.
	/// </summary>
	private Vector3[] showingTime_OP;

	private Vector3[] pendingTime_OP;

	public Button nerfIcon;

	public TextContent nerfText;

	private bool recharged;

	/// <summary>
	/// While true, the next SetTimeUpdate shows zeros, so every nonzero pending digit differs and
	/// slides in on the first tick.
	/// </summary>
	private bool isFirstCountDown = true;

	/// <summary>
	/// The floor counts are only displayed as text. Crystals are spaced 15 units apart on x and
	/// only the first _curStamina stay active, so max 5 with current 3 keeps indices 0 to 2 visible
	/// and hides 3 and 4.
	/// </summary>
	public void Setup(int redFloors = 0, int blueFloors = 0, int greenFloors = 0)
	{
		_curStamina = Game.runtimeData.user.currentMultiplayStamina;
		_maxStamina = Game.runtimeData.user.maxMultiplayStamina;
		crystals = new List<EnergyCrystal>(_maxStamina);
		for (int i = 0; i < _maxStamina; i++)
		{
			EnergyCrystal energyCrystal = ResourcesManager.PrefabLoader.Load<EnergyCrystal>(ResourcesManager.PrefabLoader.ID.EnergyCrystal_Prefab, crystalRoot_T);
			energyCrystal.Setup(true);
			energyCrystal.transform.localPosition += new Vector3(15 * i, 0f, 0f);
			crystals.Add(energyCrystal);
		}
		for (int j = 0; j < crystals.Count; j++)
		{
			EnergyCrystal energyCrystal = crystals[j];
			if (j <= _curStamina - 1)
			{
				energyCrystal.gameObject.SetActive(true);
			}
			else
			{
				energyCrystal.gameObject.SetActive(false);
			}
		}
		// Without the red crystal, the yellow part is moved and enlarged to take over the freed
		// space.
		if (!GuildWarController.GetInstance().CanUseRedCrystal)
		{
			redCrystalPart.SetActive(false);
			yellowCrystalPart.transform.localPosition = new Vector3(8f, 29f, 0f);
			yellowCrystalPart.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
		}
		redPoints_TM.text = redFloors + string.Empty;
		redPoints_TM.Commit();
		bluePoints_TM.text = blueFloors + string.Empty;
		bluePoints_TM.Commit();
		greenPoints_TM.text = greenFloors + string.Empty;
		greenPoints_TM.Commit();
		gamePlayInfo_Btn.onTap = delegate
		{
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetScrollText(Locale.t("DIALOG_1051"));
			dialogBuilder.AddButton(Locale.t("LABEL_OK"));
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			dialogBuilder.Show();
		};
		bonusInfo_Btn.onTap = delegate
		{
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetMessage(Locale.t("DIALOG_1053"));
			dialogBuilder.AddButton(Locale.t("LABEL_OK"));
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			dialogBuilder.Show();
		};
		// Sized for four digits (two minute, two second), so showingTime_TS must hold at most four
		// sprites and pendingTime_TS at least as many as showingTime_TS.
		showingTime_OP = new Vector3[4];
		pendingTime_OP = new Vector3[4];
		for (int k = 0; k < showingTime_TS.Length; k++)
		{
			showingTime_OP[k] = Vector3.zero + showingTime_TS[k].transform.localPosition;
			pendingTime_OP[k] = Vector3.zero + pendingTime_TS[k].transform.localPosition;
		}
		// Pending digits stay hidden until SetTimer confirms the war has not ended.
		for (int i = pendingTime_TS.Length - 1; i >= 0; i--)
		{
			pendingTime_TS[i].gameObject.SetActive(false);
		}
		// The badge appears only when a nerf is active with a positive percentage; the tap dialog
		// rereads the percentage at tap time.
		if (GuildWarfareManager.GetInstance().warfareDetail.isNerfNow && GuildWarfareManager.GetInstance().warfareDetail.nerfPercentage > 0)
		{
			nerfIcon.gameObject.SetActive(true);
			nerfText.gameObject.SetActive(true);
			nerfText.Text = GuildWarfareManager.GetInstance().warfareDetail.nerfPercentage.ToString() + "%";
			PresetAnimation.TextColorChange.Start(nerfText, Color.white, Color.red);
			nerfIcon.onTap = delegate
			{
				DialogBuilder dialogBuilder = new DialogBuilder();
				dialogBuilder.SetScrollText(Locale.t("DIALOG_1072", "@num", GuildWarfareManager.GetInstance().warfareDetail.nerfPercentage.ToString() + "%"));
				dialogBuilder.AddButton(Locale.t("LABEL_OK"));
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				dialogBuilder.Show();
			};
		}
		else
		{
			nerfIcon.gameObject.SetActive(false);
			nerfText.gameObject.SetActive(false);
		}
		isFirstCountDown = true;
		Invoke("SetTimer", 1f);
	}

	/// <summary>
	/// If the war end time has already passed this returns early, leaving the pending digits hidden
	/// and no timer running. Cancelling before InvokeRepeating keeps repeated calls from stacking
	/// several one-second ticks.
	/// </summary>
	public void SetTimer()
	{
		DateTime uTCDateTime = Common.UtcNow;
		TimeSpan timeSpan = Common.timeDifference(Watchdog.GetDateTime(Game.runtimeData.user.guild.warfareEndTime), uTCDateTime);
		if (timeSpan.TotalSeconds < 0.0)
		{
			return;
		}
		CancelInvoke("_AutoRechargeTimer");
		InvokeRepeating("_AutoRechargeTimer", 0f, 1f);
		for (int i = pendingTime_TS.Length - 1; i >= 0; i--)
		{
			pendingTime_TS[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The war end check runs before the countdowns so an expired war triggers the view switch and
	/// login instead of drawing another frame.
	/// </summary>
	private void _AutoRechargeTimer()
	{
		DateTime uTCDateTime = Common.UtcNow;
		TimeSpan timeSpan = Common.timeDifference(Watchdog.GetDateTime(Game.runtimeData.user.guild.warfareEndTime), uTCDateTime);
		if (timeSpan.TotalSeconds < 0.0)
		{
			ViewController.SwitchView(delegate
			{
				GuildWarfareManager.GetInstance().GetGuildWarfareLogin(delegate
				{
					Watchdog.Log("GuildWarfare Login Complete");
					ViewController.SwitchView(ViewIndex.GUILD_WARFARE_MAP);
				}, delegate
				{
					Watchdog.Log("GuildWarfare Login Fail!!!");
					ViewController.SwitchView(ViewIndex.GUILD_MAIN);
				});
			});
			return;
		}
		timeSpan = Common.timeDifference(Watchdog.GetDateTime(GuildWarfareManager.GetInstance().warfareUser.battleEndTime), uTCDateTime);
		SetTimeUpdate((int)timeSpan.TotalSeconds);
		int inTime = (int)Common.timeDifference(Watchdog.GetDateTime(GuildWarfareManager.GetInstance().warfareUser.bonusEndTime), uTCDateTime).TotalSeconds;
		SetTimeUpdate_BonusTime(inTime);
	}

	/// <summary>
	/// Minutes are capped at 60 and split into two digits, as are seconds; for 3725 seconds, 62
	/// minutes clamp to 60 and 5 seconds give 05, so the text reads 60, a spaced gap, then 05.
	/// </summary>
	private void SetTimeUpdate_BonusTime(int in_time)
	{
		if (in_time > 0)
		{
			bonusEnable_TS.SetActive(true);
			bonusDisable_TS.SetActive(false);
			bonusTime_TM.gameObject.SetActive(true);
			int[] digits = new int[4]
			{
				Mathf.Min(60, in_time / 60) / 10,
				Mathf.Min(60, in_time / 60) % 10,
				Mathf.Min(60, in_time % 60) / 10,
				Mathf.Min(60, in_time % 60) % 10
			};
			bonusTime_TM.text = digits[0].ToString() + digits[1].ToString() + "      " + digits[2].ToString() + digits[3].ToString();
			bonusTime_TM.Commit();
		}
		else
		{
			bonusEnable_TS.SetActive(false);
			bonusDisable_TS.SetActive(true);
			bonusTime_TM.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the time one second ahead on the showing sprites and the real remaining time on the
	/// pending sprites, then slides each changed digit. For 125 seconds, in_time becomes 126,
	/// showing 02:06 against pending 02:05; only the last digit differs, so only it animates.
	/// </summary>
	private void SetTimeUpdate(int in_time)
	{
		// A negative remaining time blanks the display and skips the animation and the
		// first-countdown reset.
		if (in_time <= -1)
		{
			showingTime_TS[0].SetSprite("0");
			showingTime_TS[1].SetSprite("0");
			showingTime_TS[2].SetSprite("0");
			showingTime_TS[3].SetSprite("0");
			return;
		}
		in_time++;
		int[] showingDigits = new int[4]
		{
			Mathf.Min(60, in_time / 60) / 10,
			Mathf.Min(60, in_time / 60) % 10,
			Mathf.Min(60, in_time % 60) / 10,
			Mathf.Min(60, in_time % 60) % 10
		};
		if (!isFirstCountDown)
		{
			showingTime_TS[0].SetSprite(showingDigits[0].ToString());
			showingTime_TS[1].SetSprite(showingDigits[1].ToString());
			showingTime_TS[2].SetSprite(showingDigits[2].ToString());
			showingTime_TS[3].SetSprite(showingDigits[3].ToString());
		}
		else
		{
			showingDigits = new int[4] { 0, 0, 0, 0 };
			showingTime_TS[0].SetSprite("0");
			showingTime_TS[1].SetSprite("0");
			showingTime_TS[2].SetSprite("0");
			showingTime_TS[3].SetSprite("0");
		}
		int pendingTime = in_time - 1;
		int[] pendingDigits = new int[4]
		{
			Mathf.Min(60, pendingTime / 60) / 10,
			Mathf.Min(60, pendingTime / 60) % 10,
			Mathf.Min(60, pendingTime % 60) / 10,
			Mathf.Min(60, pendingTime % 60) % 10
		};
		// A pending time of zero or below shows all zeros.
		if (pendingTime <= 0)
		{
			pendingTime_TS[0].SetSprite("0");
			pendingTime_TS[1].SetSprite("0");
			pendingTime_TS[2].SetSprite("0");
			pendingTime_TS[3].SetSprite("0");
		}
		else
		{
			pendingTime_TS[0].SetSprite(pendingDigits[0].ToString());
			pendingTime_TS[1].SetSprite(pendingDigits[1].ToString());
			pendingTime_TS[2].SetSprite(pendingDigits[2].ToString());
			pendingTime_TS[3].SetSprite(pendingDigits[3].ToString());
		}
		for (int i = pendingDigits.Length - 1; i >= 0; i--)
		{
			pendingTime_TS[i].transform.localPosition = pendingTime_OP[i];
			showingTime_TS[i].transform.localPosition = showingTime_OP[i];
		}
		// Digits are walked from the last one back, and the delay grows by 0.12 seconds per
		// position to the left, so a rollover from 10:00 to 09:59 ripples from the seconds toward
		// the minutes.
		for (int i = pendingDigits.Length - 1; i >= 0; i--)
		{
			if (pendingDigits[i] != showingDigits[i])
			{
				iTween.MoveTo(pendingTime_TS[i].gameObject, iTween.Hash("position", showingTime_OP[i], "islocal", true, "time", 0.25f, "delay", 0.12f * (float)(pendingDigits.Length - i - 1)));
				// The outgoing digit moves by the same offset in the opposite direction, so the
				// new digit slides into its place while the old one slides out past it.
				iTween.MoveTo(showingTime_TS[i].gameObject, iTween.Hash("position", showingTime_OP[i] - (pendingTime_OP[i] - showingTime_OP[i]), "islocal", true, "time", 0.25f, "delay", 0.12f * (float)(pendingDigits.Length - i - 1)));
			}
		}
		isFirstCountDown = false;
	}

	/// <summary>
	/// Rebuilds the crystal row from current user stamina, using the same spacing and visibility
	/// rule as Setup.
	/// </summary>
	private void SetCrystal()
	{
		_curStamina = Game.runtimeData.user.currentMultiplayStamina;
		_maxStamina = Game.runtimeData.user.maxMultiplayStamina;
		crystals = new List<EnergyCrystal>(_maxStamina);
		for (int i = 0; i < _maxStamina; i++)
		{
			EnergyCrystal energyCrystal = ResourcesManager.PrefabLoader.Load<EnergyCrystal>(ResourcesManager.PrefabLoader.ID.EnergyCrystal_Prefab, crystalRoot_T);
			energyCrystal.Setup(true);
			energyCrystal.transform.localPosition += new Vector3(15 * i, 0f, 0f);
			crystals.Add(energyCrystal);
		}
		for (int j = 0; j < crystals.Count; j++)
		{
			EnergyCrystal energyCrystal = crystals[j];
			if (j <= _curStamina - 1)
			{
				energyCrystal.gameObject.SetActive(true);
			}
			else
			{
				energyCrystal.gameObject.SetActive(false);
			}
		}
	}

	public void OnEnterDidFinish()
	{
		float num = 0.25f;
		num += 0.5f;
	}

	/// <summary>
	/// Stops the nerf text colour loop started in Setup and returns 0.25, the time the exit
	/// transition is given.
	/// </summary>
	public float OnExit()
	{
		PresetAnimation.TextColorChange.Stop(nerfText);
		float exitTime = 0f;
		exitTime += 0.25f;
		return exitTime;
	}
}
