/*
 * Builds, signs and sends every game server call. The Request and DataRequest overloads fill in
 * empty callbacks and parameters, then hand off to _startURLRequest. That method picks a base URL,
 * splits the parameters into query and body, and adds session, device and sync fields plus a
 * checksum hash. It also updates per-path call statistics, drops an identical URL repeated too
 * soon, and sends according to network reachability. Responses come back through the URLRequest
 * callbacks, which check the response hash before calling onSuccess, or pass failures to Game. The
 * static last_request_* fields and the stats dictionaries are shared by all calls, and GetStats
 * reads the stats.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using GameJSON;
using Native;

public partial class API {
	public static bool instantDialog = false;
    public static bool forceShowWaiting = false;

	/// <summary>
	/// Returned to callers; hash holds the query checksum that was sent, or stays empty when no
	/// hash parameter was added, as for config and data requests.
	/// </summary>
	public class Result {
		public string hash = string.Empty;
	}

    /// <summary>
    /// Values reach URLRequest.Send as an int. LITE is an alias of RETRYWITHLOADING (3). NORMAL
    /// (1000) is turned into INSTANT (0) before sending on any reachable connection that is not
    /// local area network.
    /// </summary>
    public enum Mode {
        SLIENT_WITHOUT_HANDLE = -2,
        SLIENT = -1,
        RETRYONLY = 1,
        RETRYWITHTIPS = 2,
        RETRYWITHLOADING = 3,
        LITE = RETRYWITHLOADING,
        NORMAL = 1000,
        INSTANT = 0,
    }

    /// <summary>
    /// The shorter overloads only supply no-op callbacks and empty parameters, and all of them end
    /// in the full Request overload, which turns a null param into an empty dictionary.
    /// </summary>
    public static API.Result Request(string path, API.Mode mode = Mode.NORMAL) {
        return API.Request(path, (req) => {}, (req) => {}, mode);
    }
	
	public static API.Result Request(string path, Dictionary<string, object> param, API.Mode mode = Mode.NORMAL) {
        return API.Request(path, param, (req) => {}, (req) => {}, mode);
    }

    public static API.Result Request(string path, System.Action<URLRequest> onSuccess, API.Mode mode = Mode.NORMAL) {
        return API.Request(path, onSuccess, (req) => {}, mode);
    }

    public static API.Result Request(string path, Dictionary<string, object> param, System.Action<URLRequest> onSuccess, API.Mode mode = Mode.NORMAL) {
        return API.Request(path, param, onSuccess, (req) => {}, mode);
    }

    public static API.Result Request(string path, System.Action<URLRequest> onSuccess, System.Action<URLRequest> onFailed, API.Mode mode = Mode.NORMAL) {
        return API.Request(path, null, onSuccess, onFailed, mode);
    }

    /// <summary>
    /// code is used only as the argument to Game.NetworkWaiting when the request reports that it is
    /// waiting.
    /// </summary>
    public static API.Result Request(string path, Dictionary<string, object> param, System.Action<URLRequest> onSuccess, System.Action<URLRequest> onFailed, API.Mode mode = Mode.NORMAL, string code = null) {
        return API._startURLRequest(path, param??(new Dictionary<string, object>()), onSuccess, onFailed, mode, false, code);
    }

    public static API.Result DataRequest(string path, System.Action<URLRequest> onSuccess, Mode mode = Mode.NORMAL) {
        return API.DataRequest(path, new Dictionary<string, object>(), onSuccess, mode);
    }

    /// <summary>
    /// Data requests use the tosapi base URL and skip session fields, hashing and checksum
    /// verification, and their onFailed is always a no-op.
    /// </summary>
    public static API.Result DataRequest(string path, Dictionary<string, object> param, System.Action<URLRequest> onSuccess, API.Mode mode = Mode.NORMAL) {
        return API._startURLRequest(path, param, onSuccess, (req) => {}, mode, true, null);
    }

    /// <summary>
    /// Returns null when the same URL is repeated too soon or when anything throws, so callers must
    /// allow for a null Result; otherwise a Result is returned even when the network is unreachable
    /// and nothing is sent.
    /// </summary>
    private static Result _startURLRequest(string path, Dictionary<string, object> param, System.Action<URLRequest> onSuccess, System.Action<URLRequest> onFailed, API.Mode mode, bool isDataRequest, string code) {
        try {
            Result result = new API.Result();
            ViewController.UnloadResources(false);
            if (param == null) {
                param = new Dictionary<string, object>();
            }
            string url = string.Empty;
            // Only the first path segment decides the route: "config/x" uses the config base URL,
            // data requests swap "/api" for "/tosapi" in the main base URL, and everything else
            // uses the main base URL unchanged.
            if (path.Split('/').First().Equals("config")) {
				    url = Core.Config.API_Config_Base_URL;
			} else if (isDataRequest) {
				url = Core.Config.API_Base_URL.Replace("/api", "/tosapi");
			} else {
				url = Core.Config.API_Base_URL;
			}
            if (!path.Split('/').First().Equals("config")) {
                Core.HideBootLog();
            } else {
				Core.ShowBootLog();
			}
				
			Dictionary<string, object> getParam = new Dictionary<string, object>();
            Dictionary<string, object> postParam = new Dictionary<string, object>();
            // Keys in this list travel in the JSON POST body and all others go on the query
            // string; for example {"frags": f, "floorId": 3} sends frags in the body and floorId
            // in the query. Moving a key into this list also takes it out of the query hash
            // computed below.
            List<string> postKey = new List<string>(){
                "frags",
                "systemInfo",
                "transactionId",
                "transactionReceipt",
                "productData",
                "purchaseToken",
                "savedTransactions",
                "logmessage",
                "logwarning",
                "file",
                "textures",
                "restoreDump",
                "acs","y","z","aa","ab","ac","ad","ae","af","ag","ah",
                "ai","aj","ak","al","am","an","ao","ap","aq","ar","as",
                "at","au","av","aw","ax","ay","az","ba","bb","bc","bd",
                "bl","bm","bn","bo","bp","bq","br","bs","bt",
                "gamePlayData","bookmarks","error","exception",
                "announcement","facebookToken",
                "deviceName","message","notificationData","playersInformation","skins","runes","waveInfo","savedPref"
            };

            foreach(KeyValuePair<string,object> pair in param) {
                if (postKey.Contains(pair.Key)) {
                    postParam.Add(pair.Key, pair.Value);
                } else {
                    getParam.Add(pair.Key, pair.Value);
				}
			}
            
            // Session, device and sync fields are added only to normal calls that are not config
            // calls.
            if (!isDataRequest && !path.Split('/').First().Equals("config")) {
                try{
					// Login is sent without uid and session.
					if (Game.runtimeData.user != null && path != "user/login") {
						getParam.Add("uid", Game.runtimeData.user.uid);
						getParam.Add("session", Game.runtimeData.user.session);
					}
					
					getParam.Add("versionKey", SystemConfig.versionKey);
					getParam.Add("language", SystemInformation.Locale);
					getParam.Add("platform", SystemInformation.Platform.ToLower());
					getParam.Add("version", SystemInformation.Version);
					getParam.Add("timestamp", Watchdog.GetTimeStamp().ToString());
					getParam.Add("timezone", SystemInformation.TimeZone);
					postParam.Add("systemInfo", SystemInformation.SummaryJSON);
				} catch (Exception e) {
					if (postParam.ContainsKey("error")) {
						postParam["error"] = true;
					} else {
						postParam.Add("error", true);
					}
					if (postParam.ContainsKey("exception")) {
						postParam["exception"] = postParam["exception"] + "|" + e.ToString();
					} else {
						postParam.Add("exception", e.ToString());
					}
				}
				
				getParam.Add("revision", VersionConfig.REVISION);
				
				if (Game.tutorialMode && path == "floor/enter") {
					getParam.Add("tutorialVersion", Core.Config.TUTORIAL_VERSION);
				}
				
				
				// Bookmark strings are sent whenever their changed flags are set; the main
				// bookmark and sticky flags are reset in the success callback, not here.
				if (Game.Config.isMyFavChanged) {
					postParam.Add("bookmarks", IMPlayerPrefManager.GetString("USER_BOOKMARK", string.Empty));
				}

                if (Game.Config.isMyFavChanged_Rune)
                {
                    postParam.Add("bookmarks_rune", IMPlayerPrefManager.GetString("USER_BOOKMARK_RUNE", string.Empty));
                }

                if (Game.Config.isMyFavChanged_Essence)
                {
                    postParam.Add("bookmarks_essence", IMPlayerPrefManager.GetString("USER_BOOKMARK_ESSENCE", string.Empty));
                }

				try {
					if (Game.Config.isMyStickyChanged) {
						postParam.Add("stickyCards", IMPlayerPrefManager.GetString("USER_STICKY", string.Empty));
					}
				} catch (Exception e1) {
					Watchdog.LogError("[API] _startURLRequest is trying to upload sticky card to server by postParam");
					Watchdog.LogException(e1);
				}
				
				
				// The server pref updated state is cleared as soon as the full pref is attached,
				// before the request is sent or answered.
				if (ServerPrefManager.GetInstance().isUpdated()) {
					postParam.Add("savedPref", ServerPrefManager.GetInstance().GetFullPref());
					ServerPrefManager.GetInstance().UpdateComplete();
				}
				
				// Each changed skin is appended as a comma-terminated record; once attached, the
				// pending skin map and its flag are cleared, so each change is sent only once.
				if (Game.Config.isSkinChanged && Game.runtimeData.userCardsSkins.Count > 0) {
					string skins = string.Empty;
					
					foreach(KeyValuePair<int, Vector2> pair in Game.runtimeData.userCardsSkins) {
						skins += pair.Key.ToString() + "|" + pair.Value.x + "|"  + pair.Value.x + "#" + pair.Value.y + ",";
					}
					
					if (!string.IsNullOrEmpty(skins)) {
						postParam.Add("skins", skins);
						Game.runtimeData.userCardsSkins.Clear();
						Game.Config.isSkinChanged = false;
					}
				}
				
                // The hash covers "/api/" plus the path plus the query built from getParam as it
                // stands at this point. It must stay the last step that adds to getParam, because
                // any query key added after it is not covered; body fields are never part of it.
                result.hash = ZentaTix.Checksum.GetHash("/api/" + path + URLBuilder.BuildQuery(getParam, true), string.Empty);
				getParam.Add("hash", result.hash);
				
			}

			// Counts are updated before the repeat-call guard below, so blocked calls are counted
			// too.
			if (!API.apiCount.ContainsKey(path)) {
				API.apiCount[path] = 0;
			}

			API.apiCount[path] += 1;

			if (!API.apiParamGetSize.ContainsKey(path)) {
				API.apiParamGetSize[path] = 0;
			}

			if (!API.apiParamPostSize.ContainsKey(path)) {
				API.apiParamPostSize[path] = 0;
			}

			// Each parameter adds its key length plus its value's string length, and null values
			// add nothing; for example uid=12345 adds 3 + 5 = 8.
			foreach(KeyValuePair<string, object> pair in getParam) {
				API.apiParamGetSize[path] = API.apiParamGetSize[path] + (pair.Value == null ? 0 : (pair.Key.Length + pair.Value.ToString().Length));
			}

			foreach(KeyValuePair<string, object> pair in postParam) {
				API.apiParamPostSize[path] = API.apiParamPostSize[path] + (pair.Value == null ? 0 : (pair.Key.Length + pair.Value.ToString().Length));
			}
			
            // On success, network completion is signalled except for floor/enter and
            // multiplay/helpers, the fav and sticky flags are reset for non-config paths, and the
            // body's MD5 is compared with the HASH response header through Game.CalcRespond.
            URLRequest req = new URLRequest(
				url + path,
                (request) =>
                {
                    if (path != "floor/enter" && path != "multiplay/helpers") {
                        Game.NetworkCompleted(request);
                    }
                    
					if (path.IndexOf("config/") != 0) {
						Game.Config.isMyFavChanged = false;
						Game.Config.isMyStickyChanged = false;
					}
		
					string hash = Crypto.MD5(request.RespondText);
					
					if (request.RespondHeader != null && request.RespondHeader.ContainsKey("HASH")) {
						request.hash = request.RespondHeader["HASH"];
					}
					
					// IsValid stays "true" when the body fails JsonChecker.Check. onSuccess runs
					// in both branches; an empty or "false" result only stores isValid=false
					// first.
					string IsValid = "true";
					if(JsonChecker.Check(request.RespondText))
						IsValid = Game.CalcRespond(request.hash, hash, path);
					
					if (string.IsNullOrEmpty(IsValid) || IsValid.Equals("false")) {
						IMPlayerPrefManager.SetBool("isValid", false);
						onSuccess.Invoke(request);
					}
					else {
						onSuccess.Invoke(request);	
					}
                },
                (request) =>
                {   
                    // Resends the same request while waitingTrigger is -1 and fewer than 2
                    // attempts are recorded; otherwise the failure goes to Game.NetworkFailed.
                    if (request.waitingTrigger == -1 && request.attempt < 2) {
                        Watchdog.LogError("*** API Retrying ***");
                        request.Send();
                    } else {
                        Game.NetworkFailed(request);
                    }
                },
                () =>
                {
					Game.NetworkWaiting(code);
                }
            ).WithParam(getParam, postParam, Facebook.MiniJSON.Json.Serialize(postParam));
				// RespondChecker passes basePath to Game.CalcRespond as the path.
				req.basePath = "/api/" + path;
				
			// A request whose fullURL equals the last verified one is dropped with a null result
			// unless at least min_request_interval Watchdog timestamp units have passed since
			// then.
			bool isOutOfTimeRestriction = Watchdog.GetTimeStamp() - last_request_timestamp >= min_request_interval;
					
            if (last_request_url != string.Empty 
				&& req.fullURL == last_request_url && !isOutOfTimeRestriction) {
                StopwatchEx.Trace("API CALLS IS BLOCKED");
                Debug.LogError("*** API Calling too fast ***\n" + req.fullURL);
                return null;
            } else {
				StopwatchEx.Trace("API CALLS IS NOT BLOCKED");
			}
			
			// Verify
			
			if (!isDataRequest) {
				// A failed or throwing verify still sends the request, marked with tvalid=FALSE in
				// the body, and leaves the repeat-guard state unchanged; data requests never reach
				// this step, so they never update that state.
				try {
					if (!ZentaTix.Checksum.Verify (ref req)) {
						throw new Exception ("Could not verify checksum");
					} else {
						last_request_url = req.fullURL;
						last_request_timestamp = Watchdog.GetTimeStamp();
					}
				} catch {
					req.postParam.Add ("tvalid", "FALSE");
				}
			}

            // Nothing is sent when the network is unreachable, and the silent modes also skip the
            // unavailable notice. On a local area network the mode goes out unchanged with 15000;
            // on any other connection NORMAL becomes INSTANT and 20000 is used.
            switch (Application.internetReachability) {
                case NetworkReachability.NotReachable:
                    if (mode != Mode.SLIENT && mode != Mode.SLIENT_WITHOUT_HANDLE)
                        Game.NetworkNotavailable(req);
                    break;
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    req.Send((int)mode, 15000);
                    break;
                default:
                    if (mode == Mode.NORMAL)
                        mode = Mode.INSTANT;
                    req.Send((int)mode, 20000);
                    break;
            }
			
			// Read back from the request so the caller sees the hash actually attached; config and
			// data requests get an empty string.
			result.hash = req.getParam.ContainsKey("hash") ? req.getParam ["hash"].ToString() : string.Empty;
				
			return result;
        } catch (Exception e) {
            Watchdog.LogError("[API] Exception when running _startURLRequest. Error = " + e.ToString() + " stacktrack = " + e.StackTrace);
            Watchdog.LogException(e);
            return null;
        }
    }
	
	/// <summary>
	/// Shared by all calls and written only after a checksum verify succeeds.
	/// </summary>
	public static string last_request_url = string.Empty;
	private static int last_request_timestamp = 0;
	private static int min_request_interval = 1;
	
	/// <summary>
	/// Per-path totals that last as long as the app runs and are reported by GetStats.
	/// </summary>
	public static Dictionary<string, int> apiCount = new Dictionary<string, int>();
	public static Dictionary<string, int> apiParamGetSize = new Dictionary<string, int>();
	public static Dictionary<string, int> apiParamPostSize = new Dictionary<string, int>();

    /// <summary>
    /// Lists each path's call count, then its GET and POST size totals. GET is followed by a tab
    /// and POST ends the entry with a newline.
    /// </summary>
    public static string GetStats() {
		string stat = "*** API Stats ***\n";

		foreach(KeyValuePair<string, int> pair in apiCount) {
			string key = pair.Key;
			stat += key + "\t CALL: " + pair.Value + "\n";

			if (API.apiParamGetSize.ContainsKey(key)) {
				stat += "GET: " + API.apiParamGetSize[key] + "\t";
			}

			if (API.apiParamPostSize.ContainsKey(key)) {
				stat += "POST: " + API.apiParamPostSize[key] + "\n";
			}
		}

		return stat;
	}
}
