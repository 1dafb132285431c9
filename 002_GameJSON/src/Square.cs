/*
 * A data-only Unity component for one grid cell: shown and activated flags, row and column, slime
 * and pirate-ship types, and a held coroutine reference.
 */
using UnityEngine;

public class Square : MonoBehaviour
{
    public bool isShown;
    public bool isActivated;
    public int row, col;
    public LoadingMinigameMainController.SlimeType mySlimeType;
    public LoadingMinigameMainController.PirateShipType myPirateShipType;

    public Coroutine myAnimationCoroutine;
}
