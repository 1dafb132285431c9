/// <summary>
/// Plain data for one enemy's battle state: HP and HP bars left, readiness, position, statuses,
/// attribute and trait ids, evolution and escape flags.
/// </summary>
public class TmpEnemyInfo{
	public int numHPBarLeft=0;
	public float currentHP;
	public int readyRound;
	public int numOfStatus;
	public int monsterIndex;
	public int level;
	public float startX;
	public float offSetY;
	public EnemyStatus[] enemyStatus;
	public int evolved =0;
	public int[] enemyAttribute;
	public int[] enemyTrait;
	public int currentEscapeTurn;
	public bool isEscaped = false;
	public bool escapedThisTurn = false;
	public bool[] personalContentTriggered;
}
