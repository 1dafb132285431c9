/*
 * Recolours a selected set of player monsters to one element on activation and restores each one's
 * previous element on deactivation. The set is chosen by type and arguments on both calls. The
 * originals are kept in a dictionary keyed by monster id, so the restore matches monsters by id
 * rather than by position.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangePlayerToElementEA : NewEnemyAttribute
{
    int _toElement;
    PlayerMonsterGetType _type;
    int[] _args;
    Dictionary<int, int> _oriElements;
    bool _useAsWaveSkill;
    public ChangePlayerToElementEA(PlayerMonsterGetType type, int[] args, int element, bool useAsWaveSkill = false)
    {
        _toElement = element;
        _args = args;
        _type = type;
        _useAsWaveSkill = useAsWaveSkill;
    }

    protected override void _Activate()
    {
        _oriElements = new Dictionary<int, int>();
        PlayerMonsterInstance[] selectedMonsters = SkillInstance.GetPlayerMonstersByType(_type, _args);
        RenderTextureController.instance.UnloadRenderTexture();
        // Changes go to each of the selected monsters.
        for (int i = 0; i < selectedMonsters.Length; i++)
        {
            // Dictionary.Add throws if two selected monsters share an id.
            _oriElements.Add(selectedMonsters[i].mData.id, selectedMonsters[i].mData.mElement);
            selectedMonsters[i].mData.mElement = _toElement;
            selectedMonsters[i].mText.fixedColor = _toElement;
            selectedMonsters[i].SetBorder(_toElement);
        }
    }

    protected override void _DeActivate()
    {
        PlayerMonsterInstance[] selectedMonsters = SkillInstance.GetPlayerMonstersByType(_type, _args);
        RenderTextureController.instance.UnloadRenderTexture();
        for (int i = 0; i < selectedMonsters.Length; i++)
        {
            foreach (KeyValuePair<int, int> oriElement in _oriElements)
            {
                // A monster selected now but not at activation has no stored id and is left
                // unchanged.
                if (oriElement.Key == selectedMonsters[i].mData.id)
                {
                    selectedMonsters[i].mData.mElement = oriElement.Value;
                    selectedMonsters[i].mText.fixedColor = oriElement.Value;
                    selectedMonsters[i].SetBorder(oriElement.Value);
                }
            }
        }
    }
}
