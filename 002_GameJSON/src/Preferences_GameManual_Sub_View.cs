/*
 * Lists the help topics of the manual section chosen earlier, whose type and title come from
 * runtime data. Topic keys follow HELP_<type>_<n>. Tapping a topic stores its title and body text
 * in runtime data and opens the content view.
 */
using TOS;

public class Preferences_GameManual_Sub_View : ListView
{
	private static float _storedPosition;

	public override void Setup(ViewData data = null)
	{
		base.Setup(data);
		_titleName = Game.runtimeData.manual_SubTitle;

		ListViewAdapter listViewAdapter = new ListViewAdapter();
		int manual_Sub_Type = Game.runtimeData.manual_Sub_Type;
		int topicNumber = 1;
		// Counts up from 1 and stops at the first missing key. For type 3 it adds HELP_3_1,
		// HELP_3_2 and so on, so a gap in the numbering ends the list.
		while (SimpleLocale.dict.ContainsKey("HELP_" + manual_Sub_Type + "_" + topicNumber))
		{
			AddItemToAdapter(listViewAdapter, "HELP_" + manual_Sub_Type + "_" + topicNumber);
			topicNumber++;
		}
		listPrefab = ListPrefab.Create(base.transform, delegate(float position)
		{
			_storedPosition = position;
		});
		listPrefab.Setup(listViewAdapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionBasic_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35f);
	}

	private void AddItemToAdapter(ListViewAdapter adapter, string helpItem)
	{
		adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t(helpItem), false), delegate
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			Game.runtimeData.manual_ContentTitle = Locale.t(helpItem);
			// The body text key is the topic key with "_1" appended, e.g. HELP_3_2_1.
			Game.runtimeData.scrollText = Locale.t(helpItem + "_1");
			ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT);
		});
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL);
		base.BackPressed();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
	}
}
