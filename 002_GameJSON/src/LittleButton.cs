/*
 * Sets up a small icon-and-title button. Setup picks the icon's sprite collection from tutorial
 * progress, sizes the background, collider and title for the short or long layout, and then sets
 * the title text. SetDarken reuses the stored title to grey the icon, background and title, or to
 * restore them. Hover and Leave swap the background sprite before handing over to the base button.
 */
using UnityEngine;

public class LittleButton : Button
{
	public tk2dSprite iconSprite;
	public tk2dSlicedSprite backgroundSprite;
	public string hoverSpriteName = string.Empty;
	public string normalSpriteName = string.Empty;
	public static Vector2 ShortButtonDimension = new Vector2(130, 40);
	public static float ShorttButtonTitleLocalPosX = 83f;

	public static Vector2 LongButtonDimension = new Vector2(170, 40);
	public static float LongButtonTitleLocalPosX = 102f;

	public tk2dSpriteCollectionData tutorialCollection;
	public tk2dSpriteCollectionData normalCollection;
    
	private string _title;
	public TextContent titleTC;

	public string title
	{
		set
		{
			_title = value;
			titleTC.Text = _title;
		}
	}
    
    public void Setup(string title, string iconSpriteName, bool isShort = true)
    {
		// The normal icon collection is used only when a local user exists and the tutorial step,
		// cast to int, is at least 37; otherwise the tutorial collection supplies the icon.
		if (Game.localUserExists && (int)TutorialController.currentStep >= 37)
		{
			iconSprite.SetSprite(normalCollection, iconSpriteName);
		}
		else
		{
            iconSprite.SetSprite(tutorialCollection, iconSpriteName);
        }

        if(isShort)
        {
            SetButtonSize(ShortButtonDimension, ShorttButtonTitleLocalPosX);
	        titleTC.scaleInside = 70f;
        }
        else
        {
            // SetButtonSize resets scaleInside to 70, so the long layout's 120 has to be assigned
            // after that call.
            SetButtonSize(LongButtonDimension, LongButtonTitleLocalPosX);
	        titleTC.scaleInside = 120f;
        }
        this.title = title;
    }
    
	public override void Hover()
	{
		backgroundSprite.SetSprite( hoverSpriteName );
		base.Hover();
	}

	public override void Leave()
	{
		backgroundSprite.SetSprite( normalSpriteName );
		base.Leave();
	}

	public void SetDarken(bool darken)
	{
		// Undarkening writes the stored _title back as plain text, which removes the grey
		// colouring that SetColorText added.
		if (!darken)
		{
			iconSprite.color = new Color(1f, 1f, 1f, 1f);
			backgroundSprite.color = new Color(1f, 1f, 1f, 1f);
			titleTC.Text = _title;
		}
		else
		{
			iconSprite.color = new Color(0.7f, 0.7f, 0.7f, 0.8f);
			backgroundSprite.color = new Color(0.7f, 0.7f, 0.7f, 0.8f);
			titleTC.SetColorText(_title, new Color(0.7f, 0.7f, 0.7f));
		}
	}

	public void SetButtonSize(Vector2 backgroundDimension, float titleLocalPosX)
    {
        backgroundSprite.dimensions = backgroundDimension;
        // The collider is centred at half the width and minus half the height, so it covers a
        // background that extends right and down from the origin. A short button (130 by 40) gets
        // centre (65, -20) and size (130, 60), 20 units taller than the sprite.
        gameObject.GetComponent<BoxCollider>().center = new Vector3(backgroundDimension.x / 2f, -1f * (backgroundDimension.y / 2f), 0f);
        gameObject.GetComponent<BoxCollider>().size = new Vector3(backgroundDimension.x, backgroundDimension.y + 20f, 0f);
        titleTC.localPositionX = titleLocalPosX;
	    titleTC.scaleInside = 70f;
    }
}
