/*
 * Share dialog modes, numbered from Automatic (0) to FeedWeb (6) in declaration order.
 */
namespace Prime31
{
	public enum FacebookShareDialogMode
	{
		Automatic,
		Native,
		ShareSheet,
		Browser,
		Web,
		FeedBrowser,
		FeedWeb
	}
}
