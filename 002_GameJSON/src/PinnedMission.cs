/*
 * Drives a pinned mission-complete panel. SetPinnedMissionDetail resets its position and scale and
 * fills any assigned text fields from a mission progress payload, using ShowDisplayTitle to pick a
 * title by progress type. The two fade methods use iTween to tween the alpha of the phase 3 and
 * phase 2 badge sprites from full to zero, scaled by the shared static badgeFadeOutAmount.
 */
using System;
using System.Linq;
using UnityEngine;

public class PinnedMission : MonoBehaviour {
	/// <summary>
	/// Alpha multiplier out of 0xff for both fades: 0xff fades from 1 to 0, and 128 fades from
	/// about 0.5 to 0.
	/// </summary>
	public static int badgeFadeOutAmount = 0xff;

	public tk2dSprite missionTitle;
	public TextContent mission_Title_TC;
	public TextContent mission_Desc_TC;
	public TextContent mission_Time_Remain_TC;
	public TextContent mission_Progress_Current_TC;
	public TextContent mission_Progress_Target_TC;
	public tk2dSprite badge_complete_phase_1;
	public tk2dSprite badge_complete_phase_2;
	public tk2dSprite badge_complete_phase_3;
	public tk2dSprite badge_complete_phase_4;


	// Use this for initialization
	public void Start () {
		// Unity's overloaded == makes this != null false for a destroyed object; the placement
		// matches SetPinnedMissionDetail.
		if (this != null && gameObject != null) {
			gameObject.transform.localPosition = new Vector3 (-1500,-370,-500);
			gameObject.transform.localScale =  new Vector3 (0.9f,0.9f,1.0f);
		}
	}

	public void ShouldFadeOut() {
		if (badge_complete_phase_3 != null) {
			// Tweens a value from 1 to 0 over 2 seconds; each update rewrites only the alpha and
			// keeps the sprite's RGB.
			iTween.ValueTo (gameObject, iTween.Hash(
				"from", 1f
				,"to", 0f
				,"time", 2f
				,"delay", 0f
				,"onupdate", (Action<object>)((object newVal) => {
				badge_complete_phase_3.color = new Color(
					badge_complete_phase_3.color.r,
					badge_complete_phase_3.color.g,
					badge_complete_phase_3.color.b,
					((float)newVal * badgeFadeOutAmount / 0xff));
			})));
		}
	}

	public void ShouldFadeOutPhase2() {
		if (badge_complete_phase_2 != null) {
			// Same as ShouldFadeOut, but for the phase 2 badge and over 1 second.
			iTween.ValueTo (gameObject, iTween.Hash(
				"from", 1f
				,"to", 0f
				,"time", 1f
				,"delay", 0f
				,"onupdate", (Action<object>)((object newVal) => {
				badge_complete_phase_2.color = new Color(
					badge_complete_phase_2.color.r,
					badge_complete_phase_2.color.g,
					badge_complete_phase_2.color.b,
					((float)newVal * badgeFadeOutAmount / 0xff));
			})));
		}
	}

	public string ShowRewardText(PlayerMissionProgressController.MissionProgressWithPayload topPayload)
	{
		var returnText = string.Empty;
		return returnText;
	}

	public string ShowDisplayTitle(PlayerMissionProgressController.MissionProgressWithPayload topPayload)
	{
		var returnTitle = string.Empty;


		// topPayload must be non-null here; SetPinnedMissionDetail checks this before calling.
		switch (topPayload.progress.type) {
		case PlayerMissionProgressController.MissionProgressType.DAILY_CHECK_IN_COMPLETED:
			returnTitle = Locale.t("LABEL_1093");
			break;
		case PlayerMissionProgressController.MissionProgressType.DAILY_CHECK_IN_V13_COMPLETED:
			returnTitle = Locale.t("LABEL_1282");
			break;
		case PlayerMissionProgressController.MissionProgressType.FLOOR_COMPLETED:
			var floor = topPayload.floor;
			// A missing floor, or a daily stage whose start time is still ahead, gets a generic
			// label instead of the floor name.
			if (floor == null) {
				returnTitle = Locale.t("DIALOG_1037");
			} else if (floor.stage.type == Stage.Type.DAILY && Common.UtcNow < floor.stage.startTime) {
				returnTitle = Locale.t("DIALOG_1037");
			} else {
				returnTitle = floor.name;
			}
			break;
		case PlayerMissionProgressController.MissionProgressType.GUILD_DAILY_MISSION_COMPLETED:
			returnTitle = Locale.t("LABEL_1123");
			break;
		case PlayerMissionProgressController.MissionProgressType.KILL_ENEMY_COUNT_COMPLETED:
			returnTitle = topPayload.progress.title;
			break;
		case PlayerMissionProgressController.MissionProgressType.LOGIN_COUNT_COMPLETED:
			returnTitle = topPayload.progress.title;
			break;
		case PlayerMissionProgressController.MissionProgressType.MONSTER_GET_COUNT_COMPLETED:
			returnTitle = topPayload.progress.title;
			break;
		case PlayerMissionProgressController.MissionProgressType.SLOT_MACHINE_COMPLETED:
			returnTitle = Locale.t("MENU_246");
			break;
		case PlayerMissionProgressController.MissionProgressType.STAMINA_CONSUMED:
			returnTitle = Locale.t("LABEL_1122");
			break;
		case PlayerMissionProgressController.MissionProgressType.STAMINA_CONSUMING_FLOOR_COMPLETED:
			returnTitle = Locale.t("LABEL_1121");
			break;
		// Types not listed fall through to fixed untranslated text.
		default:
			returnTitle = "default progress title ";
			break;
		}

		return returnTitle;
	}

	public void SetPinnedMissionDetail(PlayerMissionProgressController.MissionProgressWithPayload topPayload)
	{
		// The placement reset runs even for a null payload, which otherwise leaves the text
		// untouched.
		gameObject.transform.localPosition = new Vector3 (-1500,-370,-500);
		gameObject.transform.localScale =  new Vector3 (0.9f,0.9f,1.0f);

		if (topPayload != null) {
			if (missionTitle != null) {
				missionTitle.SetSprite ("mission_complete_zh");
			}

			// Each text field is optional, and Commit follows each Text change.
			if (mission_Title_TC != null) {
				mission_Title_TC.Text = ShowDisplayTitle(topPayload);
				mission_Title_TC.Commit ();
			}

			if (mission_Desc_TC != null) {
				string rewardText = Locale.t("LABEL_1634", new object[]{ "@reward", topPayload.payload.GetDetailText() });
				mission_Desc_TC.Text = rewardText;
				mission_Desc_TC.Commit ();
			}

			if (mission_Time_Remain_TC != null) {
				// Seconds until the mission's endTime; 60 or fewer, including negative values, are
				// shown as 60 seconds. 3725 becomes 1:02:05 as a TimeSpan before GetTimeLeftString
				// formats it.
				int leftTime = topPayload.progress.endTime - Common.getTimeStamp();
				TimeSpan showTime = new TimeSpan(0, 0, leftTime);
				if(leftTime<= 60){
					showTime = new TimeSpan(0, 0, 60);
				}
				string missionTimer = Common.GetTimeLeftString(showTime);
				mission_Time_Remain_TC.Text = missionTimer;
				mission_Time_Remain_TC.Commit ();
			}

			if (mission_Progress_Current_TC != null) {
				mission_Progress_Current_TC.Text = topPayload.progress.current.ToString();
				mission_Progress_Current_TC.Commit ();
			}
			if (mission_Progress_Target_TC != null) {
				// The prefix makes current and target read as "3" and then "/ 10".
				mission_Progress_Target_TC.Text = "/ "+topPayload.progress.target;
				mission_Progress_Target_TC.Commit ();
			}
		}
	}

}
