using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The result panel after a battle: the floor and stage, the player's level and exp bar, what the
/// battle brought (exp, gold, extra), and the mode's own lines (ranking grade and score table,
/// arena and dan results, guild war owner and time, party mode and guild warfare scores, end wave,
/// monster-kill score). It walks in (OnEnter) and out (OnExit); isSpecial/isNormal switch the
/// layout for the special modes.
/// </summary>
public class WorldMap_GamePlayResult_Panel_Result : MonoBehaviour
{
	public const float WALK_TIME = 0.3f;

	public TextContent floor_TC;
	public TextContent stage_TC;
	public TextContent level_TC;
	public TextContent exp_TC;
	public TextContent expGain_TC;
	public TextContent goldGain_TC;
	public TextContent extraGain_TC;
	public TextContent guildWarOwner_TC;
	public TextContent guildWarTime_TC;
	public TextContent progressGain_TC;
	public TextContent rankingLevel_TC;
	public TextContent rankingScore_TC;
	public TextContent modeResult_TC;
	public TextContent endWave_TC;
	public TextContent monsterKillScore_TC;

	public TextContent expGainTitle_TC;
	public TextContent goldGainTitle_TC;
	public TextContent endWaveTitle_TC;
	public TextContent monsterKillScoreTitle_TC;
	public TextContent ArenaLv_Lbl;
	public TextContent ArenaExp_Lbl;

	public ProgressBar expBar;
	public ProgressBar progressBar;
	public ProgressBar ArenaExp;
	public ProgressBar GymHp;

	public Transform expBarNextLevel_T;
	public GameObject GoldExpContainer;
	public GameObject ZeroRetryContainer;
	public GameObject restartBtn;
	public GameObject normalLayout_GO;
	public GameObject specialLayout_GO;
	public ZeroRetryAnimation ZeroRetry_Prefab;

	public float ScaleDownFactor = 0.85f;
	public Vector3 inPosition = Vector3.zero;
	public Vector3 outPosition = new Vector3(-640f, 0f, 0f);

	public int expGain;
	public int goldGain;
	public int extraGain;
	public int[] guildWarfareLeaders = new int[0];

	public void Setup()
	{
		expGain = 0;
		goldGain = 0;
		extraGain = 0;
		transform.localPosition = outPosition;
		isNormal();
	}

	public void OnEnter(Action onComplete)
	{
		StartCoroutine(_Walk(outPosition, inPosition, onComplete));
	}

	public void OnExit(Action onComplete)
	{
		StartCoroutine(_Walk(inPosition, outPosition, onComplete));
	}

	private IEnumerator _Walk(Vector3 from, Vector3 to, Action onComplete)
	{
		float time = 0f;
		while (time < WALK_TIME)
		{
			transform.localPosition = Vector3.Lerp(from, to, time / WALK_TIME);
			yield return null;
			time += Time.deltaTime;
		}
		transform.localPosition = to;
		if (onComplete != null)
		{
			onComplete();
		}
	}

	public void isSpecial()
	{
		_SetLayout(true);
	}

	public void isNormal()
	{
		_SetLayout(false);
	}

	private void _SetLayout(bool special)
	{
		if (normalLayout_GO != null) normalLayout_GO.SetActive(!special);
		if (specialLayout_GO != null) specialLayout_GO.SetActive(special);
	}

	private static void _Set(TextContent text, string value)
	{
		if (text != null)
		{
			text.Text = value ?? string.Empty;
		}
	}

	public void SetFloor(string floorName) { _Set(floor_TC, floorName); }
	public void SetStage(string stageName) { _Set(stage_TC, stageName); }

	public void SetLevel(int level, int nextLevelExp = -1)
	{
		_Set(level_TC, "Lv. " + level);
		if (expBarNextLevel_T != null)
		{
			expBarNextLevel_T.gameObject.SetActive(nextLevelExp != 0);
		}
	}

	public void SetExp(int currentExp, int maxExp)
	{
		_Set(exp_TC, currentExp + "/" + maxExp);
		if (expBar != null)
		{
			expBar.ChangeTo(maxExp > 0 ? 100f * currentExp / maxExp : 0f);
		}
	}

	/// <summary>
	/// The exp gained; a guild member's line adds the guild's share. titleY keeps the line at its
	/// title's height.
	/// </summary>
	public void SetExpGain(int exp, bool isGuildMember, int guildExp, float titleY)
	{
		expGain = exp;
		_SetAt(expGain_TC, _Amount(exp, isGuildMember, guildExp), titleY);
	}

	public void SetGoldGain(bool show, int gold, bool isGuildMember, int guildBonus, float titleY)
	{
		goldGain = gold;
		if (goldGain_TC != null)
		{
			goldGain_TC.gameObject.SetActive(show);
		}
		_SetAt(goldGain_TC, _Amount(gold, isGuildMember, guildBonus), titleY);
	}

	public void SetExtraGain(int extra)
	{
		extraGain = extra;
		_Set(extraGain_TC, "+" + Common.number(extra));
	}

	private static string _Amount(int value, bool isGuildMember, int guildValue)
	{
		string text = Common.number(value);
		if (isGuildMember && guildValue > 0)
		{
			text += " (+" + Common.number(guildValue) + ")";
		}
		return text;
	}

	private static void _SetAt(TextContent text, string value, float y)
	{
		if (text == null)
		{
			return;
		}
		text.Text = value;
		Vector3 position = text.transform.localPosition;
		text.transform.localPosition = new Vector3(position.x, y, position.z);
	}

	public void SetGuildWarOwner(string ownerName) { _Set(guildWarOwner_TC, ownerName); }

	/// <summary>
	/// Seconds left shown as h:mm:ss (none left shows 0:00:00).
	/// </summary>
	public void SetGuildWarTimeRemaining(int seconds)
	{
		TimeSpan left = TimeSpan.FromSeconds(Mathf.Max(0, seconds));
		_Set(guildWarTime_TC, string.Format("{0}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds));
	}

	public void SetProgressBarProgress(float progress, float max)
	{
		if (progressBar != null)
		{
			progressBar.ChangeTo(max > 0f ? 100f * progress / max : 0f);
		}
	}

	public void SetProgressBarProgressGain(int gain)
	{
		_Set(progressGain_TC, gain + "%");
	}

	/// <summary>grade: the letter shown (e .. ss).</summary>
	public void SetRankingLevel(string grade, int score)
	{
		_Set(rankingLevel_TC, grade);
		_Set(rankingScore_TC, Common.number(score));
	}

	/// <summary>
	/// The ranking score table: each row's text and score, counted up one row after another.
	/// </summary>
	public IEnumerator SetRankingScore(string[] values, int[] scores)
	{
		System.Text.StringBuilder table = new System.Text.StringBuilder();
		int rows = Mathf.Max(values != null ? values.Length : 0, scores != null ? scores.Length : 0);
		for (int i = 0; i < rows; i++)
		{
			string value = values != null && i < values.Length ? values[i] : string.Empty;
			string score = scores != null && i < scores.Length ? Common.number(scores[i]) : string.Empty;
			table.AppendLine(value + "\t" + score);
			_Set(modeResult_TC, table.ToString());
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void SetArenaResult(string scores) { _SetModeResult(scores); }
	public void SetArenaDanResult(string scores) { _SetModeResult(scores); }
	public void SetPartyModeResult(string scores) { _SetModeResult(scores); }

	/// <summary>
	/// The guild warfare table; leaders are the groups with the highest score.
	/// </summary>
	public void SetGuildWarfareResult(string scores, int[] leaders)
	{
		guildWarfareLeaders = leaders ?? new int[0];
		_SetModeResult(scores);
	}

	private void _SetModeResult(string scores)
	{
		isSpecial();
		_Set(modeResult_TC, scores);
	}

	public void SetupEndWaveDisplay(bool show, float titleY, int endWave)
	{
		if (endWave_TC != null)
		{
			endWave_TC.gameObject.SetActive(show);
		}
		_SetAt(endWave_TC, endWave.ToString(), titleY);
	}

	public void SetupMonsterKillScoreDisplay(bool show, float titleY, int score)
	{
		if (monsterKillScore_TC != null)
		{
			monsterKillScore_TC.gameObject.SetActive(show);
		}
		_SetAt(monsterKillScore_TC, Common.number(score), titleY);
	}
}
