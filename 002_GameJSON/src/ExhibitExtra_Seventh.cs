/*
 * Runs an endlessly looping film strip of pages, each built from two character sprite entries and
 * a background entry, and slides it sideways. A velocity in units per second moves filmContainer
 * each frame; CheckPosition turns x into a page index and wraps it, and CheckFilms dresses a pool
 * of film items for the current and next page. ItemTouch leads to GotoFilm, which speeds toward a
 * page; OnUpdate stops on it with a short bounce and schedules ResumeScrolling ten seconds later.
 * The x position is saved in the board data so SetUp can restore it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Game;

public class ExhibitExtra_Seventh : ExhibitExtra_Prefab
{
    public tk2dSprite light_sprite;
    public tk2dSprite shadow_sprite;

    public Transform filmContainer;
    public Seventh_FilmItem[] filmItem;

    /// <summary>
    /// Per page, x holds the first character's item id and y the second's; they are cast back to
    /// int on every lookup. CheckFilms indexes this by page, so it needs at least totalPage
    /// entries.
    /// </summary>
    public Vector2[] item_ids;
    public tk2dSpriteCollectionData[] characher1Collections;
    public string[] characher1Name;
    public Vector2[] characher1Offset;
    public tk2dSpriteCollectionData[] characher2Collections;
    public string[] characher2Name;
    public Vector2[] characher2Offset;

    public tk2dSpriteCollectionData[] backgroundCollections;
    public string[] backgroundName;


    ExhibitBoard_Prefab_Data prefab_data;

    List<GuildShowRoomItem> myItems;

    public bool isOverRideExhibitItem = false;

    Action<List<GuildShowRoomItem>, int> IconOnTap;

    /// <summary>
    /// Width of one page in container units; page k is fully in view when filmContainer sits at x =
    /// -k * 627.
    /// </summary>
    private float lenghtPerPage = 627;
    /// <summary>
    /// Negative, so drifting moves the container left, toward higher page indices.
    /// </summary>
    private float NORMAL_SPEED = -100;
    private float FAST_SPEED = 500;
    private float APPROACH_RANGE = 14;

    private float velocity = 0;
    private int filmIndex = 0;
    private int totalPage;


    /// <summary>
    /// Pool slot in filmItem that shows filmIndex; the slot after it shows the following page.
    /// </summary>
    private int currentFilm = 0;
    private bool isFocus = true;
    private bool autoScroll = true;

    private int targetIndex = -1;

    public override void SetUp(ExhibitBoard_Prefab_Data data, List<GuildShowRoomItem> myItems)
    {
        ResumeScrolling();
        filmContainer.localPosition = new Vector3(data.extra_param, filmContainer.localPosition.y, filmContainer.localPosition.z);

        prefab_data = data;

        this.myItems = myItems;

        // The shortest of the six sprite arrays fixes the page count, e.g. lengths 6, 6, 5, 6, 6,
        // 6 give 5 pages. A count of 0 makes the modulo in CheckFilms throw DivideByZeroException.
        totalPage = Mathf.Min(
                        characher1Collections.Length,
                        characher1Name.Length,
                        characher2Collections.Length,
                        characher2Name.Length,
                        backgroundCollections.Length,
                        backgroundName.Length);

        CheckFilms();
    }

    public override void ItemTouch(int item_id)
    {
        for (int a = 0; a < item_ids.Length; a++)
        {
            if ((int)item_ids[a].x != item_id && (int)item_ids[a].y != item_id)
            {
                continue;
            }

            GotoFilm(a);
            return;
        }
    }

    /// <summary>
    /// Both slots are checked per page, first slot before second, and the first match wins; null
    /// when no page has the id. GetSpriteName and GetSpriteOffset search the same way.
    /// </summary>
    public override tk2dSpriteCollectionData GetSpriteCollecionData(int item_id)
    {
        for (int a = 0; a < item_ids.Length; a++)
        {
            if ((int)item_ids[a].x == item_id)
            {
                return characher1Collections[a];
            }

            if ((int)item_ids[a].y == item_id)
            {
                return characher2Collections[a];
            }


        }
        return null;
    }

    public override string GetSpriteName(int item_id)
    {
        for (int a = 0; a < item_ids.Length; a++)
        {
            if ((int)item_ids[a].x == item_id)
            {
                return characher1Name[a];
            }

            if ((int)item_ids[a].y == item_id)
            {
                return characher2Name[a];
            }

        }
        return string.Empty;
    }

    public override Vector2 GetSpriteOffset(int item_id)
    {
        for (int a = 0; a < item_ids.Length; a++)
        {
            if ((int)item_ids[a].x == item_id)
            {
                return characher1Offset[a];
            }

            if ((int)item_ids[a].y == item_id)
            {
                return characher2Offset[a];
            }

        }
        return Vector2.zero;
    }

    public override bool OverRideExhibitItem()
    {
        return isOverRideExhibitItem;
    }

    /// <summary>
    /// During a fade the film items sit 0.5 below the given alpha, floored at 0: alpha 0.8 gives
    /// 0.3 and alpha 0.3 gives 0. FadeComplete's tween starts from that 0.5.
    /// </summary>
    public override void SetComponentAlpha(float alpha, bool isFade)
    {
        light_sprite.color = new Color(1f, 1f, 1f, alpha);
        shadow_sprite.color = new Color(1f, 1f, 1f, alpha);

        foreach (var item in filmItem)
        {
            item.SetComponentAlpha(isFade ? Mathf.Max(alpha - 0.5f, 0f) : alpha);
        }

    }




    /// <summary>
    /// Returns a list position, not an id; an id missing from myItems maps to position 0.
    /// </summary>
    private int CurrentIndexToID(int id)
    {
        for (int a = 0; a < myItems.Count; a++)
        {
            if (myItems[a].itemId == id)
            {
                return a;
            }
        }
        return 0;
    }

    /// <summary>
    /// The callback reaches film items only when CheckFilms next dresses them.
    /// </summary>
    public override void SetOnTouchAction(Action<List<GuildShowRoomItem>, int> onTap)
    {
        IconOnTap = onTap;
    }

    public override void FadeComplete()
    {
        light_sprite.color = new Color(1f, 1f, 1f, 1f);
        shadow_sprite.color = new Color(1f, 1f, 1f, 1f);

        iTween.ValueTo(gameObject, iTween.Hash("time", 0.125f, "from", 0.5f, "to", 1f,
            "onupdate", (Action<object>)((newVal) =>
            {
                foreach (var item in filmItem)
                {
                    item.SetComponentAlpha((float)newVal);
                }
            })));
    }

    public override void SetFocus(bool isFocus)
    {
        this.isFocus = isFocus;
    }

    /// <summary>
    /// Movement stops while velocity is exactly 0, which holds the strip on a reached target until
    /// ResumeScrolling's tween makes it nonzero.
    /// </summary>
    void Update()
    {

        if (velocity != 0)
        {
            OnUpdate();
        }
    }


    void OnUpdate(bool isForce = false)
    {
        // Eases the speed toward +100 when positive and -100 otherwise, with a time constant near
        // three seconds: v = (v + 100*dt/3) / (1 + dt/3) settles at v = 100. Example: v = 500, dt
        // = 0.1 gives 503.33 / 1.033, about 487. GotoFilm turns autoScroll off so its fast speed
        // holds.
        if (autoScroll)
        {
            if (velocity > 0)
            {
                velocity = (velocity - NORMAL_SPEED * Time.deltaTime / 3) / (1 + Time.deltaTime / 3);
            }
            else
            {
                velocity = (velocity + NORMAL_SPEED * Time.deltaTime / 3) / (1 + Time.deltaTime / 3);
            }
        }

        float newX = filmContainer.localPosition.x + velocity * Time.deltaTime;
        newX = CheckPosition(newX);
        filmContainer.localPosition = new Vector3(newX, filmContainer.localPosition.y, filmContainer.localPosition.z);
        CheckFilms();

        // On arrival the acceleration tween is stopped and a bounce runs instead. The offset (1 -
        // t*t) * wasVelocity / 40 is 0 at t = -1 and t = 1 and peaks at t = 0, so the strip snaps
        // to targetX, overshoots in its direction of travel, e.g. 500 / 40 = 12.5 units, and ends
        // exactly on the page.
        if(targetIndex >= 0 && isApproachingTarget(newX)){
            Invoke("ResumeScrolling", 10);
            iTween.Stop(gameObject);

            float targetX = -targetIndex * lenghtPerPage;
            float wasVelocity = velocity;

            velocity = 0;
            iTween.ValueTo(gameObject, iTween.Hash("time", 0.25f, "from", -1f, "to", 1f,
                "onupdate", (Action<object>)((newVal) =>
                {
                    newX = targetX + (-(float)newVal * (float)newVal + 1) * wasVelocity / 40.0f;
                    // The bounce can cross the loop seam, e.g. target page 0 with positive speed,
                    // so it is wrapped by one full loop here; CheckPosition is called only for its
                    // index bookkeeping.
                    if (newX > 0)
                    {
                        newX = -totalPage * lenghtPerPage + newX;
                    }
                    if (newX < -totalPage * lenghtPerPage)
                    {
                        newX = newX + totalPage * lenghtPerPage;
                    }

                    filmContainer.localPosition = new Vector3(newX, filmContainer.localPosition.y, filmContainer.localPosition.z);
                    CheckPosition(newX);
                    CheckFilms();
                })));
            targetIndex = -1;
        }

        // The saved x is what SetUp reads back into filmContainer.
        if (prefab_data != null)
        {
            prefab_data.extra_param = newX;
        }
    }
    /// <summary>
    /// Page index is floor(-x / 627), e.g. x = -1000 gives page 1; any page change, either
    /// direction, advances currentFilm one slot. Past the last page x gains one loop length and the
    /// index becomes 0; above 0 it loses one and the index becomes the last page. With 4 pages, x =
    /// -2520 becomes -12 on page 0.
    /// </summary>
    float CheckPosition(float newX)
    {
        int newIndex = Mathf.FloorToInt(-newX / lenghtPerPage);
        if (newIndex != filmIndex)
        {
            currentFilm++;
            currentFilm %= filmItem.Length;
            filmIndex = newIndex;
        }

        if (filmIndex >= totalPage)
        {
            filmIndex = 0;
            return newX + lenghtPerPage * totalPage;
        }
        else if (filmIndex < 0)
        {
            filmIndex = totalPage - 1;
            return newX - lenghtPerPage * totalPage;
        }
        else
        {
            return newX;
        }
    }

    bool CheckContain(int item_id)
    {
        foreach (var item in myItems)
        {
            if (item.itemId == item_id)
            {
                return true;
            }
        }

        return false;
    }

    bool CheckCollection(int item_id)
    {
        foreach (var item in myItems)
        {
            if (item.itemId == item_id && item.isSelfClaimed)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The next page's content wraps with % totalPage but its position does not, e.g. with 4 pages
    /// and filmIndex 3 the slot at x 2508 shows page 0, matching the seam CheckPosition jumps
    /// across.
    /// </summary>
    void CheckFilms()
    {
        int realSpriteIndex = filmIndex % totalPage;

        filmItem[currentFilm].Setup(new Vector3(filmIndex * lenghtPerPage, 0, 0),
                                     characher1Collections[realSpriteIndex], characher1Name[realSpriteIndex],
                                     characher2Collections[realSpriteIndex], characher2Name[realSpriteIndex],
                                     backgroundCollections[realSpriteIndex], backgroundName[realSpriteIndex]);
        filmItem[currentFilm].SetShowCharacher1(CheckContain((int)item_ids[realSpriteIndex].x), CheckCollection((int)item_ids[realSpriteIndex].x));
        filmItem[currentFilm].SetShowCharacher2(CheckContain((int)item_ids[realSpriteIndex].y), CheckCollection((int)item_ids[realSpriteIndex].y));

        if (IconOnTap != null)
        {

            // Indices are captured now, so a tap reports the list position as of this dressing;
            // taps do nothing while the board lacks focus.
            int charIndex = CurrentIndexToID((int)item_ids[realSpriteIndex].x);
            int charIndex2 = CurrentIndexToID((int)item_ids[realSpriteIndex].y);

            filmItem[currentFilm].SetOnTouch(() =>
            {
                if (!isFocus)
                {
                    return;
                }

                IconOnTap(myItems, charIndex);
            }, () =>
            {
                if (!isFocus)
                {
                    return;
                }

                IconOnTap(myItems, charIndex2);
            });
        }

        int nextFilm = (currentFilm + 1) % filmItem.Length;
        realSpriteIndex = (filmIndex + 1) % totalPage;

        filmItem[nextFilm].Setup(new Vector3((filmIndex + 1) * lenghtPerPage, 0, 0),
                                 characher1Collections[realSpriteIndex], characher1Name[realSpriteIndex],
                                 characher2Collections[realSpriteIndex], characher2Name[realSpriteIndex],
                                 backgroundCollections[realSpriteIndex], backgroundName[realSpriteIndex]);
        filmItem[nextFilm].SetShowCharacher1(CheckContain((int)item_ids[realSpriteIndex].x), CheckCollection((int)item_ids[realSpriteIndex].x));
        filmItem[nextFilm].SetShowCharacher2(CheckContain((int)item_ids[realSpriteIndex].y), CheckCollection((int)item_ids[realSpriteIndex].y));

        if (IconOnTap != null)
        {
            int charIndex = CurrentIndexToID((int)item_ids[realSpriteIndex].x);
            int charIndex2 = CurrentIndexToID((int)item_ids[realSpriteIndex].y);
            filmItem[nextFilm].SetOnTouch(() =>
            {
                if (!isFocus)
                {
                    return;
                }

                IconOnTap(myItems, charIndex);
            }, () =>
            {
                if (!isFocus)
                {
                    return;
                }

                IconOnTap(myItems, charIndex2);
            });
        }

    }

    /// <summary>
    /// Cancels any pending resume and the easing, then picks a direction: negative when the forward
    /// count is smaller, positive otherwise, ties included. Speed changes linearly at 500 units per
    /// second squared, e.g. -100 to -500 takes 400 / 500 = 0.8 s. OnUpdate detects arrival.
    /// </summary>
    public void GotoFilm(int index)
    {
        targetIndex = index;
        CancelInvoke("ResumeScrolling");
        autoScroll = false;
        iTween.Stop(gameObject);

        float targetVelocity = 0;
        if (RightTurnCount() < LeftTurnCount())
        {
            targetVelocity = -FAST_SPEED;
        }
        else
        {
            targetVelocity = FAST_SPEED;
        }

        float time = Mathf.Abs(targetVelocity - velocity) / FAST_SPEED;

        float interal = targetVelocity - velocity;
        float wasVelocity = velocity;
        iTween.ValueTo(gameObject, iTween.Hash("time", time, "from", 0f, "to", 1f,
            "onupdate", (Action<object>)((newVal) =>
            {
                float val = (float)newVal;
                velocity = wasVelocity + interal * val;
            })));
    }

    /// <summary>
    /// Also checks the target's copy one loop further left: with 4 pages and target 0, x = -2500 is
    /// 8 units from -2508 and counts as arrived.
    /// </summary>
    bool isApproachingTarget(float newX)
    {
        if (Mathf.Abs(targetIndex * lenghtPerPage + newX) < APPROACH_RANGE)
        {
            return true;
        }
        if (Mathf.Abs(totalPage * lenghtPerPage + newX + targetIndex * lenghtPerPage) < APPROACH_RANGE)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Wrapped case gives totalPage - 1 - filmIndex + targetIndex, e.g. 5 pages from page 3 to page
    /// 1 gives 2; LeftTurnCount mirrors it backward.
    /// </summary>
    int RightTurnCount()
    {
        if (filmIndex > targetIndex)
        {
            return (totalPage - 1 - filmIndex + targetIndex);
        }
        else
        {
            return (targetIndex - filmIndex);
        }
    }

    int LeftTurnCount()
    {
        if (filmIndex < targetIndex)
        {
            return (filmIndex + totalPage - 1 - targetIndex);
        }
        else
        {
            return (filmIndex - targetIndex);
        }
    }


    /// <summary>
    /// Acts only when stopped. Over one second the speed follows t * -120 up to t = 0.2, then (t -
    /// 0.2) * -150, ending at -120, after which OnUpdate eases it toward -100.
    /// </summary>
    void ResumeScrolling()
    {
        if (velocity == 0)
        {
            iTween.Stop(gameObject);

            iTween.ValueTo(gameObject, iTween.Hash("time", 1f, "from", 0.0f, "to", 1f,
                "onupdate", (Action<object>)((newVal) =>
                {
                    float val = (float)newVal;
                    if (val < 0.2)
                    {
                        velocity = (val) * NORMAL_SPEED * 1.2f;
                    }
                    else
                    {
                        velocity = (val - 0.2f) * NORMAL_SPEED * 1.2f * 1.25f;
                    }
                })));
            autoScroll = true;
        }
    }

    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
    }


}
