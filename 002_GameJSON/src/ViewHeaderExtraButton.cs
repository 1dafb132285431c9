/*
 * Header button that shows menu-layer art for normal and arena views and guild art for guild and
 * warfare views. Setup stores the view type and calls Leave to paint the normal state at once, and
 * Hover and Leave both switch on that stored type.
 */
using UnityEngine;

public class ViewHeaderExtraButton : Button {

    /// <summary>
    /// Set only by Setup; before that it holds the enum's default value.
    /// </summary>
    View.ViewType type;

    public tk2dSpriteCollectionData menuLayer_Collection;
    public tk2dSpriteCollectionData guild_Collection;
    public tk2dSprite extraButtonSprite;

    #region CustomCode

    public void Setup(View.ViewType type) {
        this.type = type;
        Leave();
    }
    
    public override void Leave() {
        // For any other type the sprite is left unchanged and only the base behaviour runs.
        switch(type) {
            case View.ViewType.NORMAL:
            case View.ViewType.ARENA:
                extraButtonSprite.SetSprite(menuLayer_Collection, "filterButton_Normal");
                break;
            case View.ViewType.GUILD:
            case View.ViewType.WARFARE:
                extraButtonSprite.SetSprite(guild_Collection, "guildHeader-titlerBarButton");
                break;
        }
        base.Leave();
    }
    
    public override void Hover() {
        switch(type) {
            case View.ViewType.NORMAL:
            case View.ViewType.ARENA:
                extraButtonSprite.SetSprite(menuLayer_Collection, "filterButton_Hover");
                break;
            case View.ViewType.GUILD:
            case View.ViewType.WARFARE:
                extraButtonSprite.SetSprite(guild_Collection, "guildHeader-titlerBarButtonHover");
                break;
        }
        base.Hover();
    }

    #endregion
    
}
