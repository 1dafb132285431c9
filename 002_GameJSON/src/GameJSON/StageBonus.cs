/*
 * StageBonus holds two zone seal values, a zone that defaults to -1, and an array of
 * StageBonusItem entries. stages starts as an empty array rather than null, so a foreach over it
 * runs zero times when nothing fills it.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class StageBonus
    {
        public int zoneSeal8;
        public int zoneSeal9;
        public int zone = -1;
        public StageBonusItem[] stages = new StageBonusItem[0];

        /// <summary>
        /// Each item gives a bonus type, a stage id that defaults to -1, titles and a description
        /// that default to empty, and a time window.
        /// </summary>
        public class StageBonusItem
        {
            public int bonusType;
            public int stageId = -1;
            public string title = string.Empty;
            public string secondTitle = string.Empty;
            public string description = string.Empty;
            public int startTime;
            public int endTime;
        }
    }
}
