/*
 * Header info button with an optional icon and a text label. The SetIcon overloads either hide the
 * icon or set its sprite and scale and show it; Setup takes a view type but does nothing with it.
 */
using UnityEngine;

public class ViewHeaderExtraInfo : Button {
    
    public Button button;
    
    public tk2dSprite icon_Sprite;

    private TextContent text_TC;
    
    #region CustomCode

    public void Setup(View.ViewType type) {
        
    }

    public void SetIcon() {
        icon_Sprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses a scale of one.
    /// </summary>
    public void SetIcon(tk2dSpriteCollectionData spriteColloection, string spriteName) {
        SetIcon(spriteColloection, spriteName, Vector3.one);
    }

    /// <summary>
    /// Scale is applied after the sprite is set, and the icon is reactivated in case the
    /// no-argument SetIcon hid it.
    /// </summary>
    public void SetIcon(tk2dSpriteCollectionData spriteColloection, string spriteName, Vector3 scale) {
        icon_Sprite.SetSprite(spriteColloection, spriteName);
        icon_Sprite.scale = scale;
        icon_Sprite.gameObject.SetActive(true);
    }

    public void SetText(string text) {
        text_TC.Text = text;
    }

    #endregion
    
}
