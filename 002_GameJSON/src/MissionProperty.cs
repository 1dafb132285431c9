/// <summary>
/// Holds the read-only definition of one mission, built by a factory from a '|'-separated record or
/// from explicit values, and turns it into a localized description. The string factory reads eleven
/// fields in a fixed order: ID, group, type, prerequisite IDs, target, values, sort order, display
/// ID, score, reward and icon. Prerequisites and values are ','-separated lists. Description is
/// rebuilt on every read by switching on Type and filling the label's placeholder with Target or
/// with a name chosen through Values. ToString joins ID, group, type, description, score, reward
/// and target with '#'.
/// </summary>
public class MissionProperty
{
    int _missionId;
    int _missionGroup;
    int _missionType;
    /// <summary>
    /// Mission IDs that must be completed first; MissionController treats an empty array, or a lone
    /// value of -1 or lower, as no prerequisite.
    /// </summary>
    int[] _prerequisite;
    int _target;
    /// <summary>
    /// Type-specific parameters read through GetValue; types 5, 7, 8, 22 and 23 use index 0, and
    /// types 7 and 8 also use index 1.
    /// </summary>
    int[] _value;
    int _sortOrder;
    string _displayId;
    int _score;
    string _reward;
    int _icon;

    MissionProperty() { }

    public int MissionID { get { return _missionId; } }

    public int Group { get { return _missionGroup; } }

    public int Type { get { return _missionType; } }

    public int[] Prerequisite { get { return _prerequisite; } }

    public int Target { get { return _target; } }

    public int[] Values { get { return _value; } }

    public int SortOrder { get { return _sortOrder; } }

    public string DisplayID { get { return _displayId; } }

    public int Score { get { return _score; } }

    public string Reward { get { return _reward; } }

    public int Icon { get { return _icon; } }

    public string Description { get { return _GetDescription(); } }

    public static MissionProperty Create(string missionPropertyData)
    {
        string[] data = missionPropertyData.Split('|');
        int index = 0;
        int missionId = MParser.ArrayItemParseToInt(ref data, index++, 0);
        int missionGroup = MParser.ArrayItemParseToInt(ref data, index++, 0);
        int missionType = MParser.ArrayItemParseToInt(ref data, index++, 0);
        // The list fields are split on ',' and are given an empty array, not null, as their
        // default argument.
        int[] prerequisite = MParser.ArrayItemParseToIntArray(ref data, index++, ',', new int[0]);
        int target = MParser.ArrayItemParseToInt(ref data, index++, 0);
        int[] value = MParser.ArrayItemParseToIntArray(ref data, index++, ',', new int[0]);
        int sort = MParser.ArrayItemParseToInt(ref data, index++, 0);
        string display = MParser.ArrayItemParseToString(ref data, index++, string.Empty);
        int score = MParser.ArrayItemParseToInt(ref data, index++, 0);
        string reward = MParser.ArrayItemParseToString(ref data, index++, string.Empty);
        int icon = MParser.ArrayItemParseToInt(ref data, index++, 0);
        return Create(missionId, missionGroup, missionType, prerequisite, target, value, sort, display, score, reward, icon);
    }

    public static MissionProperty Create(int mid, int mg, int mt, int[] mpr, int mtarget, int[] value, int sort, string display, int score, string reward, int icon)
    {
        return new MissionProperty()
        {
            _missionId = mid,
            _missionGroup = mg,
            _missionType = mt,
            _prerequisite = mpr,
            _target = mtarget,
            _value = value,
            _sortOrder = sort,
            _displayId = display,
            _score = score,
            _reward = reward,
            _icon = icon,
        };
    }

    string _GetDescription()
    {
        // A type with no case, such as 19, gives an empty string.
        switch (Type)
        {
            case 1: return Locale.t("LABEL_713", "@num", Target);
            case 2: return Locale.t("LABEL_714", "@num", Target);
            case 3: return Locale.t("LABEL_715", "@num", Target);
            // Target is divided by 10000 and truncated toward zero, so 25000 shows as 2; type 18
            // does the same.
            case 4: return Locale.t("LABEL_716", "@num", (int)(Target / 10000f));
            // Value 0 indexes Game.database.floors, so a type 5 mission needs at least one value
            // or GetValue throws.
            case 5: return Locale.t("LABEL_717", "@stage", Game.database.floors[GetValue(0)].stage.name);
            case 6: return Locale.t("LABEL_718", "@num", Target);
            // Value 1 picks between two labels (1 gives LABEL_719, anything else LABEL_720), and
            // value 0 picks the floor; type 8 below follows the same pattern with a card series.
            case 7: return Locale.t((GetValue(1) == 1) ? "LABEL_719" : "LABEL_720", "@floor", Game.database.floors[GetValue(0)].stage.name);
            case 8: return Locale.t((GetValue(1) == 1) ? "LABEL_737" : "LABEL_738", "@type", Locale.t(GetCardSeriesString(GetValue(0))));
            case 9: return Locale.t("LABEL_721", "@num", Target);
            case 10: return Locale.t("LABEL_722", "@num", Target);
            case 11: return Locale.t("LABEL_723", "@num", Target);
            case 12: return Locale.t("LABEL_724", "@num", Target);
            case 13: return Locale.t("LABEL_725", "@num", Target);
            case 14: return Locale.t("LABEL_726", "@num", Target);
            case 15: return Locale.t("LABEL_727", "@num", Target);
            case 16: return Locale.t("LABEL_728", "@num", Target);
            case 17: return Locale.t("LABEL_729", "@num", Target);
            case 18: return Locale.t("LABEL_731", "@num", (int)(Target / 10000f));
            case 20: return Locale.t("LABEL_732", "@num", Target);
            case 21: return Locale.t("LABEL_733", "@num", Target);
            // Types 22 and 23 share one label and differ only in how value 0 becomes the @type
            // text: an element name table here, a racial type label below.
            case 22: return Locale.t("LABEL_734", "@type", Locale.t(Element.ELEMENTNAME[GetValue(0)]), "@num", Target);
            case 23: return Locale.t("LABEL_734", "@type", Locale.t(GetRacialTypeString(GetValue(0))), "@num", Target);
            case 24: return Locale.t("LABEL_735", "@num", Target);
            case 25: return Locale.t("LABEL_736", "@num", Target);
            default: return string.Empty;
        }
    }

    /// <summary>
    /// There is no bounds check, so an index past the array raises IndexOutOfRangeException.
    /// </summary>
    public int GetValue(int index)
    {
        return _value[index];
    }

    public int GetPrerequisite(int index)
    {
        return _prerequisite[index];
    }

    public override string ToString()
    {
        // Description is evaluated here, so ToString runs the same lookups and can fail in the
        // same way.
        return string.Join("#", new string[]
        {
            MissionID.ToString(),
            Group.ToString(),
            Type.ToString(),
            Description,
            Score.ToString(),
            Reward,
            Target.ToString(),
        });
    }

    string GetRacialTypeString(int index)
    {
        // Casts the raw value to the enum; values outside the listed members fall to "??", which
        // the caller then passes to Locale.t as a key.
        switch ((Monster.RacialType)index)
        {
            case Monster.RacialType.HUMAN: return "LABEL_92";
            case Monster.RacialType.MONSTER: return "LABEL_93";
            case Monster.RacialType.FAIRY: return "LABEL_94";
            case Monster.RacialType.DRAGON: return "LABEL_95";
            case Monster.RacialType.GOD: return "LABEL_96";
            case Monster.RacialType.EVOLVE: return "LABEL_97";
            case Monster.RacialType.UPGRADE: return "LABEL_98";
            case Monster.RacialType.DEVIL: return "LABEL_162";
            case Monster.RacialType.BONUS: return "LABEL_179";
            case Monster.RacialType.MECH: return "LABEL_1413";
            default: return "??";
        }
    }

    string GetCardSeriesString(int series)
    {
        // Several series IDs share a label, for example 1 and 39 both give LABEL_739; an unlisted
        // series gives "??".
        switch (series)
        {
            case 1: return "LABEL_739";
            case 2: return "LABEL_740";
            case 10: return "LABEL_741";
            case 11: return "LABEL_742";
            case 15: return "LABEL_743";
            case 16: return "LABEL_744";
            case 17: return "LABEL_745";
            case 18: return "LABEL_746";
            case 26: return "LABEL_747";
            case 30: return "LABEL_748";
            case 31: return "LABEL_749";
            case 39: return "LABEL_739";
            case 48: return "LABEL_750";
            case 50: return "LABEL_741";
            case 54: return "LABEL_744";
            case 55: return "LABEL_740";
            case 58: return "LABEL_751";
            case 95: return "LABEL_742";
            default: return "??";
        }
    }
}
