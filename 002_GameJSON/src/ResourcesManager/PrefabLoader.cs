/*
 * Loads prefab assets by enum member name and clones them under a parent transform. The full Load
 * overload reads Resources at "Prefabs/" plus the member name and clones the asset. It then passes
 * the clone to SetRatio, which renames it, parents it, resets its local scale and position, and
 * returns the requested component from its root. When no parent is given, the clone goes under a
 * single loader object; the private instance property creates that object on first need and caches
 * it in a static field, but only once Core.expansionLoaded is true. The shorter Load overloads
 * only fill in a null parent or Vector3.zero and forward to the full one.
 */
using System;
using UnityEngine;

namespace ResourcesManager {
	/**
	 * PrefabLoader
	 * 一個由unity管理實體物件，可用static載入prefab。
	 **/
	public class PrefabLoader : iMonoBehaviour {		
		/// <summary>
		/// Load turns each member into an asset path through ToString, so a member must be spelled
		/// exactly like its prefab file under Prefabs in a Resources folder. Renaming a member
		/// still compiles but makes its load come back null. Only None has an explicit value and
		/// the rest count up by one in the order written, so inserting a member shifts the numeric
		/// value of every member after it.
		/// </summary>
		public enum ID {
			/// <summary>
			/// Load gives None no special handling; it looks for Prefabs/None like any other
			/// member.
			/// </summary>
			None = 0,			// ID０沒有作用，當指定不分優先順序的方式。
			// 2013-07-15 找朋友對話框
			TeamPanel_Prefab,
			TeamDataPanel_Prefab,					// 隊伍資料面板。
			TeamSelectionPanel_Prefab,				// 出擊隊伍選取面板。
			TeamSelectionOption_Prefab,				// 出擊隊伍選取面板裡面的選項。
			TeamFullTeamPanel_Prefab,				// 玩家隊隊爆滿時的提示面板。
			RankingDetail_Prefab,					// 排行榜單位細目。
			RankingPopUpPanel_Prefab,				// 排行榜單位細目的Panel。
			// 2013-08-02 雙平面標題列
			MenuTitleBarSize_Prefab,				// 平行選單上方的標題。
			MenuTitleBarSize2_Prefab,				// 垂直選單左上角的提示文字。
			MenuTitleBarSize2Col_Prefab,			// 垂直選單左上標題列有兩欄時的版本
			// 2013-08-02 跑馬燈顯示訊息
			ScrollMessage_Prefab,					// 大螢幕的跑馬燈。
			ScrollMessage_extraSmall_Prefab,		// 特別小的跑馬燈。
			ScrollMessage_Small_Prefab,				// 跑馬燈小。
			ScrollMessage_Big_Prefab,				// 跑馬燈大。
			ScrollMessage_Bot_Prefab,				// 跑馬燈Bot小。
			// 2013-08-09 戰鬥畫面怪物類型
			GameplayMonsterIcon_Prefab,				// 戰鬥畫面怪物類型的顯示。
			// 2013-08-06 教學系統
			Tutorial_Arrow_Prefab,					// 教學系統的箭頭。
			Tutorial_Finger_Prefab,					// 教學系統的手指。
			// 2013-08-08 人類朋友
			UI_BottomGradient_Prefab,				// 人類朋友窗下方的漸層模糊效果。
			UI_Owl_Prefab,							// 貓頭鷹圖示。
			// 2013-08-08 新卡片圖示
			Icon_Prefab,							// 通用的卡片圖示，包括等級、稀少度星星和Western On這些功能。
			// 2013-08-08 一般用途
			Grid_Prefab,							// 格狀物件。
			GridGroup_Prefab,						// 收集了數個格狀物件的結構。
			List_Prefab,							// 列狀物件。
			ScrollMenuOptionPanel,					// 滾屏選項。
			// 2013-08-16 新卡片
			CardIcon_Prefab,						// 卡片物件。
			CardOption_Prefab,						// 卡片選項物件。
			OptionDialog_Prefab,					// 選項物件。
			// 2013-08-19 新進化動畫
			SingleButton_Prefab,					// 做為(TwoButtonChoiceMessageBoard)的按鈕外型。
			// 2013-08-20 右側滾屏卡片資訊格狀
			GridPrefabWithTitle,
			GridPrefabWithTitle_Title,
			GridPrefabWithMovingTitle,
			GridPrefabWithMovingTitle_Section,
			// 2013-08-20 新稀有度背景物件
			StoryPanel_Prefab,						// 帶背景訊息的面板。
			// 2014-06-02 同卡片外觀圖示
			CardSkinOption_Prefab,					// 卡片外觀選擇器的選項。
			LuckyDrawFriendOption_Prefab,			// 幸運召喚時可選的朋友。
			MenuIcon_Prefab,						// 選單圖示。
			// 2014-07-25 卡片圖示
			GridViewDataCardIcon_Prefab,			// 卡片圖示。
			// 2014-07-30 爬塔遊戲模式
			RadioButton_Prefab,
			InventoryFilter_Prefab,
			SortingOptionButton_Prefab,
			// 2014-07-31 卡片詳細資訊
			Badge_Prefab,
			CardView_Prefab,
			CardView_Prefab_8_0,
			CardViewObject_Prefab,
			CardViewRareStar_Prefab,
			// 2014-08-07 卡片獲取動畫和新卡片
			CardGetAnimation_Prefab,
			CardNewAnimation_Prefab,
			CardChangedAnimation_Prefab,
			// 2014-08-30 卡片獲取動畫和新卡片
			RuneGetAnimation_Prefab,
			RuneEssenceGetAnimation_Prefab,
			CardViewRune_Prefab,
			CardViewNewGetRuneEssence_Prefab,
			// 2014-09-03 進化演出
			EvolutionAnimation_Prefab,
			// 2014-09-30 音樂系統
			AudioList_Prefab,
			MonsterAudioList_Prefab,
			// 2014-10-09 事件演出
			PresetAnimation_Prefab,
			// 2014-11-01 新卡片訊息
			CardViewBase_Prefab,
			// 2014-11-17 爬塔遊戲模式
			GameModeOption_Prefab,
			// 2014-11-18 爬塔遊戲模式
			RotateMaskedShaderGlobal_Prefab,
			//2014-12-02すべての獲得アニメーション
			CA_Diamond_Prefab,
			CA_FriendPoint_Prefab,
			CA_FriendSlot_Prefab,
			CA_Gold_Prefab,
			CA_GuildCanSendReward_Prefab,
			CA_GuildKey_Prefab,
			CA_Inventory_Prefab,
			CA_NewZone_Prefab,
			CA_Stamina_Prefab,
			//2014-12-15全部的獲得動畫
			CA_GuildMissionComplete_Prefab,
			CA_ExtraClear_Prefab,
			CA_UserLevelUp_Prefab,
			CA_StageClear_Prefab,
			CA_BreakRecord_Prefab,
			CA_CardSkillUp_Prefab,
			CA_CardLevelMax_Prefab,
			CA_SoulRefine_Prefab,
			CA_SoulGet_Prefab,
			CA_FriendGift_Prefab,
			CA_MultiPlay_Stamina_Prefab,
			CA_SkinUnlock_Prefab,
			//2014-12-30ワールドマップ（浮遊大陸の魔に乱入）
			CA_FloorStar_Prefab,
			CA_FloorDiamond_Prefab,
			CA_Rune_Prefab,
			CA_Essence_Prefab,
			CA_MonsterPurchase_Prefab,
			CA_TitleSubName_Prefab,
			CA_RunesInventory_Prefab,
			CA_Wallpaper_Prefab,
			CA_Emoji_Prefab,
			CA_Card_Prefab,
			//2015-04-11演出回数の制限
			CA_ArenaStamina_Prefab,
			//2015-05-14連続獲得演出
			CA_ArenaGradeLvUp_Prefab,
			CA_ArenaCoin_Prefab,
			CA_LuckDrawToken_Prefab,
			CA_ExpBoostBonus_Prefab,
			CA_GoldBoostBonus_Prefab,				
			CA_GuildWarfareBonusTime_Prefab,
			CA_WorldmapSlotMachine_Prefab,	
			CA_ArenaRetryTicket_Prefab,
			CA_Reward_Prefab,
			CA_PassToken_Prefab,
			// 2014-12-01 2014 年終活動 - 米蟲的挑戰
			CutsceneAnimationCanvas_Prefab,
			// 2014-12-05 2014 年終活動 -　使用技能次數增加活動
			UtilitySlider_Prefab,
			// 2014-12-25 2014 年終活動 - 好友降臨
			BreakRecordAnimation_Prefab,
			CardLvUpAnimation_Prefab,							// 卡片等級上昇動畫
			LevelupAnimation_Prefab,							// 等級上昇動畫
			SkillLvUpAnimation_Prefab,							// 技能等級上昇動畫
			StageClearAnimation_Prefab,							// 關卡Clear動畫
			// 2014-12-30ワールドマップ（浮遊大陸の魔に乱入）
			WorldMapBduck_Prefab,
            WorldMapMerchant_Hint_Prefab,   //改成用UI渲染
            WorldMapMerchant_Shop_Prefab,
			// 2015-02-27集会所訊息
			GuildOptionPanel_Prefab,
			// 2015-03-03公會頭像
			EmblemIcon_Prefab,
			// 2015-03-30公會管理
			GuildEmblem_Preview_Prefab,
			GuildUpgradePanel_Prefab,
			// 2015-04-23集會所
			GuildPostIcon_Prefab,
			// 2015-05-15聊天室
			ChatBubbleController_Prefab,
			ChatBubble_Prefab,
			DialogButton_Prefab,
			GuildMainButton_Prefab,      // 2015-05-22公會主ButtonBoard
            // 2015-05-20故事更新動畫
			StoryItem_Animation_Prefab,
            // 公會演出經驗值
			GuildMission_SubmitCardExpTips_Prefab,
            GuildWarfare_UseStaminaOption_Prefab, //耗體演出選單
            GuildWarfare_Floor_Prefab,            //特定樓層文字
            GuildWarfare_PlayConfirmFooterPanel_Prefab, //遠征二三四打面板
            // 2015-07-03 聊天室
            PushChat_Prefab,                   //聊天室主體
            ChatCam_Prefab,                    //主角動畫
            // 2015-07-07コントロールルーム改修
            ChatUIController_Prefab,
            // 2015-07-08 コントロールルーム
            SimpleTeamPanel_Prefab,
            UserInfoPanel_Prefab,
            CardInfoPanel_Prefab,
            //2015-07-10 コントロールルーム 會話框
            MessageBox_Prefab,
            MessageBox_Online_Prefab,
            AchievementIcon_Prefab,             // 成就圖示
            FriendChat_Prefab,
            MessageBox_Friend,
            // 2016-05-01 ロビーの演出
            AVG_Event_Prefab,
            /// <summary>
            /// Members without a _Prefab suffix load from exactly their own name, here
            /// Prefabs/AVG_Box, because Load appends nothing to the member name.
            /// </summary>
            AVG_Box,
            AVG_EventBox,
            AVG_ScrollMessage,
            // 2015-08-07聊天室公知資訊
            PlayConfirm_FooterPanel,
			// 2015-8-10
			FooterPanel_MultiPlayLobby,                                               // 今日對戰的大廳選手資訊提示面板(按下大廳的鈕會出現)
			MultiPlay_Lobby_PlayerInfoPanel,                                          // 今日對戰的大廳 選手撓面板(按下ＰＬＡＹＥＲＩＣＯＮ會出現)
			// 2015-08-19 マルチプレイ
			SimpleChatMessage,			
			// 2016-1-6マルチプレイ
			MiniPlayerInfoPanel,
			Chat_MultiPlayRoomInfo,
			MultiPlay_RankIcon,
			Unlimit_RankIcon,
            // 2015-08-25 ショップアフィリエイトスライダー
            IMIcon_Prefab,
			// 2015-09-14 モンスターアイコン図鑑
			MonsterIconsCollectionData_Prefab,
            // 2015-08-19右側滾動菜單
            ScrollMenuOptionBasic_Prefab,                               // 最基本的滾動菜單選項。
            ScrollMenuOptionAccountInfo_Prefab,                         // 顯示玩家帳號資訊的滾動菜單選項。
            ScrollMenuOptionBuyDiamond_Prefab,                          // 顯示可購買寶石道具的滾動菜單選項。
            ScrollMenuOptionFloor_Prefab,                               // 顯示塔樓資訊的滾動菜單選項。
            ScrollMenuOptionFriend_Prefab,                              // 顯示朋友資訊的滾動菜單選項。
            ScrollMenuOptionGuild_Prefab,                               // 顯示集會資訊的滾動菜單選項。
            ScrollMenuOptionGuildMember_Prefab,                         // 顯示集會成員資訊的滾動菜單選項。
            ScrollMenuOptionHelper_Prefab,                              // 顯示化身資訊的滾動菜單選項。
            ScrollMenuOptionRequest_Prefab,                             // 一鍵詢問道具的滾動菜單選項。
			ScrollMenuOptionReward_Prefab,                              // 獎勵項目的滾動菜單選項。
            ScrollMenuOptionStage_Prefab,                               // 顯示關卡資訊的滾動菜單選項。
            ScrollMenuOptionWithIcon_Prefab,                            // 顯示大圖示的滾動菜單選項。
			ScrollMenuOptionRanking_Prefab,                             // 顯示排行榜的滾動菜單選項。
			ScrollMenuOptionRankingBlackList_Prefab,                    // 顯示黑名單的滾動菜單選項。
			ScrollMenuOptionSinglePlayerPVERanking_Prefab,              // 月迷宮活動顯示排行榜的滾動菜單選項。
			ScrollMenuOptionSinglePlayerPVEReward_Prefab,               // 月迷宮活動顯示獎勵的滾動菜單選項。
			ScrollMenuOptionBuyPackage_Prefab,                          // 禮包購買面板专用的滚轴菜单选项
			ScrollMenuOptionClaimPackage_Prefab,                        // 禮包購買的獎勵與贊助金額確認的滚轴菜单选项
			ScrollMenuOptionRewardHistory_Prefab,
			ScrollMenuOptionExpress_Prefab,                             // 碎块速递的地区选择滚轴菜单选项
			ScrollMenuOptionExpressStage_Prefab,                        // 碎块速递的关卡选择滚轴菜单选项
			ScrollMenuOptionBuDoBattleReward_Prefab,                    // 武斗会自动战斗的奖励发放确认滚轴菜单选项
			ScrollMenuOptionConversation_Prefab,                        // 傳送訊息的滾動菜單選項。
			ScrollMenuOptionConversationContactList_Prefab,             // 顯示聯絡人列表的滾動菜單選項。
			ScrollMenuOptionGeneric_Prefab,                             // 顯示文字的滾動菜單選項。
			ScrollMenuOptionRoom_Prefab,                                // 顯示房間資訊的滾動菜單選項。
			ScrollMenuOptionMerchandise_Prefab,                         // 顯示禮便利商品的滾動菜單選項。
			MerchandiseGiftPackDialog_Prefab,                           // 禮包明細確認對話框。
			MerchandiseGiftPackDialogItem_Prefab,                       // 禮包明細確認對話框。
			MerchandiseWallPaperDialog_Prefab,                          // 壁紙購買確認範本。
			ScrollMenuOptionPlayerMissionProgress_Prefab,               // 玩家任務進度的滚轴菜单选项
			ScrollMenuOptionMPRanking_Prefab,                           // 聯線戰排行榜-↑↓.
			ScrollMenuOptionMPRecord_Prefab,                            // 聯線戰單場比賽記録-↑↓.
			ScrollMenuOptionMission_Prefab,                             // 任務箱中的制約(免費卷限定卡 / 活動精英副本出場 / 每日任務)共通的模板
			ScrollMenuOptionPVEMission_Prefab,                          // 「月盡」任務選單物件。
			ScrollMenuOptionPVEResult_Prefab,                           // 「月盡」戰果報告單物件。
            // 2015-08-26 アイテム・ストーリー閲覧
            StoryTemplate_Prefab,                                       // ストーリー選択肢
            SkinTemplate_Prefab,                                        // カードスキン
			SoulSkillDialog_Prefab,                                     // 怪物靈玉技能説明ボタン
            // 2015-08-26 コントロールルーム
            ScrollMenuOption_FreeTextBox_Prefab,                        //文字輸入顯示滾屏選項。
	        // 2015-09-2 ツキ迷宮
			ScrollMenuOptionSinglePlayerPVEMission_Prefab,              // 月迷宮活動顯示任務的滾動菜單選項。
            // 2015-09-09 2倍ボーナス当選(スマホのみ)
            DualMaxBonusDialog_Prefab,
            // 2015-10-19年終活動
			ScrollMenuOptionGuildInfo_Prefab,                           // 顯示集會資訊的滾動菜單選項。
			// 2015-10-28 マルチプレイ
			CoopPlayRoomSetting_Prefab,                                 // マルチプレイの設定ルーム(まだ双プレイで今日対戦は双プレイの部屋に見たいなもの.)
			FooterPanel_CoopPlay,                                       // マルチプレイの設定ルームのロビー選手のパネル
			UserDataPanel_CoopPlay_Prefab,                              // マルチプレイの設定ルームの選手のパネル
			RankingPopUpPanel_CoopPlay_Prefab,                          // 対戦ランキングパネル
			RankingDetail_CoopPlay_Prefab,                              // 対戦ランキングの選手のアイコン
			LittleButtonWithMenuIcon_Prefab,                            // 小さいButton
			LittleButton_Prefab,                                        // 小さいButton
			CopyButton_Prefab,                                          // コピーButton
			RoomSetting_Prefab,                                         // 対戦ルームの設定ボタン
			MultiPlay_Loading_Prefab,                                   // loading
			MultiPlay_PlayerInfoItem_Prefab,                            // マルチプレイのヘッダのプレイヤー情報

	        // 2016-05-25 スタミナ回復アイテム追加対応
	        StaminaBar_Prefab,
	        // エナジークリスタル
	        EnergyCrystal_Prefab,

	        //2016-06-10 シリアルコード対応
	        ExhibitBoard_Prefab,
	        ExhibitItem_Prefab,
			ExhibitBigItem_Prefab,

            // 2016-11-15 セブンスアニバーサリー2016対応
            ExhibitItemPS_Seventh,

            // 2017-07-15 サマーフェス2017
            ExhibitItemPS_Summer,

			// 2016-02-19 特殊陳列追加対応
			ExhibitExtra_Valentine_2016_Plate_Prefab,
			ExhibitExtra_Valentine_2016_Item_Prefab,

            // 2016-04-07 イースター2016
            ExhibitExtra_Easter2016_Item_Prefab,
            ExhibitExtra_Easter2016_EasterEgg_Prefab,
            
            // 2016-06-29 アースサマー2016 入手条件追加対応
            ExhibitExtra_EarlySummer_2016_Item_Prefab,

            // 2016-07-12 新年飾り 2016 入手条件追加対応
            ExhibitExtra_Dragon_2016_Item_Prefab,

			// 2016-10-13 財神爺飾り 2016 入手条件追加対応
			ExhibitExtra_RichMan_2016_Item_Prefab,

            // 2016-10-17 ハロウィン飾り 2016 入手条件追加対応
            ExhibitExtra_Halloween_2016_Item_Prefab,
            //2016-10-27Ｘマス飾り2016の追加
            ExhibitExtra_XMas_2016_Item_Prefab,
            //2017-02-15　Valentine Day 2017 ギミック追加対応
            ExhibitExtra_Valentine_2017_Item_Prefab,
            //2017-02-16　Easter Day 2017 ギミック追加対応
            ExhibitExtra_Easter_2017_Item_Prefab,
            //2017-05-18　dragon Day 2017 ギミック追加対応
            ExhibitExtra_DragonBoat_2017_Item_Prefab,
            //2017
            ExhibitExtra_Summer_2017_Item_Prefab,
            
            ExhibitExtra_Zodiac_2017_Item_Prefab,

            ExhibitExtra_Moon_2017_Item_Prefab,
	        ExhibitExtra_Halloween_2017_Item_Prefab,

	        // 2016-07-29 商品陳列の注文を小さくアイコン追加
	        MerchandiseGridOption_Prefab,

			//Soul Purchase
			SoulPurchasePopUpDialog_Prefab,

			//2017-12-1 X'Mas2017
            ExhibitExtra_XMas_2017_Item_Prefab,
            ExhibitExtra_NewYear_2018_Item_Prefab,

			// ギルトパック(悪魔レッド2016)
			GuildRedRewardPopUpDialog_Prefab,

            ExhibitExtra_Easter_2018_Item_Prefab,
            ExhibitExtra_Summer_2018_Item_Prefab,
            ExhibitExtra_YumCha_Item_Prefab,

            ExhibitExtra_Halloween_2018_Item_Prefab,

            ExhibitExtra_XMas_2018_Item_Prefab,

            //2019-04-05 Robot イベントギミック追加対応
            ExhibitExtra_Robot_Item_Prefab,

            //2019-06-11, 故事模板
            ReferenceTemplate_Prefab,

            //2019-06-11, 故事 Messages
            TemplateMessage_Prefab,

			// 2019-07-01, F2P モード - 文字模板
			Radio_Button_Prefab, 
            SubStoryInfo_Prefab,
            StoryItemInfo_Prefab,

            // 2019-07-01, F2P モード - スクロールメッセージ
            ScrollingMessage_Prefab,

			// 2019-07-01, F2P Mode - 要素本装備ボーナスオプション
	        MenuOptionFeverMode_Prefab,
			ChargeUpInfoDialog_Prefab,
			CardView_Rune_Prefab,

			// 2019-07-01, F2P モード - ルーン表示
	        RuneSkillDialog_Prefab,
	        FloorStars_Prefab,
	        FloorDiamonds_Prefab,

			// 2019-07-03　F2P モード - プロファイル画面
			PlayerProfile_Prefab,

			// 2019-07-03, F2P モード - 技能 アニメーション
	        ActiveSkillExpDialog_Prefab,

			// 2019-07-08, F2P モード - ガチャ 画面 
			RuneIcon_Prefab,
			EssenceIcon_Prefab,
			SoulIcon_Prefab,

			// 2019-07-10, F2P モード - 武斗（F2P）リボルバック演出
			WarFare_RaidFloor_Prefab,

			// 2019-07-31, F2P モード - ルーン アップグレード
			RuneFullTeamPanel_Prefab,
			MeritCollect_Prefab,

			// 2019-07-31, F2P モード - ガチャ 画面 
			DialogCardIconTen_Prefab,

			// 2019-08-02, F2P mode - 技能説明対話框
	        RuneSkillDialog_Box,

			//2019-10-15, F2P mode- MultiStateButton_Prefab
	        MultiStateButton_Prefab,

	        // 2019-11-04, F2P Mode - イベント武斗（F2P）
	        RuneInventoryFilter_Prefab,

			//2019-11-04 F2P　Page20
			CardView_RuneObject_Prefab,CardView_RuneEssenceObject_Prefab,CardView_RuneEssence_Prefab,
			DialogSelectionButton_Prefab,

			//2019-12-10 F2P Page23
			Enemy_Dialog_Prefab,

            // 2019-12-10 F2P
            ShowBoard_Prefab,
            ZeroRetryAnim_Prefab,


            Auto_Profiler_Prefab,

            // 2020 Feb
	        LuckydrawAdsSlidePanel_Prefab,
	        LuckydrawAdsSlidePanelMonsterIcons_Prefab,

            //2020-02-10 Free2Play, パッケージ案内演出
            PackageAdsSlidePanel_Prefab,

            // 2020-03-30 Free2Play, パイレーツ スロットマシーン演出
	        WorldMap_SlotMachine_Prefab,
	        WorldMap_SlotMachine_Icon_Prefab,
	        WorldMap_SlotMachineItems_Animation_Prefab,
            
            ShopBanner_Prefab,

            DesignatedTeamSkillUIGroup,

	        // 2020-06 Free2Play, 毎日更新案内演出
	        DailyUpdateItem_Prefab,
			DailyUpdateBoard_Prefab,
			DailyUpdateList_Prefab,
			SupremeEvolveMonsterSwitchingDialogSubview_Prefab,
            ChatFilterButton_Prefab,
            RareEffect,    //珍獸特效

            StageScrollMenuBanner_Prefab,
            //2020年 China BGMプレビュー
            BGMSelection_Prefab,
            BGMOption_Prefab,
            TitleItem_Prefab,
            PersonalProfile_Prefab,
            MiniGameBanner_Prefab,
            Loading_Minigame_Prefab,
            
            EssenceEmbedSlot_Prefab,
            
            Questionnaire_Prefab,
            QuestionnaireItem_Prefab,         
            EmojiCamera_Prefab,
            EmojiController_Prefab,
            EmojiButton_Prefab,
            EmojiIcon_Prefab,

            DailyCheckin_Prefab, //初代7日活动
            CheckInDateIcon_Prefab,   //初代7日活动

            WorldMapFerry_Prefab,   //幽灵渡轮
            WorldMap_PlayerMissionProgress_Button_Prefab,

			// 2020-10 FP, 復刻天8版 - Daily Ck-in
			DailyCheckinV13_Prefab,     
			DailyCheckInV13RewardIcon_Prefab,
			DailyCheckInV13RewardUIGroup_Prefab,
			DailyCheckInV13TickIcon_Prefab,
			DailyCheckInV13TwentyEightTickIcon_Prefab,

			// 2020-10 FP, 復刻天8版 - UR Day Check in 
			UserReturnRewardCheckInDateIcon_Prefab,

            PackageUnclaimItemDateIcon_Prefab,

            SlotMachineFAController_Prefab,
            SlotMachineIcon_Prefab,

            MiniGameMoney_Prefab,

            DailyCheckInRewardUIGroup_Prefab,

            SinglePlayerPVEAdsSlidePanel_Prefab,

            // 2021-03 OrbitalReview - Orbital=arena 版
			ScrollMenuOptionArenaPlayer_Prefab,
			ScrollMenuOptionArenaFacilityOwner_Prefab,
			ScrollMenuOptionArenaDanFacilityOwner_Prefab,
			Arena_DefenseTeamDetail_Prefab,                 //Orbital_Arena隊伍細目
			Arena_DefenseTeamDetailDialog_Prefab,           //Orbital_Arena隊伍細目詳細對話老
			Arena_ChallengeTimes_Prefab,                    //Orbital_Arena挑戦回数
			Arena_RecordDetailDialog_Prefab,                //Orbital_Arena挑戦記録詳細
			Arena_PlayerDataPanel_Prefab,
			Arena_TeamFullTeamPanel_Prefab,
			Arena_TeamDataPanel_Prefab,
			Arena_RecordDetailPanel_Prefab,                 //Orbital_Arena挑戦記録詳細
			Arena_EnemyAttributeDescriptionDialog_Prefab,	//Orbital_Arena敵属性説明
			Arena_ChallengeTimesCrystal_Prefab,             //Orbital_Arena挑戦回数のクristal
			ScrollMenuChooseOneLuckyDrawReward_Prefab,      //Orbital_Arena奨励覧
			ScrollMenuOptionArenaReward_Prefab,             //Orbital_Arena奨励覧 

            UserReturnRewardCheckinDetailTemplate_Prefab,

            Arena_Stamina_Prefab,
            Arena_PlayConfirmFooterPanel_Prefab,
            Arena_Facility_Prefab,

            Arena_ChestReward_Prefab,
            Arena_TwoButtonTopMenuBar_Prefab,
            Arena_ThreeButtonTopMenuBar_Prefab,
			ScrollMenuOptionArenaBuffInformation_Prefab,    //Orbital_ArenaBuff覧

            WorldMapArena_Prefab,

			Arena_DanFacility_Prefab,

			ScrollMenuChooseOneReward_Prefab,
			Arena_DanBadge_Prefab,

            LuckyDrawTokenBox_Prefab,
            Inventory_SwitchButton_Prefab,
            FloorTips_Prefab,

			WorldMap_BlackHole_Prefab,
			BlackHoleWorld_Transition_Prefab,
            WorldMapMerchantMarket_Shop_Prefab,
            MerchantMarket_SwitchButton_Prefab,

            // 2021-08-09 F2P - 日替わり info
            DailyUpdateAdsSlidePanel_Prefab,

            // 2021-08-10 F2P - ルーンギミック改修
	        RuneFurnaceAdsSlidePanel_Prefab,

	        // 2021-08-18 F2P - 歴代の報酬ページ
            RewardHistory_SwitchButton_Prefab,

            SelectElementRacePreReward_Prefab,
            ShareTeamAssignPopUpDialog_Prefab,
            WorldMap_TOSExpress_Prefab,

            PartyModeAdsSlidePanel_Prefab,
            WorldMapBuDoBattle_Prefab,

            Arena_DanListDialog_Prefab,

            ScrollMenuOptionMusicNoteMerchandise_Prefab,
            DialogSeparator_Prefab,

			WorldMap_SeaHole_Prefab,
			WorldMap_MusicStation_Prefab,
			Pinned_Mission_Prefab,
			ScrollMenuOptionHelperSelection_Prefab,
			LoadingDialogImage_Prefab,
			MarkSix_Dialog_Prefab,
			ScrollMenuOptionWithMonsterIcon_Prefab,
       		//2021-11-05 Get! to Target!活动 Reward_ThreeButtonMenu_Prefab
			Reawrd_ThreeButtonMenu_Prefab,

			// 2021-11-10年史上部
			SeriesOptionButton_Prefab,
			//2021-12-08原素隐藏支线礼包功能调整
			ConvertIngredientsDialog_Prefab,
			ConvertIngredientsInfo_Prefab,
			NoRewardDialog_Prefab,
			//2022-11-23 新手礼包系统增建活动
			CutsceneAnimationCanvas_Scroll_Prefab
		}

		////////////////////////////////////////////////////////////////////////
		private static PrefabLoader _instance = null;
		
		/**
		 * 實體存取。
		 **/
		static private PrefabLoader instance {
			// Creates the loader lazily. An access before Core.expansionLoaded is true creates
			// nothing and yields whatever _instance holds, null at first. The first access after
			// the flag turns true creates the loader.
			get {
				if( _instance == null && Core.expansionLoaded ) {
					// The created object is cached in _instance, so later accesses return the same
					// loader instead of creating another one.
					_instance = Common.CreateObject<PrefabLoader>( "[ResourcesManager.PrefabLoader]" );
				}
				// May be null while expansion has not loaded, so callers that pass no parent to
				// Load rely on Core.expansionLoaded having become true first.
				return( _instance );
			}
		}

		/**
		 * 載入資源中具有某個ID的物件。
		 **/
		static public T Load<T>( ID id ) where T : MonoBehaviour {
			// Forwards with no parent and Vector3.zero, so the clone lands on the pivot of the
			// loader's own transform.
			return( Load<T>( id, null, Vector3.zero ));
		}

		/**
		 * 載入資源中具有某個ID的物件。
		 **/
		static public T Load<T>( ID id, Transform t ) where T : MonoBehaviour {
			// Forwards with Vector3.zero; passing a null t here behaves exactly like the
			// one-argument overload.
			return( Load<T>( id, t, Vector3.zero ));
		}
        /// <summary>
        /// Does the work for every overload: it loads the asset by member name, clones it and hands
        /// the clone to SetRatio. It returns null in two ways: silently when no GameObject is found
        /// at the path, and with a log line when the clone comes back null.
        /// </summary>
        static public T Load<T>(ID id, Transform t, Vector3 position) where T : MonoBehaviour
        {
            // Builds the path from the enum name, e.g. ID.Icon_Prefab gives Prefabs/Icon_Prefab.
            // Resources.Load returns null when no asset exists at the path, and the as cast gives
            // null when the asset there is not a GameObject, so both cases reach the final else.
            GameObject prefab = Resources.Load("Prefabs/" + id.ToString()) as GameObject;
            if (prefab != null)
            {
                // Instantiate clones the loaded asset and leaves the asset itself unchanged, so
                // two calls with the same ID give two separate objects in the scene.
                GameObject instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
                if (instance != null)
                {
                    // SetRatio supplies the default parent, the name and the local placement, and
                    // its component lookup is returned unchanged.
                    return SetRatio<T>(instance, id, t, position);
                }
                else
                {
                    // This is the only log line in the loader; the missing-asset branch below
                    // stays silent.
                    Debug.Log("resources object is null!");
                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Same as the full overload with a null parent, so position is taken relative to the
        /// loader's transform.
        /// </summary>
        static public T Load<T>(ID id, Vector3 position) where T : MonoBehaviour
        {
            return (Load<T>(id, null, position));
        }

        /// <summary>
        /// Public, so it can also place a GameObject that Load did not create; id is used only to
        /// build the name. The component lookup can return null, and in that case the object still
        /// stays parented in the scene.
        /// </summary>
        static public T SetRatio<T>(GameObject go, ID id, Transform t, Vector3 position) where T : MonoBehaviour
        {
            // Names the object with the bracketed tag plus the member name, e.g. [RM]Icon_Prefab,
            // replacing whatever name it had.
            go.name = "[RM]" + id.ToString();
            if (t == null)
            {
                // This is the only read of the lazy instance property, so a null t makes this call
                // depend on the loader being creatable, which needs Core.expansionLoaded to be
                // true.
                t = instance.transform;
            }

            // The parent is set before the local values because assigning Transform.parent keeps
            // the world position, rotation and scale and rewrites the local ones to match. Setting
            // scale and position afterwards makes them relative to the new parent. Calling
            // t.transform on a Transform returns that same Transform.
            go.transform.parent = t.transform;
            // Forces local scale to one, so the clone takes on the parent's scale. Rotation is not
            // reset here, so the clone keeps the world rotation it had before parenting.
            go.transform.localScale = Vector3.one;
            // Places the clone at position in the parent's local space; with the Vector3.zero
            // default it sits exactly on the parent's pivot.
            go.transform.localPosition = position;
            // GetComponent searches only the root GameObject and not its children, so T must be
            // attached at the prefab's top level or the caller gets null.
            return (go.GetComponent<T>());
        }
    }
}
