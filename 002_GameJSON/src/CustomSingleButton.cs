/*
 * Adds sprite states to a SingleButton. Blocking it disables tap and hover and shows the block
 * sprite. SetUp clears the block, sets the title and lights the button when the title matches one
 * of two localized labels.
 */
using System;
using UnityEngine;
using TOS;

public class CustomSingleButton : SingleButton {
    public string _notmal_name = "dialog_short_btn";
    public string _block_name = "dialog_short_btn_block";
    public string _light_name = "dialog_short_btn_light";



    /// <summary>
    /// Setting this also sets enable and enableHover to the opposite value and swaps between the
    /// block and normal sprites.
    /// </summary>
    public bool IsBlocked {
        set {
            _isBlocked = value;
            enable = !value;
            enableHover = !value;
            if (value) {
                spriteTexture.SetSprite(_block_name);

            }else{
                spriteTexture.SetSprite(_notmal_name);
            }
        }
        get{return _isBlocked;}
    }

    public void SetUp(string title)
    {
        IsBlocked = false;
        title_TM.GetComponent<TextContent>().Text = title;

        if(title_TM.text.Equals(Locale.t("LABEL_OK")) || title_TM.text.Equals(Locale.t("DIALOG_51"))){
            spriteTexture.spriteId = spriteTexture.GetSpriteIdByName(_light_name);
        }

    }

    /// <summary>
    /// Setting true switches to the light sprite; setting false only clears the flag, and Reset
    /// restores the normal sprite.
    /// </summary>
    public bool isLighten{
        set{
            _isLighten = value;
            if(value){
                spriteTexture.spriteId = spriteTexture.GetSpriteIdByName(_light_name);
            }
        }
        get{ return _isLighten;}
    }

    public void Reset(){
        _isLighten = false;
        spriteTexture.SetSprite(_notmal_name);
        
    }
}
