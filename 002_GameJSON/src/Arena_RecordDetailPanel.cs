/*
 * Fills a two-by-two grid of label and value pairs with arena record stats: rounds, max attack,
 * play time and max combo. Labels come from Locale. Each value uses plain ToString, except play
 * time, which is formatted by Common.second2TimeString.
 */
using UnityEngine;

public class Arena_RecordDetailPanel : iMonoBehaviour {

	public GameObject container_GO;

	public TextContent topLeftTextLabel_TC;
	public TextContent topLeftText_TC;

	public TextContent topRightTextLabel_TC;
	public TextContent topRightText_TC;

	public TextContent bottomLeftTextLabel_TC;
	public TextContent bottomLeftText_TC;

	public TextContent bottomRightTextLabel_TC;
	public TextContent bottomRightText_TC;

	void Start () {
	
	}

	void Update () {
	
	}

	public void Setup ( int rounds, long maxAttack, int gamePlayTime, int maxCombo ) {
		topLeftTextLabel_TC.Text			= Locale.t("LABEL_799");
		topRightTextLabel_TC.Text			= Locale.t("LABEL_800");
		bottomLeftTextLabel_TC.Text			= Locale.t("LABEL_801");
		bottomRightTextLabel_TC.Text		= Locale.t("LABEL_879");
		topLeftText_TC.Text             	= rounds.ToString();
		// maxAttack is a long, so values past the int range print in full.
		topRightText_TC.Text				= maxAttack.ToString();
		bottomLeftText_TC.Text				= Common.second2TimeString( gamePlayTime );
		bottomRightText_TC.Text             = maxCombo.ToString();
	}

}
