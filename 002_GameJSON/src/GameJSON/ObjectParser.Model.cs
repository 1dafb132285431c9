/*
 * Turns one separator-delimited string into a rune, a rune essence genus or a helper: each parser
 * splits the text with MParser.ParseToStringArray, reads fields by position and fills a fresh
 * object. Rune and genus fields are read in a fixed sequence through a running index, so inserting
 * or removing one line shifts every later field. Comma-separated lists inside a field go through
 * IntList, which yields an empty list for absent or blank fields.
 */
namespace GameJSON
{
	/// <summary>
	/// The compact forms of runes, rune essences and helpers: fields in the order the GameJSON
	/// classes declare them (the replies' order is not in the code), lists comma-separated.
	/// </summary>
	public partial class ObjectParser
	{
		/// <summary>
		/// "runeId#created#createType#feverId#craftType#rare#raceLimit#attributeLimit#seriesLimit#
		/// levelLimit#starLimit#isEssence#feverType#feverSubType#chargeType#chargeValue#bonusType#
		/// essenceIds#slotTypes".
		/// </summary>
		public static RuneItem ParseRune(string data, char separator)
		{
			string[] fields = MParser.ParseToStringArray(ref data, separator);
			int i = 0;
			RuneItem rune = new RuneItem();
			rune.runeId = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.created = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.createType = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.feverId = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.craftType = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.rare = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.raceLimit = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.attributeLimit = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.seriesLimit = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.levelLimit = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.starLimit = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.isEssence = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.feverType = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.feverSubType = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.chargeType = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.chargeValue = MParser.ArrayItemParseToInt(ref fields, i++);
			rune.bonusType = MParser.ArrayItemParseToInt(ref fields, i++);
			// The last two fields are comma lists; a reply with fewer fields gives empty lists
			// here instead of failing.
			rune.runeEssenceIds = IntList(fields, i++);
			rune.typeOfRuneEssenceSlots = IntList(fields, i++);
			// runeEssenceInstalled starts as a separate array copy of the essence ids, so later
			// changes to one do not show in the other.
			rune.runeEssenceInstalled = rune.runeEssenceIds.ToArray();
			return rune;
		}

		/// <summary>
		/// "rare#genusId#skillType#created#craftId#skillValue".
		/// </summary>
		public static RuneEssenceGenusItem ParseRuneEssenceGenus(string data, char separator)
		{
			string[] fields = MParser.ParseToStringArray(ref data, separator);
			int i = 0;
			RuneEssenceGenusItem item = new RuneEssenceGenusItem();
			item.rare = MParser.ArrayItemParseToInt(ref fields, i++);
			item.genusId = MParser.ArrayItemParseToInt(ref fields, i++);
			item.skillType = MParser.ArrayItemParseToInt(ref fields, i++);
			item.created = MParser.ArrayItemParseToInt(ref fields, i++);
			item.craftId = MParser.ArrayItemParseToInt(ref fields, i++);
			// skillValue is kept as raw text, and becomes empty when the reply stops before the
			// sixth field.
			item.skillValue = i < fields.Length ? fields[i] : string.Empty;
			return item;
		}

		/// <summary>
		/// A player in the form BaseUser.SetInfo(string[]) reads ("uid|name|lastLogin|level|
		/// friends|capacity|-|helperCardId|..."), with the helper card's monster id and level at
		/// 10 and 11 (as the offline helpers are written).
		/// </summary>
		public static Helper ParseHelper(string data, char separator)
		{
			string[] fields = MParser.ParseToStringArray(ref data, separator);
			Helper helper = new Helper();
			// Positions are fixed rather than counted: field 6 is skipped, and fields 8 and 9 are
			// not read.
			helper.uid = MParser.ArrayItemParseToInt(ref fields, 0);
			helper.name = fields.Length > 1 ? fields[1] : string.Empty;
			helper.lastLogin = MParser.ArrayItemParseToInt(ref fields, 2);
			helper.level = MParser.ArrayItemParseToInt(ref fields, 3);
			helper.totalFriends = MParser.ArrayItemParseToInt(ref fields, 4);
			helper.friendsCapacity = MParser.ArrayItemParseToInt(ref fields, 5);
			Card card = new Card();
			card.cardId = MParser.ArrayItemParseToInt(ref fields, 7);
			card.monsterId = MParser.ArrayItemParseToInt(ref fields, 10);
			card.level = MParser.ArrayItemParseToInt(ref fields, 11);
			// The helper always gets exactly one card, with skill level fixed at 1 whatever the
			// input holds.
			card.skillLevel = 1;
			helper.cards = new Card[] { card };
			return helper;
		}

		/// <summary>
		/// Parses one field of comma-separated ints, e.g. "3,x,5" gives [3, 5]: parts that
		/// int.TryParse rejects, including the empty part in "3,,5", are dropped silently instead
		/// of failing the whole parse.
		/// </summary>
		static System.Collections.Generic.List<int> IntList(string[] fields, int index)
		{
			System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
			// An out-of-range index or a blank field gives a new empty list, never null, so
			// ParseRune can call ToArray on the result.
			if (index >= fields.Length || string.IsNullOrEmpty(fields[index]))
			{
				return list;
			}
			foreach (string part in fields[index].Split(','))
			{
				int v;
				if (int.TryParse(part, out v))
				{
					list.Add(v);
				}
			}
			return list;
		}
	}
}
