namespace GameJSON
{
	/// <summary>
	/// Builds data objects from the compact strings that replies use for lists (cards, floors,
	/// items, ingredients): one object per string, fields separated by a delimiter ('|' unless
	/// given) in a fixed order. Missing or unreadable fields stay at their defaults.
	/// </summary>
	public partial class ObjectParser
	{
		/// <summary>
		/// "cardId|monsterId|exp|level|skillLevel|created", the order in which the client sends a
		/// card back (clientHelperCard).
		/// </summary>
		public static Card ParseCard(string data)
		{
			string[] fields = MParser.ParseToStringArray(ref data, '|');
			int i = 0;
			Card card = new Card();
			card.cardId = MParser.ArrayItemParseToInt(ref fields, i++);
			card.monsterId = MParser.ArrayItemParseToInt(ref fields, i++);
			card.exp = MParser.ArrayItemParseToInt(ref fields, i++);
			card.level = MParser.ArrayItemParseToInt(ref fields, i++);
			card.skillLevel = MParser.ArrayItemParseToInt(ref fields, i++);
			card.created = MParser.ArrayItemParseToInt(ref fields, i++);
			return card;
		}

		/// <summary>
		/// The form Team.ToString writes: the index, then one comma-separated entry per slot, each
		/// a card as ParseCard reads it, an empty entry for an empty slot (null card).
		/// </summary>
		public static Team ParseTeam(string data)
		{
			string[] fields = MParser.ParseToStringArray(ref data, ',');
			Team team = new Team();
			team.index = MParser.ArrayItemParseToInt(ref fields, 0);
			team.cards = new Card[fields.Length - 1];
			for (int i = 1; i < fields.Length; i++)
			{
				if (fields[i] != string.Empty)
				{
					team.cards[i - 1] = ParseCard(fields[i]);
				}
			}
			return team;
		}

		public static Floor ParseFloor(string data)
		{
			return ParseFloor(data, '|');
		}

		/// <summary>
		/// The field order written by Floor.ToString: scripts keep their line breaks, lists are
		/// comma-separated, flags are 1/0, and field 14 is an empty placeholder.
		/// </summary>
		public static Floor ParseFloor(string data, char separator)
		{
			string[] fields = MParser.ParseToStringArray(ref data, separator);
			int i = 0;
			Floor floor = new Floor();
			floor.floorId = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.stageId = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.floorIndex = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.monsterId = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.stamina = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.waveCount = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.tutorialStep = MParser.ArrayItemParseToString(ref fields, i++);
			floor.title = MParser.ArrayItemParseToString(ref fields, i++);
			floor.maxTeamCost = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.isChallengeFloor = MParser.ArrayItemParseToBool(ref fields, i++);
			floor.unlockByItem = MParser.ArrayItemParseToBool(ref fields, i++);
			floor.limitedTurns = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.bossScript = MParser.ArrayItemParseToString(ref fields, i++);
			floor.startScript = MParser.ArrayItemParseToString(ref fields, i++);
			i++;
			floor.requiredItemAmount = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.isNoRetry = MParser.ArrayItemParseToBool(ref fields, i++);
			floor.relatedFloorId = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.endScript = MParser.ArrayItemParseToString(ref fields, i++);
			floor.isRankingAvailable = MParser.ArrayItemParseToBool(ref fields, i++);
			floor.startTime = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.endTime = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.teamMinMember = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.teamMaxMember = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.teamRacialTypes = MParser.ArrayItemParseToIntArray(ref fields, i++, ',');
			floor.teamAttributes = MParser.ArrayItemParseToIntArray(ref fields, i++, ',');
			floor.limitation = MParser.ArrayItemParseToString(ref fields, i++);
			floor.extraWaveCount = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.multiplayStamina = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.challengeMonsterIds = MParser.ArrayItemParseToIntArray(ref fields, i++, ',');
			floor.isFloorScoreMode = MParser.ArrayItemParseToInt(ref fields, i++);
			floor.gemType = MParser.ArrayItemParseToInt(ref fields, i++);
			return floor;
		}

		/// <summary>
		/// "itemId|amount".
		/// </summary>
		public static Item ParseItem(string data, char separator)
		{
			string[] fields = MParser.ParseToStringArray(ref data, separator);
			Item item = new Item();
			item.itemId = MParser.ArrayItemParseToInt(ref fields, 0);
			item.amount = MParser.ArrayItemParseToInt(ref fields, 1);
			return item;
		}

		/// <summary>
		/// "monsterId|quantity".
		/// </summary>
		public static Ingredient ParseIngredient(string data, char separator)
		{
			string[] fields = MParser.ParseToStringArray(ref data, separator);
			Ingredient ingredient = new Ingredient();
			ingredient.monsterId = MParser.ArrayItemParseToInt(ref fields, 0);
			ingredient.quantity = MParser.ArrayItemParseToInt(ref fields, 1);
			return ingredient;
		}
	}
}
