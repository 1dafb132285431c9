/*
 * A tab bar of several buttons. Setup gives each button its text and a tap handler that passes the
 * button's index to one shared callback, and it shows chosen buttons with their hover sprite to
 * mark them as lit. The number of buttons set up is the smallest of the three array lengths, and
 * isLightButton and buttons_Sprite are read at the same indices.
 */
using UnityEngine;
using GameStat = TOSGameConfig.GameStat;
using UnityEngine.EventSystems;

public class Arena_MultiButtonTopMenuBar : iMonoBehaviour
{
    public Button[] buttons;
	public tk2dSprite[] buttons_Sprite;
    public TextContent[] buttons_TC;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void _SetupItem(Button button, int buttonIndex, System.Action<int> buttonOnTapAction = null)
    {
        // Old handlers are cleared first, so calling Setup again does not stack callbacks on the
        // button.
        button.CleanTap();
        button.onTap += () =>
		{
			if(buttonOnTapAction != null)
			{
				buttonOnTapAction(buttonIndex);
			}
		};
    }

    public void Setup(string[] buttonsName, System.Action<int> buttonOnTapAction, bool[] isLightButton)
    {
		// Arena_LastSeason_View passes 3 names with only the first lit, so tab 0 shows its hover
		// sprite and tabs 1 and 2 keep their normal look.
		for(int i = 0 ; i < buttons.Length && i < buttons_TC.Length && i < buttonsName.Length; i++)
		{
			buttons_TC[i].Text = buttonsName[i];
			_SetupItem(buttons[i], i, buttonOnTapAction);
			
			if(isLightButton[i])
			{
				buttons_Sprite[i].SetSprite(buttons[i]._tk2dHoverSpriteId);
			}
		}
    }
    
}
