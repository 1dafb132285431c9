using System;
using UnityEngine;

public class SortingOptionButton : iMonoBehaviour
{
    public tk2dSprite button_Sprite;
    public Button button;
    public TextContent button_TC;
    private float _padding = 30f;
    private float _minWidth = 220f;

    //Initiating the button. 
    public float Init(string title, Action onTap)
    {
        // Returns the rendered title width so the caller can size the button with SetWidth. Plain
        // assignment replaces any earlier handler.
        button_TC.Text = title;
        button.onFingerUp = (obj) => { onTap(); };

        return button_TC.textmesh_Renderer.bounds.size.x;
    }

    //Setting the width of the button.
    public void SetWidth(float width)
    {
        width = width + _padding + _padding; // Adding the padding in.
        // For example, text 100 wide becomes 160, then is raised to the 220 minimum. The text then
        // sits at x = -(220 - 30) / 2 = -95.
        width = Mathf.Max(_minWidth, width);
        float xOffset = button_Sprite.GetBounds().size.x - width;
        button_Sprite.transform.localPosition = new Vector3(xOffset, 0f, 0f); // Somehow I have to reposition the button from left to right. 
        // Also the string does not anchor at the middle, way too little space is given in the current button sprite.

        float localTCX = -((width - _padding) / 2f);
        button_TC.gameObject.transform.localPosition = new Vector3(localTCX, button_TC.gameObject.transform.localPosition.y, button_TC.gameObject.transform.localPosition.z); // Resetting the TC position, it does not have sufficient space in the button to be anchored at the middle. 

    }
}
