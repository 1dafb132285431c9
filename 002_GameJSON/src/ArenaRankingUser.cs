/*
 * Holds one arena ranking entry: identity, rank, score, best battle results and team cards, with
 * strings and card list starting empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArenaRankingUser
{
  public int uid;
  public string name = string.Empty;
  public string team = string.Empty;
  public int rank;
  public int score;
  public int maxBattlePoints;
  public long maxAttack;
  public int maxCombo;
  public int rounds;
  public int gamePlayTime;
  public int displayIcon;
  public List<Card> teamCards = new List<Card>();
}
