/*
 * Fills the play-confirm footer: the title, the name of the floor selected in the guild warfare
 * manager, and an attack icon when the selected group differs from the user's group, or a defend
 * icon when they match.
 */
using UnityEngine;

	public class GuildWarfare_PlayConfirmFooterPanel : FooterInfoPanel {
		public Transform stoneLessContainer_T;
        public TextContent floorName_TC;
        public tk2dSprite gameMode;

        public void Setup()
		{     
			title_TC.Text = Locale.t("LABEL_1466");

            floorName_TC.Text = Game.database.floors[GuildWarfareManager.GetInstance().selectedGuildWarfareFloorId].name;
			if (GuildWarfareManager.GetInstance().warfareUser.userGroup != GuildWarfareManager.GetInstance().selectedGuildWarfareGroup)
			{
				//attack the other side
				gameMode.SetSprite("attack");
			}
			else
			{
				//defend own side
				gameMode.SetSprite("defend");
			}

		}
	}
