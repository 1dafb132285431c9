/*
 * Walks the player through leaving their guild with a chain of dialogs. On entering the view,
 * _PromptDialog shows the penalty time along with a leave button and a cancel button that goes
 * back to the guild main view. Leaving shrinks that dialog and asks two more confirmations in a
 * row, first leader transfer and then leave. Cancelling either one restores the dialog's scale.
 * After both are accepted, a member-leave message is shared, and then _Confrimed calls
 * Game.GuildSystem.Leave and goes to the world map after an OK message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class Guild_Leave_View : View
{
    private InformationDialog dialog;

    public Guild_Leave_View()
    {
    }

    public override float OnEnter()
    {
        this._PromptDialog();
        return base.OnEnter();
    }

    public override void Setup(View.ViewData data)
    {
        base.Setup(data);
        this._titleName = Locale.t("LABEL_197");
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.GUILD_MAIN, null, null);
        base.BackPressed();
    }

    private void _PromptDialog()
    {
        // Leaders get the dismiss penalty and other members get the leaver penalty. The value is
        // formatted by Common.GetTimeString and put into the LABEL_226 text in place of
        // "@punishment".
        int punishmentLeaver = Game.runtimeData.user.isGuildLeader ? Core.Config.GuildSetting.punishmentDismiss : Core.Config.GuildSetting.punishmentLeaver;
        InformationDialogData informationDialogData = new InformationDialogData
        {
            isUsePanel = true,
            displayItem = UnityEngine.Object.Instantiate<GameObject>(MenuIcon.Create(MenuIcon.IconType.GUILD_QUIT, null).gameObject),
            scrollText = Locale.t("LABEL_226", new object[]
            {
                "@punishment",
                Common.GetTimeString(punishmentLeaver)
            })
        };
        informationDialogData.buttons = new List<InformationDialogButton>
        {
            new InformationDialogButton
            {
                label = Locale.t("LABEL_198"),
                action = new System.Action(() => this._PromptConfimation()),
                isLighten = true
            },
            new InformationDialogButton
            {
                label = Locale.t("LABEL_CANCEL"),
                action = new System.Action(() => ViewController.SwitchView(ViewIndex.GUILD_MAIN, null, null)),
                isLighten = false
            }
        };
        // Kept in a field because the confirmation callbacks later rescale this same dialog.
        this.dialog = InformationDialog.Create(informationDialogData, base.transform);
        this.dialog.Show();
    }

    private void _PromptConfimation()
    {
        // Shrunk to 0.7 while the confirmations sit on top. Each cancel path, and the final share
        // callback, sets it back to 1.
        this.dialog.ScaleTo(0.7f);
        PresetDialog.Show.Guild_Double_Confirm_Leader_Transfer(delegate ()
        {
            PresetDialog.Show.Guild_Double_Confirm_Leave(delegate ()
            {
                // The payload is the user's name and uid joined by '|', for example name "Kai" and
                // uid 1001 give "Kai|1001".
                SocialSharing socialSharing = new SocialSharing(ChatManager.MessageType.MEMBER_LEAVE, Game.runtimeData.user.name + '|' + Game.runtimeData.user.uid);
                socialSharing.Share(delegate ()
                {
                    this.dialog.ScaleTo(1f);
                    this._Confrimed();
                }, 0);
            }, delegate ()
            {
                this.dialog.ScaleTo(1f);
            });
        }, delegate ()
        {
            this.dialog.ScaleTo(1f);
        });
    }

    private void _Confrimed()
    {
        // The leave call runs inside the SwitchView callback. The world map opens only after the
        // OK message is dismissed.
        ViewController.SwitchView(delegate ()
        {
            Game.GuildSystem.Leave(delegate ()
            {
                PresetDialog.Basic.MessageOK(Locale.t("LABEL_257"), delegate ()
                {
                    ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null, null);
                }).Show(false, null, false, false, null);
            });
        });
    }
}
