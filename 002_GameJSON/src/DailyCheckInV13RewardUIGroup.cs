/*
 * Lays out one reward block of a dialog: a header line, a row of icons below it, and a background
 * sized to fit both. The header is either a custom message or a localized start–end date range.
 * Callers fill a DailyCheckV13InRewardUIModel through its chained setters and pass it to Setup.
 * Setup picks the header first, then the icon source in priority order: seven-day types,
 * fourteen-day types, then monster cards. Last, it sets the background height. All positions use
 * the header's rendered height and values inherited from DialogUIGroup, such as lineLength, so the
 * header must be set before the icons are placed.
 */
using UnityEngine;
using System;

public class DailyCheckInV13RewardUIGroup : DialogUIGroup
{
    public TextContent startEndDate;
    /// <summary>
    /// Gap between the group's top and the header text. Setup also adds it to the background
    /// height, so changing it moves the header and grows the box together.
    /// </summary>
    public float startEndDateCenterTopPadding = 20.0f;

    protected Vector2 startEndDateCenter = Vector2.zero;

    protected Vector2 iconsContainerXY = Vector2.zero;
    
    /// <summary>
    /// Overwritten with 65 for every reward icon. With targetIconWidth 80, that gives iconScale2 =
    /// 80 / 65, about 1.23.
    /// </summary>
    private float actualIconWidth2 = 40.0f;
    private float iconScale2 = 1.0f;

    /// <summary>
    /// Input for Setup. Each setter assigns one field and returns the same instance, so calls can
    /// be chained. A null or empty message makes Setup show the date range instead.
    /// </summary>
    public class DailyCheckV13InRewardUIModel
    {
        public DateTime startDate;
        public DateTime endDate;

        public TOS.RewardType[] reward7Days;
        public TOS.RewardType[] reward14Days;

        public Card[] monstersReward14Days;
        public Card[] monstersReward28Days;

        public bool requireYellowText;

        public string message = string.Empty;

        public DailyCheckV13InRewardUIModel() { }

        public DailyCheckV13InRewardUIModel(DateTime start, DateTime end, bool isYellowText)
        {
            startDate = start;
            endDate = end;
            requireYellowText = isYellowText;
        }

        public DailyCheckV13InRewardUIModel setStartDate(DateTime start)
        {
            startDate = start;
            return this;
        }

        public DailyCheckV13InRewardUIModel setEndDate(DateTime end)
        {
            endDate = end;
            return this;
        }

        public DailyCheckV13InRewardUIModel setReward7Days(TOS.RewardType[] rewards)
        {
            reward7Days = rewards;
            return this;
        }

        public DailyCheckV13InRewardUIModel setReward14Days(TOS.RewardType[] rewards)
        {
            reward14Days = rewards;
            return this;
        }

        public DailyCheckV13InRewardUIModel setMonstersReward14Days(Card[] monsters)
        {
            monstersReward14Days = monsters;
            return this;
        }

        public DailyCheckV13InRewardUIModel setMonstersReward28Days(Card[] monsters)
        {
            monstersReward28Days = monsters;
            return this;
        }

        public DailyCheckV13InRewardUIModel setMessage(string message)
        {
            this.message = message;
            return this;
        }

        public DailyCheckV13InRewardUIModel setRequireYellowText(bool isYellowText)
        {
            this.requireYellowText = isYellowText;
            return this;
        }
    }

    public void Setup(DailyCheckV13InRewardUIModel model)
    {
        //Day Message
        if (model.message != null && model.message != string.Empty)
        {
            SetupMessageTC(model);
        }
        //Start Date - End Date
        else
        {
            SetupStartEndDateTC(model);
        }

        //Reward Icon
        if (model.reward7Days != null && model.reward7Days.Length > 0)
        {
            // targetIconWidth is set only for reward-type icons. The monster branch and its height
            // term use whatever value it already holds.
            targetIconWidth = 80.0f;
            SetupDailyCheckinV13RewardIconsContainer(model, 7);
        }
		else if(model.reward14Days != null && model.reward14Days.Length > 0)
		{
			targetIconWidth = 80.0f;
			SetupDailyCheckinV13RewardIconsContainer(model, 14);
		}
        else
        {
            //Monsters
            if ((model.monstersReward14Days != null && model.monstersReward14Days.Length > 0)
                || (model.monstersReward28Days != null && model.monstersReward28Days.Length > 0))
            {
                SetupIconsContainer(model);
            }
        }

        //Background Container
        var containerHeight = startEndDateCenterTopPadding + startEndDate.textmesh_Renderer.bounds.size.y + lineSeparationHeight;
        if (model.reward7Days != null && model.reward7Days.Length > 0)
        {
            // Length / 6 is integer division, so Mathf.Ceil receives a whole number. Five rewards
            // add no row height (only the fixed 20), seven add one row of 30 + iconMarginTop, and
            // twelve add two.
            containerHeight += ((30f + iconMarginTop) * Mathf.Ceil(model.reward7Days.Length / 6)) + 20;
        }
		else if(model.reward14Days != null && model.reward14Days.Length > 0)
		{
			// Same integer row count as the seven-day branch, but with 80-unit rows and a fixed
			// 100 added: six rewards give 80 + iconMarginTop + 100.
			containerHeight += ((80f + iconMarginTop) * Mathf.Ceil(model.reward14Days.Length / 6)) + 100;
		}
        else
        {
            if (model.monstersReward14Days != null && model.monstersReward14Days.Length > 0)
            {
				// The float cast makes this a true round-up: if numberOfIconOnEachRow were 5,
				// seven cards would give Ceil(1.4) = 2 rows. This branch then subtracts 20; the
				// 28-day branch below does not.
				containerHeight += ((targetIconWidth + iconMarginTop) * Mathf.Ceil(model.monstersReward14Days.Length / (float)numberOfIconOnEachRow)) - 20;
            }
            else if (model.monstersReward28Days != null && model.monstersReward28Days.Length > 0)
            {
				containerHeight += ((targetIconWidth + iconMarginTop) * Mathf.Ceil(model.monstersReward28Days.Length / (float)numberOfIconOnEachRow));
            }
        }
        Background.dimensions = new Vector2(lineLength, containerHeight);
    }

    /// <summary>
    /// Puts the header's left edge at the inner left padding and its top
    /// startEndDateCenterTopPadding below the origin. It wraps the text to the padded width and
    /// forces font size 25 before building the colored, localized date text.
    /// </summary>
    private void SetupStartEndDateTC(DailyCheckV13InRewardUIModel model)
    {
        startEndDateCenter = new Vector2(-1.0f * lineLength / 2 + containerPaddingHorizontal, -1.0f * startEndDateCenterTopPadding);
        startEndDate.lineLength = lineLength - containerPaddingHorizontal * 2;
        startEndDate.gameObject.GetComponent<TextMesh>().fontSize = 25;
        string startEndDateText = Common.ColorText(Locale.t("DIALOG_459", new object[] { "@date_range", _GetTimeString(model.startDate, model.endDate) }) + Locale.t("LABEL_1312"),
            model.requireYellowText ? Color.yellow : Color.white);        
        startEndDate.Text = startEndDateText;
        startEndDate.gameObject.transform.localPosition = new Vector3(startEndDateCenter.x, startEndDateCenter.y, startEndDate.gameObject.transform.localPosition.z);
    }

    /// <summary>
    /// Same placement and wrapping as the date header, but it shows model.message as given and
    /// leaves the font size unchanged.
    /// </summary>
    private void SetupMessageTC(DailyCheckV13InRewardUIModel model)
    {
        startEndDateCenter = new Vector2(-1.0f * lineLength / 2 + containerPaddingHorizontal, -1.0f * startEndDateCenterTopPadding);
        startEndDate.lineLength = lineLength - containerPaddingHorizontal * 2;
        string startEndDateText = Common.ColorText(model.message, model.requireYellowText ? Color.yellow : Color.white);

        startEndDate.Text = startEndDateText;
        startEndDate.gameObject.transform.localPosition = new Vector3(startEndDateCenter.x, startEndDateCenter.y, startEndDate.gameObject.transform.localPosition.z);
    }

    /// <summary>
    /// Monster icons start below the header's rendered height and the separation line, raised by
    /// 10. The fourteen-day list wins when both lists have cards, and the inherited Vector2/Card[]
    /// overload does the placing.
    /// </summary>
    private void SetupIconsContainer(DailyCheckV13InRewardUIModel model)
    {
        float newX = -1.0f * lineLength / 2 + containerPaddingHorizontal;
        iconsContainerXY = new Vector2(newX, startEndDate.gameObject.transform.localPosition.y - startEndDate.textmesh_Renderer.bounds.size.y - lineSeparationHeight);
        iconsContainerXY.y += 10;
        if (model.monstersReward14Days != null && model.monstersReward14Days.Length > 0)
        {
            SetupIconsContainer(iconsContainerXY, model.monstersReward14Days);
        }
        else
        {
            SetupIconsContainer(iconsContainerXY, model.monstersReward28Days);
        }
    }

    /// <summary>
    /// Returns one localized month/day when both dates share month and day, ignoring the year.
    /// Otherwise it returns "start - end" if start is not after end, or an empty string if start is
    /// later. For example, 5 Mar to 9 Mar gives two LABEL_529 dates joined by " - ".
    /// </summary>
    private string _GetTimeString(DateTime startDate, DateTime endDate)
    {
        if (startDate.Month == endDate.Month
            && startDate.Day == endDate.Day)
        {
            return Locale.t("LABEL_529", new object[] {
                "@month", Common.GetDateTimeString_Month(startDate), 
                "@day", Common.GetDateTimeString_Day(startDate)
            });
        }
        else
        {
            if (DateTime.Compare(startDate, endDate) <= 0)
            {
                return Locale.t("LABEL_529", new object[] {
                    "@month", Common.GetDateTimeString_Month(startDate), 
                    "@day", Common.GetDateTimeString_Day(startDate)
                }) + " - " + Locale.t("LABEL_529", new object[] {
                    "@month", Common.GetDateTimeString_Month(endDate), 
                    "@day", Common.GetDateTimeString_Day(endDate)
                });
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Icons begin 30 units below the header's bottom. whichDaysReward 14 selects reward14Days, and
    /// any other value selects reward7Days. Icon n in a row sits at x = left + 20 + n *
    /// (targetIconWidth + iconMarginRight - 10). After six icons the row count restarts and y drops
    /// by targetIconWidth + iconMarginTop.
    /// </summary>
    protected void SetupDailyCheckinV13RewardIconsContainer(DailyCheckV13InRewardUIModel model, int whichDaysReward = 7)
    {
        float newX = -1.0f * lineLength / 2 + containerPaddingHorizontal;
        iconsContainerXY = new Vector2(newX, startEndDate.gameObject.transform.localPosition.y - startEndDate.textmesh_Renderer.bounds.size.y - lineSeparationHeight - 30f);

        TOS.RewardType[] reward = model.reward7Days;
        switch (whichDaysReward)
        {
            case 7:
            default:
                reward = model.reward7Days;
                break;
            case 14:
                reward = model.reward14Days;
                break;
        }

        int coutOfIconsInOneRow = 0;
        if (reward != null && reward.Length > 0)
        {
            var prefabIconAsset = ResourcesManager.PrefabLoader.Load<DailyCheckInV13RewardIcon>(ResourcesManager.PrefabLoader.ID.DailyCheckInV13RewardIcon_Prefab);

            foreach (TOS.RewardType r in reward)
            {
                DailyCheckInV13RewardIcon o = Instantiate(prefabIconAsset) as DailyCheckInV13RewardIcon;
                o.SetIcon(r);
                // Parented to iconsContainer and reset first, so the position and scale set below
                // are local to the container.
                o.transform.parent = iconsContainer.transform;
                o.transform.localPosition = Vector3.zero;
                o.transform.localScale = Vector3.one;
                actualIconWidth2 = 65.0f;

                iconScale2 = targetIconWidth / actualIconWidth2;
                o.gameObject.transform.localPosition = new Vector3(iconsContainerXY.x + 20 + coutOfIconsInOneRow * targetIconWidth + coutOfIconsInOneRow * (iconMarginRight - 10), iconsContainerXY.y);
                o.gameObject.transform.localScale = new Vector3(iconScale2, iconScale2, 1.0f);
                ++coutOfIconsInOneRow;
                if (coutOfIconsInOneRow >= 6)
                {
                    coutOfIconsInOneRow = 0;

                    iconsContainerXY = new Vector2(iconsContainerXY.x, iconsContainerXY.y - (targetIconWidth + iconMarginTop));
                }
            }
        }
    }

    /// <summary>
    /// Keeps x and z, and moves the icon container so its top sits below the header's current
    /// rendered height and the separation line.
    /// </summary>
    public override void OnParentScaleChange()
    {
        iconsContainer.transform.localPosition = new Vector3(
            iconsContainer.transform.localPosition.x,
            -1.0f * startEndDate.textmesh_Renderer.bounds.size.y - lineSeparationHeight,
            iconsContainer.transform.localPosition.z);
    }
}
