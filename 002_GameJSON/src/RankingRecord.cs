/*
 * Converts a server ranking entry into display data: the parsed user, the ranked team with
 * per-slot runes, the helper card and rune, play statistics and, for multiplayer entries, the
 * per-player id and name lists. Extras and SinglePlayerPVEScore wrap the nested JSON objects, and
 * an absent PVE score becomes all zeros.
 */
using System;
using GameJSON;

public class RankingRecord {
  public int rank;
  public Helper user;
  public Team rankedTeam;
  public Card helperCard;
  public Rune helperRune;
  public Extras extras;
  public string[] multiplayPlayers;
  public int completeCount;
  public int grade;
  public int score;
  public SinglePlayerPVEScore singlePlayerPVEScore;
  public DateTime created = Common.Now;

  public RankingRecord() { }

  /// <summary>
  /// With useSelfHelper, the current player's own helper stands in for the parsed userString.
  /// created is first set to now and later replaced by the record's parsed time.
  /// </summary>
  public RankingRecord(GameJSON.RankingRecord record, bool useSelfHelper = false) {
    this.created = Common.Now;
    this.rank = record.rank;
    if (useSelfHelper) {
      this.user = Game.runtimeData.user.ToHelper();
    } else {
      this.user = new Helper(ObjectParser.ParseHelper(record.userString, '|'));
    }
    this.rankedTeam = new Team(ObjectParser.ParseTeam(record.team));
    this.helperCard = new Card(ObjectParser.ParseCard(record.helperCard));
    // helperRune stays null unless the record names a positive helper dragon id.
    if (record.helperDragonId > 0) {
      this.helperRune = new Rune(record.helperDragonId);
    }
    this.extras = new Extras(record.extras);
    this.created = Common.getDateTime(record.created);
    // Team slot i takes its rune from dragonList[i], so a non-empty list is read once for every
    // team slot. Ids of 0 or less keep whatever rune the parsed team already had.
    if (record.dragonList.Length > 0) {
      for (int i = 0; i < this.rankedTeam.count; i++) {
        int runeId = record.dragonList[i];
        if (runeId > 0) {
          this.rankedTeam.runes[i] = new Rune(runeId);
        }
      }
    }
    // マルチプレイユーザーが設定されている場合は、マルチプレイユーザー情報を読み込む
    if (record.multiplayUsers != null) {
      // These arrays replace the playersID and playersName copied from record.extras, which is why
      // extras must be built before this block. For example, the entry 12|340|name puts "12" into
      // playersID and "name" into playersName.
      this.multiplayPlayers = record.multiplayUsers;
      int size = this.multiplayPlayers.Length;
      var playersID = new string[size];
      var playersName = new string[size];
      for (int i = 0; i < size; i++) {
        // Each entry is "uid|score|name"; playersID receives the uid.
        string[] userString = this.multiplayPlayers[i].Split('|');
        int uid = MParser.ArrayItemParseToInt(ref userString, 0);
        int score = MParser.ArrayItemParseToInt(ref userString, 1);
        string username = MParser.ArrayItemParseToString(ref userString, 2);
        playersID[i] = uid.ToString();
        playersName[i] = username;
      }
      extras.playersID = playersID;
      extras.playersName = playersName;
    }
    completeCount = record.completeCount;
    score = record.score;
    grade = record.grade;
    // A null nested score object yields an instance with singleFloor, total and played all 0.
    singlePlayerPVEScore = new SinglePlayerPVEScore(record.singlePlayerPVEScore);
  }

  public class Extras {
    public int endWave;
    public int played;
    public int retry;
    public int restore;
    public int gamePlayTime;
    public int realTime;
    public int rounds;
    public long maxAttack;
    public int maxCombo;
    public int[] floorStars;
    public int floorStarsCount;
    public string[] playersID;
    public string[] playersName;

    public Extras() { }

    /// <summary>
    /// Copies every statistic as sent. floorStarsCount sums only positive entries, so {3, -1, 2}
    /// counts 5, and a null array leaves it at 0.
    /// </summary>
    public Extras(GameJSON.RankingRecord.Extras extras) {
      this.endWave = extras.endWave;
      this.played = extras.played;
      this.retry = extras.retry;
      this.restore = extras.restore;
      this.gamePlayTime = extras.gamePlayTime;
      this.realTime = extras.realTime;
      this.rounds = extras.rounds;
      this.maxAttack = extras.maxAttack;
      this.maxCombo = extras.maxCombo;
      this.floorStars = extras.floorStars;
      if (this.floorStars != null) {
        foreach (int star in this.floorStars) {
          if (star > 0) {
            this.floorStarsCount += star;
          }
        }
      }
      this.playersID = extras.playersID;
      this.playersName = extras.playersName;
    }
  }

  public class SinglePlayerPVEScore {
    public int singleFloor;
    public int total;
    public int played;

    public SinglePlayerPVEScore(GameJSON.RankingRecord.SinglePlayerPVEScore jsonRanking) {
      if (jsonRanking == null) {
        return;
      }
      singleFloor = jsonRanking.singleFloor;
      total = jsonRanking.total;
      played = jsonRanking.played;
    }
  }
}
