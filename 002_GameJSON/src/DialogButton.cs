/*
 * A dialog button loaded from a prefab through ResourcesManager. Create loads it and can also set
 * a title and tap action. Hover and Leave switch the sprite between the hover and normal images.
 */
using System;
using TOS;

public class DialogButton : Button {
    public TextContent title_TC;
    public tk2dSprite texture_Sprite;

    private static string _NORMAL_NAME  = "dialog_short_btn";
    private static string _HOVER_NAME   = "dialog_short_btn_hover";
    private static string _LIGHT_NAME   = "dialog_short_btn_light";
    private static string _BLOCK_NAME   = "dialog_short_btn_block";

    private bool _isHover = false;
    private string title = string.Empty;


    //客製化Static函數
    public static DialogButton Create()
    {
        // Every call loads a new instance of the dialog button prefab.
        return ResourcesManager.PrefabLoader.Load<DialogButton>(ResourcesManager.PrefabLoader.ID.DialogButton_Prefab);
    }

    public static DialogButton Create(string title, Action onTap)
    {
        DialogButton item = Create();
        item.Setup(title, onTap);
        return item;
    }

    /// <summary>
    /// An empty or null title keeps the prefab's current text. A non-null onTap replaces any
    /// existing handler instead of adding to it.
    /// </summary>
    public void Setup(string title, Action onTap = null)
    {
       if(!string.IsNullOrEmpty(title))
            title_TC.Text = title;

        if(onTap != null)
            this.onTap = onTap;
    }

    public override void Hover()
    {
        isHover = true;
        base.Hover();
    }

    public override void Leave()
    {
        isHover = false;
        base.Leave();
    }

    /// <summary>
    /// Setting this redraws the sprite at once, so Hover and Leave update the image before the base
    /// class runs.
    /// </summary>
    private bool isHover
    {
        set { _isHover = value; _RenewSprite(); }
        get { return   _isHover; }
    }

    private void _RenewSprite()
    {
        if(isHover) {
            texture_Sprite.SetSprite(_HOVER_NAME);
        } else {
            texture_Sprite.SetSprite(_NORMAL_NAME);
        }
    }
}
