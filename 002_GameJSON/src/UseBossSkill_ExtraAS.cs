/*
 * Runs a boss skill as a player active skill for a set number of whole rounds by activating an
 * EnemyAttribute on a hidden EnemyInstance. EndWholeRoundFunc counts rounds and kills that
 * instance at the limit. Save and Load keep the count, so a restored game reactivates with the
 * restore skill id.
 */
using UnityEngine;

public class UseBossSkill_ExtraAS : ActiveSkill {
    private readonly int _bossSkillId;
    private readonly int _maxRoundActivate;
    private readonly int _bossSkillIdForRestore;
    private EnemyAttribute ea;
    private EnemyInstance ei;
    private int roundPassed;
    private int[] saveData;
    private bool isRestored;

    public UseBossSkill_ExtraAS (int bossSkillId, int roundActivate, int bossSkillIdForRestore = -1, int extraSkillIconIndex = 131104)
    {
        this.extraSkillIcon = extraSkillIconIndex;
        this._bossSkillId = bossSkillId;
        this._bossSkillIdForRestore = bossSkillIdForRestore;
        // -1 means the same skill is used on restore.
        if (bossSkillIdForRestore == -1) {
            this._bossSkillIdForRestore = this._bossSkillId;
        }
        this._maxRoundActivate = roundActivate;
    }

    public override void Activate(PlayerMonsterInstance playerMosnter)
    {
        // After Load, the restore skill is used and the loaded round count is kept; a fresh
        // activation resets the count to 0.
        if (isRestored) {
            this.ea = EnemyAttribute.SkillInit(this._bossSkillIdForRestore); 
        } else {
            this.ea = EnemyAttribute.SkillInit(this._bossSkillId);
            this.roundPassed = 0;
        }

        this.ei = new GameObject().AddComponent<EnemyInstance>();    
        // For example, timeRestored 2 at Time.time 37.8 gives index 2000037.
        this.ei.fakeEnemyIndex = RestoreGameplay.timeRestored * 1000000 + (int)Time.time;
        this.ei.transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;
        this.ea.Activate(this.ei);

        SkillInstance.endWholeRoundEvent += this.EndWholeRoundFunc;
        this.isRestored = false;
        // With a limit of 0, or a loaded count already at it, the instance dies at once and no
        // round is counted.
        if (this.roundPassed >= this._maxRoundActivate) {
            this.ei.DieEvent();
            SkillInstance.endWholeRoundEvent -= this.EndWholeRoundFunc;
        }
    }

    private void EndWholeRoundFunc() {
        this.roundPassed++;
        // With a limit of 3, the instance dies at the third round end.
        if (this.roundPassed >= this._maxRoundActivate) {
            if (this.ei != null) {
                this.ei.DieEvent();
            }

            SkillInstance.endWholeRoundEvent -= this.EndWholeRoundFunc;
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = this.roundPassed;
    }
    
    /// <summary>
    /// Reads the one value Save wrote. Activate runs again, with no monster, only while rounds
    /// remain.
    /// </summary>
    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        this.roundPassed = saveArray[saveArrayCounter++];
        if (this.roundPassed < this._maxRoundActivate) {
            this.isRestored = true;
            this.Activate(null);
        }
    }
}
