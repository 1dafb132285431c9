/*
 * A badge that shows an arena dan level as a main dan sprite plus a sub-level star sprite,
 * splitting one level number into groups of five. Create loads and configures a new badge, while
 * Update_DanBadge reconfigures one that already exists. For the dan-list display type, Create also
 * calls PrepareDanListDetails, which disables the tap button and highlights the badge matching the
 * player's dan or dims higher ones. The arrow pulse started there is stopped in OnDestroy.
 */
using System;
using UnityEngine;

public class Arena_DanBadge : MonoBehaviour 
{
    public int thisBadgeDan;
    public int thisBadgeDanSubLevel;
    public tk2dSprite danBadge;
    public tk2dSprite danSubLevelBadge;
    public GameObject danSubLevelGO;
    public Button danListDialogButton;
    public ParticleSystem danListDialog_PS;
    public TextContent danListDialog_TC;
    public GameObject danDetailList_GO;
    public Color currentDan;
    public Color futureDan;
    public tk2dSprite arrow;

    public enum DanBadgeDisplayType
    {
        NONE,
        ARENA,
        FRIEND,
        ARENA_DANLIST,
    }

    public static Arena_DanBadge Create(int danLevel, Transform parent, float badgeScaling = 1f, DanBadgeDisplayType displayType = DanBadgeDisplayType.NONE)
    {
        Arena_DanBadge retVal = ResourcesManager.PrefabLoader.Load<Arena_DanBadge>( ResourcesManager.PrefabLoader.ID.Arena_DanBadge_Prefab);

        if (danLevel > 0)
        {
            // Levels 1 to 5 map to dan 1, levels 6 to 10 to dan 2, and so on; e.g. level 7 gives
            // (6 / 5) + 1 = 2 and 6 % 5 = 1, so "dan_2" with "star_1", while level 6 gives
            // sub-level 0 and the star is hidden.
            retVal.thisBadgeDan = (danLevel - 1) / 5 + 1;
            retVal.thisBadgeDanSubLevel = (danLevel - 1) % 5;
            retVal.danBadge.SetSprite("dan_" + retVal.thisBadgeDan);
            if(retVal.thisBadgeDanSubLevel > 0)
            {
                retVal.danSubLevelBadge.SetSprite("star_" + retVal.thisBadgeDanSubLevel);
            }
            else
            {
                // Create only hides the star object when the sub-level is 0 and never activates
                // it, whereas Update_DanBadge sets it both ways.
                retVal.danSubLevelGO.gameObject.SetActive(false);
            }

            retVal.gameObject.SetActive(true);
        } 
        else
        {
            // A level of 0 or less falls back to dan 1 with no star, and the whole badge is hidden
            // only when the star object exists.
            retVal.thisBadgeDan = 1;
            retVal.thisBadgeDanSubLevel = 0;
            retVal.danBadge.SetSprite("dan_1");
            if(retVal.danSubLevelGO != null && retVal.danSubLevelGO.gameObject != null)
            {
                retVal.danSubLevelGO.gameObject.SetActive(false);
                retVal.gameObject.SetActive(false);
            }
        }        

        if(parent != null)
        {            
            retVal.gameObject.transform.parent = parent;
            retVal.gameObject.transform.localPosition = new Vector3(0, 0, 0);            
        }
        retVal.danListDialogButton.CleanTap();
        // Scale is applied after reparenting, to x and y only, leaving z at 1.
        retVal.transform.localScale = new Vector3(badgeScaling, badgeScaling, 1f);

        if (displayType == DanBadgeDisplayType.ARENA_DANLIST)
            retVal.PrepareDanListDetails();

        return retVal;
    }

    public void Update_DanBadge(int danLevel)
    {
        danListDialogButton.CleanTap();

        if (danLevel > 0)
        {
            this.thisBadgeDan = (danLevel - 1) / 5 + 1;
            this.thisBadgeDanSubLevel = (danLevel - 1) % 5;
            this.danBadge.SetSprite("dan_" + this.thisBadgeDan);
            if (this.thisBadgeDanSubLevel > 0)
            {
                this.danSubLevelGO.gameObject.SetActive(true);
                this.danSubLevelBadge.SetSprite("star_" + this.thisBadgeDanSubLevel);
            }
            else
            {
                this.danSubLevelGO.gameObject.SetActive(false);
            }

            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    public void PrepareDanListDetails()
    {
        danListDialogButton.enable = false;
        danListDialogButton.passThrough = true;
        // When not logged in the player's dan counts as 0, which is below every badge's dan, so
        // every badge in the list is dimmed as future.
        int currentDan = ArenaManager.GetInstance().isLoggined ? ArenaManager.GetInstance().arenaUser.danLevel : 0;

        danDetailList_GO.SetActive(true);
        danListDialog_TC.Text = Locale.t("ARENA_DAN_" + thisBadgeDan);
        // Compares the player's dan level with the badge's group value (thisBadgeDan), not with
        // the raw level passed to Create.
        if(currentDan == thisBadgeDan)
        {
            danListDialog_PS.gameObject.SetActive(true);
            danListDialog_PS.Play();
            danListDialog_TC.renderer.material.color = this.currentDan;
            danListDialog_TC.Text += "\n" + Locale.t("LABEL_1575");

            // The arrow's alpha ping-pongs between 1 and 0.5 over 0.6 seconds each way, keeping
            // its RGB.
            iTween.ValueTo(arrow.gameObject, iTween.Hash(
                                                "from", 1f,
                                                "to", 0.5f,
                                                "time", 0.6f,
                                                "looptype", iTween.LoopType.pingPong,
                                                "onupdate", (System.Action<object>)((newVal) =>
                                                {
                                                    arrow.color = new Color(arrow.color.r, arrow.color.g, arrow.color.b, (float)newVal);
                                                })
                                            ));
        }
        else if(currentDan < thisBadgeDan)
        {
            // Badges below the player's dan fall through both branches and keep their default
            // colours.
            danBadge.color = futureDan;
            danListDialog_TC.renderer.material.color = futureDan;
            arrow.color = futureDan;
        }
        danListDialog_TC.Commit();
    }

    void OnDestroy()
    {
        // Stops the looping tween on the arrow so no update callback runs for this badge after it
        // is destroyed.
        iTween.Stop(arrow.gameObject);
    }
}
