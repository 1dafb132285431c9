/// <summary>
/// Skill that sets the player's HP to 1, plays a large effect in the monster's element, damages all
/// enemies in that element, then saves the game.
/// </summary>
public class ChangeHPTo1AndDamage : ActiveSkill
{
    private OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();

    public ChangeHPTo1AndDamage(float damagePercent)
    {
        _damagePercent = damagePercent;
    }

    private float _damagePercent
    {
        get { return _e_damagePercent.Value; }
        set { _e_damagePercent.Value = value; }
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        // The amount is one minus current HP, so at 250 HP it passes -249 and leaves 1.
        Labyrinth.instance.ApplyEffectToPlayer(-PlayerData.mCurrentHP + 1, false, false, null);
        SkillInstance.skillEffect.largeEffect(playerMonster.mData.mElement, playerMonster.mData.mElement);
        // Damage scales with attack: 100 attack at 1.5 percent factor deals 150.
        SkillInstance.lab.DamageAllEnemy(playerMonster.mData.mAttack * _damagePercent, playerMonster.mData.mElement, playerMonster, true, false, false, true, 8);
        RestoreGameplay.SaveGame(false);
    }
}
