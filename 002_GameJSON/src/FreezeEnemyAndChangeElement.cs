/*
 * Puts enemies under a freeze status that also carries an element change, either on every enemy or
 * only on enemies of one element. Pure-control casts also add a player-side status and a short
 * screen overlay. Activate only starts _DisplayClock, which disables the GUI buttons, applies the
 * statuses, builds the overlay and re-enables the buttons at its end. DestroyMask removes the
 * overlay pieces after the same wait they use to fade. Settings live in M*Param wrappers, with
 * flags stored as 0 or 1.
 */
using System.Collections;
using OBDEZA;
using UnityEngine;

public class FreezeEnemyAndChangeElement : EnemyStatusActiveSkill
{
    public SkillOutcome _skillOutcome;
    /// <summary>
    /// Checked in CheckCanUse before the base check.
    /// </summary>
    public readonly SkillCondition _skillConditionToActivate;
    /// <summary>
    /// Passed to each freeze status and to HurtPlayerStatus.
    /// </summary>
    public readonly SkillCondition _skillConditionToDeactivate;
    public readonly SkillCondition _skillConditionToDeactivateForEnemy;
    private IconIndex _iconIndex;
    private MIntParam _e_changeToElement = new MIntParam();
    private MFloatParam _e_attackPercent = new MFloatParam();
    private MIntParam _e_isPureControlSkill = new MIntParam(0);
    private MIntParam _e_element = new MIntParam();
    private MIntParam _e_race = new MIntParam();
    private MIntParam _e_reduceWhenAttacked = new MIntParam(0);
    private bool _isSkilloutcomeForPlayer;
    private int _type;
    public bool _isParalysis;
    /// <summary>
    /// Holds the three overlay pictures of a pure-control cast, which DestroyMask destroys
    /// together.
    /// </summary>
    public GameObject[] go = new GameObject[3];

    // freezeTurn: the turns the freeze lasts on the enemies when given (team skill 581 passes 45 with
    // numOfTurn 1); numOfTurn stays the player's side (HurtPlayerStatus).
    int _freezeTurn;

    /// <summary>
    /// element -1 targets all enemies, and any other value targets only enemies of that element.
    /// numOfTurn sets the enemy freeze length unless freezeTurn is 0 or more.
    /// </summary>
    public FreezeEnemyAndChangeElement(int numOfTurn, int changeToElement, int id = 0, float attackPercent = -1, SkillOutcome skillOutcome = null,
        SkillCondition skillConditionToActivate = null, SkillCondition skillConditionToDeactivate = null, bool isPureControlSkill = false,
        IconIndex iconIndex = IconIndex.NONE, int element = -1, int race = -1, bool reduceWhenAttacked = false, SkillCondition skillConditionToDeactivateForEnemy = null, int type = 0,
        bool isParalysis = false, int freezeTurn = -1)
    {
        _freezeTurn = freezeTurn;
        _grouping = new[] { 2 };
        _numOfTurn = numOfTurn;
        _changeToElement = changeToElement;
        _id = id;
        _attackPercent = attackPercent;
        _skillOutcome = skillOutcome;
        _skillConditionToActivate = skillConditionToActivate;
        _skillConditionToDeactivate = skillConditionToDeactivate;
        _isPureControlSkill = isPureControlSkill;
        _iconIndex = iconIndex;
        _element = element;
        _race = race;
        _reduceWhenAttacked = reduceWhenAttacked;
        _skillConditionToDeactivateForEnemy = skillConditionToDeactivateForEnemy;
        _type = type;
        _isParalysis = isParalysis;
    }

    private int _changeToElement
    {
        get => _e_changeToElement.Value;
        set => _e_changeToElement.Value = value;
    }

    private float _attackPercent
    {
        get => _e_attackPercent.Value;
        set => _e_attackPercent.Value = value;
    }

    private bool _isPureControlSkill
    {
        get => _e_isPureControlSkill.Value == 1;
        set => _e_isPureControlSkill.Value = value ? 1 : 0;
    }

    private int _element
    {
        get => _e_element.Value;
        set => _e_element.Value = value;
    }

    private int _race
    {
        get => _e_race.Value;
        set => _e_race.Value = value;
    }

    private bool _reduceWhenAttacked
    {
        get => _e_reduceWhenAttacked.Value == 1;
        set => _e_reduceWhenAttacked.Value = value ? 1 : 0;
    }

    /// <summary>
    /// When an activation condition is given it must be valid; after that, the base check decides.
    /// </summary>
    public override bool CheckCanUse()
    {
        if (_skillConditionToActivate != null)
        {
            if (!_skillConditionToActivate.IsValid())
            {
                return false;
            }
        }

        return base.CheckCanUse();
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        // Run as a coroutine so the statuses can be applied after a short wait.
        ActiveSkillControl.instance.StartCoroutine(_DisplayClock(playerMonster));
    }

    IEnumerator _DisplayClock(PlayerMonsterInstance playerMonster)
    {
        GUILibObject.DisableGUIButton();
        yield return new WaitForSeconds(0.1f);
        GUILibObject.currentGUILayer = -10;
        // A freezeTurn of 0 or more takes precedence: freezeTurn 3 with numOfTurn 2 freezes
        // enemies for 3 turns. The default of -1 falls back to numOfTurn.
        int enemyTurns = _freezeTurn >= 0 ? _freezeTurn : _numOfTurn;
        // With the element filter, each matching enemy gets its own status at once, with no
        // liveness test and no delay.
        if (_element != -1)
        {
            foreach (var enemy in Labyrinth.BattleZoneEnemy)
            {
                if (enemy.mData.mElement == _element)
                {
                    EnemyStatus.AddToSingle(enemy, new FreezeEnemyAndChangeElementStatus(playerMonster, enemyTurns, _changeToElement, _id,
                        _attackPercent, _skillOutcome, _skillConditionToDeactivate, _isPureControlSkill, _iconIndex, _reduceWhenAttacked,
                        _isParalysis));
                }
            }
        }
        else
        {
            if (_type == 0)
            {
                // Counts enemies that are not waiting to die, not dead, not hidden, and have
                // blockStatusCounter at 0 or below. Three per target are passed on, so two valid
                // enemies give 6.
                int validTarget = 0;
                for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
                {
                    if (!Labyrinth.BattleZoneEnemy[i].waitingToDie
                        && !Labyrinth.BattleZoneEnemy[i].isDead
                        && !Labyrinth.BattleZoneEnemy[i].hided
                        && Labyrinth.BattleZoneEnemy[i].blockStatusCounter <= 0)
                    {
                        validTarget++;
                    }
                }

                ActiveSkill s = new ChangePuzzleGem2AS(new int[] { 0, 2, 2, 2, 2, 3, 1 }, 5, (validTarget) * 3);
            }

            // Without the filter, every enemy gets the status through AddToAll, started as a
            // coroutine with 0.25 passed in.
            ActiveSkillControl.instance.StartCoroutine(EnemyStatus.AddToAll(0.25f, new FreezeEnemyAndChangeElementStatus(playerMonster, enemyTurns, _changeToElement,
                _id, _attackPercent, _skillOutcome, _skillConditionToDeactivate, _isPureControlSkill, _iconIndex, _reduceWhenAttacked,
                _isParalysis)));
        }

        if (_isPureControlSkill)
        {
            // Only this outcome type adds the player-side status, and it lasts _numOfTurn rather
            // than enemyTurns.
            if (_skillOutcome is SO_PlayerDamageTakenBeforeEndWholeRound)
            {
                SkillInstance.lab.AddStatus(new HurtPlayerStatus(_numOfTurn, _id, playerMonster, _skillOutcome, _skillConditionToDeactivate));
            }

            // Three white pictures are built, one on GUI layer 1 and two on layer -8. Each fades
            // its alpha to 0 over waitTime, and DestroyMask removes them after the same 2 s.
            float waitTime = 2;
            GUILibObject.currentGUILayer = 1;
            GUILib.addPic(0f, .05f, 1, .25f);
            go[0] = GUILibObject.tmpGO;
            go[0].GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1);
            go[0].AddComponent<AnimateOnce_Alpha>().init(0, waitTime);
            GUILibObject.currentGUILayer = -8;
            GUILib.addPic(0f, 0.0f, 1, .05f);
            go[1] = GUILibObject.tmpGO;
            go[1].GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1);
            go[1].AddComponent<AnimateOnce_Alpha>().init(0, waitTime);
            GUILib.addPic(0f, .30f, 1, .24444f);
            go[2] = GUILibObject.tmpGO;
            go[2].GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1);
            go[2].AddComponent<AnimateOnce_Alpha>().init(0, waitTime);

            ActiveSkillControl.instance.StartCoroutine(DestroyMask(waitTime));
        }

        // Buttons come back right after the statuses are queued, without waiting for AddToAll or
        // the overlay.
        GUILibObject.EnableGUIButton();
    }

    /// <summary>
    /// Destroys every entry in go after waitTime.
    /// </summary>
    IEnumerator DestroyMask(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        for (int i = 0; i < go.Length; i++)
        {
            Object.Destroy(go[i]);
        }
    }
}
