/*
 * A Scene subclass that adds nothing beyond an empty constructor.
 */
using System.Xml.XPath;

using UnityEngine;

public class GamePlayScene : Scene
{
    public GamePlayScene()
    {
    }
}
