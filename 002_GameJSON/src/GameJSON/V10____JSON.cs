
/*
 * Declares lucky draw display windows, user search and friend request envelopes, user list
 * envelopes, a chat envelope and a Google purchase record. Each friend request envelope nests a
 * Data that extends BaseData. Accepting or removing a single request adds no fields, while the
 * all-requests variants return a friendRequestList.
 */
namespace GameJSON
{
	public class LuckyDrawDisplayMessageData 
	{
		public int type;
		public int startTime;
		public int endTime;
		public string displayMessage = string.Empty;
	}

	public class LuckyDrawSpecialCharacterData
	{
		public int type;
		public int startTime;
		public int endTime;
		public int[] specialCharacter;
	}

	public class UserSearch : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public Helper user;
		}
	}

	public class UserFriendRequests : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
			public string[] friendRequestList;
		}
	}

	public class UserAcceptFriendRequest : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
		}
	}

	public class UserRemoveFriendRequest : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{
		}
	}

	public class UserAcceptAllFriendRequest : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{	
			public string[] friendRequestList;
		}
	}

	public class UserRemoveAllFriendRequest : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{	
			public string[] friendRequestList;
		}
	}

	/// <summary>
	/// UserFriends and FloorHelpers add nothing, so both parse exactly like AllUserList with its
	/// alluserList strings.
	/// </summary>
	public class UserFriends : AllUserList
	{
	}

	public class FloorHelpers : AllUserList
	{
	}

	public class AllUserList : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data : BaseData
		{	
			public string[] alluserList;
		}
	}

	public class Chat : BaseJson
	{
		public BaseData data;
	}

	public class GooglePurchaseData
	{
		public string orderId;
		public string packageName;
		public string productId;
		/// <summary>
		/// purchaseTime is a long, unlike the int times used elsewhere.
		/// </summary>
		public long purchaseTime;
		public int purchaseState;
		public string purchaseToken;
	}
	
}
