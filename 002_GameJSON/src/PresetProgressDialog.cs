/*
 * Fills a preset progress panel by setting its title and message texts, then resets its
 * ProgressPart with the given counts and a fixed localized status label as the description.
 */
using UnityEngine;

public class PresetProgressDialog : iMonoBehaviour
{
    public TextContent title_TM;
    public TextContent message_TM;

    public ProgressPart progressPart;

    public void Setup()
    {
        progressPart.Setup();
    }
    public void Set(string progressTitle, string progressMessage, string progressDescription, int progressMax, int progressMin)
    {
        title_TM.Text = progressTitle;
        message_TM.Text = progressMessage;

        progressPart.Setup(Locale.t("MENU_90") + "...", progressMax, progressMin);
    }
}
