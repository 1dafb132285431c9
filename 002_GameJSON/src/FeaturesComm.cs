/*
 * Maps each named feature to its configuration string and reports whether that string appears in
 * the runtime's list of limited features. `FEATURES_NONE` and any value without a case map to the
 * empty string.
 */
using UnityEngine;
using LoadPrefabName = ResourcesManager.PrefabLoader.ID;

public class FeaturesComm : MonoBehaviour {

	#region Public Definitions
	public static string NONE_FEATURES_DEFINE_STRING         = string.Empty;
	public static string FACE_CAMERA_DEFINE_STRING           = "face_camera";
	public static string SCREEN_RECORD_DEFINE_STRING         = "screen_record";
	public static string GUILD_SHOW_ROOM_DEFINE_STRING       = "guild_showroom";
	public static string FB_INVITE_STRING                    = "facebook_invite";
	public static string FB_APP_USER_INVITE_STRING           = "facebook_app_user_invite";
	public static string CARD_VIEW_PLAY_AUDIO_STRING         = "card_view_audio";

	public enum FeaturersEnum{
		FEATURES_NONE            = 0,
		SCREEN_RECORD            = 1,
		FACE_CAMERA_RECORD       = 2,
		GUILD_SHOW_ROOM          = 3,
		FB_INVITE                = 4,
		FB_APP_USER_INVITE       = 5,
		CARD_VIEW_AUDIO          = 6,
	};
	#endregion
	#region Public Methods
	public static string GetFeaturesString( FeaturersEnum features ){
		switch ( features ) {
		case FeaturersEnum.FACE_CAMERA_RECORD:
			return FACE_CAMERA_DEFINE_STRING           ;
		case FeaturersEnum.SCREEN_RECORD:
			return SCREEN_RECORD_DEFINE_STRING         ;
		case FeaturersEnum.GUILD_SHOW_ROOM:
			return GUILD_SHOW_ROOM_DEFINE_STRING       ;
		case FeaturersEnum.FB_INVITE:
			return FB_INVITE_STRING                    ;
		case FeaturersEnum.FB_APP_USER_INVITE:
			return FB_APP_USER_INVITE_STRING           ;
		case FeaturersEnum.CARD_VIEW_AUDIO:
			return CARD_VIEW_PLAY_AUDIO_STRING         ;
		default:
			return string.Empty;
		}
	}

	public static bool isFeaturesFiltered( FeaturersEnum features ){
		// Converts the enum with GetFeaturesString, then checks membership exactly as the string
		// overload does.
		return Game.runtimeData.featuresLimitedList.Contains(GetFeaturesString(features));
	}

	public static bool isFeaturesFiltered( string featuresString ){
		// Uses exact membership in `featuresLimitedList`, so a string that differs in case or
		// spelling is not treated as filtered.
		return Game.runtimeData.featuresLimitedList.Contains(featuresString);
	}
	#endregion
}
