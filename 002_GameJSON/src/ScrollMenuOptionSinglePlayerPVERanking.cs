/*
 * Sets up one row of the single-player PVE ranking list, with a layout chosen by the sort type of
 * the row's Content data. _Init runs the base setup first and then passes the Content to one of
 * two private builders. Each builder toggles the same left and right text slots and box sprites,
 * fills the visible slots with localized numbers in the same green tint, and sets the row icon.
 * The single-battle layout shows one score beside an empty right box, while the accumulative
 * layout shows the total score and the play count.
 */
using UnityEngine;


public class ScrollMenuOptionSinglePlayerPVERanking : ScrollMenuOptionRanking
{
    public TextContent singleFloorHighestScore_Left_TC;
    public TextContent totalHighestScore_Left_TC;
    public TextContent totalPlayedCount_Right_TC;

    protected override void _Init()
    {
        base._Init();

        // Expects data to be a Content, whose sortType picks the layout.
        Content content = data as Content;
        switch (content.sortType)
        {
            case SortType.SCORE_BY_KILL_MONSTER_ACCUMULATIVE_HIGHEST_SCORE:
                InitAccumulativeHighestScore(content);
                break;
            // Default shares the single-battle case, so any sort type not listed falls back to the
            // single-floor layout.
            default:
            case SortType.SCORE_BY_KILL_MONSTER_SINGLE_BATTLE_HIGHEST_SCORE:
                InitSingleBattleHighestScore(content);
                break;
        }
    }

    private void InitSingleBattleHighestScore(Content rankingContent)
    {
        if (leftBox_Sprite != null)
        {
            leftBox_Sprite.color = new Color(1, 1, 1, 1);
        }

        singleFloorHighestScore_Left_TC.SetActive(true);
        totalHighestScore_Left_TC.SetActive(false);

        if (rightBox_Sprite != null)
        {
            // Alpha 0 hides the right box background, since this layout puts no text on the right.
            rightBox_Sprite.color = new Color(0, 0, 0, 0);
        }
        
        // Neither layout uses the attack slot, so its alternating animation is stopped before the
        // slot is hidden.
        PresetAnimation.AlternatingGO.Stop(maxAttack_TC.gameObject);
        maxAttack_TC.SetActive(false);
        totalPlayedCount_Right_TC.SetActive(false);


        singleFloorHighestScore_Left_TC.Text = Common.ColorText(Locale.t("LABEL_1148", "@num", rankingContent.rankingRecord.singlePlayerPVEScore.singleFloor), 129, 255, 103, 255);

        // Single-battle rows take their icon from the ranked team's leader card.
        _SetIcon(rankingContent.rankingRecord.rankedTeam.leaderCard);
    }

    private void InitAccumulativeHighestScore(Content rankingContent)
    {
        if (leftBox_Sprite != null)
        {
            leftBox_Sprite.color = new Color(1, 1, 1, 1);
        }

        singleFloorHighestScore_Left_TC.SetActive(false);
        totalHighestScore_Left_TC.SetActive(true);

        if (rightBox_Sprite != null)
        {
            rightBox_Sprite.color = new Color(1, 1, 1, 1);
        }

        PresetAnimation.AlternatingGO.Stop(maxAttack_TC.gameObject);
        maxAttack_TC.SetActive(false);
        totalPlayedCount_Right_TC.SetActive(true);

        totalHighestScore_Left_TC.Text = Common.ColorText(Locale.t("LABEL_1149", "@num", rankingContent.rankingRecord.singlePlayerPVEScore.total), 129, 255, 103, 255);
        totalPlayedCount_Right_TC.Text = Common.ColorText(Locale.t("MENU_213", "@num", rankingContent.rankingRecord.singlePlayerPVEScore.played), 129, 255, 103, 255);

        // Accumulative rows take their icon from the user's helper card instead.
        _SetIcon(rankingContent.rankingRecord.user.helperCard);
    }
}
