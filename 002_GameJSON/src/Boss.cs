/*
 * Defines boss enemy attributes, each a NewEnemyAttribute subclass that subscribes handlers to
 * static SkillInstance events in _Activate and removes them in _DeActivate. The damage handlers
 * get damage by ref, and each one caps, scales or clamps it, mostly only for the enemy in
 * _enemyInstance. One attribute plays a timed coroutine sequence that resets player monster skills
 * and persists a done flag through Save and Load. The others gate damage on player HP, on
 * same-element level 2 gems, or on eating listed gem elements each round, or keep the boss alive
 * while its HP is above a threshold. Coroutines run on CoroutineControl.instance, so they do not
 * depend on the attribute being a MonoBehaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using OBDEZA;

/// <summary>
/// Resets the skills (and optionally the MP skill display) of chosen player monsters once per
/// enemy, either at activation or at the first battle zone entry or HP bar change.
/// </summary>
public class RemoveAllPlayerSkillEA : NewEnemyAttribute
{
    GetPlayersObj _getPlayersObj;
    /// <summary>
    /// 0 means the reset is still pending and 1 means it has been done or skipped because the
    /// condition failed; this value is written by Save and restored by Load.
    /// </summary>
    int skillResetted = 0;
    Material effectMat;
    /// <summary>
    /// Only used when _getPlayersObj is null, as the number of random player monsters to reset.
    /// </summary>
    int _numToBeDisable;
    /// <summary>
    /// Values at or below 0.05 skip the extra wait, and this includes the default of -1.
    /// </summary>
    float _delayTime;
    bool _activateImmediately;
    SkillCondition _skillCondition;
    bool _isCleanMP;
    /// <summary>
    /// Targets come from getPlayersObj.Value, which is read when the removal runs rather than here.
    /// </summary>
    public RemoveAllPlayerSkillEA(GetPlayersObj getPlayersObj, float delayTime = -1f, bool activateImmediately = false, SkillCondition skillCondition = null, bool isCleanMP = false)
    {
        _skillCondition = skillCondition;
        _getPlayersObj = getPlayersObj;
        _delayTime = delayTime;
        _activateImmediately = activateImmediately;
        _isCleanMP = isCleanMP;
    }
    /// <summary>
    /// Random-target form; the count is clamped to the number of player monsters in the level, so 7
    /// requested with 5 monsters becomes 5. Labyrinth.LevelPlayerMonster must therefore be filled
    /// before construction.
    /// </summary>
    public RemoveAllPlayerSkillEA(int numToBeDisable, float delayTime = -1f, bool activateImmediately = false, SkillCondition skillCondition = null, bool isCleanMP = false)
    {
        _skillCondition = skillCondition;
        _numToBeDisable = numToBeDisable;
        _delayTime = delayTime;
        _activateImmediately = activateImmediately;
        if(_numToBeDisable > Labyrinth.LevelPlayerMonster.Count){
            _numToBeDisable = Labyrinth.LevelPlayerMonster.Count;
        }
        _isCleanMP = isCleanMP;
    }
    /// <summary>
    /// Both branches require RestoreGameplay.useNewEnemy; without it only the icon is shown.
    /// Immediate mode starts the removal now, otherwise it waits for one of the two events.
    /// </summary>
    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON029);
        if(_activateImmediately && RestoreGameplay.useNewEnemy){
            CoroutineControl.instance.StartCoroutine(RemoveSkill());
        }else if(RestoreGameplay.useNewEnemy){
            CoroutineControl.instance.StartCoroutine(ActualActivate());
        }
    }
    /// <summary>
    /// Unsubscribing both triggers keeps a pending removal from firing after deactivation; removing
    /// a handler that was never added leaves the event unchanged.
    /// </summary>
    protected override void _DeActivate()
    {
        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
        SkillInstance.enemyChangedHPBarEvent -= EnterBattleZoneFunc;
        if(_skillCondition != null){
            _skillCondition.DeActivate();
        }
    }
    /// <summary>
    /// Only subscribes the trigger and finishes at once; the skillResetted check stops a reset that
    /// was already applied from being armed again after Load.
    /// </summary>
    IEnumerator ActualActivate(){   
        if(skillResetted == 0)
        {
            SkillInstance.enterBattleZoneEvent += EnterBattleZoneFunc;
            SkillInstance.enemyChangedHPBarEvent += EnterBattleZoneFunc;
        }
        yield break;
    }
    /// <summary>
    /// The first of the two events removes the handler from both, so the removal starts once even
    /// if both events fire.
    /// </summary>
    void EnterBattleZoneFunc(){
        SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
        SkillInstance.enemyChangedHPBarEvent -= EnterBattleZoneFunc;
        CoroutineControl.instance.StartCoroutine(RemoveSkill());
    }
    /// <summary>
    /// Runs the sequence: condition check, input block, target choice, 0.5 s wait, game state
    /// check, optional delay, magic balls, 0.55 s, skill CD effect group, 0.6 s, then reset, save
    /// and unblock. Without any delay this takes at least 1.65 s.
    /// </summary>
    IEnumerator RemoveSkill()
    {
        if(_skillCondition != null){
            _skillCondition.Activate(_enemyInstance);
            // A failed condition still marks the reset as done and saves, so a reload does not try
            // again; input has not been blocked yet on this path.
            if(!_skillCondition.IsValid()){
                skillResetted = 1;
                RestoreGameplay.SaveGame(false);
                yield break;
            }
        }
        // Blocks player input for the whole sequence; every later exit, both the inactive-game
        // branch and the normal end, disables it again.
        GUILibObject.blockControlMaskC.enabled = true;
        PlayerMonsterInstance[] toBeRestArray;
        if(_getPlayersObj != null){
            toBeRestArray = _getPlayersObj.Value;
        }else{
            toBeRestArray = RandLib.Shuffle(Labyrinth.LevelPlayerMonster,_numToBeDisable,1);
        }

        yield return new WaitForSeconds(0.5f);
        // If the game stopped being active during the first wait, the sequence ends with no reset
        // and skillResetted stays unchanged.
        if(RestoreGameplay.gameState == GameState.ACTIVE)
        {
            if(_delayTime > 0.05f){
                yield return new WaitForSeconds(_delayTime);
            }
            // Set before the visual effects, so the flag is already 1 for any save made after this
            // point.
            skillResetted = 1;
            for(int i = 0;i < toBeRestArray.Length;i++)
            {
                MagicBall magicBall = ((GameObject)(GameObject.Instantiate(Resources.Load("BossResources/RemoveAllPlayerSkillEABossEffect")))).AddComponent<MagicBall>();
                // Indices 0, 2, 4 get side 2 and 1, 3, 5 get side 1, so consecutive balls
                // alternate.
                if(i % 2 == 0){
                    magicBall.leftOrRight = 2;
                }else{
                    magicBall.leftOrRight = 1;
                }
                magicBall.bonusTime = 0.2f;
                // Each ball goes from the player monster's position to the enemy face, converted
                // into GUI camera coordinates.
                magicBall.InitAttackPlayer(toBeRestArray[i].myT.position,GUILib.cameraPosToGUICameraPos(_enemyInstance.GetFace().position),-1f, 1, _enemyInstance,true);
            } 
        }else{
            GUILibObject.blockControlMaskC.enabled = false;
            yield break;
        }
        yield return new WaitForSeconds(0.55f);

        // One group object is created at y 20000 and then placed per target through Init with the
        // target index; it is destroyed after 1.75 s.
        GameObject EffectGroup = GameObject.Instantiate(Resources.Load("RemoveActiveSkillCD/RemoveActiveSkillCDEffectGroup"),new Vector3(0f,20000f,0f),Quaternion.identity) as GameObject;
        for(int i = 0;i < toBeRestArray.Length;i++)
        {
            // Each target's effect is offset by -1 on z from the monster position.
            EffectGroup.GetComponent<RemoveActiveSkillCDGroupEffect>().Init(toBeRestArray[i].myT.position + new Vector3(0,0,-1),i);
        }
        GameObject.Destroy(EffectGroup,1.75f);
        Labyrinth.playerDamageDisplayHandler.EndAllDamage();
        yield return new WaitForSeconds(0.6f);

        for(int i = 0;i < toBeRestArray.Length;i++)
        {
            // The MP display is reset only when _isCleanMP; the skill display and skill logic are
            // always reset.
            if(_isCleanMP){
                toBeRestArray[i].ResetMPSkillDisplay();
            }
            toBeRestArray[i].ResetSkillDisplay();
            toBeRestArray[i].ResetSkillLogic();
        }
        // Saving after the reset stores skillResetted as 1, so reloading does not repeat it.
        RestoreGameplay.SaveGame(false);
        GUILibObject.blockControlMaskC.enabled = false;
    }
    /// <summary>
    /// Writes the value 1 and then skillResetted, which moves saveArrayCounter forward by two; Load
    /// reads the flag from index 0 of the array it is given.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 1;
        saveArray[saveArrayCounter++] = skillResetted;
    }
    /// <summary>
    /// A null array means there is no saved state and is treated as pending. A pending reset is
    /// rearmed through the events, even when _activateImmediately was set.
    /// </summary>
    public override void Load(int[] saveArray)
    {
        if(saveArray == null){
            skillResetted = 0;
        }else{
            skillResetted = saveArray[0];
        }
        if(skillResetted == 0)
        {
            CoroutineControl.instance.StartCoroutine(ActualActivate());
        }
    }
}
/// <summary>
/// Caps damage to enemies at 1 unless the player's HP ratio is at or below belowHPPercent; the
/// handler does not compare its enemyInstance argument, so the cap covers damage to any enemy.
/// </summary>
public class CanOnlyDamageIfBelowHP : NewEnemyAttribute
{
    /// <summary>
    /// Compared with current HP divided by max HP; for example, 0.3 allows full damage only at or
    /// below 30% HP.
    /// </summary>
    float belowHPPercent;
    bool canDamage;
    public CanOnlyDamageIfBelowHP(float belowHPPercent)
    {
        this.belowHPPercent = belowHPPercent;
    }
    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON045);
        SkillInstance.fingerUpEvent += FingerUpFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
    }
    protected override void _DeActivate()
    {
        SkillInstance.fingerUpEvent -= FingerUpFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
    }
    /// <summary>
    /// Takes a snapshot at finger release, so in the player round the HP at that moment decides;
    /// for example, 900 of 1000 gives 0.9, which is above 0.3, so canDamage becomes false.
    /// </summary>
    public void FingerUpFunc()
    {
        if((PlayerData.mCurrentHP / PlayerData.mMaxHP) > belowHPPercent){
            canDamage = false;
        }else{
            canDamage = true;
        }
    }
    /// <summary>
    /// Uses the finger-up snapshot in the player round and the live HP ratio otherwise. Only damage
    /// above 1 is lowered, and oldDamage is left as it is.
    /// </summary>
    private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting, int attackType)
    {
        if(Puzzle.duringPlayerRound){
            if(!canDamage && damage > 1){
                damage = 1;
            }
        }else{
            if((PlayerData.mCurrentHP / PlayerData.mMaxHP) > belowHPPercent && damage > 1){
                damage= 1;
            }
        }
    }
}
/// <summary>
/// Limits this enemy to 1 damage unless the hit's element is the enemy's element, a level 2 gem of
/// that element was erased this round, and the attack is not type 1; shield visuals show blocked
/// and breaking hits.
/// </summary>
public class OnlySameElementLv2CanDamage:NewEnemyAttribute{
    /// <summary>
    /// The prefabs are loaded by field initializers when the attribute is constructed.
    /// </summary>
    GameObject sheild_preb = Resources.Load("SheildEffectSet") as GameObject;
    GameObject lv2CanAttack_preb = Resources.Load("Lv2CanHitEffect") as GameObject;
    Vector3 _enemyPosGUI;
    Vector3 effectPos;
    float effectScale;
    GameObject sheild;
    GameObject lv2CanAttack_go;
    /// <summary>
    /// Set by a qualifying hit, used once to start the shield break, and then cleared.
    /// </summary>
    bool canDamage;
    public OnlySameElementLv2CanDamage()
    {
        
    }
    protected override void _Activate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += _theFunction;
        SkillInstance.useSkillEvent += Effect;
        SkillInstance.performPlayerAttackEvent += Effect3;
        SkillInstance.finishDamageEnemyEvent += Efefct2;
        // BuildEffect waits on CoroutineControl.wait1 first, so the position and scale fields
        // assigned below are ready before it instantiates anything.
        CoroutineControl.instance.StartCoroutine(BuildEffect());
        _enemyPosGUI = GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos);
        effectPos = GUILib.cameraPosToGUICameraPos(BriviriaParticleBank.instance.EffectPos_T.position);
        // For example, heightPortion 2 gives a scale of 0.5, and 6 gives 1.5, which is capped to
        // 1.
        effectScale = _enemyInstance.mData.heightPortion / 4f;
        if(effectScale > 1f){
            effectScale = 1f;
        }
    }
    protected override void _DeActivate()
    {
        if(_enemyInstance != null && _enemyInstance.mData != null){
            effectScale = _enemyInstance.mData.heightPortion / 4f;
            if(effectScale > 1f){
                effectScale = 1f;
            }
        }
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _theFunction;
        SkillInstance.useSkillEvent -= Effect;
        SkillInstance.performPlayerAttackEvent -= Effect3;
        SkillInstance.finishDamageEnemyEvent -= Efefct2;
        SkillInstance.endBattleZoneEvent -= DeActivate;
        SkillInstance.exitGameplayEvent -= DeActivate;
    }
    /// <summary>
    /// Worked case: enemy element 2, hit element 2, a level 2 gem of element 2 erased, attack type
    /// not 1, so damage passes and the shield breaks. A hit of element 3 sets both damage and
    /// oldDamage to 1.
    /// </summary>
    void _theFunction(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        if(_enemyInstance == null)
        {
            DeActivate();
            return;
        }
        if(enemyInstance == _enemyInstance)
        {
            if(!Puzzle.haveErasedLv2EachRound[element] || element != _enemyInstance.mData.mElement || AttackType.IsAttackType(1,attackType))
            {
                if(damage > 1 || oldDamage > 1){
                    oldDamage = damage = 1;
                }
            }
            else if(Puzzle.haveErasedLv2EachRound[element] && element == _enemyInstance.mData.mElement){
                canDamage = true;
            }
            if(canDamage){
                // Stage 3 marks a shield that is already breaking, so DestroySheild is not started
                // twice.
                if(sheild != null && sheild.GetComponent<SheildControl>().stage != 3){
                    CoroutineControl.instance.StartCoroutine(DestroySheild(enemyInstance, damage));
                }
                canDamage = false;
            }
            // When this hit would leave at most 0.01 HP, or is an instant kill, and the enemy does
            // not evolve, the Lv2CanHitEffect component is enabled.
            if(enemyInstance.mData.mCurrentHP - damage <= 0.01f||enemyInstance.isInstantKill){

                if(!_enemyInstance.mData.haveEvolution){
                    RemoveEffect();
                }
            }
        }
    }
    /// <summary>
    /// Only attack skills build a shield, and only when none exists; it starts fading after 1.3 s.
    /// </summary>
    void Effect(ActiveSkill activeSkill = null)
    {
        if(activeSkill.isAttackSkill&&sheild == null)
        {
            sheild = GameObject.Instantiate(sheild_preb,new Vector3(_enemyPosGUI.x ,_enemyPosGUI.y ,effectPos.z) ,Quaternion.identity) as GameObject;
            sheild.GetComponent<SheildControl>().SetEffect(_enemyInstance.mData.mElement,true);
            // Moves the shield onto GUI layer -14; the z scale is halved relative to x and y.
            sheild.transform.position = new Vector3(sheild.transform.position.x ,sheild.transform.position.y , GUILib.getLayerZPos(-14));
            sheild.transform.localScale = new Vector3(sheild.transform.localScale.x * effectScale,sheild.transform.localScale.y * effectScale,sheild.transform.localScale.z * effectScale/2);
            CoroutineControl.instance.StartCoroutine(RemoveSheild(1.3f));
        }
    }
    /// <summary>
    /// After gems were eaten, each player attack creates a new shield and stores it in sheild, with
    /// the fade starting after 2 s.
    /// </summary>
    void Effect3()
    {
        if(Puzzle.haveEatenGem)
        {
            sheild = GameObject.Instantiate(sheild_preb,new Vector3(_enemyPosGUI.x ,_enemyPosGUI.y ,effectPos.z) ,Quaternion.identity) as GameObject;
            sheild.GetComponent<SheildControl>().SetEffect(_enemyInstance.mData.mElement,true);
            sheild.transform.position = new Vector3(sheild.transform.position.x ,sheild.transform.position.y , GUILib.getLayerZPos(-14));
            sheild.transform.localScale = new Vector3(sheild.transform.localScale.x * effectScale,sheild.transform.localScale.y * effectScale,sheild.transform.localScale.z * effectScale/2);
            CoroutineControl.instance.StartCoroutine(RemoveSheild(2f));

        }
    }
    void Efefct2(ref float delayTime)
    {
        CoroutineControl.instance.StartCoroutine(RemoveSheild(1f));    
    }
    /// <summary>
    /// Sets stage 2 after the given time, and 1.5 s later clears any unused canDamage.
    /// </summary>
    IEnumerator RemoveSheild(float time)
    {
        yield return new WaitForSeconds(time);
        if(sheild != null){
            sheild.GetComponent<SheildControl>().stage = 2;
        }
        yield return new WaitForSeconds(1.5f);
        canDamage = false;
    }
    IEnumerator BuildEffect()
    {
        yield return CoroutineControl.wait1;
        lv2CanAttack_go = GameObject.Instantiate(lv2CanAttack_preb,new Vector3(_enemyPosGUI.x ,_enemyPosGUI.y ,effectPos.z) ,Quaternion.identity) as GameObject;
        lv2CanAttack_go.transform.position = new Vector3(lv2CanAttack_go.transform.position.x ,lv2CanAttack_go.transform.position.y , GUILib.getLayerZPos(-14));
        lv2CanAttack_go.transform.localScale = new Vector3(lv2CanAttack_go.transform.localScale.x * effectScale/2,lv2CanAttack_go.transform.localScale.y * effectScale/2,lv2CanAttack_go.transform.localScale.z * effectScale);
        lv2CanAttack_go.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
    }
    void RemoveEffect()
    {
        if(lv2CanAttack_go != null){
            lv2CanAttack_go.GetComponent<Lv2CanHitEffect>().enabled = true;
        }
    }
    /// <summary>
    /// After 0.25 s, switches the shield to stage 3, updates its rendering and plays the "Break"
    /// animation.
    /// </summary>
    IEnumerator DestroySheild(EnemyInstance enemyInstance, float damage){
        yield return new WaitForSeconds(0.25f);
        if(sheild.gameObject != null)
        {
            sheild.GetComponent<SheildControl>().stage = 3;
            sheild.GetComponent<SheildControl>().ChangeRender();
            sheild.GetComponent<SheildControl>().sheild_go.GetComponent<Animation>().Play("Break");
        }
    }
}
/// <summary>
/// Scales damage to this enemy by _otherDamagePercent and sets ignoreElement whenever the hit's
/// element is not better than the enemy's current element.
/// </summary>
public class AlterElementDamageEA : NewEnemyAttribute
{
    float _otherDamagePercent;
    public AlterElementDamageEA(float oppositeDamgePercent, float otherDamagePercent)
    {
        _otherDamagePercent = otherDamagePercent;
    }
    protected override void _Activate()
    {
        // The icon follows the original element 1 to 5; any other value shows no icon, while the
        // damage check uses the current mElement.
        switch (_enemyInstance.mData.mOriElement)
        {
            case 1:
                _enemyInstance.DisplayBossIcon(IconIndex.ICON038);
                break;
            case 2:
                _enemyInstance.DisplayBossIcon(IconIndex.ICON037);
                break;
            case 3:
                _enemyInstance.DisplayBossIcon(IconIndex.ICON039);
                break;
            case 4:
                _enemyInstance.DisplayBossIcon(IconIndex.ICON041);
                break;
            case 5:
                _enemyInstance.DisplayBossIcon(IconIndex.ICON040);
                break;
        }
        SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
    }
    protected override void _DeActivate()
    {
        SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
    }
    void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting,int attackType = -1)
    {
        if(enemyInstance == _enemyInstance)
        {
            // For example, with a multiplier of 0.5, a non-advantaged 1000 hit becomes 500;
            // advantaged hits are left as they are.
            if(!Element.IsBetterThan(element, enemyInstance.mData.mElement))
            {
                ignoreElement = true;
                damage = damage * _otherDamagePercent;
            }
        }
    }
}
/// <summary>
/// Each round the player must eat gems of every element in _elementArray (level 2 gems for elements
/// in _lv2GemElement); until then hits on this enemy deal 1, and at the end of the round uneaten
/// elements hurt the player and heal the enemy.
/// </summary>
public class EatSomeElementGemCanAttack:NewEnemyAttribute{

    GameObject fragmentPetal_Prefab = Resources.Load("EatSomeElementGemCanDamage/LotusField/LotusFieldBreak") as GameObject;
    GameObject petal_GO = Resources.Load("EatSomeElementGemCanDamage/LotusField/LotusField") as GameObject;
    Material lotus_Mat = Resources.Load("EatSomeElementGemCanDamage/LotusField/Materials/LotusField1_uv") as Material;
    UnityEngine.Texture berakTex = Resources.Load("EatSomeElementGemCanDamage/LotusField/Materials/LotusField1_uv_T256_RGB4_C 2") as UnityEngine.Texture;
    GameObject breakEffect = Resources.Load("EatSomeElementGemCanDamage/BreakParticle") as GameObject;
    int[] _lv2GemElement;
    IconIndex _iconIndex;

    int[] _elementArray;
    bool[] _elementEat;
    GameObject fieldEffect;
    LotusFieldControl lotusFieldControl;
    float effectScale;
    bool _heartGemEaten;
    List<int> _lv2GemElementEaten;
    public EatSomeElementGemCanAttack(int[] elementArray, int[] lv2GemElement, int elementCount = 0, int eachElementDamage = 0, float healPercent = 0, IconIndex iconIndex = IconIndex.NONE)
    {
        _elementArray = elementArray;
        _elementCount = elementCount;
        _lv2GemElement = lv2GemElement;
        _eachElementDamage = eachElementDamage;
        _healPercent = healPercent;
        _iconIndex = iconIndex;
    }
    /// <summary>
    /// The three properties below read and write through these wrapper objects rather than plain
    /// fields.
    /// </summary>
    MIntParam _e_elementCount = new MIntParam();
    MIntParam _e_eachElementDamage = new MIntParam();
    MFloatParam _e_healPercent = new MFloatParam();
    int _elementCount{
        get{return _e_elementCount.Value;}
        set{_e_elementCount.Value = value;}
    }
    int _eachElementDamage{
        get{return _e_eachElementDamage.Value;}
        set{_e_eachElementDamage.Value = value;}
    }
    float _healPercent{
        get { return _e_healPercent.Value; }
        set { _e_healPercent.Value = value; }
    }
    protected override void _Activate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += CheckEatGem;
        SkillInstance.eatGemEvent += EffectForEffectGem;
        SkillInstance.endWholeRoundEvent += RemoveEffect;
        SkillInstance.startMoveGemEvent += InitEffect;
        // Parallel to _elementArray: _elementEat[i] is true once _elementArray[i] has been eaten
        // this round.
        _elementEat = new bool[_elementArray.Length];
        effectScale = _enemyInstance.mData.heightPortion / 2f;
        _lv2GemElementEaten = new List<int>();
        if(_iconIndex != IconIndex.NONE){
            _enemyInstance.DisplayBossIcon(_iconIndex);
        }else if(_lv2GemElement.Length > 0){
            _enemyInstance.DisplayBossIcon(IconIndex.ICON190);
        }else{
            _enemyInstance.DisplayBossIcon(IconIndex.ICON094);
        }
    }
    protected override void _DeActivate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= CheckEatGem;
        SkillInstance.eatGemEvent -= EffectForEffectGem;
        SkillInstance.endWholeRoundEvent -= RemoveEffect;
        SkillInstance.startMoveGemEvent -= InitEffect;
        RemoveEffect();
    }
    void CheckEatGem(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        // When every element has been eaten, the lotus bursts and damage is left unchanged, before
        // the enemy check.
        if(_elementArray.ToList().All(e => _elementEat[_elementArray.ToList().IndexOf(e)]))
        {
            lotusFieldControl.Brust();
            return;
        }
        if(enemyInstance == _enemyInstance){
            // Modified path, only used with all 5 elements and a positive rate: a hit whose
            // element is in range passes at the rate, capped at 1. For example, rate 0.4 turns
            // 1000 into 400, and rate 1.5 is treated as 1.
            float myRate = EnemyAttribute.GetModifyEnemeyAttributeRate(EnemyAttributeType.eatSomeElementGemCanAttack_5);
            if(_elementArray.Length == 5 && attacker != null && myRate > 0)
            {
                bool haveElement = false;
                if(_lv2GemElement == null || Array.IndexOf(_lv2GemElement,element) == -1){
                    // Once a heart gem is eaten the range shrinks from 1–6 to 1–5, so an element 6
                    // hit only counts through the Element1AlsoActAsElement table.
                    for(int i = 1;i <= (_heartGemEaten ? 5 : 6);i++){
                        if(i == element || (Element1AlsoActAsElementTotal.instance != null && Element1AlsoActAsElementTotal.instance.element1AlsoActAsElementList[i,element] > 0)){
                            haveElement = true;
                        }
                    }
                }else{
                    // Level 2 elements count only if a level 2 gem of element i was eaten this
                    // round.
                    for(int i = 1;i <= (_heartGemEaten ? 5 : 6);i++){
                        if(_lv2GemElementEaten.Contains(i)){
                            if(i == element || (Element1AlsoActAsElementTotal.instance != null && Element1AlsoActAsElementTotal.instance.element1AlsoActAsElementList[i,element] > 0)){
                                haveElement = true;
                            }
                        }
                    }
                }
                if(haveElement)
                {
                    if(myRate >= 1){
                        myRate = 1;
                    }
                    damage = damage * myRate;
                    return;
                }
                if(damage > 1)
                {
                    damage = 1;
                    return;
                }
            }
            // On the default path any uneaten slot sets damage to exactly 1; once all are eaten
            // the lotus bursts, except during test calculations.
            for(int i = 0; i < _elementArray.Length; i++)
            {
                if(_elementEat[i] == false)
                {
                    damage = 1;
                    return;
                }
            }
            if(isTesting == false){
                lotusFieldControl.Brust();
            }
        }
    }
    /// <summary>
    /// Runs when gem movement starts. With a nonzero _elementCount it picks that many distinct
    /// elements from 1–5 each time, for example three different ones for a count of 3. It then
    /// builds the lotus field if none exists.
    /// </summary>
    void InitEffect()
    {
        if(_elementCount != 0){
            List<int> allElement = new List<int>(){1,2,3,4,5};
            _elementArray = new int[_elementCount];
            for(int i = 0;i < _elementArray.Length;i++)
            {
                int rand = allElement[RandLib.Range(0,allElement.Count,i)];
                _elementArray[i] = rand;
                allElement.Remove(rand);
            }        
            // The array is only reallocated when the length changes; otherwise the flags cleared
            // by RemoveEffect are kept.
            if(_elementEat.Length != _elementArray.Length){
                _elementEat = new bool[_elementArray.Length];
            }
        }
        if(lotusFieldControl == null)
        {
            if(fieldEffect != null){
                GameObject.Destroy(fieldEffect);
            }
            fieldEffect = new GameObject();
            fieldEffect.transform.eulerAngles = _enemyInstance.monsterFaceT.eulerAngles;
            fieldEffect.transform.position = _enemyInstance.effectPos;
            fieldEffect.AddComponent<LotusFieldControl>();
            lotusFieldControl = fieldEffect.GetComponent<LotusFieldControl>();
            lotusFieldControl.Init(_elementArray,effectScale,fragmentPetal_Prefab,petal_GO,lotus_Mat,berakTex,breakEffect,_lv2GemElement);
        }
    }
    /// <summary>
    /// Round end: counts uneaten slots and clears all flags, then, if the player moved, applies
    /// penalties scaled by that count and removes the lotus so InitEffect builds a fresh one.
    /// </summary>
    void RemoveEffect()
    {
        int numberToBeRemoveEach = 0;
        for(int i = 0; i < _elementArray.Length; i++){
            if(!_elementEat[i])
            {
                numberToBeRemoveEach++;
            }
            _elementEat[i] = false;
        }
        _lv2GemElementEaten = new List<int>();
        _heartGemEaten = false;
        if(Puzzle.protectedData.haveMoved && numberToBeRemoveEach > 0){
            if(_eachElementDamage > 0){
                // Passes the negated product of _eachElementDamage and the number of uneaten
                // slots.
                Labyrinth.instance.MinusPlayerHP(-_eachElementDamage * numberToBeRemoveEach, false, false);
            }
            if(_healPercent > 0){
                // Heal clamped to missing HP: max 10000, current 9000, 0.05 and 3 uneaten gives
                // 1500, cut to 1000.
                float healResult = _enemyInstance.mData.mMaxHP * _healPercent * numberToBeRemoveEach;
                if(healResult > _enemyInstance.mData.mMaxHP - _enemyInstance.mData.mCurrentHP){
                    healResult = _enemyInstance.mData.mMaxHP - _enemyInstance.mData.mCurrentHP;
                }
                _enemyInstance.Heal(healResult);
            }
        }
        
        // The block object returned by AddBlock is destroyed after 0.4 s.
        GameObject.Destroy(SkillInstance.AddBlock(),0.4f);
        if(lotusFieldControl != null)
        {
            lotusFieldControl.RemoveEffect();
            lotusFieldControl = null;
        }
    }
    /// <summary>
    /// Called for each eaten gem: an element 6 gem marks the heart, and level 2 gems record their
    /// element. Each slot whose element matches is broken and marked eaten, and only when
    /// originalElement is -1.
    /// </summary>
    void EffectForEffectGem(int magnitude, int numOfLv2, int element, Vector3 eatPos, bool fullCharge, ref float percent, ref float additionalPercentToMagnitude, int originalElement, bool countAsActualErased)
    {
        if(element == 6)
        {
            _heartGemEaten = true;
        }
        if(numOfLv2 > 0){
            _lv2GemElementEaten.Add(element);
        }
        for(int i = 0; i < _elementArray.Length; i++)
        {
            // For elements listed as level 2, a matching gem counts only when numOfLv2 is above 0.
            if(Array.IndexOf(_lv2GemElement,element) != -1){
                if((originalElement == -1 && element == _elementArray[i] && numOfLv2 > 0) || 
                (Puzzle.haveActualErasedLv2EachRound[i] == true && _elementEat[i]== true))
                {
                    lotusFieldControl.Break(i);
                    _elementEat[i] = true;
                }
            }
            else if((originalElement == -1 && element == _elementArray[i]) ||
            (Puzzle.haveActualErasedEachRound[i] == true && _elementEat[i]== true))
            {
                lotusFieldControl.Break(i);
                _elementEat[i] = true;
            }
        }
    }
}
/// <summary>
/// Keeps the enemy alive at 1 HP against a lethal hit while canActive is true, meaning HP was at or
/// above the _hpCanSurvive fraction at the last check.
/// </summary>
public class CanSurviveWhenHPOverEA : NewEnemyAttribute
{
    float _hpCanSurvive;
    bool canActive;
    bool _returnHpIsOne;
    bool useskill;
    bool hurt;
    float _healPercent;
    public CanSurviveWhenHPOverEA(float hpCanSurvive, bool returnHpIsOne, float healPercent = 0f)
    {
        _hpCanSurvive = hpCanSurvive;
        _returnHpIsOne = returnHpIsOne;
        _healPercent = healPercent;
    }

    protected override void _Activate()
    {
        
        _enemyInstance.DisplayBossIcon(IconIndex.ICON099);
        // For example, with threshold 0.5 and max 10000, activation at 6000 HP sets canActive.
        if(_enemyInstance.mData.mCurrentHP >= _enemyInstance.mData.mMaxHP * _hpCanSurvive){
            canActive = true;
        }
        // Adds a heal equal to the negated damage times _healPercent on damage to the player,
        // skipped for test calculations.
        if(_returnHpIsOne){
            SkillInstance.alterToPlayerDamageEvent += EnemyHeal;
        }

        SkillInstance.alterToEnemyDamageAfterDefenceEvent += DieFunc;
        SkillInstance.endWholeRoundEvent += CheckHp;
        SkillInstance.useSkillEvent += UseSkill;
    }
    void UseSkill(ActiveSkill activeSkill)
    {
        useskill = true;
    }
    void EnemyHeal(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect ,bool isTesting)
    {
        if(_enemyInstance == enemyInstance && !isTesting){
            _enemyInstance.Heal(-damage*_healPercent);
        }
    }
    /// <summary>
    /// Example: canActive at 6000 HP, a 7000 hit becomes 5999 and leaves 1 HP. The next check finds
    /// 1 below 5000, clears canActive, and the next lethal hit kills.
    /// </summary>
    void DieFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        if(_enemyInstance == enemyInstance)
        {
            if(canActive)   
            {
              if(damage >= _enemyInstance.mData.mCurrentHP)
              {
                  damage = _enemyInstance.mData.mCurrentHP -  1f;
              }
            }
            // Negative damage, including from the clamp at 1 HP or less, is raised to 0.
            if(damage < 0f)
            {
                damage = 0f;
            }

        }
        // After a skill, canActive is rechecked after each hit instead of waiting for the end of
        // the round; hurt is set for hits on any enemy.
        if(useskill)
        {
            CheckHp();
        }
        hurt = true;
        
    }
    /// <summary>
    /// Rechecks only if a hit happened since the last check; hurt is cleared in either case.
    /// </summary>
    public void CheckHp(){
        if(hurt){
            Recover();
        }
        hurt = false;
    }
    IEnumerator CallRecover(){
        yield return new WaitForSeconds(0.05f);
        Recover();
    }
    /// <summary>
    /// Recomputes canActive from current HP against the threshold, and clears the skill flag.
    /// </summary>
    void Recover(){
        if(_enemyInstance.mData.mCurrentHP >= _enemyInstance.mData.mMaxHP * _hpCanSurvive){
            canActive = true;
        }else{
            canActive = false;
        }
        useskill = false;
    }
    IEnumerator EffectStop(GameObject effect){
        yield return new WaitForSeconds(0.9f);
        effect.GetComponentsInChildren<ParticleSystem>()[0].Stop();
        yield return new WaitForSeconds(0.6f);
        effect.GetComponentsInChildren<ParticleSystem>()[2].Stop();
        GameObject.Destroy(effect,0.59f);
    }
    protected override void _DeActivate()
    {
        SkillInstance.alterToPlayerDamageEvent -= EnemyHeal;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= DieFunc;
        SkillInstance.endWholeRoundEvent -= CheckHp;
        SkillInstance.useSkillEvent -= UseSkill;
    }
}
