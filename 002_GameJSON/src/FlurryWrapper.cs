/*
 * Starts an analytics session at launch when a Flurry id is configured, and hands out the Flurry
 * instance only after that start has gone through.
 */
using UnityEngine;
using Analytics;

public class FlurryWrapper {
	private static bool _flurryEnabled = false;
	public static void AppLaunch() {
		Watchdog.Log("[FlurryWrapper] Flurry.AppLaunch(0)");

		// A null or empty id returns before the enabled flag is set, so every later GetFlurry call
		// logs a message and returns null.
		if((Core.Config.flurryId == null)||(Core.Config.flurryId == ""))
		{
			Watchdog.Log("FlurryWrapper AppLaunch - Core.Config.flurryId is Null/Empty");
			return;
		}

		FlurryAndroid.SetLogEnabled(true);

		Watchdog.Log("[FlurryWrapper] Flurry.AppLaunch() - FlurryAndroid.SetLogEnabled");
		
		_flurryEnabled = true;

		if(GetFlurry() != null)
		{
			Watchdog.Log("[FlurryWrapper] Flurry.AppLaunch(1)");
			GetFlurry().StartSession(Core.Config.flurryId, Core.Config.flurryId);
			Watchdog.Log("[FlurryWrapper] Flurry.AppLaunch(2)");
			Watchdog.Log("[FlurryWrapper] Flurry.AppLaunch(3)");
		}

		Watchdog.Log("[FlurryWrapper] Flurry.AppLaunch(4)");
	}

	public static Flurry GetFlurry()
	{
		if(!_flurryEnabled)
		{
			Watchdog.Log("[FlurryWrapper] Flurry not started!");
			return null;
		}

		return Flurry.Instance;
	}
}
