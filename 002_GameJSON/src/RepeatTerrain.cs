/*
 * Base class for corridor terrains that fake forward motion: four road pieces and two rows of six
 * towers move toward negative z every frame, and any piece that passes a threshold goes to the
 * back of its row. MoveToNextPoint hooks _UpdateMove into UpdateControl.myEvent. Once timePerMove
 * has passed, the speed falls off, and at zero the handler unhooks itself and starts the battle.
 * Speeds live in MyTerrain statics, which subclasses also set.
 */
using UnityEngine;

public abstract class RepeatTerrain : MyTerrain
{
    public Transform roadPrefab;
    public Transform towerPrefab;

    protected Transform[] floor_T;
    [HideInInspector]
    public int _lowestFloorID;
    [HideInInspector]
    public int _highestFloorID = 3;
    protected int _lowestLeftTowerID;
    protected int _lowestRightTowerID;
    protected float setDistance;
    /// <summary>
    /// Number of road pieces; floor_T must hold at least this many, and the subclass fills it.
    /// </summary>
    protected const int _numOfFloorPiece = 4;

    protected float _movedTime;

    [HideInInspector]
    public Transform[] leftTower_Ts = new Transform[6];
    [HideInInspector]
    public Transform[] rightTower_Ts = new Transform[6];
    [HideInInspector]
    public Animation[] leftTower_Animation = new Animation[6];
    [HideInInspector]
    public Animation[] rightTower_Animation = new Animation[6];
    /// <summary>
    /// Base spacing between towers along z; a recycled tower jumps six spacings, plus up to half a
    /// spacing either way.
    /// </summary>
    protected float towerZDifference = 7;

    /// <summary>
    /// Fixes the terrain's world position and registers this object in the MyTerrain statics.
    /// </summary>
    private void Awake()
    {
        RenderSettings.fogColor = Color.black;
        transform.position = new Vector3(-4.794434f, -2.654476f, 9.556231f);

        MyTerrain.myT = transform;
        MyTerrain.instance = this;
    }

    public override void MoveToNextPoint()
    {
        //ถ้าอยู่ที่ด่านสุดท้าย
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave)
        {
            // On the last wave the speed doubles, and oMoveSpeed is matched so that _UpdateMove
            // slows from the doubled value and restores it.
            MyTerrain.moveSpeed *= 2;
            MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
        }
        UpdateControl.myEvent += this._UpdateMove;
        _movedTime = 0.00f;
    }

    protected virtual void _UpdateMove()
    {
        _movedTime += Time.deltaTime;
        // The speed loses oMoveSpeed per second once timePerMove has passed, so it reaches zero
        // about a second later.
        if (_movedTime > MyTerrain.timePerMove)
        {
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
            if (MyTerrain.moveSpeed <= 0)
            {
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;

                UpdateControl.myEvent -= this._UpdateMove;
                Labyrinth.instance.EnterBattleZone(true);
                return;
            }
        }
        //Left right tower
        for (int i = 0; i < leftTower_Ts.Length; ++i)
        {
            leftTower_Ts[i].position = new Vector3(leftTower_Ts[i].position.x, leftTower_Ts[i].position.y, leftTower_Ts[i].position.z -
                MyTerrain.moveSpeed * Time.deltaTime);
            rightTower_Ts[i].position = new Vector3(rightTower_Ts[i].position.x, rightTower_Ts[i].position.y, rightTower_Ts[i].position.z -
                MyTerrain.moveSpeed * Time.deltaTime);
        }

        // Example: a left tower that crosses z 7.6729 is pushed 42 ahead (7 × 6), plus a random
        // -3.5 to 3.5, so the towers stay roughly evenly spaced without repeating exactly. Each
        // side is checked once per frame, so at most one tower per side is recycled per frame.
        if (leftTower_Ts[_lowestLeftTowerID].position.z < 7.6729097f)
        {
            leftTower_Ts[_lowestLeftTowerID].position = new Vector3(leftTower_Ts[_lowestLeftTowerID].position.x, leftTower_Ts[_lowestLeftTowerID].position.y,
                leftTower_Ts[_lowestLeftTowerID].position.z + towerZDifference * leftTower_Ts.Length + Random.Range(-towerZDifference / 2, towerZDifference / 2));
            if (++_lowestLeftTowerID >= leftTower_Ts.Length) _lowestLeftTowerID = 0;
        }
        if (rightTower_Ts[_lowestRightTowerID].position.z < 7.6729097f)
        {
            rightTower_Ts[_lowestRightTowerID].position = new Vector3(rightTower_Ts[_lowestRightTowerID].position.x, rightTower_Ts[_lowestRightTowerID].position.y,
                rightTower_Ts[_lowestRightTowerID].position.z + towerZDifference * rightTower_Ts.Length + Random.Range(-towerZDifference / 2, towerZDifference / 2));
            if (++_lowestRightTowerID >= rightTower_Ts.Length) _lowestRightTowerID = 0;
        }

        //Terrain
        for (int i = 0; i < _numOfFloorPiece; ++i)
        {
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }

        if (floor_T[_lowestFloorID].position.z < -13.0955f)
        {
            // Pieces here are 16.38 long. The recycled piece goes just beyond the furthest one,
            // and the highest index becomes the one before the new lowest, wrapping 0 back to 3.
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 16.38f);
            if (++_lowestFloorID == _numOfFloorPiece) _lowestFloorID = 0;
            _highestFloorID = _lowestFloorID == 0 ? _numOfFloorPiece - 1 : _lowestFloorID - 1;
        }
    }

    public void MoveBackground(GameObject bg, float moveSpeed, int left)
    {
        // left sets both direction and scale: 1 moves along the object's local left, -1 to its
        // right.
        float tmp = moveSpeed * Time.deltaTime;
        bg.transform.Translate(Vector3.left * tmp * left);
    }

    public void ReturnSetDistance(GameObject bg, float moveSpeed, float distance, float maxDistance, float oPosX)
    {
        // The caller supplies the distance travelled; once one more step would pass maxDistance,
        // the background snaps back to x oPosX and keeps its y and z.
        if ((distance + moveSpeed) > maxDistance) bg.transform.localPosition = new Vector3(oPosX, bg.transform.localPosition.y, bg.transform.localPosition.z);
    }

    public void SetRoadTexture()
    {
        // Changes the shared material of the prefab's first MeshRenderer, inactive children
        // included, so every road piece using that material shows Labyrinth's road texture.
        roadPrefab.GetComponentsInChildren<MeshRenderer>(true)[0].sharedMaterial.mainTexture = Labyrinth.instance.road_Tex2D;
    }

    public override void SetEffect()
    {
    }
}
