/*
 * Defines on/off active skills that switch team-wide effects through the OnOffActiveSkill base
 * class. The leveled skill moves through an array of child on/off skills, one level per press. It
 * records which group is active, and which player turned it on, in the shared static lists
 * activatedGroup and activatedSkillPlayerIndex. The other classes hook into shared systems when
 * switched on and unhook when switched off: managed attribute changes, Puzzle drop-chance
 * delegates, and static SkillInstance events. Each ActivateToOn has a matching ActivateToOff that
 * undoes what it registered.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level 0 means off. Level n means child _skills[n-1] was last forced on. Level equal to
/// _maxLevel, the child count, is the top level.
/// </summary>
public class LevelOnOffActiveSkill : OnOffActiveSkill{

    private int _level = 0;
    private int _maxLevel;
    private OnOffActiveSkill[] _skills;
    public int skillID;
    public Transform[] extraIcons;

    public LevelOnOffActiveSkill(int skillID, OnOffASGroup onOffASGroup, IconIndex onIconIndex, OnOffActiveSkill[] skills):base(PlayerMonsterGetType.WHOLE_TEAM){
        this.skillID = skillID;
        _skills = skills;
        // Levels run from 0 to the child count, so three children allow levels 0 to 3.
        _maxLevel = _skills.Length;
        this.onIconIndex = onIconIndex;
        this.onOffASGroup = onOffASGroup;
        activeSkillType = 1;
    }

    #region abstract

    public int level{
        get{ return _level; }
    }

    public bool isMaxLevel{
        get{ return _level == _maxLevel; }
    }

    public override string GetOverrideDesc ()
    {
        // Shows DIALOG_404 when this skill is off and isSameTypeActive() holds, or when it is at
        // max level. Otherwise it shows the next level's text; for example, skillID 7 at level 1
        // reads key "NORMAL_DESC_7_2".
        if((isSameTypeActive() && _level == 0) || isMaxLevel){
            return Locale.t("DIALOG_404");
        }else{
            return Locale.t("NORMAL_DESC_"+skillID+"_"+(_level+1));
        }
    }

    public override void Activate (int playerArrayIndex)
    {
        bool isActivated = false;
        int playerIndex = -1;
        // The two static lists are parallel, so this group's entry is removed from both at the
        // same index to keep them aligned. ActivateToOn adds it back when the skill stays on.
        for( int i = 0 ; i < OnOffActiveSkill.activatedGroup.Count ; i++ ){
            if(OnOffActiveSkill.activatedGroup[i] == onOffASGroup){
                isActivated = true;
                playerIndex = OnOffActiveSkill.activatedSkillPlayerIndex[i];
                OnOffActiveSkill.activatedGroup.RemoveAt(i);
                OnOffActiveSkill.activatedSkillPlayerIndex.RemoveAt(i);
                break;
            }
        }
        if(isActivated){
            // The same player pressing again either turns the whole chain off at max level or
            // advances it by one level.
            if(playerIndex == playerArrayIndex){
                if(isMaxLevel){
                    ActivateToOff();
                }else{
                    ActivateToOn(Labyrinth.LevelPlayerMonster[playerArrayIndex]);
                }
            }else{
                // Another player owns the active group, so this press only shows the off icon and
                // forces that player's on/off skill off, without changing this skill's level.
                DisplayOffIcon();
                Labyrinth.LevelPlayerMonster[playerIndex].GetOnOffSkill().ForceActivateToOff();
            }
        }else{
            // The group is not active, so the skill turns on and goes from level 0 to level 1.
            DisplayOnIcon();
            ActivateToOn(Labyrinth.LevelPlayerMonster[playerArrayIndex]);
        }
    }

    #endregion

    public void SetLevel(int level){
        this._level = level;
    }

    public void CreateExtraIcon(PlayerMonsterInstance playerMonsterInstance){
        // The array is indexed by level, so it has length _maxLevel+1. Slots 0 and 1 stay null
        // because extra icons start at level 2. Each icon's z moves by -0.05 per index, giving it
        // its own depth.
        extraIcons = new Transform[_maxLevel+1];
        for(int i = 2 ; i < extraIcons.Length ; i++){
            extraIcons[i] = Icon.Create(playerMonsterInstance.myT,IconIndex.ICON277,IconAnchor.MiddleCenter).transform;
            extraIcons[i].localPosition = new Vector3(0.12f, 0.12f, GUILib.getLayerZPos(GUIDepthLayer.textLayer) - playerMonsterInstance.myT.position.z - 0.05f * i);
            extraIcons[i].GetComponent<Icon>().SetVisibility(false);
        }
    }

    protected override void ActivateToOn (PlayerMonsterInstance playerMonster)
    {
        // While restoring, _level has already been set by _Load, so it is not incremented again.
        if(!RestoreGameplay.isRestoring){
            _level++;
        }
        OnOffActiveSkill.activatedGroup.Add(onOffASGroup);
        OnOffActiveSkill.activatedSkillPlayerIndex.Add(playerMonster.arrayIndex);
        // The previous level's child is switched off before the current one is switched on. At
        // level 3, _skills[1] is forced off and _skills[2] is forced on.
        if(_level > 1){
            _skills[_level-2].ForceActivateToOff();
        }
        _skills[_level-1].ForceActivateToOn(playerMonster);
        // Extra icons appear from level 2 upward. This needs CreateExtraIcon to have filled the
        // array first.
        if(_level > 1){
            DisplayOnExtraIcon();
        }
    }

    protected override void ActivateToOff ()
    {
        // Forces off every child up to the current level, resets the level to 0, and then removes
        // this group's entry from both shared lists.
        for(int i = 0 ; i < _level ; i++){
            _skills[i].ForceActivateToOff();
        }
        _level = 0;
        for( int i = 0 ; i < OnOffActiveSkill.activatedGroup.Count ; i++ ){
            if(OnOffActiveSkill.activatedGroup[i] == onOffASGroup){
                OnOffActiveSkill.activatedGroup.RemoveAt(i);
                OnOffActiveSkill.activatedSkillPlayerIndex.RemoveAt(i);
                break;
            }
        }
        DisplayOffIcon();
        DisplayOffExtraIcon();
    }

    public void DisplayOnExtraIcon(){
        DisplayOnExtraIcon2();
    }

    public void DisplayOnExtraIcon2(){
        // Shows the icons at indices 2 through _level; lower slots are null.
        for(int i = 2 ; i <= _level ; i++){
            extraIcons[i].GetComponent<Icon>().SetVisibility(true);
        }
    }

    public void DisplayOffExtraIcon(){
        foreach(Transform icon in extraIcons){
            // The null check skips slots 0 and 1, which CreateExtraIcon never fills.
            if(icon != null){
                icon.GetComponent<Icon>().SetVisibility(false);
            }
        }
    }

    public override void _Save (int[] _intArray, ref int _intArrayCounter)
    {
        // Save layout is the level first, then each child's data in array order. _Load reads the
        // same order, so the child count and order must match between saving and loading.
        _intArray[_intArrayCounter++] = _level;
        foreach(OnOffActiveSkill os in _skills){
            os._Save(_intArray, ref _intArrayCounter);
        }
    }

    public override void _Load (int[] _intArray, ref int _intArrayCounter)
    {
        _level = _intArray[_intArrayCounter++];
        foreach(OnOffActiveSkill os in _skills){
            os._Load(_intArray, ref _intArrayCounter);
        }
    }
}

#region subclass

public class DeActivateLevelOnOffSkill_AS : ActiveSkill{
    private LevelOnOffActiveSkill _skill;
    public DeActivateLevelOnOffSkill_AS(LevelOnOffActiveSkill skill){
        _skill = skill;
    }
    public override void Activate (PlayerMonsterInstance playerMonster)
    {
        _skill.ForceActivateToOff();
    }
    public override string GetOverrideDesc ()
    {
        return Locale.t("DIALOG_404", "@name", Locale.t("NORMAL_"+_skill.skillID));
    }
}

public class ZeroRecoverAddAttackOnOffAS : OnOffActiveSkill{

    /// <summary>
    /// The percentage is held in an MFloatParam, and the property reads and writes it through
    /// Value.
    /// </summary>
    private OBDEZA.MFloatParam _e_increaseAttackPercent = new OBDEZA.MFloatParam();
    private float _increaseAttackPercent{
        get{ return _e_increaseAttackPercent.Value; }
        set{ _e_increaseAttackPercent.Value = value; }
    }
    private ActiveSkill _activeSkill;

    /// <summary>
    /// An iconIndex of NONE falls back to ICON078. The optional activeSkill is triggered as an
    /// extra effect when the skill turns on.
    /// </summary>
    public ZeroRecoverAddAttackOnOffAS(float increaseAttackPercent, bool canOffAnyTime = false, ActiveSkill activeSkill = null, int cdReduceAmount = 0, IconIndex iconIndex = IconIndex.NONE):base(PlayerMonsterGetType.WHOLE_TEAM){
        _increaseAttackPercent = increaseAttackPercent;
        if(iconIndex == IconIndex.NONE){
            onIconIndex = IconIndex.ICON078;
        }else{
            onIconIndex = iconIndex;
        }
        activeSkillType = 1;
        onOffASGroup = OnOffActiveSkill.OnOffASGroup.ZeroRecoverAddAttackOnOffAS;
        _activeSkill = activeSkill;
        this.canOffAnyTime = canOffAnyTime;
        _cdReduceAmount = cdReduceAmount;
    }

    public override bool CheckCanUse ()
    {
        return true;
    }

    protected override void ActivateToOn (PlayerMonsterInstance playerMonster)
    {
        // Registers the apply and undo delegates with the shared attribute manager, using this
        // instance as the key that DeActivate(this) later uses. The extra skill is not re-run
        // during a restore.
        PlayerData.managedAttributeChange.Activate(ActivateToOnDelegate, ActivateToOffDelegate, 2, this);
        if(_activeSkill != null && !RestoreGameplay.isRestoring){
            _activeSkill.Activate(playerMonster);
        }
    }

    protected override void ActivateToOff ()
    {
        PlayerData.managedAttributeChange.DeActivate(this);
    }

    private void ActivateToOnDelegate(){
        // For each team member, reads the recovery value while ignoring absolute overrides, forces
        // recovery to an absolute 0 keyed to this skill, and adds recovery times the percentage to
        // attack. For example, recovery 500 with 0.5 gives +250 attack.
        OBDEZA.MFloatParam[] recoverValueBefore = new OBDEZA.MFloatParam[Labyrinth.LevelPlayerMonster.Count];
        for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i++){
            recoverValueBefore[i] = new OBDEZA.MFloatParam();
            recoverValueBefore[i].Value = Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.GetIgnoringAbsValKeyValue();
            Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.SetAbs(0,1,this);
            Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Add(recoverValueBefore[i].Value*_increaseAttackPercent, this);
        }
    }
    private void ActivateToOffDelegate(){
        // Removes both the recovery override and the attack bonus by their shared key, this.
        for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i++){
            Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Remove(this);
            Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Remove(this);
        }
    }
}

public class DropHeartToDropOtherOnOffAS : OnOffActiveSkill{

    int[] canOnlyDropThisElement;
    private int _element;

    public DropHeartToDropOtherOnOffAS(int element):base(PlayerMonsterGetType.WHOLE_TEAM){
        onIconIndex = IconIndex.ICON080;
        activeSkillType = 1;
        onOffASGroup = OnOffActiveSkill.OnOffASGroup.DropHeartToDropOtherOnOffAS;
        _element = element;
    }

    public override bool CheckCanUse ()
    {
        // The skill cannot be used while the player has any status in group 12.
        if(PlayerData.HaveStatusGroup(new int[]{12})){
            return false;
        }
        return true;
    }

    private ChangeDropChanceObject changeDropChanceObject;

    protected override void ActivateToOn (PlayerMonsterInstance playerMonster)
    {
        // Keeps the handle returned by Puzzle so that ActivateToOff can deregister this same
        // registration.
        changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateDelegate, DeactivateDelegate, 1);
    }
    protected override void ActivateToOff ()
    {
        Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
    }

    private void DeactivateDelegate(ref int[] dropChance, int col)
    {
        // Restores the copy saved by ActivateDelegate, so it relies on ActivateDelegate having run
        // first.
        dropChance = (int[])canOnlyDropThisElement.Clone();
    }

    private void ActivateDelegate(ref int[] dropChance, int col)
    {
        // Keeps a copy before rewriting the array, then replaces every entry equal to 6 with
        // _element. For example, {1,6,3} with element 2 becomes {1,2,3}.
        canOnlyDropThisElement = (int[])dropChance.Clone();
        for(int i=0;i<dropChance.Length;i++){
            if(dropChance[i] == 6){
                dropChance[i] = _element;
            }
        }
    }
}

public class IncreaseEnemyAndSelfAttackAS : OnOffActiveSkill{
    private float _enemyPercent;
    private float _playerPercent;

    public IncreaseEnemyAndSelfAttackAS(float enemyPercent, float playerPercent, bool canOffAnyTime = false, int cdReduceAmount = 0, IconIndex iconIndex = IconIndex.NONE):base(PlayerMonsterGetType.WHOLE_TEAM){
        if(iconIndex == IconIndex.NONE){
            onIconIndex = IconIndex.ICON079;
        }else{
            onIconIndex = iconIndex;
        }
        activeSkillType = 1;
        onOffASGroup = OnOffActiveSkill.OnOffASGroup.IncreaseEnemyAndSelfAttackAS;
        _enemyPercent = enemyPercent;
        _playerPercent = playerPercent;
        this.canOffAnyTime = canOffAnyTime;
        _cdReduceAmount = cdReduceAmount;
    }

    protected override void ActivateToOn(PlayerMonsterInstance playerMonster){
        // Each subscription has a matching unsubscription in ActivateToOff. The displayed values
        // are recalculated after both.
        SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        Labyrinth.CalculateDisplayKiller();

        // While the skill is on, the drop chances are also replaced with a fixed table.
        changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateChangeDropChance, DeactivateChangeDropChance, 175);
    }
    protected override void ActivateToOff(){
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        Labyrinth.CalculateDisplayKiller();

        Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
    }

    private ChangeDropChanceObject changeDropChanceObject;
    private bool haveIncreasedDropChance;
    private int[] oriDropArray;
    private void ActivateChangeDropChance(ref int[] dropChance, int col)
    {
        // The flag makes the undo delegate restore only after a replacement has happened. The
        // incoming array is copied before it is overwritten with the fixed 20-entry table.
        haveIncreasedDropChance = true;
        oriDropArray = (int[])dropChance.Clone();
        dropChance = new int[] {1,2,3,4,5,6,1,2,3,4,5,6,1,2,3,4,5,6,2,2};
    }
    private void DeactivateChangeDropChance(ref int[] dropChance, int col)
    {
        if(haveIncreasedDropChance){
            haveIncreasedDropChance = false;
            dropChance = (int[])oriDropArray.Clone();
        }
    }

    private void PerformPlayerAttackFunc(){
        bool haveEnemyDamage = false;
        for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i++){
            // Only members with aim power above 0.1 are scaled, so 1000 with a multiplier of 1.5
            // becomes 1500. If any member is scaled, the player attack is marked as delayed.
            if(Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f){
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower*_playerPercent;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                haveEnemyDamage = true;
            }
        }
        if(haveEnemyDamage){
            Labyrinth.delayPlayerAttack = true;
        }
    }
    private void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack = false, int ignoreReduceDamage = 0, bool ignoreIncreaseDamage = false, bool ignoreSideEffect = false, bool isTesting = false){
        // Damage to the player is multiplied by _enemyPercent unless the caller asks to ignore
        // increases.
        if(ignoreIncreaseDamage){
            return;
        }
        damage = damage*_enemyPercent;
    }
    private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting = false, int attackType = -1){
        if(Puzzle.duringPuzzleRound){
            if(attacker != null){
                damage = damage*_playerPercent;
            }
        }
    }
}
#endregion
