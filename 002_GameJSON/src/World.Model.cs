using System.Collections.Generic;

/// <summary>
/// The rest of a world (the black hole worlds): its id, open time, name and description from the
/// locale, and how far the user has got in it (floors of its stages cleared).
/// </summary>
public partial class World {
	public int worldId;
	// Open from startTime to endTime (timestamps; 0: no bound).
	public int startTime;
	public int endTime;
	// The user has not entered it yet.
	public bool isNew;

	public World() {
	}

	public string name {
		get {
			return Locale.t("WORLD_" + worldId);
		}
	}

	public string description {
		get {
			return Locale.t("WORLD_DESC_" + worldId);
		}
	}

	public bool isAvailable {
		get {
			int now = Common.getTimeStamp();
			return (startTime == 0 || now >= startTime) && (endTime == 0 || now < endTime);
		}
	}

	IEnumerable<Floor> floors {
		get {
			if (Game.database.stages == null) {
				yield break;
			}
			foreach (Stage stage in Game.database.stages.Values) {
				if (stage.worldId != worldId) {
					continue;
				}
				foreach (Floor floor in stage.floors.Values) {
					yield return floor;
				}
			}
		}
	}

	public int totalFloors {
		get {
			int n = 0;
			foreach (Floor f in floors) n++;
			return n;
		}
	}

	public int numOfCompleteFloors {
		get {
			int n = 0;
			foreach (Floor f in floors) if (f.isCleared) n++;
			return n;
		}
	}

	// Share of the floors cleared, in whole percent.
	public int progressPercentage {
		get {
			int total = totalFloors;
			return total > 0 ? numOfCompleteFloors * 100 / total : 0;
		}
	}
}
