/*
 * Builds one reward panel for a check-in period: a coloured date-range line above a grid of reward
 * card icons, laid out with spacing values inherited from DialogUIGroup. Setup must place the text
 * before the icons, because the icon container's y is taken from the text's position and rendered
 * height. The background is sized only after both are placed. The nested model carries the
 * period's dates, cards and colour flag, and its setters return the same instance so a caller can
 * chain them.
 */
using UnityEngine;
using TOS;

public class DailyCheckInRewardUIGroup : DialogUIGroup
{
	public TextContent startEndDate;
    
    /** Serialize Data**/
    public float startEndDateCenterTopPadding = 20f;
    /**Non Serialize Data**/
    protected Vector2 startEndDateCenter = Vector2.zero;
    /// <summary>
    /// Top-left position of the icon grid: the date text's y, minus its rendered height, minus one
    /// line separation.
    /// </summary>
    protected Vector2 iconsContainerXY = Vector2.zero;

    public void Setup(DailyCheckInRewardUIModel model)
    {
        SetupStartEndDateTC(model);
        SetupIconsContainer(model);

        // Height adds the top padding, the rendered height of the date text and two line
        // separations, then one icon width plus top margin for each row of icons.
        float totalHeight = startEndDateCenterTopPadding + startEndDate.textmesh_Renderer.bounds.size.y + lineSeparationHeight + lineSeparationHeight;
        // The float cast keeps the division from truncating: 7 cards at 5 per row gives Ceil(1.4)
        // = 2 rows, where integer division would give 1. An empty reward array gives zero rows.
        totalHeight += (targetIconWidth + iconMarginTop) * Mathf.Ceil((float)model.monstersReward.Length / numberOfIconOnEachRow);

        Background.dimensions = new Vector2(lineLength, totalHeight);
    }

    private void SetupStartEndDateTC(DailyCheckInRewardUIModel model)
    {
        startEndDateCenter = new Vector2(-1f * lineLength / 2f + containerPaddingHorizontal, -1f * startEndDateCenterTopPadding);
        startEndDate.lineLength = lineLength - containerPaddingHorizontal * 2f;
        // The formatted range is inserted into a localized template and tinted yellow or white
        // according to the model flag.
        startEndDate.Text = Common.ColorText(Locale.t("DIALOG_459", "@date_range", _GetTimeString(model.startDate, model.endDate)), model.requireYellowText ? Color.yellow : Color.white);
		startEndDate.gameObject.transform.localPosition = new Vector3(startEndDateCenter.x, startEndDateCenter.y, startEndDate.gameObject.transform.localPosition.z);
    }

    private void SetupIconsContainer(DailyCheckInRewardUIModel model)
    {
        //Model setup
        float iconsContainerX = -1f * lineLength / 2f + containerPaddingHorizontal;
        iconsContainerXY = new Vector2(iconsContainerX, startEndDate.gameObject.transform.localPosition.y - startEndDate.textmesh_Renderer.bounds.size.y - lineSeparationHeight);

        //IconContainer Call back to base class setup to base class setup
        SetupIconsContainer(iconsContainerXY, model.monstersReward);
    }

    private string _GetTimeString(System.DateTime startDate, System.DateTime endDate)
    {
        // Only month and day are compared, so a start and end on the same calendar day give a
        // single date; the year is not checked.
        if (startDate.Month == endDate.Month && startDate.Day == endDate.Day)
        {
            return Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(startDate), "@day", Common.GetDateTimeString_Day(startDate));
        }
        else if (System.DateTime.Compare(startDate, endDate) <= 0)
        {
            // When start is not after end, both dates use the same template and are joined with a
            // dash.
            return Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(startDate), "@day", Common.GetDateTimeString_Day(startDate)) + " - " + Locale.t("LABEL_529", "@month", Common.GetDateTimeString_Month(endDate), "@day", Common.GetDateTimeString_Day(endDate));
        }
        else
        {
            // A start later than the end yields an empty date string.
            return string.Empty;
        }
    }

    public override void OnParentScaleChange()
    {
        // Only y is reset, to one text height plus one separation below the group's origin; x and
        // z are kept.
        iconsContainer.transform.localPosition = new Vector3(iconsContainer.transform.localPosition.x,
            -1f * startEndDate.textmesh_Renderer.bounds.size.y - lineSeparationHeight,
            iconsContainer.transform.localPosition.z);
    }
    /**Get Data Model**/

    public class DailyCheckInRewardUIModel
    {
        public System.DateTime startDate;
        public System.DateTime endDate;
        public Card[] monstersReward;
        public bool requireYellowText;
        /// <summary>
        /// The parameterless constructor leaves the dates at DateTime's default and the card array
        /// null until the setters fill them.
        /// </summary>
        public DailyCheckInRewardUIModel() { }
        public DailyCheckInRewardUIModel(System.DateTime start, System.DateTime end, Card[] monsters, bool isYellowText)
        {
            this.startDate = start;
            this.endDate = end;
            this.monstersReward = monsters;
            this.requireYellowText = isYellowText;
        }
        /// <summary>
        /// Each setter assigns one field and returns this, which lets the prefab build the model in
        /// one chained expression.
        /// </summary>
        public DailyCheckInRewardUIModel setStartDate(System.DateTime start)
        {
            this.startDate = start;
            return this;
        }
        public DailyCheckInRewardUIModel setEndDate(System.DateTime end)
        {
            this.endDate = end;
            return this;
        }
        public DailyCheckInRewardUIModel setMonstersReward(Card[] monsters)
        {
            this.monstersReward = monsters;
            return this;
        }
        public DailyCheckInRewardUIModel setRequireYellowText(bool isYellowText)
        {
            this.requireYellowText = isYellowText;
            return this;
        }
    }
}
