/*
 * Decides on world-map setup whether a zone-unlock cloud should play, from the highest completed
 * floor and the saved cloudDisappearedCount. Setup picks at most one zone, advances the count and
 * spawns that zone's cloud. Run then plays the unlock cutscene and removes the cloud, or plays the
 * cutscene and a dialog for the story zone. Setup must run before Run and FadeTo.
 */
using UnityEngine;
using System;

public class WorldMap_Cloud_Controller : MonoBehaviour {
	public readonly int CLOUD_COUNT = 6;

	public GameObject[] p_clouds;

	public GameObject activeCloud;

	private WorldMap_Cloud _cloud;

	private Zone.Type activeClouldZone;

	public bool shouldOmitCloud = false;
	public System.Action AfterAction = null;

	public int GetMaxCompletedFloorId() {
		// Any completed floor from the list makes that floor the result and marks every cloud as
		// gone. Because those IDs exceed 88, they match no case in Setup.
		int id = MaxCompletedFloorWithin(88, new int[]{334, 338, 342, 346, 350, 354});
		return id;
	}

	public void Setup() {
		Watchdog.Log("Game.runtimeData.cloudDisappearedCount: " + Game.runtimeData.cloudDisappearedCount);
		// A count of six or more means every cloud has been cleared, so nothing is spawned.
		if (Game.runtimeData.cloudDisappearedCount < CLOUD_COUNT) {
			int id = GetMaxCompletedFloorId();
			Watchdog.Log("Max Floor ID: " + id);
			shouldOmitCloud = false;
			// Only an exact maximum of 8, 11, 14, 17, 20 or 28 triggers anything. For example,
			// completed floors {5, 8} with count 0 spawn the first cloud, set the count to 1 and
			// choose WATER.
			switch (id) {
			case 8:
				if (Game.runtimeData.cloudDisappearedCount == 0) {
					Game.runtimeData.cloudDisappearedCount = 1;
					activeCloud = (GameObject)Instantiate(this.p_clouds[0]);
					activeCloud.transform.parent = base.gameObject.transform;
					activeCloud.transform.localPosition = new Vector3(0f, 0f, 350f);
					this.activeClouldZone = Zone.Type.WATER;
				}
				break;
			case 11:
				// The <= test lets a cloud play even if earlier ones were skipped; the count then
				// jumps straight to this stage.
				if (Game.runtimeData.cloudDisappearedCount <= 1) {
					Game.runtimeData.cloudDisappearedCount = 2;
					activeCloud = (GameObject)Instantiate(this.p_clouds[1]);
					activeCloud.transform.parent = base.gameObject.transform;
					activeCloud.transform.localPosition = new Vector3(0f, 0f, 350f);
					this.activeClouldZone = Zone.Type.FIRE;
				}
				break;
			case 14:
				if (Game.runtimeData.cloudDisappearedCount <= 2) {
					Game.runtimeData.cloudDisappearedCount = 3;
					activeCloud = (GameObject)Instantiate(this.p_clouds[2]);
					activeCloud.transform.parent = base.gameObject.transform;
					activeCloud.transform.localPosition = new Vector3(0f, 0f, 350f);
					this.activeClouldZone = Zone.Type.EARTH;
				}
				break;
			case 17:
				if (Game.runtimeData.cloudDisappearedCount <= 3) {
					Game.runtimeData.cloudDisappearedCount = 4;
					activeCloud = (GameObject)Instantiate(this.p_clouds[3]);
					activeCloud.transform.parent = base.gameObject.transform;
					activeCloud.transform.localPosition = new Vector3(0f, 0f, 350f);
					this.activeClouldZone = Zone.Type.LIGHT;
				}
				break;
			case 20:
				if (Game.runtimeData.cloudDisappearedCount <= 4) {
					Game.runtimeData.cloudDisappearedCount = 5;
					activeCloud = (GameObject)Instantiate(this.p_clouds[4]);
					activeCloud.transform.parent = base.gameObject.transform;
					activeCloud.transform.localPosition = new Vector3(0f, 0f, 350f);
					this.activeClouldZone = Zone.Type.DARK;
				}
				break;
			case 28:
				// Below 3.0, the count is simply marked complete with no cutscene. Otherwise the
				// story unlock needs zone 8 to be available.
				if (Core.Config.VERSION < 3.0) {
					Game.runtimeData.cloudDisappearedCount = 6;
				}
				else if (Game.runtimeData.cloudDisappearedCount <= 5 && Game.database.zones[8].isAvailable) {
					Game.runtimeData.cloudDisappearedCount = 6;
					shouldOmitCloud = true;
					activeClouldZone = Zone.Type.STORY;
					// Shown after the story cutscene; the delegate clears itself so that it runs
					// once.
					AfterAction = delegate() {
						DialogBuilder bld = new DialogBuilder();
						bld.SetMessage(Locale.t("DIALOG_279"));
						bld.AddButton(Locale.t("LABEL_OK"), delegate() {}
						);
						bld.Show();
						AfterAction = null;
					};


				}
				break;
			}

			if (activeCloud != null) {
				_cloud = activeCloud.GetComponent<WorldMap_Cloud>();
			}
		}
	}

	public void Run() {
		if (activeCloud != null) {
			// The cloud fades and is destroyed only after the zone-unlock cutscene finishes.
			CutsceneAnimationController.Create.ZoneUnlock(this.activeClouldZone, delegate() {
				activeCloud.GetComponent<WorldMap_Cloud>().Disappear(delegate() {
					Destroy(activeCloud.gameObject);
				});
			}, false);
		}
		// The story case has no cloud object, so only the cutscene and the follow-up dialog run.
		if (shouldOmitCloud) {
			CutsceneAnimationController.Create.ZoneUnlock(this.activeClouldZone, AfterAction, false);
		}
	}

	public void FadeTo(float v) {
		if (_cloud != null) {
			_cloud.FadeTo(v);
		}
	}

	/// <summary>
	/// Returns the highest completed floor ID up to 20, or 0 if none is.
	/// </summary>
	public int MaxCompletedFloor() {
		int ret = 0;
		foreach (int id in Game.runtimeData.completedFloorIds) {
			if (id <= 20) {
				if (ret < id) {
					ret = id;
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Same as MaxCompletedFloor with a caller-chosen limit; for example, floors {3, 9, 30} with
	/// limit 10 give 9.
	/// </summary>
	public int MaxCompletedFloorWithin(int limit) {
		int ret = 0;
		foreach (int id in Game.runtimeData.completedFloorIds) {
			if (id <= limit) {
				if (ret < id) {
					ret = id;
				}
			}
		}
		return ret;
	}

	public int MaxCompletedFloorWithin(int limit, int[] extras) {
		int ret = 0;
		foreach (int id in Game.runtimeData.completedFloorIds) {
			foreach (int e in extras) {
				if (id == e) {
					ret = id;
					Game.runtimeData.cloudDisappearedCount = CLOUD_COUNT;
					break;
				}
			}
			if (id <= limit) {
				if (ret < id) {
					ret = id;
				}
			}
		}
		return ret;
	}
}
