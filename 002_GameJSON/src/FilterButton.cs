/*
 * Base for filter toggles. Setting selected stores the flag and then calls SetSelectedExtraFunc,
 * whose default tints the icon white when selected and grey when not. Subclasses supply
 * getTypeAsInt.
 */
using UnityEngine;

public abstract class FilterButton : Button {
	//@override
	public abstract int getTypeAsInt();
	
	public ViewIndex[] viewIndexBlackList;
	public ViewIndex[] viewIndexWhiteList;
	public tk2dSprite icon_Sprite;
	
	private bool _selected;
	
	public bool selected {
		get {
			return _selected;
		}
		set {
			_selected = value;
			SetSelectedExtraFunc(value);
		}
	}

    public void Disable()
    {
        // This uses the same grey as the unselected tint, but at 0.7 alpha. A later assignment to
        // selected overwrites it.
        icon_Sprite.color = new Color(0.3f, 0.3f, 0.3f, 0.7f);
    }
	
	//@ Set Selected status
	public virtual void SetSelectedExtraFunc(bool selected) {
		if(selected) {
			icon_Sprite.color = new Color(1f, 1f, 1f, 1f);
		}
		else {
			icon_Sprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
	}
}
