/*
 * Fills parallel label arrays with localized player names and ids, showing each filled label and
 * coloring the local user's row yellow.
 */
using UnityEngine;
public class UserDataPanel_CoopPlay : iMonoBehaviour
{
    public TextContent[] dataPlayersName;
    public TextContent[] dataPlayersID;

    /// <summary>
    /// Inputs must be no longer than the label arrays. When an id matches the local uid, the name
    /// at the same index is also colored.
    /// </summary>
    public void Setup(string[] playersID, string[] playersName)
    {
        if (playersName != null)
        {
            for (int i = 0; i < playersName.Length; i++)
            {
                dataPlayersName[i].Text = Locale.t("LABEL_1081", "@name", playersName[i]);
                dataPlayersName[i].gameObject.SetActive(true);
            }
        }

        if (playersID != null)
        {
            for (int i = 0; i < playersID.Length; i++)
            {
                dataPlayersID[i].Text = Locale.t("LABEL_1082", "@uid", playersID[i]);

                if (playersID[i] == Game.runtimeData.user.uid.ToString())
                {
                    dataPlayersName[i].SetColorText(UnityEngine.Color.yellow);
                    dataPlayersID[i].SetColorText(UnityEngine.Color.yellow);
                }
                dataPlayersID[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// A value of zero or below gets the red beat material before the number is written.
    /// </summary>
    private void _SetData(TextContent textContent, int data)
    {
        textContent.removeSharedMaterial();
        if (data <= 0)
        {
            textContent.SetSharedMaterial(PresetAnimation.redBeatText_M);
        }

        textContent.Text = Common.number(data);
    }
}
