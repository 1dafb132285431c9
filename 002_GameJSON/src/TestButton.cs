/*
 * Draws two test buttons in debug builds only. Each click calls the matching static delegate,
 * which other code assigns, and does nothing while that delegate is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestButton : MonoBehaviour
{
    public static VoidDelegate onTest1 = null;
    public static VoidDelegate onTest2 = null;

    void OnGUI()
    {
        if (Debug.isDebugBuild)
        {
            if (GUI.Button(new Rect(350, 10, 75, 50), "TEST 1") && onTest1 != null)
                onTest1();

            if (GUI.Button(new Rect(425, 10, 75, 50), "TEST 2") && onTest2 != null)
                onTest2();
        }
    }
}
