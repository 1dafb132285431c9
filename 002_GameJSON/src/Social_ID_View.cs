/*
 * Lets the player look up another player by numeric ID and send them a friend request. The
 * player's own ID is shown, and the friend ID is typed on the platform's touch keyboard. Update
 * polls that keyboard every frame, strips non-digits, caps the length, and rejects values above
 * int.MaxValue. Confirm validates the ID, searches for the player, and shows either an
 * already-friends dialog or a send-request dialog. Every outcome switches back to this view. The
 * static autoPopUpKeyboard flag stops the keyboard from reopening when the view is re-entered
 * after a search, and OnExit resets the flag.
 */
using UnityEngine;

public class Social_ID_View : View
{
	public const int MAXLENGTH = 12;

	/// <summary>
	/// Static so it survives the view switch done by Confirm; the search callback clears it and
	/// OnExit sets it back.
	/// </summary>
	public static bool autoPopUpKeyboard = true;

	private TouchScreenKeyboard keyboard;

	public ContainerObject container;

	public TextMesh myID_Title_TM;

	public TextMesh myID_TM;

	public TextMesh friendID_Title_TM;

	public TextMesh friendID_TM;

	/// <summary>
	/// Parsed ID from the typed digits; 0 means no valid ID has been entered.
	/// </summary>
	public int friendID;

	public TapButton textField;

	public Transform confirmButtonContainer_T;

	public TapButton wholeScreen;

	private SingleButton btn_OK;

	/// <summary>
	/// Raw keyboard text, then its cleaned digits after updateTM.
	/// </summary>
	public string str = string.Empty;

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		this._titleName = Locale.t("MENU_34");
	}

	public override bool ShouldEnterScene()
	{
		this.textField.onTap = (System.Action)System.Delegate.Combine(this.textField.onTap, new System.Action(this._OpenKeyboard));
		this.textField.onTap = (System.Action)System.Delegate.Combine(this.textField.onTap, (System.Action)delegate
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		});
		this.btn_OK = SingleButton.Create(this.confirmButtonContainer_T);
		this.btn_OK.SetUp(Locale.t("LABEL_OK"));
		this.btn_OK.onTap = delegate
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			this.Confirm();
		};
		this.wholeScreen.gameObject.SetActive(false);
		// The full-screen tap target starts hidden and is pushed far forward on z (-1500).
		this.wholeScreen.transform.localPosition = new Vector3(this.wholeScreen.transform.localPosition.x, this.wholeScreen.transform.localPosition.y, -1500f);
		this.myID_TM.text = Common.number(Game.runtimeData.user.uid);
		this.ResetNameField();
		return base.ShouldEnterScene();
	}

	public void Confirm()
	{
		// The displayed text, not friendID, decides emptiness; updateTM clears both together.
		if (this.friendID_TM.text.Length == 0)
		{
			new DialogBuilder(Locale.t("LABEL_71")).Show(false, null, false, false, null);
			return;
		}
		if (this.friendID == Game.runtimeData.user.uid)
		{
			PresetDialog.Create.Social_Cannot_Invite_Yourself().Show(false, null, false, false, null);
			return;
		}
		// The search runs inside a view switch, and each result dialog switches back to this view
		// when dismissed.
		ViewController.SwitchView(delegate
		{
			Game.SearchFriend(this.friendID, delegate(Helper helper)
			{
				Social_ID_View.autoPopUpKeyboard = false;
				ScrollMenuOptionRequest scrollMenuOptionRequest = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionRequest>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionRequest_Prefab);
				scrollMenuOptionRequest.Init(helper, false);
				if (this._IsFriend(helper.uid))
				{
					PresetDialog.Create.Social_Friend_Already(scrollMenuOptionRequest.gameObject, delegate
					{
						ViewController.SwitchView(this.viewIdentifier, null, null);
					}).Show(false, null, false, false, null);
				}
				else
				{
					PresetDialog.Create.Social_Send_Friend_Request(scrollMenuOptionRequest.gameObject, delegate
					{
						this._SendFriendRequest(helper, delegate
						{
							ViewController.SwitchView(this.viewIdentifier, null, null);
						});
					}, delegate
					{
						ViewController.SwitchView(this.viewIdentifier, null, null);
					}).Show(false, null, false, false, null);
				}
			}, delegate(int code)
			{
				PresetDialog.Create.Social_Incorrect_ID(delegate
				{
					ViewController.SwitchView(this.viewIdentifier, null, null);
				}).Show(false, null, false, false, null);
			});
		});
		// Runs right after the switch is started and also refreshes the OK button state.
		this._CloseKeyboard();
	}

	private void _SendFriendRequest(Helper helper, System.Action onComplete)
	{
		// The player's own capacity is checked first, then the target's; only if both have room is
		// the request sent, and onComplete reaches every path.
		if (Game.runtimeData.user.friendsCapacity <= Game.runtimeData.user.totalFriends)
		{
			PresetDialog.Create.Social_Friends_Full(onComplete).Show(false, null, false, false, null);
		}
		else if (helper.friendsCapacity <= helper.totalFriends)
		{
			PresetDialog.Create.Social_Target_Friends_Full(onComplete).Show(false, null, false, false, null);
		}
		else
		{
			Game.SendFriendRequest(helper.uid, delegate
			{
				PresetDialog.Create.Social_Send_Friend_Request_Complete(onComplete).Show(false, null, false, false, null);
			}, delegate(int errorCode)
			{
				// Any error code is reported as the target's request list being full.
				PresetDialog.Create.Social_Friend_Request_Target_List_Full(onComplete).Show(false, null, false, false, null);
			});
		}
	}

	private bool _IsFriend(int helperId)
	{
		using (System.Collections.Generic.List<Helper>.Enumerator enumerator = Game.runtimeData.friends.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Helper helper = enumerator.Current;
				// Entries whose isFriend is false do not count, even with a matching uid.
				if (helper.isFriend && helper.uid == helperId)
				{
					bool result = true;
					return result;
				}
			}
		}
		return false;
	}

	public override void OnEnterDidFinish()
	{
		if (Social_ID_View.autoPopUpKeyboard)
		{
			this._OpenKeyboard();
		}
		base.OnEnterDidFinish();
	}

	public override float OnEnter()
	{
		// Recentres the container vertically on the safe-area centre, keeping its x and z.
		this.container.gameObject.transform.parent.position = new Vector3(this.container.gameObject.transform.parent.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, this.container.gameObject.transform.parent.position.z);
		this.container.OnEnter(null);
		return base.OnEnter();
	}

	public override float OnExit()
	{
		this.container.OnExit(null);
		Social_ID_View.autoPopUpKeyboard = true;
		return base.OnExit();
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.SOCIAL_FRIENDMENU, null, null);
	}

	private void Update()
	{
		if (this.keyboard != null)
		{
			// Text is read every frame while the keyboard exists; after closing on done, this
			// frame's text is still processed below.
			this.str = this.keyboard.text;
			if (this.keyboard.done)
			{
				this._CloseKeyboard();
			}
			if (this.str.Length > 0)
			{
				this.updateTM();
			}
			else
			{
				this.friendID = 0;
				this.friendID_TM.text = string.Empty;
			}
		}
	}

	public void ResetNameField()
	{
		this.friendID = 0;
		this.str = string.Empty;
		this.friendID_TM.text = this.str;
	}

	private string RemoveNonNumChar(string origin)
	{
		string digits = string.Empty;
		for (int i = 0; i < origin.Length; i++)
		{
			// Only ASCII 0–9 survive, e.g. "12a-3" becomes "123".
			if (origin[i] == '0' || origin[i] == '1' || origin[i] == '2' || origin[i] == '3' || origin[i] == '4' || origin[i] == '5' || origin[i] == '6' || origin[i] == '7' || origin[i] == '8' || origin[i] == '9')
			{
				digits += origin[i];
			}
		}
		return digits;
	}

	public void updateTM()
	{
		this.str = this.RemoveNonNumChar(this.str);
		if (this.str.Length > 12)
		{
			// Keeps the first 12 digits, so ulong.Parse below cannot overflow.
			this.str = this.str.Remove(12, this.str.Length - 12);
		}
		if (string.IsNullOrEmpty(this.str))
		{
			this.friendID = 0;
			this.friendID_TM.text = string.Empty;
		}
		else
		{
			ulong enteredId = ulong.Parse(this.str);
			// Compares as ulong so IDs longer than int can hold don't throw; e.g. "3000000000"
			// exceeds 2147483647 and clears the field.
			ulong maxId = ulong.Parse(int.MaxValue.ToString());
			if (enteredId <= maxId)
			{
				this.friendID = int.Parse(this.str);
				this.friendID_TM.text = Common.number(this.friendID);
			}
			else
			{
				this.friendID = 0;
				this.friendID_TM.text = string.Empty;
			}
		}
	}

	private void _OpenKeyboard()
	{
		// Reopens with the current ID prefilled so editing continues from it.
		this.keyboard = TouchScreenKeyboard.Open((this.friendID != 0) ? this.friendID.ToString() : string.Empty, TouchScreenKeyboardType.NumberPad);
	}

	private void _CloseKeyboard()
	{
		if (this.keyboard != null)
		{
			this.keyboard.active = false;
			this.keyboard = null;
		}
		this.checkOK();
	}

	public void checkOK()
	{
		// OK is blocked while nothing valid is shown; this runs only when the keyboard is closed.
		if (this.friendID_TM.text.Length > 0)
		{
			this.btn_OK.IsBlocked = false;
		}
		else
		{
			this.btn_OK.IsBlocked = true;
		}
	}
}
