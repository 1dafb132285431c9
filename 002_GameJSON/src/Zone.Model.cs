using System.Collections.Generic;

/// <summary>
/// The rest of a zone: its id, name, the stages in it (by stage id, from database.stages), whether
/// the user can enter it (one of its stages is available), and which kind of zone it is.
/// </summary>
public partial class Zone {
	public int zoneId;
	// Black hole zones (their own set of stages and results).
	public bool isBlackHoleZone;

	public string name {
		get {
			return Locale.t("ZONE_" + zoneId);
		}
	}

	public Dictionary<int, Stage> stages {
		get {
			Dictionary<int, Stage> result = new Dictionary<int, Stage>();
			if (Game.database.stages != null) {
				foreach (KeyValuePair<int, Stage> kv in Game.database.stages) {
					if (kv.Value.zoneId == zoneId) {
						result.Add(kv.Key, kv.Value);
					}
				}
			}
			return result;
		}
	}

	public bool isAvailable {
		get {
			foreach (Stage stage in stages.Values) {
				if (stage.isAvailable) {
					return true;
				}
			}
			return false;
		}
	}

	public bool isStoryZone {
		get {
			return type == Type.STORY;
		}
	}
}
