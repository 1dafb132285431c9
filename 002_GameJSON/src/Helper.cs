using System;
using System.Collections.Generic;

/// <summary>
/// Another player as a helper, friend or mail contact, with the card they lend (helperCard).
/// The player fields and the guild check are in Helper.BaseUser.cs.
/// </summary>
public partial class Helper {
	public Card helperCard;
	public bool isFriend;
	// Kind of helper as the server numbers it (sent back with the helper card).
	public int helperType;
	// 1 from the server when the player is a friend outside the game too.
	public int isFbFd;

	public bool isRealBuddy {
		get {
			return isFbFd == 1;
		}
	}
}
