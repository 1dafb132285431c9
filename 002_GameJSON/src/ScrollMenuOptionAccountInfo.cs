/*
 * Fills a scroll-menu row with one account's name, level, ID and time since last login, all taken
 * from a Content passed as data. The write-only properties turn values into text through the
 * TextContent fields, and the level and last-login text are built from localized templates. _Init
 * also places a non-interactive account icon in the panel and sets the panel to type B.
 */
using UnityEngine;

public class ScrollMenuOptionAccountInfo : ScrollMenuOption
{
    public class Content
    {
        public int monsterId = 0;
        public int uid = 0;
        public int level = 0;
        public string name = string.Empty;
        public System.DateTime lastLogin;

        public Content(int uid, string name, int level, int monsterId, System.DateTime lastLogin)
        {
            this.monsterId = monsterId;
            this.uid = uid;
            this.name = name;
            this.level = level;
            this.lastLogin = lastLogin;
        }
    }

    public TextContent title_TC;
    public TextContent rank_TC;
    public TextContent uid_TC;
    public TextContent lastPlay_TC;
    [HideInInspector]
    public string title
    {
        set
        {
            title_TC.Text = value;
        }
    }
    public int rank
    {
        set
        {
            // The level fills the "@num" slot of the LABEL_18_1 template.
            rank_TC.Text = Locale.t("LABEL_18_1", new object[] { "@num", value.ToString() });
        }
    }
    public string uid
    {
        set
        {
            uid_TC.Text = "ID: " + value.ToString();
        }
    }
    public string lastPlay
    {
        set
        {
            lastPlay_TC.Text = Locale.t("LABEL_62_1", new object[] { "@time", value });
        }
    }

    protected override void _Init()
    {
        // data must be a Content, because any other type leaves content null.
        Content content = data as Content;
        title = content.name;
        rank = content.level;
        // The login time goes through Locale.dateDiff against default(DateTime). lastPlay then
        // places the result in the "@time" slot of LABEL_62_1.
        lastPlay = Locale.dateDiff(content.lastLogin, default(System.DateTime));
        uid = content.uid.ToString();
        MenuIcon icon = MenuIcon.Create(MenuIcon.IconType.ACCOUNT_INFO, null);
        icon.enable = false;
        icon.passThrough = true;
        icon.enableHover = false;
        _panel.SetIcon(icon.gameObject);
        _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_B;
    }
}
