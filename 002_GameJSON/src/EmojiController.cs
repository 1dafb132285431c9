/*
 * Drives the emoji menu and the emoji bubbles shown over player monster slots in cooperative play.
 * The instance property loads the prefab under the emoji camera and runs Init, which builds one
 * Emoji per id in the user's selection and a grid of EmojiButtons from them, then starts hidden.
 * Tapping an emoji closes the menu, sends the choice through CoopModeController in coop mode, and
 * shows a bubble over every slot the player owns. Each bubble slides up, dims its monster, slides
 * back after a delay, and is then hidden with the monster undimmed; while any of the player's own
 * slots is in that cycle, further taps are ignored.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EmojiController : MonoBehaviour {

    public Vector2 backGroundSize = new Vector2(600, 260);
    public string emojiMenuButton_SpriteName = "emoji_button";
    public string emojiMenuButton_SpriteName_Hover = "emoji_button_over";

    public float emojiShowDuration = 1.5f;
    public float emojiAnimationDuration = 0.3f;

    /// <summary>
    /// Backing field for instance; DeActivate clears it, so the next access reloads the prefab.
    /// </summary>
    private static EmojiController _instance;

    /// <summary>
    /// Cached by GetSelf after the first successful room lookup.
    /// </summary>
    MPRoomPlayer self;

    public bool isShowMenu;
    public bool canShowEmoji;

    public Button emojiMenuButton;

    public Emoji[] emojiList;

    protected ListViewAdapter adapter = new ListViewAdapter();
    protected Rect _scrollAreaRect = new Rect(0, 5, 240, 240);
    protected Rect _canvasAreaRect = new Rect(0, 0, 240, 240);
    protected Rect _dragDetectionLayerRect = new Rect(0, 0, 240, 240);

    public GameObject emojiContainer_GO;
    public GameObject emojiMenu_GO;
    public GameObject topMask_GO;
    public GameObject bottomMask_GO;

    private List<EmojiButton> emojiButtonList = new List<EmojiButton>();

    public tk2dSprite emojiMenuButtonSprite;
    public tk2dSlicedSprite emojiMenuSprite;

    /// <summary>
    /// Slot indexes of the player's own bubbles that are still in their show cycle; OnItemTapped
    /// does nothing while this list is non-empty.
    /// </summary>
    public List<int> disableEmojiKeyList = new List<int>();

    /// <summary>
    /// Indexed by monster slot, not by player, and filled lazily by ShowEmojiIcon.
    /// </summary>
    public EmojiIcon[] emojiIcon;

    public Button wholeScreenButton;

    private GridPrefab gridPrefab;

    int maxPlayer = 6;
    int maxEmojiIcon = 9;

    /// <summary>
    /// Records whether any monster covers each slot and is rebuilt by ShowEmojiIconByPlayerIndex.
    /// ShowEmojiIcon reads it, so it must be built before ShowEmojiIcon is called directly.
    /// </summary>
    public bool[] _playerMonsterIndexExist;
    public int[] _playerMonsterIndex = new int[]{1, 1, 2, 2, 3, 3};

    /// <summary>
    /// Tween names registered through AddItween, which StopITween stops and drains.
    /// </summary>
    public List<string> iTweenName = new List<string>();

    public static EmojiController instance {
        get {
            // Loading the prefab under EmojiCamera.GetInstance also creates the camera if needed;
            // Init runs once per loaded instance.
            if(_instance == null) {
                _instance = ResourcesManager.PrefabLoader.Load<EmojiController>(ResourcesManager.PrefabLoader.ID.EmojiController_Prefab);
                _instance.transform.parent = EmojiCamera.GetInstance().transform;
                _instance.transform.localPosition = Vector3.zero;
                _instance.Init();
            }
            return _instance;
        }
    }

    public MPWaitingRoom GetCurrentRoom() {
        if(MPLobbyLogic.GetInstance() != null) {
            return MPLobbyLogic.GetInstance().GetCurrentRoom();
        }
        return null;
    }

    /// <summary>
    /// Finds the local player by user id in the current room. Until a room exists it stays null and
    /// is retried on the next call.
    /// </summary>
    public MPRoomPlayer GetSelf() {
        if(self == null) {
            if(MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
                self = MPLobbyLogic.GetInstance().GetCurrentRoom().GetPlayerByUid(Game.runtimeData.user.uid);
        }
        return self;
    }

    void Start() {
       
    }

    private void Init() {
        emojiList = new Emoji[Game.runtimeData.selectedEmoji.Length];
        emojiIcon = new EmojiIcon[maxPlayer];

        for (int i = 0; i < Game.runtimeData.selectedEmoji.Length; i++) {
            emojiList[i] = new Emoji(Game.runtimeData.selectedEmoji[i]);
        }

        // Must run after emojiList is filled, since the adapter is built from it, and before
        // gridPrefab.Setup, which reads the adapter.
        _RenewAdapter();

        gridPrefab = GridPrefab.Create(emojiContainer_GO.transform, delegate(float position){ });

        gridPrefab.scrollAreaRect = this._scrollAreaRect;
        gridPrefab.canvasAreaRect = this._canvasAreaRect;
        gridPrefab.dragDetectionLayerRect = this._dragDetectionLayerRect;

        gridPrefab._rowsShowCount = 3;
        gridPrefab._itemMargin = 0;
        gridPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.EmojiButton_Prefab, 3);

        emojiMenuButton.onTap = delegate(){
            EmojiMenuButtonAction();
        };

        if (gridPrefab != null)
            gridPrefab.onItemTapped += OnItemTapped;

        // Collected after Setup so that Show and Hide can reach every created button directly.
        Dictionary<object, GridOption> tmp = gridPrefab.GetAvailableItems();
        foreach(GridOption g in tmp.Values) {
            emojiButtonList.Add((EmojiButton)g);
        }

        // Starts hidden and inactive; Show or Activate turns it on.
        Hide();

        wholeScreenButton.onTap = delegate(){
            if(isShowMenu) {
                HideMenu();
            }
        };
    }

    public void Setup() {

    }

    public void Hide() {
        canShowEmoji = false;
        DisableAllEmojiButton();
        emojiMenuButton.enable = false;
        gameObject.SetActive(false);
        emojiMenuSprite.dimensions = new Vector2(emojiMenuSprite.dimensions.x, 10);
        // Puts the bottom mask at the closed position that HideMenu animates to (y 470) and
        // shrinks the background, so the next ShowMenu opens from the collapsed state.
        bottomMask_GO.transform.localPosition = new Vector3(topMask_GO.transform.localPosition.x, 470, topMask_GO.transform.localPosition.z);
        emojiMenu_GO.SetActive(false);
    }

    public void Show() {
        canShowEmoji = true;
        emojiMenuButton.enable = true;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Assumes _playerMonsterIndexExist holds at least maxPlayer entries.
    /// </summary>
    public void CheckPlayerMonsterIndexExist() {
        for(int i = 0; i < maxPlayer; i++) {
            _playerMonsterIndexExist[i] = hasPlayerMonsterIndex(i);
        }
    }

    public void EmojiMenuButtonAction() {
        if(!isShowMenu) {
            ShowMenu();
        }else {
            HideMenu();
        }
    }

    private void _RenewAdapter() {

        adapter = new ListViewAdapter();

        foreach (Emoji emoji in emojiList) {
            emoji.SetInitAction(OnItemInit);
            adapter.Add(emoji);
        }
    }

    public void Activate () {
        Show ();
    }

    /// <summary>
    /// Releases the skill block if the menu is open and stops the bubble tweens. It then destroys
    /// the camera, which takes this object with it as its child.
    /// </summary>
    public void DeActivate() {
        if(isShowMenu) {
            SkillInstance.RemoveBlock(this);
            isShowMenu = false;
        }
        for(int i = 0; i < emojiIcon.Length; i++) {
            if(emojiIcon[i] != null && emojiIcon[i].textureContainer_GO != null) {
                iTween.Stop(emojiIcon[i].textureContainer_GO);
            }
        }
        _instance = null;
        EmojiCamera.GetInstance().DeActivate();
    }

    /// <summary>
    /// Maps the monster's collider width to how many slots it covers: 3 or more gives 5, 1.2 or
    /// more gives 2, anything smaller gives 1. For example, a width of 1.5 covers 2 slots.
    /// </summary>
    public int GetCardIconWidth(PlayerMonsterInstance playerMonster) {
        if(playerMonster.myT.GetComponent<Collider>().bounds.size.x >= 3) {
            return 5;
        }
        else if(playerMonster.myT.GetComponent<Collider>().bounds.size.x >= 1.2f) {
            return 2;
        }
        else {
            return 1;
        }
    }

    public EmojiIcon CreateEmojiIcon(int index) {
        PlayerMonsterInstance playerMonster = null;
        int team = 0;
        int width = 0;
        float x = 0;
        int teamIndex = 0;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
            teamIndex = Labyrinth.LevelPlayerMonster[i]._team;
            width = GetCardIconWidth(Labyrinth.LevelPlayerMonster[i]);
            // A monster covers the slots from team to team + width - 1.
            if(index >= teamIndex && index <= ((teamIndex + width) - 1)) {
                playerMonster = Labyrinth.LevelPlayerMonster[i];
                // Spaces the slots 104 units apart, centred on the monster: width 2 gives -52 and
                // 52, width 5 gives -208 to 208, and width 1 gives 0.
                x = ((index - teamIndex) * 100) - (50 * (width - 1)) + ((index - teamIndex) * 4) - ((width - 1) * 2);
                break;
            }
        }

        if(playerMonster != null) {
            EmojiIcon emojiIcon = ResourcesManager.PrefabLoader.Load<EmojiIcon>(ResourcesManager.PrefabLoader.ID.EmojiIcon_Prefab);
            emojiIcon.transform.parent = playerMonster.myT;
            emojiIcon.transform.position = new Vector3(playerMonster.myT.position.x - 0.3115f, playerMonster.myT.position.y + 0.3115f, playerMonster.myT.position.z - 1);
            emojiIcon.container_GO.transform.localPosition = new Vector3(x, 0, 0);
            // Starts the bubble below its resting place; ShowEmojiIcon slides it up to y 0 and
            // HideEmojiIcon slides it back to -100.
            emojiIcon.textureContainer_GO.transform.localPosition = new Vector3(0, -100, 0);
            emojiIcon.transform.localScale = new Vector3(0.00625f, 0.00625f, 0.00625f);
            emojiIcon.playerMonster = playerMonster;
            // Uses the card icon's material when there is one; otherwise it uses the monster's own
            // renderer material, flagged as combined.
            if(playerMonster.cardIcon != null) {
                emojiIcon.isCombinedMonster = false;
                emojiIcon.playerMonsterMaterial = playerMonster.cardIcon.cardIconSpriteView.GetComponent<Renderer>().material;
            }
            else {
                emojiIcon.isCombinedMonster = true;
                emojiIcon.playerMonsterMaterial = playerMonster.myT.GetComponent<Renderer>().material;
            }
            return emojiIcon;
        }
        else {
            Watchdog.LogError("[Emoji] index not found");
            return null; 
        }
    }

    public void EnableAllEmojiButton() {
        foreach(EmojiButton e in emojiButtonList) {
            e.Show();
        }
    }

    public void DisableAllEmojiButton() {
        foreach(EmojiButton e in emojiButtonList) {
            e.Hide();
        }
    }

    /// <summary>
    /// Uses the same slot-span test as CreateEmojiIcon; start skips earlier monsters in the list.
    /// </summary>
    public bool hasPlayerMonsterIndex(int index, int start = 0) {
        for(int i = start; i < Labyrinth.LevelPlayerMonster.Count; i++) {
            int width = GetCardIconWidth(Labyrinth.LevelPlayerMonster[i]);
            int team = Labyrinth.LevelPlayerMonster[i]._team;
            if(index >= team && index <= ((team + width) - 1)) {
                return true;
            }
        }
        return false;
    }

    public Emoji GetEmojiById(int emoji_id) {
        // Always builds a new Emoji; ids outside the sprite table throw in the Emoji constructor.
        return new Emoji(emoji_id);
    }

    /// <summary>
    /// True when the slot belongs to the local player according to CoopModeController.monsterIndex;
    /// slots past the monster count never belong to the player.
    /// </summary>
    public bool isSelfEmoji(int index) {
        if(index < Labyrinth.LevelPlayerMonster.Count) {
            return CoopModeController.instance.monsterIndex[index] == GetSelf().coopPlayerIndex;
        }
        return false;
    }

    public void ShowEmojiIconByPlayerIndex(int playerIndex, int emoji_id) {
        Emoji emoji = GetEmojiById(emoji_id);
        if(emoji != null) {
            ShowEmojiIconByPlayerIndex(playerIndex, emoji);
        } else {
            Watchdog.LogError("[Emoji]Emoji id \"" + emoji_id +"\" not found");
        }
    }

    public void ShowEmojiIconByPlayerIndex(int playerIndex, Emoji emoji) {
        // Rebuilds the existence table whenever it is missing or monsterIndex has at most
        // maxPlayer entries.
        if(_playerMonsterIndexExist == null || CoopModeController.instance.monsterIndex.Length <= maxPlayer) {
            _playerMonsterIndexExist = new bool[maxPlayer];
            CheckPlayerMonsterIndexExist();
        }

        // A player who owns several slots gets a bubble on each, e.g. when slots 2 and 3 both
        // match playerIndex.
        for(int i = 0; i < CoopModeController.instance.monsterIndex.Length; i++) {
            if(playerIndex == CoopModeController.instance.monsterIndex[i]) {
                ShowEmojiIcon(i, emoji);
            }
        }
    }

    public void ShowEmojiIcon(int index, int emoji_id) {
        Emoji emoji = GetEmojiById(emoji_id);
        if(emoji != null) {
            ShowEmojiIcon(index, emoji);
        }
    }

    public void ShowEmojiIcon(int index, Emoji emoji) {
        // Skips slots with no covering monster; the index must be below maxPlayer, since both
        // arrays have that length.
        if(emojiIcon != null && _playerMonsterIndexExist[index]) {
            if(emojiIcon[index] == null) {
                emojiIcon[index] = CreateEmojiIcon(index);
            }
            if(emojiIcon[index] != null) {
                emojiIcon[index].emoji = emoji;
                emojiIcon[index].sprite.SetSprite(emoji.spriteName);
                emojiIcon[index].gameObject.SetActive(true);
                canShowEmoji = false;
                DisableShowEmojiButton(index);
                // The hide runs after the show time plus one animation time (1.8 s with the
                // defaults) and the restore after one more (2.1 s). This lets the bubble finish
                // sliding down before it is deactivated and its monster undimmed.
                StartCoroutine(EnableShowEmojiButtonCoroutine(index));
                StartCoroutine(HideEmojiCoroutine(index));
                iTween.MoveTo(emojiIcon[index].textureContainer_GO, iTween.Hash("y", 0, "time", emojiAnimationDuration, "islocal", true, "onupdate", (Action<object>)(newVal => {
                }), "oncomplete", (Action<object>)(newVal => {
                })));
            }
        }
    }

    public void HideEmojiIcon(int index) {
        if(emojiIcon != null && emojiIcon[index] != null) {
            iTween.MoveTo(emojiIcon[index].textureContainer_GO, iTween.Hash("y", -100f, "time", emojiAnimationDuration, "islocal", true, "onupdate", (Action<object>)(newVal => {
            }), "oncomplete", (Action<object>)(newVal => {
            })));
        }else{
            // With no bubble, the slot is re-enabled at once, so its key leaves
            // disableEmojiKeyList.
            EnableShowEmojiButton(index);
        }
    }

    public void AddItween(string name) {
        iTweenName.Add(name);
    }

    public void RemoveItween(string name) {
        iTweenName.Remove(name);
    }

    /// <summary>
    /// Stops tweens in the order they were registered, removing each name as it goes, until the
    /// list is empty.
    /// </summary>
    public void StopITween() {
        while(iTweenName.Count > 0) {
            iTween.StopByName(iTweenName[0]);
            iTweenName.RemoveAt(0);
        }
    }

    public void DisableShowEmojiButton(int index) {
        if(isSelfEmoji(index)) {
            // Only own slots are tracked, and showing again adds a second entry. Each
            // EnableShowEmojiButton removes one, so the entries balance as long as every show runs
            // its restore coroutine.
            disableEmojiKeyList.Add(index);
        }
        if(emojiIcon[index].playerMonster.cardIcon != null) {
            // Dims to a 0.3125 grey. Monsters without a card icon also switch to the die shader,
            // which EnableShowEmojiButton swaps for the flash shader.
            emojiIcon[index].playerMonsterMaterial.color = new Color(0.5f * 0.625f, 0.5f * 0.625f, 0.5f * 0.625f, 1);
        }
        else {
            emojiIcon[index].playerMonsterMaterial.shader = ShaderLib.monsterDieShader;
            emojiIcon[index].playerMonsterMaterial.color = new Color(0.5f * 0.625f, 0.5f * 0.625f, 0.5f * 0.625f, 1);
        }
    }

    public void EnableShowEmojiButton(int index) {
        if(isSelfEmoji(index)) {
            // Removed before the null check, so the key clears even when no bubble exists.
            disableEmojiKeyList.Remove(index);
        }
        if(emojiIcon == null || emojiIcon[index] == null)
            return;
        emojiIcon[index].gameObject.SetActive(false);
        if(emojiIcon[index].playerMonster.cardIcon != null) {
            emojiIcon[index].playerMonsterMaterial.color = new Color(1, 1, 1, 1);
        }
        else {
            emojiIcon[index].playerMonsterMaterial.color = new Color(1, 1, 1, 1);
            emojiIcon[index].playerMonsterMaterial.shader = ShaderLib.monsterFlashShader;
        }
    }

    public IEnumerator HideEmojiCoroutine(int index) {
        yield return new WaitForSeconds(emojiShowDuration + emojiAnimationDuration);
        HideEmojiIcon(index);
    }

    public IEnumerator EnableShowEmojiButtonCoroutine(int index) {
        yield return new WaitForSeconds(emojiShowDuration + emojiAnimationDuration + emojiAnimationDuration);
        EnableShowEmojiButton(index);
    }

    public void ShowMenu() {
        // Adds a skill block that HideMenu or DeActivate removes.
        SkillInstance.AddBlock(this);
        isShowMenu = true;
        emojiMenu_GO.SetActive(true);
        EnableAllEmojiButton();
        emojiMenuButtonSprite.SetSprite(emojiMenuButton_SpriteName_Hover);
        // Slides the bottom mask from the closed y of 470 up to 200 in 0.3 s, opening the
        // background.
        iTween.MoveTo(bottomMask_GO, iTween.Hash("y", 200f, "time", 0.3f, "islocal", true, "onupdate", (Action<object>)(newVal => {
            // Background height tracks the mask gap each frame: (topY - bottomY)*2.
            emojiMenuSprite.dimensions = new Vector2(emojiMenuSprite.dimensions.x, (topMask_GO.transform.localPosition.y - bottomMask_GO.transform.localPosition.y) * 2);
        }), "oncomplete", (Action<object>)(newVal => {
        })));
    }

    public void HideMenu() {
        SkillInstance.RemoveBlock(this);
        isShowMenu = false;
        DisableAllEmojiButton();
        emojiMenuButtonSprite.SetSprite(emojiMenuButton_SpriteName);
        // Slides the mask back to 470, collapsing the background through the same height formula.
        iTween.MoveTo(bottomMask_GO, iTween.Hash("y", 470f, "time", 0.3f, "islocal", true, "onupdate", (Action<object>)(newVal => {
            emojiMenuSprite.dimensions = new Vector2(emojiMenuSprite.dimensions.x, (topMask_GO.transform.localPosition.y - bottomMask_GO.transform.localPosition.y) * 2);
        }), "oncomplete", (Action<object>)(newVal => {
        })));
    }

    public void OnItemInit(Emoji data, EmojiButton prefab) {

    }

    public void OnItemTapped(object data, GridOption gridOption) {
        // Ignored while any of the player's own bubbles is still in its show cycle.
        if(disableEmojiKeyList.Count <= 0) {
            HideMenu();
            Emoji emoji = (Emoji)data;
            // Sends the choice to the other players only when a lobby exists and the game is in
            // coop mode; the local bubble is shown in both cases.
            if(MPLobbyLogic.GetInstance() != null && Game.runtimeData.isCoopMode) {
                CoopModeController.instance.SetEmojiIcon(GetSelf().coopPlayerIndex, emoji.id);
            }
            ShowEmojiIconByPlayerIndex(GetSelf().coopPlayerIndex, emoji);
        }
    }
}
