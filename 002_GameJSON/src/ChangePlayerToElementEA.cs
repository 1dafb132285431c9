using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches selected player monsters to one element and restores each one's original element,
/// matched by monster id, on deactivation.
/// </summary>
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
        // Rebuilt on each activation; Add throws if two monsters in the loop share an id.
        _oriElements = new Dictionary<int, int>();
        PlayerMonsterInstance[] selectedMonsters = SkillInstance.GetPlayerMonstersByType(_type, _args);
        RenderTextureController.instance.UnloadRenderTexture();
        // Only the number of selected monsters is used; changes go to the first that many entries
        // of LevelPlayerMonster.
        for (int i = 0; i < selectedMonsters.Length; i++)
        {
            _oriElements.Add(Labyrinth.LevelPlayerMonster[i].mData.id, Labyrinth.LevelPlayerMonster[i].mData.mElement);
            Labyrinth.LevelPlayerMonster[i].mData.mElement = _toElement;
            Labyrinth.LevelPlayerMonster[i].mText.fixedColor = _toElement;
            Labyrinth.LevelPlayerMonster[i].SetBorder(_toElement);
        }
    }

    protected override void _DeActivate()
    {
        PlayerMonsterInstance[] selectedMonsters = SkillInstance.GetPlayerMonstersByType(_type, _args);
        // Restoration re-runs the selection, so a monster whose id is not in _oriElements keeps
        // its current element.
        RenderTextureController.instance.UnloadRenderTexture();
        for (int i = 0; i < selectedMonsters.Length; i++)
        {
            foreach (KeyValuePair<int, int> oriElement in _oriElements)
            {
                if (oriElement.Key == Labyrinth.LevelPlayerMonster[i].mData.id)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mElement = oriElement.Value;
                    Labyrinth.LevelPlayerMonster[i].mText.fixedColor = oriElement.Value;
                    Labyrinth.LevelPlayerMonster[i].SetBorder(oriElement.Value);
                }
            }
        }
    }
}
