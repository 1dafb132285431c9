using System.Linq;
using UnityEngine;

/// <summary>
/// Modal dialog listing team-skill conditions. It sets ViewController.dialogBlock while shown and
/// destroys itself once the exit animation ends.
/// </summary>
public class DesignatedTeamSkillDialog_Prefab : iMonoBehaviour {
    /// <summary>
    /// The key UI mask componenet 1 on the scene to 
    /// mask the upper part of the ScrollArea when the Scrollbox content exceeds the Scrollbox bound.
    /// </summary>
    public tk2dUIMask UpperUIMask;

    /// <summary>
    /// The key UI mask componenet 2 on the scene to
    /// mask the lower part of the ScrollArea when the Scrollbox content exceeds the Scrollbox bound.
    /// </summary>
    public tk2dUIMask LowerUIMask;

    /// <summary>
    /// The main background drag detection layer, in order to capture any area around the team skill condition UI model.
    /// A GameObject with enough span and thickness around the ScrollArea.
    /// When this gameobject is dragged, the parent UI-mask scroll-dialog will also be dragged.
    /// </summary>
    public GameObject DragDetectionLayer;
    
    /// The scroll area gameObject. This is the main parent of the ItemContainer gameobject.
    public GameObject ScrollArea;

    /// <summary>
    /// The canvas area containing the ItemContainer, ScrollArea.
    /// </summary>
    public GameObject CanvasArea;

    /// The item container gameobject, this is the main parent of all individual Team-Skill condition UI elements.
    public GameObject ItemContainer;
    
    /// The iScroll Lib instance
    protected iScroll _iScroll;
    
    /// The main background sprite of the dialog
    public tk2dSlicedSprite DialogBackgroundSprite;
    
    /// The grid to place all team skill condition ui elements.
    public GameObject TeamSkillConditionContainer;
    
    /// The team skill condition ui prefab.
    public DesignatedTeamSkillConditionUIGroup desginatedTeamSkillConditionUIGroup;

    /// The confirm button of this special dialog
    public Button ConfirmButton;

    /// The fading time for this dialog to fade in/out. 
    public float FadingTime = 0.4f;

    /// <summary>
    /// The initial position for fading this dialog in stage.
    /// </summary>
    public Vector3 InitialPosition = new Vector3(40, -770, -1000f);
    /// <summary>
    /// Shown position. Enter and exit animate between InitialPosition and this point.
    /// </summary>
    public Vector3 StagingPosition = new Vector3(40, -200, -1000f);
	
    /// <summary>
    /// Call to setup team-skill conditions UI in this Dialog.
    /// </summary>
    /// <param name="teamskills"> 
    /// The team-skill conditions setup info sent by validate server.
    /// The condition are listed in json format as the following:
    /// TEAMSKILLS = { "1":{"validate_team_monsters":[1009, 1018, 1051, 1046]}, ...}
    /// </param>
    public void Setup(DesignatedTeamSkillConditionUIGroup.DesignatedTeamSkillUIModel[] teamskills)
    {
        // The handler added here is removed in WillExit. A second Setup before exit would
        // subscribe it twice.
        SetupTeamSkillConditionUI(teamskills);
        if (ConfirmButton != null)
        {
            ConfirmButton.onFingerUp += OnConfirmButtonClicked;
        }
        WillEnter();
    }

    void SetupTeamSkillConditionUI(DesignatedTeamSkillConditionUIGroup.DesignatedTeamSkillUIModel[] teamskills)
    {
        // An empty array leaves the condition group unset.
        if (teamskills.Length <= 0)
        {
            return;
        }
        /// if there are only ONE team skill, there are no sufficient space for another team skill model to re-position itself.
        if (teamskills.Length == 1)
        {
            if (desginatedTeamSkillConditionUIGroup != null)
            {
                desginatedTeamSkillConditionUIGroup.Setup(teamskills[0]);
            }
            return;
        }
    }
    //Conditions about view to Enter
    void WillEnter()
    {
        // Blocks other dialogs until DidExit clears the flag. Starting at zero scale keeps the
        // first frame invisible.
        ViewController.dialogBlock = true;
        gameObject.transform.localPosition = InitialPosition;
        gameObject.transform.localScale = Vector3.zero;
        DoEnter();
    }
    
    void DoEnter()
    {
        gameObject.SetActive(true);
        Vector3 startCenter = InitialPosition;
        Vector3 baseCenter = StagingPosition;
        // The offset runs from 0 to 1 with easeOutExpo, moving from InitialPosition to
        // StagingPosition while scaling from 0 to 1.
        Common.iTweenTo(gameObject, FadingTime, delegate(float offset)
        {
            _cardViewTransform(startCenter, baseCenter, offset);
        }, delegate()
        {
            this.DidEnter();
        }, iTween.EaseType.easeOutExpo);
    }
    
    void DidEnter()
    {
        return;
    }    
    
    //Conditions about view to Exit
    public void WillExit()
    {
        if (ConfirmButton != null)
        {
            ConfirmButton.onFingerUp -= OnConfirmButtonClicked;
        }
        DoExit();
    }

    void DoExit()
    {
        // Stops any running enter tween so two tweens don't both drive the transform.
        iTween.Stop(this.gameObject);
        Vector3 endCenter = InitialPosition;
        Vector3 baseCenter = StagingPosition;
        Common.iTweenTo(gameObject, FadingTime, delegate(float offset)
        {
            // The offset is inverted, so the same transform runs backwards from staging at full
            // scale to initial at zero scale.
            offset = 1 - offset;
            _cardViewTransform(endCenter, baseCenter, offset);
        }, delegate()
        {
            this.DidExit();
            
        }, iTween.EaseType.easeOutExpo);
    }
    
    void DidExit()
    {
        // Clears the block set in WillEnter before the object is destroyed.
        ViewController.dialogBlock = false;
        Destroy(gameObject);
    }


    // scale the gameobject's transform into the center on offset into its orignal transform from its target transform
    void _cardViewTransform (Vector3 startCenter, Vector3 baseCenter, float offset) {
        Vector2 tempV2 = new Vector2(
            startCenter.x + ((baseCenter.x - startCenter.x) * offset),
            startCenter.y + ((baseCenter.y - startCenter.y) * offset));
        gameObject.transform.localScale = new Vector3(offset, offset, 1);
        gameObject.transform.localPosition = new Vector3(tempV2.x, tempV2.y, gameObject.transform.localPosition.z);
        desginatedTeamSkillConditionUIGroup.OnParentScaleChange();
    }

    void OnConfirmButtonClicked(Vector2 touchPos)
    {
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        WillExit();
    }
}
