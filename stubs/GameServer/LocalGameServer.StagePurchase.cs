// Stands in for the game's server: the stages on sale to a user (a piece of LocalGameServer).
//   *    /api/user/stagePurchase/list  {"respond":1,"user":{..},"data":{"stagePurchaseList":[..]}} - the data set's
//                                 "stagePurchases" lines, in the merchant's line form (LocalGameServer.Merchant.cs: type 48,
//                                 a stage purchase of the stage id value) then "|startTime|endTime" of the good's sale (Unix times)
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object StagePurchaseReply(string path, Dictionary<string, object> user)
		{
			if (path != "api/user/stagePurchase/list") return null;
			string[] lines;
			List<object> stages = new List<object>();
			if (_data.TryGetValue("stagePurchases", out lines))
			{
				foreach (string line in lines)
				{
					string[] f = line.Split('|');
					if (f.Length < 10) continue;
					stages.Add(new Dictionary<string, object>() {
						{ "id", f[0] }, { "category", int.Parse(f[1]) }, { "type", int.Parse(f[2]) }, { "value", f[3] },
						{ "price", int.Parse(f[4]) }, { "quantity", int.Parse(f[5]) }, { "remaining", int.Parse(f[6]) },
						{ "total", int.Parse(f[6]) }, { "title", f[7] }, { "startTime", long.Parse(f[8]) }, { "endTime", long.Parse(f[9]) },
					});
				}
			}
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() { { "stagePurchaseList", stages } } },
			};
		}
	}
}
