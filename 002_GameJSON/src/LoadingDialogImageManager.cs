/*
 * Keeps the list of loading-screen images. It fills the list either from pipe-separated strings or
 * from LoadingDialogImage records, and starts a download for every entry right after each import.
 * Each download goes through SingleImageDownloader under the "LoadingDialogImage" folder, keyed by
 * the MD5 of the image URL; the downloaded texture is destroyed at once and only the downloaded
 * flag is kept. GetDialogImages later reads the textures back by path with the same hash, picks
 * entries by floor, time window and requested category, and shuffles them. CleanAllTexture
 * destroys the textures that GetDialogImages attached to the entries.
 */
using UnityEngine;
using TOS;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class LoadingDialogImageManager : MonoBehaviour
{
    /// <summary>
    /// One list entry: the source record, whether its download succeeded, the texture last read
    /// from disk, its position within the import call that added it, and the category used for
    /// filtering.
    /// </summary>
    public class LoadingDialogImageInfo
    {
        public GameJSON.LoadingDialogImage LoadingDialogImage;
        public bool downloaded = false;
        public Texture2D imgTexture = null;
        public int index = 0;
        /// <summary>
        /// Stays LOADING_RANDOM unless an import sets another category; the record overload leaves
        /// it here for every entry whose floorId is 0.
        /// </summary>
        public LoadingImageType imageType = LoadingImageType.LOADING_RANDOM;
    }



    public enum LoadingImageType
    {
        LOADING_NONE = 0,
        LOADING_RANDOM = 1,
        LOADING_FLOOR_ENTER = 2,
        LOADING_FLOOR_COMPLETE = 3,
        LOADING_MAINTANCE = 4
    }

    public LoadingDialogImageManager.LoadingImageType currentType;
    public List<LoadingDialogImageInfo> loadingDialogImagesList = new List<LoadingDialogImageInfo>();
    /// <summary>
    /// Assigned only inside GetInstance.
    /// </summary>
    static LoadingDialogImageManager _instance = null;

    public void CleanAllTexture()
    {
        foreach (LoadingDialogImageInfo iterator in this.loadingDialogImagesList)
		{
            Destroy(iterator.imgTexture);
		}
    }

    /// <summary>
    /// Creates a new GameObject carrying this component on the first call and returns that same
    /// component afterwards; a copy added to a scene by other means is not registered here.
    /// </summary>
    public static LoadingDialogImageManager GetInstance()
    {
        if (_instance == null)
        {
            GameObject gameObject = new GameObject("[LoadingDialogImageManager]");
            _instance = gameObject.AddComponent<LoadingDialogImageManager>();
        }
        return _instance;
    }

    /// <summary>
    /// Splits each string on '|': the first field becomes the link url and the second the image
    /// url, with string.Empty passed as the fallback for a missing field.
    /// </summary>
    public void ImportLoadingImageList(string[] imgDetails)
    {
        int index = 0;
        string url = string.Empty;
        string imgUrl = string.Empty;
        foreach (string detail in imgDetails)
        {
            string[] parameters = detail.Split(new char[]
			{
				'|'
			});
            int iterator = 0;
            url = MParser.ArrayItemParseToString(ref parameters, iterator++, string.Empty);
            imgUrl = MParser.ArrayItemParseToString(ref parameters, iterator++, string.Empty);
            GameJSON.LoadingDialogImage image = new GameJSON.LoadingDialogImage();
            image.imgUrl = imgUrl;
            image.url = url;
            // Maintenance entries get floor 0 and a window from 0 to 86400 past the current
            // timestamp, so GetDialogImages can find them only when it is called with floorId 0.
            image.floorId = 0;
            image.startTime = 0;
            image.endTime = (Watchdog.GetTimeStamp() + 86400L);
            image.type = 0;
            LoadingDialogImageInfo info = new LoadingDialogImageInfo();
            info.LoadingDialogImage = image;
            info.imageType = LoadingImageType.LOADING_MAINTANCE;
            info.index = index;
            this.loadingDialogImagesList.Add(info);
            index++;
        }
        // Walks the whole list, so entries added by earlier imports are requested again; index
        // restarts at 0 on every call.
        foreach (LoadingDialogImageInfo iterator in this.loadingDialogImagesList)
        {
            DownloadImage(iterator.index, iterator.LoadingDialogImage.imgUrl, 10f, 5, iterator, "LoadingDialogImage");
        }
    }

    public void ImportLoadingImageList(GameJSON.LoadingDialogImage[] imageData)
    {
        int index = 0;
        foreach (GameJSON.LoadingDialogImage imgData in imageData)
        {
            LoadingDialogImageInfo info = new LoadingDialogImageInfo();
            info.LoadingDialogImage = imgData;
            // Floor 0 keeps LOADING_RANDOM. For any other floor, type 1 marks floor-complete and
            // every other type marks floor-enter; for example, floorId 12 with type 1 gives
            // LOADING_FLOOR_COMPLETE, and floorId 12 with type 0 gives LOADING_FLOOR_ENTER.
            if (imgData.floorId != 0)
            {
                switch (imgData.type)
                {
                    case 1:
                        info.imageType = LoadingImageType.LOADING_FLOOR_COMPLETE;
                        break;
                    default:
                        info.imageType = LoadingImageType.LOADING_FLOOR_ENTER;
                        break;
                }
            }
            info.index = index;
            this.loadingDialogImagesList.Add(info);
            index++;
        }
        foreach (LoadingDialogImageInfo iterator in this.loadingDialogImagesList)
        {
            DownloadImage(iterator.index, iterator.LoadingDialogImage.imgUrl, 10f, 5, iterator, "LoadingDialogImage");
        }
    }

    /// <summary>
    /// First checks whether any entry for floorId is inside its start/end window right now. That
    /// check only chooses the branch; neither branch filters by time itself.
    /// </summary>
    public List<LoadingDialogImageInfo> GetDialogImages(int floorId = 1, LoadingImageType showType = LoadingImageType.LOADING_RANDOM)
    {
        List<LoadingDialogImageInfo> tempList = new List<LoadingDialogImageInfo>();
        bool foundTimeinPeriod = false;
        foreach (LoadingDialogImageInfo iterator in this.loadingDialogImagesList)
        {
            if (iterator.LoadingDialogImage.floorId == floorId && Common.timeWithinPeriod(Watchdog.GetDateTime(iterator.LoadingDialogImage.startTime), Watchdog.GetDateTime(iterator.LoadingDialogImage.endTime), Common.UtcNow))
            {
                foundTimeinPeriod = true;
            }
        }
        // Fallback: returns every LOADING_RANDOM entry, whatever its floor or window, unless
        // showType is floor-complete, in which case the result is empty.
        if (!foundTimeinPeriod)
        {
            foreach (LoadingDialogImageInfo iterator in this.loadingDialogImagesList)
            {
                if (iterator.imageType == LoadingImageType.LOADING_RANDOM && showType != LoadingImageType.LOADING_FLOOR_COMPLETE)
                {
                    // Reads the file from disk on every call and stores it on the entry so
                    // CleanAllTexture can free it later.
                    Texture2D imgTexture = GetTextureFromUrl(iterator.LoadingDialogImage.imgUrl);
                    iterator.imgTexture = imgTexture;
                    tempList.Add(iterator);
                }
            }
        }
        else
        {
            // Takes entries of this floor whose category matches showType. For LOADING_MAINTANCE
            // it takes any entry of this floor with a non-empty url, whatever its category; for
            // example, floorId 0 with LOADING_MAINTANCE returns the imported strings that carried
            // a link url.
            foreach (LoadingDialogImageInfo iterator in this.loadingDialogImagesList)
            {
                if (iterator.LoadingDialogImage.floorId == floorId)
                {
                    if (iterator.imageType == LoadingImageType.LOADING_FLOOR_ENTER && showType == LoadingImageType.LOADING_FLOOR_ENTER)
                    {
                        Texture2D imgTexture = GetTextureFromUrl(iterator.LoadingDialogImage.imgUrl);
                        iterator.imgTexture = imgTexture;
                        tempList.Add(iterator);
                    }
                    else if (iterator.imageType == LoadingImageType.LOADING_FLOOR_COMPLETE && showType == LoadingImageType.LOADING_FLOOR_COMPLETE)
                    {
                        Texture2D imgTexture = GetTextureFromUrl(iterator.LoadingDialogImage.imgUrl);
                        iterator.imgTexture = imgTexture;
                        tempList.Add(iterator);
                    }
                    else if (showType == LoadingImageType.LOADING_MAINTANCE && (!string.IsNullOrEmpty(iterator.LoadingDialogImage.url)))
                    {
                        Texture2D imgTexture = GetTextureFromUrl(iterator.LoadingDialogImage.imgUrl);
                        iterator.imgTexture = imgTexture;
                        tempList.Add(iterator);
                    }
                }
            }
        }
        // Sorting by a fresh random key for each element shuffles the order.
        tempList = tempList.OrderBy(x => UnityEngine.Random.value).ToList();
        return tempList;
    }

    public Texture2D GetTextureFromUrl(string url)
    {
        Texture2D returnTexture = null;
        // Must match the folder name and MD5 hash that DownloadImage passes to the downloader.
        string path = Application.persistentDataPath + "/LoadingDialogImage/" + Crypto.MD5(url) + ".png";

        returnTexture = SingleImageDownloader.GetImageByPath(path);
        return returnTexture;
    }

    /// <summary>
    /// Creates one GameObject with a downloader per call and returns early on an empty URL, leaving
    /// downloaded false. index is used only to name the texture.
    /// </summary>
    public static void DownloadImage(int index, string imgURL, float timeout, int maxRetry, LoadingDialogImageInfo itemInfo, string BannerIMGPrefix = "LoadingDialogImage")
    {
        bool cachePath = true;
        if (string.IsNullOrEmpty(imgURL))
        {
            return;
        }
        GameObject temp = new GameObject("[LoadingDialogImage]");
        SingleImageDownloader tempDownloader = temp.AddComponent<SingleImageDownloader>();
        string hash = Crypto.MD5(imgURL);
        tempDownloader.Download(0, imgURL, hash, "LoadingDialogImage", cachePath, maxRetry, timeout, delegate(Texture2D returnTexture, int returnIndex)
        {
            if (returnTexture != null)
            {
                returnTexture.name = BannerIMGPrefix + "_" + index;
                // The in-memory texture is not kept; GetTextureFromUrl reads the image again by
                // path when it is needed.
                GameObject.Destroy(returnTexture);

                itemInfo.downloaded = true;
                itemInfo.imgTexture = null;
                returnTexture = null;
            }
            else
            {
                itemInfo.downloaded = false;
            }
        }, null);
    }
}
