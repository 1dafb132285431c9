/*
 * Keeps downloadable content in step with a patch server. CheckForUpdates picks a server URL,
 * fetches dlc/info.json, and stores as pendingUpdates the entries whose local file is missing or
 * whose recorded hash differs. A repeating timer started by Standby calls ProcessDownloadQueue
 * every updateInterval seconds; it downloads one bundle at a time outside gameplay and patching,
 * and re-queues a bundle on failure. When the queue drains with the dialog shown, onCompleteAction
 * runs and the progress dialog is hidden.
 */
using System.Collections.Generic;
using System.Linq;
using TOSProfiler;
using UnityEngine;

namespace ResourcesManager
{
    public class DLCManager : MonoBehaviour, IProfilingDelegate
    {
        private static DLCManager _instance = null;
        /// <summary>
        /// Encrypted name to server hash for bundles still to download; each tick takes the first
        /// entry.
        /// </summary>
        private static Dictionary<string, string> pendingUpdates = new Dictionary<string, string>();
        public static bool showProgressDialog = false;
        public static System.Action onCompleteAction = null;
        /// <summary>
        /// Queue size at the last info response, used as the total in the progress dialog.
        /// </summary>
        public static int totalPendingDLC = 0;
        /// <summary>
        /// True while the info request is outstanding, so completion is not reported before the
        /// list is known.
        /// </summary>
        private static bool infoRequestPending = false;

        public static string downloadPath = string.Empty;

        /// <summary>
        /// Seconds between ProcessDownloadQueue ticks.
        /// </summary>
        private float updateInterval = 10;

        private TestScenario.Name myCurrentTestScenario;

        /// <summary>
        /// The manager lives on a hidden, non-editable object and is null until the expansion is
        /// loaded.
        /// </summary>
        private static DLCManager instance
        {
            get
            {
                if (_instance == null && Core.expansionLoaded)
                {
                    var go = new GameObject("[ResourcesManager.DLCManager]");
                    go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
                    _instance = go.AddComponent<DLCManager>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The first call picks a random server. Each failure calls this again with the failed
        /// index and tries the next one modulo the count, until retryCount reaches the count. With
        /// 3 servers, 2 fails, then 0, then 1, and retryCount 3 stops. Every call, retries
        /// included, restarts the timer. The version is formatted "#,##0.00", so 1.5 gives "1.50".
        /// </summary>
        public static void CheckForUpdates(bool randomedIndex = false, int startIndex = 0, int retryCount = 0, bool showDialog = false, System.Action onComplete = null)
        {
            instance.Standby();
            showProgressDialog = showDialog;
            onCompleteAction = onComplete;

            if (retryCount < Core.Config.Patch_Server_URL.Count())
            {
                int randomURLIndex = 0;
                if (!randomedIndex)
                {
                    var random = new System.Random();
                    randomedIndex = true;
                    randomURLIndex = random.Next(0, Core.Config.Patch_Server_URL.Count());
                    downloadPath = Core.Config.Patch_Server_URL[randomURLIndex];
                }
                else
                {
                    randomURLIndex = startIndex + 1;
                    randomURLIndex = randomURLIndex % Core.Config.Patch_Server_URL.Count();
                    downloadPath = Core.Config.Patch_Server_URL[randomURLIndex];
                }

                infoRequestPending = true;
                new URLRequest(downloadPath + "/dlc/info.json?t=" + Common.getTimeStamp() + "&version=" + Core.Config.VERSION.ToString("#,##0.00"),
                request =>
                {
                    infoRequestPending = false;
                    try
                    {
                        // Server hashes are compared with locally recorded ones. A parse failure
                        // only logs and keeps the previous queue; this path does not retry.
                        var serverData = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, string>>(request.RespondText);
                        pendingUpdates = BundleManager.BundleDatabase.IntegrityValidation(serverData);

                        totalPendingDLC = pendingUpdates.Count();
                        Game.runtimeData.DLCDownloadCount = 0;
                    }
                    catch
                    {
                        Watchdog.LogError("[DLCManager] Server side json deserialize error, giving up");
                    }
                },
                request =>
                {
                    Watchdog.LogError("[DLCManager] Get server info failed");
                    retryCount++;
                    CheckForUpdates(true, randomURLIndex, retryCount, showDialog, onComplete);
                },
                () => { }).Send<WWWRequest>(-1, 30000);
            }
            else
            {
                infoRequestPending = false;
                Watchdog.LogError("[DLCManager] Has retry " + retryCount + " times. Give up download DLC.");
            }
        }

        public void Standby()
        {
            // Cancelling first keeps repeated calls from stacking timers; the first tick comes
            // after 3 seconds.
            CancelInvoke("ProcessDownloadQueue");

            //Invoking with initial delay
            InvokeRepeating("ProcessDownloadQueue", 3, updateInterval);
        }

        private bool isDownloading = false;

        public static int numOfPendingDLC
        {
            get
            {
                return pendingUpdates.Count;
            }
        }

        bool shouldDownload
        {
            get
            {
                // The low-space error is logged on every evaluation that sees it, whether or not
                // anything is queued.
                if (Native.SystemInformation.AvailableDiskSpace < Core.Config.MIN_AVAILABLE_DISK_SPACE)
                {
                    Watchdog.LogError("[DLCManager] Insufficient disk space " + Native.SystemInformation.AvailableDiskSpace + "MB at " + Application.persistentDataPath);
                }

                return !Game.runtimeData.inGamePlay
                && PatchManager.status != PatchManager.Status.PROGRESSING
                && !isDownloading
                && pendingUpdates.Count > 0
                && Native.SystemInformation.AvailableDiskSpace >= Core.Config.MIN_AVAILABLE_DISK_SPACE;
            }
        }

        private void ProcessDownloadQueue()
        {
            if (!shouldDownload)
            {
                // Completion needs the dialog to have been requested, nothing downloading, no info
                // request pending and an empty queue. Clearing showProgressDialog makes it fire
                // once.
                if (showProgressDialog && !isDownloading && !infoRequestPending && pendingUpdates.Count == 0)
                {
                    if (onCompleteAction != null)
                    {
                        Debug.Log("complete action entered");
                        Game.RunAction(onCompleteAction);
                        
                    }
                    showProgressDialog = false;
                    Game.UI.Dialog.Patcher.HideProgress();
                }
                return;
            }

            // Set before the download starts, so later ticks skip until a callback clears it.
            isDownloading = true;

            var kv = pendingUpdates.First();
            string name = kv.Key;
            string hash = kv.Value;
            // The entry leaves the queue before downloading; on error it is added back and the
            // count is lowered, so a later tick retries it.
            pendingUpdates.Remove(name);
            Game.runtimeData.DLCDownloadCount++;

            if (showProgressDialog)
            {
                Game.UI.Dialog.Patcher.ShowProgress();
                Game.UI.Dialog.Patcher.SetProgress(Game.runtimeData.DLCDownloadCount, totalPendingDLC, name);
            }

            BundleManager.BundleDownloader.DownloadBundle(downloadPath + "/dlc/" + name + ".unity3d",
            name,
            hash,
            () =>
            {
                isDownloading = false;
            },
            (error, request) =>
            {
                isDownloading = false;
                if (Game.runtimeData.DLCDownloadCount > 0)
                    Game.runtimeData.DLCDownloadCount--;
                pendingUpdates.Add(name, hash);

            }, true);
        }

        public TestScenario.Name GetCurrentTestScenario()
        {
            return myCurrentTestScenario;
        }

        /// <summary>
        /// Profiler text such as "Patch pending = 2 DLC pending = 5".
        /// </summary>
        public string GetSupplementaryInfoIfAvailable()
        {
            string response = string.Empty;
            response += "Patch pending = " + PatchManager.numOfPendingPatch.ToString();
            response += " DLC pending = " + numOfPendingDLC.ToString();
            return response;
        }

        public void ResponseToProfiler()
        {
        }
    }
}
