/*
 * Sets refine level indicator sprites from a card's refine state, with three overloads. The first
 * lights or dims four fixed sprites. The second shows a single icon for levels 1 to 5. The third
 * lights and dims an array of sprites and can also toggle an awakening slot. The smallIcon flag
 * appends "-s" to every sprite name.
 */
using UnityEngine;
public class RefineSystem
{
    public RefineSystem()
    {
    }
    /// <summary>
    /// Each of the four sprites shows its "On" variant when refineLevel reaches its number. With
    /// level 2 and small icons, that gives refineLevel1On-s, refineLevel2On-s, refineLevel3-s and
    /// refineLevel4-s. All four are hidden when refining is unavailable.
    /// </summary>
    public static void levelIconController(Card card, tk2dSprite level1Sprite, tk2dSprite level2Sprite, tk2dSprite level3Sprite, tk2dSprite level4Sprite, bool smallIcon = true)
    {
        if (card.isRefineAvailable)
        {
            if (card.refineLevel >= 1)
            {
                level1Sprite.SetSprite("refineLevel1On" + (smallIcon ? "-s" : string.Empty));   
            }
            else
            {
                level1Sprite.SetSprite("refineLevel1" + (smallIcon ? "-s" : string.Empty));
            }
            if (card.refineLevel >= 2)
            {
                level2Sprite.SetSprite("refineLevel2On" + (smallIcon ? "-s" : string.Empty));
            }
            else
            {
                level2Sprite.SetSprite("refineLevel2" + (smallIcon ? "-s" : string.Empty));
            }
            if (card.refineLevel >= 3)
            {
                level3Sprite.SetSprite("refineLevel3On" + (smallIcon ? "-s" : string.Empty));
            }
            else
            {
                level3Sprite.SetSprite("refineLevel3" + (smallIcon ? "-s" : string.Empty));
            }
            if (card.refineLevel >= 4)
            {
                level4Sprite.SetSprite("refineLevel4On" + (smallIcon ? "-s" : string.Empty));
            }
            else
            {
                level4Sprite.SetSprite("refineLevel4" + (smallIcon ? "-s" : string.Empty));
            }
            level1Sprite.gameObject.SetActive(true);
            level2Sprite.gameObject.SetActive(true);
            level3Sprite.gameObject.SetActive(true);
            level4Sprite.gameObject.SetActive(true);
        }
        else
        {
            level1Sprite.gameObject.SetActive(false);
            level2Sprite.gameObject.SetActive(false);
            level3Sprite.gameObject.SetActive(false);
            level4Sprite.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Shows one icon for the exact refine level. It is hidden when refining is unavailable or the
    /// level is zero or below.
    /// </summary>
    public static void levelIconController(Card card, tk2dSpriteCollectionData collectionData, tk2dSprite iconSprite, bool smallIcon = true)
    {
        if (card.isRefineAvailable && card.refineLevel > 0)
        {
            string iconName = string.Empty;
            switch (card.refineLevel)
            {
                case 1:
                    iconName = "refineLevel1On";
                    break;
                case 2:
                    iconName = "refineLevel2On";
                    break;
                case 3:
                    iconName = "refineLevel3On";
                    break;
                case 4:
                    iconName = "refineLevel4On";
                    break;
                case 5:
                    iconName = "refineLevel5On";
                    break;
            }
            iconSprite.SetSprite(collectionData, iconName + (smallIcon ? "-s" : string.Empty));
            iconSprite.gameObject.SetActive(true);
        }
        else
        {
            iconSprite.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Indices below refineLevel get the "On" sprite, and the rest, counted down from the end, get
    /// the plain sprite. With 5 sprites and level 2, indices 0 and 1 are lit and 2 to 4 are dimmed.
    /// </summary>
    public static void levelIconController(Card card, tk2dSprite[] levelSprite, bool smallIcon = true, bool withAwakenIcon = true)
    {
        if (card.isRefineAvailable)
        {
            for (int i = 0; i < card.refineLevel; i++)
            {
                levelSprite[i].SetSprite("refineLevel" + (i + 1) + "On" + (smallIcon ? "-s" : string.Empty));
                levelSprite[i].gameObject.SetActive(true);
            }
            for (int i = levelSprite.Length - 1; i >= card.refineLevel; i--)
            {
                levelSprite[i].SetSprite("refineLevel" + (i + 1) + (smallIcon ? "-s" : string.Empty));
                levelSprite[i].gameObject.SetActive(true);
            }
        }
        else
        {
            for(int i=0;i< levelSprite.Length; i++)
            {
                levelSprite[i].gameObject.SetActive(false);
            }
        }

        // With an awakening level, the sprite at awakenedLevel - 1 is activated. Without one,
        // index 4 is hidden, so the array needs at least five entries.
        if(withAwakenIcon)
        {
            if (card.hasAwakeningLevel)
            {
                levelSprite[card.awakenedLevel - 1].gameObject.SetActive(true);
            }
            else
            {
                levelSprite[4].gameObject.SetActive(false);
            }
        }
    }
}
