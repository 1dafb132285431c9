/*
 * Fills a title-bar entry with a label and an optional icon. Each Setup clears the button's
 * events, finds the child TextContent and sets the text. It then either loads a named sprite or
 * moves a caller-supplied GameObject into the icon's place.
 */
using UnityEngine;

public class MenuTitleBarSize : MonoBehaviour {

    public Button button;
	public tk2dSprite sprite;
	public tk2dSpriteCollectionData normalCollectionData;
    public tk2dSpriteCollectionData storyItemCollectionData;
	public tk2dSpriteCollectionData tutorialCollectionData;

	private TextContent _tc;
	
	#region CustomCode
	/// <summary>
	/// Writes made before Setup has found the TextContent are silently dropped.
	/// </summary>
	public string Text {
        set {
			if(_tc != null) {
				_tc.Text = value;			
			}
        }
    }
	
	public void Setup(string str, string spriteName = "", bool isStoryItem = false)
	{		
		button.CleanEvents();
		_tc = GetComponentInChildren<TextContent>();

        Text = str;
        // A null or empty name hides the icon instead.
        if(spriteName != null && spriteName != string.Empty) {
			if(Game.tutorialMode) {
				// Story items always use their own collection at half scale, whatever the tutorial
				// mode; other sprites come from the tutorial or normal collection at full scale.
				sprite.SetSprite(isStoryItem ? storyItemCollectionData : tutorialCollectionData, spriteName);
			}
			else {
				sprite.SetSprite(isStoryItem ? storyItemCollectionData : normalCollectionData, spriteName);
			}
			if(isStoryItem) {
				sprite.scale = new Vector3(0.5f, 0.5f, 1f);
			}
			else {
				sprite.scale = new Vector3(1f, 1f, 1f);
			}
		}
		else {
			sprite.gameObject.SetActive(false);
		}
	}

    public void Setup(string str, GameObject customIcon)
    {
        button.CleanEvents();
        _tc = GetComponentInChildren<TextContent>();

        Text = str;
        // The custom icon is parented next to the sprite at the sprite's local position, and the
        // sprite is hidden.
        customIcon.transform.parent = sprite.transform.parent;
        customIcon.transform.localPosition = sprite.transform.transform.localPosition;
        sprite.gameObject.SetActive(false);
    }
    /// <summary>
    /// Only x changes. Setup must have run first, since _tc is null until then.
    /// </summary>
    public void SetTextPosition(float x) {
        _tc.transform.localPosition = new Vector3(x, _tc.transform.localPosition.y, _tc.transform.localPosition.z);
    }
    #endregion
	
}
