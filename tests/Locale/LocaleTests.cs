// The locale as the program loads it: a fresh start runs the patch step (BootLoader), which downloads the
// server stand-in's patch files and then sets up SimpleLocale from the locale bundle among them.
using System;
using System.IO;
using System.Linq;
using System.Text;
using GameServer;
using UnityEngine;
using Xunit;

public class LocaleTests
{
	[Fact]
	public void FreshStartDownloadsThePatchAndLocaleGivesTheFilesText()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "locale-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
			// the shipped locale file, with one line of the test's own (a quoted text holding a comma)
			string shipped = File.ReadAllText(Path.Combine(SourceFolder(), "..", "..", "stubs", "GameServer", "patch", "_CSV", "LOCALE.csv"));
			_PatchWithLocale(server, shipped + "LABEL_TEST,,\"Ready, steady\"\r\n");
			Assert.Contains(server.Requests, p => p.EndsWith("patchInfo.json"));
			Assert.Contains(server.Requests, p => p.EndsWith(".unity3d"));
			Assert.Equal("OK", Locale.t("LABEL_OK"));
			Assert.Equal("Ready, steady", Locale.t("LABEL_TEST"));
			Assert.Equal("LABEL_NONE", Locale.t("LABEL_NONE"));
			EngineHost.RunFrames(60, 1f / 60f);   // the patch over, the content downloads look for their list
			Assert.Contains(server.Requests, p => p.EndsWith("dlc/info.json"));
		}
	}

	// a locale file whose last line has no line break: that last label is translated too
	[Fact]
	public void LocaleFileLastLineWithoutLineBreakIsTranslated()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "locale-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
			string shipped = File.ReadAllText(Path.Combine(SourceFolder(), "..", "..", "stubs", "GameServer", "patch", "_CSV", "LOCALE.csv"));
			_PatchWithLocale(server, shipped + "LABEL_LAST,,Last line");
			Assert.Equal("Last line", Locale.t("LABEL_LAST"));
		}
	}

	// A fresh start whose patch serves this locale file, run until the patch step is done.
	static void _PatchWithLocale(LocalGameServer server, string locale)
	{
		server.SetPatchFile("/_CSV/LOCALE", Encoding.UTF8.GetBytes(locale));
		ResourcesManager.PatchManager.Reset();
		Game.Destory();
		Program.Boot();
		// storage access is asked once a device (here once a process: an earlier test may have granted it), in the
		// words of the locale the APK holds, here none; a dialog an earlier test left hides first
		bool asked = !OBDEZA.PermissionController.GetInstance().IsPermissionGranted(OBDEZA.PermissionController.PermissionType.EXTERNAL_STORAGE);
		Program.Run(3, _ => { });
		if (asked)
		{
			for (int i = 0; i < 120 && !PopUpDialog.instance.GetComponentsInChildren<SingleButton>().Any(b => b.title_TM.text != ""); i++) EngineHost.Step(1f / 60f);
			SingleButton ok = PopUpDialog.instance.GetComponentsInChildren<SingleButton>().First(b => b.title_TM.text != "");
			Assert.Equal("LABEL_OK", ok.title_TM.text);
			ok.Tap();
		}
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && ResourcesManager.PatchManager.status != ResourcesManager.PatchManager.Status.DONE; ) EngineHost.Step(1f / 60f);

		Assert.True(ResourcesManager.PatchManager.status == ResourcesManager.PatchManager.Status.DONE, ResourcesManager.PatchManager.status + " " + string.Join(",", server.Requests));
	}

	static string SourceFolder([System.Runtime.CompilerServices.CallerFilePath] string source = "")
	{
		return Path.GetDirectoryName(source);
	}
}
