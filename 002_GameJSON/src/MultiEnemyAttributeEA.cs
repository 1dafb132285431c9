/// <summary>
/// Composite enemy attribute that forwards freezing, activation and deactivation to its child
/// attributes, and can freeze if any child can. Activate shows the one boss icon if it was given,
/// otherwise the icon array. NewEnemyAttribute children use their own DeActivate, and the others
/// use the ref overload. Save runs each child into a 200-int scratch buffer as a size header plus
/// data, and writes a header 0 when a child writes nothing. The total is the child sizes plus one
/// per header. Children of sizes 1 and 2 give 5,1,a,2,b,c, and Load reads 1,a,2,b,c as blocks.
/// </summary>
public class MultiEnemyAttributeEA : EnemyAttribute {
    public EnemyAttribute[] _enemyAttributes;
    IconIndex _iconIndex;
    readonly IconIndex[] _iconIndices;

    public MultiEnemyAttributeEA(EnemyAttribute[] enemyAttributes, IconIndex iconIndex = IconIndex.NONE) {
        _enemyAttributes = enemyAttributes;
        _iconIndex = iconIndex;
    }

    public MultiEnemyAttributeEA(EnemyAttribute[] enemyAttributes, IconIndex[] iconIndices) {
        _enemyAttributes = enemyAttributes;
        _iconIndices = iconIndices;
        _iconIndex = IconIndex.NONE;
    }

    public override bool CanFreezeSkill() {
        for(int i = 0; i < _enemyAttributes.Length; i++) {
            if(_enemyAttributes[i].CanFreezeSkill()) {
                return true;
            }
        }
        return false;
    }

    public override void FreezeSkillActivate(PlayerMonsterInstance[] specificMonsters = null) {
        for(int i = 0; i < _enemyAttributes.Length; i++) {
            _enemyAttributes[i].FreezeSkillActivate(specificMonsters);
        }
    }

    public override void Activate(EnemyInstance enemyInstance) {
        if(_iconIndex != IconIndex.NONE && enemyInstance != null) {
            enemyInstance.DisplayBossIcon(_iconIndex);
        } else {
            if(_iconIndices != null && _iconIndices.Length > 0 && enemyInstance != null) {
                enemyInstance.DisplayBossIcon(_iconIndices);
            }
        }
        for(int i = 0; i < _enemyAttributes.Length; i++) {
            _enemyAttributes[i].Activate(enemyInstance);
        }

        activated = true;
    }

    public override void DeActivate(ref bool skipEnd) {
        if(_enemyAttributes != null) {
            for(int i = 0; i < _enemyAttributes.Length; i++) {
                if(_enemyAttributes[i] != null) {
                    if(_enemyAttributes[i] is NewEnemyAttribute) {
                        ((NewEnemyAttribute) _enemyAttributes[i]).DeActivate();
                    } else {
                        _enemyAttributes[i].DeActivate(ref skipEnd);
                    }
                }
            }
        }

        activated = false;
    }

    //SaveLoad————————————————————————————————————————————————
    public override void Save(int[] saveArray, ref int saveArrayCounter) {
        int[][] arrayArraySave = new int[_enemyAttributes.Length][];
        int[] saveArrayLength = new int[_enemyAttributes.Length];

        int skillArraySize = 0;
        for(int i = 0; i < _enemyAttributes.Length; i++) {
            arrayArraySave[i] = new int[200];
            int saveArrayLengthBefore = saveArrayLength[i];

            _enemyAttributes[i].Save(arrayArraySave[i], ref saveArrayLength[i]);
            if (saveArrayLength[i] == saveArrayLengthBefore) saveArrayLength[i]++;

            skillArraySize += arrayArraySave[i][saveArrayLengthBefore];//skillArraySize of Array[i]
        }

        saveArray[saveArrayCounter++] = skillArraySize + arrayArraySave.Length;//size
        for(int i = 0; i < arrayArraySave.Length; i++) {
            for(int j = 0; j < saveArrayLength[i]; j++) {
                saveArray[saveArrayCounter++] = arrayArraySave[i][j];
            }
        }
    }

    public override void Load(int[] saveArray) {
        if(saveArray == null == true) {
            return;
        }

        int counter = 0;
        for(int i = 0; i < _enemyAttributes.Length; i++) {
            _enemyAttributes[i].Load(ArrayLib.Extract<int>(saveArray, counter + 1, saveArray[counter]));
            counter += saveArray[counter] + 1;
        }
    }
}
