/// <summary>
/// Moves attack among the level's player monsters while active: each race-4 monster loses half its
/// attack, and the owning monster is raised to the sum of all race-4 attacks. Activate hands the
/// add and remove delegates (with -10) to the managed attribute change, which calls them. Both
/// delegates act through each monster's attack manager, keyed by this status. Save writes 43 and
/// then the three fields the second constructor reads back, in the same order.
/// </summary>
public class CombineDragonDamage_ASStatus : PlayerStatus
{
	private float[] addedDamage;

	public CombineDragonDamage_ASStatus(int numOfTurn, int id, PlayerMonsterInstance playerMonsterInstance)
	{
		turnLeft = numOfTurn;
		this.id = id;
		_playerMonsterInstance = playerMonsterInstance;
	}

	public CombineDragonDamage_ASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON121;
		grouping = (new int[1] { 28 });
		PlayerData.managedAttributeChange.Activate(ActivateAttackDelegate, DeActivateAttackDelegate, -10, this);
	}

	public override void DeActivate()
	{
		PlayerData.managedAttributeChange.DeActivate(this);
	}

	private void ActivateAttackDelegate()
	{
		float dragonAttackTotal = 0f;
		// A fresh array is sized to the current monster list, so slots that are not race 4 stay 0
		// and still get a zero entry added below.
		addedDamage = new float[Labyrinth.LevelPlayerMonster.Count];
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(4))
			{
				dragonAttackTotal += Labyrinth.LevelPlayerMonster[i].mData.mAttack;
				addedDamage[i] = (0f - Labyrinth.LevelPlayerMonster[i].mData.mAttack) / 2f;
			}
		}
		// This overwrites the owner's halving. With owner A at 100 and race-4 B at 60, the total
		// is 160, B gets -30 and A gets +60, ending at 160. An owner that is not race 4 also ends
		// at the total.
		addedDamage[_playerMonsterInstance.arrayIndex] = dragonAttackTotal - _playerMonsterInstance.mData.mAttack;
		for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
		{
			Labyrinth.LevelPlayerMonster[j].mData.mAttackManager.Add(addedDamage[j], this);
		}
	}

	private void DeActivateAttackDelegate()
	{
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Removal is keyed by this status, which undoes every entry the activate delegate
			// added.
			Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Remove(this);
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 43;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
	}
}
