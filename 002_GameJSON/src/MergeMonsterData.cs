/// <summary>
/// Holds static merge state shared across the game. Reset puts in marker values (position 1000,
/// damage -100, helper off). With isSet it copies the current player HP and, when present, the
/// progress bar's multiplayer data; otherwise HP becomes -999 and the data null.
/// </summary>
public class MergeMonsterData {
    public static bool mergedHelper;
    public static int mergeMonsterPosition;
    public static float reducedHP;
    public static SingleMultiPlayerInstance[] singleMultiPlayerInstance;
    public static int damageFor720Skill;
    public MergeMonsterData() {
    }
    public static void Reset(bool isSet = false) {
        mergedHelper = false;
        mergeMonsterPosition = 1000;
        damageFor720Skill = -100;
        if (isSet) {
            reducedHP = PlayerData.mCurrentHP;
            if (ProgressBarController.instance != null) {
                singleMultiPlayerInstance = ProgressBarController.instance.multiPlayerData;
            }
		}
        else {
            reducedHP = -999f;
            singleMultiPlayerInstance = null;
        }
    }
}
