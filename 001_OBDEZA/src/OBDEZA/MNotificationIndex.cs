namespace OBDEZA
{
	public enum MNotificationIndex
	{
		GamePlay_EnterGame = 0,
		GamePlay_ExitGame,
		GamePlay_MonsterMerged,
		GamePlay_MonsterSplitted,
		SN_IconDownloadCompleted,
		Multiplay_Connected,
		Multiplay_Disconnected,
		CardIcon_SkinChange,
		// Posted by the menus, multiplayer and social code (named where they register and post).
		AVG_CARD_INFO,
		GET_SOCIAL_IM_PIC,
		UPDATE_INGREDIENTS_DESPOSIBLE,
		CardListDidModify,
		GAME_OVER,
		RETRY_SUCCESS,
		HelperCardChanged,
		LOAD_USER_IM_PIC_SUCCESS,
		LoadUserIconComplete,
		SNP_GETUSERINFO_DONE,
		SOCIAL_USERINFO_DONE,
		// Posted when a user's picture has been downloaded (ImPicManager).
		IM_DOWNLOAD_FINISH,

		/// <summary>
		/// COUNT equals the number of entries above, so it must stay last.
		/// </summary>
		COUNT,
	}
}
