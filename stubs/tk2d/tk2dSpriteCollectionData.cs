// Stands in for 2D Toolkit's tk2dSpriteCollectionData (a sprite atlas description); named as a type only.
using UnityEngine;

public partial class tk2dSpriteCollectionData : MonoBehaviour
{
}
