/*
 * Fills a dan-floor facility row from an ArenaFloorBasic: the stage name, the wave count, and
 * either a challenged label or the time left while the floor is open. Outside its time window the
 * row shows a lock sprite and a red label instead. The static TotalSeconds converts an expiry
 * timestamp into the seconds left, clamped at zero.
 */
using GameJSON;
using System;
using UnityEngine;

public class Arena_DanFacility : iMonoBehaviour
{
    public Transform lockedSpriteT;
    public TextContent stageName;
    public TextContent leftLabel;
    public TextContent rightLabel;
    public ArenaFloorBasic floor;

    public void Setup(ArenaFloorBasic floor, bool defense = false)
    {
        this.floor = floor;

        lockedSpriteT.gameObject.SetActive(false);
        // A floor with no master name stops here, with the lock hidden and no label set or
        // committed.
        if (string.IsNullOrEmpty(floor.masterName)) return;

        stageName.Text = floor.masterName;

        var now = Common.getTimeStamp();
        // The open window includes both startTime and expiry.
        if (now >= floor.startTime && now <= floor.expiry)
        {
            leftLabel.Text = Locale.t("LABEL_1321", "@wave", floor.waveCount);

            if (floor.dan_isChallenged)
            {
                rightLabel.Text = Locale.t("LABEL_1322");
                rightLabel.textmesh.color = new Color(1, 0.6f, 0.2f);
            }
            else
            {
                TimeSpan ts = Common.timeDifference(Watchdog.GetDateTime(floor.expiry), Common.UtcNow);
                // Nothing is written to the right label when expiry has already passed. Otherwise
                // the largest whole unit is used: 30 hours gives 1 day, 5.5 hours gives 5 hours,
                // and 45 minutes gives 45 minutes.
                if (ts.TotalSeconds >= 0)
                {
                    int t = (int)ts.TotalHours;
                    if (t >= 24)
                    {
                        rightLabel.Text = Locale.plural((int)ts.TotalDays, "LABEL_82", "LABEL_82_1");
                    }
                    else if (t >= 1)
                    {
                        rightLabel.Text = Locale.plural(t, "LABEL_81", "LABEL_81_1");
                    }
                    else
                    {
                        rightLabel.Text = Locale.plural((int)ts.TotalMinutes, "LABEL_80", "LABEL_80_1");
                    }
                }
            }
        }
        else
        {
            lockedSpriteT.gameObject.SetActive(true);
            rightLabel.Text = Locale.t("LABEL_1327");
            rightLabel.textmesh.color = new Color(1, 0, 0);
        }

        CommitAllTC();
    }

    private void CommitAllTC()
    {
        leftLabel.Commit();
        rightLabel.Commit();
        stageName.Commit();
    }

    public static int TotalSeconds(int expiryTimeStamp)
    {
        // 만료 시간 지험 여부 체크
        TimeSpan ts = Common.timeDifference(Watchdog.GetDateTime(expiryTimeStamp), Common.UtcNow);
        int seconds = (int)ts.TotalSeconds;
        // 음수 방지 코드
        seconds = Mathf.Max(seconds, 0);
        // The clamped value passes through TimeSpan unchanged, e.g. -30 becomes 0 and 90 stays 90.
        return (int)TimeSpan.FromSeconds(seconds).TotalSeconds;
    }
}
