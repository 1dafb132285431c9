/*
 * Hides the trail of gems the player drags through, with at most _maxLength gems hidden at once.
 * The move event appends each gem it reaches to a list. When the list grows past the limit, the
 * oldest entry is restored unless the same gem appears again later in the trail. Lifting the
 * finger after a move restores every gem still listed. Type 1 greys gems with its own material;
 * other types swap in the hidden-gem mesh and leave gems that were already hidden as they were.
 */
using System.Collections.Generic;
using UnityEngine;

public class HiddenGemPathEA : NewEnemyAttribute
{
    #region private
    private int _type { get { return _e_type.Value; } set { _e_type.Value = value; } }
    private int _id { get { return _e_id.Value; } set { _e_id.Value = value; } }
    private int _maxLength { get { return _e_maxLength.Value; } set { _e_maxLength.Value = value; } }

    private OBDEZA.MIntParam _e_type = new OBDEZA.MIntParam(); 
    private OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam(); 
    private OBDEZA.MIntParam _e_maxLength = new OBDEZA.MIntParam(); 

    /// <summary>
    /// For types other than 1, this holds one flag per entry of _hiddenGem, at the same position,
    /// telling whether that gem was hidden before the trail reached it; type 1 never fills it.
    /// </summary>
    private List<bool> _hiddenGem_isHiddenBeforeHiding = new List<bool>();    
    private List<PuzzleGem> _hiddenGem = new List<PuzzleGem>();

    private bool _isMovedGem = false;

    private Material _material;
    #endregion

    #region Override Virtual
    public HiddenGemPathEA(int id, int maxLength, int type = 0)
    {
        _id = id;
        _maxLength = maxLength;
        _type = type;
        // Only type 1 needs extra resources; the other types use the shared mesh tables.
        switch (_type)
        {
            case 1:
                InitResources();
                break;
        }
    }
    #endregion

    private void InitResources()
    {
        switch (_type)
        {
            case 1:
                _material = new Material(MaterialLib.puzzleMat);
                // A copy of the shared puzzle material, forced fully opaque and given the grey
                // shader, so that only gems in the trail turn grey.
                _material.color = new Color(_material.color.r, _material.color.g, _material.color.b, 1f);
                _material.shader = ShaderLib.instance.greyShader;
                break;
        }
    }

    protected override void _Activate()
    {
        // A non-positive limit leaves the attribute inert: no handlers are hooked and no icon is
        // shown.
        if (_maxLength <= 0) { return; }

        SkillInstance.fingerDownEvent += FingerDownFunc;
        SkillInstance.movingGemEvent += MoveGemFunc;
        SkillInstance.actualFingerUpEvent += ActualFingerUpFunc;

        if (_enemyInstance != null)
        {
            switch (_type)
            {
                case 1:
                    _enemyInstance.DisplayBossIcon(IconIndex.ICON099);
                    break;
                default:
                    _enemyInstance.DisplayBossIcon(IconIndex.ICON090);
                    break;
            }
        }
    }
    protected override void _DeActivate()
    {
        SkillInstance.fingerDownEvent -= FingerDownFunc;
        SkillInstance.movingGemEvent -= MoveGemFunc;
        SkillInstance.actualFingerUpEvent -= ActualFingerUpFunc;

        UnhideAllHiddenGem();

        // Clearing after restoring means a later activation starts with an empty trail.
        if (_hiddenGem != null) { _hiddenGem.Clear(); }
        if (_hiddenGem_isHiddenBeforeHiding != null) { _hiddenGem_isHiddenBeforeHiding.Clear(); }
    }

    #region private
    private void FingerDownFunc(int xIndex, int yIndex)
    {
        _isMovedGem = false;
    }
    private void MoveGemFunc(int xIndex, int yIndex, ref bool instantStop)
    {
        _isMovedGem = true;

        // Gems are stored row by row, six per row; for example x 2, y 3 gives index 2 + 18 = 20.
        PuzzleGem gem = Puzzle.protectedInstance.puzzleGems[xIndex + (yIndex * 6)];
        switch (_type)
        {
            case 1:
                gem.myR.sharedMaterial = _material;
                gem.myT.localPosition = new Vector3(gem.myT.localPosition.x, 
                                                    gem.myT.localPosition.y, 
                                                    gem.myT.localPosition.z - 0.01f);

                break;
            default:
                int indexInHiddenGem = _hiddenGem.IndexOf(gem);
                // On a gem's first entry in the trail, its earlier hidden state is recorded, and
                // the gem is hidden only if it was visible.
                if(indexInHiddenGem == -1) {               
                    bool isHiddenBefore = gem.IsAppearanceHided();
                    _hiddenGem_isHiddenBeforeHiding.Add(isHiddenBefore);
                    if (!isHiddenBefore) { gem.ChangeMesh(MaterialLib.lv1GemUV[7]); }
                }
                else{
                    // A gem entered again while still in the trail copies the flag of its earlier
                    // entry, because its current look comes from this attribute and not from its
                    // earlier state.
                    _hiddenGem_isHiddenBeforeHiding.Add(_hiddenGem_isHiddenBeforeHiding[indexInHiddenGem]);
                }                
                break;
        }

        _hiddenGem.Add(gem);

        if (_hiddenGem.Count > _maxLength)
        {
            PuzzleGem originalGem = _hiddenGem[0];
            switch (_type)
            {
                case 1:                    
                    // LastIndexOf returning 0 means the oldest gem has no later entry. If it has
                    // one, it stays hidden because it is still part of the trail; with a limit of
                    // 3 and a trail A,B,A,C, the first A is dropped but A stays hidden.
                    if (_hiddenGem.LastIndexOf(originalGem) == 0)
                    {
                        UnhideHiddenGem(originalGem);
                    }

                    break;
                default:                    
                    if (_hiddenGem.LastIndexOf(originalGem) == 0 && !_hiddenGem_isHiddenBeforeHiding[0])
                    {
                        UnhideHiddenGem(originalGem);
                    }

                    // The flag list shrinks together with the gem list so the two stay aligned by
                    // position; type 1 skips this because it keeps no flags.
                    _hiddenGem_isHiddenBeforeHiding.RemoveAt(0);                    
                    break;
            }

            _hiddenGem.RemoveAt(0);
        }
    }
    
    private void ActualFingerUpFunc(int index)
    {
        if(_isMovedGem){
            UnhideAllHiddenGem();
        }
        else{
            _hiddenGem.Clear();
            _hiddenGem_isHiddenBeforeHiding.Clear();
        }        
    }
    
    private void UnhideHiddenGem(PuzzleGem puzzleGem)
    {
        switch (_type)
        {
            case 1:
                puzzleGem.myR.sharedMaterial = MaterialLib.puzzleMat;
                break;
            default:
                // Restores the normal mesh from the gem's element, using the level-2 table for
                // level-2 gems and the level-1 table otherwise.
                if(puzzleGem.gemLv == 2)
                {
                    puzzleGem.ChangeMesh(MaterialLib.lv2GemUV[puzzleGem.element]);
                }
                else
                {
                    puzzleGem.ChangeMesh(MaterialLib.lv1GemUV[puzzleGem.element]);
                }
                break;
        }
    }

    private void UnhideAllHiddenGem()
    {
        // Drains from the front so that the flag at index 0 always belongs to the gem being
        // restored.
        while (_hiddenGem.Count > 0)
        {            
            PuzzleGem gem = _hiddenGem[0];
            switch (_type)
            {
                case 1:
                    UnhideHiddenGem(gem);
                    break;
                default:
                    if (!_hiddenGem_isHiddenBeforeHiding[0])
                    {
                        UnhideHiddenGem(gem);
                    }

                    _hiddenGem_isHiddenBeforeHiding.RemoveAt(0);
                    break;
            }
            _hiddenGem.RemoveAt(0);
        }
    }
    #endregion
}
