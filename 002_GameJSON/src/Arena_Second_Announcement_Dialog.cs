/*
 * Shows an arena season announcement popup. It fills localized text from the arena user's rank,
 * marks the current tier with an arrow over one of three class sprites, and offers either a claim
 * button or an enter button depending on whether a reward is available. Setup must run before
 * FadeIn so that the texts and button handlers are in place. Both buttons close the popup through
 * FadeOut, which shrinks it to zero and then deactivates it, while Update pulses the arrow's alpha
 * every frame it stays active.
 */
using System;
using TOS;
using UnityEngine;

public class Arena_Second_Announcement_Dialog : MonoBehaviour
{
    public Button enterBtn;
    public Button claimBtn;
    public TextContent title_TC;
    public TextContent desc_TC;
    public TextContent desc2_TC;

    public tk2dSprite[] classSpr;
    public TextContent[] classTC;
    public tk2dSprite arrow;

    float alpha;
    bool isIncreasing = true;
    Color color = Color.white;

    public void Setup()
    {
        var tempUser = ArenaManager.GetInstance().arenaUser;
        title_TC.Text = Locale.t("LABEL_1377");
        desc_TC.Text = Locale.t("LABEL_1367");
        desc2_TC.Text = Locale.t("LABEL_1368", "@Class", Locale.t("ARENA_LEVEL_" + tempUser.playerDetailedRank));

        // Picks which of the three sprites the arrow sits over: for example, detailed rank 5 gives
        // (5 - 1) % 3 = 1, the middle sprite.
        var temp = tempUser.playerDetailedRank - 1;
        temp = temp % 3;
        // Ranks up to 6 always label the three tiers III, II, I.
        if (ArenaManager.GetInstance().arenaUser.rank <= 6)
        {
            classTC[0].Text = "III";
            classTC[1].Text = "II";
            classTC[2].Text = "I";
        }
        else
        {
            // Above rank 6 the detailed rank is offset by 19 and grouped in threes, and the groups
            // alternate. Detailed rank 19 gives 0 / 3 = 0 (even), so the labels are VI, V, IV;
            // detailed rank 22 gives 3 / 3 = 1 (odd), so they are III, II, I.
            var temp2 = ArenaManager.GetInstance().arenaUser.playerDetailedRank - 19;
            if (temp2 / 3 % 2 == 0)
            {
                classTC[0].Text = "VI";
                classTC[1].Text = "V";
                classTC[2].Text = "IV";
            }
            else
            {
                classTC[0].Text = "III";
                classTC[1].Text = "II";
                classTC[2].Text = "I";
            }
        }

        for (int i = 0; i < classSpr.Length;i++)
        {
            // Every sprite gets the same name built from rank, so rank 3 shows "class03" on all
            // three.
            classSpr[i].SetSprite("class0" + tempUser.rank);
        }

        // Raises the arrow 60 units above the sprite picked by temp.
        arrow.transform.localPosition = classSpr[temp].transform.localPosition + new Vector3(0, 60);

        // Only one of the two buttons is active. desc_TC is rewritten here, so the earlier text
        // survives only in the reward branch.
        if (ArenaManager.RewardAvailable)
        {
            desc_TC.Text = Locale.t("LABEL_1367");
            claimBtn.gameObject.SetActive(true);
            enterBtn.gameObject.SetActive(false);
        }
        else
        {
            desc_TC.Text = Locale.t("LABEL_1370");
            enterBtn.gameObject.SetActive(true);
            claimBtn.gameObject.SetActive(false);
        }

        claimBtn.onTap = () =>
        {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            FadeOut();
            // FadeOut starts before the request. Only on success does the view switch to last
            // season's results, with back leading to the arena menu; the failure callback does
            // nothing.
            Game.ArenaRewardList(() =>
            {
                var viewData = new View.ViewData();
                viewData.backViewIndex = ViewIndex.ARENA_MENU;
                ViewController.SwitchView(ViewIndex.ARENA_LAST_SEASON, viewData);
            }, () =>
            {
            });
        };

        enterBtn.onTap = () =>
        {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            FadeOut();
        };
    }

    public void FadeIn()
    {
        gameObject.SetActive(true);
        // Activates the object before scaling so the tween can run, growing it to full size over
        // 0.5 seconds from its current scale.
        iTween.ScaleTo(this.gameObject, iTween.Hash
            (
                "scale", new Vector3(1f, 1f, 1f),
                "easetype", "easeOutCubic",
                "time", 0.5f
            )
        );
    }

    public void FadeOut()
    {
        // Deactivates only when the shrink tween completes, which also stops Update from pulsing
        // the arrow.
        iTween.ScaleTo(this.gameObject, iTween.Hash
            (
                "scale", new Vector3(0f, 0f, 1f),
                "easetype", "easeInCubic",
                "time", 0.5f,
                "oncomplete", (Action<System.Object>)((newVal) =>
              {
                  this.gameObject.SetActive(false);
              })
            )
        );
    }

    /// <summary>
    /// Alpha moves one unit per second and bounces between 0.5 and 1, so a full pulse takes about a
    /// second. It starts at 0, so the first rise from 0 to 1 also takes about a second.
    /// </summary>
    void Update()
    {
        if (isIncreasing)
        {
            alpha += 1f * Time.deltaTime;
            if (alpha >= 1)
            {
                isIncreasing = false;
                alpha = 1f;
            }
        }
        else
        {
            alpha -= 1f * Time.deltaTime;
            if (alpha <= 0.5f)
            {
                isIncreasing = true;
                alpha = 0.5f;
            }
        }

        color.a = alpha;
        arrow.color = color;
    }
}
