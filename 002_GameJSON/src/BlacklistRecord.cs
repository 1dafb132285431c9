/*
 * Builds a blocked-user entry from a server ranking record by parsing its pipe-separated user
 * string into a Helper and converting its creation time.
 */
using GameJSON;
using System;

public class BlacklistRecord {
  /// <summary>ブロックされたユーザー</summary>
  public Helper user;
  public DateTime created = Common.Now;
  public BlacklistRecord(GameJSON.RankingRecord record) {
    this.user = new Helper(ObjectParser.ParseHelper(record.userString, '|'));
    this.created = Common.getDateTime(record.created);
  }
}
