/*
 * A tap button for the settings screen that dims by scaling its colour, where 1 is full brightness
 * and 0.5 is dimmed. forceBlack applies the colour at once. IsBlacked tweens it over 0.05 seconds.
 * Clicked plays a short grow-and-shrink pulse.
 */
using UnityEngine;

public class DialogButton_Prefab : TapButton {
	/// <summary>
	/// Each value is numbered in order from 0 to 8, as the trailing notes show.
	/// </summary>
	public enum SettingIdentifier{
        BGM_ON,         // 0
        BGM_OFF,        // 1
        SE_ON,          // 2
        SE_OFF,         // 3
        NOTICE_ON,      // 4
        NOTICE_OFF,     // 5
        SKILL_ON,       // 6
        SKILL_OFF,      // 7
        BACK,           // 8
	}

	private GameObject _textureObject_GO;
	private tk2dTextMesh _title_TM;
	private bool _isBlack = false;
	private bool _isSet = false;

	public SettingIdentifier settingIdentifier;

	/// <summary>
	/// Caches the first tk2dTextMesh found in the children, which SetUp needs, so SetUp must not be
	/// called before Awake.
	/// </summary>
	public void Awake()
	{
		_textureObject_GO	= this.gameObject;
		_title_TM = GetComponentInChildren<tk2dTextMesh>();
	}

	/// <summary>
	/// Commit makes the tk2d text mesh rebuild with the new text.
	/// </summary>
	public void SetUp(string title){
		_title_TM.text = title;
		_title_TM.Commit ();
	}

	public bool forceBlack{

		set{ 
			_isBlack = value;
			if(_isBlack){
				OnColorUpdate(0.5f);
			}else{
				OnColorUpdate(1f);
			}
		}
	}

    /// <summary>
    /// Tweens only when the value changes or on the first set, so repeated identical sets don't
    /// restart the fade.
    /// </summary>
    public bool IsBlacked {
		set {
			if (_isBlack != value	|| !_isSet) {
				iTween.Stop (gameObject);
				if (value) {
					iTween.ValueTo (gameObject, iTween.Hash("from", 1.0, "to", 0.5, "time", 0.05f, "onupdate", "OnColorUpdate"));
				} else {
					iTween.ValueTo (gameObject, iTween.Hash("from", 0.5, "to",1.0, "time", 0.05f, "onupdate", "OnColorUpdate"));
				}
			}
			_isBlack = value;
			_isSet = true;
		}
		get { return _isBlack; }
	}

	/// <summary>
	/// Scales to 1.1 times the current size over 0.15 seconds, then back after a 0.15 second delay;
	/// for example 1 becomes 1.1 and then returns to 1.
	/// </summary>
	public void Clicked(){
		Vector3 originScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", originScale * 1.1f, "time", 0.15f));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", originScale, "time", 0.15f, "delay", 0.15f));
	}

	/// <summary>
	/// Uses x for the red, green and blue channels with alpha fixed at 1, so 0.5 draws the material
	/// at half brightness.
	/// </summary>
	void OnColorUpdate(float x)
	{
		renderer.material.color = new Color(x, x, x, 1f);
	}

}
