/*
 * Tracks one visible progress popup in the static `instance` and at most one pending popup in
 * `readyDialog`, with shared static flags coordinating the two. Create puts a new prefab copy into
 * `instance` when none exists; otherwise it puts the copy into `readyDialog` and sets
 * lastDialogAlive. Show then either destroys the old popup at once or hides it and shows the new
 * one from the hide callback. A fresh Show positions the dialog, detaches the shared collider,
 * builds every part from the DialogBuilder and animates it in. Hide and Dismiss scale it out,
 * reattach the collider, destroy the object and clear `instance`.
 */
using System;
using UnityEngine;

public partial class ProgressDialog : PopUpDialog
{
    /// <summary>
    /// Added to the dialog layer's z in Setup; for example, a layer at z 0 puts the dialog at z
    /// 100.
    /// </summary>
    public static new float depth = 100;

    /// <summary>
    /// The dialog currently on screen; Dismiss sets it to null once the scale-out finishes.
    /// </summary>
    public static new ProgressDialog instance;
    /// <summary>
    /// A dialog created while `instance` was alive and waiting for Show or Hide to swap it in.
    /// Create destroys any earlier waiting copy, so no more than one waits.
    /// </summary>
    public static new ProgressDialog readyDialog;
    // BoxCollider for clicking on dialog area
    public static new BoxCollider boxCollider;
    // "true" for the case that is calling Show when isHiding
    protected static new bool lastDialogAlive = false;
    /// <summary>
    /// Set when Hide(Action) starts. Cleared when Dismiss completes, or when Show or Hide stops the
    /// running tween.
    /// </summary>
    protected static new bool isHiding = false;

    // ------------------- New Procedure for Show/Hide ------------------------ start //
    public virtual void Setup()
    {
        // The lists are cleared before _BuildDialog refills them, so a rebuilt dialog does not
        // keep the buttons or objects of an earlier build.
        buttons.Clear();
        objs.Clear();
        topObjs.Clear();
        // Works on the static `instance`, not necessarily `this`, so it must run after `instance`
        // is set, as Show does.
        _transform = instance.transform;
        if (MenuLayer.dialogLayer_T != null)
        {
            if (isPatcher)
            {
                // Patcher dialogs sit 810 units below the dialog layer and others 480 units below.
                // With the layer at y 0 and z 0, a patcher dialog lands at (center, -810, 100).
                _transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, MenuLayer.dialogLayer_T.position.y - 810,
                                                            MenuLayer.dialogLayer_T.position.z + ProgressDialog.depth);
                _transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                _transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, MenuLayer.dialogLayer_T.position.y - 480,
                                                            MenuLayer.dialogLayer_T.position.z + ProgressDialog.depth);
                _transform.localScale = new Vector3(1, 1, 1);
            }
        }
        else
        {
            // With no dialog layer, the dialog is parked far off screen.
            _transform.position = new Vector3(-50000, 50000, 50110);
        }
        
        _base_T = instance.base_GO.GetComponent<Transform>();
        _base_Renderer = instance.base_GO.GetComponent<Renderer>();
        sprite = instance.base_GO.GetComponent<tk2dSlicedSprite>();
        
        // Scales this component's own transform to 90% in x and y after the base parts are cached.
        base.transform.localScale = new Vector3(0.9f, 0.9f, 1);
    }
    public static new ProgressDialog Create(DialogBuilder in_db)
    {
        // Without the prefab, the method returns null, so callers must check the result before
        // calling Show.
        if (Boot_Prefab_Library.instance.Dialog_Progress == null)
            return null;

        if (instance == null)
        {
            lastDialogAlive = false;
            instance = GameObject.Instantiate(Boot_Prefab_Library.instance.Dialog_Progress, new Vector3(0, 0, ViewController.plusDepth), Quaternion.identity).GetComponent<ProgressDialog>();
            // Both the root and the base object are scaled by the popup multiplier, so a
            // multiplier of 1.5 scales the base by 1.5 relative to the root and by 2.25 in world
            // space.
            instance.transform.localScale *= PopUpDialog.multiplier;
            instance.base_GO.transform.localScale *= PopUpDialog.multiplier;
            instance.db = in_db;
            instance.isPatcher = in_db.isPatcher;

        }
        else
        {
            // Tells Show that another dialog is still alive and must be replaced, not shown
            // directly.
            lastDialogAlive = true;

            if (readyDialog != null)
                GameObject.Destroy(readyDialog.gameObject);

            readyDialog = GameObject.Instantiate(Boot_Prefab_Library.instance.Dialog_Progress, new Vector3(0, 0, ViewController.plusDepth), Quaternion.identity).GetComponent<ProgressDialog>();
            readyDialog.transform.localScale *= PopUpDialog.multiplier;
            readyDialog.base_GO.transform.localScale *= PopUpDialog.multiplier;
            readyDialog.db = in_db;
            readyDialog.isPatcher = in_db.isPatcher;
            // The caller gets the waiting copy, and its Show call performs the swap.
            return readyDialog;
        }
        return instance;
    }

    protected override void _BuildDialog()
    {
        // The alignment is read here, and the scroll text setup further down uses it.
        textAlign = db.scrollTextAlign;

        if (db.Title != null)
        {
            title_TM = GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh, new Vector3(0, 0, ViewController.plusDepth), Quaternion.identity).GetComponent<TextMesh>();
            // Titles grow by 1.2 times the multiplier only when a message or scroll text is also
            // present. With a multiplier of 1, a size of 10 becomes 12.
            if (db.Message != null || db.ScrollText != null)
            {
                title_TM.characterSize *= 1.2f * PopUpDialog.multiplier;
            }
            TextContent textContent = title_TM.GetComponent<TextContent>();
            title_TM.lineSpacing = 1.3f * PopUpDialog.multiplier;
            title_TM.lineSpacing = 1f * PopUpDialog.multiplier;
            textContent.Text = db.Title;
            title = db.Title;
        }

        foreach (GameObject prefab in db.TopPrefabs)
        {
            // Top prefabs are scaled by 0.85 times the multiplier, while the prefabs added below
            // get a plain 0.85.
            prefab.transform.localScale = new Vector3(0.85f, 0.85f, 1) * PopUpDialog.multiplier;
            topObjs.Add(prefab);
        }

        if (db.Message != null)
        {
            message_TM = GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh, new Vector3(0, 0, ViewController.plusDepth), Quaternion.identity).GetComponent<TextMesh>();
            TextContent textContent = message_TM.GetComponent<TextContent>();

            message_TM.lineSpacing = 1.5f * PopUpDialog.multiplier;
            message_TM.lineSpacing = 1.1f * PopUpDialog.multiplier;
            textContent.Text = db.Message;
            message = db.Message;

            message_TM.gameObject.AddComponent<BoxCollider>();
            // Shifts the added collider's center by half its size, so the box covers the area to
            // the right of and below the text origin. A size of (200, 40, 0) gives a center of
            // (100, -20, 0).
            message_TM.gameObject.GetComponent<BoxCollider>().center = new Vector3(
                message_TM.gameObject.GetComponent<BoxCollider>().size.x / 2,
                -message_TM.gameObject.GetComponent<BoxCollider>().size.y / 2,
                message_TM.gameObject.GetComponent<BoxCollider>().size.z / 2);
        }

        // Only single-button entries advance `i`, and it indexes `buttons` in step with them.
        int i = 0;
        foreach (DialogBuilderButton btn in db.Buttons)
        {
            btnNumber = db.Buttons.Count;

            // Handlers run in the order they are added: the click sound first, then hide or
            // cooldown, then the builder's action.
            if (dialog_Type == Type.SINGLE_BUTTON)
            {
                buttons.Add(SingleButton.Create());
                buttons[i].onTap += () =>
                {
                    AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                };
                if (btn.shouldHide)
                {
                    buttons[i].onTap += buttons[i].CleanTap;
                    buttons[i].onTap += Hide;
                }
                else
                {
                    // Buttons that do not hide are disabled on tap and re-enabled only when a
                    // timer of btn.CD runs out, which blocks repeated taps during the cooldown.
                    SingleButton tmp = buttons[i];
                    tmp.onTap += () =>
                    {
                        tmp.enable = false;
                        Timer timer = Timer.Create((double)btn.CD, delegate (bool timeOut)
                            {
                                if (timeOut)
                                {
                                    tmp.enable = true;
                                }
                            });
                        timer.Run();
                    };
                }

                if (btn.action != null)
                {
                    buttons[i].onTap += btn.action;
                }

                buttons[i].SetUp(btn.label);
                if (btn.isLighten)
                {
                    buttons[i].isLighten = true;
                }
                buttons[i].gameObject.GetComponent<tk2dSprite>().scale = new Vector3(BUTTONSCALEX, 1, 1);
                buttons[i].gameObject.transform.localScale = Vector3.one;
                i++;
            }
            else
            {
                // Other dialog types route taps through the shared collider's Button, which makes
                // the whole dialog area tap-to-hide. Each builder entry adds another set of
                // handlers to that Button. This relies on Show having assigned boxCollider before
                // calling _BuildDialog.
                Button bt = boxCollider.gameObject.GetComponent<Button>();
                bt.onTap += () =>
                {
                    AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                };
                bt.onTap += bt.CleanTap;
                bt.onTap += Hide;
                if (btn.action != null)
                {
                    bt.onTap += btn.action;
                }

                bt.gameObject.transform.localScale = Vector3.one;
            }
        }

        foreach (GameObject prefab in db.Prefabs)
        {
            prefab.transform.localScale = new Vector3(0.85f, 0.85f, 1);
            objs.Add(prefab);
        }

        if (db.ScrollText != null)
        {
            // The scroll text always gets line breaking on and uses the builder's word-break
            // setting.
            scrollMessage = ScrollMessage.Create();
            scrollMessage.Setup(db.ScrollText, textAlign, db.BreakByWord, true);
        }

        if (db.haveLoadingImage)
        {
            // Uses the shared loading image, which Dismiss later tells to dismiss through its
            // DialogDragonHead component.
            loadingImage = Boot_Prefab_Library.loadingImage;
        }

        if (db.haveProgress)
        {
            // The progress part comes from the shared library object. SetProgress can update it
            // only after a build that had haveProgress set.
            progressPart = Boot_Prefab_Library.progressPart.GetComponent<ProgressPart>();
            progressPart.Setup();
        }

    }

    public override void Show(bool in_withOverlay = false)
    {
        // Unity's overloaded equality also treats a destroyed component as null, so a Show on a
        // destroyed dialog does nothing.
        if (this == null)
            return;

        if (lastDialogAlive)
        {
            if (isHiding == true)
            {
                // Stops the old dialog's scale-out so its completion callback cannot fire in the
                // middle of the swap.
                iTween.Stop(instance.gameObject);
                isHiding = false;
            }

            if (!ShouldShow(this))
            {
                ViewController.progressDialogBlock = false;
                // The shared collider is put back under the old dialog so it is destroyed along
                // with it. The recursive Show then fetches the new dialog's own collider.
                boxCollider.gameObject.transform.parent = instance._transform;
                GameObject.Destroy(instance.gameObject);
                // The replacement appears without the Prompt animation because the old one
                // vanished instantly.
                noAnimation = true;
                instance = this;
                readyDialog = null;
                isHiding = false;
                lastDialogAlive = false;
                // Now that lastDialogAlive is false, this call takes the fresh-build branch.
                Show();
                return;
            }
            else
            {
                // Dismiss clears `instance` before running this callback, and the callback then
                // makes this dialog the visible one and shows it.
                instance.Hide(() =>
                {
                    instance = this;
                    readyDialog = null;
                    lastDialogAlive = false;
                    Show();
                });
            }
        }
        else
        {
            instance.Setup();
            // Raised for the dialog's lifetime and released in Dismiss, or when the dialog is
            // replaced instantly.
            ViewController.progressDialogBlock = true;

            boxCollider = instance.GetComponentInChildren<BoxCollider>();
            if (isPatcher)
                boxCollider.enabled = false;
            else
                boxCollider.enabled = true;

            // While detached, the collider is not affected by the scale tweens of Prompt and
            // Dismiss. Dismiss reparents it before destroying the dialog.
            boxCollider.gameObject.transform.parent = null;

            _BuildDialog();

            _RescaleDialogBox(_Relocation());
            if (!noAnimation)
            {
                // Pushes the base 20000 units back, and Prompt adds the same amount back. Without
                // animation, the base keeps its position.
                _base_T.transform.localPosition -= new Vector3(0, 0, 20000);
                Prompt();
            }

            if (buttons.Count > 0)
                ViewController.SetDialogBackPress(() =>
                    {
                        // With a single button, the back key does nothing.
                        if (buttons.Count == 1)
                        {
                            Watchdog.Log("No back action is allowed");
                            return;
                        }

                        
                        // The first button labelled with the localized Cancel or Back text is
                        // tapped. Then every button's tap handlers are cleared and the back
                        // handler is removed. If no label matches, the back key does nothing.
                        foreach (SingleButton btn in buttons)
                        {
                            if (btn.title_TM.text.Equals(Locale.t("LABEL_CANCEL")) ||
                                    btn.title_TM.text.Equals(Locale.t("LABEL_BACK"))
                                    )
                            {
                                btn.onTap();
                                foreach (SingleButton b in buttons)
                                {
                                    b.CleanTap();
                                }
                                ViewController.SetDialogBackPress(null);

                                break;
                            }

                        }
                    });
        }
    }

    public virtual void Hide()
    {
        // A Hide that arrives while another hide is running and a dialog is waiting restarts the
        // dismissal. The waiting dialog then becomes `instance` and is shown and immediately
        // hidden, so it is not left pending.
        if (isHiding == true && readyDialog != null)
        {
            isHiding = false;
            iTween.Stop(instance.gameObject);
            Hide(() =>
                {
                    instance = readyDialog;
                    readyDialog = null;
                    lastDialogAlive = false;
                    instance.Show();
                    instance.Hide();
                });
            return;
        }

        // Without a waiting dialog, this is a plain dismissal with no follow-up.
        Hide(null);
    }

    public virtual void Hide(System.Action completeAction)
    {
        // Does nothing when no dialog is live.
        if (instance == null)
            return;
        
        isHiding = true;
        Watchdog.Log("[Progress Dialog] Start Hide(Action completeAction = " + (completeAction == null ? "Null" : "Something") + ")");

        // The back handler and button events are cleared before the scale-out, so taps during the
        // 0.25-second animation do not fire.
        ViewController.SetDialogBackPress(null);
        foreach (SingleButton btn in buttons)
        {
            btn.CleanEvents();
        }
        Dismiss(completeAction);
    }

    public virtual void Prompt()
    {
        Watchdog.Log("[Progress Dialog] Prompt");
        _base_T.transform.localPosition += new Vector3(0, 0, 20000);
        // Scales from zero to the current scale over 0.25 seconds, after restoring the depth that
        // Show pushed back.
        iTween.ScaleFrom(gameObject, new Vector3(0, 0, 0), 0.25f);
    }

    public virtual void Dismiss(System.Action in_completeAction)
    {
        if (loadingImage != null)
        {
            DialogDragonHead temp = loadingImage.GetComponent<DialogDragonHead>();
            if (temp != null)
            {
				temp.Dismiss();				
            }
        }

        // Scales x and y to zero over 0.25 seconds. All teardown happens in the completion
        // callback, not immediately.
        iTween.ScaleTo(gameObject, iTween.Hash(
                           "scale", new Vector3(0, 0, 1),
                           "time", 0.25f,
                           "oncomplete", new Action<object>((object newVal) =>
        {
            ViewController.progressDialogBlock = false;
            // Reattaching the collider means destroying the dialog also destroys the collider.
            boxCollider.gameObject.transform.parent = _transform;
            GameObject.Destroy(gameObject);
            instance = null;
            isHiding = false;
            Watchdog.Log("[Progress Dialog] Dismissed");
            // Runs last, after `instance` is null and isHiding is false. Show's swap callback
            // depends on this.
            if (in_completeAction != null)
                in_completeAction();
        })));
    }

    // ------------------- New Procedure for Show/Hide ------------------------ end //

    public void SetProgress(string progressDescription, int progressMax, int progressMin)
    {
        // Without a progress part from _BuildDialog, the update is skipped with a warning.
        if (progressPart != null)
        {
            progressPart.Setup(progressDescription, progressMax, progressMin);
        }
        else
        {
            Debug.LogWarning("progress part is missing !!! No status message updagte");
        }
    }
}
