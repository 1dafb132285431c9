/*
 * Holds one message thread with a single target user. AddMail points each mail back at this
 * conversation before storing it. SendMail hands the text to the game's mail system, and on
 * success replaces the local list with the list that call returns, then runs the caller's success
 * callback.
 */
using System;
using System.Collections.Generic;

public class Conversation
{
    public bool haveNewMessage = false;
    public string lastMessage = string.Empty;
    public DateTime lastMessageTime = new DateTime();

    public Conversation()
    {

    }

    public Conversation(Helper targetUser, bool haveNewMessage = false)
    {
        this.targetUser = targetUser;
        this.haveNewMessage = haveNewMessage;
        this.mailList = new List<Mail>();
    }

    public Helper targetUser
    {
        get;
        private set;
    }

    public List<Mail> mailList
    {
        get;
        private set;
    }

    public bool haveLastMessage
    {
        get
        {
            return !string.IsNullOrEmpty(lastMessage);
        }
    }

    public void AddMail(Mail mail)
    {
        mail.conversation = this;
        this.mailList.Add(mail);
    }

    /// <summary>
    /// Builds a new list instead of keeping the argument, so every incoming mail is re-pointed at
    /// this conversation through AddMail.
    /// </summary>
    public void SetMailList(List<Mail> mailList)
    {
        this.mailList = new List<Mail>();
        mailList.ForEach(mail => AddMail(mail));
    }

    public void SendMail(string message, Action onMailSent, Action onSentFail)
    {
        Game.MailSystem.SendMail(this, message, (conversation) => {
            SetMailList(conversation.mailList);
            onMailSent();
        }, () => {
            onSentFail();
        });
    }
}
