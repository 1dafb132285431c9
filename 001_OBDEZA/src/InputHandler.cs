using UnityEngine;

public class InputHandler
{
    // Returns the position of the main touch or zero if there is no touch
    public static Vector2 mousePosition 
    {
        get { return Input.touchCount > 0 ? Input.touches[0].position : Vector2.zero; }
    }

    // Returns the delta position of the main touch or zero if there is no touch
    public static Vector2 deltaMousePosition
    {
        get { return Input.touchCount > 0 ? Input.touches[0].deltaPosition : Vector2.zero; }
    }

    // Returns true when the mouse button went down
    public static bool GetMouseButtonDown()
    {
        // Press, release and hold all require exactly one finger, so a second finger mutes all
        // three until only one remains.
        return Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began ? true : false;
    }

    // Returns true when the mouse button went up
    public static bool GetMouseButtonUp()
    {
        return Input.touchCount == 1 && (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled) ? true : false;
    }
    
    // Returns true if the button is currently pressed
    public static bool GetMouseButton()
    {
        // Began is excluded, so on the frame of a new touch this is false while GetMouseButtonDown
        // is true; the two never agree in one frame.
        return Input.touchCount == 1 && !(Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled || Input.touches[0].phase == TouchPhase.Began);
    }
}
