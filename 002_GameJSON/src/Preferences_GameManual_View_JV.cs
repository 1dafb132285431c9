/*
 * Builds the game-manual menu as a list with one entry per consecutive HELP_n locale key. Tapping
 * an entry stores its title and index in shared runtime data and then switches to the manual sub
 * view. A rune-tutorial entry is placed just before HELP_5. The second class shows
 * runtime-supplied text in a big scroll message under a runtime-supplied title.
 */
using UnityEngine;

public class Preferences_GameManual_View : ListView
{
    /// <summary>
    /// Static so the list's scroll position survives leaving and re-creating this view.
    /// </summary>
    private static float _storedPosition = 0;

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        _titleName = Locale.t("MENU_25");

        var adapter = new ListViewAdapter();
        // Stops at the first missing key, so a gap ends the list: with HELP_1 to HELP_7 present
        // and HELP_8 absent, seven help items are added.
        for (int i = 1; SimpleLocale.dict.ContainsKey($"HELP_{i}"); i++)
        {
            if (i == 4)
                AddItemToAdapter(adapter, i);
            else
            {
                // Adds the tutorial entry only when HELP_5 exists, placing it right before that
                // help item.
                if (i == 5)
                    adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("MENU_165"), false), () => 
                    {
                        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                        DialogBuilder builder = new DialogBuilder();
                        builder.SetMessage(Locale.t("DIALOG_394"));

                        builder.AddButton(Locale.t("LABEL_OK"), () =>
                        {
                            // Runs only on OK; Cancel just closes the dialog.
                            Game.Config.runeTutorialPlayed = true;
                            RuneTutorialController.StartTutorial();
                            ViewController.SwitchView(ViewIndex.RUNES_TAB_LIST);
                        });
                        builder.AddButton(Locale.t("LABEL_CANCEL"));
                        builder.Show();
                    } );
                AddItemToAdapter(adapter, i);
            }
        }

        // The callback writes every scroll change back to the static field, and the Setup call
        // below restores from it.
        listPrefab = ListPrefab.Create(transform, (position) => _storedPosition = position);
        listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionBasic_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35);
    }

    private void AddItemToAdapter(ListViewAdapter adapter, int index)
    {
        // The index is a parameter, so each closure keeps its own number rather than sharing the
        // loop variable.
        adapter.Add(new ScrollMenuOptionBasic.Content(Locale.t($"HELP_{index}"), false), () =>{
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            // The sub view reads these two fields, so they must be set before the view switch.
            Game.runtimeData.manual_SubTitle = Locale.t($"HELP_{index}");
            Game.runtimeData.manual_Sub_Type = index;
            ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_SUB);
        } );
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
        base.BackPressed();
    }

    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
    }
}

public class Preferences_GameManualContent_View : View
{
    private ScrollMessage _scrollMessage;


    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);

        _titleName = Game.runtimeData.manual_ContentTitle;
	}

    public override bool ShouldEnterScene()
    {
        _scrollMessage = ScrollMessage.CreateBig();
		// Reads text that must already be placed in runtime data before this view is entered.
		_scrollMessage.Setup(Game.runtimeData.scrollText, DialogBuilder.ScrollTextAlign.Left);

		_scrollMessage.transform.parent = transform;
        _scrollMessage.transform.localPosition = new Vector3(320f, -480f, -50f);

		_scrollMessage.container.transform.localPosition = new Vector3(_scrollMessage.container.ORIGIN_X, 0, 0);

		// Moves only the lower mask's y by a fixed offset, keeping its x and z.
		_scrollMessage.lowerMask.transform.localPosition = new Vector3(_scrollMessage.lowerMask.transform.localPosition.x, _scrollMessage.lowerMask.transform.localPosition.y + Common.PREFERENCES_GAME_MANUAL_CONTENT_BOTTOM_MASK, _scrollMessage.lowerMask.transform.localPosition.z);

        return base.ShouldEnterScene();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.PREFERENCES_GAME_MANUAL_SUB);

        base.BackPressed();
    }

    public override float OnEnter()
    {
        // The scroll message exists only after ShouldEnterScene has run.
        if (_scrollMessage != null)
            _scrollMessage.OnEnter();

        return base.OnEnter();
    }

    public override float OnExit()
    {
        if (_scrollMessage != null)
            _scrollMessage.OnExit();

        return base.OnExit();
    }
}
