/*
 * Sets up three link buttons when the component starts. Contact, announcement and social each open
 * a link built by Common.GetAppLink from the runtime data. The announcement shows its post date
 * when one is set, plus a pulsing marker while that post is unopened and recent. Tapping it stores
 * the post time, so the marker stays hidden on later setups.
 */
using UnityEngine;
using System;

public class UserExpressMultiButton : iMonoBehaviour
{
    public Button[] buttons;
    public tk2dSprite[] buttons_Sprite;
    public TextContent[] buttons_TC;

    public Button btn_contact;
    public Button btn_announcement;
    public Button btn_social;

    public TextContent tc_contact;
    public TextContent tc_announcement;
    public TextContent tc_announcement2;
    public tk2dSprite newAnnouncementSpr;
    public TextContent tc_social;

    // Use this for initialization
    void Start()
    {
        Setup();
    }

    // Update is called once per frame
    void Update()
    {
    }
    private void _SetupItem(Button button, int buttonIndex, Action<int> buttonOnTapAction = null)
    {
    }
    public void Setup()
    {
        tc_contact.Text = Locale.t("LABEL_1485");
        tc_announcement.Text = Locale.t("LABEL_1617");

        // A post time of 0 means no post, so the date line is hidden.
        if(Game.runtimeData.url2PostTime != 0)
        {
            tc_announcement2.gameObject.SetActive(true);
            // The post time is converted for display and shifted by the user's time zone in hours
            // before formatting.
            tc_announcement2.Text = Locale.t("LABEL_1618", "@date", Common.time2DateString(Common.getDateTimeForDisplay(Game.runtimeData.url2PostTime).AddHours(Game.runtimeData.user.timeZone)));
        }
        else
        {
            tc_announcement2.gameObject.SetActive(false);
        }        

        // The marker shows when the stored time differs from the current post's, meaning this post
        // has not been opened, and less than 7 days separate now from the post's local time.
        if(Game.Config.DailyUpdateUrl2UpdateTime != Game.runtimeData.url2PostTime && Common.timeDifference(Common.UtcNow, Common.getDateTimeForDisplay(Game.runtimeData.url2PostTime).AddHours(Game.runtimeData.user.timeZone)).TotalDays < 7.0) //expire time 7days
        {
            newAnnouncementSpr.gameObject.SetActive(true);

            // The colour is a local captured by the tween callback; the ping-pong tween runs on
            // this object and fades the marker's alpha between 1 and 0.5.
            Color _tempColor = new Color(1, 1, 1, 1);

            iTween.ValueTo(base.gameObject, iTween.Hash(new object[] {
            "from", 1f,
            "to",0.5f,
            "time",1f,
            "looptype", "pingPong",
            "onupdate", delegate(object i)
            {
                if((float)i >= 0f && (float)i <= 1f)
                {
                    _tempColor.a = (float)i;
                    newAnnouncementSpr.color = _tempColor;
                };
            }
            }));
        }
        else
        {
            newAnnouncementSpr.gameObject.SetActive(false);
        }

        tc_social.Text = Locale.t("LABEL_1487");

        int closeDelay = 3;

        // The announcement date text is smaller, 5 against 7 for the labels.
        tc_contact.textmesh.characterSize = 7f;
        tc_announcement.textmesh.characterSize = 7f;
        tc_announcement2.textmesh.characterSize = 5f;
        tc_social.textmesh.characterSize = 7f;

        btn_contact.onTap = delegate
        {
            UnityEngine.Application.OpenURL(Common.GetAppLink(Game.runtimeData.suggestedUrl1));
        };
        btn_announcement.onTap = delegate
        {
            // Saving the post time before opening hides the marker now and, through the check
            // above, on later setups until a new post time arrives.
            Game.Config.DailyUpdateUrl2UpdateTime = Game.runtimeData.url2PostTime;
            newAnnouncementSpr.gameObject.SetActive(false);
            UnityEngine.Application.OpenURL(Common.GetAppLink(Game.runtimeData.suggestedUrl2));
        };
        btn_social.onTap = delegate
        {
            UnityEngine.Application.OpenURL(Common.GetAppLink(Game.runtimeData.suggestedUrl3));
        };
    }
}
