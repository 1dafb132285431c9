/*
 * Represents one message inside a Conversation. It is built either from server content or from
 * text the current user typed, and both paths strip emoji and store a local time. The sender
 * property is resolved on every read: it compares the stored sender uid with the current user's
 * uid and returns either the current user or the conversation's target user.
 */
using System;
using GameJSON;

public class Mail
{
    private int senderUid;
    public Conversation conversation;
    public string message = string.Empty;
    public DateTime time = new DateTime(1970, 1, 1);
    
    public Mail(Conversation conversation, MailContent.Data.MessageContent content)
    {
        this.conversation = conversation;
        this.senderUid = content.uid;
        
        //處理Emoji
        content.message = Common.RegexReplaceEmoji(content.message);

        //處理HTML
        //第一次見過手機版在信件裡測試 HTML 狀況如下
        //<> 會被挑掉
        //但是..&nbsp 會呈現出空格
        if (this.conversation.targetUser.uid != 1)
        {
            // HTML stripping is skipped only when the conversation's target user has uid 1. The
            // conversation and its targetUser must already be set, or this check throws.
            content.message = Common.RegexReplaceHTML(content.message);
        }

        this.message = content.message;
        this.time = Common.getLocalDateTime(content.created);
    }

    public Mail(Conversation conversation, string message)
    {
        this.conversation = conversation;
        // A locally composed mail is always attributed to the current user and stamped with the
        // current time, and its HTML is stripped unconditionally.
        this.senderUid = Game.runtimeData.user.uid;

        //處理Emoji
        message = Common.RegexReplaceEmoji(message);

        //處理HTML
        //第一次見過手機版在信件裡測試 HTML 狀況如下
        //<> 會被挑掉
        //但是..&nbsp 會呈現出空格
        message = Common.RegexReplaceHTML(message);

        this.message = message;
        this.time = Common.getLocalDateTime(Common.getTimeStamp());
    }

    //使用超麻煩的方式只是為了減少一些判斷運算
    //大多數情況下只需要存取Sender
    //不如在一開始先做判斷
    //先分是誰寄的
    //讓Sender變成只針對目前狀態的屬性
    //而不是每次存取sender時都要判斷是誰才能得到資料
    public BaseUser sender
    {
        get
        {
            if (Game.runtimeData.user.uid == this.senderUid)
            {
                return Game.runtimeData.user;
            }
            else
            {
                return this.conversation.targetUser;
            }
        }        
    }

    public bool isMe
    {
        get
        {
            // sender returns the current user whenever senderUid matches, so this is true in that
            // case and otherwise depends on the target user's uid.
            return this.sender.uid == Game.runtimeData.user.uid;
        }
    }
}
