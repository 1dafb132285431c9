/*
 * Refreshes a progress panel: a count label, a localized status label that can include a time
 * value, and a bar moved to the completed percentage.
 */
using UnityEngine;

public class ProgressPart : MonoBehaviour {

	public TextContent packageName_TC;
	public TextContent packageProgress_TC;
	public ProgressBar progressBar;
    
    public void Setup()
    {
        progressBar.Setup();
    }
	public void Setup(string progressDescription, int progressMax, int progressMin)
	{
		// A max of 0 or less blanks the count; 3 and 10 give "3 / 10".
		packageProgress_TC.Text = (progressMax <= 0)? string.Empty : progressMin + " / " + progressMax;
		// Integer division by 60, floored at 1, so 150 gives 2 and 30 gives 1.
		int second = Game.runtimeData.targetPatchDownloadTime / 60;
		if(second < 1){
			second = 1;
		}

		if (Patcher_MiniGame_View.showTimeRemaining) {
			packageName_TC.TextSimple = Locale.t("MENU_90") + "..." + Locale.t("LABEL_1577", "@time", second);
		} else {
			packageName_TC.TextSimple = Locale.t("MENU_90") + "...";
		}
		// 3 of 10 gives 30, and a max of 0 gives 0, which avoids dividing by zero.
		progressBar.ChangeTo(progressMax > 0 ? (1f * progressMin / progressMax) * 100 : 0f, false, 0.4f);

	}
}
