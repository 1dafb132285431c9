/*
 * Builds and drives part of the battle scene's Labyrinth component. Awake creates the in-battle
 * HUD under one shared parent transform, taking each piece from GUILib's shared temporary slots
 * right after the call that made it. It then chooses which counters show for the current mode
 * (arena, guild warfare, party, offline) and starts the battle coroutine. The single-target pick
 * scores each living enemy with CalculateDamage against its predicted HP and records the choice
 * through DoSingleAttackPredit. UpdateChatNum places the menu badge, _UpdateFlashFactor advances a
 * looping 0-to-1 phase, and the static Reset puts per-battle counters and factors back to their
 * defaults.
 */
using UnityEngine;
using System;

public partial class Labyrinth : MonoBehaviour , TOSProfiler.IProfilingDelegate{
	
	/// <summary>
	/// Picks which living enemy a single-target attack should hit. An enemy this hit would finish
	/// (damage above its predicted HP) wins over one it would not. Among finishable enemies, or
	/// among non-finishable ones, the one losing the largest share of its max HP wins. The chosen
	/// hit is then recorded through DoSingleAttackPredit.
	/// </summary>
	// damageType, when given, is the attackType. What callers pass the flags for holds in this pick: it never shuffles, force-locks
	// or explodes an HP bar (noShuffleInput, disableForceLocking, explodeHPBar: false), prefers the enemy the hit finishes (isFindDeath)
	// and never takes one at 0 HP (checkFaint). forbiddenRecordNoneElement (SO_ExtraAttack's 4): nothing here settles what it changes.
	public EnemyInstance GetPlayerMonsterSingleAttackTagert(PlayerMonsterInstance attacker,float damage,int element,bool canZero=false,bool considerDefence=true,bool ignoreElement=false,int attackType=8,
		bool noShuffleInput=false,bool disableForceLocking=false,bool isFindDeath=false,int forbiddenRecordNoneElement=-1,bool checkFaint=false,bool explodeHPBar=false,int damageType=-1)
	{
		if (damageType != -1) attackType = damageType;
		
		// These hold the best pick so far: targetHpShare is that hit's damage over the enemy's max
		// HP, and isTargetIsPredictDying says whether that damage is above its predicted HP.
		int enemyCount = BattleZoneEnemy.Count;
		EnemyInstance target = null;
		float targetDamage=0.0f;
		float targetHpShare=0.0f;
		bool isTargetIsPredictDying=false;
		bool skipDefence= !considerDefence;
		for(int  i = 0 ; i < enemyCount ; i ++ )
		{
			// Enemies at 0 current HP are skipped, even the last one. If every enemy is skipped,
			// target stays null, DoSingleAttackPredit gets 0 damage and null, and null is
			// returned; an empty enemy list ends the same way.
			if(BattleZoneEnemy[i].mData.mCurrentHP<=0)
			{
				continue;
			}
			EnemyInstance enemyInstance=BattleZoneEnemy[i];
			// finalDamage is reset to the raw damage for each enemy because CalculateDamage
			// changes it by ref. Without the reset, one enemy's defence and element result would
			// carry over to the next.
			float finalDamage=damage;
			CalculateDamage(enemyInstance,attacker,ref finalDamage,element,canZero,skipDefence,ignoreElement,attackType);
			float tempPredictHp= BattleZoneEnemy[i].predictHP;
			// For example, 300 final damage against 1000 max HP gives a share of 0.3. The share is
			// taken from max HP, not from current or predicted HP.
			float tempPreCurrentHpPercent=finalDamage/BattleZoneEnemy[i].mData.mMaxHP;
			// An enemy whose predicted HP is already used up by earlier hits is passed over,
			// unless it is the last index. The last one still reaches the fallback below.
			if(tempPredictHp<=0&& i+1!=enemyCount)
			{
				continue;
			}
			// If nothing was chosen before the last index, the last enemy is taken whatever its
			// predicted HP, recorded at once and returned.
			if(i+1==enemyCount &&target==null)
			{
				target=enemyInstance;
				targetDamage=finalDamage;
				targetHpShare=tempPreCurrentHpPercent;
				DoSingleAttackPredit(targetDamage,enemyInstance);
				return target;
			}
			// The first enemy with predicted HP left becomes the starting candidate, and it is
			// marked finishing only when damage is strictly above its predicted HP.
			if(target==null && tempPredictHp>0)
			{
				target=enemyInstance;
				isTargetIsPredictDying=finalDamage>tempPredictHp?true:false;
				targetHpShare=tempPreCurrentHpPercent;
				targetDamage=finalDamage;
				continue;
			}
			// While the current target is one the hit finishes, only enemies it also finishes can
			// replace it. Damage exactly equal to predicted HP is not skipped at this point, so it
			// can still win on share, and the new target is then marked finishing.
			if(isTargetIsPredictDying)
			{
				if(finalDamage<tempPredictHp)continue;
				if(targetHpShare<tempPreCurrentHpPercent &&tempPredictHp>0)
				{
					target=enemyInstance;
					isTargetIsPredictDying=true;
					targetHpShare=tempPreCurrentHpPercent;
					targetDamage=finalDamage;
					continue;
				}
				else
				{
					continue;
				}
			}
			else
			{
				// Example: A has 500 predicted HP and takes 300 damage (share 0.3), so it is not
				// finished. B has 200 predicted HP and takes 250 damage (share 0.125), so it is
				// finished. B replaces A here despite its smaller share.
				if(finalDamage>tempPredictHp && tempPredictHp>0)
				{
					target=enemyInstance;
					targetHpShare=tempPreCurrentHpPercent;
					targetDamage=finalDamage;
					isTargetIsPredictDying=true;
					continue;
				}
				// When neither enemy is finished, the larger share of max HP wins. The comparison
				// is strict, so on a tie the earlier enemy keeps the pick.
				if(targetHpShare<tempPreCurrentHpPercent &&tempPredictHp>0)
				{
					target=enemyInstance;
					targetHpShare=tempPreCurrentHpPercent;
					targetDamage=finalDamage;
					isTargetIsPredictDying=false;
					continue;
				}
			}
		}
		DoSingleAttackPredit(targetDamage,target);
		return target;
	}




	#region flashFactor logic
	/// <summary>
	/// Advances the flash phase only while not paused. When timeFactor passes totalTime, one
	/// totalTime is subtracted and the remainder is kept. Example: totalTime 2, timeFactor 1.9,
	/// deltaTime 0.3 gives 2.2, which wraps to 0.2, so flashFactor is 0.1.
	/// </summary>
	void _UpdateFlashFactor()
	{
		if(!timePause)
		{
			timeFactor+=Time.deltaTime;
			if(timeFactor >totalTime)
			{
				timeFactor-=totalTime;
			}
			flashFactor=timeFactor/totalTime;
		}
	}
	#endregion
	
	public void Awake () {
		
		// Fixed dim grey ambient light for the battle scene.
		RenderSettings.ambientSkyColor = new Color(0.2f,0.2f,0.2f);
		// The warning and attention effects are both made once at the same world position and kept
		// in fields for later use.
		warningEffect = Instantiate(Resources.Load("Warning 2"), new Vector3(1.876875f, -1.67972f, -16.44449f), Quaternion.identity) as GameObject;
		attentionEffect = Instantiate(Resources.Load("Attention_Prefab"), new Vector3(1.876875f, -1.67972f, -16.44449f), Quaternion.identity) as GameObject;

		LoadPuzzleTextureFromBundles();
		
		// A fresh empty transform is made each time Awake runs. Every HUD piece below is parented
		// to it, so the whole per-game HUD hangs under this one object.
		RestoreGameplay.gameObjectDisableEachGameT = new GameObject().transform;
		
		GUILibObject.currentGUILayer = -1;
		// menuT must exist before UpdateChatNum is called below, because that static method reads
		// its position.
		menuT = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT, IconIndex.ICON077, IconAnchor.UpperRight).transform;
		menuT.position = 
			new Vector3(
			GUILibObject.width - 0.0045f,   
			0.007f,
			GUILib.getLayerZPos(GUIDepthLayer.textLayer)-1.0f);
		
		// The badge is parented to the menu icon only after its scale is set, so the scale given
		// is its scale before parenting.
		menuIconBadge=((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Badge_Prefab"))).GetComponent<Badge>();
		menuIconBadge.transform.localScale = new Vector3(0.00375f, 0.00375f, 0.00375f);
		menuIconBadge.transform.parent =menuT;
		
		// Badge placement depends on menuIconBadge and menuT, so this call has to come after both
		// are created.
		UpdateChatNum(ChatBubbleController.GetBadgeCount());
		
		
		// The menu button sits in the top strip. CallMenuFunction is its handler.
		GUILib.addButtonM(0.795517f, 0f,0.204483f,0.0625f,MaterialLib.gamePlayMat,CallMenuFunction,null);
		
		
		
		// These lines act on what the addButtonM call just above left in CreateRect.tmpR and
		// GUILibObject.tmpT. Moving them after another GUILib call would hit a different object.
		Destroy(CreateRect.tmpR);
		// menuC keeps the button's collider for later access.
		menuC=GUILibObject.tmpT.GetComponent<Collider>();
		GUILibObject.tmpT.parent=RestoreGameplay.gameObjectDisableEachGameT;
		
		
		
		gamePlay = GamePlay.getInstance();
		
		// instance is set before StartCoroutine. A Unity coroutine runs up to its first yield
		// inside StartCoroutine, so StartBattle already sees this instance.
		instance = this;
		EnemyInstance.HPBarY=0.28244f;//y coordinate of the HP bar
		
		// Disabling the component stops its Update calls. The coroutine started next keeps
		// running, because Unity only stops coroutines when the GameObject is deactivated.
		this.enabled = false;
		StartCoroutine(StartBattle());

		gameObject.AddComponent<RotateMaskedShader>().Init(MaterialLib.instance.canUseActiveSkillIndicator_Mat);

		moneyIconT = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT, IconIndex.ICON076, IconAnchor.MiddleCenter)
			.SetPresetScale(IconPresetScaleType.GAMEPLAY_UI_CORNER).transform;
		// moneyIconPos stores the same point as the money icon's position.
		moneyIconT.position = new Vector3(0.5696335f,-0.1139655f, GUILib.getLayerZPos(GUIDepthLayer.textLayer)-1.0f);
		moneyIconPos=new Vector3(0.5696335f,-0.1139655f, GUILib.getLayerZPos(GUIDepthLayer.textLayer)-1.0f);
		
		treasureIconT = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT, IconIndex.ICON075, IconAnchor.MiddleCenter)
			.SetPresetScale(IconPresetScaleType.GAMEPLAY_UI_CORNER).transform;
		treasureIconT.position = new Vector3(0.1261279f,-0.112112f, GUILib.getLayerZPos(GUIDepthLayer.textLayer)-1.0f);
		// cardItemFinalPos is set to the treasure icon's position.
		cardItemFinalPos = new Vector3(0.1261279f,-0.112112f, GUILib.getLayerZPos(GUIDepthLayer.textLayer)-1.0f);
		
		monsterKillScoreIconT = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT, IconIndex.ICON284, IconAnchor.MiddleCenter)
			.SetPresetScale(IconPresetScaleType.GAMEPLAY_UI_CORNER).transform;
		monsterKillScoreIconT.position = new Vector3(0.1261279f,-0.112112f, GUILib.getLayerZPos(GUIDepthLayer.textLayer)-1.0f);
		
		GUILibObject.currentGUILayer = -1;
		ModifyMesh.FlipHorizontal(CreateRect.tmpMesh);
		// Each addJText call leaves its text in GUILibObject.tmpJText, so it must be read in the
		// block right after the call, before the next add overwrites the slot.
		GUILib.addJText(0.18503125f,0.007f,0.35f,0.025f,"0",0.025f,TextAnchor.MiddleLeft);
		{
			money_JText=GUILibObject.tmpJText;
			money_JText.fixedColor=4;
			// The counters start from the current totals, so a battle that already has money or
			// items shows them from the first frame.
			money_JText.text=totalGotMoney+"";
			money_JText.myR.sharedMaterial=MaterialLib.gamePlayMat;
			money_JText.myT.parent=RestoreGameplay.gameObjectDisableEachGameT;
		}
		GUILib.addJText(0.073f,0.007f,0.14f,0.025f,"0",0.025f,TextAnchor.MiddleLeft);
		{
			itemAmount_JText=GUILibObject.tmpJText;
			itemAmount_JText.text=totalGotItem+"";
			itemAmount_JText.myR.sharedMaterial=MaterialLib.gamePlayMat;
			money_JText.myT.parent=RestoreGameplay.gameObjectDisableEachGameT;
			itemAmount_JText.myT.parent=RestoreGameplay.gameObjectDisableEachGameT;
		}
		GUILib.addJText(0.073f,0.007f,0.14f,0.025f,"0",0.025f,TextAnchor.MiddleLeft);
		{
			monsterKillScore_JText=GUILibObject.tmpJText;
			monsterKillScore_JText.text=totalMonsterKillScore+"";
			monsterKillScore_JText.myR.sharedMaterial=MaterialLib.gamePlayMat;
			monsterKillScore_JText.myT.parent=RestoreGameplay.gameObjectDisableEachGameT;
		}

		cvAmountIconT = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT, IconIndex.ICON293, IconAnchor.MiddleCenter)
			.SetPresetScale(IconPresetScaleType.GAMEPLAY_UI_CORNER).transform;
		cvAmountIconT.position = new Vector3(0.1261279f,-0.112112f, GUILib.getLayerZPos(GUIDepthLayer.textLayer)-1.0f);

		GUILib.addJText(0.055f,0.007f,0.14f,0.025f,"0",0.025f,TextAnchor.MiddleLeft);
		{
			cvAmount_JText=GUILibObject.tmpJText;
			// The arena counter is filled from ArenaManager's combatValue. It starts hidden and is
			// shown only by the arena block further down.
			cvAmount_JText.text=ArenaManager.GetInstance().combatValue+"";
			cvAmount_JText.myR.sharedMaterial=MaterialLib.gamePlayMat;
			cvAmount_JText.myT.parent=RestoreGameplay.gameObjectDisableEachGameT;
		}

		// The icon image depends on whether the guild warfare side is offense or defense. The
		// position and name set below apply to either choice.
		if(GuildWarfareManager.GetInstance().isOffenseMode)
		{
			guildWarfareScoreAmountIconT = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT, IconIndex.ICON347, IconAnchor.MiddleCenter)
				.SetPresetScale(IconPresetScaleType.GAMEPLAY_ATTACK_HINT).transform;
		}
		else
		{
			guildWarfareScoreAmountIconT = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT, IconIndex.ICON348, IconAnchor.MiddleCenter)
				.SetPresetScale(IconPresetScaleType.GAMEPLAY_ATTACK_HINT).transform;
		}

		guildWarfareScoreAmountIconT.position = new Vector3(0.1261279f,-0.112112f, GUILib.getLayerZPos(GUIDepthLayer.textLayer)-1.0f);
		guildWarfareScoreAmountIconT.name = "GuildWarfare Icon";

		GUILib.addJText(0.055f,0.007f,0.14f,0.025f,"0",0.025f,TextAnchor.MiddleLeft);
		{
			GuildWarfareScoreAmount_JText=GUILibObject.tmpJText;
			GuildWarfareScoreAmount_JText.text="";
			GuildWarfareScoreAmount_JText.myR.sharedMaterial=MaterialLib.gamePlayMat;
			GuildWarfareScoreAmount_JText.myT.parent=RestoreGameplay.gameObjectDisableEachGameT;
			// Only x is changed here; y and z stay at the values addJText gave.
			GuildWarfareScoreAmount_JText.myT.localPosition = new Vector3(0.30f, GuildWarfareScoreAmount_JText.myT.localPosition.y, GuildWarfareScoreAmount_JText.myT.localPosition.z);
			GuildWarfareScoreAmount_JText.name = "GuildWarfare Score";
		}

		// This runs after the position set above, so the icon keeps that x and z and only its
		// local y becomes -0.18.
		guildWarfareScoreAmountIconT.transform.localPosition = new Vector3(guildWarfareScoreAmountIconT.transform.localPosition.x,-0.18f,guildWarfareScoreAmountIconT.transform.localPosition.z);

		if(PartyModeManager.GetInstance().isEnabled)
		{
			// The text from this addJText is picked up from GUILibObject.tmpJText after the icon
			// is made, inside the block below.
			GUILib.addJText(0.055f,0.007f,0.14f,0.025f,"0",0.025f,TextAnchor.MiddleLeft);
			partyModeGp1IconT = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT, IconIndex.ICON343, IconAnchor.MiddleCenter)
				.SetPresetScale(IconPresetScaleType.GAMEPLAY_ATTACK_HINT).transform;
			partyModeGp1IconT.transform.localPosition = new Vector3(0.55f, -0.15f, partyModeGp1IconT.transform.localPosition.z);
			partyModeGp1IconT.transform.localScale = new Vector3(0.28f, 0.28f, 1.0f);
			{
				partyModeScoreAmountGp1_JText = GUILibObject.tmpJText;
				partyModeScoreAmountGp1_JText.text = "";
				// Each team score text gets its own copy of gamePlayMatWithColor. A colour change
				// on one text therefore touches neither the shared material nor the other two
				// teams.
				partyModeScoreAmountGp1_JText.myR.sharedMaterial = new Material(MaterialLib.gamePlayMatWithColor);
				partyModeScoreAmountGp1_JText.myT.parent = RestoreGameplay.gameObjectDisableEachGameT;
				partyModeScoreAmountGp1_JText.myT.localPosition = new Vector3(0.30f, -0.12f, -1.0f);
				partyModeScoreAmountGp1_JText.name = "PartyMode Score Amount Gp 1";
				PartyModeGameplayScoreAnim partyModeScoreAmountGp1Anim = partyModeScoreAmountGp1_JText.gameObject.AddComponent<PartyModeGameplayScoreAnim>();
				// The second argument is the team number (1, 2 or 3) that this animator is linked
				// to.
				partyModeScoreAmountGp1Anim.Init(partyModeScoreAmountGp1_JText, 1);
				
				if(partyModeScoreAmountGp1_JText != null)
				{
					partyModeScoreAmountGp1_JText.gameObject.SetActive(true);
				}
			}
			
			GUILib.addJText(0.055f,0.007f,0.14f,0.025f,"0",0.025f,TextAnchor.MiddleLeft);
			partyModeGp2IconT = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT, IconIndex.ICON343, IconAnchor.MiddleCenter)
				.SetPresetScale(IconPresetScaleType.GAMEPLAY_ATTACK_HINT).transform;
			partyModeGp2IconT.transform.localPosition = new Vector3(1.70f, -0.15f, partyModeGp2IconT.transform.localPosition.z);
			partyModeGp2IconT.transform.localScale = new Vector3(0.28f, 0.28f, 1.0f);
			{
				partyModeScoreAmountGp2_JText = GUILibObject.tmpJText;
				partyModeScoreAmountGp2_JText.text = "";
				partyModeScoreAmountGp2_JText.myR.sharedMaterial = new Material(MaterialLib.gamePlayMatWithColor);
				partyModeScoreAmountGp2_JText.myT.parent = RestoreGameplay.gameObjectDisableEachGameT;
				partyModeScoreAmountGp2_JText.myT.localPosition = new Vector3(1.45f, -0.12f, -1.0f);
				partyModeScoreAmountGp2_JText.name = "PartyMode Score Amount Gp 2";
				PartyModeGameplayScoreAnim partyModeScoreAmountGp2Anim = partyModeScoreAmountGp2_JText.gameObject.AddComponent<PartyModeGameplayScoreAnim>();
				partyModeScoreAmountGp2Anim.Init(partyModeScoreAmountGp2_JText, 2);
				
				if(partyModeScoreAmountGp2_JText != null)
				{
					partyModeScoreAmountGp2_JText.gameObject.SetActive(true);
				}
			}
			
			GUILib.addJText(0.055f,0.007f,0.14f,0.025f,"0",0.025f,TextAnchor.MiddleLeft);
			partyModeGp3IconT = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT, IconIndex.ICON343, IconAnchor.MiddleCenter)
				.SetPresetScale(IconPresetScaleType.GAMEPLAY_ATTACK_HINT).transform;
			partyModeGp3IconT.transform.localPosition = new Vector3(2.85f, -0.15f, partyModeGp3IconT.transform.localPosition.z);
			partyModeGp3IconT.transform.localScale = new Vector3(0.28f, 0.28f, 1.0f);
			{
				partyModeScoreAmountGp3_JText = GUILibObject.tmpJText;
				partyModeScoreAmountGp3_JText.text = "";
				partyModeScoreAmountGp3_JText.myR.sharedMaterial = new Material(MaterialLib.gamePlayMatWithColor);
				partyModeScoreAmountGp3_JText.myT.parent = RestoreGameplay.gameObjectDisableEachGameT;
				partyModeScoreAmountGp3_JText.myT.localPosition = new Vector3(2.60f, -0.12f, -1.0f);
				partyModeScoreAmountGp3_JText.name = "PartyMode Score Amount Gp 3";
				PartyModeGameplayScoreAnim partyModeScoreAmountGp3Anim = partyModeScoreAmountGp3_JText.gameObject.AddComponent<PartyModeGameplayScoreAnim>();
				partyModeScoreAmountGp3Anim.Init(partyModeScoreAmountGp3_JText, 3);
				
				if(partyModeScoreAmountGp3_JText != null)
				{
					partyModeScoreAmountGp3_JText.gameObject.SetActive(true);
				}
			}
			
			GUILib.addJText(0.055f,0.007f,0.14f,0.025f,"0",0.025f,TextAnchor.MiddleLeft);
			{
				partyModeBonusAmount_JText = GUILibObject.tmpJText;
				partyModeBonusAmount_JText.text = "";
				partyModeBonusAmount_JText.myT.parent = RestoreGameplay.gameObjectDisableEachGameT;
				partyModeBonusAmount_JText.myT.localPosition = new Vector3(0.30f, -1.57f, -1.0f);
				partyModeBonusAmount_JText.name = "PartyMode Bonus";
			}
			
			// The MY TEAM label is a GUILib text object, taken from GUILibObject.tmpGO instead of
			// tmpJText.
			GUILib.addText(0.055f,0.007f,0.14f,0.025f,"MY TEAM",0.025f,TextAnchor.MiddleLeft);
			partyModeMyGp_T = Icon.Create(RestoreGameplay.gameObjectDisableEachGameT, IconIndex.ICON343, IconAnchor.MiddleCenter)
				.SetPresetScale(IconPresetScaleType.GAMEPLAY_ATTACK_HINT).transform;
			partyModeMyGp_T.transform.localPosition = new Vector3(0.289f, -0.304f, partyModeMyGp_T.transform.localPosition.z);
			partyModeMyGp_T.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			{
				partyModeMyGp_GO = GUILibObject.tmpGO;
				partyModeMyGp_GO.transform.parent = RestoreGameplay.gameObjectDisableEachGameT;
				
				TextContent partyModeMyGp_TC = partyModeMyGp_GO.GetComponent<TextContent>();
				partyModeMyGp_TC.textmesh.characterSize = 10f;
				partyModeMyGp_TC.textmesh.fontSize = 100;
				partyModeMyGp_TC.textmesh.anchor = TextAnchor.UpperLeft;
				partyModeMyGp_TC.hasShadow = true;
				partyModeMyGp_TC.shadowType = TextContent.ShadowType.BOTTOM;
				partyModeMyGp_TC.autoLineBreak = false;
				partyModeMyGp_TC.Text = "MY TEAM";
				partyModeMyGp_TC.textmesh.fontStyle = FontStyle.BoldAndItalic;
				if(partyModeMyGp_TC.shadowText != null && partyModeMyGp_TC.shadowText.textmesh != null)
				{
					partyModeMyGp_TC.shadowText.textmesh.fontStyle = FontStyle.BoldAndItalic;
				}
				// Commit runs after all text settings are made. The mesh text is then set straight
				// to the bold rich-text form.
				partyModeMyGp_TC.Commit();
				partyModeMyGp_TC.textmesh.text = "<b>MY TEAM</b>";
	
				// Each team case moves the icon and the label together by the same x step of about
				// 1.15, placing them over that team's column. An unmatched team keeps the position
				// set before the switch.
				switch(PartyModeManager.GetInstance().myTeamColor)
				{
					case PartyModeManager.Team.RED:
						partyModeMyGp_T.transform.localPosition = new Vector3(0.2682f, -0.2912f, 0.0f);
						partyModeMyGp_GO.transform.localPosition = new Vector3(0.074f, -0.247f, -0.863f);
						break;
					case PartyModeManager.Team.BLUE:
						partyModeMyGp_T.transform.localPosition = new Vector3(1.4202f, -0.2912f, 0.0f);
						partyModeMyGp_GO.transform.localPosition = new Vector3(1.226f, -0.247f, -0.863f);
						break;
					case PartyModeManager.Team.GREEN:
						partyModeMyGp_T.transform.localPosition = new Vector3(2.5642f, -0.2912f, 0.0f);
						partyModeMyGp_GO.transform.localPosition = new Vector3(2.37f, -0.247f, -0.863f);
						break;
				}
				
				// The label is shrunk to 0.0008 of its size, scaling its 100-point mesh font down
				// to HUD units.
				partyModeMyGp_GO.transform.localScale = Vector3.one * 0.0008f;
				
				partyModeMyGp_GO.name = "PartyMode MY TEAM";
				
				if(partyModeMyGp_GO != null)
				{
					partyModeMyGp_GO.SetActive(true);
				}
			}
		}
		else
		{
			// Outside party mode, any party score texts or label these fields still hold are
			// hidden. The null checks cover fields that were never created.
			if(partyModeScoreAmountGp1_JText != null)
			{
				partyModeScoreAmountGp1_JText.gameObject.SetActive(false);
			}
			if(partyModeScoreAmountGp2_JText != null)
			{
				partyModeScoreAmountGp2_JText.gameObject.SetActive(false);
			}
			if(partyModeScoreAmountGp3_JText != null)
			{
				partyModeScoreAmountGp3_JText.gameObject.SetActive(false);
			}
			if(partyModeMyGp_GO != null)
			{
				partyModeMyGp_GO.SetActive(false);
			}
		}
		
		// Ends the GUI layer that was opened when currentGUILayer was set to -1 above.
		GUILib.endGUILayer();		
		
		// The damage and healing pop-up handlers each get their own copy of the JText prefab, with
		// different fixed colours (2 and 3).
		JText preJPrefab=Instantiate(GUILibObject.jTextPrefab);
		preJPrefab.fixedColor=2;
		preJPrefab.letterHalfHeight=0.1f;
		playerDamageDisplayHandler = preJPrefab.gameObject.AddComponent<PlayerGetDamageDisplay>();
		playerDamageDisplayHandler.myText.textAnchor = TextAnchor.MiddleCenter;
		
		preJPrefab=Instantiate(GUILibObject.jTextPrefab);
		preJPrefab.letterHalfHeight=0.1f;
		preJPrefab.fixedColor=3;
		playerHealingDisplayHandler = preJPrefab.gameObject.AddComponent<PlayerGetHealDisplay>();
		playerHealingDisplayHandler.myText.textAnchor = TextAnchor.MiddleCenter;

		// The money counter shows only in normal stages. Kill-score stages, guild war, multiplayer
		// and party gameplay hide it.
		if(Game.runtimeData.currentFloor.stage.type == Stage.Type.GAIN_SCORE_BY_MONSTER_KILL || GuildWarController.GetInstance().isGuildWar || Game.runtimeData.isMultiPlay || PartyModeManager.GetInstance().isPartyModeGamePlay)
		{
			moneyIconT.gameObject.SetActive(false);
			money_JText.myR.enabled = false;
		}
		else
		{
			moneyIconT.gameObject.SetActive(true);
			money_JText.myR.enabled = true;
		}
		
		// The HUD blocks below run in order, and each later block overrides the earlier ones. By
		// default the combat value is hidden and the loot counter is shown.
		cvAmount_JText.myR.enabled = false;
		cvAmountIconT.gameObject.SetActive(false);
		treasureIconT.gameObject.SetActive(true);
		itemAmount_JText.myR.enabled = true;
		
		// Arena play swaps every loot, money and kill-score counter for the combat value counter.
		if(ArenaManager.GetInstance().isArenaGamePlay || ArenaManager.GetInstance().isArenaDanGamePlay)
		{
			monsterKillScoreIconT.gameObject.SetActive(false);
			monsterKillScore_JText.myR.enabled = false;
			moneyIconT.gameObject.SetActive(false);
			money_JText.myR.enabled =false;
			treasureIconT.gameObject.SetActive(false);
			itemAmount_JText.myR.enabled = false;
			cvAmount_JText.myR.enabled = true;
			cvAmountIconT.gameObject.SetActive(true);
		}
		
		// The guild warfare score starts hidden here. Only the guild warfare block below turns it
		// on.
		GuildWarfareScoreAmount_JText.myR.enabled = false;
		guildWarfareScoreAmountIconT.gameObject.SetActive(false);
		// Loot is shown again here outside the arena, so besides the arena block only the guild
		// warfare and offline blocks below can hide it for good.
		if(!(ArenaManager.GetInstance().isArenaGamePlay || ArenaManager.GetInstance().isArenaDanGamePlay))
		{
			treasureIconT.gameObject.SetActive(true);
			itemAmount_JText.myR.enabled = true;
		}
		
		if(GuildWarfareManager.GetInstance().isGuildWarfareGamePlay)
		{
			monsterKillScoreIconT.gameObject.SetActive(false);
			monsterKillScore_JText.myR.enabled = false;
			moneyIconT.gameObject.SetActive(false);
			money_JText.myR.enabled = false;
			treasureIconT.gameObject.SetActive(false);
			itemAmount_JText.myR.enabled = false;
			GuildWarfareScoreAmount_JText.myR.enabled = true;
			guildWarfareScoreAmountIconT.gameObject.SetActive(true);
		}

		if(PartyModeManager.GetInstance().isEnabled && PartyModeManager.GetInstance().isInGameplay)
		{
			money_JText.myR.enabled = false;
			// the floor's scores bound to the HUD made above, while its icons are still on (a resumed battle's wave kept)
			PartyModeManager.GetInstance().InitGameplayObject(Game.runtimeData.passGameplayRestoreData);
			PartyModeManager.GetInstance().SetupDisplayAndLogo();
		}
		else
		{
			PartyModeManager.GetInstance().DisableSetupDisplayAndLogo();
		}
		
		// Offline mode runs last, so it hides the money, loot and kill-score counters whatever the
		// earlier blocks decided.
		if(OfflineModeManager.GetInstance().isOfflineMode)
		{
			monsterKillScoreIconT.gameObject.SetActive(false);
			monsterKillScore_JText.myR.enabled = false;
			moneyIconT.gameObject.SetActive(false);
			money_JText.myR.enabled = false;
			treasureIconT.gameObject.SetActive(false);
			itemAmount_JText.myR.enabled = false;
		}



	}
	
	
	
	/// <summary>
	/// Shows the chat count on the menu badge. A count of 0, or chat bubbles switched off in the
	/// config, moves the badge to y=10 and hides it by moving it; it is not deactivated.
	/// </summary>
	public static void UpdateChatNum(int num)
	{
		if(num == 0 ||!Game.Config.chatBubbleOn)
		{
			menuIconBadge.transform.position = new Vector3(0.0f,10.0f,0.0f);
		}
		else
		{
			menuIconBadge.SetBadge(num);
			// The badge's 9-slice size times 0.6 times 0.00625 gives world units. Example:
			// dimensions (40,32) become (0.15,0.12), so the badge centre sits 0.075 left of the
			// right edge and 0.06 below the top, with its corner on the screen corner.
			Vector2 dimensions = menuIconBadge.background_9Sprite.dimensions * 0.6f * 0.00625f;
			// The z position is 0.1 below the menu icon's z, so the badge is placed at a different
			// depth from the icon it overlaps.
			menuIconBadge.transform.position = new Vector3(GUILibObject.right-dimensions.x/2,  GUILibObject.top-dimensions.y/2,menuT.position.z-0.1f);
		}
		
	}
	
	#region reset
	/// <summary>
	/// Static reset of per-battle state. It clears block counters, extra attacks and team-change
	/// blocking, and puts the gem combo and race gem factors back to their defaults.
	/// </summary>
	public static void Reset()
	{
		blockEndWholeRoundCounter=0;
		cannotEndRoundUntil = 0.0f;
		// A new ManagedBool is assigned instead of changing the old one, so anything still holding
		// the old object does not see the reset.
		isTopLeftIconDisable=new ManagedBool( false);
		blockHealCounter = 0;
		blockPerformPlayerAttackCounter = 0;
		protectedData.forceAttackAllEnemy = 0;
		
		
		protectedData.lv2GemComboFactor=_defaultLv2GemComboFactor;
		// The race gem factor is likewise replaced by a new ManagedFloat built from its default
		// value.
		raceGemFactorManager= new 	ManagedFloat(	_defaultRaceGemFactor,true);

		extraAttackNum = 0;
		blockChangeTeam = false;

		if(	_blockedASIds != null)
		{
			_blockedASIds.Clear();
		}
		if(_SO_AmendDropGem!=null)
		{
			_SO_AmendDropGem=null;
		}

		
		// Reset is static and can run when no Labyrinth exists. The lists on the instance are
		// cleared only when one does.
		if(instance!=null)
		{
			//PLESASE DONOT USE THIS INDIRECTLY!
			instance.preEmptiveStrikeEnemy.Clear();
		}
		
		// freeToMoveWithinTimeKeyList is also checked for null before it is cleared.
		if(instance!=null && instance.freeToMoveWithinTimeKeyList!=null)
		{
			instance.freeToMoveWithinTimeKeyList.Clear();
		}
		
		
	}
	#endregion
}
