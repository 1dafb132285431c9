/*
 * Holds one friend chat entry: sender, text and time.
 */
using UnityEngine;
using System;

public class FriendChat_Data
{
	public BaseUser user;
	public string text = string.Empty;
	/// <summary>
	/// Defaults to the Unix epoch until a real time is given.
	/// </summary>
	public DateTime time = new DateTime(1970, 1, 1);

	public FriendChat_Data()
	{
		// Gives the parameterless instance an empty user rather than null.
		user	=	new BaseUser();
	}
	public FriendChat_Data(BaseUser	in_user,string in_text,DateTime in_time)
	{
		user	= in_user;
		text	= in_text;
		time	= in_time;
	}
}
