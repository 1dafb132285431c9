/// <summary>
/// Holds static, writable settings for the build and its plugins: service keys and IDs, an app
/// namespace, the selected language and the camera, microphone and photo permission texts, all
/// public fields with no validation.
/// </summary>
public class PluginsConfig {

	/// <summary>
	/// These three have no initializer, so they stay null until assigned.
	/// </summary>
	public static string photonMultiplayHost;
	public static string photonMultiplayKey;
	public static string photonMultiplayServerKey;

	public static string nameSpace = "com.zentatix.tos.zh";
	
	public static string gcmSenderId = "YOUR_GCM_SENDER_ID";

	public enum Language
	{
		ZH,
		CN,
		EN,
		KO,
		DE,
		JA,
		TH,
		IN,
		CN_TC
	};

	public static Language currentLanguage = Language.ZH;

	/// <summary>
	/// Starts as an empty array of length zero.
	/// </summary>
	public static string[] urlScheme = {
	};	
	public static string googleAnalyticsID = "YOUR_GOOGLE_ANALYTICS_ID";
	public static string cameraUsageDesc = "遊戲內置的錄影功能將使用你的前置鏡頭";
	public static string microphoneUsageDesc = "遊戲內置的錄影功能將使用你的麥克風";
	public static string photolibraryDesc = "你的照片將用作設定多人遊玩的頭像";

	public static string oneSignalKey = "YOUR_ONESIGNAL_APP_ID";

	public static string FB_AppId = "YOUR_FACEBOOK_APP_ID";
	public static string FB_AppNamespace = "zhtowerofsaviors";

}
