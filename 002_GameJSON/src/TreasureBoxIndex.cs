/*
 * A data-only Unity component holding an integer index and a public flag,
 * isPlayinVibrationAnimation, with no behaviour of its own.
 */
using UnityEngine;

public class TreasureBoxIndex : MonoBehaviour
{
    public int index;
    public bool isPlayinVibrationAnimation;
}
