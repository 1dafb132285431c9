using System;

public partial class Game
{
	/// <summary>
	/// The game's shared dialogs: the patch progress dialog (driven by PatchManager's events in
	/// AttachUIEvents) and the general scroll-text dialog. The patcher keeps the state it was
	/// last given; nothing is drawn.
	/// </summary>
	public static class UI
	{
		public static class Dialog
		{
			public static class Patcher
			{
				public static bool visible { get; private set; }
				public static bool completed { get; private set; }
				public static int downloaded { get; private set; }
				public static int total { get; private set; }
				public static string currentName { get; private set; } = string.Empty;
				public static ResourcesManager.BundleManager.BundleDownloader.Error lastError { get; private set; } = ResourcesManager.BundleManager.BundleDownloader.Error.NONE;
				public static URLRequest lastErrorRequest { get; private set; }

				public static void ShowProgress()
				{
					visible = true;
					completed = false;
				}

				public static void HideProgress()
				{
					visible = false;
				}

				/// <summary>
				/// Downloaded and total are bundle counts; name is the bundle being fetched.
				/// </summary>
				public static void SetProgress(int downloaded, int total, string name)
				{
					Patcher.downloaded = downloaded;
					Patcher.total = total;
					Patcher.currentName = name ?? string.Empty;
				}

				/// <summary>
				/// The patch finished while the patch mini-game was showing: the progress is full and
				/// the mini-game may end.
				/// </summary>
				public static void PatcherComplete()
				{
					completed = true;
					downloaded = total;
					Patcher_MiniGame_View.overRideShowPatcher = false;
					visible = false;
				}

				public static void ShowError(ResourcesManager.BundleManager.BundleDownloader.Error error, URLRequest request)
				{
					lastError = error;
					lastErrorRequest = request;
					DialogBuilder dialog = new DialogBuilder();
					dialog.SetTitle(Locale.t("DIALOG_135"));
					dialog.SetMessage(error.ToString());
					dialog.AddButton(Locale.t("LABEL_OK"), null);
					dialog.Show();
				}

				/// <summary>
				/// Not enough disk space for the patch: onConfirm runs when the player confirms.
				/// </summary>
				public static void ShowDiskFull(Action onConfirm)
				{
					lastError = ResourcesManager.BundleManager.BundleDownloader.Error.DISK_FULL;
					DialogBuilder dialog = new DialogBuilder();
					dialog.SetTitle(Locale.t("DIALOG_135"));
					dialog.AddButton(Locale.t("LABEL_OK"), onConfirm);
					dialog.Show();
				}
			}

			public static class General
			{
				/// <summary>
				/// A dialog with a scrolling text; onClose runs when the player closes it.
				/// </summary>
				public static void ScrollText(string text, Action onClose)
				{
					DialogBuilder dialog = new DialogBuilder();
					dialog.SetScrollText(text, true);
					dialog.AddButton(Locale.t("LABEL_OK"), onClose);
					dialog.Show();
				}
			}
		}
	}
}
