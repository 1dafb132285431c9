/*
 * Builds a selectable row holding a menu icon, a radio button and title and message labels; Init
 * loads both prefabs into their containers and fills the text.
 */
using UnityEngine;

public class LuckyDrawFriendOption : Button
{
    public System.Action onSelectedAction;

    public Transform buttonContainer;
    public Transform iconContainer;
    public TextContent title_TC;
    public TextContent message_TC;

    private RadioButton radioButton;

    public bool selected
    {
        get
        {
            return this.radioButton.selected;
        }
        set
        {
            this.radioButton.selected = value;
        }
    }

    public void Init(MenuIcon.IconType iconType, string title, string message, System.Action onSelectedAction = null)
    {
        MenuIcon menuIcon = ResourcesManager.PrefabLoader.Load<MenuIcon>(ResourcesManager.PrefabLoader.ID.MenuIcon_Prefab, this.iconContainer);
        this.radioButton = ResourcesManager.PrefabLoader.Load<RadioButton>(ResourcesManager.PrefabLoader.ID.RadioButton_Prefab, this.buttonContainer);
        this.radioButton.size = new Vector2(500f, 140f);
        // selected forwards to radioButton, so it only works after Init has loaded it; every row
        // starts unselected.
        this.selected = false;

        menuIcon.Init(iconType);
        this.title_TC.Text = title;
        this.message_TC.Text = message;

        this.onSelectedAction = onSelectedAction;
    }

    public override void Hover()
    {
        base.Hover();
    }

    public override void Leave()
    {
        base.Leave();
    }
}
