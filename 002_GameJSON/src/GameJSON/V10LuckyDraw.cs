
/*
 * Holds a lucky draw result: drawn card and stackable monster ids, an optional bonus message, and
 * any reward entries, each a type with a string value.
 */
namespace GameJSON
{
	public class LuckyDraw : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public int[] cardIds;
			public int extraCardId;
			public LuckyDrawBonus luckyDraw;
			public int[] stackableMonsterIds;
			public int extraStackableMonsterId;
			public int machineEffectType;
			public KujiReward[] rewards;
			public bool autoReset;
		}
	}

	public class LuckyDrawBonus
	{
		public int luckyDrawId = -1;
		public string bonusMessage = string.Empty;
	}

	public class KujiReward
	{
		public int type;
		public string value = string.Empty;
	}

	
}
