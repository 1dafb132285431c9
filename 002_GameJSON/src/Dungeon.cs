/*
 * Base class for dungeon terrain. It advances the shared gameplay camera to the next point and
 * files spawned objects under rotating parent transforms.
 */
using UnityEngine;
using System.Collections.Generic;


public abstract class Dungeon : MyTerrain
{
	
    [HideInInspector]
    public int                   LenghtArray;
    [HideInInspector]
    public Vector3[]             WouldPos;
	public CameraMove	cameraMove;
    [HideInInspector]
    public Transform[]           corridorPortionParentT;
    [HideInInspector]
    public int                   corridorPortionParentTCounter;

    [HideInInspector]
    public List<string> PointTag = new List<string>();

    protected int isMoveToNextPortion = 10;

    public override void    MoveToNextPoint()
    {
        MyTerrain.gameplay.CamMove.Accel = true;
        MyTerrain.gameplay.CamMove.movetonext = true;
        MyTerrain.gameplay.CamMove.stop = false;
        MyTerrain.gameplay.CamMove.ProcessMove();

        // When the camera is not turning, the point index steps back by two after ProcessMove.
        if (!MyTerrain.gameplay.CamMove.turn)
        {
            MyTerrain.gameplay.CamMove.currentPoint -= 2;
        }
    }

    protected void  ProcessNewlyCreatedGO(GameObject go)
    {
        go.transform.parent = this.corridorPortionParentT[this.corridorPortionParentTCounter];
        // The counter starts at 10 and rises once per object. The fortieth object takes it to 50,
        // which creates parent 1 under RestoreGameplay.gameObjectDestoryEachGameT. The counter
        // then moves to 51, so later objects all go to parent 1.
        if (isMoveToNextPortion < 50) { isMoveToNextPortion++; }
        if (isMoveToNextPortion == 50)
        {
            corridorPortionParentTCounter++;
            this.corridorPortionParentT[this.corridorPortionParentTCounter] = new GameObject().transform;
            this.corridorPortionParentT[this.corridorPortionParentTCounter].parent = RestoreGameplay.gameObjectDestoryEachGameT;
            isMoveToNextPortion++;
        }
    }
}
