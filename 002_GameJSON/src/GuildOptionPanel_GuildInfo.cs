/*
 * Fills the guild summary fields from a Guild: id, name, level, members shown as current/max, and
 * coin, exp and merge bonuses shown as percentages, then adds the guild's emblem icon under its
 * container.
 */
using UnityEngine;

public class GuildOptionPanel_GuildInfo : MonoBehaviour {
	public TextContent title_TC;
	public TextContent id_TC;
	public TextContent level_TC;
	public TextContent memberCount_TC;
	public TextContent bounsCoins_TC;
	public TextContent bounsExp_TC;
	public TextContent bounsMerge_TC;
	public Transform menuIconContainer_T;

	public void Setup( Guild guild ) {
		id_TC.Text = guild.guildId + "";
		title_TC.Text = guild.name;
		level_TC.Text = guild.level.ToString();
		memberCount_TC.Text = guild.memberCount + "/" + guild.maxMember;
		bounsCoins_TC.Text = guild.userCoinBonus + "%";
		bounsExp_TC.Text = guild.userExpBonus + "%";
		bounsMerge_TC.Text = guild.userMergeBonus + "%";
		EmblemIcon.Create( guild.emblem, menuIconContainer_T );
	}
}
