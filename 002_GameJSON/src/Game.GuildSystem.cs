/*
 * Runs the guild and mail requests and folds each reply into the shared runtimeData. Every call
 * goes through API.Request, and RespondChecker.Validate parses the reply into a typed GameJSON
 * class. On ResponseCode.OK most calls run SetUser, store their part of the reply and then call
 * back. On any other code they call the failure callback. The mail calls have no failure callback,
 * so a failed reply ends with no callback at all. GetMemberList fills runtimeData.guildMembers,
 * and Leave and KickMember later remove entries from it only after the server accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The guild and mail requests the guild and social views call as Game.GuildSystem.X and
/// Game.MailSystem.X. Each sends its request, applies the reply (members, missions, guild list,
/// mails) to the runtime data and calls back.
/// </summary>
public partial class Game
{
	public static class GuildSystem
	{
		/// <summary>
		/// Handles requests whose reply carries nothing but the user, so it only runs SetUser. A
		/// null param is swapped for an empty dictionary before sending. Several callers pass null
		/// for onFail.
		/// </summary>
		static void _Send(string path, Dictionary<string, object> param, Action onSuccess, Action onFail)
		{
			API.Request(path, param ?? new Dictionary<string, object>(), (URLRequest request) => {
				RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
					if (respondCode != ResponseCode.OK)
					{
						RunAction(onFail);
						return;
					}
					// The user is updated before onSuccess runs, so callbacks already see the new
					// user state.
					SetUser(json);
					RunAction(onSuccess);
				});
			});
		}

		/// <summary>
		/// The user's guild's members (runtimeData.guildMembers, by uid).
		/// </summary>
		public static void GetMemberList(Action onSuccess, Action onFail)
		{
			API.Request("guild/member/list", (URLRequest request) => {
				RespondChecker.Validate<GameJSON.GuildMemberList>(request, (int respondCode, GameJSON.GuildMemberList json) => {
					if (respondCode != ResponseCode.OK)
					{
						RunAction(onFail);
						return;
					}
					SetUser(json);
					// The raw reply is kept as well as the converted members. When data is
					// missing, null goes to SetUserGuildMembers.
					runtimeData.userGuildMembersJson = json;
					SetUserGuildMembers(json.data == null ? null : json.data.alluserList);
					RunAction(onSuccess);
				});
			});
		}

		/// <summary>
		/// The guild's missions (runtimeData.guildMissions, by mission id).
		/// </summary>
		public static void GetMissions(Action onSuccess, Action onFail)
		{
			API.Request("guild/mission/list", (URLRequest request) => {
				RespondChecker.Validate<GameJSON.GuildMissionList>(request, (int respondCode, GameJSON.GuildMissionList json) => {
					if (respondCode != ResponseCode.OK)
					{
						RunAction(onFail);
						return;
					}
					SetUser(json);
					// The dictionary is rebuilt on every call, so a mission the server stops
					// sending disappears. If two missions share a missionId, the later one wins.
					// rewardAvailable keeps its old value when the reply has no mission list.
					runtimeData.guildMissions = new Dictionary<int, GuildMission>();
					if (json.data != null && json.data.guildMission != null && json.data.guildMission.guildMissions != null)
					{
						foreach (GameJSON.GuildMission each in json.data.guildMission.guildMissions)
						{
							runtimeData.guildMissions[each.missionId] = new GuildMission(each);
						}
						runtimeData.guildMissionRewardAvailable = json.data.guildMission.rewardAvailable;
					}
					RunAction(onSuccess);
				});
			});
		}

		/// <summary>
		/// Guilds open to join.
		/// </summary>
		public static void List(Action<List<Guild>> onSuccess, Action onFail)
		{
			API.Request("guild/list", (URLRequest request) => {
				RespondChecker.Validate<GameJSON.GuildList>(request, (int respondCode, GameJSON.GuildList json) => {
					if (respondCode != ResponseCode.OK)
					{
						RunAction(onFail);
						return;
					}
					// Missing data gives an empty list, so onSuccess always receives a non-null
					// list of guilds.
					List<Guild> guilds = json.data == null || json.data.guilds == null ? new List<Guild>()
						: json.data.guilds.Select(g => new Guild(g)).ToList();
					RunAction(onSuccess, guilds);
				});
			});
		}

		/// <summary>
		/// Join requests to the user's guild (the members view's badge).
		/// </summary>
		public static void GetRequests(Action onSuccess, Action onFail)
		{
			API.Request("guild/request/list", (URLRequest request) => {
				RespondChecker.Validate<GameJSON.AllUserList>(request, (int respondCode, GameJSON.AllUserList json) => {
					if (respondCode != ResponseCode.OK)
					{
						RunAction(onFail);
						return;
					}
					// This replaces the whole shared list each time. Unlike the other handlers, it
					// does not call SetUser.
					guildJoinRequests = GetHelperList(json.data == null ? null : json.data.alluserList);
					RunAction(onSuccess);
				});
			});
		}

		/// <summary>
		/// Shared across every caller and only replaced by GetRequests. Callers that keep the old
		/// reference will not see the replacement.
		/// </summary>
		public static List<Helper> guildJoinRequests = new List<Helper>();

		public static void SendRequest(int guildId, Action onSuccess)
		{
			_Send("guild/request/send", new Dictionary<string, object>() { { "guildId", guildId } }, onSuccess, null);
		}

		public static void Leave(Action onSuccess)
		{
			_Send("guild/leave", null, () => {
				// This runs only inside the success callback, so the local member list is cleared
				// only after the server accepts the leave.
				runtimeData.guildMembers.Clear();
				RunAction(onSuccess);
			}, null);
		}

		/// <summary>
		/// Removes a member; with isAcceptPenalty the leader pays the penalty (onPenalty gets its
		/// coin cost when the server asks for it first).
		/// </summary>
		public static void KickMember(Helper target, bool isAcceptPenalty, Action onSuccess, Action<int> onPenalty, Action onFail)
		{
			API.Request("guild/member/kick", new Dictionary<string, object>() {
				{ "targetUid", target.uid }, { "acceptPenalty", isAcceptPenalty ? 1 : 0 } }, (URLRequest request) => {
				RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
					// Only an OK reply removes target.uid from runtimeData.guildMembers. A penalty
					// reply or a failure leaves the list as it was.
					if (respondCode == ResponseCode.OK)
					{
						SetUser(json);
						runtimeData.guildMembers.Remove(target.uid);
						RunAction(onSuccess);
					}
					else if (respondCode == KICK_NEEDS_PENALTY)
					{
						// For example, a reply with code 14 and wait 300 calls onPenalty(300), and
						// the member stays in the list.
						RunAction(onPenalty, json.wait);
					}
					else
					{
						RunAction(onFail);
					}
				});
			});
		}

		/// <summary>
		/// The reply code that asks the leader to accept the kick penalty (its coins in wait).
		/// </summary>
		public const int KICK_NEEDS_PENALTY = 14;

		/// <summary>
		/// Convert.ToInt32 turns an enum level into its underlying number. A level that cannot be
		/// converted throws before any request is sent.
		/// </summary>
		public static void SetAccessLevel<TLevel>(int uid, TLevel level, Action onSuccess)
		{
			_Send("guild/member/accessLevel", new Dictionary<string, object>() {
				{ "targetUid", uid }, { "accessLevel", Convert.ToInt32(level) } }, onSuccess, null);
		}

		public static void ReleaseRights(int uid, Action onSuccess, Action onFail)
		{
			_Send("guild/member/releaseRights", new Dictionary<string, object>() { { "targetUid", uid } }, onSuccess, onFail);
		}

		public static void RevokeRights(int uid, Action onSuccess, Action onFail)
		{
			_Send("guild/member/revokeRights", new Dictionary<string, object>() { { "targetUid", uid } }, onSuccess, onFail);
		}

		/// <summary>
		/// The guild's announcement (type 0) or the one fixed on top (type 1).
		/// </summary>
		public static void SetAnnouncement(string text, Action onSuccess, int announcementType)
		{
			// A null text is sent as an empty string. The type value is passed on unchecked.
			_Send("guild/announcement", new Dictionary<string, object>() {
				{ "announcement", text ?? string.Empty }, { "type", announcementType } }, onSuccess, null);
		}
	}

	public static class MailSystem
	{
		/// <summary>
		/// Returns an empty list when the reply has no content, otherwise the mails in ascending
		/// created order. OrderBy is stable, so mails with equal created keep the server's order.
		/// </summary>
		static List<Mail> _Mails(Conversation conversation, GameJSON.MailContent json)
		{
			List<Mail> mails = new List<Mail>();
			if (json == null || json.data == null || json.data.messageContent == null) return mails;
			foreach (GameJSON.MailContent.Data.MessageContent content in json.data.messageContent.OrderBy(c => c.created))
			{
				mails.Add(new Mail(conversation, content));
			}
			return mails;
		}

		/// <summary>
		/// The mails of a conversation, oldest first.
		/// </summary>
		public static void GetMails(Conversation conversation, Action<Conversation> onSuccess)
		{
			// A conversation with no target user asks for uid 0.
			int targetUid = conversation.targetUser == null ? 0 : conversation.targetUser.uid;
			API.Request("mail/list", new Dictionary<string, object>() { { "targetUid", targetUid } }, (URLRequest request) => {
				RespondChecker.Validate<GameJSON.MailContent>(request, (int respondCode, GameJSON.MailContent json) => {
					// A non-OK reply leaves the conversation untouched and calls nothing.
					if (respondCode != ResponseCode.OK) return;
					conversation.SetMailList(_Mails(conversation, json));
					// The new-message flag is cleared only after a successful load.
					conversation.haveNewMessage = false;
					RunAction(onSuccess, conversation);
				});
			});
		}

		/// <summary>
		/// One conversation per mail contact (runtimeData.mailContacts).
		/// </summary>
		public static void GetConversations(Action<List<Conversation>> onSuccess)
		{
			API.Request("mail/contacts", (URLRequest request) => {
				RespondChecker.Validate<GameJSON.AllUserList>(request, (int respondCode, GameJSON.AllUserList json) => {
					if (respondCode != ResponseCode.OK) return;
					SetMailContacts(json.data == null ? null : json.data.alluserList);
					// This relies on SetMailContacts having refilled runtimeData.mailContacts just
					// above, giving one Conversation per contact in that order.
					List<Conversation> conversations = runtimeData.mailContacts.Select(h => new Conversation(h)).ToList();
					RunAction(onSuccess, conversations);
				});
			});
		}

		public static void SendMail(Conversation conversation, string message, Action<Conversation> onSuccess, Action onFail)
		{
			int targetUid = conversation.targetUser == null ? 0 : conversation.targetUser.uid;
			API.Request("mail/send", new Dictionary<string, object>() {
				{ "targetUid", targetUid }, { "message", message ?? string.Empty } }, (URLRequest request) => {
				RespondChecker.Validate<GameJSON.MailContent>(request, (int respondCode, GameJSON.MailContent json) => {
					if (respondCode != ResponseCode.OK)
					{
						RunAction(onFail);
						return;
					}
					// The reply is built into a new Conversation for the same target. The
					// conversation passed in keeps its old mail list, so callers should use the
					// one given to onSuccess.
					Conversation updated = new Conversation(conversation.targetUser);
					updated.SetMailList(_Mails(updated, json));
					RunAction(onSuccess, updated);
				});
			});
		}
	}
}
