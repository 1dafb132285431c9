/*
 * A selectable list button that loads a radio-button prefab into its container, shows a title and
 * keeps a selection callback. One of the Init overloads must run before selected is read or
 * written, because that property forwards to the radio button that _Create builds.
 */
using System;
using ResourcesManager;
using UnityEngine;

public class DialogSelectionButton : Button
{
    public Action onSelectedAction;
    public Transform buttonContainer;
    public TextContent title_TC;

    private RadioButton radioButton;

    public bool selected {
        get {
            return radioButton.selected;
        }
        set {
            radioButton.selected = value;
        }
    }

    public void Init(string title, Action onSelectedAction = null)
    {
        _Create();
        
        title_TC.Text = title;
        this.onSelectedAction = onSelectedAction;
    }

    /// <summary>
    /// Differs from the shorter overload only in that a true scaleInside sets the title's
    /// scaleInside to 360 before the text is assigned.
    /// </summary>
    public void Init(string title, bool scaleInside = false, Action onSelectedAction = null)
    {
        _Create();

        if(scaleInside == true)
        {
            title_TC.scaleInside = 360.0f;
        }
        title_TC.Text = title;
        this.onSelectedAction = onSelectedAction;
    }

    private void _Create()
    {
        radioButton = PrefabLoader.Load<RadioButton>(PrefabLoader.ID.RadioButton_Prefab, buttonContainer);
        radioButton.size = new Vector2(400, 80);
        selected = false;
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
