/*
 * Enlarges the puzzle's element pool so the leader's element drops more often: every other element
 * is repeated _multiplyPoolBy times, and the leader's element gets _increaseTargetBy extra copies.
 * The work runs in a coroutine one wait after activation.
 */
using System.Collections;
using System.Collections.Generic;

public class IncreaseChanceOfDropElementPS : PartySkill {
	OBDEZA.MIntParam _e_multiplyPoolBy        = new OBDEZA.MIntParam();
	OBDEZA.MIntParam _e_increaseTargetBy      = new OBDEZA.MIntParam();

	int _multiplyPoolBy
	{
		get{
			return _e_multiplyPoolBy.Value;
		}
		set{
			_e_multiplyPoolBy.Value = value;
		}
	}
	
	int _increaseTargetBy
	{
		get{
			return _e_increaseTargetBy.Value;
		}
		set{
			_e_increaseTargetBy.Value = value;
		}
	}

	public IncreaseChanceOfDropElementPS(int multiplyPoolBy, int increaseTargetBy) {
		_multiplyPoolBy = multiplyPoolBy;
		_increaseTargetBy = increaseTargetBy;
	}

	protected override void _Activate() {
		CoroutineControl.instance.StartCoroutine(Activate2());
	}
	
	IEnumerator Activate2() {
		yield return CoroutineControl.wait0; //wait until Puzzle.protectedData.canOnlyHaveThisElement is setup first
		int targetElement = Labyrinth.LevelPlayerMonster[0].mData.mElement;
		int targetElementNum = 0;
		
		for (int i = 0; i < Puzzle.protectedData.canOnlyHaveThisElement.Length; i++) { //find num of targetElement
			if (Puzzle.protectedData.canOnlyHaveThisElement[i] == targetElement) {
				targetElementNum++;
			}
		}
		
		// If the leader's element is absent from the pool, it stays absent.
		if (targetElementNum == 0) { //no need to set
			yield break;
		}
		
		// For example, pool [0,1,2,0,3] with target 0, multiply 2 and increase 1 gives 3*2 + 2 + 1
		// = 9 entries, filled as [1,2,3,1,2,3,0,0,0].
		int[] newCanOnlyHaveThisElement = new int[(Puzzle.protectedData.canOnlyHaveThisElement.Length - targetElementNum) * _multiplyPoolBy + 
												targetElementNum + _increaseTargetBy];
		
		int newArrayCounter = 0;
		for (int i = 0; i < _multiplyPoolBy; i++) {
			for (int j = 0; j < Puzzle.protectedData.canOnlyHaveThisElement.Length; j++) {
				if (Puzzle.protectedData.canOnlyHaveThisElement[j] != targetElement) {
					newCanOnlyHaveThisElement[newArrayCounter++] = Puzzle.protectedData.canOnlyHaveThisElement[j];
				}
			}
		}
		for (int i = 0; i < _increaseTargetBy + targetElementNum; i++) {
			newCanOnlyHaveThisElement[newArrayCounter++] = targetElement;
		}

		// Set puts the new array in place of the old pool contents.
		Puzzle.protectedData.canOnlyHaveThisElement.Set(newCanOnlyHaveThisElement);
	}

	public override void DeActivate() {
	}
}
