/*
 * Fills a team stats panel with localized labels, then HP, recovery and five element attack
 * values, then a cost readout. Each stat is the team's own total plus the helper card's value, and
 * the helper's value may be raised by the selected helper's rune outside arena play. In coop mode
 * with a room, a slot-to-player table decides how much cost the local player owns, and that amount
 * is checked against the team size split across players. GetCurrentRoom and GetSelf read the
 * multiplayer lobby, and GetSelf caches the local player in self.
 */
using UnityEngine;
using System;

public class TeamViewDataPanel: iMonoBehaviour
{
  /// <summary>
  /// label_* fields hold captions and data_* fields hold the matching values; Setup writes all of
  /// them on each call.
  /// </summary>
  public TextContent label_Cost_TC;
  public TextContent label_HP_TC;
  public TextContent label_Recovery_TC;
  public TextContent label_Water_TC;
  public TextContent label_Fire_TC;
  public TextContent label_Earth_TC;
  public TextContent label_Light_TC;
  public TextContent label_Dark_TC;
  public TextContent data_Cost_TC;
  public TextContent data_HP_TC;
  public TextContent data_Recovery_TC;
  public TextContent data_Water_TC;
  public TextContent data_Fire_TC;
  public TextContent data_Earth_TC;
  public TextContent data_Light_TC;
  public TextContent data_Dark_TC;
  public CustomSingleButton buttom_TeamSkill;

  /// <summary>
  /// The local user's player record in the current room. GetSelf looks it up and keeps it once
  /// found.
  /// </summary>
  private MPRoomPlayer self;

  /// <summary>
  /// Writes every label and value on each call, so it can be rerun when the team or helper changes.
  /// team and user may be null, and a null team shows only the helper's numbers. isNoLimitTeam
  /// keeps the cost from turning red, and isCoopMode switches the cost to the per-player reading.
  /// </summary>
  public void Setup
(
      User user,
      Team team,
      Card helperCard = null,
      string extraButton = "",
      Action onClick = null,
      bool isNoLimitTeam = false,
      bool isCoopMode = false
    )
  {
    // The five element labels all take the same locale key; only their value fields differ per
    // element.
    label_Cost_TC.Text = Locale.t("LABEL_11");
    label_HP_TC.Text = Locale.t("LABEL_14");
    label_Recovery_TC.Text = Locale.t("LABEL_12");
    label_Water_TC.Text = Locale.t("LABEL_13");
    label_Fire_TC.Text = Locale.t("LABEL_13");
    label_Earth_TC.Text = Locale.t("LABEL_13");
    label_Light_TC.Text = Locale.t("LABEL_13");
    label_Dark_TC.Text = Locale.t("LABEL_13");
    if (team != null)
    {
      // The helper part is 0 with no helperCard. It is the plain card HP when no helper is
      // selected in runtime data, in either arena mode, or when the selected helper has no rune.
      // Otherwise HP is scaled by the rune's percent and truncated: HP 1000 with
      // extraHpUpOnEquippedMonster 10 gives (int)(1000 * 1.1f) = 1100, so team HP 8000 shows 9100.
      // The rune comes from Game.runtimeData.currentSelectedHelper, not from helperCard itself.
      _SetData(data_HP_TC, team.totalHP + (
                                   helperCard != null ?
                                     (Game.runtimeData.currentSelectedHelper != null ? (
                                      !ArenaManager.GetInstance().isArenaDanGamePlay &&
                                        !ArenaManager.GetInstance().isArenaGamePlay &&
                                          Game.runtimeData.currentSelectedHelper.helperRune != null ? (int)(helperCard.HP * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraHpUpOnEquippedMonster / 100.0f))) : helperCard.HP) : helperCard.HP)
                                   : 0)

      );
      // Same rule as HP, using recover and extraRecoverUpOnEquippedMonster. Fractions are dropped,
      // so recover 333 with 10 gives 366.
      _SetData(data_Recovery_TC, team.recover + (helperCard != null ?
                                     (Game.runtimeData.currentSelectedHelper != null ?
                                      (!ArenaManager.GetInstance().isArenaDanGamePlay &&
                                        !ArenaManager.GetInstance().isArenaGamePlay &&
                                          Game.runtimeData.currentSelectedHelper.helperRune != null ?
                                            (int)(helperCard.recover * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraRecoverUpOnEquippedMonster / 100.0f))) :
                                              helperCard.recover)
                                      : helperCard.recover) : 0)
      );
      // The helper's attack counts only toward the field matching its element, so at most one of
      // the five attack fields gets a helper part. The rune uses extraAttackUpOnEquippedMonster.
      _SetData(data_Water_TC, team.attackWater + (
                                                     helperCard != null &&
                                                     helperCard.element == Element.ID.WATER ?
                                                     (Game.runtimeData.currentSelectedHelper != null ?
                                                      (!ArenaManager.GetInstance().isArenaDanGamePlay &&
                                                        !ArenaManager.GetInstance().isArenaGamePlay &&
                                                          Game.runtimeData.currentSelectedHelper.helperRune != null ?
                                                            (int)(helperCard.attack * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraAttackUpOnEquippedMonster / 100.0f))) :
                                                              helperCard.attack)
                                                     : helperCard.attack) : 0)
      );
      _SetData(data_Fire_TC, team.attackFire + (
                                                   helperCard != null &&
                                                   helperCard.element == Element.ID.FIRE ?
                                                   (Game.runtimeData.currentSelectedHelper != null ?
                                                    (!ArenaManager.GetInstance().isArenaDanGamePlay &&
                                                      !ArenaManager.GetInstance().isArenaGamePlay &&
                                                        Game.runtimeData.currentSelectedHelper.helperRune != null ?
                                                          (int)(helperCard.attack * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraAttackUpOnEquippedMonster / 100.0f))) :
                                                            helperCard.attack)
                                                   : helperCard.attack) : 0)
      );
      // GRASS attack and a helper with the GRASS element feed the Earth field.
      _SetData(data_Earth_TC, team.attackGrass + (
                                                     helperCard != null &&
                                                     helperCard.element == Element.ID.GRASS ?
                                                     (Game.runtimeData.currentSelectedHelper != null ?
                                                      (!ArenaManager.GetInstance().isArenaDanGamePlay &&
                                                        !ArenaManager.GetInstance().isArenaGamePlay &&
                                                          Game.runtimeData.currentSelectedHelper.helperRune != null ?
                                                            (int)(helperCard.attack * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraAttackUpOnEquippedMonster / 100.0f))) :
                                                              helperCard.attack)
                                                     : helperCard.attack) : 0)
      );
      _SetData(data_Light_TC, team.attackLight + (
                                                     helperCard != null &&
                                                     helperCard.element == Element.ID.LIGHT ?
                                                     (Game.runtimeData.currentSelectedHelper != null ?
                                                      (!ArenaManager.GetInstance().isArenaDanGamePlay &&
                                                        !ArenaManager.GetInstance().isArenaGamePlay &&
                                                          Game.runtimeData.currentSelectedHelper.helperRune != null ?
                                                            (int)(helperCard.attack * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraAttackUpOnEquippedMonster / 100.0f))) :
                                                              helperCard.attack)
                                                     : helperCard.attack) : 0)
      );
      _SetData(data_Dark_TC, team.attackDark + (
                                                   helperCard != null &&
                                                   helperCard.element == Element.ID.DARK ?
                                                   (Game.runtimeData.currentSelectedHelper != null ?
                                                    (!ArenaManager.GetInstance().isArenaDanGamePlay &&
                                                      !ArenaManager.GetInstance().isArenaGamePlay &&
                                                        Game.runtimeData.currentSelectedHelper.helperRune != null ?
                                                          (int)(helperCard.attack * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraAttackUpOnEquippedMonster / 100.0f))) :
                                                            helperCard.attack)
                                                   : helperCard.attack) : 0)
      );
    }
    else
    {
      // With no team, each field shows only the helper's part, computed as above. With no helper
      // as well, every field shows 0 in red through _SetData.
      _SetData(data_HP_TC, (helperCard != null ?
                                     (Game.runtimeData.currentSelectedHelper != null ? (
                                      !ArenaManager.GetInstance().isArenaDanGamePlay &&
                                        !ArenaManager.GetInstance().isArenaGamePlay &&
                                          Game.runtimeData.currentSelectedHelper.helperRune != null ? (int)(helperCard.HP * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraHpUpOnEquippedMonster / 100.0f))) : helperCard.HP) : helperCard.HP)
                                   : 0)
      );
      _SetData(data_Recovery_TC, (helperCard != null ?
                                      (Game.runtimeData.currentSelectedHelper != null ?
                                      (!ArenaManager.GetInstance().isArenaDanGamePlay &&
                                        !ArenaManager.GetInstance().isArenaGamePlay &&
                                          Game.runtimeData.currentSelectedHelper.helperRune != null ?
                                            (int)(helperCard.recover * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraRecoverUpOnEquippedMonster / 100.0f))) :
                                              helperCard.recover)
                                      : helperCard.recover) : 0)
      );
      _SetData(data_Water_TC, (
                                                     helperCard != null &&
                                                     helperCard.element == Element.ID.WATER ?
                                                     (Game.runtimeData.currentSelectedHelper != null ?
                                                      (!ArenaManager.GetInstance().isArenaDanGamePlay &&
                                                        !ArenaManager.GetInstance().isArenaGamePlay &&
                                                          Game.runtimeData.currentSelectedHelper.helperRune != null ?
                                                            (int)(helperCard.attack * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraAttackUpOnEquippedMonster / 100.0f))) :
                                                              helperCard.attack)
                                                     : helperCard.attack) : 0)
      );
      _SetData(data_Fire_TC, (
                                                   helperCard != null &&
                                                   helperCard.element == Element.ID.FIRE ?
                                                   (Game.runtimeData.currentSelectedHelper != null ?
                                                    (!ArenaManager.GetInstance().isArenaDanGamePlay &&
                                                      !ArenaManager.GetInstance().isArenaGamePlay &&
                                                        Game.runtimeData.currentSelectedHelper.helperRune != null ?
                                                          (int)(helperCard.attack * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraAttackUpOnEquippedMonster / 100.0f))) :
                                                            helperCard.attack)
                                                   : helperCard.attack) : 0)
      );
      _SetData(data_Earth_TC, (
                                                     helperCard != null &&
                                                     helperCard.element == Element.ID.GRASS ?
                                                     (Game.runtimeData.currentSelectedHelper != null ?
                                                      (!ArenaManager.GetInstance().isArenaDanGamePlay &&
                                                        !ArenaManager.GetInstance().isArenaGamePlay &&
                                                          Game.runtimeData.currentSelectedHelper.helperRune != null ?
                                                            (int)(helperCard.attack * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraAttackUpOnEquippedMonster / 100.0f))) :
                                                              helperCard.attack)
                                                     : helperCard.attack) : 0)
      );
      _SetData(data_Light_TC, (
                                                     helperCard != null &&
                                                     helperCard.element == Element.ID.LIGHT ?
                                                     (Game.runtimeData.currentSelectedHelper != null ?
                                                      (!ArenaManager.GetInstance().isArenaDanGamePlay &&
                                                        !ArenaManager.GetInstance().isArenaGamePlay &&
                                                          Game.runtimeData.currentSelectedHelper.helperRune != null ?
                                                            (int)(helperCard.attack * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraAttackUpOnEquippedMonster / 100.0f))) :
                                                              helperCard.attack)
                                                     : helperCard.attack) : 0)
      );
      _SetData(data_Dark_TC, (
                                                   helperCard != null &&
                                                   helperCard.element == Element.ID.DARK ?
                                                   (Game.runtimeData.currentSelectedHelper != null ?
                                                    (!ArenaManager.GetInstance().isArenaDanGamePlay &&
                                                      !ArenaManager.GetInstance().isArenaGamePlay &&
                                                        Game.runtimeData.currentSelectedHelper.helperRune != null ?
                                                          (int)(helperCard.attack * (1 + (Game.runtimeData.currentSelectedHelper.helperRune.extraAttackUpOnEquippedMonster / 100.0f))) :
                                                            helperCard.attack)
                                                   : helperCard.attack) : 0)
      );
    }
    // cost starts from the team total. The helper's size is added only in the coop branch below,
    // so outside coop the helper does not count toward cost.
    int cost = team != null ? team.totalCost : 0;
    // The size owned by the local player; it stays 0 unless the coop branch runs.
    int coCost = 0;



    if (isCoopMode && GetCurrentRoom() != null)
    {
      if (helperCard != null)
      {
        cost += helperCard.size;
      }

      // Each array maps slots 0 to 5 to the player that owns them. With two players, slots 0-2 go
      // to player 1 and slots 3-5 to player 2. With three players, each player owns a pair, so
      // slots 2 and 3 go to player 2. Slot 5 is the helper.
      int[] indexs_2p = new[] { 1, 1, 1, 2, 2, 2 };
      int[] indexs_3p = new[] { 1, 1, 2, 2, 3, 3 };
      int[] indexes = indexs_2p;
      // Any room size other than 3, including 2, uses the two-player mapping.
      switch (GetCurrentRoom().maxPlayers)
      {
        case (2):
        default:
          indexes = indexs_2p;
          break;
        case (3):
          indexes = indexs_3p;
          break;
      }

      // A null team adds nothing here; otherwise team.cards must answer to indices 0 up to Count-1.
      // A Count above 6 would overrun indexes.
      for (int i = 0; team != null && i < team.cards.Count; i++)
      {
        if (team.cards[i] != null)
        {
          // Only cards in slots owned by the local player add to coCost. For example, player 2 in
          // a two-player room counts slots 3 and 4 here and the helper below.
          if (GetSelf().coopPlayerIndex == indexes[i])
          {
            coCost += team.cards[i].size;
          }
        }
      }

      if (helperCard != null)
      {
        // The helper sits in slot 5, so it counts for the player owning indexes[5]: player 2 with
        // two players, player 3 with three.
        if (GetSelf().coopPlayerIndex == indexes[5])
        {
          coCost += helperCard.size;
        }
      }
    }

    if (user != null)
    {
      int max = user.teamSize;
      if (isCoopMode && GetCurrentRoom() != null)
      {
        // In coop, the limit is the team size split with integer division. For example, teamSize
        // 50 in a 3-player room gives 16, which is shown as "40 (16)"; the first number is the
        // whole team's cost.
        max = user.teamSize/MPLobbyLogic.GetInstance().GetCurrentRoom().maxPlayers;
        data_Cost_TC.Text = cost + " (" + max + ")";
      }
      else
      {
        data_Cost_TC.Text = (cost) + "/" + (max);
      }

      // Cleared first so that an earlier red state does not persist once the cost is back within
      // the limit.
      data_Cost_TC.removeSharedMaterial();
      // Coop compares the local player's coCost with the split limit, while other modes compare
      // the whole cost; isNoLimitTeam never lets it turn red. If isCoopMode is set but there is no
      // room, coCost stays 0, so the cost is never red.
      if ((isCoopMode && !isNoLimitTeam && coCost > max) || ((!isCoopMode) && (!isNoLimitTeam) && cost > max))
      {
        data_Cost_TC.SetSharedMaterial(PresetAnimation.redBeatText_M);
      }
    }
    else
    {
      // Without a user there is no limit, so only the number is shown and no red material is
      // applied.
      data_Cost_TC.Text = (cost).ToString();
      data_Cost_TC.removeSharedMaterial();
    }
  }

  /// <summary>
  /// Clears the material before choosing one, so reusing a field for a positive value removes an
  /// old red state. Zero and negative values are shown red, and the number is formatted by
  /// Common.number.
  /// </summary>
  private void _SetData(TextContent textContent, int data)
  {
    textContent.removeSharedMaterial();
    if (data <= 0)
    {
      textContent.SetSharedMaterial(PresetAnimation.redBeatText_M);
    }
    textContent.Text = Common.number(data);
  }

  public void TeamSkillButtomSetup(Action<Vector2> onClick, bool isBlocked)
  {
  }

  /// <summary>
  /// Returns null both when the lobby singleton does not exist and when it has no room, so callers
  /// can test a single value.
  /// </summary>
  public MPWaitingRoom GetCurrentRoom()
  {
    if (MPLobbyLogic.GetInstance() != null)
      return MPLobbyLogic.GetInstance().GetCurrentRoom();
    return null;
  }

  /// <summary>
  /// The lookup runs only while self is null and a room exists, so it retries on later calls until
  /// the player is found. After that, the cached player is returned even if the room changes.
  /// </summary>
  public MPRoomPlayer GetSelf()
  {
    if (self == null)
    {
      if (MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
        self = MPLobbyLogic.GetInstance().GetCurrentRoom().GetPlayerByUid(Game.runtimeData.user.uid);
    }
    return self;
  }
}
