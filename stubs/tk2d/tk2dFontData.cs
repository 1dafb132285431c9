// Stands in for 2D Toolkit's tk2dFontData (a bitmap font); named as a type only, no glyphs are loaded.
using UnityEngine;

public partial class tk2dFontData : MonoBehaviour
{
}
