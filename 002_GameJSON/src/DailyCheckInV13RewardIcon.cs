/*
 * Chooses which sprite a daily check-in reward icon shows for a given reward type. It also reports
 * the mesh bounds of the icon, for any layout that needs to size or place it.
 */
using UnityEngine;
using TOS;

public class DailyCheckInV13RewardIcon : MonoBehaviour {
    public tk2dSprite sprite;
    
    public Bounds Bounds {
        get {
            return GetComponent<MeshFilter>().mesh.bounds;
        }
    }
    
    public void SetIcon(TOS.RewardType reward) {
        // These types use the sprite whose name is the enum value's text, so COIN selects sprite
        // "COIN". The two types after this get fixed sprite names, and every other type falls back
        // to "LUCKYDRAW".
        if(reward == TOS.RewardType.COIN
           || reward == TOS.RewardType.DIAMOND
           || reward == TOS.RewardType.FRIENDPOINT
           || reward == TOS.RewardType.FRIEND_SLOT
           || reward == TOS.RewardType.INVENTORY
           || reward == TOS.RewardType.GUILD_KEY
           || reward == TOS.RewardType.SOUL
           || reward == TOS.RewardType.INVENTORY
           || reward == TOS.RewardType.ARENA_POINT
           ) {
            sprite.SetSprite(reward.ToString());
        } else if (reward == TOS.RewardType.DRAGON_CRAFT) {
            sprite.SetSprite("REWARD_RUNE");
        } else if (reward == TOS.RewardType.MONSTER_SKIN) {
			sprite.SetSprite("REWARD");
        } else {
			sprite.SetSprite("LUCKYDRAW");
        }
    }
}
