using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using UnityEngine;

#if (UNITY_4_0 || UNITY_4_1 || UNITY_4_2)
using SimpleJSON;
#endif

#if (!UNITY_WINRT)
#endif

using TOSProfiler;

public partial class Game : TOSProfiler.IProfilingDelegate
{
	//
	//  ███    ███ ███████ ████████ ██   ██  ██████  ██████  ███████
	//  ████  ████ ██         ██    ██   ██ ██    ██ ██   ██ ██
	//  ██ ████ ██ █████      ██    ███████ ██    ██ ██   ██ ███████
	//  ██  ██  ██ ██         ██    ██   ██ ██    ██ ██   ██      ██
	//  ██      ██ ███████    ██    ██   ██  ██████  ██████  ███████
	//

	#region ===================== Twitter ========================
	private static void InitTwitter()
	{
#if UNITY_ANDROID || UNITY_IOS
		Prime31.TwitterAndroid.init(Core.Config.TW_ConsumerKey, Core.Config.TW_ConsumerSecret, "twitterplugin");
#endif
	}

	// This should be called at the start of the Twitter login.
	private static void InitTwitterEvents()
	{
		Prime31.TwitterManager.twitterInitializedEvent += new Action(twitterInitializedEvent);
		Prime31.TwitterManager.loginSucceededEvent += new Action<string>(TwitterLoginSucceed);
		Prime31.TwitterManager.loginFailedEvent += new Action<string>(TwitterLoginFailed);
	}

	private static void TwitterLogin()
	{
#if UNITY_ANDROID
		InitTwitterEvents();
		Prime31.TwitterAndroid.showLoginDialog(false);
#endif
	}

	private static void TwitterPublish(string message, string imagePath = "", string url = "")
	{
	}

	static void twitterInitializedEvent()
	{
		Debug.Log("twitterInitializedEvent");
	}

	static void TwitterLoginSucceed(string httpBody)
	{
	    string accessToken = string.Empty;
        string secretToken = string.Empty;
        string uid = string.Empty;
        string userName = string.Empty;
        accessToken = Prime31.TwitterAndroid.getAccessToken();
        secretToken = Prime31.TwitterAndroid.getTokenSecret();
        userName = httpBody;

        string[] accessTokenSplit = accessToken.Split(new[] { '-' });
        uid = MParser.ArrayItemParseToString(ref accessTokenSplit, 0, string.Empty);

        if(accessToken != string.Empty && secretToken!= string.Empty && uid!= string.Empty)
        {
            var result = new Dictionary<string, string>()
            {
                {"uid", uid},
                {"token", accessToken},
                {"secret", secretToken},
                {"name", userName}
            };

            SocialAuthSuccess("twitter", result);
        }
        else
        {
            SocialAuthFailed();
        }

        try{
            Prime31.TwitterAndroid.logout();
        }catch
        {
        }
    }

	static void TwitterLoginFailed(string error)
	{
        Debug.Log(error);
        SocialAuthFailed();

        try{
            Prime31.TwitterAndroid.logout();
            Prime31.TwitterAndroid.init(Core.Config.TW_ConsumerKey, Core.Config.TW_ConsumerSecret, "twitterplugin");
        }catch
        {
        }
    }
    #endregion


    #region ============================== Weibo ===============================
	private static void InitWeibo()
	{
		WeiboConnect.Init(Core.Config.WB_AppId, Core.Config.WB_AppSecret);
	}

	// This should be called at the start of the Weibo login.
	private static void InitWeiboEvents()
	{
		WeiboManager.ResetEvents();
		WeiboManager.onLoginSuccess += new Action<string>(WeiboLoginSucceed);
		WeiboManager.onLoginFail += new Action(WeiboLoginFailed);
	}

	private static void WeiboLogin()
	{
#if UNITY_ANDROID || UNITY_IPHONE
		InitWeiboEvents();
		WeiboConnect.Login(Core.Config.WB_Redirect_Uri);
#endif
	}

	private static void WeiboPublish(string message, string imagePath = "", string url = "")
	{ }

	static void WeiboLoginSucceed(string code)
	{
		var result = new Dictionary<string, string>()
		{
			{"uid", string.Empty},
			{"token", string.Empty},
			{"secret", code},
			{"name", string.Empty}
		};

		SocialAuthSuccess("weibo", result);
	}

	static void WeiboLoginFailed()
	{
        SocialAuthFailed();
	}
	#endregion

	//  ███████  ██████  ██████  ████████
	//  ██      ██    ██ ██   ██    ██
	//  ███████ ██    ██ ██████     ██
	//       ██ ██    ██ ██   ██    ██
	//  ███████  ██████  ██   ██    ██
	#region ============= Card Sorting Logic ==========================

	public static void ResetSorting()
	{
		_sortInventoryType = SortType.NONE;
		_sortFriendsType = SortType.NONE;
		_sortHelpersType = SortType.NONE;
		_sortGalleryType = SortType.NONE;
		_sortGuildMembersType = SortType.NONE;
		_sortInventoryPurpose = SortCardsFor.NONE;
		_sortMerchandiseType = SortType.NONE;
		_sortMailContactType = SortType.NONE;
		_sortAllMaxType = SortType.NONE;
	}

	public static void SortMissionInventory(int targetExp)
	{
		runtimeData.sortedInventory = runtimeData.user.inventory.cards.Values.ToList<Card>();
		runtimeData.sortedInventory = runtimeData.sortedInventory.Where(
			card => !card.inUse
			&& !card.bookmark
			&& !(card.mergeExp < targetExp)
		).ToList<Card>();

		runtimeData.sortedInventory.Sort((x, y) => 
			(2 * (x.star > 3).CompareTo(y.star > 3)) + x.mergeExp.CompareTo(y.mergeExp)
		);
	}

	public static void SortIngreditentInventory()
	{
		runtimeData.sortedIngredientInventory = runtimeData.user.ingredientsInventory.ingredients.Values.ToList<Ingredient>();

		runtimeData.sortedIngredientInventory.Sort((x, y) =>
		{
			if (x.IngredientType == y.IngredientType)
			{
				if (x.IngredientSubTypeId == y.IngredientSubTypeId)
				{
					if (y.IngredientStar == x.IngredientStar)
					{
						if (x.IngredientElement == y.IngredientElement)
						{
							return x.MonsterId - y.MonsterId;
						}

						return x.IngredientElement - y.IngredientElement;
					}

					return x.IngredientStar - y.IngredientStar;
				}

				return x.IngredientSubTypeId - y.IngredientSubTypeId;
			}

			return x.IngredientType - y.IngredientType;
		}
		);
	}

	public static void ResetSortedInventory() 
	{
		if(runtimeData.user != null)
			SortInventory(_sortInventoryType, _sortInventoryPurpose, true, -1);			
	}

	#endregion
}
