/*
 * Active skill that gives the caster a RandomComboAteStatus carrying its combo ranges and outcome
 * arrays. It refuses when the caster already has a single status or another monster holds that
 * status, and it saves the game after adding the status.
 */
using System;
using UnityEngine;

public class RandomComboAteAS : PlayerStatusActiveSkill
{
	/// <summary>
	/// Public so that RandomComboAteStatus can recover these outcome arrays after a load, since its
	/// save data holds only numbers.
	/// </summary>
	public SkillOutcome[] comboMetSO;
	public SkillOutcome[] highcomboMetComboSO;

	private int numOfTurn;

	private OBDEZA.MIntParam mMinComboRange = new OBDEZA.MIntParam(0);
	private OBDEZA.MIntParam mMaxComboRange = new OBDEZA.MIntParam(0);

	private OBDEZA.MIntParam mMinHighComboRange = new OBDEZA.MIntParam(0);
	private OBDEZA.MIntParam mMaxHighComboRange = new OBDEZA.MIntParam(0);

	private ManagedBool onlyCountFirstDetect = new ManagedBool(true); 

	private IconIndex iconindex;

	/// <summary>
	/// The combo range is clamped to at least 1 and at most 10, so (0, 12) becomes (1, 10).
	/// High-combo bounds are kept as given, and grouping 295 matches what the status sets on
	/// Activate.
	/// </summary>
	public RandomComboAteAS(int id, int numOfTurn, int minComboRange, int maxComboRange, bool onlyCountFirstDetect = true, SkillOutcome[] skillOutcome = null, int minHighComboRange = 0, int maxHighComboRange = 0, SkillOutcome[] highComboSO = null, IconIndex iconindex = IconIndex.NONE){
		this._id = id;
		this._grouping = new int[]{295};
		this.numOfTurn = numOfTurn;

		this.minComboRange = Math.Max (1, minComboRange);
		this.maxComboRange = Math.Min (maxComboRange, 10);

		this.minHighComboRange = minHighComboRange;
		this.maxHighComboRange = maxHighComboRange;

		if(onlyCountFirstDetect)
			this.onlyCountFirstDetect.SetTrue(this);
		else
			this.onlyCountFirstDetect.SetFalse(this);

		this.comboMetSO = skillOutcome;
		this.highcomboMetComboSO = highComboSO;

		this.iconindex = iconindex;
	}

	int minComboRange{
		get{ return mMinComboRange.Value; }
		set{ mMinComboRange.Value = value; }
	}
	int maxComboRange{
		get{ return mMaxComboRange.Value; }
		set{ mMaxComboRange.Value = value; }
	}

	int minHighComboRange{
		get{ return mMinHighComboRange.Value; }
		set{ mMinHighComboRange.Value = value;}
	}
	int maxHighComboRange{
		get{ return mMaxHighComboRange.Value; }
		set{ mMaxHighComboRange.Value = value;}
	}

	/// <summary>
	/// Fails if the caster has any singlePlayerStatus, or if any other monster in the level holds a
	/// RandomComboAteStatus; only then does it defer to the base check.
	/// </summary>
	public override bool CheckCanUse ()
	{
		if(_defaultPlayerMonsterInstance.singlePlayerStatus != null){
			return false;
		}
		for(int i=0; i<Labyrinth.LevelPlayerMonster.Count; i++){
			if(i != _defaultPlayerMonsterInstance.arrayIndex){
				if(Labyrinth.LevelPlayerMonster[i].singlePlayerStatus is RandomComboAteStatus)
					return false;
			}
		}
		return base.CheckCanUse ();
	}

	public override void Activate (PlayerMonsterInstance playerMonster)
	{
		// All stored settings are passed through, and the status clamps the combo range again in
		// its own constructor.
		playerMonster.AddStatus(new RandomComboAteStatus(this._id, numOfTurn, playerMonster, minComboRange, maxComboRange, onlyCountFirstDetect.isTrue,comboMetSO, minHighComboRange, maxHighComboRange, highcomboMetComboSO, iconindex));
		RestoreGameplay.SaveGame(false);
	}

}
