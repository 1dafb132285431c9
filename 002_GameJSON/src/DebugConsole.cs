/*
 * Collects diagnostics from a running Unity game and turns them into a bug report. Every Unity log
 * message is forwarded into Watchdog through InsertLog, and an exception raises a flag that makes
 * OnGUI show a report button. In staff mode the button is instead toggled by holding the
 * accelerometer's z reading high, which is checked each Update. Pressing the button runs a
 * coroutine that flushes the Watchdog log, optionally captures a PNG screenshot, gathers object
 * and texture-memory summaries and passes everything to Game.ReportLog or WatchdogToFile. The
 * static instance set in Awake lets static entry points start coroutines on this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class DebugConsole : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. ReportToServer and the draw-card success callback start coroutines through it,
    /// so they need a live component that has already run Awake.
    /// </summary>
    private static DebugConsole instance;
    /// <summary>
    /// Holds the Watchdog buffer flushed at the start of the last report, captured before the
    /// end-of-frame wait.
    /// </summary>
    private static string watchdogString = string.Empty;
    private static string logString = string.Empty;
    private static float ContentOriginY;

    public static bool overrideIsTutorial = false;
#region Debug Button

    /// <summary>
    /// Staff-mode visibility of the report button, flipped by StaffReportButtonUpdate.
    /// </summary>
    private bool _isRBEnabled = false;
    /// <summary>
    /// Set by CheckException on a non-chat exception; nothing in this class clears it, so once set
    /// it stays set.
    /// </summary>
    private bool _hasBug = false;

    /// <summary>
    /// Label holder that re-evaluates the predicate on every GetButtonText call, so the label
    /// follows state that changes between GUI frames.
    /// </summary>
    public class DebugConsolDynamicButton
    {
        private string _defaultButtonText;
        private string _toggledButtonText;
        private Func<bool> _predicate;

        public DebugConsolDynamicButton(string defaultText, string toggledText, Func<bool> predicate)
        {
            _predicate = predicate;
            _defaultButtonText = defaultText;
            _toggledButtonText = toggledText;
        }
        public virtual string GetButtonText()
        {
            return (_predicate() ? _toggledButtonText : _defaultButtonText);
        }
    }
#endregion
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Unity now passes every log message, whichever thread raised it, to InsertLog.
        Application.RegisterLogCallbackThreaded(InsertLog);
    }
    
    /// <summary>
    /// Staff mode takes precedence: when staffReportBtn is set, the button appears only while
    /// toggled on and enablePlayerDebug is not consulted. Separately, a recorded exception shows
    /// the button when player bug reports are enabled.
    /// </summary>
    private void OnGUI()
    {
        if (Core.Config.staffReportBtn)
        {
            if (_isRBEnabled)
            {
                DrawStaffReportButton();
            }
        }
        else if(Core.Config.enablePlayerDebug)
        {
            DrawReportButton();
        }

        if(_hasBug && Core.Config.enablePlayerBugReport)
        {
            DrawReportButton();
        }
    }

    /// <summary>
    /// Always submits to the server with the full object and texture summary, because the
    /// coroutine's other two parameters keep their defaults.
    /// </summary>
    public static void ReportToServer(bool withScreenShot)
    {
        instance.StartCoroutine(instance.takeScreenshotAndReportToServer(withScreenShot));
    }

    /// <summary>
    /// Restore-fail info and the config header are logged before the flush so that they end up
    /// inside watchdogString; moving the flush earlier would leave them out of the report.
    /// </summary>
    IEnumerator takeScreenshotAndReportToServer(bool withScreenShot, bool simpleTextureLog = false, bool submitToServer = true)
    {
        Texture2D screenshot = null;
        string screenshotString = string.Empty;
        string restoreFailList = OutputRestoreFailCase();
        if (!String.IsNullOrEmpty(restoreFailList))
        {
            Watchdog.Log(restoreFailList);
        }

        Watchdog.Log("<color=#99ccffff>" +
                     "\n*** App Name: " + Core.Config.Application_Name +
                     "\n*** App Namespace: " + Core.Config.NAME_SPACE +
                     "\n*** Platform: " + Native.SystemInformation.Platform + " " +  Native.SystemInformation.PlatformVersion +
                     "</color>" +
                     "\n*** Locale: " + Core.Config.defaultLocale +
                     "\n*** Version: " + Core.Config.VERSION + "." + Core.Config.REVISION +
                     "\n*** Tutorial Version: " + Core.Config.TUTORIAL_VERSION +
                     "\n*** Hash Version: " + Core.Config.HASH_VERSION +
                     "\n*** Facebook App Id: " + Core.Config.FB_AppId + " (" + Core.Config.FB_AppNamespace + ")" +
                     "\n*** Twitter App Id: " + Core.Config.TW_ConsumerKey +
                     "\n*** Weibo App Id: " + Core.Config.WB_AppId +
                     "\n*** Google AdWords Conversion: " + Core.Config.Google_ConversionId +
                     "</color>" + "\n");

        watchdogString = Watchdog.Flush(false, -1);

        // ReadPixels copies from the current render target, so waiting until the frame has
        // finished rendering makes the capture contain the whole drawn screen.
        yield return new WaitForEndOfFrame();

        if (withScreenShot)
        {
            screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenshot.Apply();
            // PNG bytes are Base64-encoded so the screenshot can travel as text alongside the log
            // strings.
            screenshotString = Convert.ToBase64String(screenshot.EncodeToPNG());
            yield return new WaitForSeconds(1);
        }

        string objectInfo = string.Empty;
        // The simple form is a tab-separated table with a header block. The full form is the
        // object counts plus a per-texture listing wrapped in rich-text color tags.
        if (simpleTextureLog)
        {
            objectInfo = GetSimpleTextureInfo();
        }
        else
        {
            objectInfo = GetObjectInfo() + "\n\n" + GetTextureInfo();
        }

        if (submitToServer)
        {
            Game.ReportLog(watchdogString, logString, screenshotString, objectInfo);
        }
        else
        {
            // The local path writes the same texts through WatchdogToFile but without the
            // screenshot string.
            WatchdogToFile.Log(watchdogString, logString, objectInfo);
        }

        if (withScreenShot)
        {
            // A texture created with new is not released by the garbage collector, so the capture
            // is destroyed once it has been encoded.
            Destroy(screenshot);
        }
    }
    /// <summary>
    /// Maps each Unity log type to a Watchdog level and adds a prefix naming the original Debug
    /// call; errors and exceptions also carry the stack trace. Types not listed, such as Assert,
    /// are not forwarded.
    /// </summary>
    private void InsertLog(string message, string stackTrace, LogType type)
    {
        string color = "white";
        switch (type)
        {
            case LogType.Log:
                color = "white";
                Watchdog.Log("[Debug.Log()] " + message);
                break;
            case LogType.Warning:
                color = "yellow";
                Watchdog.LogWarning("[Debug.LogWarning()] " + message);
                break;
            case LogType.Error:
                color = "#ff6666ff";
                Watchdog.LogError("[Debug.LogError()] " + message + "\n" + stackTrace);
                break;
            case LogType.Exception:
                color = "#ff6666ff";
                Watchdog.LogError("[Debug.LogException()] " + message + "\n" + stackTrace);
        // Only exceptions can raise the bug flag; LogError calls never do.
        CheckException(message, stackTrace);
                break;
        }
    }

    /// <summary>
    /// Messages mentioning ChatManager are ignored. Any other exception sets _hasBug, which keeps
    /// the report button visible while enablePlayerBugReport is on.
    /// </summary>
    private void CheckException(string message, string stackTrace)
    {
        if (message.Contains("ChatManager"))
        {
            return;
        }

        _hasBug = true;
    }

    /// <summary>
    /// Counts the loaded objects found by FindObjectsOfType and returns three tab-separated lines.
    /// For example, 1200 objects and 900 summed category hits give "Total Object:\t1200", "Max
    /// Object:\t1200" and "Total Asset:\t900".
    /// </summary>
    private static string GetObjectInfo(bool detailed = false)
    {
        string objectInfoStr = string.Empty;

        int totalAssetCount = 0;
        int totalObject = 0;
        int maxTotalObject = 0;

        var objects = FindObjectsOfType(typeof(UnityEngine.Object));
        totalAssetCount += FindObjectsOfType(typeof(UnityEngine.Texture)).Length;
        totalAssetCount += FindObjectsOfType(typeof(UnityEngine.AudioClip)).Length;
        totalAssetCount += FindObjectsOfType(typeof(UnityEngine.Mesh)).Length;
        totalAssetCount += FindObjectsOfType(typeof(UnityEngine.Material)).Length;
        totalAssetCount += FindObjectsOfType(typeof(UnityEngine.GameObject)).Length;
        totalAssetCount += FindObjectsOfType(typeof(UnityEngine.Component)).Length;

        Dictionary<string, int> objectCounts = new Dictionary<string, int>();

        foreach (var o in objects)
        {
            string t = o.GetType().ToString();

            if (objectCounts.ContainsKey(t))
            {
                objectCounts[t]++;
            }
            else
            {
                objectCounts[t] = 1;
            }
        }

        var objectCountList = new List<KeyValuePair<string, int>>(objectCounts);

        // Sort from highest to lowest!
        objectCountList.Sort(delegate (KeyValuePair<string, int> firstPair,
        KeyValuePair<string, int> nextPair)
        {
            return nextPair.Value.CompareTo(firstPair.Value);
        }
        );

        int totalObjects = objects.Length;
        maxTotalObject = (totalObjects > maxTotalObject) ? totalObjects : maxTotalObject;

        objectInfoStr = "Total Object:\t" + totalObjects + "\n";
        objectInfoStr += "Max Object:\t" + maxTotalObject + "\n";
        objectInfoStr += "Total Asset:\t" + totalAssetCount;

        return objectInfoStr;
    }

    /// <summary>
    /// Wraps one Texture2D and estimates its memory in KB from its dimensions and its format's bits
    /// per pixel.
    /// </summary>
    private class TextureInfo
    {
        public Texture2D texture;
        public TextureInfo(Texture2D texture)
        {
            this.texture = texture;
        }

        public string name { get { return texture.name; } }

        public TextureFormat format { get { return texture.format; } }

        public int memory 
        { 
            get 
            { 
                // Width × height × bits gives bits, /8 gives bytes, /1024 gives KB, floored.
                // Example: a 1024×1024 RGBA32 texture gives 1024·1024·32/8/1024 = 4096 KB, and a
                // 512×512 PVRTC_RGB4 texture gives 128 KB. Mipmap levels are not counted.
                return Mathf.FloorToInt(texture.width * texture.height * pixelBit / 8 / 1024  );
            }
        }

        public float pixelBit
        {
            get
            {
                // Formats not listed fall through to 0 bits, so their textures report 0 KB and add
                // nothing to totals.
                switch(format)
                {
                    case TextureFormat.Alpha8:      //  Alpha-only texture format, 8 bit integer.
                    case TextureFormat.ATC_RGBA8:   //  ATC (ATITC) 8 bits/pixel compressed RGB texture format.
                    case TextureFormat.ETC2_RGBA8:  //  Compressed color with alpha channel texture format.
                        return 8.0f;

                    case TextureFormat.ARGB4444:    //  A 16 bits/pixel texture format. Texture stores color with an alpha channel.
                    case TextureFormat.RGBA4444:    //  A 16 bits/pixel texture format. Texture stores color with an alpha channel.
                    case TextureFormat.RGB565:      //  A 16 bit color texture format.
                        return 16.0f;

                    case TextureFormat.RGB24:   // A color texture format, 8 bits per channel.
                        return 24.0f;

                    case TextureFormat.RGBA32:  //Color with alpha texture format, 8 bits per channel.
                    case TextureFormat.ARGB32:  //Color with alpha texture format, 8 bits per channel.
                    case TextureFormat.BGRA32:  //Color with alpha texture format, 8 bits per channel.
                        return 32.0f;

                    case TextureFormat.PVRTC_RGB2:      //  PowerVR (iOS) 2 bits/pixel compressed color texture format.
                    case TextureFormat.PVRTC_RGBA2:     //  PowerVR (iOS) 2 bits/pixel compressed with alpha channel texture format.
                        return 2.0f;

                    case TextureFormat.PVRTC_RGB4:      //  PowerVR (iOS) 4 bits/pixel compressed color texture format.
                    case TextureFormat.PVRTC_RGBA4:     //  PowerVR (iOS) 4 bits/pixel compressed with alpha channel texture format.
                    case TextureFormat.ETC_RGB4:        //  Compressed color texture format.
                    case TextureFormat.ATC_RGB4:        //  ATC (ATITC) 4 bits/pixel compressed RGB texture format.
                    case TextureFormat.ETC2_RGB:        //  Compressed color texture format.
                        return 4.0f;

                    case TextureFormat.ETC2_RGBA1:  //  Compressed color with alpha channel texture format.
                        return 5.0f;

                    default:
                        return 0.0f;
                }
            }
        }

        public string formatString { get { return format.ToString(); } }

        /// <summary>
        /// Picks a tag color by size tier. At least 4096, 2048, 1024, 512 and 256 KB each get their
        /// own code, and anything under 256 KB keeps the default. The 4096 KB example above takes
        /// the top tier; the 128 KB one keeps the default.
        /// </summary>
        public string colorCode {
            get {
                string result = "#FFFFFF";

                if (memory >= 4 * 1024)
                {
                    result = "#ff0000";
                }
                else if (memory >= 2 * 1024)
                {
                    result = "#ff5858";
                }
                else if (memory >= 1 * 1024)
                {
                    result = "#fdff58";
                }
                else if (memory >= 1 * 512)
                {
                    result = "#71ff74";
                }
                else if (memory >= 1 * 256)
                {
                    result = "#83fff5";
                }

                return result;
            }
        }

        public string memoryString { get { return Common.number(memory) + " KB"; } }
    }

    /// <summary>
    /// Resources.FindObjectsOfTypeAll also returns loaded textures that are not part of an active
    /// scene, such as assets and hidden objects. Null entries are skipped and the list is ordered
    /// with the largest estimate first.
    /// </summary>
    private static List<TextureInfo> GetTextureInfoList()
    {
        List<TextureInfo> objectInfoList = new List<TextureInfo>();

        var objects = Resources.FindObjectsOfTypeAll(typeof(Texture2D)) as Texture2D[];

        foreach (Texture2D texture in objects)
        {
            if (texture != null)
            {
                objectInfoList.Add(new TextureInfo(texture));
            }
        }

        objectInfoList = objectInfoList.OrderByDescending(o => o.memory).ToList<TextureInfo>();
        return objectInfoList;
    }

    /// <summary>
    /// Builds a summary line with the texture count and summed KB, then one colored line per
    /// texture giving size, width, height, format and name. The total adds the already-floored
    /// per-texture values.
    /// </summary>
    private static string GetTextureInfo()
    {
        List<TextureInfo> objectInfoList = GetTextureInfoList();

        string result = string.Empty;

        string textureStr = string.Empty;
        int totalMemory = 0;

        objectInfoList.ForEach(delegate(TextureInfo textureInfo)
        {
            totalMemory += textureInfo.memory;
            textureStr += "<color=" + textureInfo.colorCode + ">" + "[" + textureInfo.memoryString + "]" + "(" +textureInfo.texture.width + ", " + textureInfo.texture.height + ", " + textureInfo.formatString + ") " + textureInfo.texture.name + "</color>" + "\n";
        });

        result += "Total textures in use: " + objectInfoList.Count + " | ";
        result += "Memory estimated: " + Common.number(totalMemory) + " KB" + "\n";
        result += textureStr;

        return result;
    }


    /// <summary>
    /// Produces a tab-separated table for file logging: a header block of build, platform, view and
    /// user fields, a column row, then one row per texture in size order. It reads
    /// ViewController.currentView and Game.runtimeData.user, so both must be set when this runs.
    /// </summary>
    private static string GetSimpleTextureInfo()
    {
        List<TextureInfo> objectInfoList = GetTextureInfoList();

        string result = string.Empty;

        string textureStr = string.Empty;
        int totalMemory = 0;

        objectInfoList.ForEach(delegate(TextureInfo textureInfo)
        {
            // The field order here must match the "KBytes Width Height Format Name" column row
            // written below.
            string[] textureInfoArray = new string[] { Common.number(textureInfo.memory), textureInfo.texture.width.ToString(), textureInfo.texture.height.ToString(), textureInfo.formatString, textureInfo.texture.name };
            textureStr += "\n" + string.Join("\t", textureInfoArray);
            totalMemory += textureInfo.memory;

        });

        result += "1================================================================"
                  + "\nTexture Memory Usage Summary"
                  + "\nBundle Version:\t" + Core.Config.VERSION
                  + "\nRevision:\t" + Core.Config.REVISION
                  + "\nSystemInfo:\t" + Application.platform.ToString()
                  + "\nNamespace:\t" + Core.Config.NAME_SPACE
                  + "\nReport Time:\t" + DateTime.UtcNow.ToLocalTime().ToString()
                  + "\nTotal num textures in use:\t" + objectInfoList.Count
                  + "\nMemory estimated (KB):\t" + Common.number(totalMemory)
                  + "\nView:\t" + ViewController.currentView.viewIdentifier
                  + "\nIn Gameplay:\t" + (Game.runtimeData.inGamePlay ? "True" : "False")
                  + "\nUID:\t" + Game.runtimeData.user.uid
                  + "\nIs Guild:\t" + (Game.runtimeData.user.isGuildMember ? "True" : "False")
                  + "\n1================================================================"
                  + "\nKBytes\tWidth\tHeight\tFormat\tName";
        result += textureStr;
        return result;
    }
    /// <summary>
    /// Both buttons use the same 100×50 rect in the top-left corner and differ only in their label.
    /// </summary>
    private void DrawReportButton()
    {
        ReportButtonProcess(new Rect(0, 0, 100, 50), "Report");
    }

    private void DrawStaffReportButton()
    {
        ReportButtonProcess(new Rect(0, 0, 100, 50), "Report!");
    }
    /// <summary>
    /// GUI.Button returns true only for the click event, so MPDebugger.PrintLog runs once before
    /// the report coroutine starts. A report sent from this button always includes a screenshot.
    /// </summary>
    private void ReportButtonProcess(Rect rect, string title = "Report")
    {
        string txt = title;
        if (GUI.Button(rect, txt))
        {
            MPDebugger.PrintLog();
            ReportToServer(true);
        }
    }
    /// <summary>
    /// Smoothed accelerometer reading. The value (-1,-1,-1) marks "no reading yet", so the first
    /// sample is taken as it is.
    /// </summary>
    Vector3 _accelerationAction = new Vector3(-1, -1, -1);
    Vector3 _Vector3Interpolation(Vector3 vNew, Vector3 vOld, float a)
    {
        // Weight a goes to the new value: with a = 0.75, an old z of 0.0 and a new z of 1.0 blend
        // to 0.75.
        Vector3 v = vNew* a + vOld* (1- a);
        return v;
    }
    /// <summary>
    /// Seconds the smoothed z has spent at or above 0.95 since the last re-arm.
    /// </summary>
    float _enableRBActionDeltaTime = 0f;
    bool _isRBCheckingAvailable = true;
    /// <summary>
    /// Toggles the staff report button. The smoothed z must total more than 0.25 s at 0.95 or
    /// higher (about 16 frames at 60 fps), which flips _isRBEnabled once. Checking then stays
    /// disarmed until z reaches -0.8 or lower, which re-arms it and resets the timer.
    /// </summary>
    void StaffReportButtonUpdate()
    {
        if(Core.Config.staffReportBtn)
        {
            if (_accelerationAction.x == _accelerationAction.y && _accelerationAction.y == _accelerationAction.z && _accelerationAction.z == -1)
            {
                _accelerationAction = Input.acceleration;
            }
            else
            {
                _accelerationAction = _Vector3Interpolation(Input.acceleration, _accelerationAction, 0.75f );
            }

            if (_isRBCheckingAvailable)
            {
                // The timer only accumulates between re-arms, so several short periods above the
                // threshold add up toward the 0.25 s limit.
                if (_accelerationAction.z >= 0.95f)
                {
                    _enableRBActionDeltaTime += Time.deltaTime;
                }
                if (_enableRBActionDeltaTime > .25f)
                {
                    _isRBEnabled = !_isRBEnabled;
                    _isRBCheckingAvailable = false;
                }
            }

            if (_accelerationAction.z <= -0.8)
            {
                _isRBCheckingAvailable = true;
                _enableRBActionDeltaTime = 0f;
            }
        }
    }

    void Update()
    {
        StaffReportButtonUpdate();
    }

    public static string GetStackTrace()
    {
        return String.Empty;
    }

    /// <summary>
    /// Reads a semicolon-separated list from player prefs and joins its non-empty entries, with no
    /// separator added, between start and end marker lines. Example: "a\n;b\n;" gives the start
    /// line, then "a\nb\n", then the end line.
    /// </summary>
    public static string OutputRestoreFailCase()
    {
        string restoreErrorInfo = String.Empty;
        restoreErrorInfo = IMPlayerPrefManager.GetString ( "REPORT_RESTORE_ERROR_INFO", String.Empty);
        string[] strings = restoreErrorInfo.Split(';');
        if (strings.Count() > 0)
        {
            restoreErrorInfo = "*****   Restore fail case start ***** \n";
            foreach (string restoreFailCase in strings)
            {
                if (!String.IsNullOrEmpty(restoreFailCase))
                {
                    restoreErrorInfo += restoreFailCase;
                }
            }
            restoreErrorInfo += "*****   Restore fail case end ***** \n";
        }

        return restoreErrorInfo;
    }
    /// <summary>
    /// Draws diamond cards one at a time, waiting frequency seconds before each draw. The success
    /// callback starts a new coroutine with num - 1, so num = 3 gives three draws unless the chain
    /// stops early. A full inventory shows InventoryRequire, and the other LuckyDraw callback shows
    /// DiamondRequire; both end the chain and reload the current view from their callback.
    /// </summary>
    public IEnumerator RepidDrawDiamondCards(int num, float frequency)
    {
        if (num > 0)
        {
            Watchdog.Log("[DrawCardAI] Card number :" + num);

            yield return new WaitForSeconds(frequency);

            if (Game.runtimeData.user.inventory.isFull)
            {
                new InventoryRequire(() =>
                {
                    ViewController.SwitchView(ViewController.currentView.viewIdentifier, null);
                });
            }
            else
            {
                var newOption = new LuckydrawOption(0, LuckydrawOption.Type.DIAMOND, Locale.t("MENU_14"), Locale.t("DIALOG_7"),
                    MenuIcon.IconType.LUCKYDRAW_DIAMOND, true, TOS.DrawMachineType.DIAMOND, Game.runtimeData.luckyDrawBonus);
                // Each request draws a single card; the recursion supplies the repetition.
                newOption.quantity = 1;

                Game.LuckyDraw(
                    newOption,
                    (cardIds, extraCardId, stackableMonsterIds, extraStackableMonsterId) =>
                    {
                        instance.StartCoroutine(RepidDrawDiamondCards(num - 1, frequency));
                    },
                    () =>
                    {
                        new DiamondRequire(() =>
                        {
                            ViewController.SwitchView(ViewController.currentView.viewIdentifier, null);
                        }, false);
                    });

            }
        }
    }
}
