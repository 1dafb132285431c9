/*
 * Declares an empty MonoBehaviour component that adds no behaviour when attached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class DebugController : MonoBehaviour
{

}
