 /*
  * Resets the skills of several player monsters as a boss effect, blocking input while projectile
  * and group effects play first. Activation shows the boss icon and either starts RemoveSkill at
  * once or, when the new enemy system is used, waits for the next battle-zone entry or enemy HP
  * bar change to start it. ActualActivate and RemoveSkill share the skillResetted field: once it
  * is set, a later activation no longer subscribes. An optional SkillCondition can cancel the
  * reset.
  */
 using System.Collections;
 using UnityEngine;

public class SO_RemoveAllPlayerSkill : SkillOutcome {
    #region Main
    readonly GetPlayersObj _getPlayersObj;
    int skillResetted;
    Material effectMat;
    public SO_RemoveAllPlayerSkill(GetPlayersObj getPlayersObj, float delayTime = -1, bool activateImmediately = false,SkillCondition skillCondition = null, bool isCleanMP = false) {
        _skillCondition = skillCondition;
        _getPlayersObj = getPlayersObj;
        _delayTime = delayTime;
        _activateImmediately = activateImmediately;
        _isCleanMP = isCleanMP;
    }
    /// <summary>
    /// Picks the targets at random at reset time. The count is clamped to the number of level
    /// player monsters, and no GetPlayersObj is kept.
    /// </summary>
    public SO_RemoveAllPlayerSkill(int numToBeDisable, float delayTime = -1, bool activateImmediately = false,SkillCondition skillCondition = null, bool isCleanMP = false) {
        _skillCondition = skillCondition;
        _numToBeDisable = numToBeDisable;
        _delayTime = delayTime;
        _activateImmediately = activateImmediately;
        if(_numToBeDisable>Labyrinth.LevelPlayerMonster.Count) {
            _numToBeDisable = Labyrinth.LevelPlayerMonster.Count;
        }
        _isCleanMP = isCleanMP;
    }
    int _numToBeDisable;
    float _delayTime;
    bool _activateImmediately;
    SkillCondition _skillCondition;
    bool _isCleanMP;    
    #endregion

    #region state
    protected override void _Activate() {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON029);
        if(_activateImmediately) {
            CoroutineControl.instance.StartCoroutine(RemoveSkill());
        } else {
            if (RestoreGameplay.useNewEnemy) {            
               CoroutineControl.instance.StartCoroutine(ActualActivate());
            }
        }
    }

    protected override void _DeActivate() {
        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
        SkillInstance.enemyChangedHPBarEvent -= EnterBattleZoneFunc;
        if(_skillCondition!=null) {
            _skillCondition.DeActivate();
        }
    }
    #endregion

    IEnumerator ActualActivate() {
        // Subscribes only while no reset has happened yet; nothing runs until one of the two
        // events fires.
        if(skillResetted==0){
            SkillInstance.enterBattleZoneEvent += EnterBattleZoneFunc; 
            SkillInstance.enemyChangedHPBarEvent += EnterBattleZoneFunc;
        }
        yield return null;
    }
    void EnterBattleZoneFunc() {
        // Both subscriptions are removed before starting, so the reset runs once even though
        // either event can call this.
        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc; 
        SkillInstance.enemyChangedHPBarEvent -= EnterBattleZoneFunc;
        CoroutineControl.instance.StartCoroutine(RemoveSkill());
    }

    IEnumerator RemoveSkill() {
        if(_skillCondition!=null) {
            _skillCondition.Activate(_enemyInstance);
            // A failed condition still marks the reset as done and saves, so the events are not
            // subscribed again on a later activation.
            if(!_skillCondition.IsValid()) {
                skillResetted = 1;
                RestoreGameplay.SaveGame(false); 
                yield break;
            }
        }

        // Input stays blocked from here until the final step, or until the early exit when the
        // game state is not normal.
        GUILibObject.blockControlMaskC.enabled = true;
        PlayerMonsterInstance[] toBeRestArray;
        if (_getPlayersObj!=null) {
            toBeRestArray =_getPlayersObj.Value;
        } else {
            toBeRestArray =RandLib.Shuffle(Labyrinth.LevelPlayerMonster, _numToBeDisable, 1); 
        }
        yield return new WaitForSeconds(0.5f);
        if (RestoreGameplay.gameState == GameState.NORMAL) {
            // Delays of 0.05 seconds or less are ignored, including the default of -1. The total
            // wait before the reset is 0.5 + 0.55 + 0.6 = 1.65 seconds plus this delay.
            if(_delayTime>0.05f) {
                yield return new WaitForSeconds(_delayTime);
            }
            skillResetted = 1;
            for (int a = 0; a < toBeRestArray.Length; a++) {
                GameObject gO = Instantiate(Resources.Load("BossResources/RemoveAllPlayerSkillEABossEffect")) as GameObject;
                MagicBall mB =gO.AddComponent<MagicBall>();
                // Projectiles alternate sides: even indices use 2 and odd indices use 1.
                if (a % 2 == 0) {
                    mB.leftOrRight = 2;
                } else {
                    mB.leftOrRight = 1;
                }
                mB.bonusTime = 0.2f;
                mB.InitAttackPlayer(toBeRestArray[a].myT.position, GUILib.cameraPosToGUICameraPos(_enemyInstance.GetFace().position), -1, 1, _enemyInstance, true);
            }
        } else {//if boss die, gamestate will be restart
            GUILibObject.blockControlMaskC.enabled = false;
            yield break;
        }



        yield return new WaitForSeconds(0.55f);
        GameObject EffectGroup = Instantiate(Resources.Load("RemoveActiveSkillCD/RemoveActiveSkillCDEffectGroup"), new Vector3(0, 20000, 0), Quaternion.identity) as GameObject;
        for (int a = 0; a < toBeRestArray.Length; a++) {
            EffectGroup.GetComponent<RemoveActiveSkillCDGroupEffect>().Init(toBeRestArray[a].myT.position + new Vector3(0, 0, -1), a);
        }
        Destroy(EffectGroup, 1.75f);
        Labyrinth.playerDamageDisplayHandler.EndAllDamage();

        yield return new WaitForSeconds(0.6f);
        for (int a = 0; a < toBeRestArray.Length; a++) {
            // The MP display is reset only when requested; the skill display and logic are reset
            // for every target.
            if(_isCleanMP) {
                toBeRestArray[a].ResetMPSkillDisplay();
            }
             toBeRestArray[a].ResetSkillDisplay();
            toBeRestArray[a].ResetSkillLogic();
        }

        RestoreGameplay.SaveGame(false);
        GUILibObject.blockControlMaskC.enabled = false;
    }
}
