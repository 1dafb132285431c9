using System;
using System.Collections.Generic;

namespace GameJSON
{
	//used in notification center
	public class Notification
	{
		public string message;
		public int timestamp;
	}


	//=====================================================================================
	//............ RANKING RECORD RPC STUFF

	//this is the format that is needed when sending a ranking record request back to the server
	public class GamePlayData
	{
		public class Stage
		{
			public string stageType;	// MAIN; PVP; EXTRA; BUDO; RANKING; ARENA
			public int stageID;			// 100
			public string stageZone;	// EASY; NORMAL; HARD 
		}

		public class Floor
		{
			public int staminaCost;
		}

		public class User
		{
			public int staminaBeforeBattle;
			public int staminaAfterBattle;
		}

		public class Team
		{
			public int maxHP = 0;
			public int maxRecover = 0;
			public int endHP = 0;
			public int teamSize = 0;
			public int helperUid = 0;
			public int totalDamageByEnemy = 0;
			public int totalDamageCountByEnemy = 0;
			public int minDamageByEnemy = 0;
			public int maxDamageByEnemy = 0;
			
			/// <summary>
			/// Damage to enemies is float, unlike damage taken, because outgoing damage can be
			/// fractional.
			/// </summary>
			public float totalDamageToEnemy = 0.0f;
			public int totalDamageCountToEnemy = 0;

			public float minDamageToEnemy = 0.0f;
			public float maxDamageToEnemy = 0.0f;
			public float maxAttackPerRoundDuringBossWave = 0.0f;

			public class TeamCard
			{
				public int monsterId;			// 1683
				public int monsterLevel;		// 30
				public int attackCount;			// 10
			}

			/// <summary>
			/// Starts empty so cards can be added right away; serialises as an empty array if none
			/// are added.
			/// </summary>
			public List<TeamCard> teamList = new List<TeamCard>();
		}

		public Stage stage = new Stage();
		public Floor floor = new Floor();
		public User user = new User();
		public Team team = new Team();
	}

	//used to post ranking for each floor when battle complete
	public class Ranking : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data
		{
			public RankingRecord[] rankingUsers;
			/// <summary>
			/// Defaults to 33 unless the JSON sets it; SinglePlayerPVERanking uses 76.
			/// </summary>
			public int sortingType = 33;
		}
	}

	public class RankingList : BaseJson
	{
		public Data data;
		
		//subclasses
		public new class Data
		{
			public string[] rankingFloorList;
			public string[] rankingStageList;

			/// <summary>
			/// Created empty so a response without groups still yields a list to enumerate.
			/// </summary>
			public List<RankingGroup> groupList = new List<RankingGroup>();
			public class RankingGroup
			{
				public string groupName;
				public List<int> floorIds;
			}
		}
	}

	public class Url : BaseJson
	{
		public BaseData data;
	}

	public class FacebookExtendToken : BaseJson
	{
		public Data data;
		
		//subclasses
		public class Data
		{
			public string access_token;
		}
	}

	public class EventLuckyDraw 
	{
		public int luckyDrawId;									// -1

		/// <summary>
		/// Times here are in yyyymmdd form, e.g. 20130516, not Unix seconds.
		/// </summary>
		public int luckyDrawStartTime;							// 20130516
		public int luckyDrawEndTime;							// 20330516

		//type == 2 is the special type
		public int type;										// 0|1|2
		public int luckyDrawAdStartTime;						// 20130516
		public int luckyDrawAdEndTime;							// 20330516

		public bool alwaysDisplay;

		public string luckyDrawName = string.Empty;
		
		//text that shows in the special UI instead of the event bonus (below)
		public string luckyDrawBonusMessage = string.Empty;

		//this text appears above the button
		public string luckyDrawAdMessage = string.Empty;

		public string imgUrl = String.Empty;

		//if set, this will appear as the prize (visually)
		public string displayMessage = string.Empty;

		public string description = string.Empty;

		public string[] eventBonus;
		
		public string luckyDrawAdImgUrl = string.Empty;

		//if included, this specifies a special set of monsters that can be used in addition to the normal set of monsters
		public int[] specialCharacter;
	}

	//=====================================================================================

	public class GuaranteeEventLuckyDraw 
	{
		//this is a luckyDrawId not a stageId
		public int eventLuckyDrawId;						// 21
		//if set, guaranteed monster will appear once every X pulls
		public int maxCount;								// 10
		//what monster shows up as the guaranteed
		public int monsterId;								// 871
	}

	public class UserPref : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data
		{
			/// <summary>
			/// Preference keys and values both arrive as strings; callers parse any other type.
			/// </summary>
			public Dictionary<string, string> prefs;
		}
	}

	public class MailList : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data
		{
			public MessageActivity[] messageActivities;

			public class MessageActivity 
			{
				public int uid;
				public int newMessageCount;
				public int lastMessageActivity;
				public string message;
				public string senderName = string.Empty;
				public string helperInfo = string.Empty;
			}
		}
	}

	public class MailContent : BaseJson
	{
		public Data data;

		//subclasses
		public new class Data
		{
			public MessageContent[] messageContent;

			public class MessageContent
			{
				public int uid;
				public int targetUid;
				public string message;
				public int created;
				public int systemMessage;
			}
		}
	}
}
