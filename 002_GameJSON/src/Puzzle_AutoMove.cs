/// <summary>
/// Counts how many cells of a trial board would be cleared, without changing the real board. The
/// board is a flat array six wide with Puzzle.vertLineCount rows, indexed y·6 + x. Each column is
/// scanned by rising y, and each row by rising x, for the first run of three or more equal values.
/// The scan breaks after that run, so only one run per column or row is marked. Cells in both a row
/// run and a column run are counted once, so a plus shape of five equal cells gives 5.
/// </summary>
public class Puzzle_AutoMove 
{
	public static int TmpDetect(int[] tmpPuzzleElement) {
		bool[] canErase = new bool[Puzzle.numOfPuzzleGem];
		for (int x = 0; x < AllIntegers.SIX; x++) {
			for (int y = 0; y < Puzzle.vertLineCount - AllIntegers.TWO; y++) {
				int v = tmpPuzzleElement[y * AllIntegers.SIX + x];
				if (v == tmpPuzzleElement[(y + AllIntegers.ONE) * AllIntegers.SIX + x] &&
					v == tmpPuzzleElement[(y + AllIntegers.TWO) * AllIntegers.SIX + x]) {
					canErase[y * AllIntegers.SIX + x] = true;
					canErase[(y + AllIntegers.ONE) * AllIntegers.SIX + x] = true;
					canErase[(y + AllIntegers.TWO) * AllIntegers.SIX + x] = true;
					for (int i = AllIntegers.THREE; y + i < Puzzle.vertLineCount; i++) {
						if (v == tmpPuzzleElement[(y + i) * AllIntegers.SIX + x]) {
							canErase[(y + i) * AllIntegers.SIX + x] = true;
						} else {
							break;
						}
					}
					break;
				}
			}
		}
		for (int y = 0; y < Puzzle.vertLineCount; y++) {
			for (int x = 0; x < AllIntegers.FOUR; x++) {
				int v = tmpPuzzleElement[y * AllIntegers.SIX + x];
				if (v == tmpPuzzleElement[y * AllIntegers.SIX + x + AllIntegers.ONE] &&
					v == tmpPuzzleElement[y * AllIntegers.SIX + x + AllIntegers.TWO]) {
					canErase[y * AllIntegers.SIX + x] = true;
					canErase[y * AllIntegers.SIX + x + AllIntegers.ONE] = true;
					canErase[y * AllIntegers.SIX + x + AllIntegers.TWO] = true;
					for (int i = AllIntegers.THREE; x + i < AllIntegers.SIX; i++) {
						if (v == tmpPuzzleElement[y * AllIntegers.SIX + x + i]) {
							canErase[y * AllIntegers.SIX + x + i] = true;
						} else {
							break;
						}
					}
					break;
				}
			}
		}
		int count = AllIntegers.ZERO;
		for (int i = 0; i < canErase.Length; i++) {
			if (canErase[i]) {
				count++;
			}
		}
		return count;
	}
}
