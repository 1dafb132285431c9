/*
 * Empty component; requires tk2dSprite and Button on the same GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
[RequireComponent(typeof(Button))]
public class ButtonHoverTk2dTexture:MonoBehaviour {



}
