// Stands in for the game's server: the user's stamina recovers (a piece of LocalGameServer), by the client's rule
// (User.currentStamina), so the two agree: a point every 600 s (the client's runtimeData.staminaRechargeSpan) up to the
// stamina of the user's level in the patch's level table. The user's "lastStaminaRecharge" (a Unix time stamp, sent
// with the user) is when a point was last added; while the stamina is full it is the time of the last call, so the
// first point spent comes back a span after it was spent. Each call of a user recovers it before it is answered.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		const int StaminaRechargeSpan = 600;

		void RechargeStamina(Dictionary<string, object> user)
		{
			int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			object value;
			int stamina = user.TryGetValue("currentStamina", out value) ? (int)value : 0;
			int last = user.TryGetValue("lastStaminaRecharge", out value) ? (int)value : now;
			int max = LevelStamina(user.TryGetValue("level", out value) ? (int)value : 1);
			int points = stamina >= max ? 0 : Math.Min(max - stamina, (now - last) / StaminaRechargeSpan);
			user["currentStamina"] = stamina + points;
			user["lastStaminaRecharge"] = stamina + points >= max ? now : last + points * StaminaRechargeSpan;
		}
	}
}
