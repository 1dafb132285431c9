/*
 * Menu button for the guild main screen with an icon, a coloured title and a hover highlight. The
 * highlight shows fully at once on hover and fades out on leave. Setup assigns the sprite, title
 * and tap action.
 */
using System;
using UnityEngine;
public class Guild_Main_Button : Button
{
    public TextContent title_TC;
    public tk2dSprite icon_Sprite;
    public tk2dSprite hover_Sprite;

    public Guild_Main_Button()
    {
    }

    public void Setup(string spriteName, string title, System.Action onTap)
    {
        this.icon_Sprite.SetSprite(spriteName);
        this.title_TC.SetColorText(title, 52, 46, 36, 255);
        // Assignment replaces any earlier handler rather than adding to it.
        this.onTap = onTap;
    }

    public override void Hover()
    {
        // Stops a running fade so it cannot overwrite the full highlight.
        iTween.Stop(base.gameObject);
        this.hover_Sprite.color = new Color(1f, 1f, 1f, 1f);
        base.Hover();
    }

    public override void Leave()
    {
        iTween.Stop(base.gameObject);
        // Fades alpha from its current value to 0 over 0.45 with ease-out-expo, so a half-faded
        // sprite does not jump.
        this.ValueTo(this.hover_Sprite.color.a, 0f, 0.45f, delegate (float val)
        {
            this.hover_Sprite.color = new Color(1f, 1f, 1f, val);
        },null,iTween.EaseType.easeOutExpo);
        base.Leave();
    }
}
