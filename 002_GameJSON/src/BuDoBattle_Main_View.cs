/*
 * Runs the main screen of the battle mode. Setup builds a rich-text scroll message box once.
 * ShouldEnterScene allows entry only while rewards or battles are enabled; it then fetches the
 * mode's info and fills the box with the announcement when the reply arrives. OnEnter records
 * where the event panel belongs, parks it far below the screen and slides it back in. OnExit
 * slides it out again. Both return the longest running animation so the caller waits for all of
 * them.
 */
using TOS;
using UnityEngine;

public class BuDoBattle_Main_View : View
{
    public BuDoBattle_Top_Bar topBar;
    public GameObject eventMessagePanel_GO;
    public TextContent eventMessageContainerTitle;
    public Transform eventMessage_T;
    private ScrollMessage eventMessage_ScrollMessage;
    private float eventMessageOnStageY;
    private float eventMessageWidth = 520f;
    private float eventMessageHeight = 300f;
    private float eventMessageStandByY = -2500f;
    private float eventMessageAnimationDelay = 0.2f;

    public override void Setup(ViewData data = null)
    {
        this.topBar.Setup();

        this._titleName = Locale.t("MENU_262");

        eventMessageContainerTitle.Text = Locale.t("LABEL_192");
        // The box is created here but only attached under eventMessage_T once the info request
        // succeeds in ShouldEnterScene.
        eventMessage_ScrollMessage = ScrollMessage.Create();

        eventMessage_ScrollMessage.setBackgroundSpriteVisibility(false, 0.5f);
        eventMessage_ScrollMessage.setIsRichText(true);
        eventMessage_ScrollMessage.lineLength = eventMessageWidth;
        eventMessage_ScrollMessage.setScrollAreaWidth(eventMessageWidth);
        eventMessage_ScrollMessage.setScrollAreaHeight(eventMessageHeight);
        eventMessage_ScrollMessage.gameObject.transform.localScale = Vector3.one;

        base.Setup(data);
    }

    public override void WillEnter()
    {
        _CheckAssets();
        base.WillEnter();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
        
        base.BackPressed();
    }

    public override bool ShouldEnterScene()
    {
        // Entry is allowed when either flag is set. With both false, the dialog below is shown and
        // false is returned, so the scene is not entered.
        if (BudoBattleManager.GetInstance().isRewardEnable || BudoBattleManager.GetInstance().isBattleEnable )
        {
            // The request is asynchronous: base.ShouldEnterScene() returns before these callbacks
            // run, so the announcement may appear after the view is already showing.
            Game.GetBudoInfo(
                () =>
                {
                    // A reply with null data leaves the box empty and unattached, with no error
                    // shown.
                    if (BudoBattleManager.GetInstance().budoInfo.data != null)
                    {
                        eventMessage_ScrollMessage.Setup(BudoBattleManager.GetInstance().budoInfo.data.announcementMessage,
                           DialogBuilder.ScrollTextAlign.Left, false, true, true, -1, 1, 1, false, true, null, false, null);
                        eventMessage_ScrollMessage.gameObject.transform.parent = eventMessage_T;
                        eventMessage_ScrollMessage.gameObject.transform.localPosition = Vector3.zero;
                        eventMessage_ScrollMessage.gameObject.transform.localScale = Vector3.one;
                    }
                },
                () =>
                {
                    PresetDialog.Create.Network_Failed(() => {
                       // On network failure this returns to the back view from viewData, or to the
                       // world map when no view data was given.
                       ViewController.SwitchView(viewData != null ? viewData.backViewIndex : ViewIndex.WORLDMAP_WORLD_MAP);
                    }).Show();
                });


            return base.ShouldEnterScene();
        }

        DialogBuilder dialog = new DialogBuilder();
        dialog.SetMessage(Locale.t("LABEL_1561"));
        dialog.AddButton(Locale.t("LABEL_OK"), () =>
        {
            // Uses the same path as the back key, including its sound, so refusing entry lands on
            // the world map.
            this.BackPressed();
        });
        dialog.Show();

        return false;
    }

    public override float OnEnter()
    {
        topBar.OnEnter();

        // This must be read before the next line moves the panel, or the fade-in would target the
        // standby height instead of the designed one.
        eventMessageOnStageY = eventMessagePanel_GO.transform.localPosition.y;
        // This sets the world position, while both tweens work in local coordinates.
        eventMessagePanel_GO.transform.position = new Vector3(eventMessagePanel_GO.transform.position.x, Common.SCREEN_SAFE_AREA_BOTTOM + eventMessageStandByY, eventMessagePanel_GO.transform.position.z);

        float eventMsg_animationDuration = OnEventMessageFadeIn();

        float viewDuration = base.OnEnter();

        // With the fade-in taking 0.7 seconds and a shorter base animation, 0.7 is returned.
        return Mathf.Max(eventMsg_animationDuration, viewDuration);
    }

    public override float OnExit()
    {
        float top_barDuration = topBar.OnExit();

        float eventMsg_animationDuration = OnEventMessageFadeOut();

        float viewDuration = base.OnExit();

        return Mathf.Max(top_barDuration, eventMsg_animationDuration, viewDuration);
    }

    private void OnDestroy()
    {
        _UnloadAssets();
    }

    private void _CheckAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets);
    }

    private void _UnloadAssets()
    {
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
    }

    private float OnEventMessageFadeIn()
    {
        iTween.MoveTo(eventMessagePanel_GO.gameObject, iTween.Hash("delay", eventMessageAnimationDelay, "y", eventMessageOnStageY, "islocal", true, "time", 0.5f));
       
        // The 0.2 second delay plus the 0.5 second tween gives 0.7 seconds in all.
        return eventMessageAnimationDelay + 0.5f; //max delay 
    }

    private float OnEventMessageFadeOut()
    {
        
        // No delay here, so the slide-out starts at once and lasts 0.5 seconds.
        iTween.MoveTo(eventMessagePanel_GO.gameObject, iTween.Hash("delay", 0, "y", eventMessageStandByY, "islocal", true, "time", 0.5f));
        return 0.5f;
    }

}
