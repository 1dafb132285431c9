/*
 * Debug keyboard hooks: Start builds the locale dictionary, then each frame the held arrow keys
 * set multiplayer stamina and the guild war recovery timestamp, switch to the guild PVE view, or
 * log the names of loaded materials.
 */
using UnityEngine;

public class MyKeyboard : MonoBehaviour
{
	#region Init
	static private int KEY;
	static private int ENG = 1;
	static private int CHT = 2;
	#endregion

	void Start()
	{
		SimpleLocale.SetUpDicticonary();
	}

	void Update()
	{
		// GetKey is true on every frame the key is held, so each branch repeats for as long as the
		// key stays down.
		if (Input.GetKey("left"))
		{//reduce cooldown time to 60 sec
			GuildWarController.GetInstance().GetUserProfile().nextRecoveryTime = Common.getTimeStamp() + 60;
			Game.runtimeData.user.currentMultiplayStamina = 0;
		}

		if (Input.GetKey("right"))
		{//reset cooldown time to 0 sec
			Game.runtimeData.user.currentMultiplayStamina = 8;
			GuildWarController.GetInstance().GetUserProfile().nextRecoveryTime = 0;
		}

		if (Input.GetKey("down"))
		{
			Debug.Log("UnloadResources");
			ViewController.SwitchView(ViewIndex.GUILD_PVE_MAIN, null, null);
		}

		if (Input.GetKey("up"))
		{
			// Gathers every loaded Material, including ones not in the scene, and logs their names
			// one per line.
			var mats = (Resources.FindObjectsOfTypeAll(typeof(Material)) as Material[]);
			var loadMats = "";
			foreach (var mat in mats)
			{
				if (mat != null)
				{
					loadMats += mat.name + "\n";
				}
			}
			Debug.Log(loadMats);
		}
	}
}
