/*
 * Extends the friend row for the contact list by replacing the rank text with a two-entry toggle:
 * the helper's level and a coloured friend and guild-role string.
 */
using System.Text;
using UnityEngine;

public class ScrollMenuOptionConversationContactList : ScrollMenuOptionFriend
{
	protected override void _Init ()
	{
		base._Init ();
		
		var c = data as Content;
		
		var helper = c.helper;
		
		var str = new[]{
			Locale.t ("LABEL_18_1", "@num", helper.level.ToString ()),
			GetHelperRankNGuildPosDisplayString (helper),
		};
		PresetAnimation.TextToggle.Stop(rank_TC,null);
		PresetAnimation.TextToggle.Start(rank_TC,str);
	}
	
	private string GetHelperRankNGuildPosDisplayString (Helper helper)
	{
		var builder = new StringBuilder ();
		Guild guild = helper.guild;
		if (guild != null && guild.isSameGuild)
		{
			if (helper.isGuildLeader)
			{
				builder.Append ( Locale.t ("LABEL_211") );
			}
			else if (helper.isGuildCommittee)
			{
				builder.Append ( Locale.t ("LABEL_212") );
			}
			else
			{
				builder.Append ( Locale.t ("LABEL_213") );
			}
		}
		
		var color = Color.white;
		// A friend turns the text yellow and gets LABEL_39 put in front, with ", " before the
		// guild role only when a role was added. A non-friend outside the guild yields an empty
		// white string.
		if (helper.isFriend)
		{
			color = Color.yellow;
			if (guild != null && guild.isSameGuild)
			{
				builder.Insert(0, ", ");
			}
			builder.Insert (0, Locale.t ("LABEL_39"));
		}
		
		return Common.ColorText (builder.ToString (), color);
	}
}
