/*
 * Static relay for key presses. Each of the four press methods logs through Watchdog and raises
 * its matching event when anyone has subscribed, and ResetListeners drops every subscriber of all
 * four events at once.
 */
using UnityEngine;

namespace Native {
public class Input {
    
    public static event System.Action	     onBackPressed;
    public static event System.Action		 onHomePressed;
    public static event System.Action		 onMenuPressed;
    public static event System.Action	     onSearchPressed;
	
	public static void BackPressed() {
		Watchdog.Log("*** Native.Input.BackPressed ***");
        // Raising an event with no subscribers would throw a NullReferenceException, so each
        // method checks for null first.
        if (onBackPressed != null) {
            onBackPressed();
        }
	}
	
	public static void HomePressed() {
		Watchdog.Log("*** Native.Input.HomePressed ***");		
        if (onHomePressed != null) {
            onHomePressed();
        }
	}
	
	public static void MenuPressed() {
		Watchdog.Log("*** Native.Input.MenuPressed ***");
        if (onMenuPressed != null) {
            onMenuPressed();
        }
	}
	
	public static void SearchPressed() {
		Watchdog.Log("*** Native.Input.SearchPressed ***");
        if (onSearchPressed != null) {
            onSearchPressed();
        }
	}

	/// <summary>
	/// These events can be nulled only inside this class. Afterwards presses are still logged but
	/// reach no handler.
	/// </summary>
	public static void ResetListeners() {
		Watchdog.Log("*** Native.Input.ResetListener ***");
		onBackPressed = null;
		onHomePressed = null;
		onMenuPressed = null;
		onSearchPressed = null;
	}

}}
