/*
 * Wave describes one entry of FloorEnter.Data.waves: alert and extra-wave flags, a condition type
 * and value, condition enemies, an effect, a wave skill id and the enemies. conditionValue
 * defaults to an empty string.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class Wave
    {
        public bool alert;
        public string conditionValue = string.Empty;
        public bool isExtraWave;
        public int conditionType;
        public Enemy[] conditionEnemies;
        public int effect;
        public int waveSkillId;
        public Enemy[] enemies;
    }
}
