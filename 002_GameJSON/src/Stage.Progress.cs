/// <summary>
/// How far the stage's floors are cleared in order: the index of the last floor of the unbroken
/// run of cleared floors from the first (0: none cleared).
/// </summary>
public partial class Stage {
	public int floorAccumulateClearIndex {
		get {
			int index = 0;
			for (int i = 1; floors.ContainsKey(i); i++) {
				if (!floors[i].isCleared) {
					break;
				}
				index = i;
			}
			return index;
		}
	}
}
