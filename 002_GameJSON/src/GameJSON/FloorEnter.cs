/*
 * Response for entering a floor. Data extends BaseData with the floor's waves, scripts for start,
 * boss, end, game over, enter and clear, player uid lists, multiplayer retry timing, and floor
 * limits and tips; arenaUser sits beside data at the top level. Defaults apply when nothing
 * assigns a field: waveIndex, process, ilChecking, defaultWaves and guildWarResumeSkill start at
 * -1, timeLimit at 300, and retry at min 15, max 20 with increment 1.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class FloorEnter : BaseJson
    {
        public Data data;
        public ArenaUser arenaUser;

        public class Data : BaseData
        {
            /// <summary>
            /// waves holds the floor's Wave objects, each of which holds Enemy arrays.
            /// </summary>
            public Wave[] waves;
            // The enemy team's guardian on an arena floor (null on other floors).
            public object enemyGuardian;
            public int waveIndex = -1;
            public string floorHash;
            public string startScript;
            public string bossScript;
            public string endScript;
            public string gameOverScript;
            public bool isBossAlive;
            public string enterScript;
            public int process = -1;
            public string clearScript;
            public int[] kickUids;
            public int[] playerUids;
            public int[] easterEgg;
            public int initCDBonus;
            public WaveScriptData[] waveScript;
            /// <summary>
            /// These two fields start as new objects rather than null, so they stay non-null unless
            /// something assigns null.
            /// </summary>
            public MultiplaySkillDraw multiplaySkillDraw = new MultiplaySkillDraw();
            public MultiplaySkillGpRate multiplaySkillGpRate = new MultiplaySkillGpRate();
            public int ilChecking = -1;
            public int multiplayRetryMinSec = 15;
            public int multiplayRetryMaxSec = 20;
            public int multiplayRetryIncrement = 1;
            public int defaultWaves = -1;
            public int battlePointOverride;
            public int timeLimit = 300;
            public string extraRequirement = string.Empty;
            public string additionalTips = string.Empty;
            public string additionalTipsTopic = string.Empty;
            public string floorLimitation;
            public int guildWarResumeSkill = -1;
            public bool floorAnimaition;
            public string floorTipsUrl = string.Empty;
            public string floorTipsImg = string.Empty;
            public string redeemUrl = string.Empty;
            public int[] teamPassiveCards;
            public int[] bannedMonsterIds;
            /// <summary>
            /// This field is nullable, so null means no arena shop id was set, which is distinct
            /// from an id of 0.
            /// </summary>
            public int? arenaShopId;
        }
    }
}
