/*
 * Pairs an extra sprite's name with a Vector3 offset.
 */
using UnityEngine;

public struct storyInfo
{
    public string extraSpriteName;
    public Vector3 offset;
};
