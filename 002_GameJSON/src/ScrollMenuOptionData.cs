/*
 * Describes a menu entry as a title and an ActionId; child entries appended through
 * addSubToolsOption form a tree.
 */
using System.Collections.Generic;
using TOS;

public class ScrollMenuOptionData {
	
	/// <summary>
	/// Ids are grouped by thousands for each section: tools 1000s, contact list 2000s, enhance
	/// 3000s, bonus 4000s and monsters 5000s. NONE stays 0.
	/// </summary>
	public enum ActionId{
		NONE,
		
		//Tools
		NEWS = 1001,
		CARDS_COLLECTION = 1002,
		GAME_CENTER = 1003,
		SETTING = 1004,
		GUIDES = 1005,
		SIGN_OUT = 1006,
		OFFICAL_SITE = 1007,
		USERNAME_CHANGE = 1008,
		THANKS = 1009,
		CREDITS = 1010,
		
		//Contact List
		FRIEND_LIST = 2001,
		MY_UID = 2002,
		MESSAGE_BOX = 2003,
		SEND_MESSAGE = 2004,
		
		//Enhance
		CAST_STORE = 3001,
		STAMINA_RECOVERY = 3002,
		ENHANCE_INVENTORY = 3003,
		
		//BONUS
		FRIENDS_BONUS = 4001,
		GASHAPON = 4002,
		
		//Monsters
		TEAM_SETTING = 5001,
		POWER_UP = 5002,
		EVOLUTION = 5003,
		SELLING = 5004,
		BOX = 5005,
		MODIFY_MONSTER = 5006,
		MONSTER_STATUS = 5007,
		BACK = 5008,
		SET_FAVOURITY = 5009
	}
	
	public readonly string title;
	public readonly ActionId actionId;
	public List<ScrollMenuOptionData> subScrollMenuOptionData = new List<ScrollMenuOptionData> ();
	
	public ScrollMenuOptionData (string title, ActionId actionId)
	{
		this.title = title;
		this.actionId = actionId;	
	}
	
	public void addSubToolsOption(ScrollMenuOptionData scrollMenuOptionData){
		this.subScrollMenuOptionData.Add (scrollMenuOptionData);
	}
}
