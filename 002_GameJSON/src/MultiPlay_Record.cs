/*
 * Groups the player results of one multiplayer game with its date, stage name and icon. The
 * constructor never sets isRanking, so it stays false unless assigned.
 */
using System.Collections.Generic;

public class MultiPlay_Record {
  public List<MultiPlay_PlayerResult> playerResults;

  public string date;
  public string stage_name;
  public bool isRanking;
  public int iconId;

  public MultiPlay_Record(List<MultiPlay_PlayerResult> playerResults, string date, string stage_name, int iconId) {
    this.playerResults = playerResults;
    this.date = date;
    this.stage_name = stage_name;
    this.iconId = iconId;
  }
}
