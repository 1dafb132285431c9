/// <summary>
/// One choice of the guild war's stamina dialog (GuildWarfare_UseStaminaOption_Prefab): the same option as the
/// lucky-draw friend option (icon, title, message, selected look), joined to it.
/// </summary>
public class GuildWarfare_UseStamina_Option : LuckyDrawFriendOption {
}
