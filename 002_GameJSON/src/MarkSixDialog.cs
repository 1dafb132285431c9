/*
 * Pops up the bingo event details. GetInstance loads the dialog prefab once, and SetUp builds a
 * scroll message with the event text, shows the cached event image linked to the event URL, and
 * wires the OK button and the outside area to Close. Close shrinks the dialog to zero, then
 * destroys its texture, material and GameObject. DownloadImage fetches the image separately, and
 * GetTextureFromUrl reads it back from the same MD5-named file under "MarkSixDialogImage".
 */
using System;
using UnityEngine;
using TOS;

public class MarkSixDialog : MonoBehaviour
{
    
    public GameObject container;
    private ScrollMessage markSixScrollMessage;
    public GameObject image;
    public Button btnConfirm;
    public Button imgBtn;
    public Button outsideArea;
    public TextContent btnConfirmMsg;
    public Transform eventMessage_T;
    public static MarkSixDialog instance;
    

    /// <summary>
    /// After _Destroy, the destroyed instance compares equal to null under Unity's overloaded ==,
    /// so the next call loads a fresh prefab.
    /// </summary>
    public static MarkSixDialog GetInstance()
    {
        if(instance == null) {
            instance = ResourcesManager.PrefabLoader.Load<MarkSixDialog>(ResourcesManager.PrefabLoader.ID.MarkSix_Dialog_Prefab);
        }
        return instance;
    }

    public void SetUp()
    {
        // Scale and position are relative to the parent, which MarkSixItem sets to itself before
        // calling.
        this.gameObject.transform.localScale = new Vector3(2.2f, 2.2f, 1f);
        this.gameObject.transform.localPosition = new Vector3(0, -1250, -500);
        
        {
            markSixScrollMessage = ScrollMessage.Create();
            markSixScrollMessage.Setup(Game.runtimeData.worldmapBingoEvent.message, DialogBuilder.ScrollTextAlign.Left, false, true, true, 6, 1, 1);
			// Message line length, scroll width and the TextContent line length are all 340,
			// inside a 350×240 background sprite.
			markSixScrollMessage.lineLength = 340;
			markSixScrollMessage.setScrollAreaWidth (340);
			markSixScrollMessage.setScrollAreaHeight (240);
            markSixScrollMessage.sprite.dimensions = new Vector2(350, 240);
            markSixScrollMessage.setIsRichText(true);
            
            TextContent textContent = markSixScrollMessage.text_TM.GetComponent<TextContent>();
            if (textContent != null)
            {
                textContent.lineLength = 340;
            }   
			markSixScrollMessage.text_TM.fontSize = 21;
            markSixScrollMessage.textRoot.transform.localPosition = new Vector3(50, 0, -50);
            
            // Parented under eventMessage_T with zero offset and unit scale, so it follows the
            // dialog's own scaling.
            markSixScrollMessage.gameObject.transform.parent = this.eventMessage_T;
            markSixScrollMessage.gameObject.transform.localPosition = Vector3.zero;
            markSixScrollMessage.gameObject.transform.localScale = Vector3.one;
            
            if (this.image != null)
            {
                this.image.GetComponent<MeshRenderer>().material.mainTexture = GetTextureFromUrl(Game.runtimeData.worldmapBingoEvent.imgUrl);
           
                this.imgBtn.onTap = delegate()
                {
                    Application.OpenURL(Game.runtimeData.worldmapBingoEvent.url);
                };
            }
           

        }

        this.btnConfirmMsg.Text = Locale.t("LABEL_OK");
        this.btnConfirm.onTap = this.Close;
        this.outsideArea.onTap = this.Close;
        
    }

    /// <summary>
    /// Hides the scroll message first, then shrinks the dialog over 0.25 s and only then calls
    /// _Destroy.
    /// </summary>
    public void Close()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        
        this.markSixScrollMessage.gameObject.SetActive(false);
        iTween.ScaleTo(this.gameObject, iTween.Hash(
           "scale", Vector3.zero,
           "time", 0.25f,
           "oncomplete", (System.Action<object>)((newVal) =>
           {
               _Destroy();
           })            
        ));
    }

    void _Destroy()
    {
        // Renderer.material returns the renderer's own material instance, so both it and the
        // texture SetUp assigned are freed here.
        Destroy(this.image.GetComponent<MeshRenderer>().material.mainTexture);
        Destroy(this.image.GetComponent<MeshRenderer>().material);
        this.gameObject.SetActive(false);
        if (instance != null) Destroy(instance.gameObject);
    }

    public Texture2D GetTextureFromUrl(string url)
    {
        Texture2D returnTexture = new Texture2D(500,200);
        // Must match the folder name and MD5 hash that DownloadImage passes to the downloader.
        string path = Application.persistentDataPath + "/MarkSixDialogImage/" + Crypto.MD5(url) + ".png";
        returnTexture = SingleImageDownloader.GetImageByPath(path);
        return returnTexture;
    }

    /// <summary>
    /// Skips empty URLs. The texture from the callback is destroyed at once, so nothing of the
    /// download stays in memory; GetTextureFromUrl reads the image back by path.
    /// </summary>
    public static void DownloadImage(string imgURL, float timeout, int maxRetry, string BannerIMGPrefix = "MarkSixDialogImage")
    {
        bool cachePath = true;
        if (string.IsNullOrEmpty(imgURL))
        {
            return;
        }
        GameObject temp = new GameObject("[MarkSixDialogImage]");
        SingleImageDownloader tempDownloader = temp.AddComponent<SingleImageDownloader>();
        string hash = Crypto.MD5(imgURL);
        tempDownloader.Download(0, imgURL, hash, "MarkSixDialogImage", cachePath, maxRetry, timeout, delegate(Texture2D returnTexture, int returnIndex)
        {
            if (returnTexture != null)
            {
                returnTexture.name = BannerIMGPrefix;
                GameObject.Destroy(returnTexture);
                returnTexture = null;
            }
        }, null);
    }
}
