/*
 * Fetches one image from a URL as a Texture2D, either straight from the network or through a
 * per-folder PNG cache under the persistent data path. Download stores the index and callback in
 * fields, then starts one of two coroutines. Each coroutine arms a timed StopDownload, waits on a
 * WWW request, cancels the timer, and passes the texture, or null on failure, to the callback with
 * the index. Failed requests can retry after one second by starting a fresh coroutine with one
 * fewer retry. After reporting a result the component destroys its own GameObject.
 */
using System;
using System.Collections;
using UnityEngine;

public class SingleImageDownloader : MonoBehaviour
{
    //----------------------
    #region Field

    private System.Action<Texture2D, int> onComplete;
    /// <summary>
    /// Stays -1 until Download sets it; StopDownload reports this value because it is invoked by
    /// name and takes no arguments.
    /// </summary>
    private int index = -1;
    /// <summary>
    /// Seconds before StopDownload fires; Download overwrites it with timeOut.
    /// </summary>
    private float waitTime = 10f;
    /// <summary>
    /// Eviction is only considered when the folder holds more files than this, e.g. 11 or more.
    /// </summary>
    private int maxCacheNumPerFolder = 10; 

    #endregion
    //----------------------
    #region Case1:下載並cache

    public void Download(int index, string url, string fileName, string folderName, bool useCache = true, int retry = 0, float timeOut = 10f, System.Action<Texture2D, int> onComplete = null, Action<WWW, int> getWWW = null)
    {
        var subPath = Application.persistentDataPath + "/" + folderName;
        // The cache file is therefore folderName/fileName.png under the persistent data path.
        fileName += ".png";
        waitTime = timeOut;
        this.index = index;
        // These fields exist for StopDownload; the coroutines otherwise use their own parameters.
        this.onComplete = onComplete;
        if (!useCache)
        {
            StartCoroutine(DownloadImageByWWW(index, url, fileName, subPath, retry, onComplete, getWWW));
        }
        else
        {
            StartCoroutine(CacheImageByWWW(index, url, fileName, subPath, retry, onComplete, getWWW));
        }
    }

    public IEnumerator CacheImageByWWW(int index, string url, string fileName, string fullFolderPath, int retry = 0, Action<Texture2D, int> onComplete = null, Action<WWW, int> getWWW = null)
    {
        var fullFilePath = fullFolderPath + "/" + fileName;
        if (!System.IO.Directory.Exists(fullFolderPath))
        {
            System.IO.Directory.CreateDirectory(fullFolderPath);
        }
        else
        {
            //離線暫存超過指定數量
            var files = System.IO.Directory.GetFiles(fullFolderPath);
            // At most one file is removed per call: the one with the oldest write time, and only
            // if it is older than one day before Common.Now. E.g. 12 files with the oldest written
            // two days ago leaves 11.
            if(null != files && files.Length > maxCacheNumPerFolder)
            {
                var minDate = System.IO.File.GetLastWriteTime(files[0]);
                var minFile = files[0];
                var tmpDate = new System.DateTime();

                for(int i = 0; i < files.Length; i++)
                {
                    tmpDate = System.IO.File.GetLastWriteTime(files[i]);
                    if (tmpDate < minDate)
                    {
                        minDate = tmpDate;
                        minFile = files[i];
                    }
                }
                // 刪除判定: 檔案太舊了
                if(System.IO.File.GetLastWriteTime(minFile) < Common.Now.AddDays(-1))
                {
                    System.IO.File.Delete(minFile);
                }
            }
        }

        // Cache hit only short-circuits when a callback exists; without one, the download below
        // still runs and rewrites the file.
        if (System.IO.File.Exists(fullFilePath))
        {
            Watchdog.Log("Downloader:: image already exist!");
            if (onComplete != null)
            {
                onComplete(GetImageByPath(fullFilePath), index);
                Destroy(this.gameObject);
                yield return true;
            }
        }
        if (!string.IsNullOrEmpty(url))
        {
            Watchdog.Log("Downloader:: start download image");
            // If the request has not finished within waitTime seconds, StopDownload reports null
            // and destroys the object; CancelInvoke after the yield drops the pending call once
            // the request completes.
            Invoke("StopDownload", waitTime);
            var www = new WWW(url);
            if (getWWW != null)
            {
                getWWW(www, index);
            }
            yield return www;
            CancelInvoke("StopDownload");
            if (www.error == null)
            {
                // Raw response bytes are written as-is, replacing any earlier cached copy.
                System.IO.File.WriteAllBytes(fullFilePath, www.bytes);
                if (onComplete != null)
                {
                    onComplete(www.texture, index);
                }
                Destroy(this.gameObject);
            }
            else
            {
                if (retry > 0)
                {
                    yield return new WaitForSeconds(1f);
                    retry--;
                    // The new coroutine re-arms its own timer, so retry = 2 allows up to three
                    // attempts in total.
                    StartCoroutine(CacheImageByWWW(index, url, fileName, fullFolderPath, retry, onComplete));
                }
                else
                {
                    if (onComplete != null)
                    {
                        onComplete(null, index);
                    }
                    Destroy(this.gameObject);
                }
            }
            www.Dispose();
            www = null;
        }
    }

    #endregion
    //----------------------
    #region Case2:直接下載物件，過期重抓
    public IEnumerator DownloadImageByWWW(int index, string url, string fileName, string fullFolderPath, int retry = 0, Action<Texture2D, int> onComplete = null, Action<WWW, int> getWWW = null)
    {
        // With an empty URL nothing is requested and the callback is never called.
        if (!string.IsNullOrEmpty(url))
        {
            Watchdog.Log("Downloader:: start download user im pic");
            Invoke("StopDownload", waitTime);
            var www = new WWW(url);

            if (getWWW != null)
            {
                getWWW(www, index);
            }
            yield return www;
            CancelInvoke("StopDownload");
            if (www.error == null)
            {
                if (onComplete != null)
                {
                    onComplete(www.texture, index);
                    Destroy(this.gameObject);
                }
            }
            else
            {
                if (retry > 0)
                {
                    yield return new WaitForSeconds(1f);
                    retry--;
                    StartCoroutine(DownloadImageByWWW(index, url, fileName, fullFolderPath, retry, onComplete));
                }
                else
                {
                    if (onComplete != null)
                    {
                        onComplete(null, index);
                    }
                    Destroy(this.gameObject);
                }
            }
            www.Dispose();
            www = null;
        }
    }


    #endregion
    //----------------------
    // 本地檔案取得
    #region Static

    public static Texture2D GetImageByPath(string fullFilePath)
    {
        if (System.IO.File.Exists(fullFilePath))
        {
            // The 1x1 size is a placeholder; LoadImage replaces it with the decoded image's
            // dimensions.
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(System.IO.File.ReadAllBytes(fullFilePath));
            return texture;
        }
        else
        {
            Watchdog.Log("user profile image not found!!");
        }
        // Null means no file exists at that path.
        return null;
    }

    #endregion
    //----------------------
    #region Private Method

    void StopDownload()
    {
        // Reached only through the Invoke timer, so it reports the index stored by Download.
        Debug.Log("StopDownload..");
        if (onComplete != null)
        {
            onComplete(null, index);
        }
        Destroy(this.gameObject);
    }
    #endregion

}
