/*
 * Plain data holder for one floor's settings; it has no behaviour, and other code fills its public
 * fields one by one and reads them. Unset numbers stay 0, flags stay false and strings stay null,
 * except tutorialStep, which starts empty. Some yes-or-no values (isFloorScoreMode,
 * useFullScreenAVG, isAwakeningFloor) are typed int rather than bool, so readers compare them
 * against numbers.
 */
namespace GameJSON
{
    /// <summary>
    /// A floor as the server sends it; the runtime Floor is built from it.
    /// </summary>
    public class Floor
    {
        public int floorId;
        public int stageId;
        public int floorIndex;
        public int monsterId;
        public int stamina;
        public int waveCount;
        /// <summary>
        /// Empty when the floor has no tutorial step.
        /// </summary>
        public string tutorialStep = string.Empty;
        public string title;
        public int maxTeamCost;
        public bool isChallengeFloor;
        public bool unlockByItem;
        public int limitedTurns;
        public string bossScript;
        public string startScript;
        public int requiredItemAmount;
        public bool isNoRetry;
        public int relatedFloorId;
        public string endScript;
        public bool isRankingAvailable;
        public int startTime;
        public int endTime;
        public int teamMinMember;
        public int teamMaxMember;
        /// <summary>
        /// teamRacialTypes, teamAttributes and challengeMonsterIds stay null, not empty, when
        /// nothing fills them, so readers need a null check.
        /// </summary>
        public int[] teamRacialTypes;
        public int[] teamAttributes;
        public string limitation;
        public int extraWaveCount;
        public int multiplayStamina;
        public int[] challengeMonsterIds;
        public int isFloorScoreMode;
        public int gemType;
        public string gameOverScript;
        public int enemyAttackCounterElement;
        public int useFullScreenAVG;
        public int isAwakeningFloor;
    }
}
