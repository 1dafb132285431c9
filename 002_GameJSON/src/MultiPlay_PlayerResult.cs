/// <summary>
/// Holds one player's multiplayer outcome. The constructor truncates play time to whole units, so
/// 12.9 becomes 12. It maps playerRank to a battle state: -2 means the user quit, -1 overtime, 0
/// still in battle, and any other value complete. rank is a separate argument, and the
/// constructor's assignments to rank and roomName replace their field initializers.
/// </summary>
public class MultiPlay_PlayerResult {
  public Helper player;
  public int score;
  public int gamePlayTime;
  public long maxAttack;
  public bool isPlaying;
  public Team team;
  public Card helperCard;
  public float avgCombo;
  public int playerCount;
  public PLAYER_BATTLE_STATE battleState;
  public int gameId;
  public int extraScore;

  public MultiPlay_PlayerResult(Helper player, int score, float gamePlayTime, long maxAttack, int rank, bool isPlaying, Team team, Card helperCard, int playerRank, int gameId, string roomName, int playerCount = 0, float avgCombo = 0f, int extraScore = 0) {
    this.player = player;
    this.score = score;
    this.gamePlayTime = (int)gamePlayTime;
    this.maxAttack = maxAttack;
    this.rank = rank;
    this.isPlaying = isPlaying;
    this.team = team;
    this.helperCard = helperCard;
    this.playerCount = playerCount;
    this.avgCombo = avgCombo;
    this.roomName = roomName;
    this.gameId = gameId;
    this.extraScore = extraScore;
    UnityEngine.Debug.Log(helperCard != null);

    switch (playerRank) {
      case -2: battleState = PLAYER_BATTLE_STATE.STATE_USER_QUIT; break;
      case -1: battleState = PLAYER_BATTLE_STATE.STATE_OVERTIME; break;
      case 0: battleState = PLAYER_BATTLE_STATE.STATE_IN_BATTLE; break;
      default: battleState = PLAYER_BATTLE_STATE.STATE_COMPLETE; break;
    }
  }

  public int rank = 1;
  public string roomName = string.Empty;
}
