/*
 * Builds one row of the multiplayer battle history. _Init shows the stage name and date, finds the
 * current user's entry among the record's player results, and alternates that player's score text
 * with a rank or status label. The row icon is a card icon built from the record's iconId, with
 * its collider disabled.
 */
using System;
using UnityEngine;

public class ScrollMenuOptionMPRecord : ScrollMenuOption
{
    public TextContent name_TC;
    public TextContent battleTime_TC;
    public TextContent Score_TC;

    MenuIcon menuIcon;

    public class Content
    {
        public MultiPlay_Record record_MP;
        public Content(MultiPlay_Record record_MP)
        {
            this.record_MP = record_MP;
        }
    }

    public Button team_button;

    protected override void _Init()
    {
        var content = this.data as ScrollMenuOptionMPRecord.Content;
        name_TC.Text = content.record_MP.stage_name;
        battleTime_TC.Text = Locale.t("LABEL_628", "@date", content.record_MP.date);
        _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
        string stateStr = String.Empty;
        // Only the first result whose uid matches the current user is used, because the loop
        // breaks there. If none matches, the score label is left unset.
        foreach (var player in content.record_MP.playerResults)
        {
            if (player.player.uid == Game.runtimeData.user.uid)
            {
                // The values -1, -2 and 0 each map to a fixed status label; any other value is
                // shown as a rank through LABEL_635.
                switch (player.rank)
                {
                    case -1:
                        stateStr = Locale.t("LABEL_607");
                        break;
                    case -2:
                        stateStr = Locale.t("LABEL_639");
                        break;
                    case 0:
                        stateStr = Locale.t("LABEL_543");
                        break;
                    default:
                        stateStr = Locale.t("LABEL_635", "@rank", player.rank);
                        break;
                }

                string displayStr = String.Empty;
                // For example, score 30 with extra 5 gives "+30 +5", score 30 with extra 0 gives
                // "+30", and score -10 with extra 0 gives "-10", with no plus sign and no extra
                // part.
                if (player.score > 0 || player.extraScore>0) { 
                    if (player.extraScore > 0)
                    {
                        displayStr = "+" + player.score.ToString() + " +" + player.extraScore.ToString();
                    } else { 
                        displayStr = "+" + player.score.ToString();
                    }

                }
                else
                {
                    displayStr = player.score.ToString();
                }

                PresetAnimation.TextToggle.Start(Score_TC, displayStr, stateStr);
                break;
            }
        }

        CardIcon icon = CardIcon.Create(new Card(content.record_MP.iconId, 1, 1), null);
        // The icon's collider is disabled, so the icon itself takes no taps.
        icon.GetComponent<BoxCollider>().enabled = false;
        _panel.SetIcon(icon.gameObject);
    }
}
