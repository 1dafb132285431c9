/*
 * Builds the in-game video recording menu each time the overlay is about to enter. The first
 * option starts or stops screen recording, each behind a confirmation dialog. A second option,
 * offered only while nothing is recording and a recording exists, opens a preview. The list's
 * scroll position is kept in a static field, so it carries over to later instances of the view.
 * The Back and Cancel buttons both return to the gameplay main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using TOS;

public class Overlay_GamePlay_VideoRecording_View : ListView
{
    public ContainerObject titleDialog_CO;
    /// <summary>
    /// Static, so the last scroll offset reported by the list prefab survives this view being
    /// destroyed and is restored by the next WillEnter.
    /// </summary>
    private static float _storedPosition = 0;
    
    public Overlay_GamePlay_VideoRecording_View()
    {
    }

    /// <summary>
    /// Runs the base setup first, then sets the label of the right-hand button to the localized
    /// Cancel text.
    /// </summary>
    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
        _rightBtnName = Locale.t("LABEL_CANCEL");
    }

    #region Click event functions
    /// <summary>
    /// Yields once and resumes after the current frame has finished rendering.
    /// </summary>
    private static System.Collections.IEnumerator WaitAndRefresh()
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Yields for one second of scaled game time.
    /// </summary>
    public System.Collections.IEnumerator Waiting()
    {
        yield return new WaitForSeconds(1);
    }
    #endregion

    /// <summary>
    /// Builds a new adapter on every entry, so the menu always reflects the recording state at that
    /// moment. The list prefab must be created and set up before base.WillEnter runs.
    /// </summary>
    public override void WillEnter()
    {
        ListViewAdapter adapter = new ListViewAdapter();
        if (ScreenRecord.GetInstance().isAvailable())
        {
            adapter.Add(ScrollMenuOptionGeneric.Content.CreateVideoRecord(), delegate ()
            {
                // The same menu entry either starts or stops recording, depending on
                // ScreenRecord's current state when it is tapped.
                if (!ScreenRecord.GetInstance().IsRecording())
                {
                    DialogBuilder dialog = new DialogBuilder();
                    dialog.SetMessage(Locale.t("LABEL_673"));
                    dialog.AddButton(Locale.t("LABEL_OK"), delegate ()
                    {
                        ScreenRecord.GetInstance().StartRecording();
                        ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_VIDEORECORD);

                    });
                    dialog.AddButton(Locale.t("LABEL_CANCEL"), null);
                    dialog.Show();
                }
                else
                {
                    DialogBuilder dialog = new DialogBuilder();
                    dialog.SetTitle(Locale.t("LABEL_509"));
                    dialog.SetMessage(Locale.t("LABEL_513"));
                    dialog.AddButton(Locale.t("LABEL_OK"), delegate ()
                    {
                        // Stops recording and starts the one-second Waiting coroutine. It then
                        // switches views through a callback that requests
                        // OVERLAY_GAMEPLAY_VIDEORECORD.
                        ScreenRecord.GetInstance().StopRecording();
                        StartCoroutine(Waiting());
                        ViewController.SwitchView(delegate() {
                            ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_VIDEORECORD);
                        });

                    });         
                    dialog.AddButton(Locale.t("LABEL_CANCEL"), null);
                    dialog.Show();
                }
            }
            );
        }
        else
        {
            DialogBuilder dialog = new DialogBuilder();
            dialog.SetTitle(Locale.t(""));
            dialog.SetMessage(Locale.t(""));
            dialog.AddButton(Locale.t("LABEL_OK"), delegate ()
            {
                ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_MAINMENU);

            });
        }

        // Preview is offered only when both conditions hold. Nothing may be recording, and
        // ScreenRecord must report a finished recording.
        if (!ScreenRecord.GetInstance().IsRecording() && ScreenRecord.GetInstance().IsRecordingAvailable())
        {
            Debug.Log("Can show recording record ");
            adapter.Add(ScrollMenuOptionGeneric.Content.CreateGeneralContent(Locale.t("LABEL_521")), delegate ()
            {
                DialogBuilder dialog = new DialogBuilder();
                dialog.SetTitle(Locale.t("LABEL_521"));
                dialog.SetMessage(Locale.t("DIALOG_1032"));
                dialog.AddButton(Locale.t("LABEL_OK"), delegate ()
                {
                    ScreenRecord.GetInstance().ShowPreview();
                });
                dialog.AddButton(Locale.t("LABEL_CANCEL"), null);
                dialog.Show();
            }
            );
        }
      
        // The callback stores each reported scroll offset in the static field. The saved offset is
        // passed back in on the next setup.
        listPrefab = ListPrefab.Create(transform, delegate (float position) {
		    _storedPosition = position;
	    });
        listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionGeneric_Prefab, _storedPosition);
        base.WillEnter();
    }

   /// <summary>
   /// Runs the title dialog container's enter step with zero parameters alongside the base
   /// transition. The base return value becomes this view's result.
   /// </summary>
   public override float OnEnter()
    {
        titleDialog_CO.OnEnter(0, 0, 0, 0, null);
        return base.OnEnter();
    }

    public override float OnExit()
    {
        titleDialog_CO.OnExit(0, 0, 0, 0, null);
        return base.OnExit();
    }

    #region Click Event

    public override void OnItemTapped(object data, ScrollMenuOption listOption)
    {
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
    }

    /// <summary>
    /// Routes Cancel through BackPressed, so both buttons play the back sound and switch to the
    /// main menu before the base handler runs.
    /// </summary>
    public override void RightPressed()
    {
        BackPressed();
        base.RightPressed();
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_MAINMENU);
        base.BackPressed();
    }
    #endregion Click Event
}
