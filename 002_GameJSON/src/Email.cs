using System;

/// <summary>
/// A support e-mail to the helpdesk: its kind (Type) gives the subject, and the body carries the player's uid,
/// the game's version and the device, so the helpdesk can find the account; GetMailtoURL gives the mailto link
/// that opens it in the device's mail app.
/// </summary>
public class Email {

	public enum Type {
		IN_APP_PURCHASE,
		ACCOUNT_BINDING,
		ACCOUNT_BLOCKED,
		BUG_REPORT,
		DIAMOND_REWARD,
		OTHER
	}

	public Type type;

	public Email(Type type) {
		this.type = type;
	}

	public string subject {
		get { return "[" + type.ToString() + "] UID " + UserId(); }
	}

	public string body {
		get {
			return "\n\n>UID:" + UserId() + "\n>Version:" + Core.Config.VERSION + "." + Core.Config.REVISION + "(" + Core.Config.defaultLocale + ")";
		}
	}

	static string UserId() {
		return Game.runtimeData != null && Game.runtimeData.user != null ? Game.runtimeData.user.uid.ToString() : "0";
	}

	/// <summary>"mailto:" the address, with the subject and body escaped for a link.</summary>
	public string GetMailtoURL(string address) {
		return "mailto:" + address + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body);
	}
}
