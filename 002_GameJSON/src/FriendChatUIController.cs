/*
 * Runs one friend-to-friend chat screen as a single static instance: GetInstance loads it from a
 * prefab the first time and fills it for a user or conversation, and Kill or the back button
 * destroys it. Displayed messages live in the static messageDatas list. RenewDataList rebuilds
 * that list from a conversation's mails, and AddMessage appends one entry with its measured height
 * and position, dropping the oldest entry past the buffer limit. Sending starts in Update, which
 * polls the touch keyboard until it is done and passes its text to Chat. Chat queues a send action
 * in the static sendQueue, and only the head of the queue runs, guarded by a timeout timer.
 * Success dequeues it and starts the next one; Fail shows a reconnect button that reruns the same
 * head.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FriendChatUIController : MonoBehaviour
{
    /// <summary>
    /// The open screen, or null when none is open, which isEnabled reports; GetInstance sets it and
    /// _Kill clears it.
    /// </summary>
    public static FriendChatUIController instance;
    public FriendChatList friendUIList;

	public Button 	wholeScreen;
	public TextContent title_TC;
	public TextContent subtitle_TC;
	public Transform cardIconRoot;
	public Button 	back_Btn;
	public Button 	btnDeleteMessage;
	public Button 	touchBlockerForDialog;

	public tk2dUIMask upperMask;
	
	public GameObject 		timerObject;

	public GameObject 		inputPart;
	TouchScreenKeyboard 	keyboard;
	public Button 			keyboardField;	

	public bool isKeyboardPrompted = false;

	private System.Action<Conversation> 	_onExit;
	Conversation conversationObject;
	
	public GameObject noMsgWarning;

	public Transform 	reconnectBtnContainer_T;
	SingleButton 		_reconnect_Btn;
	
	bool isDeleteMessageDialogShowing = false;
	InformationDialog   _dialogConfirmDeleteMessage;


	/// <summary>
	/// Static so that pending sends outlive a closed screen; only element 0 is ever run, and
	/// Success removes it before starting the next.
	/// </summary>
	static List<System.Action> sendQueue = new List<System.Action>();
	static int sendCount = 0;

	/// <summary>
	/// Shared by every screen instance; each entry holds the box height and list position computed
	/// in AddMessage.
	/// </summary>
	public static List<MessageData_Friend> messageDatas = new List<MessageData_Friend>();

	/// <summary>
	/// True from when a queued send starts until Fail runs or Success finds the queue empty; while
	/// true, a non-forced Kill does nothing.
	/// </summary>
	public static bool isOnHolding = false;
	
	#region INTERFACE
	public static bool isEnabled{
		get{
			return instance != null;
		}
	}
	
	/// <summary>
	/// Timeout in seconds for one send: 15 on a local network, 30 on carrier data, and 0 when the
	/// device reports neither.
	/// </summary>
	public float TIMER_S {
		get{
			float time = 0;
			
			switch(Application.internetReachability)
			{
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				time = 15f;
				break;
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				time = 30f;
				break;
			}
			
			return time;
		}
	}
	
	private const System.Int32 MAXLENGTH = 300;

	/// <summary>
	/// Created under reconnectBtnContainer_T on first use and reused afterwards.
	/// </summary>
	SingleButton reconnect_Btn{
		get{
			if(_reconnect_Btn == null){
				_reconnect_Btn = SingleButton.Create(reconnectBtnContainer_T);
			}
			return _reconnect_Btn;
		}
	}
	
	/// <summary>
	/// Swaps the reconnect button and the input area; it also unblocks the button, which its own
	/// tap handler blocks to prevent repeated retries.
	/// </summary>
	public void SetupReconnectUI(bool isReconnent){
		reconnect_Btn.gameObject.SetActive(isReconnent);
		reconnect_Btn.IsBlocked = false;
		
		inputPart.SetActive (!isReconnent);
	}
	
	/// <summary>
	/// Setup runs only when the instance is created, so a later call for another user keeps the
	/// first title and icon; onExit is replaced on every call.
	/// </summary>
	public static FriendChatUIController GetInstance(Helper user = null, System.Action<Conversation> onExit = null)
	{
		ChatCamera.GetInstance().camera.orthographicSize = Common.CHAT_UI_CAMERA_SIZE;
		if(instance == null){
			instance = ResourcesManager.PrefabLoader.Load<FriendChatUIController>(ResourcesManager.PrefabLoader.ID.FriendChat_Prefab);
			instance._onExit = onExit;
			instance.Setup(user);
		}
		if(instance.upperMask != null) {
			instance.upperMask.Build();
		}
		instance._onExit = onExit;
		return instance;		
	}	
	
	/// <summary>
	/// Same as the overload above, but Setup also receives the conversation, which loads its mails
	/// into the list and clears its new-message flag.
	/// </summary>
	public static FriendChatUIController GetInstance(Conversation in_conversionObject, System.Action<Conversation> onExit = null)
	{
		ChatCamera.GetInstance().camera.orthographicSize = Common.CHAT_UI_CAMERA_SIZE;
		if(instance == null){
			instance = ResourcesManager.PrefabLoader.Load<FriendChatUIController>(ResourcesManager.PrefabLoader.ID.FriendChat_Prefab);
			instance._onExit = onExit;
			instance.Setup(in_conversionObject.targetUser, in_conversionObject);
		}
		if(instance.upperMask != null) {
			instance.upperMask.Build();
		}
		instance._onExit = onExit;
		return instance;		
	}
	
	void Setup(Helper helper, Conversation in_conversionObject = null)
	{   


		// With no helper, the title falls back to a localized label, and the subtitle and card
		// icon are not set.
		if(helper == null){
			title_TC.Text = Locale.t(LocalizeKey.MENU_97);
		}
		else{
			title_TC.Text = helper.name;
			subtitle_TC.Text = "(ID: " + helper.uid + ")";

			CardIcon icon = CardIcon.Create(helper.helperCard, cardIconRoot);
			icon.transform.localScale = new UnityEngine.Vector3(0.7f, 0.7f, 1f);
			icon.enable = false;
		}
		
		conversationObject = in_conversionObject;
        if (conversationObject != null)
        {
            conversationObject.haveNewMessage = false;
            // RenewDataList replaces the static messageDatas, so it must run before
            // friendUIList.Setup reads that list; without a conversation, the list keeps whatever
            // the previous screen left.
            RenewDataList(conversationObject.mailList);
        }

		// Handlers are added with +=, which is safe here only because Setup runs once per created
		// instance.
		back_Btn.onTap 											+= ()=>{
			AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
			ChatCamera.GetInstance().camera.orthographicSize = Common.CHAT_UI_CAMERA_SIZE;
			Kill();
		};

		btnDeleteMessage.onTap += ()=> {
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			_ConfirmUserDeleteMessage();
		};
		
		keyboardField.onTap										+= ()=>{AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);};
		keyboardField.onTap										+= _OpenKeyboard;
		wholeScreen.gameObject.SetActive(false);
		wholeScreen.transform.localPosition = new Vector3(wholeScreen.transform.localPosition.x, wholeScreen.transform.localPosition.y, -500);

		friendUIList.Setup(CastToMessageData_Base(messageDatas), ScrollMessageList.ChatRoomType.FRIEND);
		if(messageDatas.Count <= 0)
		{
			noMsgWarning.SetActive(true);
		}
		else
		{
			noMsgWarning.SetActive(false);
		}

		ChatCamera camera = ChatCamera.GetInstance();
		this.transform.parent = camera.gameObject.transform;
		this.transform.localPosition = Vector3.zero + new Vector3(-320, 480, 1000);

		// The menu camera is turned off in both branches; during gameplay the gameplay camera
		// control is also disabled, and _Kill reverses both.
		if (!Game.runtimeData.inGamePlay)
		{
			MenuLayer.getCamera().enabled = false;
		}
		else
		{
			RestoreGameplay.DisableGameplayCameraControl();
			MenuLayer.getCamera().enabled = false;
		}

		ChatBubbleController.Deactivate();

		// The blocker moves under the dialog root, and its 640 by 960 collider is centred at (320,
		// -480), so it spans x 0 to 640 and y -960 to 0 from the root. Taps on it only play a
		// block sound.
		if (touchBlockerForDialog != null) {
			touchBlockerForDialog.transform.parent = ChatCamera.instance.dialogRoot;
			touchBlockerForDialog.gameObject.transform.localPosition = new Vector3(0, 0, 10);
			if (touchBlockerForDialog.GetComponent<BoxCollider>() != null) {
				touchBlockerForDialog.GetComponent<BoxCollider>().size = new Vector3(640, 960, 1);
				touchBlockerForDialog.GetComponent<BoxCollider>().center = new Vector3(320, -480, 1);
			}
			touchBlockerForDialog.onTap = ()=> {
				AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
			};
		}
		
		touchBlockerForDialog.gameObject.SetActive(false);
	}
	
	

	/// <summary>
	/// The queue is cleared only when no send is held, so a forced kill during a send keeps the
	/// pending sends for Success to continue. Because instance becomes null here, later Success and
	/// Fail calls skip their screen updates.
	/// </summary>
	void _Kill(bool forceKill = false)
	{
		if(!forceKill && isOnHolding){
			return;
		}
		if(!isOnHolding){
			sendQueue.Clear();
		}
		back_Btn.CleanEvents();

		if(_onExit != null){
			_onExit(conversationObject);
		}

		Destroy(this.gameObject);
		instance = null;

		if (!Game.runtimeData.inGamePlay)
		{
			MenuLayer.getCamera().enabled = true;
		}
		else
		{
			RestoreGameplay.EnableGameplayCameraControl();
			MenuLayer.getCamera().enabled = true;
		}

		friendUIList.CollectAllMessageBoxes();
		ChatBubbleController.Activate(true);
	}

	/// <summary>
	/// While the delete dialog is open, the first Kill only closes the dialog and returns; a second
	/// call closes the screen.
	/// </summary>
	public static void Kill(bool forceKill = false)    
	{
		if(instance != null){
			if ( instance.isDeleteMessageDialogShowing) {
				instance.isDeleteMessageDialogShowing = false;
				instance._dialogConfirmDeleteMessage.Hide();
				instance.touchBlockerForDialog.SetActive(false);
				return;
			}
			instance._Kill(forceKill);
		}
	}

	/// <summary>
	/// A second tap while the dialog is open only plays a block sound. The OK button is set to
	/// count from 3 before running _DeleteConversation; Cancel resets the flag and hides the dialog
	/// and blocker.
	/// </summary>
	void _ConfirmUserDeleteMessage() {
		if (isDeleteMessageDialogShowing) {
			AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
			return;
		}


		isDeleteMessageDialogShowing = true;
		
		InformationDialogData data = new InformationDialogData();
		
		data.message = Locale.t("DIALOG_427");
		data.noSeparator = true;
		data.isUsePanel = true;
		
		InformationDialogButton confirmButton = new InformationDialogButton();
		confirmButton.label = Locale.t(LocalizeKey.LABEL_OK);
		confirmButton.isLighten = false;
		confirmButton.isCounting = true;
		confirmButton.counter = 3;
		confirmButton.action += () => {
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			_DeleteConversation();
		};
		
		InformationDialogButton cancelButton = new InformationDialogButton();
		cancelButton.label = Locale.t(LocalizeKey.LABEL_CANCEL);
		cancelButton.isLighten = false;
		cancelButton.isCounting = false;
		cancelButton.action += () => {
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			isDeleteMessageDialogShowing = false;
			_dialogConfirmDeleteMessage.Hide();
			touchBlockerForDialog.gameObject.SetActive(false);
		};
		
		data.buttons = new List<InformationDialogButton>() { confirmButton, cancelButton };
		data.isFullScreen = false;
		
		_dialogConfirmDeleteMessage = InformationDialog.Create(data, ChatCamera.instance.dialogRoot);
		_dialogConfirmDeleteMessage.Show();
		
		touchBlockerForDialog.gameObject.SetActive(true);

		ChatCamera.GetInstance().camera.orthographicSize = Common.CHAT_UI_CAMERA_SIZE;
	}

	#endregion


	#region INTERFACE   
	void Update()
	{
		friendUIList.OnUpdate();
		if(keyboard != null){
			// Runs once per keyboard opening: the list stops scrolling, redraws, and its container
			// slides to local y 480 over 0.25 s, making room for the keyboard.
			if(!isKeyboardPrompted){
				isKeyboardPrompted = true;
				Watchdog.Log("Keyboard Prompted!");
				if(friendUIList.scroll!=null){
					friendUIList.onMove();
					friendUIList.scroll.Stop();
					friendUIList.RefreshMessages(CastToMessageData_Base(messageDatas), true, ScrollMessageList.ChatRoomType.FRIEND);
				}

				iTween.MoveTo(friendUIList.movingContainer, 
				              iTween.Hash("y", 480f, "time", 0.25f, "islocal", true));
			}

			// The text is trimmed before Chat reads it, and the keyboard is dropped afterwards so
			// the next frame stops polling.
			if(keyboard.done){
				if(isKeyboardPrompted){
					Watchdog.Log("Keyboard Done!");
					friendUIList.ResetMovingContainer(ScrollMessageList.ChatRoomType.FRIEND);
				}
				isKeyboardPrompted = false;
				updateKeyboardText();
				Chat(keyboard.text);
				_CloseKeyboard();
			}
		}
	}

	/// <summary>
	/// Null or empty text is ignored. The send is wrapped in an action so the reconnect button can
	/// rerun it unchanged. Without a conversation, no mail is sent and only the timer can end the
	/// wait, through Fail.
	/// </summary>
	void Chat(string message)
	{
		if(!string.IsNullOrEmpty(message)){
			message = message.Replace("\n", string.Empty);
			message = Common.RegexReplaceEmoji(message);
			message = Common.RegexReplaceHTML(message);

			System.Action sendMsg = ()=>{
				// 改成計時器, 與計時器失敗的處理方式
				StartTimer(()=>{
					Fail();
				});

				isOnHolding = true;
				SetHoldUpState(true);
				AddWaitingMessage();

				if(conversationObject !=null){
					conversationObject.SendMail(message, 
					                            ()=>{
													Success();
					}, 
					                            ()=>{
													Fail();
					});
				}
			};
			sendQueue.Add(sendMsg);
			// A count of 1 means nothing else is queued, so the send starts now; otherwise it
			// waits for Success to reach it.
			if(sendQueue.Count == 1){
				sendQueue[0]();
			}
		}
	}

	/// <summary>
	/// Rebuilding messageDatas from mailList drops any entry that is not in that list. The timezone
	/// shift subtracts hours: with TimeZone 8, a mail at 20:00 is stored as 12:00.
	/// </summary>
	void Success(){
		if(sendQueue != null && sendQueue.Count > 0){
			sendQueue.RemoveAt(0);
		}

		if(isEnabled){
			SetupReconnectUI(false);
			StopTimer();

			if(conversationObject.mailList.Count > 0){
				RenewDataList(conversationObject.mailList);
				friendUIList.RefreshMessages(CastToMessageData_Base(messageDatas), friendUIList.isAtBottom(), ScrollMessageList.ChatRoomType.FRIEND);
				conversationObject.haveNewMessage = false;
				noMsgWarning.SetActive(false);
			}
		}

		if(sendQueue.Count >= 1){ 
			sendQueue[0]();
		}else{
			isOnHolding = false;
			if(isEnabled){
				SetHoldUpState(false);
			}
		}

		if(conversationObject.mailList.Count > 0){
			conversationObject.lastMessage = conversationObject.mailList[conversationObject.mailList.Count -1].message;
			conversationObject.lastMessageTime = conversationObject.mailList[conversationObject.mailList.Count -1].time.AddHours(-Native.SystemInformation.TimeZone);
		}
		Watchdog.Log("SUCCESS!!! conversationObject.mailList.Count: " + conversationObject.mailList.Count);
	}

	/// <summary>
	/// The failed send stays at the head of the queue so that the reconnect tap reruns it; clearing
	/// isOnHolding lets a non-forced Kill close the screen again.
	/// </summary>
	void Fail(){
		if(isEnabled){
			SetupReconnectUI(true);
			
			reconnect_Btn.SetUp(Locale.t(LocalizeKey.LABEL_6));
			reconnect_Btn.onTap = ()=>{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				reconnect_Btn.IsBlocked = true;
				if(sendQueue.Count >= 1){ 
					sendQueue[0]();
				}
			};

			SetHoldUpState(false);
		}
		isOnHolding = false;
		Watchdog.Log("FAIL!!! conversationObject.mailList.Count: " + (conversationObject != null ? conversationObject.mailList.Count : 0));
	}

	public void SetHoldUpState(bool in_isHolding){
		// Dims the back button to 70% alpha while a send is held.
		back_Btn.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, in_isHolding ? 0.7f : 1.0f);;
	}

	public void AddWaitingMessage(){
		// Adds the waiting label only when the last entry is not already that label, so retries do
		// not stack placeholders.
		if(messageDatas.Count == 0 || !messageDatas[ messageDatas.Count -1].data.message.Equals(Locale.t(LocalizeKey.LABEL_514))){
			AddMessage(new Mail(conversationObject, Locale.t(LocalizeKey.LABEL_514)),
			           new Dictionary<string, int>{{"Loading", 0}});
			friendUIList.RefreshMessages(CastToMessageData_Base(messageDatas), friendUIList.isAtBottom(), ScrollMessageList.ChatRoomType.FRIEND);
		}
	}

	/// <summary>
	/// Strips newlines and cuts the text to MAXLENGTH: a 350-character text loses its last 50
	/// characters and keeps 300.
	/// </summary>
	public void updateKeyboardText(){
		keyboard.text = keyboard.text.Replace("\n",string.Empty);
		if(keyboard.text.Length > MAXLENGTH)
			keyboard.text = keyboard.text.Remove(MAXLENGTH,keyboard.text.Length - MAXLENGTH);
	}

	void _OpenKeyboard(){
		// Opens with empty text, autocorrection on and multiline off.
		keyboard = TouchScreenKeyboard.Open(string.Empty ,TouchScreenKeyboardType.Default,true, false);
	}

	void _CloseKeyboard(){
		if(keyboard != null){
			keyboard.active = false;
			keyboard = null;
		}
	}


	#region STATIC FUNCTION

	/// <summary>
	/// The caller's dictionary is modified in place. "HideName" is added when the sender matches
	/// the previous entry's sender. The shared message box is set up with this data only to measure
	/// its height, and the position is computed from the entries already present.
	/// </summary>
	public static void AddMessage(Mail chatData, Dictionary<string,int> in_extra_Info = null)
	{
		if(chatData == null){
			return;
		}

		if(in_extra_Info == null){
			in_extra_Info = new Dictionary<string, int>();
		}
		var extraInfo = in_extra_Info;

		if(messageDatas.Count > 0 && messageDatas[messageDatas.Count - 1].data.sender.name.Equals(chatData.sender.name))
		{
			extraInfo.Add("HideName", 0);
		}

		MessageData_Friend testData = new MessageData_Friend( chatData,
		                                                      0,
		                                                      Vector3.zero,
		                                                      extraInfo);

		FriendChatList.GetMessageBoxInstance().Setup(testData);
		
		Vector3 pos = new Vector3(0, 
		                          ScrollMessageList.GetLocalPosition(CastToMessageData_Base(messageDatas), FriendChatList.gap), 
		                          -10f);

		messageDatas.Add(new MessageData_Friend(chatData, 
		                                  FriendChatList.GetMessageBoxInstance().GetHeight(), 
		                                  pos,
		                                  extraInfo));
		
		// A MESSAGE_BUFFER of -1 turns trimming off. Otherwise, with a first entry of height 80
		// and a gap of 10, every remaining entry moves up 90 and the list receives -90 to keep its
		// view steady.
		if (FriendChatList.MESSAGE_BUFFER != -1 && messageDatas.Count > ChatMessageList.MESSAGE_BUFFER){
			float reduceH = messageDatas[0].height + FriendChatList.gap;
			
			for(int i=1; i<messageDatas.Count; ++i){
				messageDatas[i].pos += new Vector3(0.0f, reduceH, 0.0f);
			}
			
			messageDatas.RemoveAt(0);

			if(instance !=null && instance.friendUIList != null){
				instance.friendUIList.removeMessageAdjustBuffer = - reduceH;
			}
		}
	}

	/// <summary>
	/// Builds a new list on every call; the entries themselves are the same objects.
	/// </summary>
	public static List<MessageData_Base> CastToMessageData_Base(List<MessageData_Friend> list){
		return list.Cast<MessageData_Base>().ToList();
	}

	/// <summary>
	/// Replaces the list object and adds mails in order, so each one gets its HideName flag and
	/// position relative to the one before.
	/// </summary>
	public static void RenewDataList(List<Mail> mails)
	{
		messageDatas = new List<MessageData_Friend>();
		
		foreach(Mail mail in mails){
			AddMessage(mail);
		}	
	}

	/// <summary>
	/// Tweens a value on timerObject from 0 to TIMER_S over TIMER_S seconds; once it reaches the
	/// end, the action runs and the tween is stopped. StopTimer cancels it early.
	/// </summary>
	void StartTimer(System.Action action) {
		iTween.ValueTo (timerObject, iTween.Hash(
			"from",       0f,
			"to",         TIMER_S,
			"time",       TIMER_S,
			"easetype",  iTween.EaseType.linear,
			"onupdate",	  (System.Action<object>)((time)=> {
			if((float) time >= TIMER_S)
			{
				action();
				StopTimer();
			}

		})));
	}

	void StopTimer() {
		iTween.Stop (timerObject);
	}

	/// <summary>
	/// The dialog flag is cleared before Kill on success, so Kill closes the screen rather than
	/// only the dialog. On failure, the retry hides the popup and calls this method again. With no
	/// conversation, the flag is still set, so this Kill only closes the dialog.
	/// </summary>
	void _DeleteConversation() {
		PresetDialog.Create.Network_Loading(null).Show();
		if (conversationObject != null) {
			Game.DeleteMail(conversationObject.targetUser.uid, ()=> {
				isDeleteMessageDialogShowing = false;
				_dialogConfirmDeleteMessage.Hide(true);
				touchBlockerForDialog.gameObject.SetActive(false);				
				ViewController.SwitchView(ViewIndex.SOCIAL_MAILBOX_LIST);
				Kill();
			}, () => {
				PresetDialog.Create.Network_Failed(()=> {
					if (PopUpDialog.instance != null && PopUpDialog.instance.title != null) {
						PopUpDialog.instance.Hide();
					}
					_DeleteConversation();
				}, null).Show();
			});
		}
		else {
			Watchdog.LogError("[FriendCharUIController] Null Reference when reading conversationObject.targetUser.uid in delete conversation flow.");
			Kill();
		}
	}

	#endregion
}
#endregion
