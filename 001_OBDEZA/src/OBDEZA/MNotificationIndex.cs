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

		/// <summary>
		/// COUNT equals the number of entries above, so it must stay last.
		/// </summary>
		COUNT,
	}
}
