/*
 * Holds a player's arena progress and derives experience figures from the database's per-level
 * arena settings.
 */
using UnityEngine;

public class ArenaUser
{
  public int level;
  public int rankingGp;
  public int helperCardId;
  public string helperCraftId = string.Empty;
  public int exp;
  public int dailyBattleRemain;
  public int rewardPoint;
  public int rank;
  public int rankScore;
  public int rankScoreToNextRank;
  public int winRatio;
  public int masterCount;
  public int[] talent;
  public int battlePointDefault;
  public int battlePointBuff;
  public int playerRank;
  public int playerDetailedRank;
  public int previousRank;
  public int previousDetailedRank;
  public GameJSON.ArenaStreak streak;
  public GameJSON.ArenaSubLevel subLevel;
  public int danLevel;
  public int danSubLevel;
  public int refreshRemain;

  /// <summary>
  /// Indexes the settings by level + 1, e.g. level 3 reads entry 4, so an entry for the next level
  /// must exist.
  /// </summary>
  public int nextLevelExp => Game.database.userArenaLevelSettings[this.level + 1].exp;

  public int currentLevelExp => this.exp;

  /// <summary>
  /// Level 0 or below gives 0 without reading the settings; otherwise the current level's entry is
  /// read.
  /// </summary>
  public int currentLevelMaxExp => this.level <= 0 ? 0 : Game.database.userArenaLevelSettings[this.level].exp;

  /// <summary>
  /// One entry of the per-level arena settings; its exp is what the properties above read.
  /// </summary>
  public class LevelSetting
  {
    public int exp;
  }
}
