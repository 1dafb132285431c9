
/// <summary>
/// _rate stores the extra share, so a rate of 1.5 becomes 0.5. With no selector, the extra heal is
/// _rate times the display's aim value minus its off value. With a selector, it sums the selected
/// monsters' gem-eating heals for the round and scales each heal up by rate. That sum is then
/// multiplied by _rate and by the combo factor. A non-positive result heals nothing, and
/// ForecActivate runs _Activate directly.
/// </summary>
public class SO_RecoverUp : SkillOutcome {

    EnemyAttributeType _type;
    float _rate;

    readonly GetPlayersObj _getPlayersObj;

    public SO_RecoverUp(float rate, GetPlayersObj getPlayersObj = null) {
        _rate = rate - 1;
        _getPlayersObj = getPlayersObj;
    }

    public void ForecActivate() {
        _Activate();
    }

    protected override void _Activate() {
        float hpUpPhase3 = (Labyrinth.playerHealingDisplayHandler.aimDisplay - Labyrinth.playerHealingDisplayHandler.offDisplay) * _rate;
        if (_getPlayersObj != null) {
            hpUpPhase3 = 0;
            PlayerMonsterInstance[] pmis = _getPlayersObj.Value;
            if (pmis != null) {
                for (int i = 0; i < pmis.Length; ++i) {
                    hpUpPhase3 += pmis[i].healHPByEatGemThisRound;
                    pmis[i].healHPByEatGemThisRound *= (1 + _rate);
                }

                hpUpPhase3 *= _rate * (1 + Puzzle.protectedData.comboHeartMultiplier * (Puzzle.protectedData.comboTextCounter + Puzzle.instance.extraCombo));
            }
        }
        Labyrinth.playerHealingDisplayHandler.GetHeal(hpUpPhase3 > 0 ? hpUpPhase3 : 0);
    }

    protected override void _DeActivate() {
        
    }
}
