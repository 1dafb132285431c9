/*
 * On activation, this outcome plays the basic active skill sound and adds a RemoveGem_Status to
 * the labyrinth. The status is built from the caster and all the stored settings, including the
 * success and failure outcomes. From then on, the status carries the effect.
 */
using MH = OBDEZA;

public class SO_EraseGemForOutcome : SkillOutcome
{
    public readonly SkillOutcome _success_SO;
    public readonly SkillOutcome _fail_SO;
    public readonly GemStatus _gemStatus;
    public readonly int _amountPerRound;
    public readonly int _type;
    readonly int _numOfTurn;
    readonly int _id;
    public SO_EraseGemForOutcome(int numOfTurn, GemStatus gemStatus, int amountPerRound, int type, SkillOutcome success_SO, SkillOutcome fail_SO, int id)
    {
        _gemStatus = gemStatus;
        _amountPerRound = amountPerRound;
        _type = type;
        _success_SO = success_SO;
        _fail_SO = fail_SO;
        _numOfTurn = numOfTurn;
        _id = id;
    }

    protected override void _Activate()
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);
        Labyrinth.instance.AddStatus(new RemoveGem_Status(_caster, _numOfTurn, _id, _gemStatus, _amountPerRound, _type, _success_SO, _fail_SO), true);
    }

    /// <summary>
    /// Deactivation does nothing, so the added status is not removed by this outcome.
    /// </summary>
    protected override void _DeActivate()
    {

    }
}
