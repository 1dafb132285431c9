/*
 * Runs the co-op screen where the player types a room code on the touch keyboard and joins that
 * room. Update polls the open keyboard each frame. It uppercases the text and passes it through
 * updateTM, which cleans and shortens it into name_TC. Confirm sends name_TC's text, not str, to
 * MPLobbyLogic. ShouldEnterScene clears the field and can prefill it from a ROOM_ID param, which
 * also clears the static autoPopUpKeyboard flag. OnEnterDidFinish reads that flag to decide
 * whether to open the keyboard, and OnExit sets it back to true.
 */
using System;
using UnityEngine;

public class CoopPlay_SearchRoom_View : View
{

	public const int MAXLENGTH = 8;

	/// <summary>
	/// Non-null only while a keyboard is open. Update polls it only then, and _CloseKeyboard sets
	/// it back to null.
	/// </summary>
	private TouchScreenKeyboard keyboard;
	public TextContent instruction_TC;
	public TextContent name_TC;
	public Button textField;
	public Button wholeScreen;

	public Transform confirmButtonContainer_T;

	public ContainerObject container;

	/// <summary>
	/// Latest uppercased keyboard text after cleaning. What is shown and sent is the shortened copy
	/// in name_TC.
	/// </summary>
	public string str = String.Empty;

	/// <summary>
	/// Static, so its value carries over between entries to this view.
	/// </summary>
	public static bool autoPopUpKeyboard = true;

	public CoopPlay_SearchRoom_View()
	{
	}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		this._titleName = Locale.t("MENU_146");
		// Two handlers share the tap: the click sound first, then the keyboard opens.
		this.textField.onTap += delegate()
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK, string.Empty);
		};
		this.textField.onTap += new Action(this._OpenKeyboard);
		this.instruction_TC.Text = Locale.t("LABEL_552");
		this.name_TC.textmesh.anchor = TextAnchor.MiddleCenter;
		SingleButton singleButton = SingleButton.Create(this.confirmButtonContainer_T);
		singleButton.SetUp(Locale.t(singleButton.title_TM.text));
		singleButton.onTap += new Action(this.Confirm);
		singleButton.onTap += delegate
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK, string.Empty);
		};
		this.wholeScreen.gameObject.SetActive(false);
		this.wholeScreen.transform.localPosition = new Vector3(this.wholeScreen.transform.localPosition.x, this.wholeScreen.transform.localPosition.y, -1500f);
	}

	public void SetHeader()
	{
		MenuLayer.GetHeader().SetCoorp(true);
		MenuLayerMultiPlayHeader.UpdateInfo("------", Game.runtimeData.user.multiplayRecordData.scores.ToString(), Game.runtimeData.user.multiplayRecordData.wins.ToString(), Game.runtimeData.user.multiplayRecordData.currentStreak.ToString(), true, Game.runtimeData.user.multiplayGroup, Game.runtimeData.user.multiplaySubGroup);
		MenuLayerMultiPlayHeader.SetShareButton(false);
	}

	private void Update()
	{
		if (this.keyboard != null)
		{
			// Example: keyboard text "ab\n12 " becomes "AB\n12 ", and updateTM then turns it into
			// "AB12".
			this.str = this.keyboard.text.ToUpperInvariant();
			// Empty input clears the label directly and skips updateTM.
			if (this.str.Length <= 0)
			{
				this.name_TC.Text = string.Empty;
			}
			else
			{
				this.updateTM();
			}
			// When the user finishes typing, the keyboard is closed and polling stops; Confirm is
			// not called here.
			if (this.keyboard.done)
			{
				this._CloseKeyboard();
			}
		}
	}

	public void updateTM()
	{
		if (this.str.Contains("\n"))
		{
			this.str = this.str.Replace("\n", string.Empty);
		}
		this.str = this.str.Trim();
		this.str = Common.RegexReplaceEmoji(this.str);
		this.str = Common.RegexReplaceHTML(this.str);
		// The header name label's GetStringWithinLength with Core.Config.nameLength decides the
		// displayed text, so it may be shorter than str.
		this.name_TC.Text = MenuLayer.GetHeader().name_TM.GetComponent<TextContent>().GetStringWithinLength(this.str, Core.Config.nameLength);
	}

	private void _OpenKeyboard()
	{
		// The keyboard starts with empty text, so the next Update clears name_TC, including any
		// ROOM_ID prefill.
		this.keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false);
	}

	private void _CloseKeyboard()
	{
		if (this.keyboard != null)
		{
			// Hides the keyboard, and dropping the reference stops Update from overwriting
			// name_TC.
			this.keyboard.active = false;
			this.keyboard = null;
		}
	}

	public void Confirm()
	{
		// Checks the cleaned display text, so input made only of whitespace, newlines, emoji or
		// HTML that cleaning removes counts as empty.
		if (this.name_TC.Text.Length == 0)
		{
			new DialogBuilder(Locale.t("LABEL_553")).Show(false, null, false, false, null);
		}
		else
		{
			string text = this.name_TC.Text;
			MPLobbyLogic.GetInstance().JoinRoomByCode(text);
			this._CloseKeyboard();
		}
	}

	public void ResetNameField()
	{
		this.name_TC.Text = string.Empty;
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS, string.Empty);
		ViewController.SwitchView(ViewIndex.COOPPLAY_NORMALMENU, null, null);
		base.BackPressed();
	}

	public override void RightPressed()
	{
		base.RightPressed();
		this.Confirm();
	}

	public override bool ShouldEnterScene()
	{
		// With a full inventory, entry is refused for now; the InventoryRequire callback switches
		// back to this view.
		if (Game.runtimeData.user.inventory.isAnyOneFull)
		{
            new InventoryRequire(delegate {
                ViewController.SwitchView(this.viewIdentifier, null, null);
            });
            return false;
		}
		this.ResetNameField();
		// A ROOM_ID param prefills the code and stops the keyboard from opening on entry.
		string param = this.fgf.paramObject<string>("ROOM_ID");
		if (!string.IsNullOrEmpty(param))
		{
			this.name_TC.Text = param;
			CoopPlay_SearchRoom_View.autoPopUpKeyboard = false;
		}
		this.SetHeader();
		return base.ShouldEnterScene();
	}

	public override float OnEnter()
	{
		this.container.OnEnter(0f, 0f, 0f, 0f, null);
		return base.OnEnter();
	}

	public override void OnEnterDidFinish()
	{
		// The keyboard opens only after the enter transition has finished.
		if (CoopPlay_SearchRoom_View.autoPopUpKeyboard)
		{
			this._OpenKeyboard();
		}
		base.OnEnterDidFinish();
	}

	public override float OnExit()
	{
		// The co-op header is kept only while the next view falls inside the COOPPLAY_LOBBY to
		// COOPPLAY_TEAM_SELECTION_MULTI range of the enum. This depends on the order of the ViewIndex
		// values.
		if (ViewController.nextViewIndex < ViewIndex.COOPPLAY_LOBBY || ViewController.nextViewIndex > ViewIndex.COOPPLAY_TEAM_SELECTION_MULTI)
		{
			MenuLayer.GetHeader().SetCoorp(false);
		}
		this.container.OnExit(0f, 0f, 0f, 0f, null);
		// Resets so the next entry opens the keyboard unless a ROOM_ID is passed again.
		CoopPlay_SearchRoom_View.autoPopUpKeyboard = true;
		return base.OnExit();
	}

}
