/*
 * Marks a gem as weakened with an effect chosen by the gem's element, allows removal under type
 * bit 64, and keeps the effect with the gem while it is dragged. Activation or loading appends
 * icon slot 0, loads the effect for the element, subscribes to finger-down and finger-up events
 * and spawns the effect. Deactivation undoes each step and clears puzzleGem last. SafeRemove swaps
 * this status in an outside list for a fresh flagged one.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class WeakenGemStatus : GemStatus {
    GameObject[] _prefab;


    GameObject[] _gameObject;
    /// <summary>
    /// The list this status belongs to, set from outside; SafeRemove does nothing while it is null.
    /// </summary>
    public List<GemStatus> _statusCounter = null;
    public bool AlreadySafeRemoved;


    public WeakenGemStatus() {
        _index = 5;
        _prefab = new GameObject[1];
    }

    public void SafeRemove() {
        if (_statusCounter != null) {
            // The replacement is added before this instance is removed, so the list's count stays
            // the same. The replacement goes at the end of the list rather than in this one's
            // place.
            WeakenGemStatus newObj = new WeakenGemStatus();
            newObj.AlreadySafeRemoved = true;
            _statusCounter.Add(newObj);
            _statusCounter.Remove(this);
        }
    }

    protected override void _Activate() {
        base._Activate();
        ActualActivate();
    }

    protected override void _Load(int[] saveArray, ref int saveArrayCounter) {
        base._Load(saveArray, ref saveArrayCounter);
        // No extra save data is read; loading only rebuilds the icon, handlers and effect.
        ActualActivate();
    }

    protected override void _DeActivate() {
        base._DeActivate();

        puzzleGem.DestroyAppendIcon(0);
        puzzleGem.RemoveSingleAppendIcon<WeakenGemStatus>();
        puzzleGem = null;

        SkillInstance.fingerDownEvent -= DorpDownFunc;
        SkillInstance.actualFingerUpEvent -= ActualFingerUpFunc;

        if (_gameObject != null) {
            for (int i = 0; i < _gameObject.Length; i++) {
                if (_gameObject[i] != null) {
                    GameObject.Destroy(_gameObject[i]);
                }
            }
        }
    }

    void ActualActivate() {
        puzzleGem.AppendIcon(MaterialLib.puzzleMat, 0, new Vector3(0, 0, -1), Vector3.zero, Vector3.one, false, false, false);

        // Element codes 1 to 6 select the Water, Fire, Grass, Light, Dark and Heart effects in
        // that order.
        switch (puzzleGem.element) {
            case 1: _prefab[0] = Resources.Load("Weak/Weak_Gem_Effect_Water") as GameObject; break;
            case 2: _prefab[0] = Resources.Load("Weak/Weak_Gem_Effect_Fire") as GameObject; break;
            case 3: _prefab[0] = Resources.Load("Weak/Weak_Gem_Effect_Grass") as GameObject; break;
            case 4: _prefab[0] = Resources.Load("Weak/Weak_Gem_Effect_Light") as GameObject; break;
            case 5: _prefab[0] = Resources.Load("Weak/Weak_Gem_Effect_Dark") as GameObject; break;
            case 6: _prefab[0] = Resources.Load("Weak/Weak_Gem_Effect_Heart") as GameObject; break;
        }

        SkillInstance.fingerDownEvent += DorpDownFunc;
        SkillInstance.actualFingerUpEvent += ActualFingerUpFunc;

        _gameObject = new GameObject[1];
        _gameObject[0] = GameObject.Instantiate(_prefab[0], new Vector3(), Quaternion.identity) as GameObject;
        ParentEffectToMySelf();

        // The effect is spawned hidden so it can appear at once, or two seconds later during a
        // restore.
        _gameObject[0].SetActive(false);
        if (RestoreGameplay.isRestoring)
            CoroutineControl.instance.StartCoroutine(DelayPlayEffect());
        else
            PlayEffect();
    }

    IEnumerator DelayPlayEffect() {
        yield return new WaitForSeconds(2);
        PlayEffect();
    }

    void PlayEffect() {
        _gameObject[0].SetActive(true);
    }

    void DorpDownFunc(int xIndex, int yIndex) {
        // The pressed cell is compared as x + y * 6 with pos, so x 0, y 2 matches pos 12.
        if (xIndex + yIndex * 6 == puzzleGem.pos) {
            ParentEffectToFakeCurrentGem();
        }
    }

    void ActualFingerUpFunc(int a) {
        ParentEffectToMySelf();
    }

    public void ParentEffectToFakeCurrentGem() {
        Vector3 newPos = new Vector3(Puzzle.fakeCurrentGem.transform.position.x
                                    , Puzzle.fakeCurrentGem.transform.position.y
                                    , Puzzle.fakeCurrentGem.transform.position.z - 1.5f);

        _gameObject[0].transform.position = newPos;
        // Unlike the start-point status, the effect becomes a child of Puzzle.fakeCurrentGem
        // itself and so moves with it.
        _gameObject[0].transform.parent = Puzzle.fakeCurrentGem.transform;
    }

    public void ParentEffectToMySelf() {
        Vector3 newPos = new Vector3(puzzleGem.transform.position.x
                                    , puzzleGem.transform.position.y
                                    , puzzleGem.transform.position.z - 1.5f);

        _gameObject[0].transform.position = newPos;
        _gameObject[0].transform.parent = puzzleGem.transform;
    }

    public override bool CanRemove(int type) {
        return ((64 & type) != 0);
    }
}
