/*
 * Lets the player enter a room code on the touch keyboard and join a multiplayer room with it.
 * Update polls the open keyboard every frame, uppercases its text and passes it through updateTM
 * into name_TC; Confirm then sends whatever name_TC shows to MPLobbyLogic.JoinRoomByCode. The
 * static autoPopUpKeyboard flag links the entry steps: ShouldEnterScene clears it when a ROOM_ID
 * parameter prefills the code, OnEnterDidFinish opens the keyboard only while it is set, and
 * OnExit sets it back.
 */
using System;
using System.Linq;
public class MultiPlay_SearchRoom_View : View
{
	public const int MAXLENGTH = 8;

	private UnityEngine.TouchScreenKeyboard keyboard;

	public string str = string.Empty;

	public TextContent instruction_TC;

	public TextContent name_TC;

	public Button textField;

	public Button wholeScreen;

	public UnityEngine.Transform confirmButtonContainer_T;

	public ContainerObject container;

	public static bool autoPopUpKeyboard = true;

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		this._titleName = Locale.t("MENU_146");
		this.textField.onTap += delegate
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		};
		this.textField.onTap += new System.Action(this._OpenKeyboard);
		this.instruction_TC.Text = Locale.t("LABEL_552");
		this.name_TC.textmesh.anchor = UnityEngine.TextAnchor.MiddleCenter;
		SingleButton singleButton = SingleButton.Create(this.confirmButtonContainer_T);
		singleButton.SetUp(Locale.t(singleButton.title_TM.text));
		singleButton.onTap += new System.Action(this.Confirm);
		singleButton.onTap += delegate
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		};
		this.wholeScreen.gameObject.SetActive(false);
		// Only z changes, to -1500; x and y keep their current values.
		this.wholeScreen.transform.localPosition = new UnityEngine.Vector3(this.wholeScreen.transform.localPosition.x, this.wholeScreen.transform.localPosition.y, -1500f);
	}

	public void SetHeader()
	{
		MenuLayerMultiPlayHeader.UpdateInfo("------", Game.runtimeData.user.multiplayRecordData.scores.ToString(), Game.runtimeData.user.multiplayRecordData.wins.ToString(), Game.runtimeData.user.multiplayRecordData.currentStreak.ToString(), true, Game.runtimeData.user.multiplayGroup, Game.runtimeData.user.multiplaySubGroup);
		MenuLayerMultiPlayHeader.SetShareButton(false);
	}

	private void Update()
	{
		if (this.keyboard != null)
		{
			// The whole keyboard text is re-read each frame, so any cleanup updateTM applied to
			// str is replaced by the raw text on the next frame.
			this.str = this.keyboard.text.ToUpperInvariant();
			if (this.str.Length > 0)
			{
				this.updateTM();
			}
			else
			{
				this.name_TC.Text = string.Empty;
			}
			// After the user finishes, the keyboard is released, but name_TC keeps the last
			// cleaned text for Confirm.
			if (this.keyboard.done)
			{
				this._CloseKeyboard();
			}
		}
	}

	public void updateTM()
	{
		// Cleanup order: newlines removed, ends trimmed, emoji and HTML stripped, then cut to
		// Core.Config.nameLength by the header name's text component; for example " ab\n" typed
		// becomes "AB".
		if (this.str.Contains("\n"))
		{
			this.str = this.str.Replace("\n", string.Empty);
		}
		this.str = this.str.Trim();
		this.str = Common.RegexReplaceEmoji(this.str);
		this.str = Common.RegexReplaceHTML(this.str);
		this.name_TC.Text = MenuLayer.GetHeader().name_TM.GetComponent<TextContent>().GetStringWithinLength(this.str, Core.Config.nameLength);
	}

	private void _OpenKeyboard()
	{
		this.keyboard = UnityEngine.TouchScreenKeyboard.Open(string.Empty, UnityEngine.TouchScreenKeyboardType.Default, false);
	}

	private void _CloseKeyboard()
	{
		if (this.keyboard != null)
		{
			this.keyboard.active = false;
			this.keyboard = null;
		}
	}

	public void Confirm()
	{
		// The check reads the displayed text, not str; on empty input a dialog appears and the
		// keyboard stays open.
		if (this.name_TC.Text.Length == 0)
		{
			new DialogBuilder(Locale.t("LABEL_553")).Show(false, null, false, false, null);
		}
		else
		{
			string roomCode = this.name_TC.Text;
			MPLobbyLogic.GetInstance().JoinRoomByCode(roomCode);
			this._CloseKeyboard();
		}
	}

	public void ResetNameField()
	{
		this.name_TC.Text = string.Empty;
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.MULTIPLAY_NORMALMENU, null, null);
		base.BackPressed();
	}

	public override void RightPressed()
	{
		base.RightPressed();
		this.Confirm();
	}

	public override bool ShouldEnterScene()
	{
		// A full inventory blocks entry; the callback switches back to this view after the
		// requirement is handled.
		if (Game.runtimeData.user.inventory.isAnyOneFull)
		{
			new InventoryRequire(delegate
			{
				ViewController.SwitchView(this.viewIdentifier, null, null);
			});
			return false;
		}
		this.ResetNameField();
		// A passed ROOM_ID fills in the code and turns off the automatic keyboard for this entry.
		string text = this.fgf.paramObject<string>("ROOM_ID");
		if (!string.IsNullOrEmpty(text))
		{
			this.name_TC.Text = text;
			MultiPlay_SearchRoom_View.autoPopUpKeyboard = false;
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
		if (MultiPlay_SearchRoom_View.autoPopUpKeyboard)
		{
			this._OpenKeyboard();
		}
		base.OnEnterDidFinish();
	}

	public override float OnExit()
	{
		this.container.OnExit(0f, 0f, 0f, 0f, null);
		// Resetting here makes the next entry without a ROOM_ID open the keyboard again.
		MultiPlay_SearchRoom_View.autoPopUpKeyboard = true;
		return base.OnExit();
	}
}
