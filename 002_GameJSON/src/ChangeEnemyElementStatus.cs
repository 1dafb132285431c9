/*
 * Temporarily switches one enemy's element to a chosen value and puts back the element it had
 * before when the status ends. A status is made by the four-value constructor, copied by New(), or
 * rebuilt from the int save array in the order Save writes it. Activate records the original
 * element unless restoring, picks the icon, raises the change-element event and marks the enemy.
 * Activate2 then writes the new element into the enemy data and its look. DeActivate undoes both
 * and resets the renderer's shader and colour.
 */
using UnityEngine;

public class ChangeEnemyElementStatus : EnemyStatus
{
	EnemyInstance _enemyInstance;
    OBDEZA.MIntParam _e_changeToElement = new OBDEZA.MIntParam();
    /// <summary>
    /// Target element code; in Activate, 1 to 5 each pick an icon and any other value leaves
    /// iconIndex as it was.
    /// </summary>
    int _changeToElement { get { return _e_changeToElement.Value; } set { _e_changeToElement.Value = value; } }
	OBDEZA.MIntParam _e_oriElement = new OBDEZA.MIntParam();
    /// <summary>
    /// Element the enemy had before the change; DeActivate writes it back to mData.mElement.
    /// </summary>
    int _oriElement { get { return _e_oriElement.Value; } set { _e_oriElement.Value = value; } }
    
    OBDEZA.MIntParam _epartialDeactivated = new OBDEZA.MIntParam(0);
    /// <summary>
    /// Kept as 1 or 0 and written to the save array; a restored true value also turns on
    /// skipActivate2.
    /// </summary>
    bool partialDeactivated { get { return _epartialDeactivated.Value == 1; } set { _epartialDeactivated.Value = value ? 1 : 0; } }
    OBDEZA.MIntParam _eskipActivate2 = new OBDEZA.MIntParam(0);
    bool skipActivate2 { get { return _eskipActivate2.Value == 1; } set { _eskipActivate2.Value = value ? 1 : 0; } }
    OBDEZA.MIntParam _eisRestoring = new OBDEZA.MIntParam(0);
    /// <summary>
    /// Set only by the save-array constructor, so Activate keeps the restored _oriElement instead
    /// of overwriting it with the enemy's current element.
    /// </summary>
    bool isRestoring { get { return _eisRestoring.Value == 1; } set { _eisRestoring.Value = value ? 1 : 0; } }

    public ChangeEnemyElementStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int changeToElement, int id)
    {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        _changeToElement = changeToElement;
        this.id = id;
    }

    /// <summary>
    /// Reads the six values Save writes after its 16, in the same order, and moves saveArrayCounter
    /// past them.
    /// </summary>
    public ChangeEnemyElementStatus(int[] saveArray, ref int saveArrayCounter)
    {
        isRestoring = true;
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        turnLeft = saveArray[saveArrayCounter++];
        _changeToElement = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _oriElement = saveArray[saveArrayCounter++];
        partialDeactivated = saveArray[saveArrayCounter++] != 0 ? true : false;
        if (partialDeactivated)
        {
            skipActivate2 = true;
        }
    }
	
	public override void Activate(EnemyInstance enemyInstance)
    {
        if (!isRestoring)
        {
            // A fresh status takes the original element from the enemy here, before Activate2
            // overwrites mData.mElement.
            _oriElement = enemyInstance.mData.mElement;
        }

        grouping = new int[] { 2 };
		_enemyInstance = enemyInstance;
        switch (_changeToElement)
        {
            case 1:
                iconIndex = IconIndex.ICON034;
                break;
            case 2:
                iconIndex = IconIndex.ICON033;
                break;
            case 3:
                iconIndex = IconIndex.ICON035;
                break;
            case 4:
                iconIndex = IconIndex.ICON032;
                break;
            case 5:
                iconIndex = IconIndex.ICON036;
                break;
        }
	 	// Raised before Activate2 changes mData.mElement, so at this point the enemy data still
	 	// holds its old element.
	 	SkillInstance.SkillChangeElementEvent(enemyInstance,_changeToElement);
		_enemyInstance.haveChangeElementStatus=true;		
	 }
    public override void Activate2(EnemyInstance enemyInstance)
    {
        if (!skipActivate2)
        {
            enemyInstance.mData.mElement = _changeToElement;
            enemyInstance.ChangeElementAppearance(_changeToElement);
        }
    }
	
	public override void DeActivate()
	{
		// A status that was never activated has no enemy, so DeActivate then does nothing.
		if(_enemyInstance!=null){
			_enemyInstance.myR.material.shader=ShaderLib.monsterShader;
			_enemyInstance.myR.material.color=Color.white;
			_enemyInstance.mData.mElement=_oriElement;
            _enemyInstance.ChangeElementAppearance(_oriElement);
            // Raises the same event as Activate, now with the original element, so listeners see
            // the change back.
            SkillInstance.SkillChangeElementEvent(_enemyInstance,_oriElement);
			_enemyInstance.haveChangeElementStatus=false;
		}
	}

    public override EnemyStatus New()
    {
        // Copies only owner, turns, target and id; the original element is taken again when the
        // copy is activated.
        return new ChangeEnemyElementStatus(_playerMonsterInstance, turnLeft, _changeToElement, id);
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Type tag read ahead of the six values that the save-array constructor consumes.
        saveArray[saveArrayCounter++] = 16;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = _changeToElement;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = _oriElement;
        saveArray[saveArrayCounter++] = partialDeactivated ? 1 : 0;
    }
}
