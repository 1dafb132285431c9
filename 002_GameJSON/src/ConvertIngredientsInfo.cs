/*
 * Draws one row of the conversion dialog: localized requirement and expected-result texts for a
 * ConvertibleIngredient, plus a grid of monster card icons. Setup stores the data and calls
 * Refresh. Refresh reads the three-value requirement and expectCondition arrays as level, skill
 * level and refine level, classifies each array into labels against a card built from the first
 * monster id, and turns those labels into text. Icons are laid out five per row. The height
 * property and the top_sprite offset both grow by monsterRow_perY for every icon row after the
 * first, which lets the dialog stack rows by height.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConvertIngredientsInfo : MonoBehaviour
{
    public ConvertibleIngredient convertibleIngredient;
    public TextContent requirement_TC;
    public TextContent expectCondition_TC;
    public Transform cardIconContainer;

    public Transform top_sprite;

    public float height_base = 200f;
    public float monsterRow_perY = 90f;

    /// <summary>
    /// A value of -1 marks the height as not yet computed; the getter fills it lazily from the
    /// monster count, and the setter can override it.
    /// </summary>
    float _height = -1f;

    public float height
    {
        set
        {
            _height = value;
        }
        get
        {
            if (_height == -1)
            {
                // A single icon row adds nothing, and each further row of five adds
                // monsterRow_perY. With the defaults, 7 ids give ceil(1.4) = 2 rows, so the height
                // is 200 + 90 = 290; 0 ids give max(0, -90) and the height stays 200.
                _height = height_base + Mathf.Max(0f, (Mathf.Ceil(convertibleIngredient.monsterId.Length / 5f) - 1f) * monsterRow_perY);
            }
            return _height;
        }
    }
    public enum ConvertIngredientsInfoType
    {
        Requirement,
        ExpectCondition
    }

    /// <summary>
    /// Level and SkillLevel mean a value above 1 but below the cap, and the Max forms mean the cap
    /// was reached. RefineLevel and RefineLevelMax are never produced by
    /// GetConvertIngredientsInfoLabelsList.
    /// </summary>
    public enum ConvertIngredientsInfoLabel
    {
        Level,
        SkillLevel,
        RefineLevel,
        LevelMax,
        SkillLevelMax,
        RefineLevelMax
    }


    public void Setup(ConvertibleIngredient c)
    {
        convertibleIngredient = c;
        Refresh();
    }

    public void Refresh()
    {
        string requirementString = Locale.t("LABEL_1712");
        string expectConditionString = Locale.t("LABEL_1713");


        // Both arrays must hold at least three entries and monsterId at least one, since indexes 0
        // to 2 and the first id are read without checks.
        int[] requirement = convertibleIngredient.requirement;
        int r_level = requirement[0];
        int r_skillLevel = requirement[1];
        int r_refineLevel = requirement[2];
        int[] montsterIds = convertibleIngredient.monsterId;
        int[] expectCondition = convertibleIngredient.expectCondition;
        int c_level = expectCondition[0];
        int c_skillLevel = expectCondition[1];
        int c_refineLevel = expectCondition[2];

        // This card is only used for its maxLevel and maxSkillLevel caps when choosing labels.
        Card card = new Card(montsterIds[0], 1, 1, 0, 0, 0, 0, false, 0);

        List<ConvertIngredientsInfoLabel> convertIngredientsInfoLabels = new List<ConvertIngredientsInfoLabel>();
        convertIngredientsInfoLabels = GetConvertIngredientsInfoLabelsList(requirement, card);
        requirementString = GetRequirementsString(convertIngredientsInfoLabels, requirement);
        requirement_TC.Text = requirementString;
        requirement_TC.transform.localScale = new Vector3(0.23f, 0.23f, 0.23f);

        List<ConvertIngredientsInfoLabel> expectConditionInfoLabels = new List<ConvertIngredientsInfoLabel>();
        expectConditionInfoLabels = GetConvertIngredientsInfoLabelsList(expectCondition, card);
        expectConditionString = GetExpectConditionsString(expectConditionInfoLabels, expectCondition);
        expectCondition_TC.Text = expectConditionString;
        expectCondition_TC.transform.localScale = new Vector3(0.23f, 0.23f, 0.23f);

        if (montsterIds != null && montsterIds.Length>0)
        {
            for (int i=0;i< montsterIds.Length;i++)
            {
                // Icons use level 99 and skill level 15, the same numbers as the fixed caps
                // checked in GetConvertIngredientsInfoLabelsList.
                Card tmpCard = new Card(montsterIds[i], 99, 15, 0, 0, 0, 0, false, 0);
                DataCardIcon _data = new DataCardIcon(tmpCard, DataCardIcon.Type.GALLERY);

                _data.SetInitAction((DataCardIcon dData, GridViewDataCardIcon prefab) =>
                {

                });
                GridViewDataCardIcon gridViewCardIcon = ResourcesManager.CachedCardIconManager.GetIcon(cardIconContainer);
                gridViewCardIcon.CleanTap(); // reset the drag control button's tap action when object pool instantiate
                gridViewCardIcon.passThrough = true;
                gridViewCardIcon.enableHover = false;

                // The column is i % 5 with icons spaced 90 apart, and the row is ceil((i+1)/5) -
                // 1, moved down by monsterRow_perY per row. For example, i = 6 gives column 1 at x
                // 90 and row 1 at y -90.
                gridViewCardIcon.transform.localPosition = new Vector3(90 * (i % 5),Mathf.Min(0f,(Mathf.Ceil((i+1) / 5f) - 1f) * -monsterRow_perY));
                gridViewCardIcon.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                gridViewCardIcon.Setup();
                gridViewCardIcon.Init(_data);
                gridViewCardIcon.CloseInformation();
            }
        }

        // Shifts the top sprite down by the same extra-row amount that height adds. The offset is
        // added to the current Y, so it accumulates across Refresh calls.
        top_sprite.localPosition = new Vector3(top_sprite.localPosition.x, top_sprite.localPosition.y + Mathf.Min(0f, (Mathf.Ceil(montsterIds.Length / 5f) - 1f) * -monsterRow_perY), top_sprite.localPosition.z);
    }

    /// <summary>
    /// Classifies a level, skill and refine triple. A value at or above the fixed cap (99 or 15) or
    /// the card's own cap gets the Max label, a value above 1 gets the plain label, and 1 or less
    /// gets no label. For example, {99, 3, 0} gives LevelMax and SkillLevel, while {1, 1, 5} gives
    /// an empty list.
    /// </summary>
    public List<ConvertIngredientsInfoLabel> GetConvertIngredientsInfoLabelsList(int[] value, Card card)
    {
        List<ConvertIngredientsInfoLabel> convertIngredientsInfoLabels = new List<ConvertIngredientsInfoLabel>();

        int level = value[0];
        int skillLevel = value[1];
        int refineLevel = value[2];

        if (level >= 99||level >=card.maxLevel)
        {
            convertIngredientsInfoLabels.Add(ConvertIngredientsInfoLabel.LevelMax);
        }
        else if (level>1)
        {
            convertIngredientsInfoLabels.Add(ConvertIngredientsInfoLabel.Level);
        }

        if (skillLevel >= 15||skillLevel >= card.maxSkillLevel)
        {
            convertIngredientsInfoLabels.Add(ConvertIngredientsInfoLabel.SkillLevelMax);
        }
        else if (skillLevel>1)
        {
            convertIngredientsInfoLabels.Add(ConvertIngredientsInfoLabel.SkillLevel);
        }

        return convertIngredientsInfoLabels;
    }

    /// <summary>
    /// An empty label list yields the MENU_41 text, and both Max labels together yield one combined
    /// text. Otherwise the level and skill numbers, raised to at least 1 or shown as MAX, fill
    /// LABEL_1727 when both are labeled, or the single-value text for whichever one is labeled.
    /// </summary>
    public string GetRequirementsString(List<ConvertIngredientsInfoLabel> convertIngredientsInfoLabels, int[] value)
    {
        string labelText = string.Empty;

        if (convertIngredientsInfoLabels.Count == 0)
        {
            labelText += Locale.t("MENU_41");
        }
        else
        {
            int level = Mathf.Max(value[0],1);
            int skillLevel = Mathf.Max(value[1],1);
            int refineLevel = value[2];

            if (convertIngredientsInfoLabels.Contains(ConvertIngredientsInfoLabel.SkillLevelMax)&&
                convertIngredientsInfoLabels.Contains(ConvertIngredientsInfoLabel.LevelMax))
            {
                labelText = Locale.t("LABEL_1728");
                return labelText;
            }

            string levelStr = string.Empty + level;
            string skilllevelStr = string.Empty + skillLevel;
            string refineStr = string.Empty + refineLevel;

            if (convertIngredientsInfoLabels.Contains(ConvertIngredientsInfoLabel.LevelMax))
            {
                levelStr = "MAX";
            }

            if (convertIngredientsInfoLabels.Contains(ConvertIngredientsInfoLabel.SkillLevelMax))
            {
                skilllevelStr = "MAX";
            }


            bool isLevelLabel = (convertIngredientsInfoLabels.Contains(ConvertIngredientsInfoLabel.LevelMax) ||
                        convertIngredientsInfoLabels.Contains(ConvertIngredientsInfoLabel.Level));

            bool isSkillLabel = (convertIngredientsInfoLabels.Contains(ConvertIngredientsInfoLabel.SkillLevelMax) ||
                        convertIngredientsInfoLabels.Contains(ConvertIngredientsInfoLabel.SkillLevel));

            // The final branch assumes a skill label, which holds because a non-empty list without
            // a level label can only contain a skill label.
            if (isLevelLabel && isSkillLabel)
                labelText = Locale.t("LABEL_1727",
                                       "@num1", levelStr,
                                       "@num2", skilllevelStr);
            else if (isLevelLabel)
                labelText = Locale.t("LABEL_1725",
                                       "@num", levelStr);
            else
                labelText = Locale.t("LABEL_1726",
                                       "@num", skilllevelStr);
        }

        return labelText;
    }

    /// <summary>
    /// Uses the same classification as GetRequirementsString. When the values are not both Max, it
    /// always fills both placeholders of LABEL_1729, so an unlabeled value still appears as its
    /// number, at least 1.
    /// </summary>
    public string GetExpectConditionsString(List<ConvertIngredientsInfoLabel> convertIngredientsInfoLabels, int[] value)
    {
        string labelText = string.Empty;

        if (convertIngredientsInfoLabels.Count == 0)
        {
            labelText += Locale.t("MENU_41");
        }
        else
        {
            int level = Mathf.Max(value[0], 1);
            int skillLevel = Mathf.Max(value[1],1);
            int refineLevel = value[2];

            if (convertIngredientsInfoLabels.Contains(ConvertIngredientsInfoLabel.SkillLevelMax) &&
                convertIngredientsInfoLabels.Contains(ConvertIngredientsInfoLabel.LevelMax))
            {
                labelText = Locale.t("LABEL_1730");
                return labelText;
            }

            string levelStr = string.Empty + level;
            string skilllevelStr = string.Empty + skillLevel;
            string refineStr = string.Empty + refineLevel;

            if (convertIngredientsInfoLabels.Contains(ConvertIngredientsInfoLabel.LevelMax))
            {
                levelStr = "MAX";
            }

            if (convertIngredientsInfoLabels.Contains(ConvertIngredientsInfoLabel.SkillLevelMax))
            {
                skilllevelStr = "MAX";
            }

            labelText = Locale.t("LABEL_1729",
                                      "@num1", levelStr,                                
                                      "@num2", skilllevelStr);


        }
        return labelText;
    }
}
