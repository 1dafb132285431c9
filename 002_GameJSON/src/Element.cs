/*
 * Defines element ids and the rules for how elements match up. Ids 0 to 6 are real elements and
 * index the colour and name tables, while negative values are selectors for which element to pick.
 * The selectors are mostly mirrored as an enum and as int constants with equal values. The static
 * functions keep no state: they compare two ids for advantage, disadvantage or a special pairing,
 * scale damage by the matchup, and map an id to a localized label.
 */
using UnityEngine;

public partial class Element {
    /// <summary>
    /// Mirrors the int constants below; -10 has a constant but no enum member.
    /// </summary>
    public enum ID {
        MOST_TWO_ELEMENT_ON_BOARD = -9,
            CHANGE_NOTHING = -8,
            MOST_ELEMENT_ON_BOARD = -7,
            MOST_ON_BOARD = -6,
            RANDOM = -5,
            ENEMY_ELEMENT = -4,
            NOT_SELF_TEAM = -3,
            SELF_TEAM = -2,
            SELF = -1,
            NONE = 0,
            WATER = 1,
            FIRE = 2,
            GRASS = 3,
            LIGHT = 4,
            DARK = 5,
            HEART = 6,
    };

    /// <summary>
    /// Counts ids NONE through HEART, which is also the length of ELEMENTCOLOR and ELEMENTNAME. The
    /// WATER colour omits alpha, which the three-argument Color constructor sets to 1.
    /// </summary>
    public const int numOfElement = 7;

    public static int elementAlsoActAsHeart = -1;
    public static int elementAlsoActAsHeart2 = -1;

    //each monster's element type
    public static Color[] ELEMENTCOLOR = new Color[] {
        new Color(1.000f,  1.000f,  1.000f,  1.000f), 
            new Color(0.2509804f,  1.000f,  1.000f), 
            new Color(1.00f, 0.2509804f, 0.2509804f, 1.000f), 
            new Color(0.2509804f,  1.000f, 0.2431373f, 1.000f), 
            new Color(1.000f,  1.000f, 0.2509804f, 1.000f), 
            new Color(1.000f, 0.2509804f,  1.000f, 1.000f), 
            new Color(1.000f, 0.5764706f, 0.7490196f)};
    /// <summary>
    /// Indexed by element id; entries 1 to 5 are locale keys, while NONE and HEART are plain text.
    /// </summary>
    public static string[] ELEMENTNAME = new string[] { "NONE", 
        "LABEL_86", "LABEL_85", "LABEL_87", "LABEL_88", "LABEL_89", "HEART" };
    public const int MOST_TWO_ELEMENT_ON_BOARD_EXCEPT_HEART = -10;
    public const int MOST_TWO_ELEMENT_ON_BOARD = -9;
    public const int CHANGE_NOTHING = -8;
    public const int MOST_ELEMENT_ON_BOARD = -7;
    public const int MOST_ON_BOARD = -6;
    public const int RANDOM = -5;
    public const int ENEMY_ELEMENT = -4;
    public const int NOT_SELF_TEAM = -3;
    public const int SELF_TEAM = -2;
    public const int SELF = -1;

    public const int NONE = 0;
    public const int WATER = 1;
    public const int FIRE = 2;
    public const int GRASS = 3;
    public const int LIGHT = 4;
    public const int DARK = 5;
    public const int HEART = 6;


    /// <summary>
    /// True only for NONE to WATER, WATER to FIRE, FIRE to NONE, and GRASS with LIGHT in either
    /// direction. The first three pairs work one way only, so IsOpposite(WATER, FIRE) is true but
    /// IsOpposite(FIRE, WATER) is false. DARK, HEART and the negative selectors always give false.
    /// </summary>
    public static bool IsOpposite(int comeElement, int welcomeElement) {
        bool success = false;

        switch (comeElement) {
            case NONE:
                {

                    if (welcomeElement == WATER) {
                        success = true;
                    }
                    break;
                }

            case WATER:
                {
                    if (welcomeElement == FIRE) {
                        success = true;
                    }

                    break;
                }

            case FIRE:
                {
                    if (welcomeElement == NONE) {
                        success = true;
                    }

                    break;
                }
            case GRASS:
                {
                    if (welcomeElement == LIGHT) {
                        success = true;
                    }

                    break;
                }
            case LIGHT:
                {
                    if (welcomeElement == GRASS) {
                        success = true;
                    }

                    break;
                }
        }
        return success;
    }

    /// <summary>
    /// Advantage follows the cycle FIRE over GRASS over WATER over FIRE, and LIGHT and DARK each
    /// beat the other. HEART, NONE and the selectors never win.
    /// </summary>
    public static bool IsBetterThan(int attackingElement, int defendingElement) {
        if (attackingElement == Element.FIRE && defendingElement == Element.GRASS) {
            return true;
        }
        if (attackingElement == Element.GRASS && defendingElement == Element.WATER) {
            return true;
        }
        if (attackingElement == Element.WATER && defendingElement == Element.FIRE) {
            return true;
        }
        if (attackingElement == Element.LIGHT && defendingElement == Element.DARK) {
            return true;
        }
        if (attackingElement == Element.DARK && defendingElement == Element.LIGHT) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The triangle runs in reverse here, so FIRE is worse against WATER. The LIGHT and DARK pairs
    /// are the same as in IsBetterThan, so those pairs return true from both functions.
    /// </summary>
    public static bool IsWorseThan(int attackingElement, int defendingElement) {
        if (attackingElement == Element.FIRE && defendingElement == Element.WATER) {
            return true;
        }
        if (attackingElement == Element.GRASS && defendingElement == Element.FIRE) {
            return true;
        }
        if (attackingElement == Element.WATER && defendingElement == Element.GRASS) {
            return true;
        }
        if (attackingElement == Element.LIGHT && defendingElement == Element.DARK) {
            return true;
        }
        if (attackingElement == Element.DARK && defendingElement == Element.LIGHT) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the element that the given one beats, e.g. WATER gives FIRE because
    /// IsBetterThan(WATER, FIRE) is true. HEART maps to itself, and every other id, selectors
    /// included, maps to NONE.
    /// </summary>
    public static int GetWorseElement(int element) {
        switch (element) {
            case WATER:
                return FIRE;
            case FIRE:
                return GRASS;
            case GRASS:
                return WATER;
            case LIGHT:
                return DARK;
            case DARK:
                return LIGHT;
            case HEART:
                return HEART;
            default:
                return NONE;
        }
    }

    /// <summary>
    /// Returns the element that beats the given one, e.g. WATER gives GRASS. LIGHT and DARK give
    /// the same result as in GetWorseElement, because each beats the other.
    /// </summary>
    public static int GetBetterElement(int element) {
        switch (element) {
            case WATER:
                return GRASS;
            case FIRE:
                return WATER;
            case GRASS:
                return FIRE;
            case LIGHT:
                return DARK;
            case DARK:
                return LIGHT;
            case HEART:
                return HEART;
            default:
                return NONE;
        }
    }

    /// <summary>
    /// Checks the advantage pairs first and multiplies by 1.5, then checks the disadvantage pairs
    /// and halves; any other pair returns the damage unchanged. With 100 damage, FIRE on GRASS
    /// gives 150 and FIRE on WATER gives 50. LIGHT on DARK matches an advantage check first and
    /// gives 150.
    /// </summary>
    public static float CountElementEffectDamage(float damage, int attackingElement, int defendingElement) {
        float computedDamage = damage;

        if (attackingElement == Element.FIRE && defendingElement == Element.GRASS) {
            return computedDamage *= 1.5f;
        }
        if (attackingElement == Element.GRASS && defendingElement == Element.WATER) {
            return computedDamage *= 1.5f;
        }
        if (attackingElement == Element.WATER && defendingElement == Element.FIRE) {
            return computedDamage *= 1.5f;
        }
        if (attackingElement == Element.LIGHT && defendingElement == Element.DARK) {
            return computedDamage *= 1.5f;
        }
        if (attackingElement == Element.DARK && defendingElement == Element.LIGHT) {
            return computedDamage *= 1.5f;
        }

        if (attackingElement == Element.FIRE && defendingElement == Element.WATER) {
            return computedDamage /= 2.0f;
        }
        if (attackingElement == Element.GRASS && defendingElement == Element.FIRE) {
            return computedDamage /= 2.0f;
        }
        if (attackingElement == Element.WATER && defendingElement == Element.GRASS) {
            return computedDamage /= 2.0f;
        }
        if (attackingElement == Element.LIGHT && defendingElement == Element.DARK) {
            return computedDamage /= 2.0f;
        }
        if (attackingElement == Element.DARK && defendingElement == Element.LIGHT) {
            return computedDamage /= 2.0f;
        }

        return computedDamage;
    }

    /// <summary>
    /// Looks up the locale key for elements 1 to 6; NONE and the negative selectors give an empty
    /// string.
    /// </summary>
    public static string ToLocaleString(int element) {

        string localeString = string.Empty;

        switch (element) {
            case WATER:
                localeString = Locale.t("LABEL_ELEMENT_1");
                break;
            case FIRE:
                localeString = Locale.t("LABEL_ELEMENT_2");
                break;
            case GRASS:
                localeString = Locale.t("LABEL_ELEMENT_3");
                break;
            case LIGHT:
                localeString = Locale.t("LABEL_ELEMENT_4");
                break;
            case DARK:
                localeString = Locale.t("LABEL_ELEMENT_5");
                break;
            case HEART:
                localeString = Locale.t("LABEL_ELEMENT_6");
                break;
            default:
                localeString = string.Empty;
                break;
        }

        return localeString;
    }
}
