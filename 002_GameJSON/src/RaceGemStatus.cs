/*
 * Marks a gem with an effect chosen by a race code and keeps that effect with the gem while it is
 * dragged. Activation, or loading from a save, appends an icon, picks a prefab from a static cache
 * shared by every instance, spawns it and subscribes to finger-down and finger-up events. Those
 * handlers move the effect onto Puzzle.fakeCurrentGem and back again. Deactivation removes the
 * icon, unsubscribes and destroys the spawned effect. Only the race code is written to the save
 * array.
 */
using System.Collections;
using UnityEngine;

public class RaceGemStatus : GemStatus {
    /// <summary>
    /// Shared by all instances. Slots 0 to 6 hold race codes 1, 2, 3, 4, 5, 8 and 10 in that order,
    /// and each is loaded on first use.
    /// </summary>
    static GameObject[] _cachedPrefabs = null;
    GameObject[] _prefab;
    GameObject[] _gameObject;
    int _race;

    public RaceGemStatus() {
        _index = 7;
        _prefab = new GameObject[1];
    }

    public RaceGemStatus(int race) {
        _index = 7;
        _prefab = new GameObject[1];
        _race = race;
    }

    /// <summary>
    /// After this call, the next activation for each race loads its prefab again through
    /// Resources.Load.
    /// </summary>
    public static void ClearPrefabCache() {
        _cachedPrefabs = null;
    }

    protected override void _Activate() {
        base._Activate();
        ActualActivate();
    }

    protected override void _DeActivate() {
        base._DeActivate();

        // The icon is removed before puzzleGem is cleared, because both calls go through the gem.
        puzzleGem.DestroyAppendIcon(_index);
        puzzleGem.RemoveSingleAppendIcon<RaceGemStatus>();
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
        puzzleGem.AppendIcon(MaterialLib.puzzleMat, _index, new Vector3(0, 0, -1), Vector3.zero, Vector3.one, false, false, false);

        // The cache array is built on first use, and built again after ClearPrefabCache.
        if (_cachedPrefabs == null) {
            _cachedPrefabs = new GameObject[7];
        }

        switch (_race) {
            case 1:
                if (_cachedPrefabs[0] == null) {
                    _cachedPrefabs[0] = Resources.Load("Race/RaceGemEffect_Human") as GameObject;
                }
                _prefab[0] = _cachedPrefabs[0];
                break;
            case 2:
                if (_cachedPrefabs[1] == null) {
                    _cachedPrefabs[1] = Resources.Load("Race/RaceGemEffect_Orc") as GameObject;
                }
                _prefab[0] = _cachedPrefabs[1];
                break;
            case 3:
                if (_cachedPrefabs[2] == null) {
                    _cachedPrefabs[2] = Resources.Load("Race/RaceGemEffect_Elf") as GameObject;
                }
                _prefab[0] = _cachedPrefabs[2];
                break;
            case 4:
                if (_cachedPrefabs[3] == null) {
                    _cachedPrefabs[3] = Resources.Load("Race/RaceGemEffect_Dragon") as GameObject;
                }
                _prefab[0] = _cachedPrefabs[3];
                break;
            case 5:
                if (_cachedPrefabs[4] == null) {
                    _cachedPrefabs[4] = Resources.Load("Race/RaceGemEffect_God") as GameObject;
                }
                _prefab[0] = _cachedPrefabs[4];
                break;
            case 8:
                if (_cachedPrefabs[5] == null) {
                    _cachedPrefabs[5] = Resources.Load("Race/RaceGemEffect_Devil") as GameObject;
                }
                _prefab[0] = _cachedPrefabs[5];
                break;
            case 10:
                if (_cachedPrefabs[6] == null) {
                    _cachedPrefabs[6] = Resources.Load("Race/RaceGemEffect_Mech") as GameObject;
                }
                _prefab[0] = _cachedPrefabs[6];
                break;
        }

        SkillInstance.fingerDownEvent += DorpDownFunc;
        SkillInstance.actualFingerUpEvent += ActualFingerUpFunc;

        _gameObject = new GameObject[1];
        _gameObject[0] = GameObject.Instantiate(_prefab[0], new Vector3(), Quaternion.identity) as GameObject;
        ParentEffectToMySelf();

        // While a saved game is being restored, the effect starts hidden and appears two seconds
        // later.
        if (RestoreGameplay.isRestoring) {
            _gameObject[0].SetActive(false);
            CoroutineControl.instance.StartCoroutine(DelayPlayEffect());
        }
    }

    public int GetRace() {
        return _race;
    }

    IEnumerator DelayPlayEffect() {
        yield return new WaitForSeconds(2);
        PlayEffect();
    }

    void PlayEffect() {
        _gameObject[0].SetActive(true);
    }

    void DorpDownFunc(int xIndex, int yIndex) {
        // The touched cell is matched using the same six-column index as pos: x 4, y 1 matches pos
        // 10.
        if (xIndex + yIndex * 6 == puzzleGem.pos) {
            ParentEffectToFakeCurrentGem();
        }
    }

    void ActualFingerUpFunc(int a) {
        ParentEffectToMySelf();
    }

    public void ParentEffectToFakeCurrentGem() {
        // The effect is placed 1.5 units toward negative z from Puzzle.fakeCurrentGem and becomes
        // its child, so it follows that object while the finger is down.
        Vector3 newPos = new Vector3(Puzzle.fakeCurrentGem.transform.position.x
                                    , Puzzle.fakeCurrentGem.transform.position.y
                                    , Puzzle.fakeCurrentGem.transform.position.z - 1.5f);

        _gameObject[0].transform.position = newPos;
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
        // The status is removable only when bit 64 is set in type: 65 gives true, 32 gives false.
        return ((64 & type) != 0);
    }

    protected override void _Load(int[] saveArray, ref int saveArrayCounter) {
        base._Load(saveArray, ref saveArrayCounter);
        // Reads the next int as the race and advances the shared counter, matching the single
        // value _Save writes. It then rebuilds the icon, handlers and effect.
        _race = saveArray[saveArrayCounter++];

        ActualActivate();
    }

    protected override void _Save(int[] saveArray, ref int saveArrayCounter) {
        saveArray[saveArrayCounter++] = _race;
    }
}
