/*
 * Runs one patch pass. It fetches a name-to-hash list from one of the patch servers in
 * Config.Patch_Server_URL, asks BundleDatabase which bundles are missing or stale, and downloads
 * them one at a time before signalling completion. All state is static and shared, so only one
 * pass can be in progress at a time, and the status and mode setters raise onStateChanged whenever
 * their value changes. Control flows from Start through the permission dialogs into _Begin and
 * _GetServerFilesInfo, then through repeated timer-driven calls to _ProcessDownloadQueue, and ends
 * in _Done or _Failed, both of which reach _End.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using JsonFx.Json;
using static ResourcesManager.BundleManager;
using static Core;

namespace ResourcesManager
{
    public class PatchManager : MonoBehaviour, TOSProfiler.IProfilingDelegate 
    {
		#region Parameters
        /// <summary>
        /// In SLIENT mode the pass is quieter: it shows no network-waiting UI, gives up instead of
        /// retrying after a list or download failure, and spaces out bundle downloads.
        /// </summary>
        public enum Mode
        {
            NONE,
            NORMAL,
            SLIENT
        }
		public enum Status 
		{
			IDLE,
			BEGIN,
			WAITING,
			PROGRESSING,
			FAILED,
			DONE
		}
		public enum Error
		{
			LIST_NOT_AVAILABLE,
			DOWNLOAD_ERROR,
			HASH_ERROR,
			USER_CANCELED,
			DISK_FULL,
			UNKNOWN
		}
		/// <summary>
		/// Shape of patchInfo.json as read by JsonFx: an items array of bundle name and hash pairs.
		/// </summary>
		public class PatchJSON
		{
			public class PatchItem
			{
				public string name;
				public string hash;
			}

			public PatchItem[] items;
		}
		#endregion

        #region Events
        public static event Action onBegin;
        public static event Action<int, int, string> onProgressUpdate;
        public static event Action onComplete;
        public static event Action<BundleDownloader.Error, URLRequest> onError;
        public static event Action<Action> onInsufficientDiskSpace;
        public static event Action onFailed;
        public static event Action<Mode, Status> onStateChanged;
        #endregion

        #region Attributes
        private static PatchManager _instance;
        private static Status _status = Status.IDLE;
        private static Mode _mode = Mode.NONE;
		/// <summary>
		/// Timeouts in milliseconds: 30000 for the file-list request, passed to URLRequest.Send,
		/// and 60000 for each bundle, passed to BundleDownloader.DownloadBundle.
		/// </summary>
		private static readonly int GetInfoTimeout = 30000;
		private static readonly int DownloadPatchTimeout = 60000;
		#endregion

		#region Properties
		public static Status status
		{
            get
            {
                return _status;
            }
			// Raises onStateChanged with the current mode before the new status is stored, and
			// only when the status actually changes.
			private set
			{
				if (_status != value)
				{
					PatchManager.onStateChanged(mode, value);
				}
				_status = value;
			}
		}
        public static Mode mode
        {
            get
            {
                return _mode;
            }
            // Raises onStateChanged with the current status before the new mode is stored, and
            // only when the mode changes.
            set
            {
                if (_mode != value)
                {
                    PatchManager.onStateChanged(value, status);
                }
                _mode = value;
            }
        }
		public static float progress
		{
			get
			{
				// Fraction of this pass already fetched; with 3 downloaded and 7 pending it gives
				// 3 / 10 = 0.3. Float division yields NaN when both collections are empty, which
				// is their state after _CleanUp or Reset.
				return (float)downloadedUpdates.Count / (pendingUpdates.Count + downloadedUpdates.Count);
			}
		}

        public static int numOfPendingPatch
        {
            get
            {
                return pendingUpdates.Count;
            }
        }
        
        /// <summary>
        /// Both timestamps come from Common.getTimeStamp: startTime is set in _Begin, endTime in
        /// _End, and Reset zeroes both.
        /// </summary>
        public static int timeUsed
		{
			get
			{
				return endTime - startTime;
			}
		}
		#endregion

		#region Global Variables
        public static Action onFinish;
        private static int startTime = 0;
		private static int endTime = 0;
		/// <summary>
		/// serverFilesInfo holds the server list keyed by bundle name. pendingUpdates is replaced
		/// by the result of IntegrityValidation and drained by the download queue, which moves each
		/// entry into downloadedUpdates as it finishes.
		/// </summary>
		private static Dictionary<string, string> serverFilesInfo = new Dictionary<string, string>();
		private static Dictionary<string, string> pendingUpdates = new Dictionary<string, string>();
        private static Dictionary<string, string> downloadedUpdates = new Dictionary<string, string>();
        /// <summary>
        /// Set to the chosen server's base URL during the list fetch, and reused as the prefix for
        /// every bundle URL in the same pass.
        /// </summary>
        public static string downloadPath = string.Empty;
        public static bool showPatchMiniGame = false; 
        /// <summary>
        /// Incremented just before each bundle download starts and decremented only when that
        /// download succeeds.
        /// </summary>
        public static int editorThreadDownloadCount = 0;
        /// <summary>
        /// Read by _Done to decide whether textures and locale data must be reloaded. It is cleared
        /// only when the server reports nothing pending.
        /// </summary>
        private static bool _hasPatchPendingToUpdate = true;
        #endregion
        #region SROptions
        TOSProfiler.TestScenario.Name myCurrentTestScenario;

        #endregion
        #region Methods
        /// <summary>
        /// Creates a hidden, non-editable "[Patcher]" GameObject with this component the first time
        /// it is called, and returns the cached instance on every later call.
        /// </summary>
        private static PatchManager getInstance()
		{
			if (_instance == null)
			{
				GameObject patcherObject = new GameObject("[Patcher]");
				patcherObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
				_instance = patcherObject.AddComponent<PatchManager>();
			}
			return _instance;
		}

		/// <summary>
		/// Stores onDone for _End to invoke, then begins at once if storage permission is granted
		/// or the request has been made before. Otherwise it asks for the permission, and every
		/// answer (granted, permanently denied with either button, or any other result) still calls
		/// _Begin and records the flag so the prompt is not shown again.
		/// </summary>
		public static void Start(Action onDone)
		{
			PatchManager.onFinish = onDone;
			SwitchMode(Mode.NORMAL);
			bool externalShow = IMPlayerPrefManager.GetBool("TOS_PERMISSION_EXTERNAL_SHOW", false);
			bool granted = OBDEZA.PermissionController.GetInstance().IsPermissionGranted(OBDEZA.PermissionController.PermissionType.EXTERNAL_STORAGE);
			if (granted)
			{
				_Begin();
			}
			else if (externalShow)
			{
				_Begin();
			}
			else
			{
				DialogBuilder dialog = new DialogBuilder();
				dialog.SetMessage(Locale.t("LABEL_1325"));
				dialog.AddButton(Locale.t("LABEL_OK"), () =>
				{
					OBDEZA.PermissionController.GetInstance().GrantPermission(OBDEZA.PermissionController.PermissionType.EXTERNAL_STORAGE, (isGranted) =>
					{
						if (isGranted.Equals("PERMISSION_GRANTED"))
						{
							_Begin();
							IMPlayerPrefManager.SetBool("TOS_PERMISSION_EXTERNAL_SHOW", true);
						}
						else if (isGranted.Equals("PERMISSION_DENIED_NO_SHOWRATIONALE"))
						{
							DialogBuilder dialog2 = new DialogBuilder();
							dialog2.SetMessage(Locale.t("LABEL_1326"));
							dialog2.AddButton(Locale.t("LABEL_1323"), () =>
							{
								OBDEZA.PermissionController.GetInstance().GoToSystemPermissionPage();
								_Begin();
								IMPlayerPrefManager.SetBool("TOS_PERMISSION_EXTERNAL_SHOW", true);
							});
							dialog2.AddButton(Locale.t("LABEL_OK"), () =>
							{
								_Begin();
								IMPlayerPrefManager.SetBool("TOS_PERMISSION_EXTERNAL_SHOW", true);
							});
							dialog2.Show();
						}
						else
						{
							DialogBuilder dialog2 = new DialogBuilder();
							dialog2.SetMessage(Locale.t("LABEL_1324"));
							dialog2.AddButton(Locale.t("LABEL_OK"), () =>
							{
								_Begin();
								IMPlayerPrefManager.SetBool("TOS_PERMISSION_EXTERNAL_SHOW", true);
							});
							dialog2.Show();
						}
					});
				});
				dialog.Show();
			}
        }

		/// <summary>
		/// Goes through _Failed so the pass runs _End, clears its collections and notifies onFailed
		/// and onFinish.
		/// </summary>
		public static void Abort()
		{
			_Failed();
		}

        public static void SwitchMode(Mode newMode)
        {
            mode = newMode;
        }

        public static void SwitchStatus(Status newStatus)
        {
            status = newStatus;
        }

		/// <summary>
		/// ResetEvents leaves onStateChanged, onInsufficientDiskSpace and onFinish attached, so the
		/// IDLE and NONE assignments here still notify state listeners.
		/// </summary>
		public static void Reset()
		{
			startTime = 0;
			endTime = 0;
			serverFilesInfo.Clear();
			pendingUpdates.Clear();
            downloadedUpdates.Clear();
			ResetEvents();
			status = Status.IDLE;
            mode = Mode.NONE;
		}

		public static void ResetEvents()
		{
            PatchManager.onBegin = null;
			PatchManager.onProgressUpdate = null;
			PatchManager.onComplete = null;
			PatchManager.onError = null;
			PatchManager.onFailed = null;
		}

        /// <summary>
        /// Finishes a pass whose _Done skipped _End because showPatchMiniGame was true.
        /// </summary>
        public static void CompletePatcher()
        {
            _End();
        }
		#region Internal Process

        /// <summary>
        /// In non-silent mode the UI shows network waiting and the fetch starts after 500 ms; in
        /// silent mode it starts with no delay.
        /// </summary>
        private static void _Begin()
		{
			Watchdog.Log("[Patcher] Begin");
			PatchManager.status = Status.BEGIN;
			PatchManager.startTime = Common.getTimeStamp();
            float time = 0;

            if (PatchManager.mode != Mode.SLIENT)
            {
                Game.NetworkWaiting();
                time = 500;
            }
            Debug.LogWarning("editor patcher start delay time is " + time);
            Timer.Create(time, () =>
			{
				_GetServerFilesInfo(request =>
				{
					string json = request.RespondText;
                    PatchJSON data;
					try
                    {
                        data = JsonReader.Deserialize<PatchJSON>(json);
					}
					catch (Exception e)
					{
						Watchdog.LogWarning("[Patcher] Caught Exception on fetching server json:\n" + e.ToString());
                        if (PatchManager.mode != Mode.SLIENT)
                        {
                            Watchdog.Log("[Patcher] Not slient mode, going to retry...");
                            Game.NetworkFailed(request);
						}
						else
						{
							Watchdog.Log("[Patcher] Slient mode, giving up...");
							_Failed();
                        }
                        return;
					}
                    // A name that appears twice keeps its last hash, and entries left from an
                    // earlier pass are overwritten rather than duplicated.
                    foreach(var update in data.items)
					{
						if (serverFilesInfo.ContainsKey(update.name))
						{
							serverFilesInfo[update.name] = update.hash;
						}
						else
						{
							serverFilesInfo.Add(update.name, update.hash);
						}
					}
					Watchdog.Log("[Patcher] Server side file list: " + serverFilesInfo.Count + " file(s)");
					pendingUpdates = BundleDatabase.IntegrityValidation(serverFilesInfo);
                    if (PatchManager.mode != Mode.SLIENT)
                    {
                        Game.NetworkCompleted();
                    }
					// Three outcomes: nothing pending finishes immediately; more than 20 files
					// when not on a local-area network shows a dialog first; anything else starts
					// downloading straight away.
					if (pendingUpdates.Count == 0)
					{
                        showPatchMiniGame = false;
						Watchdog.Log("[Patcher] No pending file");
                        _hasPatchPendingToUpdate = false;
						_Done();
					}
                    else if (pendingUpdates.Count > 20 && UnityEngine.Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
                    {
                        var dialog = new DialogBuilder();
                        dialog.SetTitle(Locale.t("LABEL_1609"));
                        dialog.SetMessage(Locale.t("LABEL_1610"));
                        // This button only opens the system Wi-Fi page and does not start the
                        // download.
                        dialog.AddButton(Locale.t("LABEL_1611"), ()=>
                        {
                            Native.SystemInformation.RedirectToWifiPage();
                        }, false, false);
                        dialog.AddButton(Locale.t("LABEL_1616"), () =>
                        {
                            string versionStr = VersionConfig.VERSION.ToString();
                            // Keeps the first digit after the point and appends 0; for example
                            // "3.25" gives IndexOf 1, Substring(0, 3) = "3.2", then "3.20". The
                            // completion key therefore covers every version sharing that digit.
                            versionStr = versionStr.Substring(0, versionStr.IndexOf(".") + 2) + "0";
                            string key = "MINIGAME_PLAY_COMPLETE_" + versionStr;
                            int value = IMPlayerPrefManager.GetInt(key, 0);
                            if (value != 1)
                            {
                                if (Patcher_MiniGame_View.overRideShowPatcher == true)
                                {
                                    showPatchMiniGame = true;
                                    if (Patcher_MiniGame_View.miniGameObj != null)
                                    {
                                        Patcher_MiniGame_View.miniGameObj.PrepareStart();
                                        if (Patcher_MiniGame_View.banner != null)
                                        {
                                            Patcher_MiniGame_View.banner.gameObject.SetActive(true);
                                        }
                                    }
                                }
							}
							_hasPatchPendingToUpdate = true;
							Watchdog.Log("[Patcher] Start patching... (Pending: " + PatchManager.pendingUpdates.Count + ")");
							Debug.Log("[Patcher] Start patching... (Pending: " + PatchManager.pendingUpdates.Count + ")");
							Game.RunAction(PatchManager.onBegin);
							// Downloads start 500 ms after onBegin is raised.
							Timer.Create(500, _ProcessDownloadQueue, false).Run();
						});
						dialog.Show();
					}
					else
					{
						string versionStr = VersionConfig.VERSION.ToString();
						versionStr = versionStr.Substring(0, versionStr.IndexOf(".") + 2) + "0";
						string key = "MINIGAME_PLAY_COMPLETE_" + versionStr;
						int value = IMPlayerPrefManager.GetInt(key, 0);
						if (value != 1)
						{
							if(Patcher_MiniGame_View.overRideShowPatcher == true)
							{
								showPatchMiniGame = true;
								if (Patcher_MiniGame_View.miniGameObj != null)
								{
									Patcher_MiniGame_View.miniGameObj.PrepareStart();
									if (Patcher_MiniGame_View.banner != null)
									{
										Patcher_MiniGame_View.banner.gameObject.SetActive(true);
									}
								}
							}
						}
						_hasPatchPendingToUpdate = true;
						Watchdog.Log("[Patcher] Start patching... (Pending: " + PatchManager.pendingUpdates.Count + ")");
						Debug.Log("[Patcher] Start patching... (Pending: " + PatchManager.pendingUpdates.Count + ")");
						Game.RunAction(PatchManager.onBegin);
						Timer.Create(500, _ProcessDownloadQueue, false).Run();
					}
				});
			},false).Run();
		}

		/// <summary>
		/// Also publishes the remaining pending count to Game.runtimeData before notifying progress
		/// listeners.
		/// </summary>
		private static void _Progressing(string name, int downloaded, int total)
		{
			Watchdog.Log("[Patcher] Progressing " + downloaded + "/" + total);
			PatchManager.status = Status.PROGRESSING;
            Game.runtimeData.bundleDownloadRemain = pendingUpdates.Count;
            Game.RunAction(PatchManager.onProgressUpdate, downloaded, total, name);
		}

		/// <summary>
		/// Passes _Begin to onInsufficientDiskSpace listeners, so a retry restarts the whole pass,
		/// including the server list fetch.
		/// </summary>
		private static void _InsufficientDiskSpace()
		{
			Watchdog.LogError("[Patcher] Insufficient Disk Space (Need: " + Config.MIN_AVAILABLE_DISK_SPACE + ", Availble: " + Native.SystemInformation.AvailableDiskSpace + ")");
			PatchManager.status = Status.WAITING;
			Game.RunAction(PatchManager.onInsufficientDiskSpace, _Begin);
		}

		private static void _Downloaded(string name, string hash)
		{
			Watchdog.Log("[Patcher] Downloaded \"" + name + "\" (Hash: " + hash + ")");
			// Dictionary.Add throws if the same name is recorded twice in one pass. Names come
			// from the unique keys of pendingUpdates, and each is removed before its download
			// starts.
			downloadedUpdates.Add(name, hash);
		}

		private static void _Done()
		{
			Watchdog.Log("[Patcher] Done");
            // Card icons, the menu icon collection, locale dictionary and guild header texture are
            // reloaded only when this pass actually downloaded something; card icons are also
            // skipped in tutorial mode.
            if (_hasPatchPendingToUpdate)
            {
                if (!Game.tutorialMode)
                {
                    TextureLoader.UnloadCardIconMaterials();
                    TextureLoader.ReloadCardIconSprite();
                }
                TextureCollectionController textureCollectionController = Boot_Prefab_Library.instance.textureCollectionController;
                textureCollectionController.getSpriteCollection(TextureCollectionController.SpriteCollection.MenuIcon);
				SimpleLocale.SetUpDicticonary();
				MenuLayerGuildHeader.UpdateTexture();
			}

			// While the patch mini game is showing, _End is left to CompletePatcher, so onFinish
			// and the cleanup wait for it.
			if(PatchManager.showPatchMiniGame == false)
            {
                _End();
            }
			PatchManager.status = Status.DONE;
			Game.RunAction(PatchManager.onComplete);
		}

		/// <summary>
		/// _End runs first, so the collections are already cleared and onFinish is scheduled before
		/// listeners see FAILED.
		/// </summary>
		private static void _Failed(URLRequest request = null)
		{
			Watchdog.Log("[Patcher] Failed");
			_End();
			PatchManager.status = Status.FAILED;
			Game.RunAction(PatchManager.onFailed);
		}

		private static void _End()
		{
			Watchdog.Log("[Patcher] End");
			PatchManager.endTime = Common.getTimeStamp();
			// onFinish is invoked 500 ms later and then cleared, so each Start callback runs at
			// most once. _CleanUp below runs immediately, before the timer fires.
			Timer.Create(500, () =>{
				Game.RunAction(PatchManager.onFinish);
                PatchManager.onFinish = null;
			}).Run();
			_CleanUp();
		}

		private static void _CleanUp()
		{
			serverFilesInfo.Clear();
			pendingUpdates.Clear();
			downloadedUpdates.Clear();
        }

        /// <summary>
        /// The first call picks a random server. Each retry moves to the next index modulo the
        /// server count, so with 3 servers and a random pick of 2 the attempts use 2, then (2+1)%3
        /// = 0, then (3+1)%3 = 1. Once retryCount reaches the server count, a network-failure
        /// dialog is shown whose retry restarts with a new random pick and retryCount 0.
        /// </summary>
        private static void _GetServerFilesInfo(Action<URLRequest> onComplete, bool randomedIndex = false, int startIndex = 0, int retryCount = 0)
        {
			Watchdog.Log("[Patcher] Getting server side file list");
			PatchManager.status = Status.WAITING;
			if (retryCount < Config.Patch_Server_URL.Count<string>())
			{
				int randomURLIndex = 0;
				if (randomedIndex == false)
				{
					System.Random r = new System.Random();
					randomedIndex = true;
					randomURLIndex = r.Next(0, Config.Patch_Server_URL.Count<string>());
					PatchManager.downloadPath= Config.Patch_Server_URL[randomURLIndex];
				}
				else
				{
					randomURLIndex = startIndex + 1;
					int url_index = randomURLIndex % Config.Patch_Server_URL.Count<string>();
					PatchManager.downloadPath = Config.Patch_Server_URL[url_index];
				}
				// The timestamp makes each request URL unique, and the version is formatted with
				// two decimals, for example 3.2 becomes "3.20".
				string url = downloadPath + "/patchInfo.json?t=" + Common.getTimeStamp() + "&version=" + Config.VERSION.ToString("#,##0.00");
				new URLRequest(url,
				request =>
				{
					Game.RunAction(onComplete, request);
				},
				request =>
				{
					// In silent mode one failed request ends the pass; otherwise the next server
					// is tried.
					retryCount++;
					if (PatchManager.mode != Mode.SLIENT)
					{
						_GetServerFilesInfo(onComplete, true, randomURLIndex, retryCount);
					}
					else
					{
						_Failed();
					}
				},
				() =>
				{
				}).Send(PatchManager.mode == Mode.SLIENT? -1: 0, PatchManager.GetInfoTimeout);
			}
			else
			{
				PresetDialog.Create.Network_Failed(new Action(() => { _GetServerFilesInfo(onComplete); }), null).Show();
			}
        }

        /// <summary>
        /// Handles exactly one bundle per call, and the success callback schedules the next call,
        /// so downloads never overlap.
        /// </summary>
        private static void _ProcessDownloadQueue()
        {
            Game.runtimeData.bundleDownloadRemain = pendingUpdates.Count;

            // An empty queue reports a final progress of downloaded/total, lets the screen sleep
            // again, and calls _Done after 500 ms.
            if (pendingUpdates.Count == 0)
            {
                _Progressing("", downloadedUpdates.Count, pendingUpdates.Count + downloadedUpdates.Count);
                Timer.Create(500, _Done, false).Run();
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
				return;
            }
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            KeyValuePair<string,string> update = pendingUpdates.First();
			string name = update.Key;
			string hash = update.Value;

			// Counts are taken before removal; with 2 downloaded and 5 pending this reports 2 of
			// 7.
			_Progressing(name, downloadedUpdates.Count, pendingUpdates.Count + downloadedUpdates.Count);
            // The entry leaves pendingUpdates before the download starts, so a failed bundle is
            // not in the queue afterwards.
            pendingUpdates.Remove(name);

			editorThreadDownloadCount++;
			BundleDownloader.DownloadBundle(downloadPath + "/" + name + ".unity3d", name, hash, () =>
			{
				editorThreadDownloadCount--;
				_Downloaded(name, hash);
                // The next bundle follows after 1500 ms on low-end devices or 500 ms otherwise in
                // silent mode, and with no delay in other modes.
                Timer.Create((PatchManager.mode == Mode.SLIENT? Native.SystemInformation.IsLowEndDevice? 1500: 500: 0), _ProcessDownloadQueue, false).Run();
            }, 
			(error, request) =>
			{
				// Download errors go to Game.NetworkFailed in normal mode and to _Failed in silent
				// mode; every other error type goes to onError listeners, if any.
				if(error == BundleDownloader.Error.DOWNLOAD_ERROR)
				{
					if (PatchManager.mode != Mode.SLIENT)
					{
						Game.NetworkFailed(request);
					}
					else
					{
						_Failed(request);
					}
				}else if(PatchManager.onError != null)
				{
					PatchManager.onError.Invoke(error, request);
				}
			}, 
			false, PatchManager.DownloadPatchTimeout);
        }

        public TOSProfiler.TestScenario.Name GetCurrentTestScenario()
        {
            return myCurrentTestScenario;
        }

        /// <summary>
        /// Reports the pending patch count followed by DLCManager's pending DLC count, for profiler
        /// output.
        /// </summary>
        public string GetSupplementaryInfoIfAvailable()
        {
            string ret = "";
            ret += "Patch pending = " + numOfPendingPatch.ToString();
            ret += " DLC pending = " + DLCManager.numOfPendingDLC.ToString();
            return ret;
        }

        public void ResponseToProfiler()
        {
            
            
        }
		#endregion
        #endregion
    }
}
