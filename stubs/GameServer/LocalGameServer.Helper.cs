// Stands in for the game's server: the helpers a user lends (a piece of LocalGameServer). The rune lent with the helper
// card, and the card and rune lent to the user's guild, are kept in the user's fields:
//   *    /api/user/set_helper_craft  the posted "craftId" becomes the rune of the helper "helperIndex" names (2: helper A,
//                                    "helperCraftIdA"; 3: helper B, "helperCraftIdB"; else "helperCraftId")
//   *    /api/guild/helper_update    the posted "helperCardId" becomes the user's guild helper ("guildHelperCardId", the
//                                    card the guild's member list shows)
//   *    /api/guild/craft_update     the posted "craftId" becomes the guild helper's rune ("guildHelperCraftId")
//                                    each {"respond":1,"user":{...}}
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object HelperReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			string value, index;
			if (path == "api/user/set_helper_craft" && param.TryGetValue("craftId", out value))
			{
				param.TryGetValue("helperIndex", out index);
				user[index == "2" ? "helperCraftIdA" : index == "3" ? "helperCraftIdB" : "helperCraftId"] = int.Parse(value);
			}
			else if (path == "api/guild/helper_update" && param.TryGetValue("helperCardId", out value))
			{
				user["guildHelperCardId"] = int.Parse(value);
			}
			else if (path == "api/guild/craft_update" && param.TryGetValue("craftId", out value))
			{
				user["guildHelperCraftId"] = int.Parse(value);
			}
			else return null;
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
			};
		}
	}
}
