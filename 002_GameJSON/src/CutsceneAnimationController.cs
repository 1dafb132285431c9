/*
 * Plays reward announcements one at a time from a static queue. Enqueue adds a request and, if
 * nothing is showing, calls _PlayNext; that loads a canvas prefab, adds a controller to it and
 * calls Play, which spawns the piece and starts _Run. Close, from the OK button or the timer,
 * starts _Leave, which destroys both objects, clears _current, runs the request's onComplete and
 * then calls _PlayNext again. The static _queue and _current are the only state shared between
 * controllers, and each controller lives and dies with its canvas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The full-screen cutscenes that announce what the player got (gold, diamonds, stamina, cards,
/// level ups, clears…): a canvas (CutsceneAnimationCanvas: title, message, OK button) around one
/// animated piece (CutsceneAnimationObject, a CA_* prefab). Create.X(…) queues one; they play one
/// after another: the canvas and the piece run their intro for INTRO_TIME (each channel from its
/// own curve), then stay until OK is tapped (or STAY_TIME passes when the caller does not wait for
/// a tap), leave over FADE_TIME, and the caller's onComplete runs. hasCutscene is true while one
/// is shown. The controller runs on the canvas's object.
/// </summary>
public class CutsceneAnimationController : MonoBehaviour
{
	/// <summary>
	/// All three durations are measured with Time.deltaTime or WaitForSeconds, so they stretch or
	/// shrink with Time.timeScale.
	/// </summary>
	public const float INTRO_TIME = 0.6f;
	public const float STAY_TIME = 2f;
	public const float FADE_TIME = 0.3f;

	/// <summary>
	/// One queued cutscene.
	/// </summary>
	public class Request
	{
		public ResourcesManager.PrefabLoader.ID prefab;
		/// <summary>
		/// Passed unchanged to both the canvas's and the piece's OnSetup. The factory methods put
		/// different kinds of value here (an amount, a Card, a bool[] and so on), so each piece
		/// must expect its own kind.
		/// </summary>
		public object data;
		public string title = string.Empty;
		public string message = string.Empty;
		/// <summary>
		/// Runs after both objects are destroyed and before the next queued request starts.
		/// </summary>
		public Action onComplete;
		/// <summary>
		/// When false, _Run calls Close itself once STAY_TIME has passed; the OK callback stays
		/// registered during that wait.
		/// </summary>
		public bool waitForTap = true;
		/// <summary>
		/// Chooses the scrolling canvas prefab in _PlayNext; of the factory methods, only
		/// RewardAcquiredScroll sets it.
		/// </summary>
		public bool scroll;
	}

	/// <summary>
	/// Static, so all callers share one queue; requests wait here while another cutscene is on
	/// screen.
	/// </summary>
	private static readonly Queue<Request> _queue = new Queue<Request>();
	/// <summary>
	/// Set in Play and cleared in _Leave; hasCutscene and Enqueue both read it.
	/// </summary>
	private static CutsceneAnimationController _current;

	/// <summary>
	/// A single shared Factory, so callers write Create.GoldGain(...). Its methods only build
	/// requests and hand them to Enqueue.
	/// </summary>
	public static readonly Factory Create = new Factory();

	public static bool hasCutscene
	{
		get { return _current != null; }
	}

	private Request _request;
	private CutsceneAnimationCanvas _canvas;
	private CutsceneAnimationObject _object;
	private bool _staying;
	/// <summary>
	/// Set by the first Close, so any later call returns early and _Leave starts only once.
	/// </summary>
	private bool _closing;

	public static void Enqueue(Request request)
	{
		_queue.Enqueue(request);
		// Starts playback only when nothing is showing; otherwise the request waits until the
		// current cutscene's _Leave calls _PlayNext.
		if (_current == null)
		{
			_PlayNext();
		}
	}

	private static void _PlayNext()
	{
		// An empty queue ends the chain, and the next Enqueue starts it again.
		if (_queue.Count == 0)
		{
			return;
		}
		Request request = _queue.Dequeue();
		CutsceneAnimationCanvas canvas = ResourcesManager.PrefabLoader.Load<CutsceneAnimationCanvas>(request.scroll
			? ResourcesManager.PrefabLoader.ID.CutsceneAnimationCanvas_Scroll_Prefab
			: ResourcesManager.PrefabLoader.ID.CutsceneAnimationCanvas_Prefab);
		// The controller is added to the freshly loaded canvas, so destroying that canvas in
		// _Leave also removes the controller.
		CutsceneAnimationController controller = canvas.gameObject.AddComponent<CutsceneAnimationController>();
		controller.Play(canvas, request);
	}

	public void Play(CutsceneAnimationCanvas canvas, Request request)
	{
		// _current is set first, so hasCutscene is already true while the canvas and the piece set
		// up.
		_current = this;
		_request = request;
		_canvas = canvas;
		_staying = false;
		_closing = false;
		// Close becomes the OK callback; when waitForTap is true, it is the only way the cutscene
		// ends.
		canvas.Init(request.title, request.message, Close);
		canvas.OnSetup(request.data);
		// The piece goes under animationContainer_T when the canvas has one, and otherwise
		// directly under the canvas.
		_object = ResourcesManager.PrefabLoader.Load<CutsceneAnimationObject>(request.prefab, canvas.animationContainer_T != null ? canvas.animationContainer_T : canvas.transform);
		_object.OnSetup(request.data);
		// _Run runs on this component, so it stops when the canvas object is destroyed.
		StartCoroutine(_Run());
	}

	/// <summary>
	/// The channels of a piece at progress t (0..1): its own curves, or (without curves) channels
	/// that start one after another (y a third in, z two thirds in) and ease out.
	/// </summary>
	public static Vector3 IntroCurve(CutsceneAnimationBase piece, float t)
	{
		// A null piece gets the default for all three channels.
		return new Vector3(_Channel(piece != null ? piece.curveX : null, t, 0),
			_Channel(piece != null ? piece.curveY : null, t, 1),
			_Channel(piece != null ? piece.curveZ : null, t, 2));
	}

	private static float _Channel(AnimationCurve curve, float t, int index)
	{
		// A curve with no keys counts as absent and falls back to the default.
		if (curve != null && curve.length > 0)
		{
			return curve.Evaluate(t);
		}
		// Each channel eases out over its own third of t. At t = 0.5, channel 0 has local 1,
		// giving 1; channel 1 has local 0.5, giving 1 − 0.25 = 0.75; channel 2 clamps −0.5 to 0,
		// giving 0. Channel i reaches 1 once t ≥ (i + 1) / 3.
		float local = Mathf.Clamp01(t * 3f - index);
		return 1f - (1f - local) * (1f - local);
	}

	private IEnumerator _Run()
	{
		float time = 0f;
		// Takes one sample per frame, and t stays below 1 inside the loop, so a slow frame can
		// skip most of the intro.
		while (time < INTRO_TIME)
		{
			float t = time / INTRO_TIME;
			_canvas.OnStartAnimation(t, IntroCurve(_canvas, t));
			_object.OnStartAnimation(t, IntroCurve(_object, t));
			yield return null;
			time += Time.deltaTime;
		}
		// The final pose at t = 1 is applied after the loop, because the loop exits before t
		// reaches 1.
		_canvas.OnStartAnimation(1f, IntroCurve(_canvas, 1f));
		_object.OnStartAnimation(1f, IntroCurve(_object, 1f));
		_canvas.OnStay();
		_object.OnStay();
		_staying = true;
		if (!_request.waitForTap)
		{
			// WaitForSeconds also runs on scaled time, so a changed timeScale changes the stay as
			// well.
			yield return new WaitForSeconds(STAY_TIME);
			Close();
		}
	}

	/// <summary>
	/// OK was tapped (or the stay ran out): the cutscene leaves.
	/// </summary>
	public void Close()
	{
		// Returns on every call after the first, so a tap during the automatic stay and the timer
		// cannot both start _Leave.
		if (_closing)
		{
			return;
		}
		_closing = true;
		StartCoroutine(_Leave());
	}

	private IEnumerator _Leave()
	{
		float time = 0f;
		while (time < FADE_TIME)
		{
			// The offset falls from 1 toward 0; halfway through, at 0.15 s of 0.3 s, it is 0.5.
			float offset = 1f - time / FADE_TIME;
			_canvas.OnLeaveAnimation(offset);
			_object.OnLeaveAnimation(offset);
			yield return null;
			time += Time.deltaTime;
		}
		// The loop stops before reaching 0, so the fully faded state is applied here.
		_canvas.OnLeaveAnimation(0f);
		_object.OnLeaveAnimation(0f);
		// onComplete is read into a local before the objects are destroyed.
		Action onComplete = _request.onComplete;
		Destroy(_object.gameObject);
		// Destroy is deferred to the end of the frame, so the lines below still run even though
		// this controller sits on the canvas object.
		Destroy(_canvas.gameObject);
		// Cleared before onComplete runs, so the callback already sees hasCutscene as false.
		_current = null;
		if (onComplete != null)
		{
			onComplete();
		}
		// Starts the next waiting request, if there is one.
		_PlayNext();
	}

	/// <summary>
	/// The cutscenes by what they announce.
	/// </summary>
	public class Factory
	{
		private static string _Amount(int amount)
		{
			// Puts a plus sign in front of Common.number's text for the amount; both the amount
			// and the count factory methods use it.
			return "+" + Common.number(amount);
		}

		private static void _Show(ResourcesManager.PrefabLoader.ID prefab, object data, string message, Action onComplete, bool waitForTap = true, string title = "")
		{
			// A null title or message becomes an empty string. scroll is never set here, so every
			// request built through _Show uses the normal canvas.
			Enqueue(new Request { prefab = prefab, data = data, message = message ?? string.Empty, title = title ?? string.Empty, onComplete = onComplete, waitForTap = waitForTap });
		}

		// --- amounts received ---
		public void GoldGain(int amount, Action onComplete = null, bool waitForTap = true) { _Show(ResourcesManager.PrefabLoader.ID.CA_Gold_Prefab, amount, _Amount(amount), onComplete, waitForTap); }
		public void DiamondReward(int amount, Action onComplete = null, bool waitForTap = true) { _Show(ResourcesManager.PrefabLoader.ID.CA_Diamond_Prefab, amount, _Amount(amount), onComplete, waitForTap); }
		/// <summary>
		/// Builds exactly the same request as DiamondReward.
		/// </summary>
		public void DiamondCompensation(int amount, Action onComplete = null, bool waitForTap = true) { _Show(ResourcesManager.PrefabLoader.ID.CA_Diamond_Prefab, amount, _Amount(amount), onComplete, waitForTap); }
		/// <summary>
		/// The data slot carries haveFireworks rather than the amount, which reaches only the
		/// message; waitForTap stays at its default of true.
		/// </summary>
		public void DiamondPurchase(int amount, Action onComplete = null, bool haveFireworks = false) { _Show(ResourcesManager.PrefabLoader.ID.CA_Diamond_Prefab, haveFireworks, _Amount(amount), onComplete); }
		/// <summary>
		/// With zero or fewer diamonds, the message is left empty.
		/// </summary>
		public void PackagePurchase(int diamondCount, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_Diamond_Prefab, diamondCount, diamondCount > 0 ? _Amount(diamondCount) : string.Empty, onComplete); }
		public void FriendPointGain(int amount, Action onComplete = null, bool waitForTap = true) { _Show(ResourcesManager.PrefabLoader.ID.CA_FriendPoint_Prefab, amount, _Amount(amount), onComplete, waitForTap); }
		/// <summary>
		/// isRefine only picks the prefab; both branches pass the amount as data.
		/// </summary>
		public void SoulReward(int amount, bool isRefine = false, Action onComplete = null, bool waitForTap = true) { _Show(isRefine ? ResourcesManager.PrefabLoader.ID.CA_SoulRefine_Prefab : ResourcesManager.PrefabLoader.ID.CA_SoulGet_Prefab, amount, _Amount(amount), onComplete, waitForTap); }
		/// <summary>
		/// Unlike SoulReward, the data is the floor and the floor's name becomes the title; a null
		/// floor gives an empty title.
		/// </summary>
		public void SoulGet(int amount, Floor floor, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_SoulGet_Prefab, floor, _Amount(amount), onComplete, true, floor != null ? floor.name : string.Empty); }
		public void GetLuckyDrawToken(int amount, Action onComplete = null, bool waitForTap = true) { _Show(ResourcesManager.PrefabLoader.ID.CA_LuckDrawToken_Prefab, amount, _Amount(amount), onComplete, waitForTap); }
		public void GetCombatReward(int amount, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_ArenaCoin_Prefab, amount, _Amount(amount), onComplete); }
		public void GuildKeyReward(int amount, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_GuildKey_Prefab, amount, _Amount(amount), onComplete); }
		/// <summary>
		/// No plus sign here: the message is the plain number of remaining.
		/// </summary>
		public void GuildCanSendReward(int remain, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_GuildCanSendReward_Prefab, remain, Common.number(remain), onComplete); }
		public void EmojiReward(int emojiId, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_Emoji_Prefab, emojiId, string.Empty, onComplete); }
		public void EssenceReward(int essenceId, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_Essence_Prefab, essenceId, string.Empty, onComplete); }
		public void RuneReward(int runeId, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_Rune_Prefab, runeId, string.Empty, onComplete); }
		/// <summary>
		/// Uses the same prefab and data as RuneReward.
		/// </summary>
		public void CustomRuneReward(int runeId, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_Rune_Prefab, runeId, string.Empty, onComplete); }
		public void WallpaperReward(int wallpaperId, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_Wallpaper_Prefab, wallpaperId, string.Empty, onComplete); }
		public void PassTokenReward(Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_PassToken_Prefab, null, string.Empty, onComplete); }
		public void ArenaRetryTicketReward(Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_ArenaRetryTicket_Prefab, null, string.Empty, onComplete); }
		public void ExpBoostReward(bool isReward, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_ExpBoostBonus_Prefab, isReward, string.Empty, onComplete); }
		public void GoldBoostReward(bool isReward, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_GoldBoostBonus_Prefab, isReward, string.Empty, onComplete); }

		/// <summary>
		/// A monster skin: the skin id goes to CA_SkinUnlock (with the monster CA_SkinUnlock.monsterId
		/// names, if set).
		/// </summary>
		public void MonsterSkinReward(int skinId, bool isPurchase = false, Action onComplete = null, bool waitForTap = true)
		{
			// The skin id is passed through a static field at call time rather than in the
			// request, which carries only isPurchase.
			CA_SkinUnlock.skinId = skinId;
			_Show(ResourcesManager.PrefabLoader.ID.CA_SkinUnlock_Prefab, isPurchase, string.Empty, onComplete, waitForTap);
		}

		// --- stamina and room ---
		/// <summary>immediately: the animation completes at once, without waiting for a tap.</summary>
		public void StaminaRecovery(bool isReward = false, Action onComplete = null, bool waitForTap = true, bool immediately = false) { _Show(ResourcesManager.PrefabLoader.ID.CA_Stamina_Prefab, isReward, string.Empty, onComplete, waitForTap && !immediately); }
		/// <summary>
		/// Uses the same prefab as StaminaRecovery, but always waits for a tap.
		/// </summary>
		public void StaminaRecoveryWithCertainAmount(bool isReward, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_Stamina_Prefab, isReward, string.Empty, onComplete); }
		public void MultiPlayStaminaRecovery(bool isReward, Action onComplete = null, bool waitForTap = true) { _Show(ResourcesManager.PrefabLoader.ID.CA_MultiPlay_Stamina_Prefab, isReward, string.Empty, onComplete, waitForTap); }
		public void ArenaStaminaRecovery(Action onComplete = null, bool waitForTap = true) { _Show(ResourcesManager.PrefabLoader.ID.CA_ArenaStamina_Prefab, null, string.Empty, onComplete, waitForTap); }
		public void InventoryExpand(int amount, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_Inventory_Prefab, amount, _Amount(amount), onComplete); }
		public void RunesInventoryExpand(int amount, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_RunesInventory_Prefab, amount, _Amount(amount), onComplete); }
		public void FriendSlotExpand(Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_FriendSlot_Prefab, null, string.Empty, onComplete); }

		// --- cards ---
		public void CardCompensation(List<int> cardIds, Action onComplete = null, bool waitForTap = true) { _Show(ResourcesManager.PrefabLoader.ID.CA_Card_Prefab, cardIds, cardIds != null ? _Amount(cardIds.Count) : string.Empty, onComplete, waitForTap); }
		/// <summary>
		/// Builds the same request as CardCompensation, which passes the id list as data and its
		/// count as the message, so three ids give _Amount(3).
		/// </summary>
		public void PurchaseCardCompensation(List<int> cardIds, Action onComplete = null, bool waitForTap = true) { CardCompensation(cardIds, onComplete, waitForTap); }
		/// <summary>
		/// The message comes from the caller, and the data stays null.
		/// </summary>
		public void CardsCompensation(string message, Action onComplete = null, bool waitForTap = true) { _Show(ResourcesManager.PrefabLoader.ID.CA_Reward_Prefab, null, message, onComplete, waitForTap); }
		public void CardLevelMax(Card card, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_CardLevelMax_Prefab, card, string.Empty, onComplete); }
		public void CardSkillUp(Card card, Action onComplete = null, int[] levelUpSkillsIndex = null, bool waitForTap = true) { _Show(ResourcesManager.PrefabLoader.ID.CA_CardSkillUp_Prefab, card, string.Empty, onComplete, waitForTap); }
		public void RefineLevelUp(Card card, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_SoulRefine_Prefab, card, string.Empty, onComplete); }
		/// <summary>
		/// The title stays empty, and the helper's name becomes the message.
		/// </summary>
		public void FriendGift(Helper helper, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_FriendGift_Prefab, helper, helper != null ? helper.name : string.Empty, onComplete); }

		// --- purchases and rewards in general ---
		public void Purchase(Merchandise merchandise, Action onComplete = null, bool waitForTap = true) { _Show(ResourcesManager.PrefabLoader.ID.CA_Reward_Prefab, merchandise, string.Empty, onComplete, waitForTap); }
		/// <summary>quantity: how many were bought (shown as the amount when more than one).</summary>
		public void MultiPurchase(Merchandise merchandise, Action onComplete = null, int quantity = 1, bool waitForTap = true) { _Show(ResourcesManager.PrefabLoader.ID.CA_MonsterPurchase_Prefab, merchandise, quantity > 1 ? _Amount(quantity) : string.Empty, onComplete, waitForTap); }
		/// <summary>
		/// Uses the same prefab as CardsCompensation and Seal10RewardGet, and always waits for a
		/// tap.
		/// </summary>
		public void RewardAcquired(string message, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_Reward_Prefab, null, message, onComplete); }

		/// <summary>
		/// A long reward list on the scrolling canvas.
		/// </summary>
		public void RewardAcquiredScroll(string message, Action onComplete = null, bool waitForTap = true, bool scroll = true)
		{
			// Built directly because _Show has no scroll parameter; the data stays null and the
			// title empty.
			Enqueue(new Request { prefab = ResourcesManager.PrefabLoader.ID.CA_Reward_Prefab, message = message ?? string.Empty, onComplete = onComplete, waitForTap = waitForTap, scroll = scroll });
		}

		// --- levels ---
		public void UserLevelUp(int level, bool isStaminaAdded, bool isTeamCostAdded, bool isTeamRoomAdded, Action onComplete = null)
		{
			// The three flags travel as one bool[] in the order stamina, team cost, team room. The
			// message is "Lv. " plus the level, for example "Lv. 12".
			_Show(ResourcesManager.PrefabLoader.ID.CA_UserLevelUp_Prefab, new bool[] { isStaminaAdded, isTeamCostAdded, isTeamRoomAdded }, "Lv. " + level, onComplete);
		}
		/// <summary>
		/// Reuses the user level-up piece, but puts the int level in data instead of a bool[].
		/// </summary>
		public void ArenaLevelUp(int level, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_UserLevelUp_Prefab, level, "Lv. " + level, onComplete); }
		/// <summary>
		/// The message comes from ArenaManager's translation for the level.
		/// </summary>
		public void ArenaDanLevelUp(int level, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_ArenaGradeLvUp_Prefab, level, ArenaManager.GetInstance().GetDanLevelTranslation(level), onComplete); }
		/// <summary>
		/// Uses the same piece as ArenaDanLevelUp, with the rank as data and no message.
		/// </summary>
		public void ArenaGradeLvUp(int rank, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_ArenaGradeLvUp_Prefab, rank, string.Empty, onComplete); }
		public void ArenaConquer(Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_TitleSubName_Prefab, null, string.Empty, onComplete); }

		// --- floors and stages ---
		public void StageClear(Stage stage, int diamonds, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_StageClear_Prefab, stage, diamonds > 0 ? _Amount(diamonds) : string.Empty, onComplete); }
		public void ExtraClear(int monsterId, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_ExtraClear_Prefab, monsterId, string.Empty, onComplete); }
		public void Seal10RewardGet(Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_Reward_Prefab, null, string.Empty, onComplete); }
		public void FloorStarAcquired(string message, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_FloorStar_Prefab, null, message, onComplete); }
		public void FloorDiamondAcquired(string message, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_FloorDiamond_Prefab, null, message, onComplete); }
		public void RankScoreAcquired(string message, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_TitleSubName_Prefab, null, message, onComplete); }
		/// <summary>
		/// The floor's name goes into the message here, whereas SoulGet puts it in the title.
		/// </summary>
		public void BreakRecord(Floor floor, Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_BreakRecord_Prefab, floor, floor != null ? floor.name : string.Empty, onComplete); }
		/// <summary>
		/// The zone enum value is the data.
		/// </summary>
		public void ZoneUnlock(Zone.Type zone, Action onComplete = null, bool waitForTap = true) { _Show(ResourcesManager.PrefabLoader.ID.CA_NewZone_Prefab, zone, string.Empty, onComplete, waitForTap); }
		public void GetGuildWarfareBonusTime(Action onComplete = null) { _Show(ResourcesManager.PrefabLoader.ID.CA_GuildWarfareBonusTime_Prefab, null, string.Empty, onComplete); }

		/// <summary>
		/// A completion bonus whose piece the caller picks (rune, essence, soul…): the floor's name
		/// as title, the count and the value text as message.
		/// </summary>
		public void DynamicAccumulateClear(ResourcesManager.PrefabLoader.ID prefab, string floorName, int count, string valueStr, Action onComplete = null)
		{
			// floorName becomes the title, count goes in data and valueStr in the message.
			_Show(prefab, count, valueStr, onComplete, true, floorName);
		}
	}
}
