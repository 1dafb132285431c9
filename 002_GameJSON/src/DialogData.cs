/*
 * Plain value structs that carry dialog, button, header, input-box and linear-subview settings;
 * most pair a label or GameObject with a System.Action callback and display flags.
 */
using UnityEngine;
using System.Collections.Generic;

public struct DialogBuilderButton
{
	public string label;
	public System.Action action;
	public bool isLighten;
	public bool shouldHide;
	public float CD;
	public bool isCounting;
	public int counter;
	public bool isBlocked;
	public bool isOneShot;
	public string alternativeButtonName;
}

public struct HeaderSubView
{
	public GameObject go;
	public System.Action action;
	public bool isPreSelected;
	public bool isCenter;
	public bool isBlocked;
	public System.Action blockAction;
}

public struct InformationDialogButton
{
	public string label;
	public System.Action action;
	public bool isLighten;
	public bool isCounting;
	public int counter;
}

public struct InformationDialogData
{
	public string title;
	public string message;
	public GameObject displayItem;
	public bool displayItemIsCenter;
	public string scrollText;
	/// <summary>
	/// Structs copy by value, so changing an element read from this list changes only the copy;
	/// write it back by index. Left unset, the list is null.
	/// </summary>
	public List<InformationDialogButton> buttons;
	public bool noSeparator;
	public bool isFullScreen;
	public bool isUsePanel;
	public Vector2 subviewSelfDefinedDimension;
}

public struct InputBoxData
{
	public string defaultString;
}

public struct LinearSubView
{
	public GameObject go;
	public System.Action action;
	public bool isPreSelected;
	public bool isAlignParentLeft;
	public bool isCenter;
	public bool isBlocked;
	public System.Action blockAction;
}
