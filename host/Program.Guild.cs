// What the guild's screens show of the guild, printed as it changes: on GUILD_MAIN the guild
// header's name, the announcement shown and the leader's edit buttons that stand; on the texts' edit screens their title
// and text; on the guild's options panel its rename button and options (ScrollMenuOptionCardOption titles); a cutscene's
// message (the leader's red rewards to send, the coins of those claimed).
using System;
using System.Linq;
using UnityEngine;

public class GuildWatch
{
	string _shown;

	// The red reward pop-up's buttons: each its own object beside the others (its amount's minus, plus, +10 and clear
	// above, the OK and the close below), in front of the pop-up.
	public static void RedRewardPopUpButtons()
	{
		GameObject prefab = (GameObject)Resources.Load("Prefabs/" + ResourcesManager.PrefabLoader.ID.GuildRedRewardPopUpDialog_Prefab);
		GuildRedRewardPopUpDialog popUp = prefab.GetComponent<GuildRedRewardPopUpDialog>();
		string[] names = { "minusBtn", "plusBtn", "addTenBtn", "clearBtn", "confirmBtn", "closeBtn" };
		for (int i = 0; i < names.Length; i++)
		{
			GameObject button = new GameObject(names[i]);
			button.transform.parent = prefab.transform;
			button.transform.localPosition = new Vector3(-300f + 150f * (i % 4), i < 4 ? 100f : -100f, -10f);
			typeof(GuildRedRewardPopUpDialog).GetField(names[i]).SetValue(popUp, Placeholders.Add(button, typeof(Button)));
			button.AddComponent<BoxCollider>().size = new Vector3(100f, 60f, 1f);
		}
	}

	// The pop-up puts itself at (-9465, -10445, -6900), where a camera of the scene (not written) shows it: it is brought
	// to the menu layer's pop-up container, in front of the views, and printed as its amount changes.
	static string RedRewardPopUp()
	{
		GuildRedRewardPopUpDialog popUp = UnityEngine.Object.FindObjectsOfType<GuildRedRewardPopUpDialog>().FirstOrDefault(p => p.gameObject.activeInHierarchy);
		if (popUp == null) return null;
		if (popUp.transform.position == new Vector3(-9465f, -10445f, -6900f))
		{
			popUp.transform.parent = MenuLayer.GetInstance()._menuContainer_T;
			popUp.transform.localPosition = Vector3.zero;
		}
		return "red reward to " + popUp.name_TC.Text + ": " + popUp.currAmount_TC.Text + ", remain " + popUp.remaining_TC.Text;
	}

	public void Check(int frame, Action<string> print)
	{
		string shown = RedRewardPopUp();
		View current = ViewController.isEnable() && ViewController.switchFlowStep == ViewController.SwitchFlowStep.STAND_BY ? ViewController.currentView : null;
		Guild_Main_View main = current as Guild_Main_View;
		if (main != null)
		{
			MenuLayerGuildHeader header = UnityEngine.Object.FindObjectsOfType<MenuLayerGuildHeader>().FirstOrDefault();
			ScrollMessage message = main.announcement_Message.textRoot.GetComponentsInChildren<ScrollMessage>().LastOrDefault();
			shown = "guild \"" + (header != null ? header.guildName_TC.Text : "") + "\": announcement \"" + (message != null ? message.text_TM.text : "") + "\""
				+ (main.announcementEdit_Btn.gameObject.activeSelf ? " [announcementEdit_Btn]" : "")
				+ (main.fixAnnouncementEdit_Btn.gameObject.activeSelf ? " [fixAnnouncementEdit_Btn]" : "");
		}
		Guild_EditAnnouncement_View announcement = current as Guild_EditAnnouncement_View;
		if (announcement != null) shown = "guild text [" + current.titleBar.mainTitle.Text + "] \"" + announcement.scrollMessage.text_TM.text + "\"";
		Guild_EditDescription_View description = current as Guild_EditDescription_View;
		if (description != null) shown = "guild text [" + current.titleBar.mainTitle.Text + "] \"" + description.scrollMessage.text_TM.text + "\"";
		GuildOptionPanel panel = UnityEngine.Object.FindObjectsOfType<GuildOptionPanel>().FirstOrDefault(p => p.gameObject.activeInHierarchy);
		if (panel != null)
			shown = "guild options" + (panel.nameChange_Btn.gameObject.activeSelf ? " [nameChange_Btn]" : "") + " "
				+ string.Join(" ", panel.optionsContainer_GO.GetComponentsInChildren<ScrollMenuOptionCardOption>().Select(o => "[" + o.title_TM.text + "]"));
		CutsceneAnimationCanvas cutscene = UnityEngine.Object.FindObjectsOfType<CutsceneAnimationCanvas>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
		if (cutscene != null) shown = "cutscene \"" + cutscene.message_TC.Text + "\"";
		if (shown != null && shown != _shown) print("frame " + frame + ": " + shown.Replace("\n", "\\n"));   // a text's lines on one line
		_shown = shown;
	}
}
