/*
 * Turns a gem into a start-point trigger. The first time a drag begins from this gem, every stored
 * skill outcome is activated for the caster, and any drag removes the marker effect. Activation
 * resets the flags, subscribes to finger-down, moving-gem and finger-up events and builds two
 * copies of the effect beside the gem. Deactivation removes the effect, unsubscribes and
 * deactivates every outcome. FingerDownFunc records whether the press landed on this gem,
 * MovingGemFunc acts on that record, and ActualFingerUpFunc clears it when no move happened.
 */
using System.Collections;

using UnityEngine;

public class StartPointBuffGemStatus : GemStatus {
    SkillOutcome[] _skillOutcomes;
    StartGemBuffType _type;
    PlayerMonsterInstance _caster;
    bool dropThisGem;
    bool enable;
    bool movingGem;
    int _id;

    GameObject[] _prefab;


    GameObject[] _gameObject;
    ParticleSystem[] resident_PSList;
    ParticleSystem[] brust_PSList;


    public StartPointBuffGemStatus(int id = -1, SkillOutcome[] skillOutcomes = null, StartGemBuffType type = StartGemBuffType.NONE) {
        _index = 12;
        _prefab = new GameObject[3];
        _prefab[0] = Resources.Load("HunterFeverButton/HunterFeverButton_S") as GameObject;
        _prefab[1] = Resources.Load("HunterFeverButton/HunterFeverButton_R") as GameObject;
        _prefab[2] = Resources.Load("HunterFeverButton/HunterFeverButton_P") as GameObject;

        _skillOutcomes = skillOutcomes;
        _type = type;
        dropThisGem = false;
        enable = false;

        _id = id;
    }

    public void SetPlayerMonsterInstance(PlayerMonsterInstance caster) {
        _caster = caster;
    }

    public void AddPuzzleGemIcon(PuzzleGem puzzleGem) {
        CreateEffect();
    }

    public SkillOutcome[] GetSkillOutcomes() {
        return _skillOutcomes;
    }

    protected override void _Activate() {
        dropThisGem = false;
        enable = false;
        SkillInstance.movingGemEvent += MovingGemFunc;
        SkillInstance.fingerDownEvent += FingerDownFunc;
        SkillInstance.actualFingerUpEvent += ActualFingerUpFunc;
        AddPuzzleGemIcon(puzzleGem);
        movingGem = false;
    }

    protected override void _DeActivate() {
        RemoveIcon();
        SkillInstance.movingGemEvent -= MovingGemFunc;
        SkillInstance.fingerDownEvent -= FingerDownFunc;
        SkillInstance.actualFingerUpEvent -= ActualFingerUpFunc;

        for (int i = 0; i < _skillOutcomes.Length; i++) {
            _skillOutcomes[i].DeActivate();
        }
    }

    void FingerDownFunc(int xIndex, int yIndex) {
        // Once a move has begun, the record from the first press is kept, since only _Activate
        // clears movingGem.
        if (movingGem) {
            return;
        }
        dropThisGem = (Puzzle.GetPuzzleGem(xIndex, yIndex) == puzzleGem);
    }

    void ActualFingerUpFunc(int posIn) {
        if (!movingGem) {
            dropThisGem = false;
        }
    }

    void MovingGemFunc(int xIndex, int yIndex, ref bool instantStop) {
        movingGem = true;
        // The icon is removed on any move, whichever gem is being dragged.
        RemoveIcon();

        if (!dropThisGem) {
            return;
        }

        // enable makes the outcomes fire only once per activation, even if more move events
        // arrive.
        if (enable) {
            return;
        }
        enable = true;

        for (int i = 0; i < _skillOutcomes.Length; i++) {
            _skillOutcomes[i].Activate(null, _caster, false);
        }
    }

    public void RemoveIcon() {
        if (_gameObject != null) {
            GameObject.Destroy(_gameObject[0]);
            GameObject.Destroy(_gameObject[1]);
            // Setting the array to null makes repeated calls do nothing.
            _gameObject = null;
        }
    }

    public void SemiDeActivate() {
        // Runs the same teardown as deactivation: the effect, the event handlers and the outcomes.
        _DeActivate();
    }

    void CreateEffect() {
        _gameObject = new GameObject[2];
        // A buff type value of 1, 2 or 3 selects prefab 0, 1 or 2. A value of 0 or below gives -1
        // and falls back to prefab 1.
        int tempI = (int)_type - 1;
        tempI = tempI < 0 ? 1 : tempI;
        _gameObject[0] = GameObject.Instantiate(_prefab[tempI], new Vector3(), Quaternion.identity) as GameObject;
        // Both copies come from the same prefab. The first is the resident effect, which plays now
        // or after the restore delay.
        _gameObject[1] = GameObject.Instantiate(_prefab[tempI], new Vector3(), Quaternion.identity) as GameObject;

        resident_PSList = _gameObject[0].GetComponentsInChildren<ParticleSystem>();
        brust_PSList = _gameObject[1].GetComponentsInChildren<ParticleSystem>();
        if (RestoreGameplay.isRestoring)
            CoroutineControl.instance.StartCoroutine(DelayPlayResidentEffect());
        else
            PlayResidentEffect();

        ParentEffectToMySelf();
    }

    void PlayResidentEffect() {
        _gameObject[0].SetActive(true);
        foreach (ParticleSystem ps in resident_PSList) {
            ps.Play();
        }
    }

    public void ReInitEffect() {
        if (_gameObject != null) {
            GameObject.Destroy(_gameObject[0]);
            GameObject.Destroy(_gameObject[1]);
        }
        CreateEffect();
    }

    void EndMiniGameEvent() {
        // The effect is rebuilt only if Puzzle.protectedData reports that a move happened.
        if (Puzzle.protectedData.haveMoved) {
            ReInitEffect();
        }
    }

    IEnumerator DelayPlayResidentEffect() {
        yield return new WaitForSeconds(2);
        PlayResidentEffect();
    }

    public void ParentEffectToFakeCurrentGem() {
        Vector3 newPos = new Vector3(Puzzle.fakeCurrentGem.transform.position.x
                                    , Puzzle.fakeCurrentGem.transform.position.y
                                    , Puzzle.fakeCurrentGem.transform.position.z - 1.5f);

        _gameObject[0].transform.position = newPos;
        // Both copies are placed 1.5 units toward negative z from Puzzle.fakeCurrentGem. They take
        // that object's parent rather than the object itself, so the effect keeps its world
        // position without becoming its child.
        _gameObject[0].transform.parent = Puzzle.fakeCurrentGem.transform.parent;
        _gameObject[1].transform.position = newPos;
        _gameObject[1].transform.parent = Puzzle.fakeCurrentGem.transform.parent;
    }

    public void ParentEffectToMySelf() {
        Vector3 newPos = new Vector3(puzzleGem.transform.position.x
                                    , puzzleGem.transform.position.y
                                    , puzzleGem.transform.position.z - 1.5f);

        _gameObject[0].transform.position = newPos;
        _gameObject[0].transform.parent = puzzleGem.transform.parent;
        _gameObject[1].transform.position = newPos;
        _gameObject[1].transform.parent = puzzleGem.transform.parent;
    }
}
