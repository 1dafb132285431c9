using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Top bar of the guild war map: stamina crystals, per-side floor scores, a flip-digit battle
/// countdown, a bonus countdown and a penalty badge.
/// </summary>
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

	private Vector3[] showingTime_OP;

	private Vector3[] pendingTime_OP;

	public Button nerfIcon;

	public TextContent nerfText;

	private bool recharged;

	private bool isFirstCountDown = true;

	public void Setup(int redFloors = 0, int blueFloors = 0, int greenFloors = 0)
	{
		_curStamina = Game.runtimeData.user.currentMultiplayStamina;
		_maxStamina = Game.runtimeData.user.maxMultiplayStamina;
		crystals = new List<EnergyCrystal>(_maxStamina);
		for (int i = 0; i < _maxStamina; i++)
		{
			// Crystals are laid out 15 units apart along x, one per point of max stamina.
			EnergyCrystal energyCrystal = ResourcesManager.PrefabLoader.Load<EnergyCrystal>(ResourcesManager.PrefabLoader.ID.EnergyCrystal_Prefab, crystalRoot_T);
			energyCrystal.Setup(true);
			energyCrystal.transform.localPosition += new Vector3(15 * i, 0f, 0f);
			crystals.Add(energyCrystal);
		}
		for (int j = 0; j < crystals.Count; j++)
		{
			EnergyCrystal energyCrystal = crystals[j];
			// Only the first _curStamina crystals are shown; a stamina of zero hides them all.
			if (j <= _curStamina - 1)
			{
				energyCrystal.gameObject.SetActive(true);
			}
			else
			{
				energyCrystal.gameObject.SetActive(false);
			}
		}
		// Without red crystals the yellow part takes its place, moved and scaled up.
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
		// Four slots for the two minute digits and two second digits; the sprite arrays are
		// expected to hold at most four entries each.
		showingTime_OP = new Vector3[4];
		pendingTime_OP = new Vector3[4];
		for (int k = 0; k < showingTime_TS.Length; k++)
		{
			// The starting positions are stored so each flip can return the sprites to them.
			showingTime_OP[k] = Vector3.zero + showingTime_TS[k].transform.localPosition;
			pendingTime_OP[k] = Vector3.zero + pendingTime_TS[k].transform.localPosition;
		}
		// Pending sprites stay hidden until the timer starts.
		for (int num = pendingTime_TS.Length - 1; num >= 0; num--)
		{
			pendingTime_TS[num].gameObject.SetActive(false);
		}
		// The badge shows only while a penalty is active with a percentage above zero.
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
		// The countdown starts one second after setup.
		Invoke("SetTimer", 1f);
	}

	public void SetTimer()
	{
		DateTime uTCDateTime = Common.UtcNow;
		// Past the war end time the timer is never started, so the pending sprites stay hidden.
		TimeSpan timeSpan = Common.timeDifference(Watchdog.GetDateTime(Game.runtimeData.user.guild.warfareEndTime), uTCDateTime);
		if (timeSpan.TotalSeconds < 0.0)
		{
			return;
		}
		// Cancelling first keeps repeated calls from stacking a second one-second repeat.
		CancelInvoke("_AutoRechargeTimer");
		InvokeRepeating("_AutoRechargeTimer", 0f, 1f);
		for (int num = pendingTime_TS.Length - 1; num >= 0; num--)
		{
			pendingTime_TS[num].gameObject.SetActive(true);
		}
	}

	private void _AutoRechargeTimer()
	{
		DateTime uTCDateTime = Common.UtcNow;
		TimeSpan timeSpan = Common.timeDifference(Watchdog.GetDateTime(Game.runtimeData.user.guild.warfareEndTime), uTCDateTime);
		// Once the war has ended the map is reloaded through a new warfare login; on failure the
		// guild main view is shown instead.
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

	private void SetTimeUpdate_BonusTime(int in_time)
	{
		if (in_time > 0)
		{
			bonusEnable_TS.SetActive(true);
			bonusDisable_TS.SetActive(false);
			bonusTime_TM.gameObject.SetActive(true);
			int[] array = new int[4]
			{
				Mathf.Min(60, in_time / 60) / 10,
				Mathf.Min(60, in_time / 60) % 10,
				Mathf.Min(60, in_time % 60) / 10,
				Mathf.Min(60, in_time % 60) % 10
			};
			// The spaces leave room between the minute and second digit pairs.
			bonusTime_TM.text = array[0].ToString() + array[1].ToString() + "      " + array[2].ToString() + array[3].ToString();
			bonusTime_TM.Commit();
		}
		else
		{
			bonusEnable_TS.SetActive(false);
			bonusDisable_TS.SetActive(true);
			bonusTime_TM.gameObject.SetActive(false);
		}
	}

	private void SetTimeUpdate(int in_time)
	{
		// A negative remaining time shows all zeros and skips the flip animation.
		if (in_time <= -1)
		{
			showingTime_TS[0].SetSprite("0");
			showingTime_TS[1].SetSprite("0");
			showingTime_TS[2].SetSprite("0");
			showingTime_TS[3].SetSprite("0");
			return;
		}
		// The count is shown one second ahead, so the showing digits hold in_time + 1 and the
		// pending digits hold in_time, the value the flip lands on.
		in_time++;
		int[] array = new int[4]
		{
			Mathf.Min(60, in_time / 60) / 10,
			Mathf.Min(60, in_time / 60) % 10,
			Mathf.Min(60, in_time % 60) / 10,
			Mathf.Min(60, in_time % 60) % 10
		};
		if (!isFirstCountDown)
		{
			showingTime_TS[0].SetSprite(array[0].ToString());
			showingTime_TS[1].SetSprite(array[1].ToString());
			showingTime_TS[2].SetSprite(array[2].ToString());
			showingTime_TS[3].SetSprite(array[3].ToString());
		}
		else
		{
			// On the first tick the showing digits are zeroed, so every nonzero pending digit
			// differs and flips in from zero.
			array = new int[4] { 0, 0, 0, 0 };
			showingTime_TS[0].SetSprite("0");
			showingTime_TS[1].SetSprite("0");
			showingTime_TS[2].SetSprite("0");
			showingTime_TS[3].SetSprite("0");
		}
		int num = in_time - 1;
		int[] array2 = new int[4]
		{
			Mathf.Min(60, num / 60) / 10,
			Mathf.Min(60, num / 60) % 10,
			Mathf.Min(60, num % 60) / 10,
			Mathf.Min(60, num % 60) % 10
		};
		if (num <= 0)
		{
			pendingTime_TS[0].SetSprite("0");
			pendingTime_TS[1].SetSprite("0");
			pendingTime_TS[2].SetSprite("0");
			pendingTime_TS[3].SetSprite("0");
		}
		else
		{
			pendingTime_TS[0].SetSprite(array2[0].ToString());
			pendingTime_TS[1].SetSprite(array2[1].ToString());
			pendingTime_TS[2].SetSprite(array2[2].ToString());
			pendingTime_TS[3].SetSprite(array2[3].ToString());
		}
		// Positions are reset before each tween so a flip always starts from the layout captured
		// in Setup, even if the previous tween has not finished.
		for (int num2 = array2.Length - 1; num2 >= 0; num2--)
		{
			pendingTime_TS[num2].transform.localPosition = pendingTime_OP[num2];
			showingTime_TS[num2].transform.localPosition = showingTime_OP[num2];
		}
		for (int num3 = array2.Length - 1; num3 >= 0; num3--)
		{
			if (array2[num3] != array[num3])
			{
				// Each changed digit slides its pending sprite into the showing slot while the
				// showing sprite moves the same distance past it; digits further left start 0.12s
				// later per place, so the rightmost digit flips first.
				iTween.MoveTo(pendingTime_TS[num3].gameObject, iTween.Hash("position", showingTime_OP[num3], "islocal", true, "time", 0.25f, "delay", 0.12f * (float)(array2.Length - num3 - 1)));
				iTween.MoveTo(showingTime_TS[num3].gameObject, iTween.Hash("position", showingTime_OP[num3] - (pendingTime_OP[num3] - showingTime_OP[num3]), "islocal", true, "time", 0.25f, "delay", 0.12f * (float)(array2.Length - num3 - 1)));
			}
		}
		isFirstCountDown = false;
	}

	/// <summary>
	/// Rebuilds the crystal row from the current and max stamina the same way Setup does, adding
	/// new crystals under crystalRoot_T.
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
	/// Stops the penalty text color animation and returns 0.25 as the exit time.
	/// </summary>
	public float OnExit()
	{
		PresetAnimation.TextColorChange.Stop(nerfText);
		float num = 0f;
		num += 0.25f;
		return num;
	}
}
