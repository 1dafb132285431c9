/*
 * Shows a dialog that previews a wallpaper merchandise with a title and a back button. Show lays
 * out the parts top-down, with each step returning the y where the next one starts. The background
 * is then resized to the last y, and the dialog is centred and scaled open. The device back press
 * is routed to Dismiss while the dialog is open, and Dismiss clears that route before the closing
 * animation.
 */
using UnityEngine;
using System;
using TOS;

public class MerchandiseWallPaperDialog : iMonoBehaviour
{
    private string wallPaperTitle = string.Empty;
    private int wallPaperID = 0;
    public BoxCollider backdropCollider;
    public GameObject dialogBase;
    public tk2dSlicedSprite dialogBackgroundSlicedSprite;

    public TextContent title_TC;
    public tk2dSprite wallPaperPreview;
    public SingleButton backButton;

    private float marginBottom = 30f;

    public void AddMerchandise(Merchandise merchandise)
    {
        wallPaperTitle = merchandise.merchandiseTitle;
        // The merchandise content is treated as the wallpaper's number, which later selects the
        // preview sprite.
        wallPaperID = (int)merchandise.merchandiseContent;
    }

    public void Show()
    {
        // Each layout step returns an anchor whose y is the bottom of its element minus
        // marginBottom. The layout starts at 0 and goes downward.
        Vector2 _titleAnchorUIRect = SetupDialogTitle(wallPaperTitle);
        Vector2 _displayUIRect = SetupWallpaperDisplay(_titleAnchorUIRect);
        Vector2 _confirmButtonUIRect = SetDialogButton(_displayUIRect, Locale.t("LABEL_BACK"), delegate
        {
        });

        ResizeDialogBackground(_confirmButtonUIRect);
        // This runs after the resize so that the half-height offset uses the new background
        // height.
        SetUpDialogPosition();

        this.gameObject.transform.localScale = new Vector3(0, 0, 1);
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.25f));

        ViewController.SetDialogBackPress(() =>
            {
                Dismiss();
            });
    }

    public void SetUpDialogPosition()
    {
        this.dialogBase.transform.localPosition = new Vector3(0.0f, dialogBackgroundSlicedSprite.dimensions.y / 2.0f, this.gameObject.transform.localPosition.z);
    }

    public Vector2 SetupDialogTitle(string title)
    {
        float pivotPointY = 0.0f;

        if (title_TC != null)
        {
            title_TC.Text = title;
            pivotPointY += title_TC.gameObject.transform.localPosition.y;
            pivotPointY -= Common.GetAccurateBoundHeight(title_TC.textmesh);
        }

        // The anchor is the title's y minus its text height minus the 30 margin, or -30 without a
        // title.
        return new Vector2(0, pivotPointY - marginBottom);
    }

    public Vector2 SetupWallpaperDisplay(Vector2 anchor)
    {
        // The sprite name uses the wallpaper number minus one, padded to two digits, so number 5
        // selects "profileBg_04".
        wallPaperPreview.SetSprite(string.Format("profileBg_{0}", (wallPaperID - 1).ToString("D2")));
        float _halfHeightOfWallPaper = wallPaperPreview.CurrentSprite.GetBounds().extents.y * wallPaperPreview.gameObject.transform.localScale.y;
        // The preview is centred one scaled half-height below the anchor. With an anchor at -80
        // and a half-height of 100, it centres at -180, and the method returns -80 - 200 - 30 =
        // -310.
        wallPaperPreview.gameObject.transform.localPosition = new Vector3(0.0f, anchor.y - _halfHeightOfWallPaper, -10f);

        Debug.Log("[MerchandiseWallPaperDialog] _halfHeightOfWallPaper = " + _halfHeightOfWallPaper);

        return new Vector2(0, anchor.y - _halfHeightOfWallPaper * 2 - marginBottom);
    }

    public Vector2 SetDialogButton(Vector2 anchor, string buttonLabel, Action onClick)
    {
        this.backButton = SingleButton.Create(dialogBase.transform);
        this.backButton.SetUp(buttonLabel);
        // The button is centred one half-height below the anchor, using its sprite's bounds. The
        // returned anchor subtracts the renderer's full height plus the margin.
        this.backButton.transform.localPosition = new Vector3(this.dialogBackgroundSlicedSprite.GetBounds().center.x, anchor.y - this.backButton.spriteTexture.GetBounds().extents.y, this.gameObject.transform.localPosition.z);
        this.backButton.onTap = delegate
        {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            this.Dismiss();

            if (onClick != null)
            {
                onClick();
            }
        };

        return new Vector2(0, anchor.y - this.backButton.GetComponent<Renderer>().bounds.size.y - marginBottom);
    }

    public void ResizeDialogBackground(Vector2 lastUIRect)
    {
        // The background height becomes the distance from the layout origin to the last anchor, so
        // an anchor at -400 gives a height of 400.
        dialogBackgroundSlicedSprite.dimensions = new Vector2(dialogBackgroundSlicedSprite.dimensions.x, -1.0f * lastUIRect.y);
    }

    public void Dismiss()
    {
        // The back-press route is removed before the closing tween, so a second back press cannot
        // dismiss the dialog again.
        ViewController.SetDialogBackPress(null);

        iTween.ScaleTo(this.gameObject, iTween.Hash(
            "scale", new Vector3(0, 0, 1),
            "time", 0.25f,
            "oncomplete", new Action<System.Object>((newVal) =>
                {
                    ViewController.dialogBlock = false;
                    ViewController.SetScrollLock(false);

                    // The backdrop is reparented under the dialog first so that Destroy removes it
                    // together with the dialog.
                    backdropCollider.gameObject.transform.parent = this.gameObject.transform;
                    UnityEngine.Object.Destroy (this.gameObject);
                    Watchdog.Log ("[Dialog] Dismissed");
                })
        ));
    }
}
