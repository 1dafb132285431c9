/*
 * DisplayInfo forwards to the empty _DisplayInfo only after StartDisplayInfo has set a static
 * flag. _UnDisplayDescription unsubscribes itself from the global mouse-up event, then fades out
 * and clears the shared dialog box.
 */
using UnityEngine;

public class StatusControl {
	public static void DisplayInfo(Transform t){
		if(displayInfoStarted){
			_DisplayInfo(t);
		}
	}
	public static void StartDisplayInfo(Transform t){
		displayInfoStarted=true;
		_DisplayInfo(t);
	}
	private static bool displayInfoStarted=false;
	
	private static DialogBoxItem dialogBoxItem;
	private static VoidDelegate displayDelegate;
	private static void _DisplayInfo(Transform t){
	}	
	
	private static void _UnDisplayDescription(){
		DetectGUIButton.globalMouseUpEvent-=_UnDisplayDescription;
		dialogBoxItem.Destroy_Alpha();
		dialogBoxItem=null;
	}
}
