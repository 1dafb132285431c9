using System;

/// <summary>
/// Shorter forms some older views call: the merchandise sort without forcing, and claiming all
/// rewards of a type from every category (the history view has no category pages).
/// </summary>
public partial class Game
{
	public static void SortMerchandise(SortType type)
	{
		SortMerchandise(type, false);
	}

	/// <summary>
	/// Category 0: every category.
	/// </summary>
	public static void ClaimAllReawrd(Action<string> onSuccess, Action onFail, int rewardType)
	{
		ClaimAllReawrd(onSuccess, onFail, rewardType, 0);
	}
}
