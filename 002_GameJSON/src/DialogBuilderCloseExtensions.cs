using System;

/// <summary>
/// RespondChecker's dialogs add buttons with a "close" switch (AddButton(label, action, close:
/// ...)): whether pressing the button closes the dialog, which DialogBuilder.AddButton calls
/// in_shouldHide. Calls without the name go to DialogBuilder.AddButton itself.
/// </summary>
public static class DialogBuilderCloseExtensions
{
	public static void AddButton(this DialogBuilder builder, string label, Action action, bool close)
	{
		builder.AddButton(label, action, false, close);
	}
}
