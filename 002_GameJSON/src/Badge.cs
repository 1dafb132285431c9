/*
 * Shows a count or short text badge over a sliced background sprite whose width follows the
 * rendered text. The SetBadge overloads choose the text, show or hide the object, measure the text
 * and resize the background. OnEnable repeats the resize, because the resize is skipped while the
 * object is inactive.
 */
using UnityEngine;

public class Badge : iMonoBehaviour
{
    public tk2dSlicedSprite background_9Sprite;
    public TextContent number_TC;

	public enum BadgeType { None, BadgeIcon, BadgeString }
    public BadgeType badgeType = BadgeType.None;
    public int badgeCount = 0;

    /// <summary>
    /// Set only by the numeric SetBadge, and it gates the resize in OnEnable.
    /// </summary>
    private bool _isset = false;

    private float textWidth;
    /// <summary>
    /// Added on both sides of the text, so text 30 units wide gets a 50-unit background.
    /// </summary>
    private float padding = 10f;
    
    /// <summary>
    /// 0 or tutorial mode hides the badge, negatives show NEW at a smaller size, values above 99
    /// show 99+, and other values show the number; for example 150 becomes 99+.
    /// </summary>
    public void SetBadge(int number)
    {
        _isset = true;

        badgeCount = number;
        number_TC.textmesh.characterSize = 9f;

        if (number == 0 || Game.tutorialMode)
        {
            _Disable();
        }
        else if (number < 0)
        {
            _Enable();
            number_TC.textmesh.characterSize = 5.5f;
            number_TC.Text = "NEW";
        }
        else if (number > 99)
        {
            _Enable();
            number_TC.Text = "99+";
        }
        else
        {
            _Enable();
            number_TC.Text = number.ToString();
        }

        // Dividing by the local x scale gives the width in the badge's own units; at scale 2, a
        // render 60 wide gives textWidth 30.
        textWidth = number_TC.renderer.bounds.size.x / transform.localScale.x;
        _SetBackgroundWidth();
    }

    /// <summary>
    /// Empty text or tutorial mode hides the badge, and a fontSize of 0 or less falls back to 5.5.
    /// </summary>
    public void SetBadge(string text, float fontSize = 0f)
    {
        if (string.IsNullOrEmpty(text) || Game.tutorialMode)
        {
            _Disable();
        }
        else
        {
            _Enable();
            number_TC.textmesh.characterSize = fontSize > 0 ? fontSize : 5.5f;
            number_TC.Text = text;
        }

        textWidth = number_TC.renderer.bounds.size.x / transform.localScale.x;
        _SetBackgroundWidth();
    }

    /// <summary>
    /// Only BadgeIcon changes the sprite; a later text or number SetBadge resets it to the badge
    /// sprite through _SetBackgroundWidth.
    /// </summary>
    public void SetBadge(BadgeType type, string spriteName, Vector2 spriteDimensions) {

        if (background_9Sprite == null)
            return;
        badgeType = type;
        switch (badgeType) {
            case BadgeType.None:
            default:

                break;
            case BadgeType.BadgeIcon:
                background_9Sprite.SetSprite(spriteName);
                background_9Sprite.dimensions = spriteDimensions;
                break;
        }
    }

    private void _SetBackgroundWidth()
    {
        if (!this.gameObject.activeSelf)
            return;
        if (background_9Sprite == null)
            return;

        background_9Sprite.SetSprite("badge");
        background_9Sprite.dimensions = new Vector2(textWidth + padding * 2, background_9Sprite.dimensions.y);
    }



    private void _Disable() { this.gameObject.SetActive( false ); }
    private void _Enable() { this.gameObject.SetActive( true ); }   

    /// <summary>
    /// Reapplies the width that was skipped while inactive, but only after boot has completed and a
    /// number has been set.
    /// </summary>
    public void OnEnable()
    {
        if (!BootLoader.missionCompleted || !_isset)
            return;

        _SetBackgroundWidth();
    }

    /// <summary>
    /// The same value is used for red, green and blue with alpha 1, so 1 gives a full white tint
    /// and 0.5 a mid grey tint.
    /// </summary>
    public void Darken(float darkenPercentage) {
        background_9Sprite.color = new Color(darkenPercentage, darkenPercentage, darkenPercentage, 1f);
        number_TC.renderer.material.color = new Color(darkenPercentage, darkenPercentage, darkenPercentage, 1f);
    }
}
