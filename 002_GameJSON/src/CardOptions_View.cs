/*
 * Runs one shared overlay that shows an information panel for a user and card, a rune, an essence
 * or a helper, with a vertical list of option buttons below it. The overlay slides in and out with
 * iTween. Static Prompt methods forward to the instance that Start registers, so Start must run
 * before any of them. Each private _Prompt variant sets the panel flags, the options and the extra
 * buttons, then starts _PromptFlow, which builds the buttons, stacks the panels and animates the
 * overlay in. Dismiss runs _DismissFlow, which animates it out. _promptBlock stays true while
 * either animation runs. An AVG_CARD_INFO notification refreshes the card on show when its id
 * matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TOS;
using UnityEngine;

/// <summary>
/// Implements the notification observer so that Start can register for AVG_CARD_INFO and
/// HandleNotification can refresh the shown card.
/// </summary>
public class CardOptions_View : MonoBehaviour, OBDEZA.IMNotificationObserver
{
	/// <summary>
	/// One row in the option list. Each constructor fills a different subset of fields, and unset
	/// fields keep their defaults (0, null, empty string), which _PromptFlow still passes to the
	/// button. dismiss defaults to true, so a tap closes the overlay unless the caller passes
	/// false.
	/// </summary>
	public class Option
	{
		/// <summary>
		/// _PromptFlow replaces this delegate with a combined one that adds a click sound and, when
		/// dismiss is true, a call to _Dismiss.
		/// </summary>
		public Action action;

		public string title;

		public bool dismiss;

		public int badgeCount;

		public GameObject go2Add;

		public int replacementID;

		public int evolvReplacementCount;

		public string badgeMessage = string.Empty;

		public string color = string.Empty;

		// primaryButton: GuildWarfare_SelectHelper_View marks its choosing option; no option button here is drawn
		// apart as primary (ScrollMenuOptionCardOption knows only its colour), so nothing settles what it changes.
		public Option(string title, Action action, bool dismiss = true, GameObject go2Add = null, bool primaryButton = false)
		{
			this.title = title;
			this.action = action;
			this.dismiss = dismiss;
			this.go2Add = go2Add;
		}

		/// <summary>
		/// Sets a numeric badge, which _PromptFlow passes to SetBadge(int).
		/// </summary>
		public Option(string title, int badgeCount, Action action, bool dismiss = true, GameObject go2Add = null)
		{
			this.title = title;
			this.action = action;
			this.dismiss = dismiss;
			this.badgeCount = badgeCount;
			this.go2Add = go2Add;
		}

		/// <summary>
		/// A non-empty badgeMessage is applied after the numeric badge in _PromptFlow, so it is the
		/// last SetBadge call on that button.
		/// </summary>
		public Option(string title, string badgeMessage, Action action, bool dismiss = true, GameObject go2Add = null)
		{
			this.title = title;
			this.action = action;
			this.dismiss = dismiss;
			this.badgeMessage = badgeMessage;
			this.go2Add = go2Add;
		}

		/// <summary>
		/// The colour string goes to changeColor on the created button. The other constructors
		/// leave it empty and still pass it.
		/// </summary>
		public Option(string title, Action action, string color, bool dismiss = true, GameObject go2Add = null)
		{
			this.title = title;
			this.action = action;
			this.color = color;
			this.dismiss = dismiss;
			this.go2Add = go2Add;
		}

		/// <summary>
		/// Both values go to AddReplacementMaterial. The other constructors leave them at 0.
		/// </summary>
		public Option(string title, Action action, int replacementID, int evolvReplacementCount, bool dismiss = true, GameObject go2Add = null)
		{
			this.title = title;
			this.action = action;
			this.replacementID = replacementID;
			this.evolvReplacementCount = evolvReplacementCount;
			this.dismiss = dismiss;
			this.go2Add = go2Add;
		}
	}

	/// <summary>
	/// Holds up to four buttons for the slots beside the info panel. Any slot may be null, and null
	/// slots are skipped when buttons are placed.
	/// </summary>
	public class ExtraOption
	{
		public LittleButton left01_Button;

		public LittleButton left02_Button;

		public LittleButton right01_Button;

		public LittleButton right02_Button;

		public ExtraOption(LittleButton left01_Button, LittleButton left02_Button, LittleButton right01_Button, LittleButton right02_Button)
		{
			this.left01_Button = left01_Button;
			this.left02_Button = left02_Button;
			this.right01_Button = right01_Button;
			this.right02_Button = right02_Button;
		}
	}

	/// <summary>
	/// Assigned in Start. Most static methods dereference it without a check, so calling them
	/// before Start throws. The getters and UpdateCardIcon test it first.
	/// </summary>
	private static CardOptions_View _instance = null;

	/// <summary>
	/// Set true when a prompt or dismissal begins. The tween's oncomplete sets it back to false, so
	/// it reports whether the overlay is mid-animation.
	/// </summary>
	private bool _promptBlock;

	public tk2dSprite background_Sprite;

	public tk2dSlicedSprite cardInfoBackground_Sprite;

	public GameObject blockDetection_GO;

	public GameObject contentContainer_GO;

	public GameObject cardInfoContainer_GO;

	public GameObject userInfoContainer_GO;

	public GameObject optionsContainer_GO;

	public GameObject extraOptionContainer_GO;

	public GameObject refinePanel_GO;

	public GameObject helperInformation_GO;

	public GameObject runeInfoContainer_GO;

	public Transform cardIconContainer_T;

	public Overlay_CardOptions_BasicInfo overlay_CardOptions_BasicInfo;

	public Overlay_CardOptions_Rune_BasicInfo overlay_CardOptions_Rune_BasicInfo;

	public Overlay_CardOptions_UserInfo overlay_CardOptions_UserInfo;

	public Overlay_CardOptions_Refine overlay_CardOptions_Refine;

	/// <summary>
	/// These flags choose which panels _PromptFlow stacks. The user and card flags can both be true
	/// at once. The rune and essence setters clear the other flags, so only their panel is laid
	/// out.
	/// </summary>
	private bool _isUser;

	private bool _isCard;

	private Card __card;

	private bool _isRune;

	private Rune __rune;

	private bool _isEssence;

	private RuneEssence __essence;

	/// <summary>
	/// When true, _PromptFlow leaves 20 extra units below the card panel, and SetupExtraPanel picks
	/// the taller card-panel size.
	/// </summary>
	private bool _hasHelperRune;

	/// <summary>
	/// Loaded once in Start from a prefab and reused for every card prompt.
	/// </summary>
	private GridViewDataCardIcon _cardIcon;

	private List<Option> _options;

	private string _exitTitle;

	private bool _isHelperInfo;

	/// <summary>
	/// Extra buttons requested by the current prompt. SetupExtraPanel or SetExtraPanel_Rune
	/// consumes them.
	/// </summary>
	private ExtraOption _extraOption;

	private Action<Overlay_CardOptions_Refine.SoulInformation> _onChargeSoul;

	private Action _onRefine;

	/// <summary>
	/// Guards _Dismiss so that repeated calls start only one hide animation per prompt.
	/// </summary>
	private bool _prompted;

	/// <summary>
	/// Spacing added below each option button and each stacked panel.
	/// </summary>
	private float cardOptionPadding = Common.CARD_OPTION_PADDING;

	/// <summary>
	/// Used both as the starting x of the slide-in and in the vertical centring formula in
	/// _PromptFlow.
	/// </summary>
	private float screenDiff = Common.CARD_OPTION_SCREENDIFF;

	/// <summary>
	/// Gap added above the refine panel only.
	/// </summary>
	private float buffer = Common.CARD_OPTION_BUFFER;

	public Transform extraOptionL1_T;

	public Transform extraOptionL2_T;

	public Transform extraOptionR1_T;

	public Transform extraOptionR2_T;

	/// <summary>
	/// The buttons placed by the previous prompt. They are destroyed before new ones take their
	/// slots.
	/// </summary>
	private LittleButton extraOptionL1_Btn;

	private LittleButton extraOptionL2_Btn;

	private LittleButton extraOptionR1_Btn;

	private LittleButton extraOptionR2_Btn;

	public static bool promptBlock
	{
		get
		{
			// Returns false when no instance exists yet.
			return (!_instance) ? false : _instance._promptBlock;
		}
	}

	/// <summary>
	/// Write-only. A non-null user fills the user overlay and clears the rune and essence flags.
	/// null moves the container to (-2000, -2000, -2000), away from the laid-out panels.
	/// </summary>
	private BaseUser _user
	{
		set
		{
			if (value != null)
			{
				_isUser = true;
				_isRune = false;
				_isEssence = false;
				overlay_CardOptions_UserInfo.SetCard(value);
			}
			else
			{
				_isUser = false;
				userInfoContainer_GO.transform.localPosition = new Vector3(-2000f, -2000f, -2000f);
			}
		}
	}

	/// <summary>
	/// A non-null card fills the basic-info overlay and rebuilds the icon from a new DataCardIcon.
	/// null moves the container away instead. The backing field is stored last, so null is recorded
	/// too.
	/// </summary>
	private Card _card
	{
		get
		{
			return __card;
		}
		set
		{
			if (value != null)
			{
				_isCard = true;
				_isRune = false;
				_isEssence = false;
				overlay_CardOptions_BasicInfo.SetCard(value);
				_cardIcon.Setup();
				DataCardIcon dataCardIcon = new DataCardIcon(value);
				// This runs when the icon prefab is initialised. It hides the upgrade-bonus and
				// favourite markers and shows the level text at the bottom.
				dataCardIcon.SetInitAction(delegate(DataCardIcon data, GridViewDataCardIcon prefab)
				{
					prefab.addOn.upgradeBonus_GO.SetActive(false);
					prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
					prefab.addOn.myFav.gameObject.SetActive(false);
				});
				_cardIcon.Init(dataCardIcon);
			}
			else
			{
				_isCard = false;
				cardInfoContainer_GO.transform.localPosition = new Vector3(-2000f, -2000f, -2000f);
			}
			__card = value;
		}
	}

	/// <summary>
	/// A non-null rune clears the user, card and essence flags, so only the rune panel is stacked.
	/// null moves the shared rune container away.
	/// </summary>
	private Rune _rune
	{
		get
		{
			return __rune;
		}
		set
		{
			if (value != null)
			{
				_isEssence = false;
				_isRune = true;
				_isUser = false;
				_isCard = false;
			}
			else
			{
				_isRune = false;
				runeInfoContainer_GO.transform.localPosition = new Vector3(-2000f, -2000f, -2000f);
			}
			__rune = value;
		}
	}

	/// <summary>
	/// Shares runeInfoContainer_GO with the rune path. A non-null essence clears every other flag,
	/// and null moves that shared container away.
	/// </summary>
	private RuneEssence _essence
	{
		get
		{
			return __essence;
		}
		set
		{
			if (value != null)
			{
				_isEssence = true;
				_isRune = false;
				_isUser = false;
				_isCard = false;
			}
			else
			{
				_isEssence = false;
				runeInfoContainer_GO.transform.localPosition = new Vector3(-2000f, -2000f, -2000f);
			}
			__essence = value;
		}
	}

	/// <summary>
	/// Returns the grid icon's card icon. When that is null it falls back to the icon inside the
	/// helper-information overlay. Returns null without an instance.
	/// </summary>
	public static CardIcon cardIcon
	{
		get
		{
			if (_instance != null)
			{
				if (_instance._cardIcon._cardIcon == null)
				{
					return _instance.helperInformation_GO.GetComponent<Overlay_Helper_Information>()._cardIcon._cardIcon;
				}
				return _instance._cardIcon._cardIcon;
			}
			return null;
		}
	}

	/// <summary>
	/// Both rune and essence icons come from the one rune overlay's icon holder.
	/// </summary>
	public static RuneIcon runeIcon
	{
		get
		{
			return (!_instance) ? null : _instance.overlay_CardOptions_Rune_BasicInfo._cardIcon.runeIcon;
		}
	}

	public static EssenceIcon essenceIcon
	{
		get
		{
			return (!_instance) ? null : _instance.overlay_CardOptions_Rune_BasicInfo._cardIcon.essenceIcon;
		}
	}

	/// <summary>
	/// Reassigns the card through the _card setter, which refreshes the overlay and rebuilds the
	/// icon. Does nothing before Start.
	/// </summary>
	public static void UpdateCardIcon(Card card)
	{
		if ((bool)_instance)
		{
			_instance._card = card;
		}
	}

	/// <summary>
	/// Matches the registration made in Start.
	/// </summary>
	public void OnDestroy()
	{
		OBDEZA.MNotificationController.Instance().UnregisterObserver(this);
	}

	/// <summary>
	/// Registers the instance, parents the loaded icon prefab under the icon container at zero
	/// offset and unit scale, and hides the overlay until the first prompt.
	/// </summary>
	public void Start()
	{
		_instance = this;
		_cardIcon = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
		_cardIcon.transform.parent = cardIconContainer_T;
		_cardIcon.transform.localPosition = Vector3.zero;
		_cardIcon.transform.localScale = Vector3.one;
		// Long tap is turned off on this icon.
		_cardIcon.enableLongTap = false;
		overlay_CardOptions_BasicInfo.Setup();
		base.gameObject.SetActive(false);
		OBDEZA.MNotificationController.Instance().RegisterObserver(this, OBDEZA.MNotificationIndex.AVG_CARD_INFO);
		// The block-detection object is moved to a fixed local point, and its box collider size is
		// doubled in each axis.
		blockDetection_GO.transform.localPosition = new Vector3(320f, -480f, 360f);
		blockDetection_GO.GetComponent<BoxCollider>().size *= 2f;
	}

	/// <summary>
	/// The exit button's label defaults to the localised LABEL_CANCEL string. The overloads below
	/// differ only in what they wrap or forward.
	/// </summary>
	public static void Prompt(BaseUser user, Card card, Option option)
	{
		Prompt(user, card, option, Locale.t("LABEL_CANCEL"));
	}

	/// <summary>
	/// Wraps a single option in a new list. The flow appends the exit entry to that list.
	/// </summary>
	public static void Prompt(BaseUser user, Card card, Option option, string exitTitle)
	{
		List<Option> list = new List<Option>();
		list.Add(option);
		_instance._Prompt(user, card, list, exitTitle);
	}

	public static void Prompt(BaseUser user, Card card, List<Option> options, string exitTitle)
	{
		_instance._Prompt(user, card, options, exitTitle);
	}

	public static void Prompt(BaseUser user, Card card, List<Option> options)
	{
		_instance._Prompt(user, card, options, Locale.t("LABEL_CANCEL"));
	}

	public static void Prompt(BaseUser user, Card card, List<Option> options, ExtraOption extraOption, Action<Overlay_CardOptions_Refine.SoulInformation> onChargeSoul = null, Action onRefine = null)
	{
		_instance._Prompt(user, card, options, Locale.t("LABEL_CANCEL"), extraOption, onChargeSoul, onRefine);
	}

	/// <summary>
	/// Forwards the rune to the helper-rune overload of _Prompt.
	/// </summary>
	public static void Prompt(BaseUser user, Card card, Rune rune, List<Option> options, ExtraOption extraOption = null, Action<Overlay_CardOptions_Refine.SoulInformation> onChargeSoul = null, Action onRefine = null)
	{
		_instance._Prompt(user, card, rune, options, Locale.t("LABEL_CANCEL"), extraOption, onChargeSoul, onRefine);
	}

	public static void Prompt(BaseUser user, Rune rune, List<Option> options, string exitTitle)
	{
		_instance._Prompt(user, rune, options, Locale.t("LABEL_CANCEL"));
	}

	public static void Prompt(BaseUser user, Rune rune, List<Option> options, string exitTitle, ExtraOption extraOption)
	{
		_instance._Prompt(user, rune, options, Locale.t("LABEL_CANCEL"), extraOption);
	}

	/// <summary>
	/// Turns on every container a card prompt may use and hides the helper and rune panels.
	/// _PromptFlow later hides the refine or extra containers again when the data does not need
	/// them.
	/// </summary>
	private void _SetForCardPrompt()
	{
		cardInfoContainer_GO.SetActive(true);
		userInfoContainer_GO.SetActive(true);
		extraOptionContainer_GO.SetActive(true);
		refinePanel_GO.SetActive(true);
		helperInformation_GO.SetActive(false);
		runeInfoContainer_GO.SetActive(false);
		_isHelperInfo = false;
	}

	/// <summary>
	/// Updates the rune overlay in place without re-running the prompt.
	/// </summary>
	public static void SetRuneIcon(Rune rune)
	{
		_instance.overlay_CardOptions_Rune_BasicInfo.SetRune(rune);
	}

	public static void PromptHelperInfo(Helper helper, List<Option> options)
	{
		_instance._PromptHelperInfo(helper, options);
	}

	public static void PromptRuneInfo(Rune rune, List<Option> options, ExtraOption extraOption)
	{
		_instance._PromptRuneInfo(rune, options, extraOption);
	}

	public static void PromptEssenceInfo(RuneEssence essence, List<Option> options, ExtraOption extraOption = null)
	{
		_instance._PromptEssenceInfo(essence, options, extraOption);
	}

	/// <summary>
	/// Clears every type flag, so _PromptFlow stacks only the helper panel above the options. There
	/// are no extra buttons, and the exit label is always LABEL_CANCEL.
	/// </summary>
	private void _PromptHelperInfo(Helper helper, List<Option> options)
	{
		_isHelperInfo = true;
		_isCard = false;
		_isRune = false;
		_isUser = false;
		_isEssence = false;
		base.gameObject.SetActive(true);
		cardInfoContainer_GO.SetActive(false);
		userInfoContainer_GO.SetActive(false);
		extraOptionContainer_GO.SetActive(false);
		refinePanel_GO.SetActive(false);
		runeInfoContainer_GO.SetActive(false);
		helperInformation_GO.SetActive(true);
		// Reads the helper overlay component from the container on each call.
		helperInformation_GO.GetComponent<Overlay_Helper_Information>().Setup(helper);
		_instance._prompted = true;
		_options = options;
		_exitTitle = Locale.t("LABEL_CANCEL");
		_promptBlock = true;
		StartCoroutine(_PromptFlow());
	}

	/// <summary>
	/// Shows the rune panel on its own. The extra buttons are placed in the rune overlay's own
	/// anchors before the flow starts.
	/// </summary>
	private void _PromptRuneInfo(Rune rune, List<Option> options, ExtraOption extraOption)
	{
		_isHelperInfo = false;
		_isCard = false;
		_isRune = true;
		_isUser = false;
		_isEssence = false;
		base.gameObject.SetActive(true);
		cardInfoContainer_GO.SetActive(false);
		userInfoContainer_GO.SetActive(false);
		extraOptionContainer_GO.SetActive(false);
		refinePanel_GO.SetActive(false);
		helperInformation_GO.SetActive(false);
		runeInfoContainer_GO.SetActive(true);
		// The setter sets the same flags again, and for a null rune it moves the container away.
		_rune = rune;
		_instance._prompted = true;
		_options = options;
		_extraOption = extraOption;
		_exitTitle = Locale.t("LABEL_CANCEL");
		_promptBlock = true;
		SetExtraPanel_Rune();
		overlay_CardOptions_Rune_BasicInfo.SetRune(rune);
		StartCoroutine(_PromptFlow());
	}

	/// <summary>
	/// Mirrors _PromptRuneInfo but fills the shared rune overlay through SetEssence.
	/// </summary>
	private void _PromptEssenceInfo(RuneEssence essence, List<Option> options, ExtraOption extraOption)
	{
		_isHelperInfo = false;
		_isCard = false;
		_isRune = false;
		_isUser = false;
		_isEssence = true;
		base.gameObject.SetActive(true);
		cardInfoContainer_GO.SetActive(false);
		userInfoContainer_GO.SetActive(false);
		extraOptionContainer_GO.SetActive(false);
		refinePanel_GO.SetActive(false);
		helperInformation_GO.SetActive(false);
		runeInfoContainer_GO.SetActive(true);
		_essence = essence;
		_instance._prompted = true;
		_options = options;
		_extraOption = extraOption;
		_exitTitle = Locale.t("LABEL_CANCEL");
		_promptBlock = true;
		SetExtraPanel_Rune();
		overlay_CardOptions_Rune_BasicInfo.SetEssence(essence);
		StartCoroutine(_PromptFlow());
	}

	/// <summary>
	/// Passes the suspend value to the basic-info overlay and re-initialises the icon with the
	/// AVG_ANONYMOUS type for the given card.
	/// </summary>
	public static void SuspendUser(Card card, int userSuspend)
	{
		_instance.overlay_CardOptions_BasicInfo.BlockSuspendUser(userSuspend);
		DataCardIcon dataCardIcon = new DataCardIcon(card, DataCardIcon.Type.AVG_ANONYMOUS);
		_instance._cardIcon.Init(dataCardIcon);
	}

	/// <summary>
	/// The shared card-prompt path. _user is set before _card, and the _card setter clears the rune
	/// and essence flags. StartCoroutine runs _PromptFlow at once up to its first yield, so the
	/// layout is computed before this method returns.
	/// </summary>
	private void _Prompt(BaseUser user, Card card, List<Option> options, string exitTitle, ExtraOption extraOption = null, Action<Overlay_CardOptions_Refine.SoulInformation> onChargeSoul = null, Action onRefine = null)
	{
		base.gameObject.SetActive(true);
		_prompted = true;
		_user = user;
		_card = card;
		_options = options;
		_exitTitle = exitTitle;
		_promptBlock = true;
		_extraOption = extraOption;
		_onChargeSoul = onChargeSoul;
		_onRefine = onRefine;
		_hasHelperRune = false;
		_SetForCardPrompt();
		StartCoroutine(_PromptFlow());
	}

	private void _Prompt(BaseUser user, Card card, Rune rune, List<Option> options, string exitTitle, ExtraOption extraOption = null, Action<Overlay_CardOptions_Refine.SoulInformation> onChargeSoul = null, Action onRefine = null)
	{
		_hasHelperRune = rune != null;
		_Prompt(user, card, options, Locale.t("LABEL_CANCEL"), extraOption, onChargeSoul, onRefine);
		// Runs after _Prompt has returned, and so after _PromptFlow has already computed the
		// layout on its first pass.
		overlay_CardOptions_BasicInfo.setHelperRune(rune);
	}

	/// <summary>
	/// _rune is assigned after _user, so a non-null rune clears _isUser and only the rune panel is
	/// stacked, even though _SetForCardPrompt activated the user container.
	/// </summary>
	private void _Prompt(BaseUser user, Rune rune, List<Option> options, string exitTitle, ExtraOption extraOption = null)
	{
		base.gameObject.SetActive(true);
		_SetForCardPrompt();
		runeInfoContainer_GO.SetActive(true);
		_prompted = true;
		_user = user;
		_rune = rune;
		_options = options;
		_exitTitle = exitTitle;
		_promptBlock = true;
		_extraOption = extraOption;
		StartCoroutine(_PromptFlow());
	}

	/// <summary>
	/// Throws if Start has not run, because _instance is null.
	/// </summary>
	public static void Dismiss()
	{
		_instance._Dismiss();
	}

	/// <summary>
	/// Does nothing unless a prompt is showing. The back-press hook is removed at once, so back
	/// cannot trigger a second dismissal during the hide animation.
	/// </summary>
	private void _Dismiss()
	{
		if (_prompted)
		{
			_prompted = false;
			ViewController.SetOverlayCardOptionBackPress(null);
			_promptBlock = true;
			StartCoroutine(_DismissFlow());
		}
	}

	public static void UpdateRefinePanel(Overlay_CardOptions_Refine.SoulInformation fromInfo, Overlay_CardOptions_Refine.SoulInformation toInfo)
	{
		_instance.overlay_CardOptions_Refine.UpdateInformation(fromInfo, toInfo);
	}

	/// <summary>
	/// First cleans up any tutorial mask and arrows, then waits one frame.
	/// </summary>
	private IEnumerator _DismissFlow()
	{
		_CleanUpToturial();
		yield return null;
		// The content snaps to x = 320, the resting x set by _PromptFlow, and slides to 960 over
		// 0.3 s. At the same time the background alpha fades from 0.7 to 0.
		contentContainer_GO.transform.localPosition = new Vector3(320f, contentContainer_GO.transform.localPosition.y, 0f);
		iTween.MoveTo(contentContainer_GO, iTween.Hash("x", 960f, "time", 0.3f, "islocal", true));
		background_Sprite.color = new Color(0f, 0f, 0f, 0.7f);
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0.7f, "to", 0f, "time", 0.3f, "onupdate", (Action<object>)delegate(object newVal)
		{
			background_Sprite.color = new Color(0f, 0f, 0f, (float)newVal);
		}, "oncomplete", (Action<object>)delegate
		{
			_promptBlock = false;
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, 7000f);
			base.gameObject.SetActive(false);
		}));
		yield return null;
	}

	/// <summary>
	/// Removes the previous buttons. Destroy takes effect at the end of the frame, but the new
	/// buttons are positioned explicitly, so the old children do not affect the layout.
	/// </summary>
	private IEnumerator _PromptFlow()
	{
		IEnumerator enumerator = optionsContainer_GO.transform.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Transform transform = (Transform)enumerator.Current;
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		// A null list is replaced by an empty one, so the exit entry is still added. The caller's
		// Option objects and list are changed in place, so passing the same ones to a later prompt
		// wraps their actions again and appends another exit entry.
		if (_options == null)
		{
			_options = new List<Option>();
		}
		else
		{
			foreach (Option option in _options)
			{
				if (option.dismiss)
				{
					// Dismissing options play the click sound and close the overlay after the
					// caller's action. Non-dismissing options only gain the sound.
					option.action = (Action)Delegate.Combine(option.action, (Action)delegate
					{
						AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
						_Dismiss();
					});
				}
				else
				{
					option.action = (Action)Delegate.Combine(option.action, (Action)delegate
					{
						AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
					});
				}
			}
		}
		// The exit entry is added after the wrapping loop, so its action is ViewController.Back
		// alone.
		_options.Add(new Option(_exitTitle, ViewController.Back));
		// yPos runs downward. For example, four buttons each 80 high with padding 10 sit at 0,
		// -90, -180 and -270, and yPos ends at -360.
		float yPos = 0f;
		foreach (Option option2 in _options)
		{
			ScrollMenuOptionCardOption scrollMenuOptionCardOption = ScrollMenuOptionCardOption.Create(option2.title, option2.action, option2.go2Add);
			// The numeric badge is always set, even when it is 0.
			scrollMenuOptionCardOption.SetBadge(option2.badgeCount);
			if (!string.IsNullOrEmpty(option2.badgeMessage))
			{
				scrollMenuOptionCardOption.SetBadge(option2.badgeMessage);
			}
			scrollMenuOptionCardOption.changeColor(option2.color);
			scrollMenuOptionCardOption.AddReplacementMaterial(option2.replacementID, option2.evolvReplacementCount);
			scrollMenuOptionCardOption.transform.parent = optionsContainer_GO.transform;
			scrollMenuOptionCardOption.transform.localPosition = new Vector3(0f, yPos, 0f);
			scrollMenuOptionCardOption.transform.localScale = Vector3.one;
			yPos -= scrollMenuOptionCardOption.collider.bounds.size.y;
			yPos -= cardOptionPadding;
		}
		// Panels stack from 0 downward in a fixed order: user, card with its optional refine
		// panel, rune or essence, then helper. Each sits at the running height, which then drops
		// by its collider height plus padding.
		float totalHeight = 0f;
		if (_isUser)
		{
			userInfoContainer_GO.transform.localPosition = new Vector3(0f, totalHeight, 200f);
			totalHeight -= userInfoContainer_GO.GetComponent<Collider>().bounds.size.y + cardOptionPadding;
		}
		if (_isCard)
		{
			// Must run before the card collider's bounds are read, because it resizes that
			// collider to fit the extra-button layout.
			SetupExtraPanel();
			cardInfoContainer_GO.transform.localPosition = new Vector3(0f, totalHeight, 200f);
			totalHeight -= cardInfoContainer_GO.GetComponent<Collider>().bounds.size.y + cardOptionPadding;
			if (_hasHelperRune)
			{
				totalHeight -= 20f;
			}
			// The refine panel needs the card to allow refining or soul charging and both
			// callbacks to be set. Otherwise the panel is hidden and only one more padding step is
			// taken.
			if ((_card.canRefine || _card.canChargeSoul) && _onChargeSoul != null && _onRefine != null)
			{
				refinePanel_GO.SetActive(true);
				Action<Overlay_CardOptions_Refine.SoulInformation> onChargeSoul = delegate(Overlay_CardOptions_Refine.SoulInformation info)
				{
					_onChargeSoul(info);
				};
				// Refining closes the overlay before it calls the caller's callback. Charging a
				// soul leaves the overlay open.
				Action onRefine = delegate
				{
					_Dismiss();
					_onRefine();
				};
				overlay_CardOptions_Refine.Setup(_card, onChargeSoul, onRefine);
				totalHeight -= buffer;
				refinePanel_GO.transform.localPosition = new Vector3(0f, totalHeight, 200f);
				totalHeight -= refinePanel_GO.GetComponent<Collider>().bounds.size.y + cardOptionPadding;
			}
			else
			{
				totalHeight -= cardOptionPadding;
				refinePanel_GO.SetActive(false);
			}
		}
		if (_isRune || _isEssence)
		{
			runeInfoContainer_GO.transform.localPosition = new Vector3(0f, totalHeight, 200f);
			// Rune, essence and helper panels get 2.5 times the padding below them. The refine
			// panel is hidden here because the rune prompt with a user turned it on through
			// _SetForCardPrompt.
			totalHeight -= runeInfoContainer_GO.GetComponent<Collider>().bounds.size.y + cardOptionPadding * 2.5f;
			refinePanel_GO.SetActive(false);
		}
		if (_isHelperInfo)
		{
			helperInformation_GO.transform.localPosition = new Vector3(0f, totalHeight, 200f);
			totalHeight -= helperInformation_GO.GetComponent<Collider>().bounds.size.y + cardOptionPadding * 2.5f;
		}
		optionsContainer_GO.transform.localPosition = new Vector3(0f, totalHeight, 200f);
		// Adds yPos, which is negative, so totalHeight now covers the option list as well.
		totalHeight -= 0f - yPos;
		Vector3 v = contentContainer_GO.transform.localPosition;
		// Centres the content vertically. With totalHeight = -600, y = (600 - screenDiff) / 2.
		v.y = (0f - (screenDiff + totalHeight)) / 2f;
		contentContainer_GO.transform.localPosition = v;
		yield return null;
		// The background starts fully transparent and the content starts at x = screenDiff. The
		// overlay is moved to z = 2000 for the visible state.
		background_Sprite.color = new Color(0f, 0f, 0f, 0f);
		contentContainer_GO.transform.localPosition = new Vector3(screenDiff, contentContainer_GO.transform.localPosition.y, 0f);
		base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, 2000f);
		yield return null;
		// After one more frame, the content slides to x = 320 over 0.3 s while the background
		// alpha rises to 0.7.
		iTween.MoveTo(contentContainer_GO, iTween.Hash("x", 320f, "time", 0.3f, "islocal", true));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 0.7f, "time", 0.3f, "onupdate", (Action<object>)delegate(object newVal)
		{
			background_Sprite.color = new Color(0f, 0f, 0f, (float)newVal);
		}, "oncomplete", (Action<object>)delegate
		{
			ViewController.SetOverlayCardOptionBackPress(BackPressed);
			_promptBlock = false;
			if (Game.tutorialMode)
			{
				SetupTutorial();
			}
		}));
		// Arrows left from the previous screen are removed immediately, before the slide-in
		// finishes.
		if (Game.tutorialMode)
		{
			if ((bool)Arrow.instance)
			{
				Arrow.instance.Kill();
			}
			if ((bool)Arrow.instance2)
			{
				Arrow.instance2.Kill();
			}
		}
	}

	/// <summary>
	/// Places the card prompt's extra buttons and sizes the card panel. Without extras the panel
	/// height is 240, with extras 300, and with extras and a helper rune 320. The collider's height
	/// is 60 less, with its centre at minus half that height, so the collider's top edge stays at
	/// the container origin. Without an extra option, earlier buttons are not destroyed, only
	/// hidden with their container.
	/// </summary>
	private void SetupExtraPanel()
	{
		if (_extraOption != null)
		{
			if ((bool)extraOptionL1_Btn)
			{
				UnityEngine.Object.DestroyObject(extraOptionL1_Btn.gameObject);
			}
			if ((bool)extraOptionL2_Btn)
			{
				UnityEngine.Object.DestroyObject(extraOptionL2_Btn.gameObject);
			}
			if ((bool)extraOptionR1_Btn)
			{
				UnityEngine.Object.DestroyObject(extraOptionR1_Btn.gameObject);
			}
			if ((bool)extraOptionR2_Btn)
			{
				UnityEngine.Object.DestroyObject(extraOptionR2_Btn.gameObject);
			}
			// Each non-null slot button takes its matching anchor. A null slot keeps the old field
			// value.
			if (_extraOption.left01_Button != null)
			{
				extraOptionL1_Btn = _extraOption.left01_Button;
				extraOptionL1_Btn.Place(extraOptionL1_T);
			}
			if (_extraOption.left02_Button != null)
			{
				extraOptionL2_Btn = _extraOption.left02_Button;
				extraOptionL2_Btn.Place(extraOptionL2_T);
			}
			if (_extraOption.right01_Button != null)
			{
				extraOptionR1_Btn = _extraOption.right01_Button;
				extraOptionR1_Btn.Place(extraOptionR1_T);
			}
			if (_extraOption.right02_Button != null)
			{
				extraOptionR2_Btn = _extraOption.right02_Button;
				extraOptionR2_Btn.Place(extraOptionR2_T);
			}
			extraOptionContainer_GO.SetActive(true);
			if (_hasHelperRune)
			{
				extraOptionContainer_GO.transform.localPosition = new Vector3(-250f, -205f, -10f);
				cardInfoBackground_Sprite.dimensions = new Vector2(650f, 320f);
				cardInfoContainer_GO.GetComponent<BoxCollider>().center = new Vector3(0f, -130f, 0f);
				cardInfoContainer_GO.GetComponent<BoxCollider>().size = new Vector3(550f, 260f, 0f);
			}
			else
			{
				extraOptionContainer_GO.transform.localPosition = new Vector3(-250f, -185f, -10f);
				cardInfoBackground_Sprite.dimensions = new Vector2(650f, 300f);
				cardInfoContainer_GO.GetComponent<BoxCollider>().center = new Vector3(0f, -120f, 0f);
				cardInfoContainer_GO.GetComponent<BoxCollider>().size = new Vector3(550f, 240f, 0f);
			}
		}
		else
		{
			extraOptionContainer_GO.SetActive(false);
			cardInfoBackground_Sprite.dimensions = new Vector2(650f, 240f);
			cardInfoContainer_GO.GetComponent<BoxCollider>().center = new Vector3(0f, -100f, 0f);
			cardInfoContainer_GO.GetComponent<BoxCollider>().size = new Vector3(550f, 200f, 0f);
		}
	}

	/// <summary>
	/// Does the same destroy-and-place step as SetupExtraPanel, but uses the rune overlay's anchors
	/// and container and does not resize any panel.
	/// </summary>
	private void SetExtraPanel_Rune()
	{
		if (_extraOption != null)
		{
			if ((bool)extraOptionL1_Btn)
			{
				UnityEngine.Object.DestroyObject(extraOptionL1_Btn.gameObject);
			}
			if ((bool)extraOptionL2_Btn)
			{
				UnityEngine.Object.DestroyObject(extraOptionL2_Btn.gameObject);
			}
			if ((bool)extraOptionR1_Btn)
			{
				UnityEngine.Object.DestroyObject(extraOptionR1_Btn.gameObject);
			}
			if ((bool)extraOptionR2_Btn)
			{
				UnityEngine.Object.DestroyObject(extraOptionR2_Btn.gameObject);
			}
			if (_extraOption.left01_Button != null)
			{
				extraOptionL1_Btn = _extraOption.left01_Button;
				extraOptionL1_Btn.Place(overlay_CardOptions_Rune_BasicInfo.extraOptionL1_T);
			}
			if (_extraOption.left02_Button != null)
			{
				extraOptionL2_Btn = _extraOption.left02_Button;
				extraOptionL2_Btn.Place(overlay_CardOptions_Rune_BasicInfo.extraOptionL2_T);
			}
			if (_extraOption.right01_Button != null)
			{
				extraOptionR1_Btn = _extraOption.right01_Button;
				extraOptionR1_Btn.Place(overlay_CardOptions_Rune_BasicInfo.extraOptionR1_T);
			}
			if (_extraOption.right02_Button != null)
			{
				extraOptionR2_Btn = _extraOption.right02_Button;
				extraOptionR2_Btn.Place(overlay_CardOptions_Rune_BasicInfo.extraOptionR2_T);
			}
			overlay_CardOptions_Rune_BasicInfo.extraOptionContainer_GO.SetActive(true);
		}
		else
		{
			overlay_CardOptions_Rune_BasicInfo.extraOptionContainer_GO.SetActive(false);
		}
	}

	/// <summary>
	/// Ignored while ViewController.waiting is true. It is registered only after the slide-in
	/// completes and is cleared by _Dismiss.
	/// </summary>
	public void BackPressed()
	{
		if (!ViewController.waiting)
		{
			AudioController.sfx.Play(SfxId.BACK_PRESS);
			_Dismiss();
		}
	}

	/// <summary>
	/// For each tutorial step that has a confirm button on this overlay, picks a mask rectangle and
	/// a left-pointing arrow offset from the dialog layer, chosen by the screen ratio string.
	/// Ratios not listed fall to the default case. The new arrow replaces Arrow.instance.
	/// </summary>
	public void SetupTutorial()
	{
		switch (TutorialController.currentStep)
		{
		case TutorialController.Step.PHASE2_CONFIRM_HELPER:
		case TutorialController.Step.PHASE4_CONFIRM_HELPER:
			switch (Common.RATIO)
			{
			case "19.5:9":
				Common.CreateGameMenuMask(new Rect(135f, 470f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(270f, -480f, -200f), Arrow.direction.LEFT);
				break;
			case "19:9":
			case "18.5:9":
				Common.CreateGameMenuMask(new Rect(140f, 450f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(340f, -480f, -200f), Arrow.direction.LEFT);
				break;
			case "16:9":
				Common.CreateGameMenuMask(new Rect(135f, 485f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(450f, -500f, -200f), Arrow.direction.LEFT);
				break;
			case "17:9":
				Common.CreateGameMenuMask(new Rect(135f, 455f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(380f, -480f, -200f), Arrow.direction.LEFT);
				break;
			case "16:10":
				Common.CreateGameMenuMask(new Rect(165f, 485f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(470f, -530f, -200f), Arrow.direction.LEFT);
				break;
			case "2:1":
				Common.CreateGameMenuMask(new Rect(145f, 470f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(360f, -500f, -200f), Arrow.direction.LEFT);
				break;
			default:
				Common.CreateGameMenuMask(new Rect(165f, 505f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(470f, -550f, -200f), Arrow.direction.LEFT);
				break;
			}
			Arrow.instance.PlayAnimation();
			break;
		case TutorialController.Step.PHASE2_CONFIRM_MEMBER:
			switch (Common.RATIO)
			{
			case "19.5:9":
				Common.CreateGameMenuMask(new Rect(135f, 450f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(270f, -480f, -200f), Arrow.direction.LEFT);
				break;
			case "19:9":
			case "18.5:9":
				Common.CreateGameMenuMask(new Rect(135f, 415f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(325f, -440f, -200f), Arrow.direction.LEFT);
				break;
			case "2:1":
				Common.CreateGameMenuMask(new Rect(135f, 425f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(340f, -460f, -200f), Arrow.direction.LEFT);
				break;
			case "16:9":
				Common.CreateGameMenuMask(new Rect(157f, 445f, 310f, 60f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(400f, -450f, -200f), Arrow.direction.LEFT);
				break;
			case "16:10":
				Common.CreateGameMenuMask(new Rect(165f, 455f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(470f, -480f, -200f), Arrow.direction.LEFT);
				break;
			case "4:3":
				Common.CreateGameMenuMask(new Rect(165f, 460f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(470f, -500f, -200f), Arrow.direction.LEFT);
				break;
			case "17:9":
				Common.CreateGameMenuMask(new Rect(165f, 415f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(360f, -430f, -200f), Arrow.direction.LEFT);
				break;
			default:
				Common.CreateGameMenuMask(new Rect(165f, 505f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(470f, -550f, -200f), Arrow.direction.LEFT);
				break;
			}
			Arrow.instance.PlayAnimation();
			break;
		case TutorialController.Step.PHASE3_CONFIRM_BASE_MONSTER:
			switch (Common.RATIO)
			{
			case "19.5:9":
				Common.CreateGameMenuMask(new Rect(135f, 500f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(270f, -520f, -200f), Arrow.direction.LEFT);
				break;
			case "19:9":
			case "18.5:9":
				Common.CreateGameMenuMask(new Rect(120f, 465f, 305f, 70f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(335f, -490f, -200f), Arrow.direction.LEFT);
				break;
			case "16:9":
				Common.CreateGameMenuMask(new Rect(135f, 505f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(400f, -500f, -200f), Arrow.direction.LEFT);
				break;
			case "16:10":
				Common.CreateGameMenuMask(new Rect(165f, 500f, 310f, 70f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(470f, -500f, -200f), Arrow.direction.LEFT);
				break;
			case "2:1":
				Common.CreateGameMenuMask(new Rect(120f, 480f, 310f, 70f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(350f, -530f, -200f), Arrow.direction.LEFT);
				break;
			case "17:9":
				Common.CreateGameMenuMask(new Rect(135f, 465f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(400f, -500f, -200f), Arrow.direction.LEFT);
				break;
			default:
				Common.CreateGameMenuMask(new Rect(170f, 530f, 300f, 65f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(470f, -560f, -200f), Arrow.direction.LEFT);
				break;
			}
			Arrow.instance.PlayAnimation();
			break;
		case TutorialController.Step.PHASE3_CONFIRM_ADD_MONSTER:
			switch (Common.RATIO)
			{
			case "19.5:9":
				Common.CreateGameMenuMask(new Rect(150f, 440f, 300f, 65f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(270f, -470f, -200f), Arrow.direction.LEFT);
				break;
			case "19:9":
			case "18.5:9":
				Common.CreateGameMenuMask(new Rect(140f, 420f, 305f, 75f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(330f, -440f, -200f), Arrow.direction.LEFT);
				break;
			case "16:9":
				Common.CreateGameMenuMask(new Rect(135f, 450f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(400f, -450f, -200f), Arrow.direction.LEFT);
				break;
			case "4:3":
				Common.CreateGameMenuMask(new Rect(165f, 465f, 310f, 70f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(470f, -500f, -200f), Arrow.direction.LEFT);
				break;
			case "2:1":
				Common.CreateGameMenuMask(new Rect(135f, 425f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(350f, -460f, -200f), Arrow.direction.LEFT);
				break;
			case "16:10":
				Common.CreateGameMenuMask(new Rect(165f, 445f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(350f, -480f, -200f), Arrow.direction.LEFT);
				break;
			case "17:9":
				Common.CreateGameMenuMask(new Rect(135f, 410f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(400f, -450f, -200f), Arrow.direction.LEFT);
				break;
			default:
				Common.CreateGameMenuMask(new Rect(165f, 465f, 310f, 70f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(470f, -560f, -200f), Arrow.direction.LEFT);
				break;
			}
			Arrow.instance.PlayAnimation();
			break;
		case TutorialController.Step.PHASE3_EVOLVE:
			switch (Common.RATIO)
			{
			case "19.5:9":
			case "19:9":
			case "18.5:9":
				Common.CreateGameMenuMask(new Rect(170f, 505f, 300f, 70f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(370f, -440f, -200f), Arrow.direction.LEFT);
				break;
			case "16:9":
				Common.CreateGameMenuMask(new Rect(135f, 605f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(410f, -550f, -200f), Arrow.direction.LEFT);
				break;
			case "2:1":
				Common.CreateGameMenuMask(new Rect(135f, 425f, 310f, 80f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(470f, -400f, -200f), Arrow.direction.LEFT);
				break;
			default:
				Common.CreateGameMenuMask(new Rect(170f, 605f, 300f, 70f));
				Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(470f, -640f, -200f), Arrow.direction.LEFT);
				break;
			}
			Arrow.instance.PlayAnimation();
			break;
		// This step uses one position for every ratio.
		case TutorialController.Step.PHASE6_CONFIRM_SELECTION:
			Common.CreateGameMenuMask(new Rect(165f, 595f, 310f, 70f));
			Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(470f, -630f, -200f), Arrow.direction.LEFT);
			Arrow.instance.PlayAnimation();
			break;
		}
	}

	/// <summary>
	/// Runs only in tutorial mode, at the start of a dismissal. The confirm steps clear the mask
	/// and arrows and then advance the tutorial. PHASE3_EVOLVE clears them without advancing.
	/// </summary>
	private void _CleanUpToturial()
	{
		if (!Game.tutorialMode)
		{
			return;
		}
		switch (TutorialController.currentStep)
		{
		case TutorialController.Step.PHASE3_CONFIRM_BASE_MONSTER:
		case TutorialController.Step.PHASE3_CONFIRM_ADD_MONSTER:
		case TutorialController.Step.PHASE2_CONFIRM_MEMBER:
		case TutorialController.Step.PHASE2_CONFIRM_HELPER:
		case TutorialController.Step.PHASE4_CONFIRM_HELPER:
		case TutorialController.Step.PHASE6_CONFIRM_SELECTION:
			MenuLayer.KillTutorMask();
			if ((bool)Arrow.instance)
			{
				Arrow.instance.Kill();
			}
			if ((bool)Arrow.instance2)
			{
				Arrow.instance2.Kill();
			}
			TutorialController.Continue();
			break;
		case TutorialController.Step.PHASE3_EVOLVE:
			MenuLayer.KillTutorMask();
			if ((bool)Arrow.instance)
			{
				Arrow.instance.Kill();
			}
			if ((bool)Arrow.instance2)
			{
				Arrow.instance2.Kill();
			}
			break;
		}
	}

	/// <summary>
	/// The payload is unboxed as int, so a value of any other type throws. The icon is refreshed
	/// only when a card is shown and its id matches. The card is then re-initialised and passed
	/// through the _card setter to rebuild the overlay and icon.
	/// </summary>
	public void HandleNotification(OBDEZA.MNotificationIndex notificationID, object cardId, object userInfo)
	{
		if (notificationID == OBDEZA.MNotificationIndex.AVG_CARD_INFO)
		{
			int notifiedCardId = (int)cardId;
			if ((bool)_cardIcon && (bool)_cardIcon.cardIcon && _cardIcon.cardIcon.card != null && _cardIcon.cardIcon.card.cardId == notifiedCardId)
			{
				_cardIcon.cardIcon.Init(_cardIcon.cardIcon.card, -1, false);
				_card = _cardIcon.cardIcon.card;
			}
		}
	}
}
