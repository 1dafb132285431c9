// The outside services' stand-ins the program reaches over the network on this machine (Photon, the chat's
// IRC server, the push service): each is started here unless its setting already names one, so a second program started with
// the printed settings (the game server's too: its users are one server's) meets the first's players and guild.
using System;
using System.Collections.Generic;
using System.Linq;

public static class LocalServices
{
	public static void Start(Action<string> print)
	{
		if (Environment.GetEnvironmentVariable(Photon.LocalPhotonServer.AddressVariable) == null)
			Environment.SetEnvironmentVariable(Photon.LocalPhotonServer.AddressVariable, Photon.LocalPhotonServer.Start().Address);
		if (Environment.GetEnvironmentVariable(Irc.LocalIrcServer.AddressVariable) == null)
			Environment.SetEnvironmentVariable(Irc.LocalIrcServer.AddressVariable, Irc.LocalIrcServer.Start().Address);
		if (Environment.GetEnvironmentVariable(Push.LocalPushService.AddressVariable) == null)
			Environment.SetEnvironmentVariable(Push.LocalPushService.AddressVariable, Push.LocalPushService.Start().Address);
		print(GameServer.LocalGameServer.UrlVariable + "=" + Environment.GetEnvironmentVariable(GameServer.LocalGameServer.UrlVariable)
			+ " " + Photon.LocalPhotonServer.AddressVariable + "=" + Environment.GetEnvironmentVariable(Photon.LocalPhotonServer.AddressVariable)
			+ " " + Irc.LocalIrcServer.AddressVariable + "=" + Environment.GetEnvironmentVariable(Irc.LocalIrcServer.AddressVariable)
			+ " " + Push.LocalPushService.AddressVariable + "=" + Environment.GetEnvironmentVariable(Push.LocalPushService.AddressVariable));
	}

	static string _room, _coop, _won, _damage;
	static int _chat;
	static List<string> _mails = new List<string>();

	// The co-op or multiplayer room shown in the waiting room, printed as it changes: its code and its players (the
	// master marked, then each one's status); then the co-op battle's phase and its players' wins; the guild chat's lines;
	// a friend's mail lines.
	public static void Check(int frame, Action<string> print)
	{
		string room = null;
		if (ViewController.currentViewIndex == ViewIndex.COOPPLAY_LOBBY || ViewController.currentViewIndex == ViewIndex.MULTIPLAY_LOBBY)
		{
			MPWaitingRoom current = MPLobbyLogic.GetInstance().GetCurrentRoom();
			if (current != null)
				room = "room " + current.code + ":" + string.Concat(current.GetPlayerList().Select(p => " " + p.name
					+ (current.masterPlayer == p ? " (master)" : "") + " " + p.playerStatusDetails));
		}
		if (room != null && room != _room) print("frame " + frame + ": " + room);
		_room = room;
		// the co-op battle's phase as it changes (a move is played while it is MoveGemAndComboCount, 12 s of frames)
		string coop = Game.runtimeData.isCoopMode && CoopModeController.HadInit() && CoopModeController.instance.phase != CoopModeController.Phase.None
			? "co-op " + CoopModeController.instance.phase + " (this program's player " + CoopModeController.instance.clientPlayerIndex
			+ ", the turn of player " + CoopModeController.instance.controlPlayerIndex + ")" : null;
		if (coop != null && coop != _coop) print("frame " + frame + ": " + coop);
		_coop = coop;
		// the round's attacks by team slot, this player's sent and the others' heard (CoopModeController.coopPlayerDamage)
		string damage = coop != null && CoopModeController.instance.coopPlayerDamage.Any(d => d != 0) ? string.Join("|", CoopModeController.instance.coopPlayerDamage) : null;
		if (damage != null && damage != _damage) print("frame " + frame + ": co-op attacks by slot: " + damage);
		_damage = damage;
		// the co-op players who won, as this program hears it (its own win, the others' victory messages)
		MPGameRoom game = MPGameLogic.GetInstance().gameRoom;
		string won = game == null ? null : string.Join(", ", game.GetPlayerList().Where(p => p.isVictory).Select(p => p.name));
		if (!string.IsNullOrEmpty(won) && won != _won) print("frame " + frame + ": co-op won: " + won);
		_won = won;
		// the guild chat's lines as they come, sent or received (the sender's uid)
		IList<ChatManager.IncomingMessage> chat = ChatManager.history;
		for (_chat = Math.Min(_chat, chat.Count); _chat < chat.Count; _chat++) print("frame " + frame + ": chat u" + chat[_chat].sender + ": " + chat[_chat].text);
		// a friend's mail lines as the open mail chat lists them (not the waiting one): the sender's name
		List<string> mails = !FriendChatUIController.isEnabled ? new List<string>() : FriendChatUIController.messageDatas.Where(m => !m.extraInfo.ContainsKey("Loading")).Select(m => "mail " + m.data.sender.name + ": " + m.data.message).ToList();
		if (mails.Count < _mails.Count || !mails.Take(_mails.Count).SequenceEqual(_mails)) _mails.Clear();
		foreach (string mail in mails.Skip(_mails.Count)) print("frame " + frame + ": " + mail);
		_mails = mails;
	}
}
