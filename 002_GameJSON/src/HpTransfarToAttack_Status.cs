/*
 * A timed player status that, on each performed player attack, multiplies the aim power of every
 * level monster matching a chosen element or race. Activate attaches the handler to
 * SkillInstance.performPlayerAttackEvent and DeActivate detaches it, so the two must be paired or
 * the handler keeps firing. Save writes a flat integer record that the array constructor reads
 * back in the same order.
 */
using UnityEngine;
using OBDEZA;

public class HpTransfarToAttack_Status : PlayerStatus
{
	private MIntParam	_e_element		= new MIntParam();
	private MIntParam	_e_race			= new MIntParam();
	private MFloatParam	_e_attackPercent= new MFloatParam();
	
	 
	private int		_element			
	{
		get { return _e_element.Value; }
		set { _e_element.Value = value;}
	}
	
	private int		_race
	{
		get { return _e_race.Value; }
		set { _e_race.Value = value;}
	}
	
	private float	_attackPercent
	{
		get { return _e_attackPercent.Value; }
		set { _e_attackPercent.Value = value;}
	}
	
	
	public HpTransfarToAttack_Status(PlayerMonsterInstance playerMonsterInstance, int[] grouping, int id, int numOfTurn, int element, int race, float perValuee)
	{
		_playerMonsterInstance	= playerMonsterInstance;
		turnLeft				= numOfTurn;
		this.id					= id;
		this.grouping			= grouping;
		_race					= race;
		_element				= element;
		_attackPercent			= perValuee;
		
	}
	
	/// <summary>
	/// Reads the Save record after its leading code, in this order: monster index, turns, id,
	/// grouping length and entries, element, race, and percent scaled by 10000. A null array leaves
	/// every field at its default.
	/// </summary>
	public HpTransfarToAttack_Status(int[] saveArray, ref int saveArrayCounter)
	{

		if (saveArray != null)
		{
			_playerMonsterInstance	= Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
			turnLeft				= saveArray[saveArrayCounter++];
			id						= saveArray[saveArrayCounter++];
			
			int arrayLength	= saveArray[saveArrayCounter++];
			grouping = new int[arrayLength];
			for (int i=0;i<arrayLength;i++)
				grouping[i]				= saveArray[saveArrayCounter++];
			_element					= saveArray[saveArrayCounter++];
			_race						= saveArray[saveArrayCounter++];
			// Undoes the Save scaling, so a stored 15000 gives 1.5.
			_attackPercent				= ((float)saveArray[saveArrayCounter++])/10000f;
			
		}
	}
	
	public override void Activate()
	{
		iconIndex = IconIndex.ICON027;
		
		SkillInstance.performPlayerAttackEvent +=  PerformPlayerAttackFunc;
	}
	


	public override void DeActivate()
	{
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
	}
	
	private void PerformPlayerAttackFunc()
	{
		for (int i=0;i<Labyrinth.LevelPlayerMonster.Count;i++)
		{
			// A value of -1 switches off that test, so with both at -1 no monster is changed.
			if(	(_element !=-1	&& Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element))	||
				(_race !=-1		&& Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))			)
			{
				// Monsters with aim power of 0.1 or less are skipped. Otherwise 200 with a percent
				// of 1.5 becomes 300, and the player attack is flagged to be delayed.
				if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
				{
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower	=Labyrinth.LevelPlayerMonster[i].mData.mAimPower*_attackPercent;
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
					Labyrinth.delayPlayerAttack	= true;		
				}
			}
		}
	}

	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 85;	//saveCode
		
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = grouping.Length;
		for(int i =0;i<grouping.Length;i++)
			saveArray[saveArrayCounter++] = grouping[i];
		saveArray[saveArrayCounter++] = _element;
		saveArray[saveArrayCounter++] = _race;
		// The truncating cast keeps four decimal places, so 0.12345 is stored as 1234 and reloads
		// as 0.1234.
		saveArray[saveArrayCounter++] = (int)(_attackPercent*10000f);
		
	}
	
	
	
}
