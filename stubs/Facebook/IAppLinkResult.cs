// Stands in for the Facebook SDK for Unity: the result of fetching the app link the game was opened
// with (IAppLinkResult; the game names it without the SDK's namespace). Sign-in is not done here, so
// the SDK never hands one over; the game's own code keeps and reads what it gets.
public interface IAppLinkResult
{
	// The link the app was opened with, and the link's target and referrer.
	string Url { get; }
	string TargetUrl { get; }
	string Ref { get; }

	// As for every SDK result: the error text (empty when none), the raw answer, whether the user
	// cancelled.
	string Error { get; }
	string RawResult { get; }
	bool Cancelled { get; }
}
