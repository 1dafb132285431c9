using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The footer of the play-confirm screens: the floor's name, its stamina and waves and its limitations (one line
/// each), an extra message when given, the floor's monster icon (a picture only: no long tap, no hover) and the
/// start button (FooterInfoPanel's). Setup() clears it; SetupPVEItem shows the stamina a PVE item floor needs.
/// </summary>
public class PlayConfirm_FooterPanel : FooterInfoPanel {

	public TextContent floorName_TC;
	public TextContent limitations_TC;
	public TextContent stamina_TC;
	public TextContent message_TC;
	public Transform iconRoot_T;
	public CardIcon cardIcon;

	/// <summary>Empties the panel (names and lines), keeping its button.</summary>
	public void Setup() {
		if (floorName_TC != null) floorName_TC.Text = string.Empty;
		if (limitations_TC != null) limitations_TC.Text = string.Empty;
		if (stamina_TC != null) stamina_TC.Text = string.Empty;
		if (message_TC != null) message_TC.Text = string.Empty;
	}

	public void Setup(Stage stage, Floor floor, Team currentTeam, Card helperCard, string message = null) {
		Setup();
		if (floor == null || stage == null) {
			return;
		}
		if (floorName_TC != null) {
			floorName_TC.Text = floor.name;
		}
		if (stamina_TC != null) {
			stamina_TC.Text = Locale.t("LABEL_27_1", new object[] { "@num", floor.stamina });
		}
		List<string> lines = new List<string>();
		lines.Add(Locale.t("LABEL_28", new object[] { "@num", floor.waveCount - floor.extraWaveCount }));
		for (int i = 0; i < floor.limitationGroupA.Count; i++) {
			lines.Add(floor.limitationGroupA.ElementAt(i).Value.description);
		}
		for (int j = 0; j < floor.limitationGroupB.Count; j++) {
			lines.Add(floor.getGroupBDescriptionAtIndex(j));
		}
		for (int k = 0; k < floor.limitationGroupC.Count; k++) {
			lines.Add(floor.limitationGroupC.ElementAt(k).Value.description);
		}
		if (limitations_TC != null) {
			Common.SetNormalText(limitations_TC, lines.ToArray());
		}
		if (message_TC != null) {
			message_TC.Text = message ?? string.Empty;
		}
		Card monster = new Card(floor.monsterId, 1, 1, 0, 0, 0, 0, false, 0);
		if (cardIcon == null) {
			cardIcon = CardIcon.Create(monster, iconRoot_T != null ? iconRoot_T : transform);
		} else {
			cardIcon.Init(monster, -1, false);
		}
		cardIcon.CleanLongTap();
		cardIcon.enableHover = false;
	}

	/// <summary>The stamina a floor entered with a PVE item needs.</summary>
	public void SetupPVEItem(int needStamina) {
		if (stamina_TC != null) {
			stamina_TC.Text = Locale.t("LABEL_27_1", new object[] { "@num", needStamina });
		}
	}
}
