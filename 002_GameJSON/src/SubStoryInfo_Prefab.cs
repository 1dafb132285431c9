/*
 * Lays out one sub-story section: a title, an arrow and a grid of card icons, one icon for each
 * monster story that passes the current story sort filter. SetUp must run first. It filters the
 * stories, places the section under its parent and returns the section's height, so the caller can
 * stack the next section below it. BuildInfoIcons later takes icons from the shared cached icon
 * pool and lays them out from IconsStartingY, building them only while the list is empty.
 * SetAlphaToAllComponents fades the title, arrow and icons together. ReleaseIcons and OnDestroy
 * return the icons to the pool at full opacity.
 */
using UnityEngine;
using static Game;
using System.Collections.Generic;
using System;
using static Game.StoryTimeLine;
using System.Linq;

public class SubStoryInfo_Prefab : MonoBehaviour
{
    public Transform cardsinfos_container;
    public TextContent title_TC;
    public tk2dSprite arrow_sprite;

    SubStoryInfo substorydata;
    List<GridViewDataCardIcon> icons;
    MonsterStoryInfo[] monsterInfo;
    List<MonsterStoryInfo> storyInfoList;

    /// <summary>
    /// Vertical offset where the first icon row starts, computed in SetUp and read by
    /// BuildInfoIcons.
    /// </summary>
    float IconsStartingY;

    System.Action<Card, string[]> storyAction;
    /// <summary>
    /// Icons placed side by side before the layout wraps to a new row.
    /// </summary>
    int ICONPERCOLUMN = 4;
    float ICONSIZE = 100f;
    float ICONMINIMIZE = 0.7f;

    /// <summary>
    /// Gap used above and below the icon grid and between icon rows.
    /// </summary>
    float BR = 20f;
    /// <summary>
    /// Total horizontal width that each icon row spans.
    /// </summary>
    float LIMIT_X = 350f;

    public float SetUp(SubStoryInfo substorydata, float offsetY, Transform parent, System.Action<Card, string[]> storyAction)
    {
        this.substorydata = substorydata;
        this.transform.parent = parent;
        this.transform.localPosition = new Vector3(0, offsetY, 0);
        this.transform.localScale = Vector3.one;
        this.storyAction = storyAction;
        float height = 0f;
        // 線上的誤差
        height += BR;

        monsterInfo = substorydata.monsterInfo;
        storyInfoList = new List<MonsterStoryInfo>();
        // A story is kept for STORY_ALL, for STORY_REFIND only when its first refine entry has
        // refineLevel above 0, and for STORY_NORMAL only when that level is 0.
        SortType sortType = (SortType)Game.runtimeData.currentSortingType.stories;
        foreach (MonsterStoryInfo info in monsterInfo)
        {
            MonsterStoryInfo _info = info;
            if (sortType == SortType.STORY_ALL
                || (_info.monsterRefineData.First().refineLevel > 0 && sortType == SortType.STORY_REFIND)
                || (_info.monsterRefineData.First().refineLevel == 0 && sortType == SortType.STORY_NORMAL))
            {
                storyInfoList.Add(info);
            }
        }
        storyInfoList = storyInfoList.GetFilteredGallery();
        // info圖與基線的誤差
        if (storyInfoList.Count() > 0)
            height += 10f;
        IconsStartingY = height;
        // Caps the icons per row so they fit in LIMIT_X; 350 / (100·0.7) = 5, so the value stays
        // 4.
        ICONPERCOLUMN = (int)Mathf.Min(ICONPERCOLUMN, LIMIT_X / (ICONSIZE * ICONMINIMIZE));
        title_TC.Text = substorydata.displayName;


        icons = new List<GridViewDataCardIcon>();
        if (storyInfoList.Count() > 0)
        {
            // The row count is the count divided by the icons per row, rounded up. For example, 9
            // stories give 3 rows, adding (70 + 20)·3 = 270, so the total height is 20 + 10 + 270
            // + 20 + 15 = 335.
            int rows;
            if (storyInfoList.Count() % ICONPERCOLUMN > 0)
            {
                rows = Mathf.CeilToInt((float)storyInfoList.Count() / (float)ICONPERCOLUMN);
            }
            else
            {
                rows = (storyInfoList.Count() / ICONPERCOLUMN);
            }

            height += (ICONSIZE * ICONMINIMIZE + BR) * rows;
        }

        height += BR;
        float SPACE_OF_WHITE_LINE = 15f; // For setting a better positioning between icons are arrows
        height += SPACE_OF_WHITE_LINE;
        return height;
    }
    public void SetAlphaToAllComponents(float alpha)
    {
        title_TC.textmesh.color = new Color(title_TC.textmesh.color.r,
                                          title_TC.textmesh.color.g,
                                          title_TC.textmesh.color.b, alpha);
        arrow_sprite.color = new Color(1, 1, 1, alpha);
        arrow_sprite.transform.localScale = new Vector3(alpha * 0.5f, alpha * 0.5f, 1);

        foreach (GridViewDataCardIcon icon in icons)
        {
            icon.SetAlphaToAllComponents(alpha);
        }

    }
    public void BuildInfoIcons(float alpha)
    {
        // 如果已有 Icon 則不生成
        if (icons != null && icons.Count > 0)
            return;
        // _dis is the gap between icons that spreads a full row across LIMIT_X: (350 − 70·4) / 3 ≈
        // 23.3. This puts the icons of a row at x ≈ −175, −81.7, 11.7 and 105.
        float height = IconsStartingY;
        int counter = 0;
        float _dis = (LIMIT_X - (ICONSIZE * ICONMINIMIZE) * ICONPERCOLUMN) / (ICONPERCOLUMN - 1);



        foreach (var info in storyInfoList)
        {
            MonsterStoryInfo _info = info;
            var cardIcon = ResourcesManager.CachedCardIconManager.GetIcon();
            var _card = new Card(info.monsterId, 1, 1, 0, info.monsterRefineData.First().refineLevel, 0, 0, false, 0);
            DataCardIcon data;
            // A refined story shows as a gallery icon only when its first refine entry has
            // showMonsterIcon set. An unrefined story shows as one only when the user has seen
            // that monster appear. Only gallery icons are marked story-available and respond to
            // taps.
            if (info.monsterRefineData.First().refineLevel > 0)
            {
                if (info.monsterRefineData.First().showMonsterIcon)
                {
                    data = new DataCardIcon(_card, DataCardIcon.Type.GALLERY);
                    _card.isStoryAvailable = true;
                }
                else
                {
                    data = new DataCardIcon(_card, DataCardIcon.Type.UNSEEN);
                    _card.isStoryAvailable = false;
                }
            }
            else if (Game.runtimeData.user.appearedMonsterIds.Contains(_card.monsterId))
            {
                data = new DataCardIcon(_card, DataCardIcon.Type.GALLERY);
                _card.isStoryAvailable = true;
            }
            else
            {
                data = new DataCardIcon(_card, DataCardIcon.Type.UNSEEN);
                _card.isStoryAvailable = false;
            }

            // Wrapping is checked before the icon is placed, so the fifth icon starts a new row
            // one icon height plus BR lower.
            if (counter >= ICONPERCOLUMN)
            {

                counter = 0;
                height += ICONSIZE * ICONMINIMIZE + BR;

            }
            cardIcon.Init(data);
            cardIcon.SetStoryBotText(_card.monsterIdName);
            cardIcon.transform.parent = cardsinfos_container;
            cardIcon.transform.localScale = new Vector3(ICONMINIMIZE, ICONMINIMIZE, 1);
            cardIcon.transform.localPosition = new Vector3(-LIMIT_X / 2 + (_dis + ICONSIZE * ICONMINIMIZE) * counter, -height, -10);

            if (_card.isStoryAvailable)
            {
                // The closure captures this iteration's _card and _info and passes the scripts in
                // the order enter, start, boss, end, clear.
                cardIcon.onTap = () =>
                {
                    storyAction.Invoke(_card, new string[] { _info.monsterRefineData.First().enterScript, _info.monsterRefineData.First().startScript, _info.monsterRefineData.First().bossScript, _info.monsterRefineData.First().endScript, _info.monsterRefineData.First().clearScript });
                };
            }
            // The icon is opaque when the monster has been collected or the story is refined, and
            // transparent otherwise.
            if (Game.runtimeData.user.collectedMonsterIds.Contains(info.monsterId) || info.monsterRefineData.First().refineLevel > 0)
            {
                cardIcon.Transparent(false);
            }
            else
            {
                cardIcon.Transparent(true);
            }
            cardIcon.SetAlphaToAllComponents(alpha);
            icons.Add(cardIcon);
            counter++;
        }


    }
    public void ReleaseIcons()
    {
        if (icons != null)
        {
            foreach (var icon in icons)
            {
                if (icon != null)
                {
                    // Alpha is reset to 1 before an icon goes back to the shared pool, so a later
                    // user of the pool does not get a faded icon.
                    icon.SetAlphaToAllComponents(1);
                    ResourcesManager.CachedCardIconManager.ReleaseIcon(icon);
                }
            }
        }
        // Clearing the list lets a later BuildInfoIcons call build the icons again.
        icons.Clear();
    }

    /// <summary>
    /// Icons still held when the section is destroyed are returned to the pool, so they are not
    /// lost with it.
    /// </summary>
    void OnDestroy()
    {
        if (icons != null)
        {
            foreach (var icon in icons)
            {
                if (icon != null)
                {
                    icon.SetAlphaToAllComponents(1);
                    ResourcesManager.CachedCardIconManager.ReleaseIcon(icon);
                }
            }
        }
    }


}
