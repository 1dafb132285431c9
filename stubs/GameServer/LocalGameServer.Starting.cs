// Stands in for the game's server: what a user starts with beside its card and teams (a piece of LocalGameServer): the
// data set's "newUser" lines, "field|value" (a number, or a JSON object), are the user's fields: friendsCapacity (the
// friends a user may have), worldmapSlotMachineData (the slot machine's attempts, LocalGameServer.SlotMachine.cs).
// A user gets each field it lacks as it logs in: a new user, and one the users file kept from before the field was given.
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		void GiveStartingFields(Dictionary<string, object> user)
		{
			string[] lines;
			if (!_data.TryGetValue("newUser", out lines)) return;
			foreach (string line in lines)
			{
				string[] fields = line.Split('|', 2);
				if (fields.Length < 2 || user.ContainsKey(fields[0])) continue;
				user[fields[0]] = fields[1].StartsWith("{") ? JsonDocument.Parse(fields[1]).RootElement.Clone() : (object)int.Parse(fields[1]);
			}
		}
	}
}
