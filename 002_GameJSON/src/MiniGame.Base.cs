/// <summary>
/// The base the mini-games imply: CommonSpecialMiniGame's kinds (CrashFever_Minigame,
/// TapSameBubble_Minigame) create and remove their pieces with Instantiate/Destroy unqualified,
/// so MiniGame is a UnityEngine.Object (its first-commit declaration names no base).
/// </summary>
public abstract partial class MiniGame : UnityEngine.Object
{
}
