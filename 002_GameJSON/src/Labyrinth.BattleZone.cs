/*
 * Sets up and tears down the battle zones of a floor inside Labyrinth, using static Labyrinth
 * state, RestoreGameplay flags and Game.runtimeData's current floor and wave. SetIcon prepares
 * monster icon textures, either queueing icons to render or applying ones already rendered.
 * EnterBattleZone builds the current wave: it forms enemies, replaces the wave skill, replays
 * restored state, sets the HUD counters for the active mode, branches on
 * RestoreGameplay.gameState, then marks the battle phase and saves. EndBattleZone ends the round,
 * drops the wave skill, advances the wave and hands off to NextBattleZone or Victory. Boss and
 * kill-effect coroutines run alongside these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Labyrinth : MonoBehaviour, TOSProfiler.IProfilingDelegate
{
  /// <summary>
  /// Has two paths. With no render texture yet, or while a monster merge is being restored, it
  /// queues icons with RenderTextureController and renders them outside multiplay. Otherwise it
  /// points each player icon's renderer at its already rendered crop through SetIconRender. Both
  /// paths build a crop key by joining the number strings, so monsterId 12, element 3 and skinId 0
  /// give "1230".
  /// </summary>
  public void SetIcon()
  {
    // Tutorial mode leaves every icon as it is.
    if (Game.tutorialMode)
      return;
    if ((UnityEngine.Object) RenderTextureController.instance.renderTex == (UnityEngine.Object) null || RestoreGameplay.isMergingMonster)
    {
      string cropname = string.Empty;
      // Snapshot of the team's cards, searched below to find the card behind each displayed
      // monster so its element can be compared.
      Card[] teamCards = ((IEnumerable<Card>) Game.runtimeData.user.currentTeam.cards.Values).ToArray<Card>();
      Card helperCard = null;
      if (Game.runtimeData != null && Game.runtimeData.currentSelectedHelper != null && Game.runtimeData.currentSelectedHelper.helperCard != null)
        helperCard = Game.runtimeData.currentSelectedHelper.helperCard;
      for (int index = 0; index < Labyrinth.LevelPlayerMonster.Count; ++index)
      {
        if (Labyrinth.LevelPlayerMonster[index].mData.widthPortion == 1 && Labyrinth.LevelPlayerMonster[index].mData.overridePic < 10000)
        {
          cropname = Labyrinth.LevelPlayerMonster[index].cardIcon.card.monsterId.ToString() + Labyrinth.LevelPlayerMonster[index].mData.mElement.ToString() + Labyrinth.LevelPlayerMonster[index].cardIcon.card.skinId.ToString();
          RenderTextureController.instance.AddRenderIconData(new RenderTextureController.renderIcon(((Component) Labyrinth.LevelPlayerMonster[index].cardIcon.cardIconSpriteView).gameObject, cropname, ((Component) Labyrinth.LevelPlayerMonster[index].cardIcon.cardIconSpriteView).transform.parent, false));
          Card matchingCard = null;
          for (int cardIndex = 0; cardIndex < teamCards.Length; ++cardIndex)
          {
            // The first team card with the same monsterId wins. Later duplicates are never looked
            // at.
            if (teamCards[cardIndex] != null && teamCards[cardIndex].monsterId == Labyrinth.LevelPlayerMonster[index].cardIcon.card.monsterId)
            {
              matchingCard = teamCards[cardIndex];
              break;
            }
          }
          if (matchingCard == null && helperCard != null && helperCard.monsterId == Labyrinth.LevelPlayerMonster[index].cardIcon.card.monsterId)
            matchingCard = helperCard;
          // Throws if no team card or helper card shares this monster id, because matchingCard stays null.
          // When the card's own element differs from the displayed element, a second icon copy is
          // rendered under the card's element.
          if ((int) matchingCard.element != Labyrinth.LevelPlayerMonster[index].mData.mElement)
          {
            GameObject spriteViewGO = ((Component) Labyrinth.LevelPlayerMonster[index].cardIcon.cardIconSpriteView).gameObject;
            // The fake border shows the card's own element, not the displayed mData element.
            Labyrinth.LevelPlayerMonster[index].cardIcon.SetFakeBorder(matchingCard.element);
            UnityEngine.Object.Destroy((UnityEngine.Object) Labyrinth.LevelPlayerMonster[index].cardIcon.cardIconSpriteView);
            GameObject iconCopyGO = UnityEngine.Object.Instantiate<GameObject>(spriteViewGO, new Vector3(8f, 0.0f, 0.0f), Quaternion.Euler(Vector3.zero));
            GameObject frameCopyGO = UnityEngine.Object.Instantiate<GameObject>(((Component) Labyrinth.LevelPlayerMonster[index].cardIcon.frame_Sprite).gameObject, new Vector3(8f, 0.0f, 0.0f), Quaternion.Euler(Vector3.zero));
            frameCopyGO.transform.parent = iconCopyGO.transform;
            frameCopyGO.transform.localPosition = new Vector3(-50f, 50f, -30f);
            frameCopyGO.GetComponent<Renderer>().enabled = true;
            // Copies the material and mesh from the original renderer so the copy draws the same
            // icon.
            iconCopyGO.GetComponent<Renderer>().material = spriteViewGO.GetComponent<Renderer>().material;
            iconCopyGO.GetComponent<MeshFilter>().mesh = spriteViewGO.GetComponent<MeshFilter>().mesh;
            cropname = Labyrinth.LevelPlayerMonster[index].cardIcon.card.monsterId.ToString() + ((int) matchingCard.element).ToString() + Labyrinth.LevelPlayerMonster[index].cardIcon.card.skinId.ToString();
            RenderTextureController.instance.AddRenderIconData(new RenderTextureController.renderIcon(iconCopyGO, cropname, (Transform) null, false));
          }
        }
      }
      if (!Game.runtimeData.isMultiPlay)
      {
        foreach (int possibleDialogIconId in GameplayTutorDialog.GetPossibleDialogIconID())
        {
          // Dialog icon ids of zero or below are skipped.
          if (possibleDialogIconId > 0)
          {
            // A fresh Card is built from the dialog icon id alone. Its element and skinId feed the
            // key on the next line.
            CardIcon cardIcon = CardIcon.Create(new Card(possibleDialogIconId, 1, 1, 0, 0, 0, 0, false, 0), (Transform) null);
            cropname = cardIcon.card.monsterId.ToString() + cardIcon.card.element.ToString() + cardIcon.card.skinId.ToString();
            RenderTextureController.instance.AddRenderIconData(new RenderTextureController.renderIcon(((Component) cardIcon.transform).gameObject, cropname, cardIcon.transform.parent, true));
          }
        }
      }
      if (!Game.runtimeData.isMultiPlay)
      {
        foreach (Wave wave in Game.runtimeData.currentFloor.waves)
        {
          foreach (Enemy enemy in wave.enemies)
          {
            // Queues an icon only for enemies with a positive monsterId and a nonzero
            // positionType.
            if (enemy.monsterId > 0 && enemy.positionType != 0)
            {
              CardIcon cardIcon = CardIcon.Create(new Card(enemy.monsterId, 1, 1, 0, 0, 0, 0, false, 0), (Transform) null);
              // Enemy keys are the monsterId alone, with no element or skin, unlike the player and
              // dialog keys.
              cropname = cardIcon.card.monsterId.ToString();
              RenderTextureController.instance.AddRenderIconData(new RenderTextureController.renderIcon(((Component) cardIcon.transform).gameObject, cropname, cardIcon.transform.parent, true));
            }
          }
        }
      }
      if (!Game.runtimeData.isMultiPlay)
        RenderTextureController.instance.RenderToTexture();
    }
    else
    {
      // The render texture already exists and no merge is being restored, so already rendered
      // crops are assigned instead of rendering again.
      for (int index = 0; index < Labyrinth.LevelPlayerMonster.Count; ++index)
      {
        if (Labyrinth.LevelPlayerMonster[index].mData.widthPortion == 1 && Labyrinth.LevelPlayerMonster[index].mData.overridePic < 10000)
        {
          string cropname = Labyrinth.LevelPlayerMonster[index].cardIcon.card.monsterId.ToString() + Labyrinth.LevelPlayerMonster[index].mData.mElement.ToString() + Labyrinth.LevelPlayerMonster[index].cardIcon.card.skinId.ToString();
          RenderTextureController.instance.SetIconRender(((Component) Labyrinth.LevelPlayerMonster[index].cardIcon.cardIconSpriteView).GetComponent<Renderer>(), cropname, RenderTextureController.instance.icon_mat);
        }
      }
      // Card icon materials are unloaded only after every matching renderer has been switched to
      // the icon material.
      ResourcesManager.TextureLoader.UnloadCardIconMaterials(false);
    }
  }

  /// <summary>
  /// The order of steps matters. Enemy and wave-skill setup comes first, then restore events, HUD
  /// visibility and the state dispatch. After that, isRestoring is cleared and the battle-phase
  /// flags, skill events, checks and save follow. The parameter is not read in this body.
  /// </summary>
  public void EnterBattleZone(bool displayBossEffectDuringLastRound = true)
  {
    if (!RestoreGameplay.isRestoring)
      RestoreGameplay.reduceEnemyRound = false;
    // On the last zone (currentBattleZoneIndex equal to totalBattleZone) of a floor whose
    // monsterId is one of the three listed values, the fake-enemy flags are set. With these flags
    // set, BossApperEffect skips all of its effects.
    if (Labyrinth.protectedData.currentBattleZoneIndex == Labyrinth.protectedData.totalBattleZone && (Game.runtimeData.currentFloor.monsterId == 450 || Game.runtimeData.currentFloor.monsterId == 6024 || Game.runtimeData.currentFloor.monsterId == 6025))
    {
      Labyrinth.usingFakeEnemy = true;
      Labyrinth.usingFakeEnemyLastWave = true;
    }
    if (!Game.runtimeData.isCoopMode)
      CoroutineControl.instance.StartCoroutine(InactivatePuzzle.ForceStartLightenLater());
    if (RestoreGameplay.gameState != RestoreGameplay.GameState.VICTORY)
    {
      GUI3DLib.changeDepth(5f);
      this.FormEnemy();
      if (Labyrinth.CurrentWaveSkill != null)
      {
        bool canRestoreHPManually = false;
        Labyrinth.CurrentWaveSkill.DeActivate(ref canRestoreHPManually);
        Labyrinth.CurrentWaveSkill = null;
        if ((UnityEngine.Object) Labyrinth.instance.WaveSkillIcon != (UnityEngine.Object) null)
        {
          ((Component) Labyrinth.instance.WaveSkillIcon).gameObject.SetActive(false);
          Labyrinth.instance.WaveSkillIconBase.GetComponent<WaveSkillIconBase>().BaseSurfaceSprite.SetSprite("cover-a");
        }
      }
      // A skill is built and activated for every wave, whatever its waveSkillId. Only the icon
      // handling below depends on the id.
      Labyrinth.CurrentWaveSkill = EnemyAttribute.SkillInit(Game.runtimeData.currentWave.waveSkillId);
      Labyrinth.CurrentWaveSkill.Activate((GameObject) null);
      if (Labyrinth.instance.LockedWaveSkillIconId != 0)
      {
        ((Component) Labyrinth.instance.WaveSkillIcon).gameObject.SetActive(true);
        Labyrinth.instance.WaveSkillIcon.SetSprite("ICON" + Labyrinth.instance.LockedWaveSkillIconId.ToString());
        Labyrinth.instance.WaveSkillIconBase.GetComponent<WaveSkillIconBase>().BaseSurfaceSprite.SetSprite("cover-b");
      }
      else if (Game.runtimeData.currentWave.waveSkillId > 0)
      {
        if (((IEnumerable<int>) Labyrinth.instance.LockWaveSkillId).Contains<int>(Game.runtimeData.currentWave.waveSkillId))
          Labyrinth.instance.LockedWaveSkillIconId = Labyrinth.CurrentWaveSkill.WaveSkillIconId;
        ((Component) Labyrinth.instance.WaveSkillIcon).gameObject.SetActive(true);
        Labyrinth.instance.WaveSkillIcon.SetSprite("ICON" + Labyrinth.CurrentWaveSkill.WaveSkillIconId.ToString());
        Labyrinth.instance.WaveSkillIconBase.GetComponent<WaveSkillIconBase>().BaseSurfaceSprite.SetSprite("cover-b");
        Labyrinth.instance.WaveSkillIconBase.GetComponent<WaveSkillIconBase>().RefreshDescription();
      }
      else if ((UnityEngine.Object) Labyrinth.instance.WaveSkillIcon != (UnityEngine.Object) null)
      {
        ((Component) Labyrinth.instance.WaveSkillIcon).gameObject.SetActive(false);
        Labyrinth.instance.WaveSkillIconBase.GetComponent<WaveSkillIconBase>().BaseSurfaceSprite.SetSprite("cover-a");
      }
      // During a restore, the saved wave-skill state is loaded into the skill just activated.
      if (RestoreGameplay.isRestoring && RestoreGameplay.tmpWaveSkillInfo != null)
        Labyrinth.CurrentWaveSkill.Load(RestoreGameplay.tmpWaveSkillInfo);
      if (RestoreGameplay.isRestoring)
      {
        // Reactivates the on-going wave skills of waves before the current one. With the current
        // wave at index 2, only waves 0 and 1 qualify.
        for (int index = 0; index < Game.runtimeData.currentFloor.waves.Count; ++index)
        {
          EnemyAttribute enemyAttribute = EnemyAttribute.SkillInit(Game.runtimeData.currentFloor.waves[index].waveSkillId);
          if (enemyAttribute.OnGoingWaveSkill && Game.runtimeData.currentFloor.waves.IndexOf(Game.runtimeData.currentFloor.waves[index]) < Game.runtimeData.currentFloor.waves.IndexOf(Game.runtimeData.currentWave))
            enemyAttribute.Activate((GameObject) null);
        }
      }
      GUI3DLib.changeDepth(4.5f);
      InitBattleZoneEnemyPredict();
    }
    // Restore load events are released only after enemies and wave skills have been rebuilt.
    if (RestoreGameplay.isRestoring)
      RestoreGameplay.FreeLoadEvent();
    if (RestoreGameplay.gameState != RestoreGameplay.GameState.VICTORY)
    {
      // A fresh entry plays the enemy-appear coroutine. A restore fires the appeared event
      // directly after 1.5 seconds.
      if (!RestoreGameplay.isRestoring)
      {
        GUILibObject.ForceEnableGUIButton();
        CoroutineControl.instance.StartCoroutine(this.ProcessEnemyAppear());
      }
      else
        SkillInstance.EnemyAppearedEvent(1.5f);
    }
    // With a main enemy, the top-left icons give way to the enemy part UI. ClearItem reverses this
    // when the zone ends.
    if (this.hadMainEnemy)
    {
      this.DeActivateTopLeftIcons((GameObject) null);
      EnemyPartUIController.instance.ReInit();
      EnemyPartUIController.instance.Come(RestoreGameplay.isRestoring);
    }
    // The blocks below run in order, so later ones override earlier ones. Money shows by default
    // except in kill-score stages, guild war, multiplay and party mode gameplay. Arena shows only
    // the cv counter. Guild warfare shows only its score. Party mode in gameplay hides all of
    // these, and offline mode hides money at the end.
    if (Game.runtimeData.currentStage.type == Stage.Type.GAIN_SCORE_BY_MONSTER_KILL || GuildWarController.GetInstance().isGuildWar || Game.runtimeData.isMultiPlay || PartyModeManager.GetInstance().isPartyModeGamePlay)
    {
      ((Component) Labyrinth.moneyIconT).gameObject.SetActive(false);
      Labyrinth.money_JText.myR.enabled = false;
    }
    else
    {
      ((Component) Labyrinth.moneyIconT).gameObject.SetActive(true);
      Labyrinth.money_JText.myR.enabled = true;
    }
    Labyrinth.cvAmount_JText.myR.enabled = false;
    ((Component) Labyrinth.cvAmountIconT).gameObject.SetActive(false);
    if (ArenaManager.GetInstance().isArenaGamePlay || ArenaManager.GetInstance().isArenaDanGamePlay)
    {
      ((Component) Labyrinth.monsterKillScoreIconT).gameObject.SetActive(false);
      Labyrinth.monsterKillScore_JText.myR.enabled = false;
      ((Component) Labyrinth.moneyIconT).gameObject.SetActive(false);
      Labyrinth.money_JText.myR.enabled = false;
      ((Component) Labyrinth.treasureIconT).gameObject.SetActive(false);
      Labyrinth.itemAmount_JText.myR.enabled = false;
      Labyrinth.cvAmount_JText.myR.enabled = true;
      ((Component) Labyrinth.cvAmountIconT).gameObject.SetActive(true);
    }
    Labyrinth.GuildWarfareScoreAmount_JText.myR.enabled = false;
    ((Component) Labyrinth.guildWarfareScoreAmountIconT).gameObject.SetActive(false);
    if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay)
    {
      ((Component) Labyrinth.monsterKillScoreIconT).gameObject.SetActive(false);
      Labyrinth.monsterKillScore_JText.myR.enabled = false;
      ((Component) Labyrinth.moneyIconT).gameObject.SetActive(false);
      Labyrinth.money_JText.myR.enabled = false;
      ((Component) Labyrinth.treasureIconT).gameObject.SetActive(false);
      Labyrinth.itemAmount_JText.myR.enabled = false;
      Labyrinth.GuildWarfareScoreAmount_JText.myR.enabled = true;
      ((Component) Labyrinth.guildWarfareScoreAmountIconT).gameObject.SetActive(true);
    }
    if (PartyModeManager.GetInstance().isEnabled && PartyModeManager.GetInstance().isInGameplay)
    {
      ((Component) Labyrinth.monsterKillScoreIconT).gameObject.SetActive(false);
      Labyrinth.monsterKillScore_JText.myR.enabled = false;
      ((Component) Labyrinth.moneyIconT).gameObject.SetActive(false);
      Labyrinth.money_JText.myR.enabled = false;
      ((Component) Labyrinth.treasureIconT).gameObject.SetActive(false);
      Labyrinth.itemAmount_JText.myR.enabled = false;
      Labyrinth.GuildWarfareScoreAmount_JText.myR.enabled = false;
      ((Component) Labyrinth.guildWarfareScoreAmountIconT).gameObject.SetActive(false);
    }
    if (OfflineModeManager.GetInstance().isOfflineMode)
    {
      ((Component) Labyrinth.moneyIconT).gameObject.SetActive(false);
      Labyrinth.money_JText.myR.enabled = false;
    }
    // GAME_OVER and RETRY both start GameOver, and RETRY first sets cannotRetry. VICTORY ends the
    // floor. Any other state starts the zone normally.
    if (RestoreGameplay.gameState == RestoreGameplay.GameState.GAME_OVER)
      CoroutineControl.instance.StartCoroutine(Labyrinth.instance.GameOver());
    else if (RestoreGameplay.gameState == RestoreGameplay.GameState.VICTORY)
    {
      this.Victory();
    }
    else if (RestoreGameplay.gameState == RestoreGameplay.GameState.RETRY)
    {
      FloorAttribute.cannotRetry = true;
      CoroutineControl.instance.StartCoroutine(Labyrinth.instance.GameOver());
    }
    else
    {
      if (!RestoreGameplay.isRestoring)
      {
        // Applies only to a fresh co-op entry with a controller present. The round waits on the
        // other players' statuses instead of starting locally.
        if (Game.runtimeData.isCoopMode && (UnityEngine.Object) CoopModeController.instance != (UnityEngine.Object) null)
        {
          RestoreGameplay.gameState = RestoreGameplay.GameState.Running_Wait_For_Coop;   // the zone's rounds go by the co-op players' statuses (CoopModeController.PhaseUpdate)
          CoopModeController.instance.ShouldStartRound();
          CoopModeController.instance.PlayerRoundStart();
        }
        // The boss effect plays when the displayed wave number reaches the displayed total, or
        // when the wave is extra. For example, it plays on the fifth displayed wave of five.
        if (this.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == this.displayTotalWave || Game.runtimeData.currentWave.isExtra)
          this.StartCoroutine(this.BossApperEffect());
        // In guild warfare, an enemy-specific BGM starts only if one is not already playing. The
        // else branch parses as isAttention OR (guild warfare AND no enemy BGM AND a special BGM
        // playing), and in either case it returns to the floor's battle music.
        if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay && this.CheckEnemyMonsterBGM() != 0 && !this._isPlayingSpecialBGM)
        {
          AudioController.bgm.Play(this.CheckEnemyMonsterBGM(), true);
          this._isPlayingSpecialBGM = true;
        }
        else if (Game.runtimeData.currentWave.isAttention || GuildWarfareManager.GetInstance().isGuildWarfareGamePlay && this.CheckEnemyMonsterBGM() == 0 && this._isPlayingSpecialBGM)
        {
          AudioController.bgm.Play(Game.runtimeData.currentFloor.battleMusic, true);
          this._isPlayingSpecialBGM = false;
        }
      }
      else
      {
        // When restoring into the final displayed wave, boss music is replayed unless the enemy
        // BGM applies or a MechSync restore is active. In that last case the current music is left
        // alone.
        if (this.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == this.displayTotalWave)
        {
          if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay && this.CheckEnemyMonsterBGM() != 0)
          {
            AudioController.bgm.Play(this.CheckEnemyMonsterBGM(), true);
            this._isPlayingSpecialBGM = true;
          }
          else if (!MechSyncSkill.RestoreIsMechSync)
          {
            AudioController.bgm.Play(Game.runtimeData.currentFloor.bossMusic, true);
            this._isPlayingSpecialBGM = false;
          }
        }
        CalculateDisplayKiller();
      }
      // Wave effects are enabled only at the HIGH visual effect level. DisabledWaveEffect in
      // EndBattleZone turns them off.
      if (Game.Config.CurrentVisualEffectLevel == VisualEffectLevel.HIGH)
        this.EnabledWaveEffect();
    }
    // From here on isRestoring is false, so the events and the save below run as in normal play.
    RestoreGameplay.isRestoring = false;
    // A restore that reduced the enemy round resumes with the enemy attack after a short wait,
    // with GUI buttons disabled until then.
    if (RestoreGameplay.reduceEnemyRound)
    {
      CoroutineControl.instance.StartCoroutine(this.EnemyAttackFromRestore());
      GUILibObject.DisableGUIButton();
    }
    // Marks the battle phase and resets the zone's death count before the skill events run.
    Labyrinth.isDuringBattlePhase = true;
    Labyrinth.dieMonsterCount = 0;
    SkillInstance.EnterBattleZoneEvent();
    SkillInstance.ActivateSkillAfterEnemyAppearEvent();
    RestoreGameplay.CheckAntiCheatDuringEndWholeRound();
    RestoreGameplay.CheckAntiCheatDuringEnterBattleZone();
    // Saved last, once the zone's state is fully set.
    RestoreGameplay.SaveGame(false);
  }

  /// <summary>
  /// After wait1, sets both puzzle-round flags so ProcessPlayerRound runs as though a puzzle round
  /// were in progress.
  /// </summary>
  private IEnumerator EnemyAttackFromRestore()
  {
    yield return CoroutineControl.wait1;
    Puzzle.duringPuzzleRoundBeforeCheckDie = true;
    Puzzle.duringPuzzleRound = true;
    this.ProcessPlayerRound();
  }

  /// <summary>
  /// Runs only when no fake enemy is in use. It starts boss music, or an enemy BGM in guild
  /// warfare, and pauses it. After two frames it starts the kill-boss bar effect with the count
  /// reset. Unless useSpBossEffect is set, it plays the standard sound, camera animation and
  /// particle, then waits 1.35 seconds. Finally it resumes the music.
  /// </summary>
  private IEnumerator BossApperEffect()
  {
    if (!Labyrinth.usingFakeEnemy)
    {
      if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay && this.CheckEnemyMonsterBGM() != 0)
      {
        AudioController.bgm.Play(this.CheckEnemyMonsterBGM(), true);
        this._isPlayingSpecialBGM = true;
      }
      else
      {
        AudioController.bgm.Play(Game.runtimeData.currentFloor.bossMusic, true);
        this._isPlayingSpecialBGM = false;
      }
      AudioController.bgm.PauseAudio();
      yield return CoroutineControl.wait0;
      yield return CoroutineControl.wait0;
      this.PlayKillBossHPBarEffect(true);
      if (!Labyrinth.useSpBossEffect)
      {
        yield return CoroutineControl.wait0;
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bossAppear), true, false);
        LabyrinthCamera.parent.GetComponent<Animation>().Play();
        // The POMPEIICITYB scene uses the second prefab. Both prefabs are placed 0.54 above
        // EffectPos_T and face the same way as the camera.
        if (Game.runtimeData.currentFloor.stage.scene == Stage.Scene.POMPEIICITYB)
          UnityEngine.Object.Instantiate<GameObject>(BriviriaParticleBank.instance.ApperBossEffect2_Prefab, new Vector3(BriviriaParticleBank.instance.EffectPos_T.position.x, BriviriaParticleBank.instance.EffectPos_T.position.y + 0.54f, BriviriaParticleBank.instance.EffectPos_T.position.z), LabyrinthCamera.myT.rotation);
        else
          UnityEngine.Object.Instantiate<GameObject>(BriviriaParticleBank.instance.ApperBossEffect_Prefab, new Vector3(BriviriaParticleBank.instance.EffectPos_T.position.x, BriviriaParticleBank.instance.EffectPos_T.position.y + 0.54f, BriviriaParticleBank.instance.EffectPos_T.position.z), LabyrinthCamera.myT.rotation);
        yield return new WaitForSeconds(1.35f);
      }
      AudioController.bgm.ResumeAudio();
      // In these four scenes, the first battle zone enemy's monster sound is loaded, replacing the
      // previous one. It is played on the boss channel at the sfx volume, provided the enemy, its
      // data and the clip exist.
      switch (Game.runtimeData.currentFloor.stage.scene)
      {
        case Stage.Scene.DARKTOURNAMENT_A:
        case Stage.Scene.DARKTOURNAMENT_B:
        case Stage.Scene.YUYUCAVE:
        case Stage.Scene.DEMONWORLD:
          if ((UnityEngine.Object) Labyrinth.BattleZoneEnemy[0] != (UnityEngine.Object) null && Labyrinth.BattleZoneEnemy[0].mData != null && Labyrinth.BattleZoneEnemy[0].mData.mData != null)
          {
            ResourcesManager.AudioLoader.MonsterSFX.Unload();
            this.monsterSFX = ResourcesManager.AudioLoader.MonsterSFX.Load(Labyrinth.BattleZoneEnemy[0].mData.mData.monsterId, 0);
            if ((UnityEngine.Object) this.monsterSFX != (UnityEngine.Object) null)
            {
              AudioController.boss_se.volume = AudioController.sfx.volume;
              AudioController.boss_se.Play(this.monsterSFX, true, false);
              break;
            }
            break;
          }
          break;
      }
    }
  }

  /// <summary>
  /// Only waits timeInSec seconds, for a caller to yield on.
  /// </summary>
  public IEnumerator WaitForOthers(float timeInSec)
  {
    yield return new WaitForSeconds(timeInSec);
  }

  /// <summary>
  /// Fires when the enemy list is null or empty, or every entry is null or dead, and this wave
  /// closes the run. That means it is the last wave, or a non-extra wave followed by an extra one.
  /// With waveCount 4 and wave index 3, 4 &gt;= 4 qualifies. Only the KOF scene spawns an effect.
  /// </summary>
  public void PlayBossWaveKillAllEffect()
  {
    if ((Labyrinth.BattleZoneEnemy == null || Labyrinth.BattleZoneEnemy.Count == 0 || Labyrinth.BattleZoneEnemy.All<EnemyInstance>((Func<EnemyInstance, bool>) (e =>
    {
      if (!((UnityEngine.Object) e == (UnityEngine.Object) null))
        return e.isDead;
      return true;
    }))) && (Game.runtimeData.currentWaveIndex + 1 >= Game.runtimeData.currentFloor.waveCount || Game.runtimeData.currentWaveIndex + 1 < Game.runtimeData.currentFloor.waveCount && !Game.runtimeData.currentWave.isExtra && Game.runtimeData.currentFloor.waves[Game.runtimeData.currentWaveIndex + 1].isExtra))
    {
      if (Game.runtimeData.currentFloor.stage.scene == Stage.Scene.KOF)
      {
        Transform effectT = ((UnityEngine.Object.Instantiate(Resources.Load("KOFBossWaveKillAll"), new Vector3(2f, -3.6f, -18.4f), Quaternion.identity) as GameObject).transform);
        effectT.parent = RestoreGameplay.gameObjectDestoryEachGameT;
      }
    }
  }

  /// <summary>
  /// Returns when no enemy has additionalEnemy entries. It also returns when a next wave exists and
  /// either the current wave is extra or the next one is not. So it runs on the last wave, or on
  /// the wave just before the first extra wave.
  /// </summary>
  public void PlayKillBossHPBarEffect(bool refrestCount = false)
  {
    if (Labyrinth.BattleZoneEnemy == null || Labyrinth.BattleZoneEnemy.All<EnemyInstance>((Func<EnemyInstance, bool>) (e =>
    {
      if (!((UnityEngine.Object) e == (UnityEngine.Object) null))
        return e.mData.additionalEnemy == null || e.mData.additionalEnemy.Count == 0;
      return true;
    })) || Game.runtimeData.currentWaveIndex + 1 < Game.runtimeData.currentFloor.waveCount && (Game.runtimeData.currentWave.isExtra || !Game.runtimeData.currentFloor.waves[Game.runtimeData.currentWaveIndex + 1].isExtra))
      return;
    // BossApperEffect passes true, so the count starts at 1. Each later call adds one, giving 2, 3
    // and so on, and this number is passed to the KOF effect and its sound player.
    if (refrestCount)
      this.KillBossHPBarEffectCount = 1;
    else
      ++this.KillBossHPBarEffectCount;
    if (Game.runtimeData.currentFloor.stage.scene == Stage.Scene.KOF)
    {
      GameObject effectGO = UnityEngine.Object.Instantiate(Resources.Load("KOFKillBossHPBar"), new Vector3(0.35f, 0.0f, -18.4f), Quaternion.identity) as GameObject;
      effectGO.GetComponent<KOFKillBossHPBarEffect>().PlayEffect(this.KillBossHPBarEffectCount);
      effectGO.transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;
      effectGO.GetComponentInChildren<KOFSFXPlayer>().CurrentRoundNumber = this.KillBossHPBarEffectCount;
    }
    // The game is saved after each counted call, so a restore keeps the updated count.
    RestoreGameplay.SaveGame(false);
    this.StartCoroutine(this.KillBossHPBarEffectTimer());
  }

  /// <summary>
  /// Keeps KillBossHPBarEffectPlaying true for 2.5 seconds after each call.
  /// </summary>
  private IEnumerator KillBossHPBarEffectTimer()
  {
    this.KillBossHPBarEffectPlaying = true;
    yield return new WaitForSeconds(2.5f);
    this.KillBossHPBarEffectPlaying = false;
  }

  /// <summary>
  /// Ends the whole round and reports co-op status, then records stats and clears items. It then
  /// advances the wave and drops the wave skill. It continues to the next zone only when no item is
  /// waiting to be picked and the state allows it.
  /// </summary>
  public void EndBattleZone(bool isAsked = false)
  {
    RestoreGameplay.numCalledSave = 0;
    Puzzle.endWholeRound(true);
    // co-op: the whole round's end started a round (EndWholeRoundFunction: this player Ready); the zone is over, so this
    // player's round stays ended (EndWholeRound) for the wait below and the others' CheckEndBattleZone2
    if (Game.runtimeData.isCoopMode)
      MPGameLogic.GetInstance().CoopPlayerStatusUpdate(MPGame.CoopPlayerStatus.EndWholeRound);
    // Copies the run's best combo and attack into runtimeData before the wave changes.
    Game.runtimeData.maxCombo = RestoreGameplay.maxCombo;
    Game.runtimeData.maxAttack = RestoreGameplay.maxPlayerAttack;
    GUILibObject.DisableGUIButton();
    this.StartCoroutine(this.ClearItem());
    // The wave is advanced only after ClearItem has started. The coroutine's pickups run 0.1
    // seconds later.
    bool hasNextWave = Game.getInstance().MoveToNextWave();
    this.DisabledWaveEffect();
    if (Labyrinth.CurrentWaveSkill != null)
    {
      bool canRestoreHPManually = false;
      Labyrinth.CurrentWaveSkill.DeActivate(ref canRestoreHPManually);
      Labyrinth.CurrentWaveSkill = null;
      if ((UnityEngine.Object) Labyrinth.instance.WaveSkillIcon != (UnityEngine.Object) null)
      {
        ((Component) Labyrinth.instance.WaveSkillIcon).gameObject.SetActive(false);
        Labyrinth.instance.WaveSkillIconBase.GetComponent<WaveSkillIconBase>().BaseSurfaceSprite.SetSprite("cover-a");
      }
    }
    // In party mode gameplay, scores are updated and the next wave's score is set only while the
    // wave index is still within the floor's waves.
    if (hasNextWave)
    {
      if (PartyModeManager.GetInstance().isEnabled && PartyModeManager.GetInstance().isPartyModeGamePlay)
      {
        PartyModeManager.GetInstance().UpdateTotalGameplayScore();
        PartyModeManager.GetInstance().UpdatePopUpScore();
        if (Game.runtimeData.currentWaveIndex < Game.runtimeData.currentFloor.waves.Count)
          PartyModeManager.GetInstance().UpdateNextWaveGameplayScore();
      }
      if (Game.runtimeData.isCoopMode)
      {
        // Per-player damage is reset to a fresh six-entry array for the next wave.
        CoopModeController.instance.coopPlayerDamage = new int[6];
        // Every coop player reported EndWholeRound (CheckEndBattleZone2 waited for it, this player's
        // is reported again above); nothing inside the loop yields.
        while (!CoopModeController.instance.IsAllCoopPlayerReady(MPGame.CoopPlayerStatus.EndWholeRound))
          ;
        if (!CoopModeController.instance.isSkipEnd)
          CoopModeController.instance.ShouldStartRound();
      }
      GC.Collect();
      ++RestoreGameplay.waveMovedTime;
      // A pending itemToPick stops the move to the next zone here. In WALK state the next zone
      // starts with new enemies. In GAME_OVER, moveToNextWaveAfterRetry is set. Any other state
      // returns without acting.
      if ((UnityEngine.Object) this.itemToPick == (UnityEngine.Object) null)
      {
        if (RestoreGameplay.gameState == RestoreGameplay.GameState.WALK)
        {
          RestoreGameplay.useNewEnemy = true;
          this.NextBattleZone(isAsked);
        }
        else
        {
          if (RestoreGameplay.gameState != RestoreGameplay.GameState.GAME_OVER)
            return;
          Labyrinth.moveToNextWaveAfterRetry = true;
        }
      }
    }
    else
    {
      // With no next wave, Victory runs only when no item is waiting to be picked.
      if (!((UnityEngine.Object) this.itemToPick == (UnityEngine.Object) null))
        return;
      this.Victory();
    }
  }

  /// <summary>
  /// Reverses the main-enemy UI from EnterBattleZone, waits 0.1 seconds, then picks up each item
  /// using the first controller type found on it. Treasure pickups also play a money sound 0.2
  /// seconds later.
  /// </summary>
  private IEnumerator ClearItem()
  {
    if (this.hadMainEnemy)
    {
      this.ActivateTopLeftIcons((GameObject) null);
      EnemyPartUIController.instance.Leave();
    }
    yield return new WaitForSeconds(0.1f);
    for (int i = 0; i < Labyrinth.itemArray.Count; ++i)
    {
      if ((UnityEngine.Object) Labyrinth.itemArray[i].GetComponent<CardController>() != (UnityEngine.Object) null)
        Labyrinth.itemArray[i].GetComponent<CardController>().PickUpItem();
      else if ((UnityEngine.Object) Labyrinth.itemArray[i].GetComponent<TreasureController>() != (UnityEngine.Object) null)
      {
        Labyrinth.itemArray[i].GetComponent<TreasureController>().PickUpItem();
        AudioController.sfx.PlayAfter(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dropMoney), 0.2f, true);
      }
      else if ((UnityEngine.Object) Labyrinth.itemArray[i].GetComponent<OtherItemController>() != (UnityEngine.Object) null)
        Labyrinth.itemArray[i].GetComponent<OtherItemController>().PickUpItem();
      else if ((UnityEngine.Object) Labyrinth.itemArray[i].GetComponent<EnergyBallController>() != (UnityEngine.Object) null)
        Labyrinth.itemArray[i].GetComponent<EnergyBallController>().PickUpItem();
    }
  }

  /// <summary>
  /// Delayed form: after time seconds, it unsubscribes UpdateRoundTextColor from the update event,
  /// then enters the next zone with askedForExtra false.
  /// </summary>
  private IEnumerator NextBattleZone(float time)
  {
    yield return new WaitForSeconds(time);
    UpdateControl.myEvent -= new VoidDelegate(this.UpdateRoundTextColor);
    this.NextBattleZone(false);
  }

  /// <summary>
  /// The score icon is chosen by offense mode. Offense mode sets the score to currentWaveIndex
  /// times currentAttackWavePoint, so index 3 at 100 points gives 300. Mode scores are refreshed
  /// and state is flushed. Then it either ends the floor or sets up the next zone.
  /// </summary>
  public void NextBattleZone(bool askedForExtra = false)
  {
    // The icon is hidden outside guild warfare (Awake): its sprite is found all the same.
    if (GuildWarfareManager.GetInstance().isOffenseMode)
      ((Component) Labyrinth.guildWarfareScoreAmountIconT).GetComponentInChildren<tk2dSprite>(true).SetSprite("ICON347");
    else
      ((Component) Labyrinth.guildWarfareScoreAmountIconT).GetComponentInChildren<tk2dSprite>(true).SetSprite("ICON348");
    if (GuildWarfareManager.GetInstance().isOffenseMode)
      GuildWarfareManager.GetInstance().SetCurrentScoreValue(Game.runtimeData.currentWaveIndex * GuildWarfareManager.GetInstance().currentAttackWavePoint);
    if (PartyModeManager.GetInstance().isEnabled)
      PartyModeManager.GetInstance().SetCurrentScoreValue();
    if (BudoBattleManager.GetInstance().isBattleEnable)
      BudoBattleManager.GetInstance().SetCurrentScoreValue();
    GameStateManager.Flush(false);
    // A wave index past the last wave means the floor is finished.
    if (Game.runtimeData.currentWaveIndex >= Game.runtimeData.currentFloor.waveCount)
    {
      this.Victory();
    }
    else
    {
      // Equivalent to not restoring, or restoring with new enemies. HaveExtraWave can take over,
      // by returning true or setting isExtraWave, and stop setup here.
      if (!RestoreGameplay.isRestoring || RestoreGameplay.isRestoring && RestoreGameplay.useNewEnemy)
      {
        bool isExtraWave = false;
        if (this.HaveExtraWave(askedForExtra, ref isExtraWave) || isExtraWave)
          return;
      }
      // Enemy indices are updated for the current wave before NextBattleZone2 builds the zone.
      this.UpdateEnemiesIndex(Game.runtimeData.currentWave);
      this.NextBattleZone2();
    }
  }

}
