/*
 * Scripts a tutorial as a step machine running from -5 to 10. It seeds the board, blinks the five
 * basic gems while explaining them, guides two matches, and points at the HP bar and at the
 * enemy's killer icon. Steps that wait on play subscribe to _ShowTutorialNextBattle or
 * UpdateControl.myEvent, and a later step removes the per-frame hook.
 */
using UnityEngine;

public class FirstTutorial : Tutorial {
	private float _timePassed;
	private bool _isHPBar;
	
	private void Awake() {
		MyAwake();
		step = -5;
		helpStrings = new string[]{"TUTORIAL_3", // welcome message
			"TUTORIAL_4", // explain gem
			"TUTORIAL_5", // explain gem1
			"TUTORIAL_6", // explain gem2
			"TUTORIAL_52", // explain gem3
			"TUTORIAL_50", // explain gem4
			"TUTORIAL_7", // match target gem
			"TUTORIAL_8", // damage bar
			"TUTORIAL_9", // enemy damage counter
		};
	}
	
	public override void showTutorial() {
		switch(step) {
		case -5:
			ArrangePuzzle();
			// New gems are limited to water, fire, timber and heart, while gems 3 and 4 are set to
			// light and dark only for the explanation.
			Puzzle.protectedData.canOnlyHaveThisElement.Set(new int[]{Element.WATER, Element.FIRE, Element.TIMBER, Element.HEART});
			Puzzle.protectedInstance.puzzleGems[0].element = Element.WATER;
			Puzzle.protectedInstance.puzzleGems[1].element = Element.FIRE;
			Puzzle.protectedInstance.puzzleGems[2].element = Element.TIMBER;
			Puzzle.protectedInstance.puzzleGems[3].element = Element.LIGHT;
			Puzzle.protectedInstance.puzzleGems[4].element = Element.DARK;
			Puzzle.protectedInstance.puzzleGems[5].element = Element.HEART;
			Puzzle.protectedInstance.puzzleGems[6].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
			// Overwrites the heart just placed on gem 5, so gem 5 ends up with the leader's
			// element.
			Puzzle.protectedInstance.puzzleGems[5].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
			Puzzle.protectedInstance.puzzleGems[17].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
			Puzzle.protectedInstance.puzzleGems[11].element = Element.HEART;
			Puzzle.protectedInstance.puzzleGems[28].element = Element.FIRE;
			UpdatePuzzleAppearance();
			SkillInstance.enterBattleZoneEvent+=_ShowTutorialNextBattle;
			break;
		case -4:
			ShowDialog();
			break;
		case -3:
			ShowDialog();
			break;
		case -2:
			DestroyObjects(true);
			
			// Each of gems 0 to 4 pulses between alpha 1 and 0.3 over 0.5 s. Step 1 ends these
			// animations and puts back the shared puzzle material.
			Puzzle.protectedInstance.puzzleGems[0].myGO.AddComponent<Animate_Color>().init(new Color[]{new Color(1,1,1,1), new Color(1,1,1,0.3f)}, 0.5f, CurveMode.AutoReversedWithWaveEnd, -1, aniEndAction: AniEndAction.AtLastFrame).aniEndAction = AniEndAction.Destroy;
			Puzzle.protectedInstance.puzzleGems[1].myGO.AddComponent<Animate_Color>().init(new Color[]{new Color(1,1,1,1), new Color(1,1,1,0.3f)}, 0.5f, CurveMode.AutoReversedWithWaveEnd, -1, aniEndAction: AniEndAction.AtLastFrame).aniEndAction = AniEndAction.Destroy;
			Puzzle.protectedInstance.puzzleGems[2].myGO.AddComponent<Animate_Color>().init(new Color[]{new Color(1,1,1,1), new Color(1,1,1,0.3f)}, 0.5f, CurveMode.AutoReversedWithWaveEnd, -1, aniEndAction: AniEndAction.AtLastFrame).aniEndAction = AniEndAction.Destroy;
			Puzzle.protectedInstance.puzzleGems[3].myGO.AddComponent<Animate_Color>().init(new Color[]{new Color(1,1,1,1), new Color(1,1,1,0.3f)}, 0.5f, CurveMode.AutoReversedWithWaveEnd, -1, aniEndAction: AniEndAction.AtLastFrame).aniEndAction = AniEndAction.Destroy;
			Puzzle.protectedInstance.puzzleGems[4].myGO.AddComponent<Animate_Color>().init(new Color[]{new Color(1,1,1,1), new Color(1,1,1,0.3f)}, 0.5f, CurveMode.AutoReversedWithWaveEnd, -1, aniEndAction: AniEndAction.AtLastFrame).aniEndAction = AniEndAction.Destroy;

			CoroutineControl.instance.StartCoroutine(NextStep(hintAppearTime, KeepStep:false));
			break;
		case -1:
			ShowDialog();
			break;
		case 0:
			ShowDialog();
			break;
		case 1:
			// The count of 5 matches the five gems animated at step -2.
			for (int i=0; i<5; i++) {
				Puzzle.protectedInstance.puzzleGems[i].myGO.GetComponent<Animate_Color>().endBehaviour();
				Puzzle.protectedInstance.puzzleGems[i].myR.sharedMaterial = MaterialLib.puzzleMat;
			}
			ShowDialog();
			break;
		case 2:
			DestroyObjects(true);
			setTargetGem(6, 11, false);
			CreateArrow(8, Arrow.direction.RIGHT, 6);
			
			GUILibObject.blockControlMaskC.enabled = false;
			break;
		case 3:
			GUILibObject.blockControlMaskC.enabled = true;
			DestroyObjects(true);
			SkillInstance.enterBattleZoneEvent+=_ShowTutorialNextBattle;
			break;
		case 4:
			ShowDialog();
	
			// The hourglass and counter sprites shown here are then alternated with the heart
			// sprites by _ChangeHPBar every half second.
			Labyrinth.newHPBar.ChangeDecorSprite("HpBar-Decor-HourGlass");
			Labyrinth.newHPBar.ChangeHpSprite("HpBar-Counter-Full");
			Arrow arrow2 = Arrow.Create(Labyrinth.playerDamageDisplayHandler.myT.position+new Vector3(0f,-0.28f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0);arrow2.PlaySmallAnimation();
			arrowT = arrow2.transform;
			
			arrowT.localScale=new Vector3(0.00625f, 0.00625f, 0.00625f);
			UpdateControl.myEvent+=_ChangeHPBar;
			break;
		case 5:
			DestroyObjects(false);
			UpdateControl.myEvent-=_ChangeHPBar;
			// The heart sprites are set again because the blink may have stopped on either pair.
			Labyrinth.newHPBar.ChangeDecorSprite("HpBar-Decor-Heart");
			Labyrinth.newHPBar.ChangeHpSprite("HpBar-SelfHp-Full");
			ShowDialog ();
			break;
		case 6:
			setTargetGem(21, 27, false);
			CreateArrow(21, Arrow.direction.DOWN, 2);
			GUILibObject.blockControlMaskC.enabled = false;
			Owl.instance.Kill();
			break;
		case 7:
			DestroyObjects(true);
			GUILibObject.blockControlMaskC.enabled = true;
			SkillInstance.enterBattleZoneEvent+=_ShowTutorialNextBattle;
			break;
		case 8:
			ShowDialog();
			// Calls ReInit(300) on the enemy's attack manager and recomputes the killer display
			// before the arrow is placed under its killer icon.
			Labyrinth.BattleZoneEnemy[0].mData.mAttackManager.ReInit(300);
			Labyrinth.CalculateDisplayKiller();
			Arrow arrow = Arrow.Create(new Vector3(
				Labyrinth.BattleZoneEnemy[0].killerIconT.position.x
				, Labyrinth.BattleZoneEnemy[0].killerIconT.position.y -0.2f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0);
			arrow.PlaySmallAnimation();
			arrowT = arrow.transform;
			arrowT.localScale=new Vector3(0.003125f, 0.003125f, 0.003125f);
			maskGO = GUILib.DrawMask(0.41f, 0.11f, 0.2f, 0.3f*GUILibObject.widthToHeight, alpha: 0.1f).gameObject;
			break;
		case 9:
			DestroyObjects(false);
			ShowDialog();
			break;
		case 10:
			passControlToPuzzle();
			break;
		}
	}
	
	/// <summary>
	/// Adds frame time and swaps sprite pairs once more than 0.5 s has built up. _isHPBar starts
	/// false while step 4 already shows the hourglass, so the first swap shows the heart. The timer
	/// is reset to 0, so any time past 0.5 s is dropped.
	/// </summary>
	private void _ChangeHPBar() {
		_timePassed+=Time.deltaTime;
		if (_timePassed>0.5f) {
			_timePassed=0;
			if (_isHPBar) {
				Labyrinth.newHPBar.ChangeDecorSprite("HpBar-Decor-HourGlass");
				Labyrinth.newHPBar.ChangeHpSprite("HpBar-Counter-Full");
			}
			else {
				Labyrinth.newHPBar.ChangeDecorSprite("HpBar-Decor-Heart");
				Labyrinth.newHPBar.ChangeHpSprite("HpBar-SelfHp-Full");
			}
			_isHPBar=!_isHPBar;
		}
	}
}
