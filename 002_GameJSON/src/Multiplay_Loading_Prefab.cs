/*
 * Drives one player row on the multiplay loading screen: a name, an avatar and a status label with
 * a sprite. The avatar is the player's social-platform picture when one is already loaded.
 * Otherwise it is a card icon built from the player's monster, and the row subscribes to
 * picture-loaded notifications. When a notification arrives for this player, the row swaps in the
 * picture, and it unsubscribes in OnDestroy. The parameterless Setup builds an empty placeholder
 * row with no player.
 */
using UnityEngine;
using OBDEZA;

public class MultiPlay_Loading_Prefab : MonoBehaviour, IMNotificationObserver
{
    public TextContent name_TC;
    public Transform cardIconRoot_T;
    public CardIcon cardIcon;
    public IMIcon imIcon;
    public TextContent status_TC;
    public Transform rankingIcon_T;
    private MultiPlay_RankIcon rankIcon;
    public tk2dSprite status_Sprite;
    public MPRoomPlayer player;

    /// <summary>
    /// This placeholder setup leaves the name blank and the card icon uninitialized, and it does
    /// not subscribe to notifications.
    /// </summary>
    public void Setup()
    {
        name_TC.Text = string.Empty;
        cardIcon = CardIcon.Create(null, cardIconRoot_T);
        cardIcon.localScaleX = 0.5f;
        cardIcon.localScaleY = 0.5f;
        status_Sprite.SetSprite("chat-disconnect");
    }

    /// <summary>
    /// When in_player is null, only the half-scale card icon is created and nothing else is set.
    /// isRankGame is not read.
    /// </summary>
    public void Setup(MPRoomPlayer in_player, bool isRankGame = false)
    {
        cardIcon = CardIcon.Create(null, cardIconRoot_T);
        cardIcon.localScaleX = 0.5f;
        cardIcon.localScaleY = 0.5f;
        player = in_player;
        if (player != null)
        {
            name_TC.Text = player.name;
            reloadStatus();

            if (SocialPlatformManager.GetInstance().IsUserContainIMPic(player.uidAsInt) == true)
            {
                SetImPic(player.uidAsInt);
            }
            else
            {
                cardIcon.Init(new Card(player.monsterID, player.monsterLevel, player.monsterSkillLevel, 0, player.monsterRefineLevel, player.monsterSkinId), -1);
                cardIcon.gameObject.SetActive(true);
                cardIcon.GetComponent<Collider>().enabled = false;
                // Unregistering first removes any earlier subscription of this row before it
                // subscribes again, for example when Setup is called twice.
                OBDEZA.MNotificationController.Instance().UnregisterObserver(this);
                OBDEZA.MNotificationController.Instance().RegisterObserver(this, OBDEZA.MNotificationIndex.LOAD_USER_IM_PIC_SUCCESS);
            }
        }
    }

    /// <summary>
    /// Maps the player's status to a label and sprite. It needs player to be set, and returns early
    /// while the label or sprite is unassigned.
    /// </summary>
    private void reloadStatus()
    {
        if (status_TC == null || status_Sprite == null)
        {
            return;
        }

        PresetAnimation.TextToggle.Stop(status_TC, string.Empty);
        // All pre-start statuses, from not ready through getting floor data, share one label and
        // the disconnect sprite. Any status not handled in this chain keeps only what
        // TextToggle.Stop leaves.
        if (player.playerStatusDetails == MPGame.PlayerStatus.NotReady || player.playerStatusDetails == MPGame.PlayerStatus.IsReady || (player.playerStatusDetails == MPGame.PlayerStatus.LoadingGame) || (player.playerStatusDetails == MPGame.PlayerStatus.WaitingFloorData) || (player.playerStatusDetails == MPGame.PlayerStatus.GettingFloorData))
        {
            status_TC.Text = Locale.t("LABEL_641");
            status_TC.textmesh.color = new Color(255, 255, 255, 255);
            status_Sprite.SetSprite("chat-disconnect");
        }
        else if (player.playerStatusDetails == MPGame.PlayerStatus.WaitingToStart)
        {
            status_TC.Text = Locale.t("LABEL_642");
            status_TC.textmesh.color = new Color(255, 255, 255, 255);
            status_Sprite.SetSprite("chat-online");
        }
        else if (player.playerStatusDetails == MPGame.PlayerStatus.Started)
        {
            status_TC.Text = Locale.t("LABEL_643");
            status_TC.textmesh.color = new Color(255, 255, 255, 255);
            status_Sprite.SetSprite("chat-online");
        }
    }

    public void UpdateInfo()
    {
        reloadStatus();
    }

    /// <summary>
    /// uid is compared as a string with the player's uid, and only a match changes the row.
    /// </summary>
    public void SomeoneDisconnect(string uid)
    {
        if (status_TC == null || status_Sprite == null)
        {
            return;
        }

        if (player != null && player.uid.Equals(uid))
        {
            status_TC.Text = Locale.t("LABEL_643");
            status_TC.textmesh.color = new Color(255, 255, 255, 255);
            status_Sprite.SetSprite("chat-offline");
        }
    }

    private void OnDestroy()
    {
        OBDEZA.MNotificationController.Instance().UnregisterObserver(this);
    }

    /// <summary>
    /// The picture is applied only when the player's uid parses to userId. A uid that does not
    /// parse becomes 0. The IM icon is created once and reused on later calls, and the card icon is
    /// hidden behind it.
    /// </summary>
    public void SetImPic(int userId)
    {
        var pic = SocialPlatformManager.GetInstance().GetUserImPic(userId);
        int playerId = 0;
        if (player != null && player.uid != null)
        {
            int.TryParse(player.uid, out playerId);
            if (playerId == userId)
            {
                if (imIcon == null)
                {
                    imIcon = IMIcon.Create(pic, cardIconRoot_T);
                    imIcon.localScaleX = 0.5f;
                    imIcon.localScaleY = 0.5f;
                }
                else
                {
                    imIcon.init(pic);
                }

                if (cardIcon != null)
                {
                    cardIcon.gameObject.SetActive(false);
                }
            }
        }
    }

    public void HandleNotification(OBDEZA.MNotificationIndex notificationID, System.Object sender, System.Object userInfo)
    {
        switch (notificationID)
        {
            case OBDEZA.MNotificationIndex.LOAD_USER_IM_PIC_SUCCESS:
                // The sender must be a boxed int, because it is unboxed directly.
                int userId = (int)sender;
                if (player.uidAsInt == userId)
                {
                    SetImPic(userId);
                }
                break;
            default:
                break;
        }
    }
}
