/*
 * Ties an active skill's face hint to shared static skill events. InitFaceHintEvent subscribes to
 * round-end and gameplay-exit, and to enemy-appear either at once or, while monsters are merging,
 * only after the mix animation ends. Each display path runs through DisplayPlayerFaceHint, which
 * calls the overridable _DisplayPlayerFaceHint only once a default player monster instance is set.
 */
using UnityEngine;

public abstract partial class ActiveSkill : SkillInstance
{
	/// <summary>
	/// Must run before skills use the shared skillEffect and lab.
	/// </summary>
	public static void InitActiveSkill()
	{
		SkillInstance.skillEffect = GamePlay.getInstance().skillEffect;
		lab = Labyrinth.instance;
	}

	public void SetDefaultPlayerMonsterInstance (PlayerMonsterInstance playerMonsterInstance)
	{
		_defaultPlayerMonsterInstance = playerMonsterInstance;

		SetDefaultPMIEndCallback();
	}

	protected virtual void SetDefaultPMIEndCallback ()
	{

	}

	protected void InitFaceHintEvent ()
	{
		SkillInstance.endWholeRoundEvent += EndWholeRoundFuncForFaceHint;
		SkillInstance.exitGameplayEvent += ExitGamePlayFuncForFaceHint;	
		if (RestoreGameplay.isMergingMonster)
		{
			SkillInstance.mixMonsterAnimationEndEvent += MixMonsterAnimationEndFunc;			
		}else
		{
			SkillInstance.activateSkillAfterEnemyAppearEvent += DisplayPlayerFaceHint;
		}
	}

	protected void EndWholeRoundFuncForFaceHint ()
	{
		// A round end shows the hint only if the puzzle recorded a move.
		if (Puzzle.protectedData.haveMoved)
		{
			DisplayPlayerFaceHint();
		}
	}

	/// <summary>
	/// Matches the exit event's signature and leaves skipEnd unchanged.
	/// </summary>
	protected void ExitGamePlayFuncForFaceHint (ref bool skipEnd)
	{
		ExitGamePlayFuncForFaceHint();
	}

	protected void ExitGamePlayFuncForFaceHint ()
	{
		SkillInstance.activateSkillAfterEnemyAppearEvent -= DisplayPlayerFaceHint;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFuncForFaceHint;
		SkillInstance.exitGameplayEvent -= ExitGamePlayFuncForFaceHint;	
	}
	
	void MixMonsterAnimationEndFunc ()
	{
		// Runs once: it unsubscribes itself, then switches to the enemy-appear subscription.
		SkillInstance.mixMonsterAnimationEndEvent -= MixMonsterAnimationEndFunc;
		SkillInstance.activateSkillAfterEnemyAppearEvent += DisplayPlayerFaceHint;
		
		DisplayPlayerFaceHint();
	}

	protected void DisplayPlayerFaceHint ()
	{
		if (_defaultPlayerMonsterInstance != null)
		{
			_DisplayPlayerFaceHint();
		}
	}

	protected virtual void _DisplayPlayerFaceHint ()
	{
	}

	public virtual T GetSkillAs<T> ()
	{
		// A non-matching skill yields default(T), which is null for reference types.
		T skill = default(T);

		if (this is T)
		{
			skill = (T)(object) this;
		}

		return skill;
	}

	public virtual bool HaveType<T>()
	{
		return (this is T);
	}
}
