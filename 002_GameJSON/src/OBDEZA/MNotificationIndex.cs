/*
 * Identifiers for notifications about gameplay, downloads, multiplayer connection and card skins.
 */
namespace OBDEZA
{
    public enum MNotificationIndex
    {
        GamePlay_EnterGame,
        GamePlay_ExitGame,
        GamePlay_MonsterMerged,
        GamePlay_MonsterSplitted,
        SN_IconDownloadCompleted,
        Multiplay_Connected,
        Multiplay_Disconnected,
        CardIcon_SkinChange,
        /// <summary>
        /// Equals 8, the number of entries declared before it.
        /// </summary>
        COUNT,
    }
}
