/*
 * Shows a team's five slots: each filled slot gets a card icon loaded under its container, with
 * level and CD texts, plus a label showing the cooldown of the first normal skill, and each empty
 * slot hides its label.
 */
using UnityEngine;

public class SimpleTeamPanel : MonoBehaviour {
    public GameObject mainContainer;
    public tk2dSprite mainBackgroundSprite;
    public TextContent blockMessage_TC;

    public TextContent[] membersCost_TC;
    public Transform[] IconsContainer_T;
    public Button button;

	public void Setup(Team team)
    {
        // Assumes five slots, so team.cards, IconsContainer_T and membersCost_TC must each hold at
        // least five entries.
        for (int i = 0; i < 5; i++ )
        {
            if (team.cards[i] != null)
            {
                GridViewDataCardIcon card = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, this.IconsContainer_T[i]);
                card.Init(new DataCardIcon(team.cards[i]));
                card.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
                card.SetMidText(GridViewDataCardIcon.MidTextType.CD);
                membersCost_TC[i].renderer.enabled = true;
                membersCost_TC[i].Text = "CD:" + team.cards[i].normalSkillWithIndex(0).cooldown;
            }
            else
            {
                membersCost_TC[i].renderer.enabled = false;
            }
        }
    }
}
