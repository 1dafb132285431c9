/*
 * Runs the chat window's three panels (chat, setting and online members): it fills the localized
 * labels, binds the setting toggles that flip Game.Config flags and redraw their on/off sprites,
 * and slides the panels in and out. Setup must run first, because it stores the back action and
 * wires the back, setting and members buttons through _SetupChatBack. Moving to another panel
 * disables the buttons, walks the chat panel out, installs a back handler that reverses the move,
 * then walks the target panel in. The buttons are re-enabled only in the completion callback. Each
 * walk is a 0.45 second tween that shifts a panel 640 units sideways while fading its title.
 */
using UnityEngine;
using System;
using TOS;

public class ChatUIObjects : MonoBehaviour 
{
    public ChatUIPanelButton chatUIPanelButton;
    public GameObject chatPanel;
    public GameObject settingPanel;
    public GameObject onlinePanel;

    public tk2dUIMask uimask;

    public TextContent oldestMessageTime_TC;

    public TextContent chatTitle_TC;
    public TextContent settingTitle_TC;
    public TextContent onlineTitle_TC;
    
    public TextContent setting_push_TC;
    public TextContent setting_bubble_TC;
    public TextContent setting_chat_TC;
    public TextContent setting_filter_TC;
    public TextContent setting_hideIcon_TC;

    public tk2dSprite setting_push_Sprite;
    public tk2dSprite setting_bubble_Sprite;
    public tk2dSprite setting_chat_Sprite;
    public tk2dSprite setting_filter_Sprite;
    public tk2dSprite setting_hideIcon_Sprite;

    public Button setting_push_Btn;
    public Button setting_bubble_Btn;
    public Button setting_chat_Btn;
    public Button setting_filter_Btn;    
    public Button setting_hideIcon_Btn;

    public TextContent description_push_TC;
    public TextContent description_bubble_TC;
    public TextContent description_chat_TC;
    public TextContent description_filter_TC;
    public TextContent description_hideIcon_TC;

    /// <summary>
    /// Called by the chat panel's quit button; it stays null until Setup stores it.
    /// </summary>
    private Action onBack;

    /// <summary>
    /// Switches the panel buttons and all five setting toggles together, so no tap can start
    /// another walk while a tween is running; the walk completion callbacks pass true to turn them
    /// back on.
    /// </summary>
    public void SetButton(bool enable)
    {
        if (enable)
        {
            chatUIPanelButton.EnableButtons();
        }
        else
        {
            chatUIPanelButton.DisableButtons();
        }
        setting_push_Btn.enable = enable;
        setting_bubble_Btn.enable = enable;
        setting_chat_Btn.enable = enable;
        setting_filter_Btn.enable = enable;        
        setting_hideIcon_Btn.enable = enable;
    }

    public void Setup( Action onBack )
    {
        this.onBack = onBack;

        chatTitle_TC.Text = Locale.t("LABEL_188");
        settingTitle_TC.Text = Locale.t("LABEL_306");
        onlineTitle_TC.Text = Locale.t("LABEL_342");

        setting_push_TC.SetColorText(Locale.t("LABEL_304"), new Color(0.1f, 0.1f, 0.1f, 1f));
        setting_bubble_TC.SetColorText(Locale.t("LABEL_305"), new Color(0.1f, 0.1f, 0.1f, 1f));
        setting_chat_TC.SetColorText(Locale.t("LABEL_261"), new Color(0.1f, 0.1f, 0.1f, 1f));
        setting_filter_TC.SetColorText(Locale.t("LABEL_360"), new Color(0.1f, 0.1f, 0.1f, 1f));
        setting_hideIcon_TC.SetColorText(Locale.t("LABEL_794"), new Color(0.1f, 0.1f, 0.1f, 1f));

        description_push_TC.SetColorText(Locale.t("LABEL_315"), new Color(0.15f, 0.15f, 0.15f, 1f));
        description_bubble_TC.SetColorText(Locale.t("LABEL_316"), new Color(0.15f, 0.15f, 0.15f, 1f));
        description_chat_TC.SetColorText(Locale.t("LABEL_314"), new Color(0.15f, 0.15f, 0.15f, 1f));
        description_filter_TC.SetColorText(Locale.t("LABEL_361"), new Color(0.15f, 0.15f, 0.15f, 1f));
        description_hideIcon_TC.SetColorText(Locale.t("LABEL_795"), new Color(0.15f, 0.15f, 0.15f, 1f));

        _SetupChatBack();

        // Each toggle flips its Game.Config flag, then calls _ReloadSetting so its sprite matches
        // the new value.
        setting_push_Btn.onFingerDown = delegate(Vector2 vect2) {
			AudioController.sfx.Play(SfxId.OPTION_ON);
            Game.Config.chatPushOn = !Game.Config.chatPushOn;
            _ReloadSetting();
        };
        setting_bubble_Btn.onFingerDown = delegate(Vector2 vect2) {
			AudioController.sfx.Play(SfxId.OPTION_ON);
            Game.Config.chatBubbleOn = !Game.Config.chatBubbleOn;
            _ReloadSetting();
        };
        // Besides flipping the flag, the chat toggle connects or disconnects at once instead of
        // waiting for the controller's periodic status check.
        setting_chat_Btn.onFingerDown = delegate(Vector2 vect2) {
			AudioController.sfx.Play(SfxId.OPTION_ON);
            Game.Config.chatOn = !Game.Config.chatOn;
			if( Game.Config.chatOn ) {
				ChatManager.InstantConnect();
			} else {
				ChatManager.InstantDisconnect();
			}
            _ReloadSetting();
        };
        setting_filter_Btn.onFingerDown = delegate(Vector2 vect2) {
			AudioController.sfx.Play(SfxId.OPTION_ON);
            Game.Config.chatFilterOn = !Game.Config.chatFilterOn;
            _ReloadSetting();
        };
        // During gameplay the controller's message list is rebuilt so that icons appear or vanish
        // right away. When icons are turned off in gameplay, the card icon materials are unloaded
        // after that rebuild.
        setting_hideIcon_Btn.onFingerDown = delegate(Vector2 vect2) {
            AudioController.sfx.Play(SfxId.OPTION_ON);
            Game.Config.isChatCardIconShow = !Game.Config.isChatCardIconShow;

            if (Game.runtimeData.inGamePlay)
            {
                ChatUIController.GetInstance().showMonsterIconChange();
            }
            _ReloadSetting();

            if (Game.Config.isChatCardIconShow == false && Game.runtimeData.inGamePlay == true)
            {
                ResourcesManager.TextureLoader.UnloadCardIconMaterials(false);
            }
        };
        // Layout and sprites are set here once, so the window opens showing the current config.
        setInGameLayout(Game.runtimeData.inGamePlay);
        _ReloadSetting();
    }

    /// <summary>
    /// The hide-icon row is shown only during gameplay; ChatUIController.showMonsterIconChange
    /// calls this again when the icon setting changes.
    /// </summary>
    public void setInGameLayout(bool inGame)
    {
        if (inGame)
        {
            setting_hideIcon_Btn.SetActive(true);
            setting_hideIcon_TC.SetActive(true);
            description_hideIcon_TC.SetActive(true);
        }
        else
        {
            setting_hideIcon_Btn.SetActive(false);
            setting_hideIcon_TC.SetActive(false);
            description_hideIcon_TC.SetActive(false);
        }
    }

    /// <summary>
    /// Only redraws the five sprites from Game.Config and writes no config, so it is safe to call
    /// after any toggle or before a panel slides in.
    /// </summary>
    private void _ReloadSetting()
    {

        setting_push_Sprite.SetSprite(Game.Config.chatPushOn ? "preference_on" : "preference_off");
        setting_bubble_Sprite.SetSprite(Game.Config.chatBubbleOn ? "preference_on" : "preference_off");
        setting_chat_Sprite.SetSprite(Game.Config.chatOn ? "preference_on" : "preference_off");
        setting_filter_Sprite.SetSprite(Game.Config.chatFilterOn ? "preference_on" : "preference_off");
        setting_hideIcon_Sprite.SetSprite(Game.Config.isChatCardIconShow ? "preference_on" : "preference_off");
    }

    private void _SetupChatBack()
    {
        // The collider is disabled before onBack runs, so the quit button takes no further taps
        // while the window is torn down.
        chatUIPanelButton.SetBackButton(delegate() {
			chatUIPanelButton.backButton.GetComponent<Collider>().enabled = false;
            onBack();
        }, ChatUIPanelButton.CloseButtonType.QUIT);

        chatUIPanelButton.SetSettingButton(delegate() {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            SetButton(false);
            chatUIPanelButton.FadeOutButtons();
            _ReloadSetting();
            // The chat panel leaves to the right (isLeft false, x goes from 0 to 640), and the
            // setting panel then enters from x = -640.
            _WalkChatPanel(false, false, () =>
            {

                _SetupSettingBack();
                // The mask grows from 750 to 880 in height while the setting panel is shown; the
                // setting back handler restores 750.
                uimask.size = new Vector2(650f, 775f + 105f);
                uimask.Build();
 
                _WalkSettingPanel(true, delegate() {
                    SetButton(true);
                    // SetButton(true) also re-enables the chat panel buttons, so they are switched
                    // off again here, leaving only the setting toggles active.
                    chatUIPanelButton.DisableButtons();
                });   
            
            });
        });

        chatUIPanelButton.SetMembersButton(delegate() {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            SetButton(false);
            chatUIPanelButton.FadeOutButtons();
            _ReloadSetting();
            // For the member list the chat panel leaves to the left (isLeft true, x goes to -640),
            // and the online panel enters from x = 640.
            _WalkChatPanel(false, true, () => 
            {
                _SetupMemberBack();
            
                _WalkOnlinePanel(true, delegate() {
                    SetButton(true);
                    chatUIPanelButton.DisableButtons();
                });               
            
            });
        });

        chatUIPanelButton.SetFilter();

        chatUIPanelButton.SetFilterButton(delegate() {
            chatUIPanelButton.ShowFilterButtons();
        });

    }

    /// <summary>
    /// Replaces the back action with one that reverses the setting walk. The chat handlers are
    /// reinstalled through _SetupChatBack before the chat panel walks back, so the button returns
    /// to quitting the window.
    /// </summary>
    private void _SetupSettingBack()
    {
        chatUIPanelButton.SetBackButton(delegate() {
            SetButton(false);
            chatUIPanelButton.FadeOutButtons();

            _WalkSettingPanel(false, delegate() {
                uimask.size = new Vector2(650f, 750f);
                uimask.Build();

                _SetupChatBack();
                chatUIPanelButton.FadeInButtons();

                _WalkChatPanel(true, false, delegate() {
                    SetButton(true);
                });            
            
            });
        }, ChatUIPanelButton.CloseButtonType.BACK);

        chatUIPanelButton.FadeInBackButton();
    }
    /// <summary>
    /// Mirrors _SetupSettingBack for the member list. The mask is left alone because it was not
    /// changed, and the chat panel returns from the left since isLeft is true.
    /// </summary>
    private void _SetupMemberBack() 
    {
        chatUIPanelButton.SetBackButton(delegate() {
            SetButton(false);
            chatUIPanelButton.FadeOutButtons();

            _WalkOnlinePanel(false, delegate() {
                _SetupChatBack();
                chatUIPanelButton.FadeInButtons();
                
                _WalkChatPanel(true, true, delegate() {
                    SetButton(true);
                }); 
            
            })  ;
        }, ChatUIPanelButton.CloseButtonType.BACK);

        chatUIPanelButton.FadeInBackButton();
    }
    //Walk
    private void _WalkChatPanel(bool isWalkIn, bool isLeft, Action onComplete)
    {
        // offset runs from 0 to 1. When walking in with isLeft false, an offset of 0.5 gives walk
        // 0.5, so x is 320 and alpha is 0.5. At an offset of 1 the panel rests at x 0, fully
        // opaque. Walking out swaps alpha and walk, so the panel ends 640 units off to the side
        // and transparent.
        Common.iTweenTo(chatPanel, 0.45f, delegate(float offset) {
            float alpha = isWalkIn ? offset : 1 - offset;
            float walk = isWalkIn ? 1f - offset : offset;
            if (isLeft)
            {
                chatPanel.transform.localPosition = new Vector3(-640 * (walk), 0, 0);
            }
            else
            {
                chatPanel.transform.localPosition = new Vector3(640 * (walk), 0, 0);
            }
            
            chatTitle_TC.renderer.material.color = new Color(1f, 1f, 1f, alpha);
        }, delegate() {
            onComplete();
        }, iTween.EaseType.easeOutExpo);
    }

    private void _WalkSettingPanel(bool isWalkIn, Action onComplete)
    {
        // The setting panel always travels on the left side (between -640 and 0), because only the
        // chat panel moves in both directions.
        Common.iTweenTo(settingPanel, 0.45f, delegate(float offset) {
            float alpha = isWalkIn ? offset : 1- offset;
            float walk = isWalkIn ? 1f - offset : offset;
            settingPanel.transform.localPosition = new Vector3(-640 * (walk), 0, 0);
            settingTitle_TC.renderer.material.color = new Color(1f, 1f, 1f, alpha);
        }, delegate() {
            onComplete();
        }, iTween.EaseType.easeOutExpo);
    }

    private void _WalkOnlinePanel(bool isWalkIn, Action onComplete)
    {
        // The online panel always travels on the right side (between 640 and 0), opposite to the
        // chat panel's leftward exit.
        Common.iTweenTo(onlinePanel, 0.45f, delegate(float offset) {
            float alpha = isWalkIn ? offset : 1 - offset;
            float walk = isWalkIn ? 1f - offset : offset;
            onlinePanel.transform.localPosition = new Vector3(640 * (walk), 0, 0);
            onlineTitle_TC.renderer.material.color =  new Color(1f, 1f, 1f, alpha);
        }, delegate() {
            onComplete();
        }, iTween.EaseType.easeOutExpo);
	}
}
