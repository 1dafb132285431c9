/*
 * Drives the menu layer's header bar: the level, diamonds, gold, the experience bar, the user name
 * or title, badges and several buttons, plus a co-op mode in which the diamond slot shows a room
 * ID and the gold slot shows stamina. Setup must run first, because it stores the instance that
 * the static AddExp uses and wires the tap handlers. Animated number changes go through iTween
 * ValueTo on tweening_GO, whose onupdate callbacks write the cached private fields and redraw the
 * text meshes. OnEnter, OnExit, ForceIn and ForceOut slide the whole header between startPositionY
 * and targetPositionY, and SetCoorp swaps sprite collections, fonts and the preference button's
 * action between the two modes.
 */
using System.Collections.Generic;
using UnityEngine;

using TOS;
using static Core;

public class MenuLayerHeader: iMonoBehaviour
{
		/// <summary>
		/// Only Setup assigns this, so the static AddExp and SetUnlimitRank rely on Setup having
		/// run first.
		/// </summary>
		private static MenuLayerHeader _instance;

		public GameObject tweening_GO;

		public TextMesh name_TM;


		
		public tk2dTextMesh levelTextMesh;
		public tk2dTextMesh diamondTextMesh;
		public tk2dTextMesh goldTextMesh;
		public tk2dTextMesh exp_TM;

		public tk2dTextMesh expPercentage_TM;

		public Button expInfo_Btn;

		public Transform helperContainer_T;
		public Transform helperRuneBall_sprite;
		public GameObject sparkAnimation_Prefab;

		public ProgressBar exp_ProgressBar;
		//這個控制元件包含「exp bar」效果
		public Transform expBarContainer_T;
		public GameObject missionAchieveNew;

		public Transform unlimitRankContainer_T;
		private MultiPlay_RankIcon rankIcon;
		private Unlimit_RankIcon unlimitRankIcon;

		public Badge dropdownMsg_Badge;
		
		public tk2dSprite diamondIcon;
		public tk2dSprite coinIcon;
		public tk2dSprite prefBtn;

		
		public tk2dSprite slotmachineBonusIcon;
		public Button slotMachineBonusBtn;
		
		//快遞按鈕。
		public Button expressBtn;
		//顯示快遞是否有訊息的小訊息。
		public tk2dSprite expressNewIcon;
		//快遞控制項
		public GameObject express_GO;
		
		//TOSGO081新功能 UID 右上角圖案
		public Button UIDInfoBtn;
		public TextMesh uid_TM;
		
		public WorldmapAdBannerController adBannerController;
		public MarkSixController markSixController;
		public VotingController votingController;
		
		
		public GameObject btns;


		//標題
		private string _title;

		//控制項：標題欄背景
		public TitleBar titleBar;

		//用於確定是否已執行setupExpBar方法。
		public bool expBarSetupDone;

		/// <summary>
		/// Target width for the gold text when the express control is shown. Zero means it has not
		/// been measured yet; SetGold reads it from express_GO's BoxCollider and uses 97 when there
		/// is no collider.
		/// </summary>
		private float textWidth;

		//動畫位置/坐标
		public float startPositionY;
		/// <summary>
		/// OnEnter moves the header from startPositionY to targetPositionY, and OnExit moves it
		/// back, so targetPositionY is the shown position and startPositionY the tucked-away one.
		/// </summary>
		public float targetPositionY;

		public tk2dSpriteCollectionData normal;
		public tk2dSpriteCollectionData prefBtnSCD;
		public tk2dSpriteCollectionData multi;
		public tk2dSpriteCollectionData headerSCD;
		public tk2dSpriteCollectionData menuLayerUI;
		
		public tk2dFontData FontNumber;
		public tk2dFontData FontRmID;


		/// <summary>
		/// Records which sharing option is picked in ShowSelectionDialog. The OK handler acts only
		/// on GUILD_CHAT and LINE; any other value makes OK do nothing.
		/// </summary>
		public  enum SelectionType
		{
			NONE,
			GUILD_CHAT,
			CLIPBOARD,
			LINE
		}
		
		private SelectionType selectionType;

		/// <summary>
		/// -1 marks "nothing shown yet". Because any real value differs from it, the first animated
		/// SetDiamond or SetGold always tweens, starting from -1.
		/// </summary>
		private int _diamond = -1;
		private long _gold = -1;
		private float _currentExp = -1f;
		private float _maxExp = -1f;


		/// <summary>
		/// Clears the three number texts, shows the percentage instead of the absolute exp and
		/// hides the UID. Handlers are attached with +=, so each call to Setup adds one more
		/// handler to every button.
		/// </summary>
		public void Setup()
		{
			_instance = this;

			//排版初始化，清除文字
			levelTextMesh.text = string.Empty;
			levelTextMesh.Commit();
			diamondTextMesh.text = string.Empty;
			diamondTextMesh.Commit();
			goldTextMesh.text = string.Empty;
			goldTextMesh.Commit();
			
			//隱藏經驗條字體顯示
			exp_TM.GetComponent<Renderer>().enabled = false;
			expPercentage_TM.GetComponent<Renderer>().enabled = true;

			uid_TM.GetComponent<Renderer>().enabled = false;
			
			//经验值显示
			expInfo_Btn.onTap += () =>
			{
				AudioController.sfx.Play(SfxId.OPTION_ON);
				// Swaps the visibility of the two exp texts. exp_TM copies the percentage text's
				// state, then the percentage text takes the opposite, so exactly one of them ends
				// up visible after each tap.
				exp_TM.GetComponent<Renderer>().enabled = expPercentage_TM.GetComponent<Renderer>().enabled;
				expPercentage_TM.GetComponent<Renderer>().enabled = !exp_TM.GetComponent<Renderer>().enabled;
			};
			
			slotMachineBonusBtn.onTap += () =>
			{
				AudioController.sfx.Play( SfxId.OPTION_ON );
				DialogBuilder db  = new DialogBuilder();
				db.SetTitle( Locale.t("LABEL_1264"), 0f, 0f );
				string content = "";
				// Each bonus whose end time is still ahead of Watchdog's timestamp adds a title, a
				// label and the remaining time. For example, an end time 3600 seconds ahead
				// becomes a one-hour TimeSpan for GetTimeLeftString. The merge block comes last
				// and ends with a single newline instead of two.
				if(Watchdog.GetTimeStamp() < Game.runtimeData.user.limitedExpBonusEndTime) {
					int secondDiff = Game.runtimeData.user.limitedExpBonusEndTime - Common.getTimeStamp();
					System.TimeSpan timeLeft = new System.TimeSpan( 0, 0, secondDiff );
					string timeLeftString = Common.GetTimeLeftString(timeLeft);
					content += Locale.t("LABEL_1265");
					content += "\n";
					content += Locale.t("LABEL_1266");
					content += "\n";
					content += timeLeftString;
					content += "\n";
					content += "\n";
				}
				if(Watchdog.GetTimeStamp() < Game.runtimeData.user.limitedCoinBonusEndTime) {
					int secondDiff = Game.runtimeData.user.limitedCoinBonusEndTime - Common.getTimeStamp();
					System.TimeSpan timeLeft = new System.TimeSpan( 0, 0, secondDiff );
					string timeLeftString = Common.GetTimeLeftString(timeLeft);
					content += Locale.t("LABEL_1267");
					content += "\n";
					content += Locale.t("LABEL_1268");
					content += "\n";
					content += timeLeftString;
					content += "\n";
					content += "\n";
				}
				if(Watchdog.GetTimeStamp() < Game.runtimeData.user.limitedMergeBonusEndTime) {
					int secondDiff = Game.runtimeData.user.limitedMergeBonusEndTime - Common.getTimeStamp();
					System.TimeSpan timeLeft = new System.TimeSpan( 0, 0, secondDiff );
					string timeLeftString = Common.GetTimeLeftString(timeLeft);
					content += Locale.t("LABEL_1404");
					content += "\n";
					content += Locale.t("LABEL_1405");
					content += "\n";
					content += timeLeftString;
					content += "\n";
				}
				
				db.SetMessage(content, 0, 0);
				db.AddButton( Locale.t("LABEL_OK"), null);
				db.Show(false);
			};
			
			//快報按鈕。
			if(expressBtn != null)
			{
				expressBtn.onTap += () =>
				{
					AudioController.sfx.Play(SfxId.OPTION_ON);

					WorldMap_TOSExpress express = WorldMap_TOSExpress.GetInstance();
					// The shared express view is reparented under this header at local origin and
					// unit scale before its Setup runs.
					express.gameObject.transform.parent = this.gameObject.transform;
					express.gameObject.transform.localPosition = Vector3.zero;
					express.gameObject.transform.localScale = Vector3.one;
					express.Setup();
				};
			}
			if(UIDInfoBtn != null)
			{
				UIDInfoBtn.onTap += () =>
				{
					AudioController.sfx.Play(SfxId.OPTION_ON);
					if(uid_TM != null) {
						// The same swap as the exp toggle: the UID text and the name text trade
						// visibility on each tap.
						uid_TM.GetComponent<Renderer>().enabled = name_TM.GetComponent<Renderer>().enabled;
						name_TM.GetComponent<Renderer>().enabled = !uid_TM.GetComponent<Renderer>().enabled;
					}
				};
			}

			missionAchieveNew.SetActive( false );
		}

		private void expInfoFingerUp()
		{
			// Restores the default state, with the absolute exp hidden and the percentage shown.
			exp_TM.GetComponent<Renderer>().enabled = false;
			expPercentage_TM.GetComponent<Renderer>().enabled = true;
		}

		public void SetUId( string uid) 
		{
			uid_TM.text = uid;
		}


		/// <summary>
		/// The progress bar is built only on the first call, with a fixed rectangle and size. The
		/// text shows "current / max" through Common.number, and the percentage is floored: current
		/// 455 and max 1000 give 45%. The bar eases to the new percent over 0.4 seconds.
		/// </summary>
		public void SetExpBar(float max,  float current)
		{
			if ( !expBarSetupDone ) 
			{
				expBarSetupDone = true;
				exp_ProgressBar.Setup( expBarContainer_T, new Rect( 24, 10, 180, 22), new Vector2( 230, 42));
			}
			_currentExp = current;
			_maxExp = max;
			exp_TM.text = Common.number( (int)(current) ) + " / " + Common.number((int)max );
			exp_TM.Commit();

			expPercentage_TM.text = Mathf.FloorToInt(((float)current / max) * 100) + "%";
			expPercentage_TM.Commit();


			exp_ProgressBar.ChangeTo( (current) / max * 100f, false, .4f );
		}
		
		public static void AddExp(float exp)
		{
			_instance._AddExp(exp);
		}
		
		private void _AddExp(float exp)
		{
			// Clamps the gain so the tween never passes the max. With current 900, max 1000 and
			// exp 250, exp becomes 100 and the tween runs from 900 to 1000.
			if(_currentExp + exp > _maxExp)
				exp = _maxExp - _currentExp;
			
			// Only the bar follows this tween; the exp text meshes keep whatever SetExpBar last
			// wrote.
			iTween.ValueTo( tweening_GO, iTween.Hash( "from", _currentExp, "to", (_currentExp + exp), "time", 0.4f, "onupdate", (System.Action<object>)( newVal =>
					{
						OnExpUpdate( (float)newVal );
					} )));
		}
		
		private void OnExpUpdate(float exp)
		{
			_currentExp = exp;
			exp_ProgressBar.ChangeTo( (_currentExp) / _maxExp * 100f, false, .4f );
		}

		
		//由此更新用戶標題
		public void SetTitle( string title ) {
			// A null _title lets the first call through, and after that the name is redrawn only
			// when the title actually changes.
			if ( _title == null || _title != title ) {
				_title = title;
				SetTitle();
			}
		}
		
		private void SetTitle() {
			// A suspended user's name is replaced by a coloured label chosen by the suspend type.
			// Otherwise the title is wrapped in a colour tag when a colour code is set, with a
			// space before the title inside the tag.
			if ( Game.runtimeData.user.userSuspend == (int)UserSuspendType.NONE ) {
				if ( !string.IsNullOrEmpty(Game.runtimeData.userNameColorCode) ) {
					name_TM.text = "<color=" + Game.runtimeData.userNameColorCode + "> " + _title + "</color>";
				} else name_TM.text = _title;
			} else if ( Game.runtimeData.user.userSuspend == (int)UserSuspendType.UNDEFINED )
				name_TM.text = Common.ColorText( Locale.t("LABEL_950"), 255, 35, 0 );
			else
				name_TM.text = Common.ColorText( Locale.t("LABEL_944"), 255, 255, 0 );
		}
		
		public void SetLevel(int level)
		{
			levelTextMesh.text = string.Empty + level;
			levelTextMesh.Commit();
		}
		
		/// <summary>
		/// Without animation the value is written at once. Otherwise it tweens from the cached
		/// _diamond; each step is rounded up so the display shows whole numbers, and oncomplete
		/// writes the exact target. Passing the value already shown does nothing.
		/// </summary>
		public void SetDiamond(int diamond, bool animation = true)
		{
			if(!animation)
				OnDiamondUpdate(diamond);
			else
			{
				if(_diamond != diamond)
				{

					iTween.ValueTo( tweening_GO, iTween.Hash( "from", _diamond, "to", diamond, "time", 0.4f, "onupdate", (System.Action<object>)( newVal =>
					{
						OnDiamondUpdate( Mathf.CeilToInt((float)newVal) );
					} ), "oncomplete", (System.Action<object>)( newVal =>
					{
						OnDiamondUpdate(diamond);
					} )));
				}
			}
		}
		
		private void OnDiamondUpdate(int diamond)
		{
			_diamond = diamond;
			SetDiamond();
		}
		
		private void SetDiamond()
		{
			// SetCoorp(false) calls this to put the diamond count back after the room ID has used
			// the same text mesh.
			diamondTextMesh.text = _diamond + string.Empty;
			diamondTextMesh.Commit();
		}
		
		public void SetGold(int gold, bool animation = true)
		{
			// The gold text width is measured once and reused for every later scaling.
			if(textWidth == 0)
			{
				var boxCollider = express_GO.GetComponent<BoxCollider>();
				textWidth = boxCollider == null ? 97 : boxCollider.bounds.size.x;
			}
			
			if(!animation)
			{
				OnGoldUpdate(gold);
				SetGoldScale();
			}
			else
			{
				if(_gold != gold)
				{
					// During the tween the text is rescaled only when the length of the formatted
					// string changes, for example when 999 grows into 1000. This avoids measuring
					// the text on every step.
					var goldWidth = Common.number(_gold).Length;


					iTween.ValueTo( tweening_GO, iTween.Hash( "from", _gold, "to", gold, "time", 0.4f, "onupdate", (System.Action<object>)( newVal =>
					{
						OnGoldUpdate( Mathf.CeilToInt((float)newVal) );
						
						if(goldWidth != Common.number(_gold).Length)
						{
							SetGoldScale();
							goldWidth = Common.number(_gold).Length;
						}
					} ), "oncomplete", (System.Action<object>)( newVal =>
					{
						OnGoldUpdate(gold);
						SetGoldScale();
					} )));

				}
			}
		}
		
		/// <summary>
		/// The tween works on float values, so gold is split at 1,000,000,000 and only the lower
		/// part is animated. For example, 2,500,000,000 to 2,700,000,000 gives upperGoldFrom 2,
		/// lowerGoldFrom 500,000,000 and lowerGoldTo 700,000,000, and each step shows 2,000,000,000
		/// plus the tweened lower part.
		/// </summary>
		public void SetGold(long gold, bool animation = true)
		{
			if(textWidth == 0)
			{
				var boxCollider = express_GO.GetComponent<BoxCollider>();
				textWidth = boxCollider == null ? 97 : boxCollider.bounds.size.x;
			}
			
			string goldString = Common.number(gold);
			
			if(!animation)
			{
				OnGoldUpdate(gold);
				SetGoldScale();
			}
			else
			{
				if(_gold != gold)
				{
					int splitfactor = 1000000000;
					
					int upperGoldFrom = -1;
					int lowerGoldFrom = (int)(_gold%splitfactor);
					int upperGoldTo = -1;
					int lowerGoldTo = (int)(gold%splitfactor);
					
					// A value equal to or below the split factor keeps the upper part at -1, and
					// its whole value fits in the lower int.
					if(_gold > splitfactor)
					{
						upperGoldFrom = (int)(_gold/splitfactor);
						lowerGoldFrom = (int)(_gold%splitfactor);
					}
					else
						lowerGoldFrom = (int)_gold;
					
					if(gold > splitfactor)
					{
						upperGoldTo = (int)(gold/splitfactor);
						lowerGoldTo = (int)(gold%splitfactor);
					}
					else
						lowerGoldTo = (int)gold;

					var goldWidth = Common.number(_gold).Length;

					iTween.ValueTo( tweening_GO, iTween.Hash( "from", lowerGoldFrom, "to", lowerGoldTo, "time", 0.4f, "onupdate", (System.Action<object>)( newVal =>
					{
						long g = 0;
						// The upper part of the start value stays fixed during the steps. A value
						// without an upper part is shown as the tweened lower part alone.
						if(upperGoldFrom != -1)
							g = (long)upperGoldFrom*splitfactor + Mathf.CeilToInt((float)newVal);
						else
							g = Mathf.CeilToInt((float)newVal);
						
						OnGoldUpdate(g);
						
						
						if(goldWidth != Common.number(_gold).Length)
						{
							SetGoldScale();
							goldWidth = Common.number(_gold).Length;
						}
					} ), "oncomplete", (System.Action<object>)( newVal =>
					{
						long g = 0;
						if(upperGoldTo != -1)
							g = upperGoldTo*splitfactor + lowerGoldTo;
						else
							g = lowerGoldTo;
						// The final write uses the full target value, so any rounding in the float
						// steps is replaced at the end.
						OnGoldUpdate(gold);
						SetGoldScale();
					} )));


				}
			}
		}
		
		/// <summary>
		/// Both overloads store into the long _gold and redraw through SetGold().
		/// </summary>
		private void OnGoldUpdate(long gold)
		{
			_gold = gold;
			SetGold();
		}
		
		private void OnGoldUpdate(int gold)
		{
			_gold = gold;
			SetGold();
		}
		
		private void SetGold()
		{
			goldTextMesh.text = Common.number(_gold);
			goldTextMesh.Commit();
			


		}


		/// <summary>
		/// Renderer bounds are read here, so an inactive header is turned on for the measurement
		/// and turned off again afterwards.
		/// </summary>
		private void SetGoldScale()
		{
			bool hasDeactived = false;
			if(gameObject.activeSelf == false) {
				hasDeactived = true;
				gameObject.SetActive(true);
			}

			if(express_GO.activeSelf)
			{
				var textScale = 0f;
				// The scale makes the rendered width match textWidth and is capped at 1, so the
				// text shrinks but never grows past its normal size. For example, textWidth 97 and
				// a rendered width of 194 give a factor of 0.5.
				textScale = textWidth/goldTextMesh.GetComponent<Renderer>().bounds.size.x;

				goldTextMesh.gameObject.transform.localScale = new Vector3(Mathf.Min(goldTextMesh.gameObject.transform.localScale.x*textScale, 1), Mathf.Min(goldTextMesh.gameObject.transform.localScale.y*textScale, 1), 1);
			}
			else if( goldTextMesh.GetComponent<Renderer>().bounds.size.x > 155 ) {
				//原始值 155
				goldTextMesh.scale *= 155/goldTextMesh.GetComponent<Renderer>().bounds.size.x;
			}

			if(hasDeactived) {
				gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Acts only while the express control is active. Blocking hides the new-message icon,
		/// disables the button at once and fades its sprite from alpha 1 to 0.6 over 0.6 seconds.
		/// Unblocking fades back to 1 over one second, and only on completion re-enables the button
		/// and recomputes the icon through UpdateExpress.
		/// </summary>
		public void ChangeExpressButtonStatus(bool isBlock){
			if(express_GO.activeSelf){
				tk2dSprite book = expressBtn.gameObject.GetComponent<tk2dSprite>();
				
				if(isBlock) { //  1 -> 0.6
					expressNewIcon.gameObject.SetActive(false);
					expressBtn.enable = false;
					float value = 0;
					iTween.ValueTo( expressBtn.gameObject, iTween.Hash( "delay", 0f, "from", 1f, "to", 0.6f, "time", 0.6f, "easetype", iTween.EaseType.easeInOutQuart, "onupdate", ( System.Action<object>)(newVal => {
						value = (float)newVal;
						book.color = new Color(1, 1, 1, value );
					} ) ) );
				} else { // 0.6 -> 1
					float value = 0;
					iTween.ValueTo( expressBtn.gameObject, iTween.Hash( "delay", 0f, "from", 0.6f, "to", 1f, "time", 1f, "easetype", iTween.EaseType.easeInOutQuart, "onupdate", ( System.Action<object>)(newVal => {
						value = (float)newVal;
						//0.6 -> 1
						book.color = new Color(1, 1, 1, value );
					} ), "oncomplete", ( System.Action<object> )( newVal => {
						expressBtn.enable = true;
						UpdateExpress();
					} ) ) );
				}
			}
		}


		/// <summary>
		/// 创建动画，充当退出动画。
		/// </summary>
		public void OnExit(float delay)
		{
			// Any running slide is stopped first so that two tweens do not move the header at
			// once. The header then snaps to the shown position and moves to the tucked position
			// after the delay.
			iTween.Stop(this.gameObject);
			transform.localPosition = new Vector3(transform.localPosition.x, targetPositionY, transform.localPosition.z);
			iTween.MoveTo(this.gameObject, iTween.Hash("y", startPositionY, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeInCubic, "delay", delay));
		}

		/// <summary>
		/// 收起标题栏并隐藏标题栏。
		/// </summary>
		public void ForceOut()
		{
			iTween.Stop(this.gameObject);
			// Stops any slide and places the header at the tucked position with no animation.
			transform.localPosition = new Vector3(transform.localPosition.x, startPositionY, transform.localPosition.z);
		}

		/// <summary>
		/// 创建标题栏输入的动画。
		/// </summary>
		public void OnEnter(float delay)
		{
			iTween.Stop(this.gameObject);
			// Snaps to the tucked position, then slides to the shown position after the delay with
			// ease-out.
			transform.localPosition = new Vector3(transform.localPosition.x, startPositionY, transform.localPosition.z);
			iTween.MoveTo(this.gameObject, iTween.Hash("y", targetPositionY, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutCubic, "delay", delay));
		}

		/// <summary>
		/// 迫使标题栏展开并显示标题栏。
		/// </summary>
		public void ForceIn()
		{
			iTween.Stop(this.gameObject);
			// Stops any slide and places the header at the shown position with no animation.
			transform.localPosition = new Vector3(transform.localPosition.x, targetPositionY, transform.localPosition.z);
		}

		/// <summary>
		/// Creates the rank icon in the container on the first call and only re-initialises it with
		/// the current badge afterwards. The 0.6 scale is applied again on each call. It works on
		/// the instance stored by Setup.
		/// </summary>
		public void SetUnlimitRank(){
			if(Game.runtimeData != null && Game.runtimeData.user != null){
				int badge = Game.runtimeData.user.unlimitedBadge;
				if(_instance.unlimitRankIcon == null){
					_instance.unlimitRankIcon = Unlimit_RankIcon.Create (badge,  _instance.unlimitRankContainer_T);
				}else{
					_instance.unlimitRankIcon.init( badge);
				}
				_instance.unlimitRankIcon.transform.localScale = new Vector3 ( 0.6f, 0.6f, 1.0f );
			}
		}

		public void ReloadBadge() {
			bool hasExclamationMark = false;
			// A new scrolling message takes priority: it shows "！", otherwise the count of new
			// sub-names, otherwise 0. The express icon is refreshed at the end as well.
			if(ScrollingMessage.HasNewMessage(false)) {
				hasExclamationMark = true;
			}

			int subNameCount = 0;
			if(Game.runtimeData.userSubNames != null) {
				subNameCount = Game.GetNewSubNameCount();
			}
			
			if(hasExclamationMark) {
				dropdownMsg_Badge.SetBadge("！", 8);
			}
			else if(subNameCount > 0) {
				dropdownMsg_Badge.SetBadge(subNameCount);
			}
			else {
				dropdownMsg_Badge.SetBadge(0);
			}
			
			UpdateExpress();
		}
		
		/// <summary>
		/// Takes the level and exp from the arena user or the normal user. The exp text here has no
		/// spaces around "/", unlike SetExpBar. _currentExp and _maxExp are not touched, so a later
		/// AddExp still uses the values from SetExpBar.
		/// </summary>
		public void SetArena( bool arena )
		{
			float percentage = 0;
			if ( arena )
			{
				Debug.Log("Arena Mode");
				levelTextMesh.text = ArenaManager.GetInstance().arenaUser.level.ToString();
				percentage = (float)ArenaManager.GetInstance().arenaUser.currentLevelExp/(float)ArenaManager.GetInstance().arenaUser.currentLevelMaxExp;
				exp_TM.text = ""+ArenaManager.GetInstance().arenaUser.currentLevelExp+"/"+ArenaManager.GetInstance().arenaUser.currentLevelMaxExp;
			}
			else
			{
				Debug.Log("Not Arena Mode");
				levelTextMesh.text = Game.runtimeData.user.level.ToString();
				percentage = (float)Game.runtimeData.user.currentLevelExp/(float)Game.runtimeData.user.currentLevelMaxExp;
				exp_TM.text = ""+Game.runtimeData.user.currentLevelExp+"/"+Game.runtimeData.user.currentLevelMaxExp;
			}
			levelTextMesh.Commit();
			exp_ProgressBar.ChangeTo( percentage*100f, false, .4f );
			expPercentage_TM.text = Mathf.FloorToInt( percentage * 100f ) + "%";
			expPercentage_TM.Commit();
			exp_TM.Commit();

		}
		
		/// <summary>
		/// Co-op mode turns the preference button into a share button that opens
		/// ShowSelectionDialog. The diamond slot shows a room ID starting from the placeholder,
		/// which also hides btns. The gold slot shows stamina, refreshed every second. onTap is
		/// replaced with = here, so switching modes does not stack handlers.
		/// </summary>
		public void SetCoorp(bool coorpMode){
			if(coorpMode){

				prefBtn.Collection = multi;
				prefBtn.SetSprite("share_Normal");
				prefBtn.GetComponent<Button>()._tk2dHoverSpriteId = 1;
				prefBtn.GetComponent<Button>()._tk2dNormalSpriteId = 2;
				prefBtn.GetComponent<Button>().onTap = ()=>{
					AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
					ShowSelectionDialog();
				};
				

				diamondIcon.Collection = multi;
				diamondIcon.SetSprite("Room_Text");
				// After the collection changes, the renderer's material is taken from the new
				// collection's first material so the sprite draws from the right atlas.
				diamondIcon.GetComponent<Renderer>().material = diamondIcon.Collection.materials[0];
				diamondIcon.GetComponent<Renderer>().material.mainTexture = diamondIcon.Collection.materials[0].mainTexture;
				diamondIcon.ForceBuild();

				coinIcon.SetSprite("stamina");

				GetComponent<tk2dSprite>().Collection=headerSCD;
				GetComponent<tk2dSprite>().SetSprite("Header");

				diamondTextMesh.font = FontRmID;
				diamondTextMesh.scale = new Vector3(0.35f,0.45f,1.0f);
				SetRmID("------");
				diamondTextMesh.transform.localPosition = (Vector3)(new Vector2(475, -30.5f));

				goldTextMesh.color = new Color(1f, 1f, 1f,1f);
				goldTextMesh.color2 = new Color(.509803921568627f, .698039215686275f, .874509803921569f, 1.0f);
				
				Debug.LogError("Set UpdateStamina");
				// Any earlier repeating refresh is cancelled before a new one starts, so calling
				// this twice leaves a single one-second refresh.
				CancelInvoke("UpdateStamina");
				InvokeRepeating("UpdateStamina", 0f, 1f);
				goldTextMesh.text = Game.runtimeData.user.currentStamina.ToString() + "/" + Game.runtimeData.user.maxStamina;
				goldTextMesh.Commit();

				slotmachineBonusIcon.Collection = normal;
				slotmachineBonusIcon.SetSprite("Slot_Bonus_Up");
				slotmachineBonusIcon.GetComponent<Renderer>().material = diamondIcon.Collection.materials[0];
				slotmachineBonusIcon.GetComponent<Renderer>().material.mainTexture = diamondIcon.Collection.materials[0].mainTexture;
				slotmachineBonusIcon.ForceBuild();
			}
			else{
				prefBtn.Collection = prefBtnSCD;
				prefBtn.SetSprite ("headerPanel_preference_Normal");
				prefBtn.GetComponent<Button>()._tk2dHoverSpriteId = 13;
				prefBtn.GetComponent<Button>()._tk2dNormalSpriteId = 5;
				prefBtn.GetComponent<Button>().onTap = ()=>{
					// The view history is cleared on every tap, even when no view switch follows.
					// Switching is skipped when there is no current view or the preferences view
					// is already open.
					ViewController.lastViewIndexs = new List<ViewIndex>();

					if(ViewController.currentViewIndex != ViewIndex.NONE  && ViewController.currentViewIndex != ViewIndex.PREFERENCES_MAINMENU)
					{
						AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
						ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
					}
					else
					{
						AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
					}
				};

				btns.SetActive (true);
				
				diamondIcon.Collection = normal;
				diamondIcon.SetSprite("diamonds");
				diamondIcon.GetComponent<Renderer>().material = diamondIcon.Collection.materials[0];
				diamondIcon.GetComponent<Renderer>().material.mainTexture = diamondIcon.Collection.materials[0].mainTexture;
				diamondIcon.ForceBuild();
				
				coinIcon.SetSprite("coins");

				GetComponent<tk2dSprite>().Collection=menuLayerUI;
				GetComponent<tk2dSprite>().SetSprite("headerPanel");

				diamondTextMesh.font = FontNumber;
				diamondTextMesh.scale = new Vector3(0.45f,0.45f,1.0f);

				// The cached _diamond and _gold values are drawn again, replacing the room ID and
				// stamina texts.
				SetDiamond();
				diamondTextMesh.transform.localPosition = (Vector3)(new Vector2(460, -30.5f));
				
				Debug.LogError("Unset UpdateStamina");
				CancelInvoke("UpdateStamina");
				
				goldTextMesh.color = new Color(1f, .952941176470588f, .541176470588235f, 1);
				goldTextMesh.color2 = new Color(.439215686274510f, .415686274509804f, .309803921568627f, 1);
				SetGold();
				


				slotmachineBonusIcon.Collection = normal;
				slotmachineBonusIcon.SetSprite("Slot_Bonus_Up");
				slotmachineBonusIcon.GetComponent<Renderer>().material = slotmachineBonusIcon.Collection.materials[0];
				slotmachineBonusIcon.GetComponent<Renderer>().material.mainTexture = slotmachineBonusIcon.Collection.materials[0].mainTexture;
				slotmachineBonusIcon.ForceBuild();

			}
		}

		
		/// <summary>
		/// The "------" placeholder hides btns; any other room code shows them.
		/// </summary>
		public void SetRmID(string roomID = "------"){
			if( roomID == "------" ) {
				btns.SetActive(false);
			}
			else {
				btns.SetActive (true);
			}
			diamondTextMesh.text = roomID;
			diamondTextMesh.Commit();
		}

		/// <summary>
		/// InvokeRepeating in SetCoorp calls this by its name string, so a rename must also update
		/// that string and the CancelInvoke strings.
		/// </summary>
		public void UpdateStamina(){
			Debug.LogError("UpdateStamina");
			goldTextMesh.text = Game.runtimeData.user.currentStamina.ToString() + "/" + Game.runtimeData.user.maxStamina;
			goldTextMesh.Commit();

		}

		/// <summary>
		/// The guild chat option is offered only to users in a guild that is not the world guild;
		/// the LINE option is always offered. The first option is preselected and its action runs,
		/// so selectionType starts as that option's type. Tapping an option clears every selected
		/// flag, then its action sets the type and marks it selected.
		/// </summary>
		public void ShowSelectionDialog()
		{
			selectionType = SelectionType.NONE;
			List<LuckyDrawFriendOption> options = new List<LuckyDrawFriendOption>();
			
			DialogBuilder db = new DialogBuilder();
			db.SetTitle(Locale.t("LABEL_578_1", "@name", MPLobbyLogic.GetInstance().GetCurrentRoom().code), 1.3f, 0.1f);
			if(Game.runtimeData.user.guild != null && !Game.runtimeData.user.guild.isWorldGuild)
			{
				LuckyDrawFriendOption option = ResourcesManager.PrefabLoader.Load<LuckyDrawFriendOption>(ResourcesManager.PrefabLoader.ID.LuckyDrawFriendOption_Prefab);
				option.Init(MenuIcon.IconType.GUILD_CHAT, Locale.t("LABEL_352"), Locale.t("LABEL_441"), () =>
				            {
					selectionType = SelectionType.GUILD_CHAT;
					option.selected = true;
				});
				options.Add(option);
			}

			{
				LuckyDrawFriendOption option = ResourcesManager.PrefabLoader.Load<LuckyDrawFriendOption>(ResourcesManager.PrefabLoader.ID.LuckyDrawFriendOption_Prefab);
				option.Init(MenuIcon.IconType.LINE, Locale.t("LABEL_874"), Locale.t("LABEL_872"), () =>
				{
					selectionType = SelectionType.LINE;
					option.selected = true;
				});
				options.Add(option);
			}

			int index = 0;
			options.ForEach(option => {
				if(index == 0)
				{
					option.selected = true;
					if(option.onSelectedAction != null)
						option.onSelectedAction();
				}
				
				db.AddLinearSubView_V(option.gameObject, () => {
					options.ForEach(thisOption => thisOption.selected = false);
					if(option.onSelectedAction != null)
						option.onSelectedAction();
				}, index == 0);
				
				index++;
			});
			
			db.AddButton(Locale.t("LABEL_OK"), () =>
			             {
				switch(selectionType)
				{
				case SelectionType.GUILD_CHAT:
					// The guild and the room are checked again at the moment OK is tapped.
					// LoadFloor also sets the current stage and floor before the message is built.
					if(Game.runtimeData.user.guild != null && !Game.runtimeData.user.guild.isWorldGuild
					   && MPLobbyLogic.GetInstance().GetCurrentRoom() != null && MPLobbyLogic.GetInstance().GetCurrentRoom().masterPlayer != null)
					{
						ChatManager.SendIrcMessage(ChatManager.MessageType.SHARE_MP_ROOM, new MPRoomInfo_GuildChat(MPLobbyLogic.GetInstance().GetCurrentRoom().masterPlayer.name,
						                                                                                            MPLobbyLogic.GetInstance().GetCurrentRoom().code,
						                                                                                            LoadFloor(),
						                                                                                            MPLobbyLogic.GetInstance().GetCurrentRoom().staminaOption));
					}
					break;
				case SelectionType.LINE:
					// The share link is lineShareURL followed by "?", the view-index key set to
					// COOPPLAY_FLOORLIST's number, "&", and the room-code key set to the room
					// code. It is put into a localized message with the current floor name,
					// URL-escaped, appended to the helper URL and opened through
					// Application.OpenURL.
					string viewIndex = Core.Config.LINE_ENTER_COOPPLAY_VIEWINDEX;
					viewIndex = viewIndex + "=" + (int)ViewIndex.COOPPLAY_FLOORLIST;
					
					string roomCode = Core.Config.LINE_ENTER_ROOM_CODE;
					roomCode = roomCode + "=" + MPLobbyLogic.GetInstance().GetCurrentRoom().code;
					
					string url = Game.runtimeData.lineShareURL;
					url = url + "?" + viewIndex + "&" + roomCode;
					
					string message = Locale.t("LABEL_1058", "@floor_name", Game.runtimeData.currentFloor.name, "@url", url);
					message = WWW.EscapeURL(message);
					string fullURL = Core.Config.LINE_CHANGE_HELPER_URL + message;
					
					Application.OpenURL(fullURL);
					break;
				}
			}, false, true, 500f,false,0,false,false,string.Empty);
			db.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f,false,0,false,false,string.Empty);
			
			db.Show(false);
		}

		/// <summary>
		/// Looks up the room's floor by its floorId in the database. A found floor also becomes the
		/// current stage and floor. Without a room it returns null and changes nothing.
		/// </summary>
		private Floor LoadFloor()
		{
			Floor floor = null;
			if(MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
			{
				int floorId = MPLobbyLogic.GetInstance().GetCurrentRoom().floorId;
				floor = Game.database.floors[floorId];
			}
			
			if (floor != null)
			{
				Game.runtimeData.currentStage = floor.stage;
				Game.runtimeData.currentFloor = floor;
			}
			
			return floor;
		}

		public void SetTitleBar(){
			// A negative subNameId leaves the title bar unchanged.
			if(Game.runtimeData != null && Game.runtimeData.subNameId >= 0){
				titleBar.SetBar(Game.runtimeData.subNameId);
			}
		}
		
		public void UpdateSlotMachineBonus(){
			if(Game.runtimeData != null && Game.runtimeData.user != null){
				// The icon and its button are shown while any of the three bonus end times is
				// still ahead of Watchdog's timestamp, and hidden once all have passed.
				if(
					(Watchdog.GetTimeStamp() < Game.runtimeData.user.limitedExpBonusEndTime)
					|| (Watchdog.GetTimeStamp() < Game.runtimeData.user.limitedCoinBonusEndTime)
					|| (Watchdog.GetTimeStamp() < Game.runtimeData.user.limitedMergeBonusEndTime)
				) {
					slotmachineBonusIcon.gameObject.SetActive(true);
					slotMachineBonusBtn.enable = true;

					slotMachineBonusBtn.gameObject.SetActive(true);
				}
				else {
					slotmachineBonusIcon.gameObject.SetActive(false);
					slotMachineBonusBtn.enable = false;

					slotMachineBonusBtn.gameObject.SetActive(false);
				}
			}
		}
		
		public void UpdateExpress()
		{
			// Tutorial mode or missing express info hides the control. Otherwise the new-message
			// icon shows when any of the four categories has an update time later than the value
			// saved in PlayerPrefs. A missing key reads as 0, so any positive update time counts
			// as new.
			if(!Game.tutorialMode)
			{
				if(Game.runtimeData.userExpressInfo != null)
				{
					if( Game.runtimeData.userExpressInfo.topLeaderlastUpdateTime > PlayerPrefs.GetInt("EXPRESS_LEADER_IS_NEW") ||
					   Game.runtimeData.userExpressInfo.topMonsterlastUpdateTime > PlayerPrefs.GetInt("EXPRESS_MONSTERS_IS_NEW") ||
					   Game.runtimeData.userExpressInfo.topNurtureslastUpdateTime > PlayerPrefs.GetInt("EXPRESS_NUTURE_IS_NEW") ||
					   Game.runtimeData.userExpressInfo.topStageslastUpdateTime > PlayerPrefs.GetInt("EXPRESS_STAGE_IS_NEW"))
					{
						expressNewIcon.gameObject.SetActive(true);
					}
					else
					{
						expressNewIcon.gameObject.SetActive(false);
					}
					
					express_GO.SetActive(true);
				}
				else
				{
					express_GO.SetActive(false);
					expressNewIcon.gameObject.SetActive(false);
				}
			}
			else
			{
				express_GO.SetActive(false);
			}
		}
		
		/// <summary>
		/// 获取一个“控制项：标题栏背景”对象。
		/// </summary>
		/// <returns></returns>
		public TitleBar GetTitleBar()
		{
			return this.titleBar;
		}
}
