/*
 * While on, at the start of each enemy round after the player has attacked, converts up to
 * _numToBeChanged gems of _fromElement into _toElement, chosen after a shuffle. The target element
 * picks the icon. When no source gem is left, the skill switches itself off. Optionally it also
 * freezes the caster's cooldown countdown while it is on.
 */
using UnityEngine;
using OBDEZA;

public class ChangePuzzleGemEveryRound_OnOff : OnOffActiveSkill {
	readonly int _numToBeChanged;
	readonly int _toElement;
	readonly bool _freezeCD;
	readonly int _fromElement;

	private PlayerMonsterInstance _playerMonster;
	
	public ChangePuzzleGemEveryRound_OnOff(int numToBeChanged, int fromElement, int toElement, bool freezeCD = false)
		: base(PlayerMonsterGetType.WHOLE_TEAM,null) {
		_numToBeChanged = numToBeChanged;
		_toElement = toElement;
		_fromElement = fromElement;
		onOffASGroup = OnOffASGroup.ChangePuzzleGemEveryRound_OnOff;
		
		activeSkillType = 1; 
		_freezeCD = freezeCD;
		
		switch (_toElement) {
		case 1:
			onIconIndex = IconIndex.ICON178;
			break;
		case 2:
			onIconIndex = IconIndex.ICON171;
			break;
		case 3:
			onIconIndex = IconIndex.ICON176;
			break;
		case 4:
			onIconIndex = IconIndex.ICON174;
			break;
		case 5:
			onIconIndex = IconIndex.ICON169;
			break;
		default:
			onIconIndex = IconIndex.ICON162;
			break;
		}
	}

	#region ON/OFF skill
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		_playerMonster = playerMonster;
		if (_freezeCD) {
			_playerMonster.freezeCDCountDown.SetTrue(this);
		}

		SkillInstance.startProcessEnemyRoundEvent+=StartProcessEnemyRoundFunc;
	}

	protected override void ActivateToOff() {
		_playerMonster.freezeCDCountDown.SetFalse(this);
		SkillInstance.startProcessEnemyRoundEvent-=StartProcessEnemyRoundFunc;
	}
	
	#endregion
	
	#region change gem
	private void StartProcessEnemyRoundFunc() {
		// Rounds with no attack leave the board untouched.
		if (!Labyrinth.haveAttacked) {
			return;
		}
		
		int[] lowestOfThisElement = SkillInstance.GetGemIndexOfElement(_fromElement, true);
		int maxChange = _numToBeChanged;
        
		// Clamps the request to the gems found: asking for 3 when 2 exist changes 2, and when 0
		// exist the skill switches off instead.
		if (maxChange>lowestOfThisElement.Length) {
			maxChange =lowestOfThisElement.Length;
		}
        
		if (maxChange==0) {
			OnOffActiveSkill.DeActivateThis(_playerMonster);
			return;
		}
        
		// The found indices are shuffled before the change, and maxChange is passed to both calls,
		// so which gems change varies.
		lowestOfThisElement=RandLib.Shuffle(lowestOfThisElement,lowestOfThisElement.Length,maxChange,4);
		Puzzle.SkillChangeElement(lowestOfThisElement,_toElement,false,maxChange, 4, true);
	}
	#endregion
}
