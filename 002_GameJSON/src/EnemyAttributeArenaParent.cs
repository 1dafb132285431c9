/*
 * Groups several enemy attributes behind one attribute and passes activation, deactivation,
 * freezing and save/load to each child in order. It can be built from a parsed string, from a
 * child array with one icon, or from a child array with several icons; Activate shows the single
 * icon if one is set, and otherwise the list. Save packs each child's block into one
 * length-prefixed array and Load splits it back with the same layout, so the children must stay in
 * the same order between the two.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyAttributeArenaParent : EnemyAttribute
{
    public EnemyAttribute[] _enemyAttributes;
    IconIndex _iconIndex;
    int[] _iconIndexIDs;
    List<int> _skillIDs;
    int _translationIDs;
    List<string[]> _skillParameters;
    private readonly IconIndex[] _iconIndices;

    public EnemyAttributeArenaParent(string json)
    {
        string[] tempSkillData = null;
        // The string is split on '|' into icon IDs separated by '#', a translation ID, and skill
        // entries separated by '#'. Each skill entry is then split on '@' into an ID and
        // parameters separated by '`'.
        ParseJson(json, ref _iconIndexIDs, ref _translationIDs, ref tempSkillData);

        // With no icon IDs the single icon is NONE; otherwise each ID is cast to IconIndex to
        // build the icon list.
        if (_iconIndexIDs == null)
        {
            _iconIndex = IconIndex.NONE;
        }
        else
        {
            _iconIndices = new IconIndex[_iconIndexIDs.Length];
            for (int i = 0; i < _iconIndexIDs.Length; i++)
            {
                _iconIndices[i] = (IconIndex)_iconIndexIDs[i];
            }
        }

        _skillIDs = new List<int>();
        _skillParameters = new List<string[]>();
        _enemyAttributes = new EnemyAttribute[tempSkillData.Length];
        for (int i = 0; i < tempSkillData.Length; i++)
        {
            int counter = 0;
            string[] _parsed = MParser.ParseToStringArray(ref tempSkillData[i], '@');
            _skillIDs.Add(MParser.ArrayItemParseToInt(ref _parsed, counter++));
            string[] _parameters = MParser.ArrayItemParseToStringArray(ref _parsed, counter++, '`');
            _skillParameters.Add(_parameters);
            _enemyAttributes[i] = PVPSkillInit(_skillIDs[i], _skillParameters[i], '$');
        }

    }

    public EnemyAttributeArenaParent(EnemyAttribute[] enemyAttributes, IconIndex iconIndex = IconIndex.NONE)
    {
        _enemyAttributes = enemyAttributes;
        _iconIndex = iconIndex;
    }

    public EnemyAttributeArenaParent(EnemyAttribute[] enemyAttributes, IconIndex[] iconIndices)
    {
        _enemyAttributes = enemyAttributes;
        _iconIndices = iconIndices;
        _iconIndex = IconIndex.NONE;
    }

    public override bool CanFreezeSkill()
    {
        // Returns true as soon as one child can freeze; the remaining children are not checked.
        for (int i = 0; i < _enemyAttributes.Length; i++)
        {
            if (_enemyAttributes[i].CanFreezeSkill())
            {
                return true;
            }
        }
        return false;
    }

    public override void FreezeSkillActivate(PlayerMonsterInstance[] specificMonsters = null)
    {
        for (int i = 0; i < _enemyAttributes.Length; i++)
        {
            _enemyAttributes[i].FreezeSkillActivate(specificMonsters);
        }
    }

    public static void ParseJson(string json, ref int[] iconIndexIDs, ref int translationIDs, ref string[] skillData)
    {
        string[] parsed = MParser.ParseToStringArray(ref json, '|');
        int counter = 0;
        iconIndexIDs = MParser.ArrayItemParseToIntArray(ref parsed, counter++, '#');
        translationIDs = MParser.ArrayItemParseToInt(ref parsed, counter++);
        skillData = MParser.ArrayItemParseToStringArray(ref parsed, counter++, '#');
    }

    #region implemented abstract members of EnemyAttribute

    public override void Activate(EnemyInstance enemyInstance)
    {
        if (_iconIndex != IconIndex.NONE)
        {
            enemyInstance.DisplayBossIcon(_iconIndex);
        }
        else if (_iconIndices != null && _iconIndices.Length > 0)
        {
            enemyInstance.DisplayBossIcon(_iconIndices);
        }
        if (_enemyAttributes != null)
        {
            for (int i = 0; i < _enemyAttributes.Length; i++)
            {
                _enemyAttributes[i].Activate(enemyInstance);
            }
        }
        activated = true;
    }

    public override void DeActivate(ref bool skipEnd)
    {
        if (_enemyAttributes != null)
        {
            for (int i = 0; i < _enemyAttributes.Length; i++)
            {
                if (_enemyAttributes[i] != null)
                {
                    // NewEnemyAttribute children use their parameterless DeActivate; other
                    // children receive skipEnd by reference and may change it.
                    if (_enemyAttributes[i] is NewEnemyAttribute)
                    {
                        ((NewEnemyAttribute)_enemyAttributes[i]).DeActivate();
                    }
                    else
                    {
                        _enemyAttributes[i].DeActivate(ref skipEnd);
                    }
                }
            }
        }
        activated = false;
        #endregion
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Each child writes into its own 200-int buffer starting at index 0, and the first value
        // there is the child's length header.
        int[][] allSaveArrays = new int[_enemyAttributes.Length][];
        int[] returnCounters = new int[_enemyAttributes.Length];
        int counter = 0;
        for (int i = 0; i < _enemyAttributes.Length; i++)
        {
            allSaveArrays[i] = new int[200];
            int returnCounter = returnCounters[i];
            _enemyAttributes[i].Save(allSaveArrays[i], ref returnCounters[i]);
            // A child that writes nothing leaves its counter at 0; raising it to 1 copies the
            // buffer's zero out as a length-0 header.
            if (returnCounters[i] == returnCounter) returnCounters[i]++;
            counter += allSaveArrays[i][returnCounter];
        }
        // The header is the sum of the child data lengths plus one header per child. Example: a
        // child writing [1, 2500] and a child writing nothing give 1 + 0 + 2 = 3, and the output
        // is [3, 1, 2500, 0].
        saveArray[saveArrayCounter++] = counter + allSaveArrays.Length;
        for (int i = 0; i < allSaveArrays.Length; i++)
        {
            for (int j = 0; j < returnCounters[i]; j++)
            {
                saveArray[saveArrayCounter++] = allSaveArrays[i][j];
            }
        }
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray == null)
            return;
        int counter = 0;
        for (int i = 0; i < _enemyAttributes.Length; i++)
        {
            // saveArray starts at the first child's header. Example: [1, 2500, 0] hands [2500] to
            // the first child, moves counter to 2, and then passes a zero-length extract to the
            // second child.
            _enemyAttributes[i].Load(ArrayLib.Extract<int>(saveArray, 1 + counter, saveArray[counter]));
            counter += saveArray[counter] + 1;
        }
    }

    public static EnemyAttribute PVPSkillInit(int id, string[] parameters, char arraySeperator)
    {
        switch (id)
        {
            case 0:
                break;
        }
        return new EmptyEnemyAttribute();
    }
}
