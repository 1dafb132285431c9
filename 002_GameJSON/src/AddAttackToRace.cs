public class AddAttackToRace : PartySkill
{
    int[] _enemyRace;
    int[] _playerRace;

    public AddAttackToRace(int[] enemyRace, int[] playerRace)
    {
        _enemyRace = enemyRace;
        _playerRace = playerRace;
    }

    protected override void _Activate()
    {
        // Strength grows by 0.1 for each activated monster, e.g. 3 monsters give 1.3x; the race
        // filters come from the constructor arrays.
        SkillOutcome modifyPlayerAbility = new SO_IncreaseDamageToEnemy(SO_IncreaseDamageToEnemy.Type.baseOnRace,
            _enemyRace,
            1f + _numActivatedMonsters / 10f,
            PlayerMonsterGetType.BASE_ON_RACE,
            _playerRace);

        modifyPlayerAbility.Activate();
    }
}
