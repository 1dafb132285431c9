/*
 * Renders one player's row in a multiplayer result ranking. _Init copies the player result out of
 * the Content wrapper and fills the name, status, rank, cup and score labels. It picks a panel
 * type by the player's relation to the current user and installs a pooled card icon, which may
 * later be replaced by the player's profile picture. ScoreUpdateAnimation counts the score up with
 * iTween and, except for rows still in battle, only then attaches the tap handler through
 * ShowTeamInformationDialog; rows with a nonzero playerCount get that handler after a short
 * coroutine delay instead. A tap opens either an icon report dialog or a team popup, and the row
 * listens for icon-load notifications until OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBDEZA;

public class ScrollMenuOptionMPRanking : ScrollMenuOption, OBDEZA.IMNotificationObserver
{
    public TextContent name_TC;
    public TextContent Score_TC;
    public TextContent battleTime_TC;
    public TextContent maxAttack_TC;
    public TextContent rank_TC;
    public string maxAtkMsg = string.Empty;
    public string avgComboMsg = string.Empty;
    public int _score;
    public int _addScore;
    public int _playerScore;
    public int _extraScore;
    public bool isPlaying;
    public PLAYER_BATTLE_STATE battleState;
    public tk2dSprite cup_Sprite;
    public ParticleSystem cup_PS01;
    public ParticleSystem cup_PS02;
    /// <summary>
    /// A value of -1 means no uid has been read yet; _SetIcon only looks for a profile picture when
    /// this is 0 or more.
    /// </summary>
    private int player_uid = -1;

    private float _avgCombo;
    
    private GridViewDataCardIcon __cardIcon;
    /// <summary>
    /// Takes an icon from the shared cache on first read and prepares it: taps are cleared,
    /// passThrough is on, hover is off, and it is attached to the panel when one exists. Later
    /// reads return the same instance until OnDestroy hands it back to the cache.
    /// </summary>
    private GridViewDataCardIcon _cardIcon
    {
        get
        {
            if (__cardIcon == null)
            {
                __cardIcon = ResourcesManager.CachedCardIconManager.GetIcon();
                __cardIcon.CleanTap();
                __cardIcon.passThrough = true;
                __cardIcon.enableHover = false;
                if (_panel != null)
                {
                    _panel.SetIcon(__cardIcon.gameObject);
                }
            }
            return __cardIcon;
        }
    }

    /// <summary>
    /// Set by the icon's own onTap and read and cleared by the row's onTap handler, so a tap that
    /// lands on the icon takes the icon-report path instead of opening the team popup.
    /// </summary>
    private bool _isCardIconBeingClicked;
    /// <summary>
    /// Shows the helper card first. If the row has a uid, it then tries the player's profile
    /// picture: when the texture is already available it replaces the card art and the row collider
    /// is enlarged; otherwise the row subscribes to LoadUserIconComplete so HandleNotification can
    /// apply the picture later. The content parameter is not read.
    /// </summary>
    private void _SetIcon(Card card, ScrollMenuOptionMPRanking.Content content)
    {
        // These flags are changed on the passed Card object itself before it is wrapped in the
        // icon model.
        card.showBookmark = false;
        card.showSticky = false;
        DataCardIcon model = new DataCardIcon(card);
        _cardIcon.Init(model);
        _cardIcon.CloseInformation();
        if (player_uid >= 0)
        {
            Texture2D tex = SocialPlatformManager.GetInstance().GetUserImPic(player_uid);
            if (tex != null)
            {
                hadIconTexture = true;                
                _cardIcon.SetupImIcon(tex);
                BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
                // Moves and widens the row's collider for rows that show a profile picture; the
                // card-only path keeps the collider as it was.
                boxCollider.center = new Vector3(370f, -60f, 0f);
                boxCollider.size = new Vector3(480f, 125f, 0f);
                
                _cardIcon.onTap = () =>
                {
                    _isCardIconBeingClicked = true;
                };
            }
            else
            {
                _cardIcon.onTap = () =>
                {
                    _isCardIconBeingClicked = true;
                };

                // The earlier registration is dropped before the new one is made, so repeated
                // calls start again from a single LoadUserIconComplete subscription.
                MNotificationController.Instance().UnregisterObserver(this);
                MNotificationController.Instance().RegisterObserver(this, MNotificationIndex.LoadUserIconComplete);
            }
        }
    }

    /// <summary>
    /// Reads everything from the MultiPlay_PlayerResult held in data, so data must be a
    /// ScrollMenuOptionMPRanking.Content. The score label text is not set here;
    /// ScoreUpdateAnimation fills it later.
    /// </summary>
    protected override void _Init()
    {
        var content = this.data as ScrollMenuOptionMPRanking.Content;
        name_TC.Text = content.result_MP.player.name;
        player_uid = content.result_MP.player.uid;

        _addScore = content.result_MP.score;
        _playerScore = content.result_MP.player.multiplayScore;
        isPlaying = content.result_MP.isPlaying;
        battleState = content.result_MP.battleState;
        _avgCombo = content.result_MP.avgCombo;
        _extraScore = content.result_MP.extraScore;

        // The score label stays hidden only when both the added score and the extra score are
        // zero, for example 0 and 0; a value of 0 with an extra score of 5 still shows it.
        if (_addScore == 0 && _extraScore == 0)
        {
            Score_TC.SetActive(false);
        }
        else
        {
            Score_TC.SetActive(true);
        }

        // Both messages are kept so ScoreUpdateAnimation can later alternate them in the
        // max-attack label.
        maxAtkMsg = Locale.t("LABEL_467", "@maxAttack", Common.number(content.result_MP.maxAttack));
        avgComboMsg = Locale.t("LABEL_629", "@avageCombo", content.result_MP.avgCombo.ToString());
        maxAttack_TC.SetColorText(Locale.t("LABEL_467", "@maxAttack", Common.number(content.result_MP.maxAttack)), 255, 198, 0, 255);

        // Rank 0 or a negative rank hides the max-attack label; any rank of 1 or more shows it.
        if (content.result_MP.rank < 1)
        {
            maxAttack_TC.SetActive(false);
        }
        else
        {
            maxAttack_TC.SetActive(true);
        }

        // Only STATE_COMPLETE shows the play time, the rank number and possibly a cup. Every other
        // state shows a status label instead, clears the rank text and hides the cup and both
        // particle systems.
        switch (content.result_MP.battleState)
        {
            case PLAYER_BATTLE_STATE.STATE_COMPLETE:
                battleTime_TC.SetColorText(Locale.t("LABEL_466", "@time", Common.second2TimeString(content.result_MP.gamePlayTime)), 129, 255, 103, 255);
                rank_TC.Text = content.result_MP.rank + ".";
                // Rank 1 gets the gold cup with both particle systems, rank 2 silver with one, and
                // rank 3 bronze with none. Rank 4 or higher hides the cup entirely.
                switch (content.result_MP.rank)
                {
                    case 1:
                        cup_Sprite.gameObject.SetActive(true);
                        cup_PS01.gameObject.SetActive(true);
                        cup_PS02.gameObject.SetActive(true);
                        cup_Sprite.SetSprite("Cup-Gold");
                        break;
                    case 2:
                        cup_Sprite.gameObject.SetActive(true);
                        cup_PS01.gameObject.SetActive(true);
                        cup_PS02.gameObject.SetActive(false);
                        cup_Sprite.SetSprite("Cup-Silver");
                        break;
                    case 3:
                        cup_Sprite.gameObject.SetActive(true);
                        cup_PS01.gameObject.SetActive(false);
                        cup_PS02.gameObject.SetActive(false);
                        cup_Sprite.SetSprite("Cup-Bronze");
                        break;
                    default:
                        cup_Sprite.gameObject.SetActive(false);
                        cup_PS01.gameObject.SetActive(false);
                        cup_PS02.gameObject.SetActive(false);
                        break;
                }
                break;
            case PLAYER_BATTLE_STATE.STATE_USER_QUIT:
                battleTime_TC.SetColorText(Locale.t("LABEL_540", "@status", Locale.t("LABEL_639")), 129, 255, 103, 255);
                rank_TC.Text = string.Empty;
                cup_Sprite.gameObject.SetActive(false);
                cup_PS01.gameObject.SetActive(false);
                cup_PS02.gameObject.SetActive(false);
                break;
            case PLAYER_BATTLE_STATE.STATE_OVERTIME:
                battleTime_TC.SetColorText(Locale.t("LABEL_540", "@status", Locale.t("LABEL_607")), 129, 255, 103, 255);
                rank_TC.Text = string.Empty;
                cup_Sprite.gameObject.SetActive(false);
                cup_PS01.gameObject.SetActive(false);
                cup_PS02.gameObject.SetActive(false);
                break;
            default:
                battleTime_TC.SetColorText(Locale.t("LABEL_540", "@status", Locale.t("LABEL_543")), 129, 255, 103, 255);
                rank_TC.Text = string.Empty;
                cup_Sprite.gameObject.SetActive(false);
                cup_PS01.gameObject.SetActive(false);
                cup_PS02.gameObject.SetActive(false);
                break;   
        }
        
        _SetIcon(content.result_MP.player.helperCard, content);

        // The current user's own row is checked first, so it gets TYPE_C even when isSameGuild is
        // also true. Same-guild players get TYPE_F and everyone else gets TYPE_A.
        if (content.result_MP.player.uid == Game.runtimeData.user.uid)
        {
            _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_C;
        }
        else if (content.result_MP.player.isSameGuild)
        {
            _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_F;    
        }
        else
        {
            _panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_A;
        }

        // When playerCount is nonzero, the score label is hidden again, even if it was shown
        // above. The tap handler is then attached after a 0.2 s delay instead of waiting for the
        // score animation.
        if (content.result_MP.playerCount != 0)
        {
            Score_TC.SetActive(false);
            StartCoroutine(DelaySetOnTap(content));
        }

        // Resets the team button's collider to a 50 by 50 box at its centre.
        team_button.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, 0f);
        team_button.GetComponent<BoxCollider>().size = new Vector3(50f, 50f, 1f);
    }

    /// <summary>
    /// The profile picture is removed before the icon goes back to the cache, so the cached icon
    /// does not carry this player's picture to its next use. The observer is unregistered in case a
    /// picture load was still pending.
    /// </summary>
    void OnDestroy()
    {
        if (_cardIcon != null)
        {
            _cardIcon.RemoveImIcon();
            ResourcesManager.CachedCardIconManager.ReleaseIcon(_cardIcon);
        }
        MNotificationController.Instance().UnregisterObserver(this);
    }

    /// <summary>
    /// For a row still in battle, the score shows "0" and onComplete runs at once, and no tap
    /// handler is attached. Otherwise the score tweens from 0 to _addScore over 0.4 s. If
    /// _extraScore is positive, a second 0.4 s tween appends it; for example, 30 and 5 show "+30"
    /// and then "+30 +5". After that the tap handler is attached and onComplete runs.
    /// </summary>
    public void ScoreUpdateAnimation(Action onComplete)
    {
        if (battleState == PLAYER_BATTLE_STATE.STATE_IN_BATTLE)
        {
            Score_TC.Text = "0";
            if (onComplete != null)
            {
                onComplete();
            }
        }
        else
        {
           iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", _addScore, "time", 0.4f, "onupdate", 
                                                  new Action<object>((newVal) =>
                                                  {
                                                      // iTween passes the tweened value as a float, and
                                                      // the cast truncates it; for example, 12.9 shows as
                                                      // 12.
                                                      _score = (int)((float)newVal);    
                                                      UpdateScoreText(_score);

                                                  }), "oncomplete",
                                                  new Action<object>((newVal) =>
                                                  {
                                                      // All three branches end the same way, with the tap
                                                      // handler and onComplete; only a positive extra
                                                      // score adds the second tween in between.
                                                      if (_playerScore != 0 || _addScore != 0|| _extraScore != 0) {
                                                          if (_extraScore > 0)
                                                          {
                                                              iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", _extraScore, "time", 0.4f, "onupdate",
                                                              new Action<object>((newVal2) =>
                                                              {
                                                                  _score = (int)((float)newVal2);
                                                                  // The base score is redrawn on every update before
                                                                  // the extra score is appended, so the " +n" suffix
                                                                  // is replaced each frame instead of piling up.
                                                                  UpdateScoreText(_addScore);
                                                                  Score_TC.Text += " +" + _score.ToString();


                                                              }), "oncomplete",
                                                              new Action<object>((newVal2) =>
                                                              {
                                                                  ShowTeamInformationDialog(this.data as ScrollMenuOptionMPRanking.Content);
                                                                  if (onComplete != null)
                                                                  {
                                                                      onComplete();
                                                                  }

                                                              })));
                                                          }
                                                          else { 
                                                              ShowTeamInformationDialog(this.data as ScrollMenuOptionMPRanking.Content);
                                                              if (onComplete != null)
                                                              {
                                                                  onComplete();
                                                              }
                                                          }

                                                      }
                                                      else
                                                      {
                                                          ShowTeamInformationDialog(this.data as ScrollMenuOptionMPRanking.Content);
                                                          if (onComplete != null)
                                                          {
                                                              onComplete();
                                                          }
                                                      }
                                                      
                                                  })));
        }

        // This does not depend on the battle state. Rows whose player is no longer playing
        // alternate the max-attack and average-combo messages in the same label.
        if (!isPlaying)
        {
            PresetAnimation.TextToggle.Start(maxAttack_TC, Common.ColorText(maxAtkMsg, 255, 198, 0, 255), Common.ColorText(avgComboMsg, 255, 198, 0, 255)); 
        }
    }

    /// <summary>
    /// Zero and positive values get a leading plus and negatives keep their own sign; for example,
    /// 0 shows "+0" and -12 shows "-12".
    /// </summary>
    private void UpdateScoreText(int updateScore)
    {
            if (updateScore >= 0)
            {
                Score_TC.Text = "+" + updateScore.ToString();
            }
            else if (updateScore < 0)
            {
                Score_TC.Text = updateScore.ToString();
            }
    }

    /// <summary>
    /// Waits one frame per pass until PresetAnimation.alphaForDetect exceeds 0.98, then starts a
    /// single text toggle and ends, because i only advances on that pass. The sign of updateVal
    /// decides whether the total or the added score is shown first.
    /// </summary>
    private IEnumerator ScorePresetAnimation()
    {
        for (int i = 0; i < 1;)
        {
            yield return new WaitForSeconds(0);
            if (PresetAnimation.alphaForDetect > 0.98f)
            {

                if (PresetAnimation.updateVal > 0)
                {
                    PresetAnimation.TextToggle.Start(Score_TC, _playerScore.ToString(), _addScore > 0 ? "+" + _addScore.ToString() : _addScore.ToString());
                } else
                {
                    PresetAnimation.TextToggle.Start(Score_TC, _addScore > 0 ? "+" + _addScore.ToString() : _addScore.ToString(), _playerScore.ToString());
                }

                i++;
            }
        }
    }

    /// <summary>
    /// Wrapper assigned as the row's data; _Init and the tap handlers read the player result from
    /// it.
    /// </summary>
    public class Content
    {
        public MultiPlay_PlayerResult result_MP;
        public Content(MultiPlay_PlayerResult result_MP)
        {
            this.result_MP = result_MP;
        }
    }

    public Button team_button;

    private bool hadIconTexture;

    #region The Event of show the team of the players info.

    /// <summary>
    /// Appends a new handler to onTap with +=, so each call adds one more handler. The handler
    /// plays the click sound, then either handles an icon tap or opens the team popup.
    /// </summary>
    private void ShowTeamInformationDialog(ScrollMenuOptionMPRanking.Content content)
    {
        this.onTap += () =>
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);

            // An icon tap only clears the flag in coop mode. Outside coop mode it also opens the
            // icon report dialog.
            if (_isCardIconBeingClicked)
            {
                _isCardIconBeingClicked = false;

                if (Game.runtimeData.isCoopMode) return;
                _ReportIcon(content.result_MP, () =>
                {
                });
            }
            else
            {
                var poper = ResourcesManager.PrefabLoader.Load<RankingPopUpPanel>(
                    ResourcesManager.PrefabLoader.ID.RankingPopUpPanel_Prefab);
                // The popup shows the player's team and helper card, and it is given whether this
                // row belongs to the current user. Its callback dismisses the popup and, outside
                // coop mode, opens the team report dialog.
                poper.Prompt(content.result_MP.team, content.result_MP.helperCard, null, () =>
                {
                    poper.Dismiss();
                    if (Game.runtimeData.isCoopMode) return;
                    _ReportTeam(content.result_MP, () =>
                    {
                    });
                }, Game.runtimeData.user.uid == content.result_MP.player.uid, true, false, true);
                // The popup is pushed forward by 200 on the record-result view and by 250
                // everywhere else.
                poper.transform.localPosition +=
                    new Vector3(0, 0, (ViewController.currentViewIndex == ViewIndex.MULTIPLAY_RECORD_RESULT) ? 200 : 250);
                poper.transform.localScale = Vector3.one; 
            }
        };
    }

    /// <summary>
    /// Nothing happens when the result has no player. Otherwise a confirm dialog shows a copy of
    /// this row's icon, and OK sends a cheating report with the player's uid, game id and room
    /// name. onCancel is not called.
    /// </summary>
    private void _ReportTeam(MultiPlay_PlayerResult playerResult, System.Action onCancel)
    {
        if (playerResult.player != null)
        {
            var builder = new DialogBuilder();
            builder.SetTitle(Locale.t("DIALOG_367"));
            builder.SetMessage(Locale.t("DIALOG_366", "@name", playerResult.player.name));

            // A copy is added so the pooled icon stays in the row when the dialog takes its
            // subview.
            builder.AddSubView(UnityEngine.Object.Instantiate<GameObject>(_cardIcon.gameObject));

            builder.AddButton(Locale.t("LABEL_OK"), () =>
            {
                Game.ReportUserCheating(playerResult.player.uid, playerResult.gameId, playerResult.roomName);
            }, false, true);

            builder.AddButton(Locale.t("LABEL_CANCEL"));
            builder.Show();
        }
    }

    /// <summary>
    /// Returns for the current user's own row. While the current timestamp is below
    /// Game.Config.ReportIMPicTimeStamp, only a notice dialog is shown. Otherwise the dialog shows
    /// the profile picture if one is loaded, or the helper card if not.
    /// </summary>
    private void _ReportIcon(MultiPlay_PlayerResult playerResult, System.Action onCancel)
    {
        if (playerResult.player.uid == Game.runtimeData.user.uid)
        {
            return;
        }

        if (playerResult.player != null)
        {
            var builder = new DialogBuilder();
            if (Common.getTimeStamp() < Game.Config.ReportIMPicTimeStamp)
            {
                builder.SetTitle(Locale.t("DIALOG_362"));
                builder.AddButton(Locale.t("LABEL_OK"));
                builder.Show();
            }
            else
            {
                builder.SetTitle(Locale.t("DIALOG_363", "@name", playerResult.player.name, "@id", playerResult.player.uid),
                                 1.0f);

                Texture2D tex = SocialPlatformManager.GetInstance().GetUserImPic(playerResult.player.uid);
                if (tex != null)
                {
                    builder.SetMessage(Locale.t("DIALOG_364", "@name", playerResult.player.name));
                    var icon = IMIcon.Create(tex, this.transform);
                    builder.AddSubView(icon.gameObject);
                }
                else
                {
                    builder.SetMessage(Locale.t("DIALOG_366", "@name", playerResult.player.name));
                    builder.AddSubView((CardIcon.Create(playerResult.player.helperCard, transform).gameObject));                 
                }            

                builder.AddButton(Locale.t("LABEL_OK"), () =>
                {
                    if (playerResult.player != null)
                    {
                        // Confirming pushes the next allowed report to the current timestamp plus
                        // 3600, so a report confirmed at t blocks the report dialog until t +
                        // 3600.
                        Game.Config.ReportIMPicTimeStamp = Common.getTimeStamp() + 3600;
                        Game.ReportInvalidIMPic(playerResult.player.uid, playerResult.gameId, playerResult.roomName);
                    }
                }, false, true);
                builder.AddButton(Locale.t("LABEL_CANCEL"));
                builder.Show();
            }
        }
    }

    /// <summary>
    /// The sender carries the uid of the icon that finished loading, so only the row with a
    /// matching player_uid applies the texture. Unlike _SetIcon, this path does not resize the
    /// collider or set hadIconTexture.
    /// </summary>
    public void HandleNotification(MNotificationIndex notificationID, object sender, object userInfo)
    {
        if (notificationID == MNotificationIndex.LoadUserIconComplete)
        {
            int uid = (int)sender;
            if (player_uid == uid)
            {
                Texture2D tex = SocialPlatformManager.GetInstance().GetUserImPic(uid);
                if (tex != null)
                {
                    _cardIcon.SetupImIcon(tex);
                }
            }
        }
    }

    /// <summary>
    /// Attaches the tap handler 0.2 s after _Init, for rows that skip the score animation.
    /// </summary>
    private IEnumerator DelaySetOnTap(ScrollMenuOptionMPRanking.Content content)
    {
        yield return new WaitForSeconds(0.2f);
        ShowTeamInformationDialog(content);
    }

    #endregion
}
