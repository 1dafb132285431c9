/*
 * Stage describes one stage: zone, stone type, title, time window, type and type value, required
 * item and collect limit, score, limitations, world, colour index, display types, and its Floor
 * array. nextStageId and previousStageId link stages to each other by id, so stages can be
 * followed in either direction.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class Stage
    {
        public int stageId;
        public int nextStageId;
        public int zone;
        public int stoneType;
        public string title;
        public int startTime;
        public int endTime;
        public int previousStageId;
        public int typeEnum;
        public string typeValue;
        /// <summary>
        /// floors holds the stage's Floor objects; showAllFloors is a separate flag.
        /// </summary>
        public Floor[] floors;
        public int sceneId;
        public int storyId;
        public int requiredItemId;
        public int requiredItemCollectLimit;
        public bool showAllFloors;
        public string rewardMessage;
        public int score;
        public string stageLimitations;
        public int worldId;
        public int colorIndex;
        public int stageDisplayType;
        public int expressDisplayType;
    }
}
