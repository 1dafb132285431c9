using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using TOS;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class ChatUIController : MonoBehaviour
{
    readonly private float ONLINE_LIST_REFRESH_INTERVAL = 5f;

    public static ChatUIController instance;

    public ChatMessageList messageUIList;
    		
    public ChatOnlineList onlineUIList;
    
    public Button wholeScreen;

	[NonSerialized]
    private TouchScreenKeyboard keyboard;

    public Button keyboardField;

    [NonSerialized]
    public bool isKeyboardPrompted = false;

    public ChatUIObjects chatUIObjects;

	private Action _onExit = null;

    public static Action onDisableBubble;
    public static Action onEnableBubble;

    public Transform reconnectBtnContainer_T;
    private SingleButton _reconnect_Btn;

    public static List<MessageData> messageDatas = new List<MessageData>();	

	public tk2dSprite chatStatus_Sprite;
	public GameObject inputPanel_GO;
	public GameObject reconnectPanel_GO;

    // Constant
    private static readonly float gap = 10f;

    private static readonly int MAXLENGTH = 50;

    private static readonly int NEW_CARD_MERGE_MIN = 5;

    //=========================================================
    public static bool isEnabled { get { return instance != null; } }

    private SingleButton reconnect_Btn
    {
        get
        {
            if (_reconnect_Btn == null) 
            {
                _reconnect_Btn = SingleButton.Create(reconnectBtnContainer_T);
            }
            return _reconnect_Btn;
        }
    }

    //=========================================================
    public static ChatUIController GetInstance(Action onExit = null)
    {
        ChatCamera.GetInstance().camera.orthographicSize = Common.CHAT_UI_CAMERA_SIZE;
        
		if (instance == null)
        {
			instance = ResourcesManager.PrefabLoader.Load<ChatUIController>(ResourcesManager.PrefabLoader.ID.ChatUIController_Prefab);
			instance._onExit = onExit;
			instance.Setup();
        }

        if(onDisableBubble != null)
        {
            onDisableBubble();
        }

        instance._onExit = onExit;
        return instance;
    }

	private static bool shouldShowIcon { get { return (!Game.Config.isChatCardIconShow && Game.runtimeData.inGamePlay) ? false : true; } }

	private void _CheckChatStatus()
	{
		if( ChatManager.isOnline ) {
			chatStatus_Sprite.SetSprite("guildchat_statusOnline");
			inputPanel_GO.SetActive(true);
			reconnectPanel_GO.SetActive(false);
		} else {
			chatStatus_Sprite.SetSprite("guildchat_statusOffline");
			inputPanel_GO.SetActive(false);
			reconnectPanel_GO.SetActive(true);


			if (Game.Config.chatOn) {
				ChatManager.InstantConnect();
				reconnect_Btn.SetUp(Locale.t("LABEL_307"));
				reconnect_Btn.IsBlocked = true;
				reconnect_Btn.onTap = null;
			} else {
				reconnect_Btn.SetUp(Locale.t("LABEL_308"));
				reconnect_Btn.IsBlocked = false;
				reconnect_Btn.onTap = () => {
					AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
					Game.Config.chatOn = true;
					_CheckChatStatus();
				};
			}
		}
	}

    private void Setup()
    {
		CancelInvoke("_CheckChatStatus");
		InvokeRepeating("_CheckChatStatus", 0f, 2f);

		// Fading
		iTween.ValueTo(chatStatus_Sprite.gameObject, iTween.Hash(
			"from", 1f,
			"to", 0.5f,
			"time", 3f,
			"looptype", iTween.LoopType.pingPong,
			"onupdate", (Action<object>)((object newVal) => {
				float _tmp = (float)newVal;
				_tmp = Mathf.CeilToInt(_tmp*10f)/10f;
				chatStatus_Sprite.color = new Color(1f, 1f, 1f, _tmp);	
			})
		));

		keyboardField.onTap += delegate() {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		};
        keyboardField.onTap += new Action(_OpenKeyboard);
        ChatManager.onMessage += onMessage;
        
        wholeScreen.gameObject.SetActive(false);

        wholeScreen.transform.localPosition = new Vector3(wholeScreen.transform.localPosition.x,
                                                          wholeScreen.transform.localPosition.y,
                                                           -500);

        if(ChatUIController.messageDatas.Count == 0 && Game.runtimeData.user != null && Game.runtimeData.user.guild != null)
        {
            AddMessage(new ChatManager.BaseMessage
            {
                type = ChatManager.MessageType.ANNOUNCEMENT,
                sender = Locale.t("LABEL_192"),
                time = DateTime.MinValue,
                text = Game.runtimeData.user.guild.announcement,
            });
        }
        messageUIList.Setup(CastToMessageData_Base(ChatUIController.messageDatas), ScrollMessageList.ChatRoomType.GUILD);

        ChatCamera camera = ChatCamera.GetInstance();
        transform.parent = camera.gameObject.transform;
        transform.localPosition = Vector3.zero + new Vector3(-320f , Common.CHAT_BOX_Y_POSITION, 1000);

        if (Game.runtimeData.inGamePlay == false)
        {
            MenuLayer.getCamera().enabled = false;
        }
        else
        {
            // Disable the camera control
            RestoreGameplay.DisableGameplayCameraControl();
			ResourcesManager.CachedCardIconManager.GetInstance().SetPoolActive(true);
            PresetAnimation.enable = true;

            MenuLayer.getCamera().enabled = false;
        }

		chatUIObjects.Setup(
			delegate() {
				AudioController.sfx.Play(SfxId.BACK_PRESS);

				if (InformationDialog.aliveInstances.Count > 0 && isEnabled){
					InformationDialog.KillAllInstances();
				}
				_Kill();
			}
		);
		
		onlineUIList.Setup(CastToMessageData_Base(GetOnlineListDatas()), ScrollMessageList.ChatRoomType.GUILD);
        onlineUIList.GoToTop();

		InvokeRepeating("RefreshOnlineList", 0f, ONLINE_LIST_REFRESH_INTERVAL);		
    }

    private void _Kill() {
        if(_onExit != null) {
            _onExit();
        }

        if(onEnableBubble != null)
        {
            onEnableBubble();
        }

        ChatManager.onMessage -= onMessage;
        
        UnityEngine.Object.Destroy(this.gameObject);
        instance = null;

        if (Game.runtimeData.inGamePlay == false)
        {
            MenuLayer.getCamera().enabled = true;
        }
        else
        {
            RestoreGameplay.EnableGameplayCameraControl();
			ResourcesManager.CachedCardIconManager.GetInstance().SetPoolActive(false);
            PresetAnimation.enable = false;
            MenuLayer.getCamera().enabled = true;
        }
        messageUIList.CollectAllMessageBoxes();

		CancelInvoke("RefreshOnlineList");
    }

    public void showMonsterIconChange()
    {        
        messageUIList.ReBuildMessages();    
        RefreshOnlineList();
        chatUIObjects.setInGameLayout(Game.runtimeData.inGamePlay);
    }

    /// <summary>
    /// Close the chat window.
    /// </summary>
    public static void Kill()
    {
        if (instance != null)
            instance._Kill();
    }

    // 此方法當接到新訊息時觸發
    public void onMessage(ChatManager.IncomingMessage message)
    {
        messageUIList.onMessage(CastToMessageData_Base(ChatUIController.messageDatas));
    }

    void Update()
	{
        messageUIList.OnUpdate();
        onlineUIList.OnUpdate();

        // Keyboard
        if (keyboard != null)
        {
            if (!isKeyboardPrompted)
            {
                isKeyboardPrompted = true;
                Watchdog.Log("Keyboard Prompted!");

                if (messageUIList.scroll != null)
                {
                    messageUIList.onMove();
                    messageUIList.scroll.Stop();

                    messageUIList.RefreshMessages(CastToMessageData_Base(ChatUIController.messageDatas), true, ScrollMessageList.ChatRoomType.GUILD);
                }
                iTween.MoveTo(messageUIList.movingContainer, iTween.Hash("y", Common.CHAT_UI_CAMERA_SIZE, "time" , 0.25f, "islocal", true));
            }
            if (keyboard.done)
            {
                if (isKeyboardPrompted)
                {
                    Watchdog.Log("Keyboard Done!");

                    messageUIList.ResetMovingContainer(ScrollMessageList.ChatRoomType.GUILD);
                }
                isKeyboardPrompted = false;

                updateKeyboardText();
                Chat(keyboard.text);

                _CloseKeyboard();
            }
        }
	}

	private void Chat(string message)
	{
		if (message.Length == 0)
            return;
		
		// 移除訊息中的換行符號
		string _msg = message.Replace("\n", string.Empty);
        ChatManager.SendIrcMessage(ChatManager.MessageType.NORMAL, _msg, string.Empty);

        ChatUIPanelButton.chatFilterType = ChatUIPanelButton.ChatFilterType.ALL;
	}

	// 移除打字欄中輸入的換行字符
	public void updateKeyboardText()
	{
		// 移除換行
        this.keyboard.text = this.keyboard.text.Replace("\n", string.Empty);

		//超過最大長度
		if (this.keyboard.text.Length > MAXLENGTH)
		{
			this.keyboard.text = this.keyboard.text.Remove(MAXLENGTH, this.keyboard.text.Length - MAXLENGTH);
		}
	}

	private void _OpenKeyboard()
	{
		keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, true, false);
	}
	
	private void _CloseKeyboard()
	{
		if (this.keyboard != null)
		{
			this.keyboard.active = false;
			this.keyboard = null;
		}
	}
    //===========================

    public static void AddMessageToList(ChatManager.BaseMessage in_baseMessage)
    {
        _AddMessage(in_baseMessage, false);
    }

    public static void AddMessage(ChatManager.BaseMessage in_baseMessage)
    {
        _AddMessage(in_baseMessage, true);
    }

    private static void _AddMessage(ChatManager.BaseMessage in_baseMessage, bool isVisible)
    {
        if (in_baseMessage == null)
        {
            return;
        }

        bool isMerged = false;
        MessageData message = new MessageData(in_baseMessage, 0, Vector3.zero);

        List<MessageData> extraDatas = new List<MessageData>();
        List<int> removeIndexs = new List<int>();
        if (ChatUIController.messageDatas.Count > 0)
        { 
            if(in_baseMessage.type == ChatManager.MessageType.NEW_CARD)
            {
                isMerged = MergeMessageData(ChatManager.MessageType.NEW_CARD, in_baseMessage, extraDatas, removeIndexs);
            }
            else if(in_baseMessage.type == ChatManager.MessageType.SHARE_CARD)
            {
                isMerged = MergeMessageData(ChatManager.MessageType.SHARE_CARD, in_baseMessage, extraDatas, removeIndexs);
            }
            else if(in_baseMessage.type == ChatManager.MessageType.HELPER_WANTS)
            {
            }
        }

        if (!isMerged)
        {
            ChatMessageList.GetMessageBoxInstance().Setup(message, null);

            Vector3 position = new Vector3(0f,
                            ScrollMessageList.GetLocalPosition(ChatUIController.CastToMessageData_Base(ChatUIController.messageDatas), ScrollMessageList.gap, shouldShowIcon),
                            -10);

            float height = ChatMessageList.GetMessageBoxInstance().GetHeight();
			ChatUIController.messageDatas.Add(new MessageData(in_baseMessage, height, isVisible ? position : Vector3.zero) );
        }
        else
        {
            for(int i = 0; i < removeIndexs.Count; i++)
            {
                ChatUIController.messageDatas.RemoveAt(removeIndexs[i]);
            }

            foreach(MessageData removeMessage in extraDatas)
            {
                message.extraInfo_Datas.Add(removeMessage);
            }

            ChatMessageList.GetMessageBoxInstance().Setup(message, null);            

            if (removeIndexs.Count > 0)
            {
                ChatUIController.messageDatas = ChatUIController.RearrangeMessageData(ChatUIController.messageDatas, removeIndexs[removeIndexs.Count - 1]);

                Vector3 position = new Vector3(0f,
                            ScrollMessageList.GetLocalPosition(ChatUIController.CastToMessageData_Base(ChatUIController.messageDatas), ScrollMessageList.gap, shouldShowIcon),
                            -10);

                ChatUIController.messageDatas.Add(new MessageData(in_baseMessage, ChatMessageList.GetMessageBoxInstance().GetHeight(), isVisible ? position : Vector3.zero, extraDatas));
            }
        }

        if (ChatMessageList.MESSAGE_BUFFER != -1 && ChatUIController.messageDatas.Count > ChatMessageList.MESSAGE_BUFFER)
        {
            float heightBuffer = ChatUIController.messageDatas[0].height + gap;
            for (int index = 1; index < ChatUIController.messageDatas.Count; index++)
            {
                ChatUIController.messageDatas[index].pos += new Vector3(0f, heightBuffer, 0f);
            }

            ChatUIController.messageDatas.RemoveAt(0);

            if(instance != null && instance.messageUIList != null)
            {
                instance.messageUIList.removeMessageAdjustBuffer = -heightBuffer;
            }
        }

        if (instance != null)
        {
            instance.SetOldestMessageTime();
        }
	}

    private static bool MergeMessageData(ChatManager.MessageType CheckMsgType, ChatManager.BaseMessage in_baseMessage, List<MessageData> extraDatas, List<int> removeIndexs)
    {
        bool isMerged = false;

        for(int i = ChatUIController.messageDatas.Count - 1; 
                (i >= 0) && (in_baseMessage.time.Subtract( ChatUIController.messageDatas[i].baseMessage.time).TotalMinutes < NEW_CARD_MERGE_MIN); 
                --i)
        {
            if (ChatUIController.messageDatas[i].baseMessage.type == CheckMsgType &&
                ChatUIController.messageDatas[i].baseMessage.sender.Equals(in_baseMessage.sender))
            {
                if (i == ChatUIController.messageDatas.Count - 1 && in_baseMessage.text.Equals(ChatUIController.messageDatas[i].baseMessage.text))
                {
                    isMerged = true;
                    break;
                }
                else
                {
                    removeIndexs.Add(i);

                    foreach (MessageData extra in ChatUIController.messageDatas[i].extraInfo_Datas)
                    {
                        extraDatas.Add(new MessageData(extra));
                    }

                    isMerged = true;
                }
            }
        }
        return isMerged;
    }    

    private static List<MessageData> RearrangeMessageData(List<MessageData> in_Datas, int fromIndex)
    {
        List<MessageData> out_Datas = new List<MessageData>(in_Datas);
        for (int i = fromIndex; i < out_Datas.Count; i++)
        {
            // 更新 y 軸位置資訊 
            Vector3 position = new Vector3(0f,
                                           ScrollMessageList.GetLocalPosition(CastToMessageData_Base(out_Datas),
                                                                              i,
                                                                              ScrollMessageList.gap,
                                                                              shouldShowIcon),
                                           -10);
            out_Datas[i].pos = position;
        }

        return out_Datas;
    }

    private List<MessageData> GetOnlineListDatas()
    {
        List<MessageData> out_Datas = new List<MessageData>();
		Dictionary<int, bool> memberDic = new Dictionary<int, bool>();
		Dictionary<int, bool> onlineDic = new Dictionary<int, bool>();

		if(Game.runtimeData.user != null)
        {
            foreach (KeyValuePair<int, Helper> keyValue in Game.runtimeData.user.guild.members)
            {
				bool isOnline = false;
				int onlineUid = 0;
				
				for(int i=0; i<ChatManager.onlineUids.Count; i++) {
					int.TryParse(ChatManager.onlineUids[i], out onlineUid);

					if( keyValue.Key == onlineUid ) {
						isOnline = true;
						break;
					}
				}

				if( isOnline ) {
					memberDic.Add(keyValue.Key, true);
				} else {
					onlineDic.Add(keyValue.Key, false);
				}
            }
        }

        foreach(KeyValuePair<int, bool> _p in onlineDic) {
			memberDic.Add(_p.Key, _p.Value);
		}

		foreach(KeyValuePair<int, bool> _q in memberDic) {
			ChatManager.BaseMessage in_baseMessage = new ChatManager.BaseMessage();
            in_baseMessage.sender = _q.Key.ToString();
            in_baseMessage.time = Common.getDateTime(Common.getTimeStamp());
            in_baseMessage.text = string.Empty;
            in_baseMessage.type = ChatManager.MessageType.ONLINE_ALERT;

            ChatOnlineList.GetMessageBoxInstance().Setup(new MessageData(in_baseMessage, 0f, Vector3.zero), null);

            Vector3 position = new Vector3(0f,
                ScrollMessageList.GetLocalPosition(ChatUIController.CastToMessageData_Base(out_Datas), ScrollMessageList.gap, true),-10);
            
            MessageData message = new MessageData(in_baseMessage, ChatOnlineList.GetMessageBoxInstance().GetHeight(), position);
            message.extraInfo.Add("isOnline", _q.Value ? 1 : 0);
            out_Datas.Add(message);
        }

        return out_Datas;
    }

    // 刷新
    private void RefreshOnlineList()
    {
        onlineUIList.RefreshMessages(CastToMessageData_Base(GetOnlineListDatas()), false, ScrollMessageList.ChatRoomType.FRIEND);
    }

    //===========================
    
    public static System.Collections.Generic.List<MessageData_Base> CastToMessageData_Base(System.Collections.Generic.List<MessageData> list)
    {
        return list.Cast<MessageData_Base>().ToList<MessageData_Base>();
    }

    public void ByFilterRefreshList()
    {
        messageUIList.Setup(CastToMessageData_Base(ChatUIController.messageDatas), ScrollMessageList.ChatRoomType.GUILD);
        messageUIList.RefreshMessages(true, ScrollMessageList.ChatRoomType.FRIEND);
    }

    public void SetOldestMessageTime()
    {
        if(messageDatas.Count > 0)
        {
            if(messageDatas[0].baseMessage.type == ChatManager.MessageType.ANNOUNCEMENT)
            {
                chatUIObjects.oldestMessageTime_TC.Text = string.Empty;
            }
            else
            {
                chatUIObjects.oldestMessageTime_TC.Text = messageDatas[0].baseMessage.dateTimeString;
            }
        }
        else
        {
            chatUIObjects.oldestMessageTime_TC.Text = string.Empty;
        }
    }

    //===========================
}
