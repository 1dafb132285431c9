using System;
using System.Collections.Generic;

/// <summary>
/// The stage bonuses on offer (runtimeData.stageBonusList), built from the server's
/// GameJSON.StageBonus; a stage may have several bonuses, kept in the server's order.
/// </summary>
public class StageBonusList {
	private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private List<StageBonus> _bonuses = new List<StageBonus>();

	public StageBonusList(GameJSON.StageBonus data) {
		if (data.stages == null) {
			return;
		}
		foreach (GameJSON.StageBonus.StageBonusItem item in data.stages) {
			_bonuses.Add(new StageBonus(item));
		}
	}

	public bool IsStageHasBonus(int stageId) {
		return _bonuses.Exists(b => b.stageId == stageId);
	}

	/// <summary>
	/// The stage's bonuses in the server's order, or null when the stage has none.
	/// </summary>
	public StageBonus[] GetBonusForStageId(int stageId) {
		List<StageBonus> found = _bonuses.FindAll(b => b.stageId == stageId);
		return found.Count == 0 ? null : found.ToArray();
	}

	/// <summary>
	/// Start (UTC) of the stage's index-th bonus; index past the stage's bonuses throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public DateTime GetBonusStartTimeForStage(int stageId, int index) {
		return _epoch.AddSeconds(_bonuses.FindAll(b => b.stageId == stageId)[index].startTime);
	}

	/// <summary>
	/// End (UTC) of the stage's index-th bonus; index past the stage's bonuses throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public DateTime GetBonusEndTimeForStage(int stageId, int index) {
		return _epoch.AddSeconds(_bonuses.FindAll(b => b.stageId == stageId)[index].endTime);
	}
}
