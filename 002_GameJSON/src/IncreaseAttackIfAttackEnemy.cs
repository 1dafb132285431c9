/*
 * Active skill that, when used, puts an IncreaseAttackIfAttackEnemyStatus onto every enemy through
 * EnemyStatus.AddToAll. It reports the growing attack multiplier as a runtime info string.
 */
using OBDEZA;
public class IncreaseAttackIfAttackEnemy : EnemyStatusActiveSkill {
	private MFloatParam _e_baseAttackRate = new MFloatParam();
    private float _baseAttackRate { get { return _e_baseAttackRate.Value; } set { _e_baseAttackRate.Value = value; } }

	private MFloatParam _e_attackRate = new MFloatParam();
    private float _attackRate { get { return _e_attackRate.Value; } set { _e_attackRate.Value = value; } }
				  
	private MFloatParam _e_maxAttackRate = new MFloatParam();
	private float _maxAttackRate { get { return _e_maxAttackRate.Value; } set { _e_maxAttackRate.Value = value; } }

	private readonly PlayerMonsterGetType _type;
	private int[] _args;

	public IncreaseAttackIfAttackEnemy (int id, int[] grouping, PlayerMonsterGetType type, int[] args, float baseAttackRate, float attaceRate, float maxAttackRate) {
		this._grouping = grouping;
		this._id = id;
		_baseAttackRate = baseAttackRate;
		_attackRate = attaceRate;
		_maxAttackRate = maxAttackRate;
		this._type = type;
		this._args = args;
		
		// Tells the UI to show GetRuntimeInfo as the current multiplier.
		SetRuntimeInfoType(SkillInstance.RuntimeInfoType.CURRENT_MULTIPLIER);
	}

	public override void Activate (PlayerMonsterInstance playerMonserInstance) {
		EnemyStatus.AddToAll(new IncreaseAttackIfAttackEnemyStatus(playerMonserInstance, _id, _grouping, _type, _args, _baseAttackRate, _attackRate, _maxAttackRate), null);
	}

	/// <summary>
	/// Searches the battle zone for this skill's status owned by the default player monster and
	/// formats its rate. The break only leaves the inner loop, so a match on a later enemy replaces
	/// an earlier one. A rate of 2 gives "2.0", 1.5 gives "1.5", and no match or zero gives "1.0".
	/// </summary>
	public override string GetRuntimeInfo () {
		string result = "1.0";

		if (_defaultPlayerMonsterInstance != null) {
			float attackRate = 0f;

			for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
				if (Labyrinth.BattleZoneEnemy[i] != null && Labyrinth.BattleZoneEnemy[i].myStatus != null) {
					for (int j = 0; j < Labyrinth.BattleZoneEnemy[i].myStatusCounter; j++) {
						if (Labyrinth.BattleZoneEnemy[i].myStatus[j] != null && Labyrinth.BattleZoneEnemy[i].myStatus[j]._playerMonsterInstance != null && Labyrinth.BattleZoneEnemy[i].myStatus[j]._playerMonsterInstance == _defaultPlayerMonsterInstance && Labyrinth.BattleZoneEnemy[i].myStatus[j] is IncreaseAttackIfAttackEnemyStatus) {
							attackRate = ((IncreaseAttackIfAttackEnemyStatus)Labyrinth.BattleZoneEnemy[i].myStatus[j]).GetAttackRate();
							break;
						}
					}
				}
			}

			if (attackRate > 0f) {

				if (attackRate % 1f == 0f) {
					result = attackRate.ToString() + ".0";
				}
				else {
					result = attackRate.ToString();
				}
			}
		}

		return result;
	}
}
