/*
 * A selectable mode row: Init loads a menu icon and a radio button into their containers, sets the
 * title and keeps a selection callback, and selected reads and writes that radio button.
 */
using UnityEngine;
public class GameModeOption : Button {
    public System.Action onSelectedAction;
    public Transform buttonContainer;
    public Transform iconContainer;
    public TextContent title_TC;
    /// <summary>
    /// Null until Init runs, so selected must not be used before Init.
    /// </summary>
    RadioButton radioButton;
    public bool selected {
        get {
            return radioButton.selected;
        }
        set {
            radioButton.selected = value;
        }
    }
    public void Init(MenuIcon.IconType iconType, string title, System.Action onSelectedAction = null) {
        var menuIcon = ResourcesManager.PrefabLoader.Load<MenuIcon>(ResourcesManager.PrefabLoader.ID.MenuIcon_Prefab, iconContainer);
        radioButton = ResourcesManager.PrefabLoader.Load<RadioButton>(ResourcesManager.PrefabLoader.ID.RadioButton_Prefab, buttonContainer);
        radioButton.size = new Vector2(500, 140);
        // Relies on radioButton being assigned on the line above, since the setter writes through
        // it.
        selected = false;
        menuIcon.Init(iconType);
        title_TC.Text = title;
        this.onSelectedAction = onSelectedAction;
    }
    public override void Hover() {
        base.Hover();
    }
    public override void Leave() {
        base.Leave();
    }
}
