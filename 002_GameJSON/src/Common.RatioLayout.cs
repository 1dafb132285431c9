/*
 * Holds shared layout state and small Unity helpers. The Common part keeps a height-over-width
 * screen ratio, an index-aligned pair of ratio lists, and many mutable static offsets, multipliers
 * and sizes grouped by screen, most starting at zero or one. PluralFormatProvider adds a singular
 * or plural word after an integer during string formatting. Three small MonoBehaviours destroy a
 * mesh, destroy their own GameObject, or carry no members, and iMonoBehaviour is a base class that
 * caches component lookups, edits one transform axis at a time and forwards tweens to
 * Common.iTweenTo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static partial class Common {
    /// <summary>
    /// Has the same value as the "16:9" entry of ratiofloatMap, so like ratio it is read as height
    /// over width.
    /// </summary>
    private static float _devRatio = 1.77777780f;
    /// <summary>
    /// Height divided by width, so a portrait 1080 by 1920 safe area gives 1.7778 and a square one
    /// gives 1. As a static field initializer it is computed once when Common is initialised, and
    /// it does not follow later changes to the safe-area values.
    /// </summary>
    public static float ratio = Common.SCREEN_SAFE_AREA_HEIGHT / Common.SCREEN_SAFE_AREA_WIDTH;
    /// <summary>
    /// ratiofloatMap and ratioStringMap are index-aligned lists of ten entries each: the float at
    /// index i is labelled by the string at index i, for example 2.0 with "2:1" at index 4. The
    /// floats run from tallest to widest, so a search from the start meets taller screens first.
    /// Adding or removing an entry in one list without the other shifts every label after it.
    /// </summary>
    public static List<float> ratiofloatMap = new List<float> { 2.1666667f, 2.1111112f, 2.0777779f, 2.0555556f, 2.0000000f, 1.8888888f, 1.7777778f, 1.6f, 1.5f, 1.3333334f };
    public static List<string> ratioStringMap = new List<string> { "19.5:9", "19:9", "18.7:9", "18.5:9", "2:1", "17:9", "16:9", "16:10", "4:3", "4:3" };

    // buffers
    public static float TUTORIAL_BUFFER_X = 0f;
    public static float TUTORIAL_BUFFER_Y = 0f;
    public static float TUTORIAL_MULTIPLIER_X = 1f;

    /// <summary>
    /// Not every scale factor starts neutral: TUTORIAL_MULTIPLIER_X and LANDING_BADGE_MULTIPLIER
    /// start at 1, but LANDING_MULTIPLIER starts at 0, so multiplying by it before it is assigned
    /// collapses the result to zero.
    /// </summary>
    public static float LANDING_MULTIPLIER = 0.0f;
    public static float LANDING_BUFFER_Y = 0.0f;
    public static float LANDING_BANNER_BUFFER_Y = 0.0f;
    public static float LANDING_CROSSOVER_Y = 0.0f;
    public static float LANDING_LOGO_BUFFER_Y = 0.0f;
    public static float LANDING_COPYRIGHT_Y = 0.0f;
    public static float LANDING_TOUCHSTART_Y = 0.0f;
    public static float LANDING_BADGE_X = 0.0f;
    public static float LANDING_BADGE_Y = 0.0f;
    public static float LANDING_BADGE_MULTIPLIER = 1f;
    public static float LANDING_SHADOW_BUFFER_Y = 0.0f;

    // chat
    public static float CHAT_SCALE = 1.0f;

    // general
    public static float STAMINABAR_BUFFER_Y = 0.0f;
    public static float SHOWBOARD_BUFFER_Y = 0.0f;

    //worldmap
    public static float WORLD_MAP_HEIGHT = 0.0f;
    public static float WORLD_MAP_BUFFER_Y = 0.0f;

    public static float WORLDMAP_PREFAB_DRAG_X = 0.0f;
    public static float WORLDMAP_PREFAB_DRAG_Y = 0.0f;
    public static float WORLDMAP_PREFAB_DRAG_WIDTH = 0.0f;
    public static float WORLDMAP_PREFAB_DRAG_HEIGHT = 0.0f;

    public static float WORLDMAP_STAMINA_MAX_X = 0.0f;

    // footer
    public static float FOOTER_POS_Y = 0.0f;
    public static float FOOTER_SPHERE_COLLIDER = 0.0f;

    //dialog
    public static float DIALOG_MULTIPLIER = 0.0f;
    public static float DIALOG_BUFFER_X = 0.0f;
    public static float DIALOG_SUBVIEW_BUFFER_X = 0.0f;
    public static float DIALOG_AVG_MULTIPLIER = 0.0f;
    public static float DIALOG_AVG_BUFFER_Y = 0.0f;
    public static float DIALOG_AVG_SKIP_BUFFER_Y = 0.0f;
    public static float DIALOG_AVG_SKIP_BUFFER_X = 0.0f;
    public static float DIALOG_AVG_BUFFER_X = 0.0f;
    public static float DIALOG_AVG_SMALLBUFFER_X = 0.0f;
    public static float AVG_EVENT_MULTIPLIER_X = 1f;
    public static float AVG_EVENT_MULTIPLIER_Y = 1f;
    public static float DIALOG_DETAIL_X = 0.0f;
    public static float DIALOG_DETAIL_Y = 0.0f;

    //team
    public static float TEAM_SLIDER_OPTION_PREFAB_WORLD_ORIGIN_X = 0.0f;

    //card_info
    public static float CARD_TEXTURE_BLOCK_BOT_TRANS_Y = 0.0f;
    public static float CARD_TEXTURE_BLOCK_TOP_TRANS_Y = 0.0f;
    public static float CARD_TEXTURE_BLOCK_LEFT_TRANS_X = 0.0f;
    public static float CARD_TEXTURE_BLOCK_RIGHT_TRANS_X = 0.0f;
    public static float CARD_TEXTURE_BLOCK_DISMISS_COLLIDER_SCALE_Y = 0.0f;

    public static float CARD_MONSTER_SKIN_WINDOW_BUFFER_Y = 0.0f;

    public static float CARD_VIEW_CONTROLLER_SCALE_Y = 0.0f;

    /// <summary>
    /// The card info background starts as a 640 by 960 area with 64 on the left and right, 735 at
    /// the top and 96 at the bottom. The rune and rune essence sets below use the same 640 width
    /// and the same side values, but a 1140 height.
    /// </summary>
    public static float CARDINFO_BG_SCALE_Y = 960.0f;
    public static float CARDINFO_BG_SCALE_X = 640.0f;

    public static float CARDINFO_BG_LEFT = 64.0f;
    public static float CARDINFO_BG_RIGHT = 64.0f;
    public static float CARDINFO_BG_TOP = 735.0f;
    public static float CARDINFO_BG_BOT = 96.0f;

    public static float CARD_RUNE_INFO_BG_SCALE_Y = 1140f;
    public static float CARD_RUNE_INFO_BG_SCALE_X = 640f;
    public static float CARD_RUNE_INFO_BG_LEFT = 64.0f;
    public static float CARD_RUNE_INFO_BG_RIGHT = 64.0f;
    public static float CARD_RUNE_INFO_BG_TOP = 1700.0f;
    public static float CARD_RUNE_INFO_BG_BOT = 100.0f;

    public static float CARD_RUNE_ESSENCE_INFO_BG_SCALE_Y = 1140f;
    public static float CARD_RUNE_ESSENCE_INFO_BG_SCALE_X = 640f;
    public static float CARD_RUNE_ESSENCE_INFO_BG_LEFT = 64.0f;
    public static float CARD_RUNE_ESSENCE_INFO_BG_RIGHT = 64.0f;
    public static float CARD_RUNE_ESSENCE_INFO_BG_TOP = 1700.0f;
    public static float CARD_RUNE_ESSENCE_INFO_BG_BOT = 100.0f;

    public static float CARDINFO_LEADER_TEXT_BUFFER_Y = 0.0f;

    public static float CARD_STORY_BUFFER_Y = 0.0f;
    public static float CARD_STORY_TM_MULITIPLIER = 0.0f;

    public static float CARD_RUNE_TAP_BUFFER_Y = 0.0f;

    public static float CARD_VIEW_IPHONEX_BUFFER_Y = 0f;

    //gameplay
    public static float GAME_MENU_LAYER_SCALE_Y = 0.0f;

    // scroll menu
    public static float SORTING_PADDING = 0.0f;
    public static float SORTING_ITEM_SIZE = 0.0f;
    public static float SCROLL_MENU_OPTION_MULTIPLIER = 0.0f;
    public static float SCROLL_BUFFER_X = 0.0f;
    /// <summary>
    /// This is the only scroll-menu value that does not start at zero.
    /// </summary>
    public static float SCROLL_BAR_BUFFER_X = 5.0f;

    public static float CUTSCENE_OVERLAY_BUFFER_Y = 0.0f;

    public static float CARD_OPTION_PADDING = 0.0f;
    public static float CARD_OPTION_SCREENDIFF = 0.0f;
    public static float CARD_OPTION_BUFFER = 0.0f;
    public static float EVOLVE_INFOBOX_BUFFER_Y = 0.0f;
    public static float EVOLVE_DIALOG_BUFFER_Y = 0.0f;

    public static float GRID_PREFAB_DRAG_X = 0.0f;
    public static float GRID_PREFAB_DRAG_Y = 0.0f;
    public static float GRID_PREFAB_DRAG_WIDTH = 0.0f;
    public static float GRID_PREFAB_DRAG_HEIGHT = 0.0f;

    public static float GRID_PREFAB_CANVAS_X = 0.0f;
    public static float GRID_PREFAB_CANVAS_Y = 0.0f;
    public static float GRID_PREFAB_CANVAS_WIDTH = 0.0f;
    public static float GRID_PREFAB_CANVAS_HEIGHT = 0.0f;

    public static float GRID_PREFAB_SCROLL_X = 0.0f;
    public static float GRID_PREFAB_SCROLL_Y = 0.0f;
    public static float GRID_PREFAB_SCROLL_WIDTH = 0.0f;
    public static float GRID_PREFAB_SCROLL_HEIGHT = 0.0f;

    public static float GRID_PREFAB_ROW_PADDING = 0.0f;
    public static float GRID_W_TITLE_SCROLL_BUFFER_Y = 0.0f;

    public static float LIST_PREFAB_DRAG_X = 0.0f;
    public static float LIST_PREFAB_DRAG_Y = 0.0f;
    public static float LIST_PREFAB_DRAG_WIDTH = 0.0f;
    public static float LIST_PREFAB_DRAG_HEIGHT = 0.0f;

    public static float LIST_PREFAB_CANVAS_X = 0.0f;
    public static float LIST_PREFAB_CANVAS_Y = 0.0f;
    public static float LIST_PREFAB_CANVAS_WIDTH = 0.0f;
    public static float LIST_PREFAB_CANVAS_HEIGHT = 0.0f;

    public static float LIST_PREFAB_SCROLL_X = 0.0f;
    public static float LIST_PREFAB_SCROLL_Y = 0.0f;
    public static float LIST_PREFAB_SCROLL_WIDTH = 0.0f;
    public static float LIST_PREFAB_SCROLL_HEIGHT = 0.0f;

    //guild
    public static float GUILD_MAIN_BUFFER_Y = 0.0f;
    public static float GUILD_BOTT_BUFFER_Y = 0.0f;
    public static float GUILD_OPTION_PADDING = 0.0f;
    public static float GUILD_OPTION_SCREENDIFF = 0.0f;
    public static float GUILD_OPTION_BUFFER = 0.0f;
    public static float GUILD_MEMBER_FOOTER_BUFFER_Y = 0.0f;
    public static float GUILD_MISSION_BUFFER_Y = 0.0f;

    public static float GUILD_WARFARE_MEMBER_BUFFER_Y = 0.0f;
    public static float GUILD_WARFARE_MAIN_FOOTER_BUFFER_Y = 0.0f;

    public static float GUILD_WARFARE_MAIN_MAP_BUFFER_Y = 0.0f;
    public static float GUILD_WARFARE_MAIN_MAP_CONTAINER_BUFFER_Y = 0.0f;
    public static float GUILD_WARFARE_MAIN_MAP_MULTIPLIER_Y = 1f;

    /// <summary>
    /// These three guild warfare list offsets start at -200 rather than 0, unlike the other drag,
    /// canvas and scroll Y values in this class.
    /// </summary>
    public static float GUILD_WARFARE_LIST_PREFAB_DRAG_Y = -200f;
    public static float GUILD_WARFARE_LIST_PREFAB_CANVAS_Y = -200f;
    public static float GUILD_WARFARE_LIST_PREFAB_SCROLL_Y = -200f;

    public static float GUILD_MEMBER_LIST_BUFFER_Y = 0.0f;

    public static float GUILD_WARFARE_MEMBER_LIST_PREFAB_Y = 0.0f;
    public static float GUILD_WARFARE_LIST_BUFFER_Y = 0.0f;

    public static float GUILD_WARFARE_MAIN_MAP_SCALE_Y = 0.0f;

    //arena
    public static float ARENA_MAIN_BUFFER_Y = 0.0f;
    public static float ARENA_FACILITY_LIST_BUFFER_Y = 0.0f;
    public static float ARENA_FOOTER_USER_BUFFER_Y = 0.0f;
    public static float ARENA_FOOTER_DETAIL_BUFFER_Y = 0.0f;
    public static float ARENA_SELECT_MULTIDEFENCE_FOOTER_BUFFER_Y = 0.0f;

    public static float ARENA_DAN_BADGE_MULTIPLIER = 1f;
    public static float ARENA_HEADERICON_MULTIPLIER = 1f;
    public static float ARENA_DAN_BADGE_BUFFER_Y = 0.0f;

    //gameplay overlay
    public static float GAMEPLAY_OVERLAY_OPTION_PADDING = 0.0f;
    public static float GAMEPLAY_OVERLAY_SCREEN_DIFF = 0.0f;

    //shop
    public static float SHOP_SOUL_EXCHANGE_EXTEND_Y = 0.0f;
    public static float SHOP_SOUL_EXCHANGE_TRANSLATE_X = 0.0f;

    //setTeam
    public static float SETTEAM_FOOTER_BUFFER_Y = 0.0f;
    public static float SETTEAM_FOOTER_BG_BUFFER_Y = 0.0f;

    //squadmanage
    public static float TEAM_TEAM_BUFFER_Y = 0.0f;
    public static float RANKING_FOOTER_BUFFER_Y = 0.0f;
    public static float RANKING_POP_UP_PANEL_BUFFER_Y = 0.0f;

    public static float REWARD_ELEM_SELECT_SCALE = 0.0f;
    public static float REWARD_ELEM_SELECT_POS_X = 0.0f;
    public static float REWARD_ELEM_SELECT_POS_Y = 0.0f;

    //blackhole
    public static float WOLRDMAP_BLACKHOLE_BUFFER_Y = 0.0f;

    //worldmap
    public static float WORLDMAP_PLAYCONFIRM_BUFFER_Y = 0.0f;

    public static float WORLDMAP_SLOTMACHINE_BUFFER_Y = 0.0f;

    public static float WORLDMAP_EXPRESS_PREFAB_DRAG_X = 0.0f;
    public static float WORLDMAP_EXPRESS_PREFAB_DRAG_Y = 0.0f;
    public static float WORLDMAP_EXPRESS_PREFAB_DRAG_WIDTH = 0.0f;
    public static float WORLDMAP_EXPRESS_PREFAB_DRAG_HEIGHT = 0.0f;

    public static float WORLDMAP_EXPRESS_PREFAB_CANVAS_X = 0.0f;
    public static float WORLDMAP_EXPRESS_PREFAB_CANVAS_Y = 0.0f;
    public static float WORLDMAP_EXPRESS_PREFAB_CANVAS_WIDTH = 0.0f;
    public static float WORLDMAP_EXPRESS_PREFAB_CANVAS_HEIGHT = 0.0f;

    public static float WORLDMAP_EXPRESS_PREFAB_SCROLL_X = 0.0f;
    public static float WORLDMAP_EXPRESS_PREFAB_SCROLL_Y = 0.0f;
    public static float WORLDMAP_EXPRESS_PREFAB_SCROLL_WIDTH = 0.0f;
    public static float WORLDMAP_EXPRESS_PREFAB_SCROLL_HEIGHT = 0.0f;

    public static float WORLDMAP_EXPRESS_PREFAB_SCROLL_BUFFER_Y = 0.0f;
    public static float WORLDMAP_EXPRESS_PREFAB_SCROLL_MULTIPLIER = 0.0f;

    public static float SINGLE_PLAYER_PVE_NEW_MISSION_AD_BUFFER_Y = 0.0f;

    public static float WORLDMAP_SEAL8_PANEL_Y = 0.0f;
    public static float DAILYUPDATE_BOARD_TOP_MASK_Y = 0.0f;
    public static float DAILYUPDATE_BOARD_BOT_MASK_Y = 0.0f;

    public static float DIAMOND_LIST_PREFAB_DRAG_X = 0.0f;
    public static float DIAMOND_LIST_PREFAB_DRAG_Y = 0.0f;
    public static float DIAMOND_LIST_PREFAB_DRAG_WIDTH = 0.0f;
    public static float DIAMOND_LIST_PREFAB_DRAG_HEIGHT = 0.0f;

    public static float DIAMOND_LIST_PREFAB_CANVAS_X = 0.0f;
    public static float DIAMOND_LIST_PREFAB_CANVAS_Y = 0.0f;
    public static float DIAMOND_LIST_PREFAB_CANVAS_WIDTH = 0.0f;
    public static float DIAMOND_LIST_PREFAB_CANVAS_HEIGHT = 0.0f;

    public static float DIAMOND_LIST_PREFAB_SCROLL_X = 0.0f;
    public static float DIAMOND_LIST_PREFAB_SCROLL_Y = 0.0f;
    public static float DIAMOND_LIST_PREFAB_SCROLL_WIDTH = 0.0f;
    public static float DIAMOND_LIST_PREFAB_SCROLL_HEIGHT = 0.0f;

    public static float GUILD_WARFARE_MAP_HOVER_Y = 0.0f;

    public static float AVG_DIALOG_SKIP_SCALE = 1f;

    public static float ARENA_SELECT_TEAM_BUFFER_Y = 0.0f;
    public static float ARENA_SELECT_TEAM_FOOTER_BUFFER_Y = 0.0f;
    public static float ARENA_SETTING_BUFFER_Y = 0.0f;
    public static float ARENA_FACILITY_DETAIL_BUFFER_Y = 0.0f;
    public static float ARENA_AVAILABLEDEFENSE_BUFFER_Y = 0.0f;
    public static float ARENA_BUFF_INFO_BUFFER_Y = 0.0f;
    public static float ARENA_CURR_RECORD_BUFFER_Y = 0.0f;
    public static float ARENA_COMBAT_REWARD_BUFFER_Y = 0.0f;
    public static float ARENA_CURR_RECORD_DETAIL_BUFFER_Y = 0.0f;
    public static float ARENA_CURRENT_SEASON_BUFFER_Y = 0.0f;
    public static float ARENA_PAST_RECORD_BUFFER_Y = 0.0f;
    public static float ARENA_USER_RECORD_BUFFER_Y = 0.0f;
    public static float ARENA_PAST_RECORD_DETAIL_BUFFER_Y = 0.0f;
    public static float ARENA_SELF_DEFENSE_DETAIL_BUFFER_Y = 0.0f;

    public static float CHAT_SCROLL_MULTIPLIER = 1f;

    public static float BLACKHOLE_BG_BUFFER_Y = 0f;
    public static float BLACKHOLE_IRON_BG_BUFFER_Y = 0f;
    public static float BLACKHOLE_MAGIC_BG_BUFFER_Y = 0f;
    public static float BLACKHOLE_MAGIC_MAIN_1_BG_BUFFER_Y = 0f;
    public static float BLACKHOLE_MAGIC_MAIN_3_BG_BUFFER_Y = 0f;

    public static float CHAT_CAMERA_SIZE = 0.0f;
    /// <summary>
    /// Scales 480 by the height-over-width ratio relative to 1.5. A portrait screen with a ratio of
    /// 1.5 gives exactly 480, and a ratio of 16/9 gives 480 × 1.7778 / 1.5 ≈ 568.9, so taller
    /// screens get a larger size in direct proportion.
    /// </summary>
    public static float CHAT_UI_CAMERA_SIZE = 480.0f * (SCREEN_SAFE_AREA_HEIGHT / SCREEN_SAFE_AREA_WIDTH) / 1.5f;
    /// <summary>
    /// CHAT_UI_CAMERA_SIZE is declared just above, so it is already computed when this runs.
    /// Because float is a value type, this copies its value once, and assigning CHAT_UI_CAMERA_SIZE
    /// later does not move CHAT_BOX_Y_POSITION.
    /// </summary>
    public static float CHAT_BOX_Y_POSITION = CHAT_UI_CAMERA_SIZE;
    public static float CHAT_BUBBLE_RECT_X = 240.0f;
    public static float CHAT_BUBBLE_RECT_Y = -360.0f;
    public static float CHAT_BUBBLE_RECT_WIDTH = -320.0f;
    public static float CHAT_BUBBLE_RECT_HEIGHT = 530.0f;

    /// <summary>
    /// Starts with the same four values as the chat bubble rect above, but these are separate
    /// fields, so either set can be changed without affecting the other.
    /// </summary>
    public static float CHAT_BUBBLE_GAMEPLAY_RECT_X = 240f;
    public static float CHAT_BUBBLE_GAMEPLAY_RECT_Y = -360f;
    public static float CHAT_BUBBLE_GAMEPLAY_RECT_WIDTH = -320f;
    public static float CHAT_BUBBLE_GAMEPLAY_RECT_HEIGHT = 530f;

    public static float CHAT_NOTIFICATION_Y = 0f;
    public static float SCROLL_ALIGN_LEFT_X = 0f;

    public static float PREF_STORY_TIMELINE_BUFFER_Y = 0.0f;

    public static float NORMALIZED_GRID_SPACING = 126.0f;

    public static float GOLDEN_FRAME_BUFFER_HEIGHT = 0f;

    public static float BASE_CAMERA_DEPTH = -99f;
    public static float BUDO_TOURNAMENT_SCALE = 1f;
    public static float BUDO_TOURNAMENT_X_POS = 0f;
    public static float BUDO_TOURNAMENT_Y_POS = 0f;
    public static float BUDO_TOURNAMENT_BG_X = 0f;
    public static float BUDO_TOURNAMENT_BG_Y = 0f;
    public static float BUDO_TOURNAMENT_TORCH_SCALE = 0.38f;

    public static float RUNE_TUTORIAL_OFFSET_X = 0f;
    public static float RUNE_TUTORIAL_OFFSET_Y = 0f;

    public static float RUNE_TUTORIAL_TEAM_SELECT_OFFSET_X = 0f;

    public static float RUNE_TUTORIAL_RUNE_SELECT_OFFSET_X = 0f;
    public static float RUNE_TUTORIAL_RUNE_SELECT1_OFFSET_X = 0f;
    public static float RUNE_TUTORIAL_RUNE_SELECT2_OFFSET_X = 0f;
    public static float RUNE_TUTORIAL_RUNE_SELECT3_OFFSET_X = 0f;
    public static float RUNE_TUTORIAL_RUNE_SELECT4_OFFSET_X = 0f;
    public static float RUNE_TUTORIAL_RUNE_TEAM_SELECT_ARROW_OFFSET_X = 0f;
    public static float RUNE_TUTORIAL_RUNE_SELECT4_OFFSET_Y = 0f;
    public static float RUNE_TUTORIAL_RUNE_SELECT_OFFSET_Y = 0f;
    public static float RUNE_TUTORIAL_TEAM_SELECT_OFFSET_Y = 0f;

    public static float RUNE_TUTORIAL_CARDVIEW_OFFSET_X = 0f;
    public static float RUNE_TUTORIAL_CARDVIEW_OFFSET_Y = 0f;

    public static float RUNE_TUTORIAL_TO_MEMBER_ONE_X = 0f;
    public static float RUNE_TUTORIAL_TO_MEMBER_ONE_Y = 0f;
    public static float RUNE_TUTORIAL_TO_SELECTION_X = 0f;
    public static float RUNE_TUTORIAL_TO_SELECTION_Y = 0f;
    public static float RUNE_TUTORIAL_TO_EDIT_TEAM_Y = 0f;
    public static float RUNE_TUTORIAL_TO_EDIT_TEAM_X = 0f;

    public static float PLAYER_PROGRESS_PINNED_MESSAGE_BANNER_Y = 0.0f;
    public static float PLAYER_PROGRESS_PINNED_MESSAGE_SCROLL_Y = 0.0f;

    public static float PACKAGE_UNCLAIMEDITEM_DATA_LINE_SPACING = 0f;

    public static float PREFERENCES_GAME_MANUAL_CONTENT_BOTTOM_MASK = 0f;

}

/// <summary>
/// To use customformat of numbers
/// </summary>
public class PluralFormatProvider : IFormatProvider, ICustomFormatter {
    public PluralFormatProvider() {
    }

    /// <summary>
    /// Returns itself for every requested type. String.Format asks its provider for an
    /// ICustomFormatter, so each placeholder is routed to Format below.
    /// </summary>
    public object GetFormat(Type formatType) {
        return this;
    }

    /// <summary>
    /// Splits the placeholder's format text on ';' and picks part 0 when the value is exactly 1,
    /// otherwise part 1, then joins the number and word with a space. For example String.Format(new
    /// PluralFormatProvider(), "{0:card;cards}", 3) gives "3 cards", a value of 1 gives "1 card",
    /// and 0 or -2 take the plural part.
    /// </summary>
    public string Format(string format, object arg, IFormatProvider formatProvider) {
        string[] split = format.Split(';');
        // The unboxing cast needs arg to be a boxed int: a long, a string or null throws instead
        // of being converted. The format also needs a second ';' part for any count other than 1,
        // or split[1] is out of range. A placeholder with no format text arrives here with format
        // null.
        int n = (int)arg;
        int form = n == 1 ? 0 : 1;

        return n.ToString() + " " + split[form];
    }
}

/// <summary>
/// Frees the mesh held by this GameObject's MeshFilter when this component is destroyed. The work
/// is done in OnDestroy, so only disabling the component or its object does not trigger it.
/// </summary>
public class DestroyMeshOnDisable : MonoBehaviour {

    public DestroyMeshOnDisable() { }

    /// <summary>
    /// Reading MeshFilter.mesh returns this filter's own mesh instance, which Unity creates from
    /// the shared mesh on first access, so the object destroyed is that instance and not the shared
    /// asset. If the object has no MeshFilter, nothing happens.
    /// </summary>
    private void OnDestroy() {
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        if(meshFilter != null) {
            DestroyImmediate(meshFilter.mesh);
        }
    }
}

/// <summary>
/// Destroys its whole GameObject immediately, but only from OnPreRender. Unity sends that message
/// to scripts on a GameObject that has a Camera, before that camera renders, so on an object
/// without a camera this code is not reached.
/// </summary>
public class DestroyOnAwake : MonoBehaviour {

    public DestroyOnAwake() { }

    private void OnPreRender() {
        DestroyImmediate( gameObject );
    }
}

/// <summary>
/// Has no fields or methods, so attaching it adds nothing to a GameObject beyond the component
/// itself.
/// </summary>
public class DummyValue : MonoBehaviour {
    public DummyValue() {

    }
}

/// <summary>
/// Base MonoBehaviour whose properties hide the inherited component shortcuts with lazily cached
/// GetComponent lookups. The hiding is non-virtual, so the cached versions are used only when the
/// reference is typed as iMonoBehaviour or a subclass. Through a Component or MonoBehaviour
/// reference, the inherited members run instead.
/// </summary>
public class iMonoBehaviour : MonoBehaviour {
    /// <summary>
    /// Each cache starts null and is filled on the first read of its property. Unity's == overload
    /// reports a destroyed component as null, so a destroyed one is looked up again. A component
    /// the object lacks leaves the field null, so GetComponent runs again on every read.
    /// </summary>
    private Transform _cachedTransform;
    private Renderer _cachedRenderer;
    private Rigidbody _cachedRigidbody;
    private Collider _cachedCollider;
    private Camera _cachedCamera;
    private ParticleSystem _cachedParticleSystem;
    private ParticleEmitter _cachedParticleEmitter;
    private AudioSource _cachedAudioSource;
    private GUITexture _cachedGUITexture;
    private GUIText _cachedGUIText;
    private Light _cachedLight;
    private Animation _cachedAnimation;

    public Transform transform {
        get {
            if(_cachedTransform == null) {
                _cachedTransform = GetComponent<Transform>();
            }
            return _cachedTransform;
        }
    }

    /// <summary>
    /// Vector3 is a struct and transform.position returns a copy, so one axis cannot be assigned in
    /// place. Each setter rebuilds the vector from the value and the other two current axes and
    /// writes it back; the local position and local scale properties below follow the same pattern.
    /// </summary>
    public float positionX {
        get {
            return transform.position.x;
        }
        set {
            transform.position = new Vector3( value, transform.position.y, transform.position.z );
        }
    }

    public float positionY {
        get {
            return transform.position.y;
        }
        set {
            transform.position = new Vector3( transform.position.x, value, transform.position.z );
        }
    }

    public float positionZ {
        get {
            return transform.position.z;
        }
        set {
            transform.position = new Vector3( transform.position.x, transform.position.y, value );
        }
    }

    public float localPositionX {
        get {
            return transform.localPosition.x;
        }
        set {
            transform.localPosition = new Vector3( value, transform.localPosition.y, transform.localPosition.z );
        }
    }

    public float localPositionY {
        get {
            return transform.localPosition.y;
        }
        set {
            transform.localPosition = new Vector3( transform.localPosition.x, value, transform.localPosition.z );
        }
    }

    public float localPositionZ {
        get {
            return transform.localPosition.z;
        }
        set {
            transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y, value );
        }
    }

    public float localScaleX {
        get {
            return transform.localScale.x;
        }
        set {
            transform.localScale = new Vector3( value, transform.localScale.y, transform.localScale.z );
        }
    }

    public float localScaleY {
        get {
            return transform.localScale.y;
        }
        set {
            transform.localScale = new Vector3( transform.localScale.x, value, transform.localScale.z );
        }
    }
    public float localScaleZ {
        get {
            return transform.localScale.z;
        }
        set {
            transform.localScale = new Vector3( transform.localScale.x, transform.localScale.y, value );
        }
    }

    public Renderer renderer {
        get {
            if(_cachedRenderer == null) {
                _cachedRenderer = GetComponent<Renderer>();
            }
            return _cachedRenderer;
        }
    }

    public Rigidbody rigidbody {
        get {
            if(_cachedRigidbody == null) {
                _cachedRigidbody = GetComponent<Rigidbody>();
            }
            return _cachedRigidbody;
        }
    }

    public Collider collider {
        get {
            if(_cachedCollider == null) {
                _cachedCollider = GetComponent<Collider>();
            }
            return _cachedCollider;
        }
    }

    /// <summary>
    /// Falls back to Camera.main when the object has no Camera of its own. The fallback is cached
    /// as well, so if a different camera later becomes main, it is not picked up until the cached
    /// one is destroyed.
    /// </summary>
    public Camera camera {
        get {
            if(_cachedCamera == null) {
                _cachedCamera = GetComponent<Camera>();
                if(_cachedCamera == null) {
                    _cachedCamera = Camera.main;
                }
            }
            return _cachedCamera;
        }
    }

    public ParticleSystem particleSystem {
        get {
            if(_cachedParticleSystem == null) {
                _cachedParticleSystem = GetComponent<ParticleSystem>();
            }
            return _cachedParticleSystem;
        }
    }

    public ParticleEmitter particleEmitter {
        get {
            if(_cachedParticleEmitter == null) {
                _cachedParticleEmitter = GetComponent<ParticleEmitter>();
            }
            return _cachedParticleEmitter;
        }
    }

    public AudioSource audio {
        get {
            if(_cachedAudioSource == null) {
                _cachedAudioSource = GetComponent<AudioSource>();
            }
            return _cachedAudioSource;
        }
    }

    public GUITexture guiTexture {
        get {
            if(_cachedGUITexture == null) {
                _cachedGUITexture = GetComponent<GUITexture>();
            }
            return _cachedGUITexture;
        }
    }

    public GUIText guiText {
        get {
            if(_cachedGUIText == null) {
                _cachedGUIText = GetComponent<GUIText>();
            }
            return _cachedGUIText;
        }
    }

    public Light light {
        get {
            if(_cachedLight == null) {
                _cachedLight = GetComponent<Light>();
            }
            return _cachedLight;
        }
    }

    public Animation animation {
        get {
            if(_cachedAnimation == null) {
                _cachedAnimation = GetComponent<Animation>();
            }
            return _cachedAnimation;
        }
    }

    /// <summary>
    /// Subtracts the target's world position from this object's world position axis by axis,
    /// ignoring the rotation and scale of either transform. For example, this object at (5, 2, 0)
    /// and a target at (1, 1, 0) give (4, 1, 0). A null target returns this object's own world
    /// position, the same as measuring from the origin.
    /// </summary>
    public Vector3 GetLocalPositionOf( Transform targetTransform ) {
        if(targetTransform == null) {
            return transform.position;
        }
        float x = transform.position.x - targetTransform.position.x;
        float y = transform.position.y - targetTransform.position.y;
        float z = transform.position.z - targetTransform.position.z;

        return new Vector3( x, y, z );
    }

    public void SetActive( bool isActive ) {
        gameObject.SetActive( isActive );
    }

    /// <summary>
    /// activeSelf reports only this object's own flag, so it can be true while an inactive parent
    /// keeps the object inactive in the hierarchy.
    /// </summary>
    public bool IsActive() {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Both Tween overloads pass their arguments unchanged to Common.iTweenTo with this GameObject;
    /// the second one adds a start delay. The ease defaults to easeOutExpo.
    /// </summary>
    public void Tween(float duration, Action<float> onUpdate, Action onComplete = null, iTween.EaseType easeType = iTween.EaseType.easeOutExpo) {
        Common.iTweenTo(gameObject, duration, onUpdate, onComplete, easeType);
    }

    public void Tween(float delay, float duration, Action<float> onUpdate, Action onComplete = null, iTween.EaseType easeType = iTween.EaseType.easeOutExpo) {
        Common.iTweenTo(gameObject, delay, duration, onUpdate, onComplete, easeType);
    }

    /// <summary>
    /// Maps the tween value onto the range from..to before calling onUpdate, so the callback gets
    /// from + (to - from) × val. With from 10 and to 30, a val of 0.5 yields 20, 0 yields 10 and 1
    /// yields 30. If from is greater than to, offset is negative and the reported value falls.
    /// </summary>
    public void ValueTo(float from, float to, float duration, Action<float> onUpdate, Action onComplete = null, iTween.EaseType easeType = iTween.EaseType.easeOutExpo) {
        float offset = to - from;
        Action<float> internalAction = (val) => {
            float result = from + offset * val;
            onUpdate(result);
        };

        Common.iTweenTo(gameObject, duration, internalAction, onComplete, easeType);
    }

    /// <summary>
    /// Reparents the object to t, then resets its local position to zero and local scale to one, so
    /// it sits at t's origin at t's scale. Rotation is not reset: assigning parent keeps the world
    /// rotation, so the local rotation changes to preserve it. A null t moves the object to the
    /// scene root, where the reset values become world values.
    /// </summary>
    public void Place(Transform t) {
        gameObject.transform.parent = t;
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localScale = Vector3.one;
    }
}
