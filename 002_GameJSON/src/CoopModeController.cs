/*
 * Runs the client side of a cooperative puzzle battle for two or three players. The controller is
 * a singleton that is created on first use, tracks whose turn it is, steps a small phase machine
 * each frame, and exchanges board, seed, damage and status strings with the multiplayer layer.
 * Init must run first: it builds the per-player tables, hooks gameplay events through ReInitEvent
 * and creates the combo labels, and Destory undoes this. A round starts with PlayerRoundStart or
 * ShouldStartRound; PhaseUpdate then waits for every room player's status, WaitSkillFinish sends
 * this client's snapshot and opens the skill window, and StartMoveGemAndComboCount opens the
 * gem-moving window. Eaten-gem counts gathered by EatComboFunc feed the gem queries and
 * SetCoopPlayerAtkValue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OBDEZA;

public class CoopModeController: MonoBehaviour {
	/// <summary>
	/// On first access it instantiates the controller prefab from Resources and caches its
	/// component. Later reads return that cache until Destory sets it back to null, after which the
	/// next read spawns a new controller.
	/// </summary>
	public static CoopModeController instance{
		get{
			if(_instance==null){
				GameObject controllerObject = Instantiate(Resources.Load("Prefabs/CoopMode/CoopModeController"),Vector3.zero,Quaternion.Euler(Vector3.zero)) as GameObject;
				_instance = controllerObject.GetComponent<CoopModeController>();
			}
			return _instance;
		}
	}
	static CoopModeController _instance;
	/// <summary>
	/// Tests for a live controller without the getter's side effect of spawning one.
	/// </summary>
	public static bool HadInit(){
		return _instance != null;
	}
	/// <summary>
	/// This client's 1-based coop slot. Init sets it from the game room, falling back to 1, and
	/// PlayerDisconnected recomputes it as the client's rank among the remaining players.
	/// </summary>
	MIntParam _clientPlayerIndex;
	public int clientPlayerIndex{
		get{
			return _clientPlayerIndex.Value;
		}
	}
	/// <summary>
	/// Holds an index into playerIndexs, not a player number. Init sets it to -1, so
	/// controlPlayerIndex can only be read after ShouldStartRound has advanced it at least once.
	/// Example: with playerIndexs [1,2] and array index 1, the control player is 2.
	/// </summary>
	MIntParam _controlPlayerArrayIndex;
	public int controlPlayerIndex{
		get{
			return playerIndexs[_controlPlayerArrayIndex.Value];
		}
	}
	/// <summary>
	/// Number of active players. Init takes it from the room's maxPlayers, or 2 without a room.
	/// PlayerDisconnected lowers it to the survivors, and UpdatePlayerCount sets it to 1 for room
	/// sizes other than 2 or 3.
	/// </summary>
	MIntParam _playerCount;
	public int playerCount{
		get{
			return _playerCount.Value;
		}
	}
	/// <summary>
	/// Turn order as player numbers 1..playerCount, rebuilt by Init and PlayerDisconnected.
	/// </summary>
	public List<int> playerIndexs;

  /// <summary>
  /// For each of the six monster slots, holds the number of the player who owns it. Init picks the
  /// table by game mode and UpdatePlayerCount rewrites it from the room size. The slot-based gem
  /// queries use it to turn a slot into a coopPlayerInfoList key.
  /// </summary>
  public int[] monsterIndex;

  public int[] playersCombo;

  /// <summary>
  /// Per-slot damage totals for the round, six entries matching monsterIndex. WaitSkillFinish
  /// resets it and SetCoopPlayerAtkValue adds to it.
  /// </summary>
  public int[] coopPlayerDamage;

  public CoopStatusUI coopStatusUI;

  public tk2dSprite[] monsterBoards;
  public GameObject standbyEffect;
  public GameObject moveEffect;
  public GameObject targetSkillEffect;
  /// <summary>
  /// Set only when the disconnected uid is this client's own.
  /// </summary>
  public int disconnectUid;

  /// <summary>
  /// Running heal total: HealValueUpdate adds to it and broadcasts it, HealFinalValue overwrites it
  /// with a received value, and WaitSkillFinish zeroes it.
  /// </summary>
  public int totalHealAmount;

  /// <summary>
  /// Guard for ReInitEvent. It is never cleared in this class, so a new controller instance starts
  /// with it false.
  /// </summary>
  public bool hasInitEvent;

  /// <summary>
  /// Board elements keyed by coop player number. Init adds empty arrays for 1 to 3, and
  /// SendPlayerData and RecivePlayerData replace the slot of the relevant player's coop index.
  /// </summary>
  public Dictionary<int,int[]> actorPuzzle = new Dictionary<int,int[]>();

  public DialogBuilder currentDialogBuilder;

  /// <summary>
  /// Init seeds keys 1 to 3. Eat counting and the slot-based queries read it by player number,
  /// while the send and receive methods store entries under actor ids, adding a key when one is
  /// missing. Loops over Values see every entry.
  /// </summary>
  public Dictionary<int,CoopPlayerInfo> coopPlayerInfoList = new Dictionary<int, CoopPlayerInfo>();

  /// <summary>
  /// Delay given to Timer.Create before the control player's skippable countdown starts.
  /// </summary>
  public double waitTimeSwitch = 1500;

	/// <summary>
	/// PhaseUpdate acts only on RoundStart and SkillActive. No method of this class ever assigns
	/// EndMoveGem or None.
	/// </summary>
	public enum Phase{
		None,
		RoundStart,
		SkillActive,
		MoveGemAndComboCount,
		EndMoveGem,
	}
	public Phase phase;
	/// <summary>
	/// Returns null when the lobby singleton does not exist.
	/// </summary>
	public MPWaitingRoom GetCurrentRoom(){
		if(MPLobbyLogic.GetInstance()!=null){
			return MPLobbyLogic.GetInstance().GetCurrentRoom();
		}
		return null;
	}
	MPRoomPlayer self;
	/// <summary>
	/// Caches the room player for this user's uid on the first call that finds a room. Later calls
	/// return that cached entry.
	/// </summary>
	public MPRoomPlayer GetSelf(){
		if(self == null && MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
			self = MPLobbyLogic.GetInstance().GetCurrentRoom().GetPlayerByUid(Game.runtimeData.user.uid);
		return self;
	}

	public Transform comboDisplayContainer;
	public GameObject comboText_Prefab;
	public Transform[] twoPlayerComboTextPos;
	public Transform[] threePlayerComboTextPos;
	Coroutine removeComboTextCoroutine;
	/// <summary>
	/// One label per room seat: index i belongs to player i+1. comboTextStatus holds that player's
	/// number while the label is showing and 0 when it is free.
	/// </summary>
	ComboText[] comboTextList;
	int[] comboTextStatus;

	/// <summary>
	/// Pending combo count per player. SetComboText fills it, ShowAllComboText shows the non-zero
	/// counts, and HideComboTextEffect clears each entry.
	/// </summary>
	public int[] comboNum;
	float comboTextAnchorY = 0;

	public float comboTextShowTime = 2;
	public float comboTextHeight = 0.15f;
	public float comboTextMarginY = 0.15f;

	public string currentDisplayText = string.Empty;

  /// <summary>
  /// Direction of the monster-board alpha pulse in MonsterBoardColorUpdate.
  /// </summary>
  bool _isFadeOut = true;

  /// <summary>
  /// Hex colour strings placed in a rich-text colour tag by InfoTextUpdate, indexed by
  /// controlPlayerIndex.
  /// </summary>
  string[] colorCodes = new string[]{
    "FFFFFF",
    "DF1312",
    "1278DF",
    "12DF21"
  };

	/// <summary>
	/// Sizes the label, status and count arrays to the room's maxPlayers, then creates one label
	/// per seat. Only two- and three-seat rooms have position tables.
	/// </summary>
	public void InitSideComboText(){
    comboTextList = new ComboText[GetCurrentRoom().maxPlayers];
		comboTextStatus = new int[GetCurrentRoom().maxPlayers];
		comboNum = new int[GetCurrentRoom().maxPlayers];
		Transform[] posList = null;
    switch (GetCurrentRoom().maxPlayers) {
      case 2:
			posList = twoPlayerComboTextPos;
        break;
      case 3:
			posList = threePlayerComboTextPos;
        break;
    }
		for (int i = 0; i < comboTextList.Length; i++) {
      GameObject comboTextObject = Object.Instantiate(comboText_Prefab);
      ComboText comboText = comboTextObject.GetComponent<ComboText>();
      // The label is parented first, so the layout position copied next is taken relative to
      // comboDisplayContainer.
      comboText.transform.parent = comboDisplayContainer;
      comboText.transform.localPosition = posList[i].localPosition;
      comboText.transform.localScale = new Vector3(0.004f,0.004f,1);
      comboTextList[i] = comboText;

			comboTextAnchorY -= comboTextHeight+comboTextMarginY;
    }
  }

	/// <summary>
	/// True when the monster in this slot belongs to this client. Example: with the two-player
	/// table {1,1,1,2,2,2} and client slot 2, index 4 gives true.
	/// </summary>
	public bool IsClientPlayerMonster(int index){

    return monsterIndex[index] == clientPlayerIndex;
  }

	/// <summary>
	/// Stores the count for a 1-based player at array index player-1.
	/// </summary>
	public void SetComboText(int combo,int coopPlayerIndex){
		if(comboNum.Length >0 && comboNum.Length >= coopPlayerIndex-1){
			comboNum[coopPlayerIndex-1] = combo;
		}
	}

	/// <summary>
	/// Players whose count is zero are skipped, and the array index is turned back into a player
	/// number with i+1.
	/// </summary>
	public void ShowAllComboText(){
		for (int i = 0; i < comboNum.Length; i++) {
			if(comboNum[i]>0){
       ShowComboText(comboNum[i],i+1);
			}
		}
	}

	/// <summary>
	/// The Contains check skips a player whose label is still showing, because comboTextStatus
	/// keeps that player's number until HideComboTextEffect clears it. The loop only acts on slot
	/// playerIndex-1: it resets the label's local y to 0, sets the number, shows it, and starts the
	/// slide on CoroutineControl's instance.
	/// </summary>
	public void ShowComboText(int combo,int playerIndex){
		if(!comboTextStatus.Contains(playerIndex)){
      for (int i = 0; i < comboTextList.Length; i++) {
        if(i == playerIndex-1){
          comboTextList[i].transform.localPosition = new Vector3(
          comboTextList[i].transform.localPosition.x,
          0,
          comboTextList[i].transform.localPosition.z);

          comboTextList[i].Change(combo);
          comboTextList[i].enableRenderer();
          comboTextStatus[i] = playerIndex;
          CoroutineControl.instance.StartCoroutine(ShowComboTextEffect(i));
          break;
        }
      }
		}
	}


	/// <summary>
	/// Waits one frame, then tweens the label's local y to -0.433 over 0.3 s. Its completion starts
	/// the hide coroutine, so a label stays up for about 0.3 + comboTextShowTime seconds (2.3 s
	/// with the default of 2).
	/// </summary>
	public IEnumerator ShowComboTextEffect(int index){
    yield return null;
    iTween.MoveTo(comboTextList[index].gameObject,iTween.Hash("y",-0.433f,
      "time",0.3f,
      "islocal",true,
      "onupdate",(System.Action<object>)((newVal)=>{
        return;
      }),
      "oncomplete",(System.Action<object>)((newVal)=>{
        CoroutineControl.instance.StartCoroutine(HideComboTextEffect(index));
        return;
      })));

	}

	/// <summary>
	/// After comboTextShowTime seconds it fades the label, then frees its status and count so the
	/// next ShowComboText for that player is allowed.
	/// </summary>
	public IEnumerator HideComboTextEffect(int index){
    yield return new WaitForSeconds(comboTextShowTime);
    comboTextList[index].FadeOut();

		comboTextStatus[index] = 0;
		comboNum[index] = 0;
	}


  /// <summary>
  /// Must run once per match before the other methods. It reads this client's coop index from the
  /// game room, spawns the three banner effects, sets the turn pointer, sizes the match from the
  /// room and picks monster ownership by game mode. It then seeds the per-player tables, builds the
  /// turn order, hooks events and creates the combo labels. Dictionary.Add throws on existing keys,
  /// so it cannot run twice on one instance.
  /// </summary>
  public void Init(){
    if(MPGameLogic.GetInstance()!=null && MPGameLogic.GetInstance().gameRoom != null){
      MPRoomPlayer selfPlayer = MPGameLogic.GetInstance().gameRoom.GetPlayerByUid(Game.runtimeData.user.uid);
      if(selfPlayer != null){
        _clientPlayerIndex = new MIntParam(selfPlayer.coopPlayerIndex);
      }else{
        _clientPlayerIndex = new MIntParam(1);
      }
    }else{
        _clientPlayerIndex = new MIntParam(1);
    }

    playersCombo = new int[0];
    moveEffect = Instantiate(Resources.Load("Move_Prefab"), new Vector3(1.876875f, -1.67972f, -16.44449f), Quaternion.identity) as GameObject;
    standbyEffect = Instantiate(Resources.Load("Standby_Prefab"), new Vector3(1.876875f, -1.67972f, -16.44449f), Quaternion.identity) as GameObject;
    targetSkillEffect = Instantiate(Resources.Load("TargetSkill_Prefab"), new Vector3(1.876875f, -1.67972f, -16.44449f), Quaternion.identity) as GameObject;
    // Starts at -1 so the first ShouldStartRound increments it to 0, the first entry of
    // playerIndexs.
    _controlPlayerArrayIndex = new MIntParam(-1);
    if(MPGameLogic.GetInstance()!=null && MPGameLogic.GetInstance().gameRoom != null){
      _playerCount = new MIntParam(MPGameLogic.GetInstance().gameRoom.maxPlayers);
    }else{
      _playerCount = new MIntParam(2);
    }

    coopPlayerDamage = new int[6];

    // Modes other than the two coop modes leave monsterIndex as it was, and SetMonsterBoard reads
    // it right after. In the three-player table, slots 0-1 belong to player 1, 2-3 to player 3 and
    // 4-5 to player 2.
    if(MPGameLogic.GetInstance().gameRoom != null){
    switch(MPGameLogic.GetInstance().gameRoom.gameMode){
		case MPGame.GameMode.Coop2Players:
			monsterIndex = new int[]{1,1,1,2,2,2};
			break;
		case MPGame.GameMode.Coop3Players:
			monsterIndex = new int[]{1,1,3,3,2,2};
			break;
		}
    }
    actorPuzzle.Add (1, new int[]{});
    actorPuzzle.Add (2, new int[]{});
    actorPuzzle.Add (3, new int[]{});

    coopPlayerInfoList.Add(1, new CoopPlayerInfo());
    coopPlayerInfoList.Add(2, new CoopPlayerInfo());
    coopPlayerInfoList.Add(3, new CoopPlayerInfo());

    playerIndexs = new List<int>();
    // Example: a playerCount of 3 gives the turn order [1,2,3].
    for (int i = 0; i < playerCount; i++) {
      playerIndexs.Add(i+1);
    }
    SetMonsterBoard();
    ExtraInfoHandler.instance.CreateText(Locale.t("LABEL_587"));

    ReInitEvent();
    EmojiController.instance.Activate();
    Labyrinth.instance.DeActivateTopLeftIcons(this);

    InitSideComboText();
    // Random override stays on for the whole match; Destory turns it off.
    RandLib.isOverride = true;
  }

  public void ReInit(){
  }

  /// <summary>
  /// The flag keeps the handlers from being added twice, since a second += would make each event
  /// call them twice.
  /// </summary>
  public void ReInitEvent(){
    if(!hasInitEvent){
      SkillInstance.useSkillEvent+=UseSkillAddTime;
      UpdateControl.myEvent+=MonsterBoardColorUpdate;
      // Destory removes this handler along with the others.
      SkillInstance.actualFingerUpEvent+= PlayerMoveGemFinish;
      SkillInstance.eatComboEvent+= EatComboFunc;
      SkillInstance.eventCalledBeforeNewGemMoveDown+= FirstGemMoveDownFunc;
      SkillInstance.endWholeRoundEvent+= EndWholeRoundFunction;
      hasInitEvent = true;
    }
  }

  /// <summary>
  /// Compares this client's slot with the player at the current turn pointer.
  /// </summary>
  public bool IsControlPlayer(){
    return clientPlayerIndex == controlPlayerIndex;
  }

  /// <summary>
  /// Each board shows the sprite of the player who owns that slot, and a value outside 1 to 3 hides
  /// the board. The loop runs over monsterBoards, so monsterIndex needs at least as many entries.
  /// </summary>
  void SetMonsterBoard(){
    for (int i = 0; i < monsterBoards.Length; i++) {
      monsterBoards[i].gameObject.SetActive(true);
      switch(monsterIndex[i]){
        case 1:
        monsterBoards[i].SetSprite("p1");
        break;
        case 2:
        monsterBoards[i].SetSprite("p2");
        break;
        case 3:
        monsterBoards[i].SetSprite("p3");
        break;
        default:
        monsterBoards[i].gameObject.SetActive(false);
        break;
      }
    }
  }

  /// <summary>
  /// Counts the gems this client ate, by element, into 14-slot arrays. While _firstDetect is true
  /// the count goes to element+7, otherwise to element; for example, element 2 eaten before any
  /// refill lands in index 9. Level-2 gems are also counted separately. The loop stops at the first
  /// null entry, and the ref parameters are left untouched.
  /// </summary>
  private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
    int elementOffsetValue;
    if (_firstDetect) {
      elementOffsetValue = 7;
    }else{
      elementOffsetValue = 0;
    }
    for (int i = 0; i < eatenGem.Length; i++){
      if (eatenGem[i] != null) {
        coopPlayerInfoList[clientPlayerIndex].eatGemCountList[eatenGem[i].element+elementOffsetValue]++;
        if (eatenGem[i].gemLv == 2) {
          coopPlayerInfoList[clientPlayerIndex].eatLv2GemCountList[eatenGem[i].element+elementOffsetValue]++;
        }
      } else {
        break;
      }
    }
  }

  /// <summary>
  /// True from round start until eventCalledBeforeNewGemMoveDown fires, so it covers the gems eaten
  /// before any new gem falls.
  /// </summary>
  bool _firstDetect;
  private void FirstGemMoveDownFunc() {
    _firstDetect = false;
  }

  /// <summary>
  /// Over every stored board, counts the cells whose element is in the given set. With isLv2 set,
  /// only cells whose lv2Gem entry at the same index is 2 are counted. The total is divided by
  /// playerCount and rounded up: 5 matches across 2 players gives ceil(2.5) = 3.
  /// </summary>
  public int GetAllActorPuzzleAverageAmount(int[] element,bool isLv2 = false){
    int totalAmount = 0;
    foreach (var coopPlayerInfo in coopPlayerInfoList.Values.ToArray()) {
      if (coopPlayerInfo.actorPuzzle != null) {
        for (int i = 0; i < coopPlayerInfo.actorPuzzle.Length; i++) {
          if (System.Array.IndexOf(element, coopPlayerInfo.actorPuzzle[i])!=-1) {
            if (!isLv2 || (isLv2 && coopPlayerInfo.lv2Gem[i] == 2)) {
              totalAmount++;
            }
          }
        }
      }
    }
    return Mathf.CeilToInt((float)totalAmount/playerCount);
  }

  /// <summary>
  /// Turns a monster slot into its owner's entry before counting.
  /// </summary>
  public int GetPlayerGemAmount(int index,int element,bool isLv2, bool firstDetectOnly){
    return getPlayerGemAmount(coopPlayerInfoList[monsterIndex[index]],element,isLv2,firstDetectOnly);
  }

  /// <summary>
  /// firstDetectOnly reads only the upper half (element+7). Otherwise both halves are added.
  /// Example: for element 3 with counts [10]=4 and [3]=2, it returns 4 first-only and 6 in total.
  /// </summary>
  public int getPlayerGemAmount(CoopPlayerInfo coopPlayerInfo, int element,bool isLv2, bool firstDetectOnly){
    if (firstDetectOnly) {
      return isLv2 ? coopPlayerInfo.eatLv2GemCountList[element+7] : coopPlayerInfo.eatGemCountList[element+7];
    }else{
      return isLv2 ? coopPlayerInfo.eatLv2GemCountList[element+7]+coopPlayerInfo.eatLv2GemCountList[element] : coopPlayerInfo.eatGemCountList[element+7]+coopPlayerInfo.eatGemCountList[element];
    }
  }

  /// <summary>
  /// True as soon as any stored player's count passes the test. With the defaults, a count of at
  /// least amount passes; canLess also lets smaller counts pass, and equality always passes.
  /// Example: for amount 3 with defaults, counts 3 and 5 pass and 2 fails.
  /// </summary>
  public bool OnePlayerGemAmountMatch(int element,int amount,bool isLv2 = false, bool firstDetectOnly = false, bool canMore = true, bool canLess = false){
    int gemAmount = 0;
    foreach (var coopPlayerInfo in coopPlayerInfoList.Values.ToArray()) {
      gemAmount = getPlayerGemAmount(coopPlayerInfo,element,isLv2,firstDetectOnly);
      if (((canMore && gemAmount >= amount) || (canLess && gemAmount <= amount) || gemAmount == amount)) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Turns a monster slot into its owner's player number, then runs the same test.
  /// </summary>
  public bool TargetPlayerGemAmountMatch(int mIndex,int element,int amount, bool isLv2 = false, bool firstDetectOnly = false, bool canMore = true, bool canLess = false){
    return TargetPlayerGemAmountMatchByPlayerIndex(monsterIndex[mIndex],element,amount,isLv2, firstDetectOnly, canMore, canLess);
  }
  /// <summary>
  /// Same test as above for one entry. Indexing the dictionary throws KeyNotFoundException if
  /// pIndex has no entry.
  /// </summary>
  public bool TargetPlayerGemAmountMatchByPlayerIndex(int pIndex,int element,int amount, bool isLv2 = false, bool firstDetectOnly = false, bool canMore = true, bool canLess = false){
    int gemAmount = 0;
    gemAmount = getPlayerGemAmount(coopPlayerInfoList[pIndex],element,isLv2,firstDetectOnly);
    if (((canMore && gemAmount >= amount) || (canLess && gemAmount <= amount) || gemAmount == amount)) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Checks both halves of the count array, so eating gems either before or after a refill counts.
  /// </summary>
  public bool TargetPlayerHadAteGem(int index) {
    foreach (var item in coopPlayerInfoList[monsterIndex[index]].eatGemCountList) {
      if (item > 0) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// True if any stored player has a non-zero count in either half.
  /// </summary>
  public bool OnePlayerHadAteGem() {
    foreach (var coopPlayerInfo in coopPlayerInfoList.Values.ToArray()) {
      foreach (var item in coopPlayerInfo.eatGemCountList) {
        if (item > 0) {
          return true;
        }
      }
    }
    return false;
  }

	/// <summary>
	/// PhaseUpdate only runs while the component is enabled. The round methods switch enabled to
	/// pause or resume this polling.
	/// </summary>
	void Update () {
		 PhaseUpdate();
	}

  /// <summary>
  /// Set by UseSkillAddTime and cleared by EndWholeRoundFunction.
  /// </summary>
  public bool isSkipEnd;
  public MPGame.CoopPlayerStatus coopUserStatus;
  /// <summary>
  /// One-shot guard so the round-start skill wait is sent once per round. It is cleared again
  /// whenever the next start is sent.
  /// </summary>
  bool _isSkillReadySent;
  public bool isSkillReadySent
  {
    get
    {
      return _isSkillReadySent;
    }
    set
    {
        Debug.Log ("Change skill ready sent ");
        _isSkillReadySent = value;
    }
  }
  /// <summary>
  /// One-shot guard for the start message sent after a whole round ends, cleared when the skill
  /// wait is sent.
  /// </summary>
  public bool isEndWholeRoundSent;
  /// <summary>
  /// Acts only while RestoreGameplay is in Running_Wait_For_Coop. Because this runs every frame, a
  /// branch whose status check keeps passing creates a new 750 timer on each frame. The sent flags
  /// inside the timers make only the first one that fires send anything.
  /// </summary>
  public void PhaseUpdate(){
    if(RestoreGameplay.gameState == RestoreGameplay.GameState.Running_Wait_For_Coop){
      switch(phase){
        case Phase.RoundStart:
          // Checked before Ready, so once every player reports WaitSkillFinish nothing more
          // happens here.
          if(IsAllCoopPlayerReady(MPGame.CoopPlayerStatus.WaitSkillFinish)){
          }else if(IsAllCoopPlayerReady(MPGame.CoopPlayerStatus.Ready)){
              Debug.Log("phase update all player ready");
              Debug.Log("is skill ready sent ? "+isSkillReadySent);
                Timer.Create(750,()=>{
                if (!isSkillReadySent) {
                  isSkillReadySent = true;
                  isEndWholeRoundSent = false;
                    MPGameLogic.GetInstance().CoopSendRoundStartSkillWait();
                }
                }).Run(false);
                    
                // When any room player is disconnected, this client calls WaitSkillFinish itself
                // right away. That call's StartSkillActive disables polling and moves the phase
                // on, which ends the per-frame repeats.
                if(isAllCoopPlayerContainDisconnect()){
                  instance.WaitSkillFinish();
                }

          }else{
            if(IsAllCoopPlayerReady(MPGame.CoopPlayerStatus.NotReady)){

            }else if(IsAllCoopPlayerReady(MPGame.CoopPlayerStatus.EndWholeRound)){
              Timer.Create(750,()=>{
                  if (!isEndWholeRoundSent) {
                    Debug.LogWarning("should send end whole round status");
                    // Start is sent only if at least one enemy still has more than 0.01 HP, and
                    // the break keeps it to one send. If every enemy is at or below that, nothing
                    // is sent and the flags stay as they are.
                    for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
                      if (Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0.01f) {
                        MPGameLogic.GetInstance().CoopSendStart();
                        isSkillReadySent = false;
                        isEndWholeRoundSent = true;
                        break;
                      }
                    }
                  }
                }).Run(false);


            }
          }
        break;
        case Phase.SkillActive:
          // The skill window ends for everyone only once all players report MoveGemStart.
          if(IsAllCoopPlayerReady(MPGame.CoopPlayerStatus.MoveGemStart)){
            InfoTextUpdate(Locale.t("COOP_4"));
            StartMoveGemAndComboCount();
          }
        break;
        case Phase.MoveGemAndComboCount:
        break;
      }
    }
  }

  /// <summary>
  /// Handler for endWholeRoundEvent. It sends start directly and resets the flags like the timer
  /// path in PhaseUpdate, but without that path's enemy HP check.
  /// </summary>
  public void EndWholeRoundFunction(){
    MPGameLogic.GetInstance().CoopSendStart();
    isSkillReadySent = false;
    isSkipEnd = false;
    isEndWholeRoundSent = true;
  }

  /// <summary>
  /// Refreshes slot ownership from the live room size, clears the round's damage and heal totals,
  /// and sends this client's snapshot. Only then does it open the skill window and report
  /// WaitSkillFinish.
  /// </summary>
  public void WaitSkillFinish(){
    UpdatePlayerCount();

    coopPlayerDamage = new int[6];

    totalHealAmount = 0;

    SendPlayerData();

    StartSkillActive();
	  MPGameLogic.GetInstance().CoopPlayerStatusUpdate(MPGame.CoopPlayerStatus.WaitSkillFinish);
  }

  /// <summary>
  /// Gives every stored player fresh 14-slot counters, sets phase RoundStart, hides the detect
  /// button and darkens the board for everyone except the control player. It then reports Ready and
  /// turns polling back on. _firstDetect is set so the next gems eaten go into the upper half.
  /// </summary>
  public void PlayerRoundStart(){
    Debug.LogWarning("player round start ");

    foreach (var coopPlayerInfo in coopPlayerInfoList.Values.ToArray()) {
      coopPlayerInfo.eatGemCountList = new int[7*2];
      coopPlayerInfo.eatLv2GemCountList = new int[7*2];
    }

    phase = Phase.RoundStart;

    Puzzle.puzzleStartDetectButtonGO.SetActive(false);

    SkillInstance.RemoveBlock(instance);


    if(!IsControlPlayer())
      InactivatePuzzle.StartDarken();
    MPGameLogic.GetInstance().CoopPlayerStatusUpdate(MPGame.CoopPlayerStatus.Ready);
    _firstDetect = true;
    enabled = true;
  }

  /// <summary>
  /// Moves the turn to the next entry, wrapping around. Example: with two players the pointer goes
  /// -1 to 0, then 1, then wraps to 0. Unlike PlayerRoundStart, it does not reset counters or
  /// report a status.
  /// </summary>
  public void ShouldStartRound(){
    Debug.LogWarning("should start round");
    _controlPlayerArrayIndex.Value += 1;
    if(_controlPlayerArrayIndex.Value >= playerIndexs.Count){
      _controlPlayerArrayIndex.Value = 0;
    }
    phase = Phase.RoundStart;
    _firstDetect = true;
    enabled = true;
  }

  /// <summary>
  /// Polling stays off while the countdown runs. The control player sees the target banner and,
  /// after waitTimeSwitch, a skippable 12 countdown whose callback ends the window and sends the
  /// end of skill use. Other players see the standby banner and a 12 countdown whose end reports
  /// MoveGemStart. EndSkillActive turns polling back on so the SkillActive branch can wait for
  /// everyone.
  /// </summary>
  public void StartSkillActive(){
    enabled = false;
    phase = Phase.SkillActive;
    InfoTextUpdate(string.Empty);

    InactivatePuzzle.StartDarken();

    if(IsControlPlayer()){
      TargetSkillTextEffectActive();
      Timer.Create(waitTimeSwitch,()=>{
        coopStatusUI.StartCoutDown(12,"skip","multiplay_counter_button_yellow",true,()=>{
          Debug.LogWarning("Skip button pressed!!!!!");
          EndSkillActive();
          Debug.Log("control player end use skill in coop mode");
          MPGameLogic.GetInstance().CoopPlayerEndUseSkill();
          InfoTextUpdate(Locale.t("COOP_4"));
        });
      }).Run();
    }else{
      StandbyTextEffectActive();
      coopStatusUI.StartCoutDown(12,"wait","multiplay_counter_button_red",false,()=>{
        EndSkillActive();
        MPGameLogic.GetInstance().CoopPlayerStatusUpdate(MPGame.CoopPlayerStatus.MoveGemStart);
        InfoTextUpdate(Locale.t("COOP_4"));
      });
    }
  }
  /// <summary>
  /// Hides any open dialog and turns polling back on.
  /// </summary>
  public void EndSkillActive(){
    DialogBuilder.Hide();
    enabled = true;
  }

  /// <summary>
  /// Shows a zero-length OK countdown and sets a phase that PhaseUpdate takes no action on.
  /// </summary>
  public void KillAllMonsterAndGoToNextRound(){
    coopStatusUI.StartCoutDown(0,"OK","multiplay_counter_button_green",false,null);
    enabled = true;
    phase = Phase.MoveGemAndComboCount;
  }

  /// <summary>
  /// Stops polling, shows the move banner, lightens the board and logs every player's status. It
  /// then starts a new puzzle round and a 12 countdown whose expiry calls EndMoveGemAndComboCount.
  /// </summary>
  public void StartMoveGemAndComboCount(){
    enabled = false;

    MoveTextEffectActive();

    phase = Phase.MoveGemAndComboCount;

    InactivatePuzzle.ForceStartLighten();

    Debug.Log("will out put actor id status");
    var players  = MPGameLogic.GetInstance().gameRoom.GetPlayerList();
    foreach (var player in players) {
      Debug.Log("Actor id " + player.actorId + " player uid " + player.uid + " coop player status " + player.coopPlayerStatus + " player status " + player.playerStatusDetails);
    }

    Puzzle.StartNewRound();   // no move yet in this phase: the last round's results (haveMoved, combos, full charges) go, as a move's start clears them
    Puzzle.puzzleStartDetectButtonGO.SetActive(true);
    coopStatusUI.StartCoutDown(12,"OK","multiplay_counter_button_green",false,EndMoveGemAndComboCount);
  }
  /// <summary>
  /// If the player never moved, the round is closed as if a move had been made: the moved flag is
  /// set, the first gem is used when none is current, and its position is recorded before
  /// endPlayerRound.
  /// </summary>
  public void EndMoveGemAndComboCount(){
    Debug.LogWarning("End move gem and combo count entered");
    enabled = false;
	  if(!Puzzle.protectedData.haveMoved){
	  	Puzzle.protectedData.haveMoved = true;
		  if(Puzzle.currentGem == null)
		  {
		  	Puzzle.currentGem = Puzzle.instance.puzzleGems[0];
		  }

		  Puzzle.lastPos = Puzzle.currentGem.pos;
		  Puzzle.instance.endPlayerRound();
	  }
  }

  /// <summary>
  /// Adds 5 to the countdown only during SkillActive, while isSkipEnd is set for any phase.
  /// </summary>
  public void UseSkillAddTime(ActiveSkill activeSkill){
    Debug.Log("Coopmode controller use active skill. " + activeSkill.ToString());
    if(phase == Phase.SkillActive){
      coopStatusUI.AddTime(5);

    }
    CoopModeController.instance.isSkipEnd = true;

  }

  /// <summary>
  /// Alpha moves by deltaTime/4 per tick between 0.5 and 1, so each leg takes 0.5 / 0.25 = 2
  /// seconds. Each board is clamped at the bound as it reaches it, and the direction flips only
  /// when the last board in the array does.
  /// </summary>
  public void MonsterBoardColorUpdate(){
    foreach (var monsterBoard in monsterBoards) {
      if (_isFadeOut) {
        monsterBoard.color -= new Color(0, 0, 0, Time.deltaTime / 4);
        if (monsterBoard.color.a <= 0.5f) {
          monsterBoard.color = new Color(1f, 1f, 1f, 0.5f);
          if (System.Array.IndexOf(monsterBoards, monsterBoard) == monsterBoards.Length-1) {
            _isFadeOut = false;
          }
        }
      } else {
        monsterBoard.color += new Color(0, 0, 0, Time.deltaTime / 4);
        if (monsterBoard.color.a >= 1f) {
          monsterBoard.color = new Color(1f, 1f, 1f, 1f);
          if (System.Array.IndexOf(monsterBoards, monsterBoard) == monsterBoards.Length-1) {
            _isFadeOut = true;
          }
        }
      }
    }
  }

  /// <summary>
  /// Disables the GUI buttons for one second while a banner plays.
  /// </summary>
  IEnumerator BlockButton(){
    GUILibObject.DisableGUIButton();
    yield return new WaitForSeconds(1);
    GUILibObject.EnableGUIButton();
  }
  /// <summary>
  /// The object is deactivated before being activated, so the activation happens even when it was
  /// already showing. The Warning clip runs at 1.5 times speed, and the same pattern is used for
  /// the standby and target banners.
  /// </summary>
  public void MoveTextEffectActive(){
    StartCoroutine(BlockButton());
    moveEffect.SetActive(false);
    moveEffect.GetComponent<Animation>()["Warning"].speed = 1.5f;
    moveEffect.SetActive(true);
  }
  public void StandbyTextEffectActive(){
    StartCoroutine(BlockButton());
    standbyEffect.SetActive(false);
    standbyEffect.GetComponent<Animation>()["Warning"].speed = 1.5f;
    standbyEffect.SetActive(true);
  }
  public void TargetSkillTextEffectActive(){
    StartCoroutine(BlockButton());
    targetSkillEffect.SetActive(false);
    targetSkillEffect.GetComponent<Animation>()["Warning"].speed = 1.5f;
    targetSkillEffect.SetActive(true);
  }
    
    /// <summary>
    /// Ignored outside gameplay. The sender's board, level and seed data are stored only if an
    /// entry already exists under actorId with a non-zero actorId, because TryGetValue replaces the
    /// new object. It then runs the skill on the given monster slot and adopts both of the sender's
    /// seeds, so later rolls on this client use the sender's values.
    /// </summary>
    public void ReciveActivateActiveSkillData(int actorId, int monsterIndex,int activeSkillIndex,string elementString,int randomSeed,string lv2Gem, int restoreGameplaySeed){
        if (!Game.runtimeData.inGamePlay) {
            return;
        }
    CoopPlayerInfo player = new CoopPlayerInfo();
    coopPlayerInfoList.TryGetValue(actorId, out player);

    if (player != null && player.actorId != 0) {
      int[] puzzle = MParser.ParseToIntArray(ref elementString,',');
      player.actorPuzzle = puzzle;
      player.randomSeed = randomSeed;
      int[] lv2G = MParser.ParseToIntArray(ref lv2Gem,',');
      player.lv2Gem = lv2G;
      coopPlayerInfoList[actorId] = player;
    }

    // Skipped when there is no monster list or the slot is empty. The skill coroutine runs on this
    // component.
    if(Labyrinth.LevelPlayerMonster != null && Labyrinth.LevelPlayerMonster[monsterIndex]!=null){
      StartCoroutine(Labyrinth.LevelPlayerMonster[monsterIndex].AuToActiveSkill(this.transform,activeSkillIndex));
    }

    RandLib._additionalSeed[8] = randomSeed;
    RestoreGameplay.randomSeed = restoreGameplaySeed;
  }

	/// <summary>
	/// Writes the 30 cells' elements and levels as comma lists with no trailing comma, for example
	/// "1,4,0,…,2". It stores them with the current seed in this client's own entry, keyed by actor
	/// id, then sends them with the skill choice and the restore seed.
	/// </summary>
	public void SendActiveSkillActivateData(int monsterArray,int skillIndex){

    string emelentString = string.Empty;

    for (int i = 0; i < 30; i++) {
      if(i != 29){
        emelentString += Puzzle.protectedInstance.puzzleGems[i].element + ",";
      }else{
        emelentString += Puzzle.protectedInstance.puzzleGems[i].element;
      }
    }

    // Slot 8 of the additional seeds is the one ReciveActivateActiveSkillData writes back on the
    // other side.
    int seed = RandLib._additionalSeed[8];

    string lv2GemString = string.Empty;

    for (int i = 0; i < 30; i++) {
      if(i != 29){
        lv2GemString += Puzzle.protectedInstance.puzzleGems[i].gemLv + ",";
      }else{
        lv2GemString += Puzzle.protectedInstance.puzzleGems[i].gemLv;
      }
    }

    MPRoomPlayer selfActor = MPGameLogic.GetInstance().gameRoom.GetPlayerByUid(Game.runtimeData.user.uid);

    CoopPlayerInfo player = new CoopPlayerInfo();
    // TryGetValue sets player to null when the key is missing, so a new entry is made for the else
    // branch below.
    coopPlayerInfoList.TryGetValue(selfActor.actorId, out player);
    if (player == null) {
      player = new CoopPlayerInfo();
    }
    // After the null check above, player is never null here, so the branch depends only on whether
    // actorId was already filled in.
    if (player != null && player.actorId != 0) {
      int[] puzzle = MParser.ParseToIntArray(ref emelentString,',');
      player.actorPuzzle = puzzle;
      player.randomSeed = seed;
      int[] lv2G = MParser.ParseToIntArray(ref lv2GemString,',');
      player.lv2Gem = lv2G;
      coopPlayerInfoList[selfActor.actorId] = player;
    }else{
      int[] puzzle = MParser.ParseToIntArray(ref emelentString,',');
      player.actorId = selfActor.actorId;
      player.coopActorId = selfActor.coopPlayerIndex;
      player.actorPuzzle = puzzle;
      player.randomSeed = seed;
      int[] lv2G = MParser.ParseToIntArray(ref lv2GemString,',');
      player.lv2Gem = lv2G;
      // The new or reused entry gets this client's actor and coop ids, then is stored as an update
      // or an add.
      if (coopPlayerInfoList.ContainsKey(selfActor.actorId)) {
        coopPlayerInfoList[selfActor.actorId] = player;
      } else {
        coopPlayerInfoList.Add(selfActor.actorId, player);
      }
    }

    int restoreGameSeed = RestoreGameplay.randomSeed;

    MPGameLogic.GetInstance().CoopPlayerUseSkill(monsterArray,skillIndex,emelentString,seed,lv2GemString, restoreGameSeed);
  }

  /// <summary>
  /// Sends the lock to the other clients; LockEnemy below applies a lock locally on the enemy
  /// button at that index.
  /// </summary>
  public void SendLockEnemyIndex(int index){
    MPGameLogic.GetInstance().CoopPlayerLockEnemy(index);
  }

  public void LockEnemy(int index){
    Labyrinth.EnemyLockFunc(Labyrinth.enemyButtonT[index],true);
  }

  /// <summary>
  /// Adds to the running total and broadcasts the new total, not the increment.
  /// </summary>
  public void HealValueUpdate(int value){
    totalHealAmount += value;
    MPGameLogic.GetInstance().CoopPlayerFinalHealAmount(totalHealAmount);
  }

  public void HealFinalValue(int value){
    totalHealAmount = value;
    Debug.Log("final heal value entered " + totalHealAmount);
  }

  /// <summary>
  /// Builds a '#'-separated string of ten fields in this order: host HP as int, flattened skill
  /// cooldowns, enemy HPs, wave index, 30 elements, seed, enemy ready rounds, total ready rounds,
  /// 30 levels and restore seed. Lists inside a field use '|', except the two board fields, which
  /// use ','. It also updates this client's tables before sending.
  /// </summary>
  public void SendPlayerData(){
    Debug.Log("***Send player data start***");
    string s = string.Empty;
    int hostHp = MxByte4.FloatToInt(PlayerData.mCurrentHP);
    string PlayerSkillSeed = string.Empty;
    for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
      PlayerMonsterInstance playerMonsterGO = Labyrinth.LevelPlayerMonster[i];
      for (int j = 0; j < playerMonsterGO.mData.overrideActiveSkillCD.Length; j++) {
        // Cooldowns of all monsters go into one flat '|' list. Example: monsters with cooldowns
        // [3,0] and [5] give "3|0|5".
        PlayerSkillSeed += playerMonsterGO.mData.overrideActiveSkillCD[j];
        if (j != playerMonsterGO.mData.overrideActiveSkillCD.Length-1) {
          PlayerSkillSeed += "|";
        }
      }
      if(i != Labyrinth.LevelPlayerMonster.Count - 1){
        PlayerSkillSeed += "|";
      }
    }

    string EnemyHPSeed = string.Empty;
    for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
      EnemyInstance enemyGO = Labyrinth.BattleZoneEnemy[i];
      EnemyHPSeed += enemyGO.mData.mCurrentHP;
      if(i != Labyrinth.BattleZoneEnemy.Count - 1){
        EnemyHPSeed += "|";
      }
    }

    string roundSeed = Game.runtimeData.currentWaveIndex.ToString();


    string puzzleSeed = string.Empty;
    for (int i = 0; i < 30; i++) {
      if(i != 29){
        puzzleSeed += Puzzle.protectedInstance.puzzleGems[i].element + ",";
      }else{
        puzzleSeed += Puzzle.protectedInstance.puzzleGems[i].element;
      }
    }

    int coopActorId = 0;

    MPRoomPlayer selfPlayer = MPGameLogic.GetInstance().gameRoom.GetPlayerByUid(Game.runtimeData.user.uid);
    if(selfPlayer != null){
      coopActorId = selfPlayer.coopPlayerIndex;
    }
    // Updates this client's board in actorPuzzle, keyed by coop index.
    if(actorPuzzle[coopActorId]!=null){
      actorPuzzle[coopActorId] = MParser.ParseToIntArray(ref puzzleSeed,',');
    }

    int seed = 0;
    seed = RandLib._additionalSeed[8];
    // The sender moves its own random sequence to the seed it is about to send.
    RandLib.SetOverrideSequenceIndex(seed);

    string enemyReadyRound = string.Empty;
    for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
      EnemyInstance enemyGO = Labyrinth.BattleZoneEnemy[i];
      int _roundVlaue = enemyGO.mData.mReadyRound;
      enemyReadyRound += _roundVlaue;
      if(i != Labyrinth.BattleZoneEnemy.Count - 1){
        enemyReadyRound += "|";
      }
    }

    string totalEnemyAppearRound = string.Empty;
    for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
      EnemyInstance enemyGO = Labyrinth.BattleZoneEnemy[i];
      int _roundValue = enemyGO.mData.mTotalReadyRound;
      totalEnemyAppearRound += _roundValue;
      if(i != Labyrinth.BattleZoneEnemy.Count - 1){
        totalEnemyAppearRound += "|";
      }
    }

    string lv2GemString = string.Empty;

    for (int i = 0; i < 30; i++) {
      if(i != 29){
        lv2GemString += Puzzle.protectedInstance.puzzleGems[i].gemLv + ",";
      }else{
        lv2GemString += Puzzle.protectedInstance.puzzleGems[i].gemLv;
      }
    }

    // Stores the board and seed in this client's entry keyed by actor id, with the same
    // create-or-update logic as SendActiveSkillActivateData.
    CoopPlayerInfo player = new CoopPlayerInfo();
    coopPlayerInfoList.TryGetValue(selfPlayer.actorId, out player);
    if (player == null) {
      player = new CoopPlayerInfo();
    }
    if (player != null && player.actorId != 0) {
      int[] puzzle = MParser.ParseToIntArray(ref puzzleSeed,',');
      int[] lv2G = MParser.ParseToIntArray(ref lv2GemString,',');
      player.actorPuzzle = puzzle;
      player.randomSeed = seed;
      player.lv2Gem = lv2G;
      coopPlayerInfoList[selfPlayer.actorId] = player;
    }else{
      int[] puzzle = MParser.ParseToIntArray(ref puzzleSeed,',');
      int[] lv2G = MParser.ParseToIntArray(ref lv2GemString,',');
      player.actorId = selfPlayer.actorId;
      player.coopActorId = selfPlayer.coopPlayerIndex;
      player.actorPuzzle = puzzle;
      player.randomSeed = seed;
      player.lv2Gem = lv2G;
      coopPlayerInfoList[selfPlayer.actorId] = player;
    }

    int restoreGameSeed = RestoreGameplay.randomSeed;

    // The field order here matches the numbered notes on RecivePlayerData's parameters.
    s = hostHp+ "#" + PlayerSkillSeed + "#" + EnemyHPSeed+ "#" + roundSeed + "#"
     + puzzleSeed+ "#" + seed + "#" + enemyReadyRound + "#" + totalEnemyAppearRound + "#" + lv2GemString + "#" +  restoreGameSeed;

    MPGameLogic.GetInstance().CoopPlayerSendHostData(MPGame.Common.StringToBinary(s));
    Debug.Log("***Send Player data end***");
  }

  /// <summary>
  /// Ignored outside gameplay. It walks the local monsters and their skills in the same order the
  /// sender flattened them, then stores the sender's board, levels and seed under actorId. Finally
  /// it adopts both seeds so the random sequence on this client follows the sender's.
  /// </summary>
  public void RecivePlayerData(int actorId, float hostHp,  // #0 host hp,
  string[] playerMonsterCD, // #1 player monster's skill cd ,
  string[] battleZoneEnemyHp, // #2 enemy hp ,
  int[] puzzleGem, // #4 puzzle gem,
  int randomSeed,
  string[] enemyRound, // #6 enemy round,
  string[] totalEnemyRound,
  int[] lv2Gem,
  int restoreGameplaySeed){
    if (!Game.runtimeData.inGamePlay) {
      return;
    }
    Debug.Log("*** Receive Player Data Start ***");
    int coopActorId = 0;
    MPRoomPlayer selfPlayer = GetCurrentRoom().GetPlayerByActorId(actorId);

    if(selfPlayer != null){
      coopActorId = selfPlayer.coopPlayerIndex;
    }
    // A single running index walks the flat cooldown list across all monsters. Example: local
    // monsters with 2 and 1 skills read items 0, 1 and then 2.
    int _cooldownIndex = 0;
    for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
      PlayerMonsterInstance _playerMonsterGO = Labyrinth.LevelPlayerMonster[i];
      for (int j = 0; j < _playerMonsterGO.mData.overrideActiveSkillCD.Length; j++) {
        int _cooldown = 0;
        if(playerMonsterCD[i]!=null)
        {
          _cooldown = MParser.ArrayItemParseToInt(ref playerMonsterCD,_cooldownIndex, 0);
        }
        _playerMonsterGO.mData.overrideActiveSkillCD[j] = _cooldown;
        _cooldownIndex++;
      }
      if(_playerMonsterGO!=null){
        _playerMonsterGO.ReduceCD(0,false,false,-1);
      }
    }

    // Updates the sender's board in actorPuzzle, keyed by its coop index; coopActorId is 0 when
    // the actor is not found in the room.
    if(actorPuzzle[coopActorId]!=null)
    {
      actorPuzzle[coopActorId] = puzzleGem;
    }

    CoopPlayerInfo player = new CoopPlayerInfo();
    coopPlayerInfoList.TryGetValue(actorId, out player);
    if (player != null && player.actorId != 0) {
      player.actorPuzzle = puzzleGem;
      player.randomSeed = randomSeed;
      player.lv2Gem = lv2Gem;
      coopPlayerInfoList[actorId] = player;
    }else{
      // When no entry exists, player is null after TryGetValue, so a new one is made here.
      if (player == null) {
        player = new CoopPlayerInfo();
      }
      player.actorId = actorId;
      player.actorPuzzle = puzzleGem;
      player.randomSeed = randomSeed;
      player.lv2Gem = lv2Gem;
      coopPlayerInfoList[actorId] = player;
    }

    RestoreGameplay.randomSeed = restoreGameplaySeed;
    RandLib.SetOverrideSequenceIndex(randomSeed);

    Debug.Log("*** Receive Player Data End ***");
  }

  /// <summary>
  /// Takes the sender's seed and its 14-slot eaten counts, parsed from the '|' lists
  /// SetCoopPlayerAtkValue builds. It then adopts both seeds and reports AttackSynced. With no
  /// entry under actorId, player is null, so nothing is stored but the seeds and status are still
  /// applied.
  /// </summary>
  public void UpdateCoopPlayerInfo(int actorId,int randomSeed,string gemCount,string lv2GemCount,int restoreGameplaySeed){
    CoopPlayerInfo player = new CoopPlayerInfo();
    coopPlayerInfoList.TryGetValue(actorId, out player);

    if (player != null && player.actorId != 0) {
      player.randomSeed = randomSeed;
      int[] lv2G = MParser.ParseToIntArray(ref lv2GemCount,',');
      player.actorId = actorId;
      player.eatGemCountList = MParser.ParseToIntArray(ref gemCount,'|');
      player.eatLv2GemCountList = MParser.ParseToIntArray(ref lv2GemCount,'|');
      coopPlayerInfoList[actorId] = player;
    }else{
      if (player != null) {
        player.randomSeed = randomSeed;
        int[] lv2G = MParser.ParseToIntArray(ref lv2GemCount,',');
        player.eatGemCountList = MParser.ParseToIntArray(ref gemCount,'|');
        player.eatLv2GemCountList = MParser.ParseToIntArray(ref lv2GemCount,'|');
        if(coopPlayerInfoList!=null){
          if (coopPlayerInfoList.ContainsKey(actorId)) {
            coopPlayerInfoList[actorId] = player;
            coopPlayerInfoList[actorId].actorId = actorId;
            coopPlayerInfoList[actorId].randomSeed = player.randomSeed;
            coopPlayerInfoList[actorId].eatGemCountList = player.eatGemCountList;
            coopPlayerInfoList[actorId].eatLv2GemCountList = player.eatLv2GemCountList;
          }else{
            coopPlayerInfoList.Add(actorId, player);
          }
        }
      }
    }

    RestoreGameplay.randomSeed = restoreGameplaySeed;
    RandLib.SetOverrideSequenceIndex(randomSeed);
    Debug.Log("While loop entered now change to attack sync");
    MPGameLogic.GetInstance().CoopPlayerStatusUpdate(MPGame.CoopPlayerStatus.AttackSynced);
  }

	public IEnumerator WaitForOthers(float timeInSec){
		yield return new WaitForSeconds(timeInSec);
  }

  /// <summary>
  /// Reverses Init. It restores the icons, removes every handler ReInitEvent added, stops the
  /// status UI, emoji and info text, and turns off the random override. It destroys the object
  /// after 0.2 s and clears the cached instance, so the next access to instance spawns a new
  /// controller.
  /// </summary>
  public void Destory(){
    Debug.Log("remove coop mode controller");
    Labyrinth.instance.ActivateTopLeftIcons(this);
    SkillInstance.useSkillEvent-=UseSkillAddTime;
    SkillInstance.actualFingerUpEvent-= PlayerMoveGemFinish;
    SkillInstance.eatComboEvent-= EatComboFunc;
    SkillInstance.eventCalledBeforeNewGemMoveDown-= FirstGemMoveDownFunc;
    SkillInstance.endWholeRoundEvent-= EndWholeRoundFunction;
    coopStatusUI.Stop();
    UpdateControl.myEvent-=MonsterBoardColorUpdate;
    EmojiController.instance.DeActivate();
    enabled = false;
    ExtraInfoHandler.instance.UnDisplayText();
    RandLib.isOverride = false;
    Destroy(gameObject,0.2f);
    _instance = null;
  }

  public void SetMonsterIndex(int id,int mpActorId){
  }

  /// <summary>
  /// Sends the emoji; ReceiveEmojiIcon shows incoming ones.
  /// </summary>
  public void SetEmojiIcon(int playerIndex, int iconIndex){
    MPGameLogic.GetInstance().SendEmojiIcon(playerIndex, iconIndex);
  }

  /// <summary>
  /// Ignored outside gameplay, and skipped when there is no emoji controller.
  /// </summary>
  public void ReceiveEmojiIcon(int playerIndex, int emojiIndex){
    if (!Game.runtimeData.inGamePlay) {
      return;
    }

    MPDebugger.Log("[CoopPlay] ReceiveEmojiIcon playerIndex: " + playerIndex + " emojiIndex: " + emojiIndex);
    if(EmojiController.instance != null){
      EmojiController.instance.ShowEmojiIconByPlayerIndex(playerIndex, emojiIndex);
    }
  }

  /// <summary>
  /// After a finger-up that follows a move, the countdown is restarted at zero with no callback.
  /// </summary>
  public void PlayerMoveGemFinish(int tempPosition){
    if(Puzzle.protectedData.haveMoved){
      coopStatusUI.StartCoutDown(0,"OK","multiplay_counter_button_green",false,null);
    }
  }

  public void SetCoopPlayerMasterValue(int value){

  }

  public void SetCoopPlayerFinalHealValue(int value){
    MPGameLogic.GetInstance().CoopPlayerFinalHealAmount(value);
  }

	public void SetCoopPlayerHealValue(int value){
		MPGameLogic.GetInstance().CoopPlayerHealAmountUpdate(value);
	}

  /// <summary>
  /// Adds the six per-slot attack values to the round totals, so atkValue needs at least six
  /// entries. It then sends a '#'-separated string: six attack values, full-charge flags, virtual
  /// full-charge flags, combo count, seed slot 8, this client's 14 eaten counts, its 14 level-2
  /// counts and the restore seed. Example start: "120|0|0|80|0|0#…".
  /// </summary>
  public void SetCoopPlayerAtkValue(int[] atkValue){
    Debug.Log("*** Set Coop Player Atk Value Start ***");

    string atkValueString = string.Empty;

    for (int i = 0; i <= 5; i++) {
      int _atkValue = atkValue[i];
      coopPlayerDamage[i] += _atkValue;
      atkValueString += _atkValue.ToString();
      if(i != 5){
        atkValueString += "|";
      }
    }
    atkValueString += "#";
    string fullChargeData = string.Empty;
    for (int i = 0; i < Labyrinth.protectedData.fullCharge.Length; i++) {
      fullChargeData+=Labyrinth.protectedData.fullCharge[i];
      if(i != Labyrinth.protectedData.fullCharge.Length -1){
        fullChargeData += "|";
      }
    }
    atkValueString += fullChargeData;
    atkValueString += "#";
    string isVirtualFullChargeData = string.Empty;
    for (int i = 0; i < Labyrinth.protectedData.isVirtualFullCharge.Length; i++) {
      isVirtualFullChargeData+=Labyrinth.protectedData.isVirtualFullCharge[i];
      if(i != Labyrinth.protectedData.isVirtualFullCharge.Length -1){
        isVirtualFullChargeData += "|";
      }
    }
    atkValueString += isVirtualFullChargeData;
    atkValueString += "#";
    atkValueString += Puzzle.protectedData.comboTextDisplayNum;
    atkValueString += "#";

    atkValueString += RandLib._additionalSeed[8];
    atkValueString += "#";

    string coopPlayerInfoString = string.Empty;
    for (int i = 0; i < coopPlayerInfoList[clientPlayerIndex].eatGemCountList.Length; i++) {
      coopPlayerInfoString += coopPlayerInfoList[clientPlayerIndex].eatGemCountList[i].ToString();
      if(i != coopPlayerInfoList[clientPlayerIndex].eatGemCountList.Length -1){
        coopPlayerInfoString += "|";
      }
    }
    atkValueString += coopPlayerInfoString;

    atkValueString += "#";

    string coopPlayerLv2InfoString = string.Empty;
    for (int i = 0; i < coopPlayerInfoList[clientPlayerIndex].eatLv2GemCountList.Length; i++) {
      coopPlayerLv2InfoString += coopPlayerInfoList[clientPlayerIndex].eatLv2GemCountList[i].ToString();
      if(i != coopPlayerInfoList[clientPlayerIndex].eatLv2GemCountList.Length -1){
        coopPlayerLv2InfoString += "|";
      }
    }
    atkValueString += coopPlayerLv2InfoString;
    atkValueString += "#";
    atkValueString += RestoreGameplay.randomSeed;
    MPGameLogic.GetInstance().CoopPlayerAtkDamageUpdate(MPGame.Common.StringToBinary(atkValueString));
    InfoTextUpdate(string.Empty);
    InfoTextUpdate(Locale.t("COOP_5"));
    Debug.Log("*** Set Coop Player Atk Value End ***");
  }

  /// <summary>
  /// For this client's own uid, it records the uid and, during gameplay, applies an effect to the
  /// player. For another uid, it marks that room player disconnected, recounts and renumbers the
  /// survivors, and recomputes this client's slot. In coop mode it then sends "uid|status", with
  /// the status written as its enum number.
  /// </summary>
  public void PlayerDisconnected(int uid){
    Debug.Log("Will disconnect player and force player floor fail");
    if(Game.runtimeData.user.uid == uid){
      disconnectUid = uid;
      if(Game.runtimeData.inGamePlay)
        Labyrinth.instance.ApplyEffectToPlayer(-1000000000,false,false);
    }else{
      string sendBattleData = uid + "|"+ (int)MPGame.CoopPlayerStatus.Disconnected;
      if (MPGameLogic.GetInstance().gameRoom != null) {
        MPRoomPlayer _updatePlayer = MPGameLogic.GetInstance().gameRoom.GetPlayerByUid(uid);
        if (_updatePlayer != null) {
          _updatePlayer.coopPlayerStatus = MPGame.CoopPlayerStatus.Disconnected;
        }
      }
      if(MPGameLogic.GetInstance().gameRoom!=null){
        var players  = MPGameLogic.GetInstance().gameRoom.GetPlayerList();
        int playerCount = 0;
        foreach (var player in players) {
          if(player.coopPlayerStatus != MPGame.CoopPlayerStatus.Disconnected){
            playerCount++;
          }
        }
        Debug.Log("player disconnet , update count to " + playerCount);
        // Survivors are renumbered 1..n and this client takes its rank among them by original
        // index. The count comes from room statuses, which include the entry updated just above.
        _playerCount = new MIntParam(playerCount);
        playerIndexs.Clear();
        for (int i = 0; i < playerCount; i++) {
          playerIndexs.Add(i+1);
        }
        // A turn pointer past the shorter list wraps to the first, as ShouldStartRound does.
        if(_controlPlayerArrayIndex.Value >= playerIndexs.Count){
          _controlPlayerArrayIndex.Value = 0;
        }
        MPRoomPlayer selfRoomPlayer = MPGameLogic.GetInstance().gameRoom.GetPlayerByUid(Game.runtimeData.user.uid);
        // Rank is 1 plus the number of connected players with a lower original index. Example: if
        // survivors have indexes 1 and 3 and this client is 3, its new slot is 2.
        int selfRank = 1;
        if (selfRoomPlayer != null) {
          foreach (var player in players) {
            if(player.coopPlayerStatus != MPGame.CoopPlayerStatus.Disconnected && player.coopPlayerIndex < selfRoomPlayer.coopPlayerIndex){
              selfRank++;
            }
          }
        }
        _clientPlayerIndex = new MIntParam(selfRank);
        if (Game.runtimeData.isCoopMode)
        {
            MPGameLogic.GetInstance().CoopSendPlayerStatus(MPGame.Common.StringToBinary(sendBattleData));
        }
      }
    }
  }

  /// <summary>
  /// Player names come from the waiting room; with three players, otherPlayerName ends up as the
  /// last non-self name. Empty text is built from the phase. During SkillActive it names the
  /// control player, or this client's own label, coloured by colorCodes[controlPlayerIndex]. Text
  /// equal to the current one is not shown again. With no waiting room, an empty string is
  /// displayed.
  /// </summary>
  public void InfoTextUpdate(string updateText = ""){
    string infoText = string.Empty;
    string selfPlayerName = string.Empty;
    string otherPlayerName = string.Empty;
    if(MPGameLogic.GetInstance() != null && MPGameLogic.GetInstance().waitingRoom!=null){
        var players  = MPGameLogic.GetInstance().waitingRoom.GetPlayerList();
        foreach (var player in players) {
          if(player.uidAsInt == Game.runtimeData.user.uid){
            selfPlayerName = player.name;
          }else{
            otherPlayerName = player.name;
          }
        }
        if(string.IsNullOrEmpty(updateText)){
          switch(phase){
            case Phase.SkillActive:
            string _selfPlayerName = IsControlPlayer() ?Locale.t("COOP_0"): otherPlayerName;
            infoText = Locale.t("COOP_1", "@name",
            "<color=#"+ colorCodes[controlPlayerIndex]+">"+_selfPlayerName+"</color>");
            break;
            case Phase.MoveGemAndComboCount:
            infoText =  Locale.t("COOP_4");
            break;
          }
        }else{
          infoText = updateText;
        }
        if(!currentDisplayText.Equals(infoText)){
          currentDisplayText = infoText;
        }else{
          return;
        }
    }

    ExtraInfoHandler.instance.DisplayText(infoText);
  }

  /// <summary>
  /// Rebuilds ownership from the live room count. Both 2 and 3 players get {1,1,1,2,2,2}; any other
  /// count sets the player count to 1 and gives all six slots to player 1.
  /// </summary>
  public void UpdatePlayerCount(){
    if(MPGameLogic.GetInstance().gameRoom != null){
      switch (MPGameLogic.GetInstance().gameRoom.GetRoomPlayerCount()) {
        case 2:
            monsterIndex = new int[]{1,1,1,2,2,2};
          break;
        case 3:
            monsterIndex = new int[]{1,1,1,2,2,2};
          break;
        default:
          _playerCount = new MIntParam(1);
          monsterIndex = new int[]{1,1,1,1,1,1};
          break;
      }
    }
  }

  /// <summary>
  /// With nobody disconnected, it is true only when every player has the status. With anyone
  /// disconnected, it uses isNeedToChangeState, which only needs one player to have it: statuses
  /// Ready and Disconnected make a Ready query true. A null player list gives false.
  /// </summary>
  public bool IsAllCoopPlayerReady(MPGame.CoopPlayerStatus coopStatus){
    bool isReady = true;
    bool hadPlayerDisconnect = false;
    var players  = MPGameLogic.GetInstance().gameRoom.GetPlayerList();
    if(players!=null){
      foreach (var player in players) {
        if (player.coopPlayerStatus != coopStatus) {
          isReady = false;
        }
      }
        foreach (var player in players) {
          if (player.coopPlayerStatus == MPGame.CoopPlayerStatus.Disconnected) {
            hadPlayerDisconnect = true;
          }
        }
        if(!hadPlayerDisconnect)
        {
            return isReady;
        }else{
          return isNeedToChangeState(coopStatus);
        }
    }
    return false;
  }

    /// <summary>
    /// Both true branches need only one player with the status, so the result is true exactly when
    /// some player has it, whether or not anyone is disconnected.
    /// </summary>
    public bool isNeedToChangeState(MPGame.CoopPlayerStatus coopStatus){
      bool needToChange = false;
      bool hadPlayerDisconnect = false;
      var players  = MPGameLogic.GetInstance().gameRoom.GetPlayerList();
      foreach (var player in players) {
        if (player.coopPlayerStatus == coopStatus) {
          needToChange = true;
        }
      }

      foreach (var player in players) {
        if (player.coopPlayerStatus == MPGame.CoopPlayerStatus.Disconnected) {
          hadPlayerDisconnect = true;
        }
      }

      if (needToChange && !hadPlayerDisconnect) {
        return true;
      }else if(needToChange && hadPlayerDisconnect){
        return true;
      }
      return false;
    }

	/// <summary>
	/// True if any room player is disconnected; a null list gives false.
	/// </summary>
	public bool isAllCoopPlayerContainDisconnect(){
		var players  = MPGameLogic.GetInstance().gameRoom.GetPlayerList();
		if(players!=null){
			foreach (var player in players) {
				if (player.coopPlayerStatus == MPGame.CoopPlayerStatus.Disconnected) {
					return true;
				}
			}
		}
    return false;
  }

  /// <summary>
  /// Returns true for every phase.
  /// </summary>
  public bool IsAllPlayerReady(Phase currentPhase){
    return true;
  }

  /// <summary>
  /// Per-player record. actorPuzzle and lv2Gem hold the 30-cell board elements and levels in
  /// parallel. The two count arrays have 14 slots: 0 to 6 count gems eaten after a refill, and 7 to
  /// 13 count those eaten before it.
  /// </summary>
  public class CoopPlayerInfo{
    public int uid;
    public int actorId;
    public int coopActorId;
    public int randomSeed;
    public int[] actorPuzzle;
    public int[] lv2Gem;
    public string eatGemCount = string.Empty;
    public string eatLv2GemCount = string.Empty;
    public int[] eatGemCountList = new int[7*2];
    public int[] eatLv2GemCountList = new int[7*2];
  }
}
