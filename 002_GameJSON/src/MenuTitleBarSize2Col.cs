/*
 * Two-column form of a title-bar entry, where each column has a button, a label, a tk2d sprite and
 * a container for a custom icon. The three Setup overloads clear both buttons' events and set both
 * labels. Each column is then filled either with a caller's GameObject, moved into that column's
 * container with its own sprite hidden, or with a named sprite chosen by SetSpriteTK2D.
 */
using UnityEngine;

public class MenuTitleBarSize2Col : MonoBehaviour {

    public Button _button1;
    public Transform _spriteContainer1;
	public TextContent _tc1;
    
    public tk2dSprite _sprite1;

    public Button _button2;
    public Transform _spriteContainer2;
    public TextContent _tc2;
    public tk2dSprite _sprite2;

	public tk2dSpriteCollectionData normalCollectionData;
	public tk2dSpriteCollectionData tutorialCollectionData;
    public tk2dSpriteCollectionData storyItemCollectionData;

	#region CustomCode

	public void Setup(string str1, string str2, GameObject customIcon1, GameObject customIcon2) {
		_button1.CleanEvents();
		_button2.CleanEvents();

		_tc1.Text = str1;
		_tc2.Text = str2;

        // Both columns take custom icons, so both built-in sprites are hidden.
        SetSpriteTo(_spriteContainer1, customIcon1.transform);
        SetSpriteTo(_spriteContainer2, customIcon2.transform);

        _sprite1.gameObject.SetActive(false);
        _sprite2.gameObject.SetActive(false);
	}

    /// <summary>
    /// Column one takes a custom icon and column two a named sprite; an empty sprite2 also hides
    /// column two's sprite.
    /// </summary>
    public void Setup(string str1, string str2, GameObject customIcon1, string sprite2, bool isStoryItem2 = false) {
        _button1.CleanEvents();
        _button2.CleanEvents();

        _tc1.Text = str1;
        _tc2.Text = str2;

        SetSpriteTo(_spriteContainer1, customIcon1.transform);
        SetSpriteTK2D(_sprite2, sprite2, isStoryItem2);

        _sprite1.gameObject.SetActive(false);
    }
    /// <summary>
    /// Both columns use named sprites, and the empty-string defaults hide the sprite of any column
    /// not given a name.
    /// </summary>
    public void Setup(string str1, string str2, string sprite1 = "", string sprite2 = "", bool isStoryItem1 = false, bool isStoryItem2 = false) {
        _button1.CleanEvents();
        _button2.CleanEvents();

        _tc1.Text = str1;
        _tc2.Text = str2;

        SetSpriteTK2D(_sprite1, sprite1, isStoryItem1);
        SetSpriteTK2D(_sprite2, sprite2, isStoryItem2);
    }

    /// <summary>
    /// A null or empty name hides the sprite. Otherwise story items use their own collection at
    /// half scale in any mode, and other sprites come from the tutorial or normal collection at
    /// full scale, depending on Game.tutorialMode.
    /// </summary>
    void SetSpriteTK2D(tk2dSprite sprite, string spriteName, bool isStoryItem) {
        if(spriteName != null && spriteName != string.Empty) {
            if(Game.tutorialMode) {
                sprite.SetSprite(isStoryItem ? storyItemCollectionData : tutorialCollectionData, spriteName);
            } else {
                sprite.SetSprite(isStoryItem ? storyItemCollectionData : normalCollectionData, spriteName);
            }
            if(isStoryItem) {
                sprite.scale = new Vector3(0.5f, 0.5f, 1f);
            } else {
                sprite.scale = new Vector3(1f, 1f, 1f);
            }
        } else {
            sprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Setting Transform.parent keeps the world pose and rewrites local values, so local rotation
    /// and scale are saved first and restored afterwards. The icon ends up centred on the container
    /// with its own rotation and scale.
    /// </summary>
    void SetSpriteTo(Transform parent, Transform child) {
        Vector3 rotation = child.localEulerAngles;
        Vector3 scale = child.localScale;

        child.parent = parent;
        child.localPosition = Vector3.zero;
        child.localEulerAngles = rotation;
        child.localScale = scale;
    }
	#endregion
}
