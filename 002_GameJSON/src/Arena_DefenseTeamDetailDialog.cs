/*
 * Popup that shows an arena floor's defense team with one action button and a close button. Setup
 * loads the team detail prefab into its container, passes the four card callbacks through
 * unchanged with the change-text flag left at its default, and wires the action button to the
 * supplied callback. Show and Hide only toggle container_GO, so closing hides the dialog without
 * destroying it.
 */
using System;

using UnityEngine;

public class Arena_DefenseTeamDetailDialog : iMonoBehaviour {

    public GameObject container_GO;
    public Transform defenseTeamDetailContainer_T;
    public Transform singleButtonContainer_T;
    public Button closeButton;
    public Button wholeScreenButton;

    public Arena_DefenseTeamDetail defenseTeamDetail;
    public SingleButton singleButton;

    private Action _singleButtonAction;

    public void Setup(Action singleButtonAction, GameJSON.ArenaFloor arenaFloor, Action<int, Card> cardOnTapAction = null, Action<int, Card> menuIconOnTapAction = null, Action<int, Card> cardOnLongTapAction = null, Action<int, Card> menuIconOnLongTapAction = null)
    {
        this._singleButtonAction = singleButtonAction;

        this.defenseTeamDetail = ResourcesManager.PrefabLoader.Load<Arena_DefenseTeamDetail>(ResourcesManager.PrefabLoader.ID.Arena_DefenseTeamDetail_Prefab, this.defenseTeamDetailContainer_T);
        this.defenseTeamDetail.Setup(arenaFloor, cardOnTapAction, menuIconOnTapAction, cardOnLongTapAction, menuIconOnLongTapAction);

        this.singleButton = SingleButton.Create(this.singleButtonContainer_T);
        this.singleButton.SetUp(Locale.t("LABEL_1183"), "dialog_green_btn", string.Empty, "dialog_green_btn_hover");
        this.singleButton.CleanTap();
        this.singleButton.onTap += () =>
        {
            this.SingleButtonOnTapAction();
        };

        this.closeButton.CleanTap();
        this.closeButton.onTap += () =>
        {
            this.CloseButtonOnTapButton();
        };
    }

    private void SingleButtonOnTapAction()
    {
        // The null check lets the dialog be set up without an action; tapping the button then does
        // nothing.
        if (this._singleButtonAction != null)
        {
            this._singleButtonAction();
        }
    }

    private void CloseButtonOnTapButton()
    {
        this.Hide();
    }

    

    public void Show()
    {
        this.container_GO.SetActive(true);
    }

    public void Hide()
    {
        this.container_GO.SetActive(false);
    }

} 
