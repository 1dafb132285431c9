/// <summary>
/// One enemy of a wave as the battle uses it, built from the server's GameJSON.Enemy (or from a monster id and
/// level): which monster at which level, its stats (the wave's own numbers when it gives them, else the
/// monster's enemy stats at that level), its picture's size and shadow, what it drops, its enemy attribute
/// (characteristic) and the enemy it turns into (child).
/// </summary>
public class Enemy
{
	public int monsterId;

	public int level = 1;

	/// <summary>
	/// The enemy attribute's skill id (0: none).
	/// </summary>
	public int characteristic;

	public Enemy child;

	public Enemy nextEnemy;

	public int dragonId;

	public Loot lootItem;

	public int positionType;

	public int effectType;

	public bool isRareAppear;

	public int[] skillList = new int[0];

	public string[] personalDialogData = new string[0];

	public int escapeTurn;

	public int singlePlayerPVEScore;

	public float offsetX;

	public float offsetY;

	public int HP;

	public int attack;

	public int defense;

	/// <summary>
	/// Rounds between attacks.
	/// </summary>
	public int attackDuration = 1;

	/// <summary>
	/// Rounds before the first attack (0: as attackDuration).
	/// </summary>
	public int initAttackDuration;

	public bool cdLock;

	/// <summary>
	/// Guild war HP (-1: not a guild war enemy).
	/// </summary>
	public int guildWarHp = -1;

	public int iconId;

	public bool remainAfterDefeat;

	/// <summary>
	/// Coins the enemy gives when killed.
	/// </summary>
	public int killCoin;

	public int evolveMonsterId;

	public Monster.RareType rare;

	/// <summary>
	/// The race (the monster's racial type).
	/// </summary>
	public int type;

	public int star;

	/// <summary>
	/// Picture size in monster columns.
	/// </summary>
	public float width = 1f;

	public float height = 1f;

	public int shadowType = 1;

	public int shadowOffsetX;

	public int shadowOffsetY;

	/// <summary>
	/// The music the monster brings to the battle (NONE: none).
	/// </summary>
	public TOS.BgmId monsterBgmId;

	public Enemy(int monsterId, int level)
	{
		this.monsterId = monsterId;
		this.level = level < 1 ? 1 : level;
		SetFromMonster();
	}

	public Enemy(GameJSON.Enemy data)
	{
		monsterId = data.monsterId;
		level = data.level < 1 ? 1 : data.level;
		SetFromMonster();
		characteristic = data.characteristic;
		child = data.child == null ? null : new Enemy(data.child);
		nextEnemy = data.nextEnemy == null ? null : new Enemy(data.nextEnemy);
		dragonId = data.dragonId;
		lootItem = data.lootItem == null ? null : new Loot(data.lootItem);
		positionType = data.positionType;
		effectType = data.effectType;
		isRareAppear = data.isRareAppear != 0;
		skillList = data.skillList ?? new int[0];
		personalDialogData = data.personalDialogData ?? new string[0];
		escapeTurn = data.escapeTurn;
		singlePlayerPVEScore = data.singlePlayerPVEScore;
		offsetX = data.offsetX;
		offsetY = data.offsetY;
		guildWarHp = data.guildWarHp;
		if (data.guildWarAttack >= 0)
		{
			attack = data.guildWarAttack;
		}
		if (data.guildWarDefense >= 0)
		{
			defense = data.guildWarDefense;
		}
		if (data.guildWarAttackDuration >= 0)
		{
			attackDuration = data.guildWarAttackDuration;
		}
		if (data.extras != null)
		{
			if (data.extras.HP >= 0)
			{
				HP = data.extras.HP;
			}
			if (data.extras.attack >= 0)
			{
				attack = data.extras.attack;
			}
			if (data.extras.defense >= 0)
			{
				defense = data.extras.defense;
			}
			if (data.extras.attackDuration >= 0)
			{
				attackDuration = data.extras.attackDuration;
			}
			initAttackDuration = data.extras.initAttackDuration;
			cdLock = data.extras.cdLock;
			iconId = data.extras.iconId;
			remainAfterDefeat = data.extras.remainAfterDefeat;
		}
	}

	/// <summary>
	/// The monster's numbers at this level: HP, attack, defence grow by their per-level step, kill coins too.
	/// </summary>
	private void SetFromMonster()
	{
		if (Game.database == null || Game.database.monsters == null || !Game.database.monsters.ContainsKey(monsterId))
		{
			return;
		}
		Monster monster = Game.database.monsters[monsterId];
		int steps = level - 1;
		HP = monster.minEnemyHP + monster.incEnemyHP * steps;
		attack = monster.minEnemyAttack + monster.incEnemyAttack * steps;
		defense = monster.minEnemyDefense + monster.incEnemyDefense * steps;
		attackDuration = monster.attackDuration < 1 ? 1 : monster.attackDuration;
		killCoin = monster.baseKillCoin + monster.incKillCoin * steps;
		evolveMonsterId = monster.evolveMonsterId;
		rare = monster.rare;
		type = (int)monster.racialType;
		star = monster.star;
		width = monster.width;
		height = monster.height;
		shadowType = monster.shadowType < 1 ? 1 : monster.shadowType;
		shadowOffsetX = monster.shadowOffsetX;
		shadowOffsetY = monster.shadowOffsetY;
		monsterBgmId = (TOS.BgmId)monster.sceneBGMId;
	}
}
