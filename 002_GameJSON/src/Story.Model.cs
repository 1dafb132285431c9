using System.Collections.Generic;

/// <summary>
/// The rest of a story: its id, name and place in the list, the floor it belongs to, and the
/// available stages of its zone (database.stories built from GameJSON.Story).
/// </summary>
public partial class Story {
	public int storyId;
	public string name = string.Empty;
	public int relatedFloorId;
	public int storyIndex;

	public Story() {
	}

	// The stages of the story's floor's zone that the user can play.
	public List<Stage> availableStages {
		get {
			List<Stage> result = new List<Stage>();
			Floor floor;
			if (Game.database.floors == null || !Game.database.floors.TryGetValue(relatedFloorId, out floor) || floor.stage == null) {
				return result;
			}
			foreach (Stage stage in floor.stage.zone.stages.Values) {
				if (stage.isAvailable) {
					result.Add(stage);
				}
			}
			return result;
		}
	}
}
