using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One enemy's numbers for the battle, built from the wave's Enemy (its place in the wave is monsterIndex):
/// element, race, HP, attack and defence (with the managers skills change them through), its attack count-down
/// (mReadyRound of mTotalReadyRound), its enemy attribute, picture size and place, its loot, and the lines it
/// says when something happens (PersonalDialogs).
/// </summary>
public class EnemyData
{
	/// <summary>
	/// One line an enemy says once, when one of its trigger conditions happens.
	/// </summary>
	public class PersonalDialog
	{
		public int[] conditions;

		public string content;

		public bool triggered;

		/// <summary>
		/// "1,2:text" (condition ids, then the line); a line without ':' has condition 0.
		/// </summary>
		public PersonalDialog(string data)
		{
			List<int> ids = new List<int>();
			content = data ?? string.Empty;
			int colon = content.IndexOf(':');
			if (colon >= 0)
			{
				foreach (string part in content.Substring(0, colon).Split(','))
				{
					int id;
					if (int.TryParse(part.Trim(), out id))
					{
						ids.Add(id);
					}
				}
				content = content.Substring(colon + 1);
			}
			else
			{
				ids.Add(0);
			}
			conditions = ids.ToArray();
		}
	}

	/// <summary>
	/// Screen width one column of monster picture takes (75 of 640 pixels).
	/// </summary>
	internal const float COLUMN_WIDTH = 75f / 640f;

	/// <summary>
	/// Pixels of one picture column in the monster textures.
	/// </summary>
	private const float TEXTURE_COLUMN_PIXELS = 85f;

	public Enemy mData;

	public int monsterIndex;

	public EnemyAttribute enemyAttribute;

	public int mElement;

	public int mOriElement;

	public int primaryElement;

	public int secondaryElement = -1;

	public int mType;

	public float mCurrentHP;

	public float mMaxHP;

	public ManagedFloat mAttackManager;

	public ManagedFloat mDefenceManager;

	public int mReadyRound;

	public int mTotalReadyRound;

	public int mCurrentEscapeTurn;

	public int mMoney;

	public int mTreasureMoney;

	public int itemId;

	public Loot.Type lootType;

	public float widthPortion;

	public float heightPortion;

	public float width;

	public float height;

	public int offSetX;

	public float offSetY;

	public int positionType;

	public bool haveEvolution;

	/// <summary>
	/// Another enemy comes after this one in its place.
	/// </summary>
	public bool hvExtra;

	public List<Enemy> additionalEnemy = new List<Enemy>();

	public bool isMultipleHPBoss;

	public List<PersonalDialog> PersonalDialogs = new List<PersonalDialog>();

	/// <summary>
	/// The lines whose condition happened, waiting to be said.
	/// </summary>
	public Queue<PersonalDialog> personalDialogsTriggerQueue = new Queue<PersonalDialog>();

	/// <summary>
	/// enemyInstance: the field enemy the data is for (null for a picture only); the data keeps no link to it.
	/// </summary>
	public EnemyData(int monsterIndex, Enemy enemy, EnemyInstance enemyInstance)
	{
		this.monsterIndex = monsterIndex;
		mData = enemy;
		Monster monster = (Game.database != null && Game.database.monsters != null && Game.database.monsters.ContainsKey(enemy.monsterId)) ? Game.database.monsters[enemy.monsterId] : null;
		mElement = monster != null ? monster.attribute : 0;
		mOriElement = mElement;
		primaryElement = mElement;
		mType = enemy.type;
		mMaxHP = enemy.guildWarHp > 0 ? enemy.guildWarHp : Mathf.Max(1, enemy.HP);
		mCurrentHP = mMaxHP;
		mAttackManager = new ManagedFloat(enemy.attack);
		mDefenceManager = new ManagedFloat(enemy.defense);
		mTotalReadyRound = Mathf.Max(1, enemy.attackDuration);
		mReadyRound = enemy.initAttackDuration > 0 ? enemy.initAttackDuration : mTotalReadyRound;
		mCurrentEscapeTurn = enemy.escapeTurn;
		mMoney = enemy.killCoin;
		CalculateLoot(enemy.lootItem);
		widthPortion = enemy.width > 0f ? enemy.width : 1f;
		heightPortion = enemy.height > 0f ? enemy.height : 1f;
		width = widthPortion * COLUMN_WIDTH;
		height = heightPortion * COLUMN_WIDTH;
		offSetX = Mathf.RoundToInt(enemy.offsetX);
		offSetY = enemy.offsetY;
		positionType = enemy.positionType;
		haveEvolution = enemy.child != null;
		for (Enemy next = enemy.nextEnemy; next != null; next = next.nextEnemy)
		{
			additionalEnemy.Add(next);
		}
		hvExtra = additionalEnemy.Count > 0;
		isMultipleHPBoss = hvExtra;
		if (enemy.personalDialogData != null)
		{
			for (int i = 0; i < enemy.personalDialogData.Length; i++)
			{
				PersonalDialogs.Add(new PersonalDialog(enemy.personalDialogData[i]));
			}
		}
	}

	public int mAttack
	{
		get { return Mathf.RoundToInt(mAttackManager.Value); }
	}

	public float mDefence
	{
		get { return mDefenceManager.Value; }
	}

	/// <summary>
	/// What the enemy leaves when killed: coins for a coin loot, the item id for an item.
	/// </summary>
	public void CalculateLoot(Loot loot)
	{
		if (loot == null)
		{
			lootType = Loot.Type.NONE;
			mTreasureMoney = 0;
			return;
		}
		lootType = loot.type;
		itemId = loot.itemId;
		mTreasureMoney = loot.type == Loot.Type.COIN ? loot.amount : 0;
	}

	/// <summary>
	/// The lines not said yet whose condition is one of these wait to be said.
	/// </summary>
	public void AddToPersonalDialogsTriggerQueue(int[] conditions)
	{
		for (int i = 0; i < PersonalDialogs.Count; i++)
		{
			PersonalDialog dialog = PersonalDialogs[i];
			if (dialog.triggered || personalDialogsTriggerQueue.Contains(dialog))
			{
				continue;
			}
			for (int j = 0; j < conditions.Length; j++)
			{
				if (System.Array.IndexOf(dialog.conditions, conditions[j]) != -1)
				{
					dialog.triggered = true;
					personalDialogsTriggerQueue.Enqueue(dialog);
					break;
				}
			}
		}
	}

	public Float4 GetUVGamePlay(Texture tex)
	{
		return GetUVGamePlay(tex, widthPortion, heightPortion);
	}

	/// <summary>
	/// The part of the monster texture that holds a picture of this many columns (centred, from the top).
	/// </summary>
	public Float4 GetUVGamePlay(Texture tex, float widthPortion, float heightPortion)
	{
		if (tex == null || tex.width <= 0 || tex.height <= 0)
		{
			return new Float4(0f, 0f, 1f, 1f);
		}
		float w = Mathf.Min(1f, widthPortion * TEXTURE_COLUMN_PIXELS / tex.width);
		float h = Mathf.Min(1f, heightPortion * TEXTURE_COLUMN_PIXELS / tex.height);
		return new Float4(0.5f - w / 2f, 0f, w, h);
	}

	public static Float4 GetUV(Texture2D tex, float widthPortion, float heightPortion)
	{
		if (tex == null || tex.width <= 0 || tex.height <= 0)
		{
			return new Float4(0f, 0f, 1f, 1f);
		}
		float w = Mathf.Min(1f, widthPortion * TEXTURE_COLUMN_PIXELS / tex.width);
		float h = Mathf.Min(1f, heightPortion * TEXTURE_COLUMN_PIXELS / tex.height);
		return new Float4(0.5f - w / 2f, 0f, w, h);
	}

	/// <summary>
	/// Where each enemy of the current wave starts across the screen (by its index in the wave), the row
	/// centred on 0.5 as the battle places them.
	/// </summary>
	public static float[] GetEnemyXPosS()
	{
		List<Enemy> enemies = Game.runtimeData.currentWave.enemies;
		float[] xPos = new float[enemies.Count];
		float total = 0f;
		for (int i = 0; i < enemies.Count; i++)
		{
			if (enemies[i] != null && enemies[i].positionType != EnemyPositionType.Menus)
			{
				total += (enemies[i].width > 0f ? enemies[i].width : 1f) * COLUMN_WIDTH;
			}
		}
		float x = 0.5f - total / 2f;
		for (int i = 0; i < enemies.Count; i++)
		{
			xPos[i] = x;
			if (enemies[i] != null && enemies[i].positionType != EnemyPositionType.Menus)
			{
				x += (enemies[i].width > 0f ? enemies[i].width : 1f) * COLUMN_WIDTH;
			}
		}
		return xPos;
	}
}
