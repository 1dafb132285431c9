/*
 * Fills a ranking list footer with a title that toggles between two labels, the stage and floor
 * names with the floor's monster card icon, and the player's position out of all records. Setup
 * picks a branch by ranking type, counts the records to find the player's rank, and wires the jump
 * button to the caller's callback. The floor icon is created on first use and then reused.
 */
using UnityEngine;
using static Game.Enum;
using System;
using System.Collections.Generic;

public class Social_RankingList_FooterPanel : FooterInfoPanel
{
    public TextContent stageName_TC;
    public TextContent floorName_TC;
    public TextContent myRank_TC;
    public TextContent currentRank_TC;
    public TextContent totalRecord_TC;
    public Transform floorIconContainer_T;
    private GridViewDataCardIcon _floorIcon;
    public Button goToMyRank_Btn;

    /// <summary>
    /// Write-only setter. A null card leaves the current icon unchanged. Long tap is turned off
    /// both in the init action and on the inner card icon after Init.
    /// </summary>
    private Card floorCard {
        set {
            if (value != null) {
                DataCardIcon data = new DataCardIcon (value);
                data.SetInitAction ((dataIcon, prefab) => {
                    prefab.addOn.myFav.gameObject.SetActive (false);
                    prefab.addOn.textBackground_Sprite.gameObject.SetActive (false);
                    prefab.enableLongTap = false;
                });
                floorIcon.Init (data);
                floorIcon._cardIcon.enableLongTap = false;
            }
        }
    }

    /// <summary>
    /// Loads the prefab into floorIconContainer_T once and caches it, so later calls return the
    /// same instance.
    /// </summary>
    private GridViewDataCardIcon floorIcon {
        get {
            if (_floorIcon == null) {
                _floorIcon = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon> (
                    ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab, floorIconContainer_T
                );
                _floorIcon.Setup ();
                _floorIcon.enableLongTap = false;
            }
            return _floorIcon;
        }
    }

    public void Setup (
        FloorRankingType rankingType,
        RankingFloor rankingFloor,
        List<RankingRecord> rankingRecords,
        Action onGoToMyRank
    ) {
        PresetAnimation.TextToggle.Start (
            title_TC,
            Common.ColorText (Locale.t ("LABEL_582"), new Color (180, 180, 180, 255)),
            Common.ColorText (Locale.t ("LABEL_583"), new Color (180, 180, 180, 255))
        );
        // Any other ranking type leaves the stage name, floor name and icon untouched.
        switch (rankingType) {
            case FloorRankingType.NORMAL:
                SetupForNormalRanking (rankingFloor);
                break;

            case FloorRankingType.SINGLE_PLAYER_PVE:
                SetupForSinglePlayPVERanking (rankingFloor);
                break;
            default:
                break;
        }

        // The rank is the one-based list position of the current user's uid. For example, records
        // A, me, B show 2 and /3. It stays 0 if the user is absent, the last match wins on
        // duplicates, and an empty list shows 0 and /0.
        int myRank = 0;
        int totalCount = 0;
        rankingRecords.ForEach (rankingRecord => {
            ++totalCount;
            if (rankingRecord.user.uid == Game.runtimeData.user.uid) {
                myRank = totalCount;
            }
        });

        // These fields are optional and skipped when unassigned.
        if (myRank_TC != null) {
            myRank_TC.Text = Locale.t ("LABEL_468");
        }
        if (currentRank_TC != null) {
            currentRank_TC.Text = myRank.ToString ();
        }
        if (totalRecord_TC != null) {
            totalRecord_TC.Text = "/" + totalCount.ToString ();
        }
        if (goToMyRank_Btn != null) {
            goToMyRank_Btn.onTap = onGoToMyRank;
        }
    }

    private void SetupForNormalRanking (RankingFloor rankingFloor) {
        // A null stage gives an empty stage name.
        stageName_TC.Text = rankingFloor.stage != null ? rankingFloor.stage.name : string.Empty;
        floorName_TC.Text = rankingFloor.name;
        floorCard = new Card (rankingFloor.monsterId);
    }

    private void SetupForSinglePlayPVERanking (RankingFloor rankingFloor) {
        // Uses a localized label in place of rankingFloor.stage.
        stageName_TC.Text = Locale.t ("MENU_206");
        floorName_TC.Text = rankingFloor.name;
        floorCard = new Card (rankingFloor.monsterId);
    }
}
