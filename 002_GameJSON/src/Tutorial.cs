/*
 * Drives a scripted puzzle tutorial on the 6-column, 5-row board of 30 gems; subclasses implement
 * showTutorial, which runs again each time step advances. setTargetGem marks a required move from
 * one gem to another, snapshots the board, pulses the start gem and masks the rectangle spanning
 * both gems. While Update is enabled, it clamps real touches (or a scripted fake finger) to that
 * rectangle and reports each crossed cell to the puzzle. checkCanNextStep then either accepts the
 * move and advances, or restores the snapshot so the player can retry. MyAwake hands the puzzle
 * start button to the tutorial, and passControlToPuzzle hands it back and destroys this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Tutorial : JO {
	/// <summary>
	/// Bounding rectangle of the current target move in board cells. It is static because both the
	/// static addTutorMask and the touch clamping read it, and setTargetGem rewrites it.
	/// </summary>
	public static int startX = 0, startY = 0, xWidth = 0, yWidth = 0;
	/// <summary>
	/// Board index (row*6+column, 0..29) where the required move starts; checkCanNextStep also
	/// accepts the reverse of an adjacent pair.
	/// </summary>
	private int targetStartGemPos;
	protected int targetEndGemPos;
	public Animate_Color startGemAni;
	public PuzzleGem gemWithAni;
	/// <summary>
	/// Incremented by every NextStep overload and by _ShowTutorialNextBattle; reset to 0 in
	/// MyAwake.
	/// </summary>
	protected int step;
	protected bool activated;
	protected Arrow	a;
	public Transform arrowT;
	public Transform arrowT2;
	/// <summary>
	/// Root of all mask meshes. Later masks are parented under it so that one Destroy in
	/// DestroyObjects removes them all.
	/// </summary>
	protected static GameObject	maskGO;
	protected Transform snakeArrowT;
	/// <summary>
	/// Each gem's element and level as recorded by saveGemElements, read back by
	/// reArrangeGemElements to undo a wrong move; sized for the 30-gem board.
	/// </summary>
	protected int[] originalGemElements = new int[30], originalLv = new int[30];
	/// <summary>
	/// When non-null, lists the board indices a drag may be on, and leaving them ends the attempt
	/// through CheckOutsideGem. Null means there is no such limit.
	/// </summary>
	protected int[] canOnlyMoveThisGem;
	public int touchedGemX, touchedGemY;
	public Transform fakeFingerT;
	/// <summary>
	/// When true, Update ignores real touches and the round-end branch, and reads fakeFingerT's
	/// position instead.
	/// </summary>
	public bool fakingInput = false;
	protected int tutorNum;
	public bool SkippedDialog = true;
	
	public const float hintAppearTime = 1.5f;
	
	public GUI_Button puzzleStartDetectionButton;
	
	protected static Transform[] tutorMask = new Transform[4];
	
	public static Tutorial instance, instance2;
	
	public abstract void showTutorial();
	
	protected string[] helpStrings;
	/// <summary>
	/// Index of the next entry in helpStrings. A negative value makes ShowDialogWithPossibleIcon
	/// swallow that many calls before it shows anything.
	/// </summary>
	protected int helpStringCounter = 0;

	/// <summary>
	/// Last dialog data shown; used to carry its background over and to close an icon dialog after
	/// the last entry.
	/// </summary>
	protected AVG_Data lastAVGData;
	
	/// <summary>
	/// Same as ShowTutorial(float): waits in scaled time, then calls showTutorial.
	/// </summary>
	public IEnumerator showTutorial(float time) {
		yield return new WaitForSeconds(time);
		showTutorial();
	}
	/// <summary>
	/// Subclasses call this on startup. Update stays off until something enables it, player input
	/// is blocked, and the start button is rewired from its normal handler to the tutorial one;
	/// passControlToPuzzle later reverses this.
	/// </summary>
	protected void MyAwake() {
		instance = this;
		enabled = false;
		helpStringCounter = 0;
		step = 0;
		
		GUILibObject.blockControlMaskC.enabled = true;
		Puzzle.isTutorial = true;
		puzzleStartDetectionButton = Puzzle.puzzleStartDetectButtonT.GetComponent<GUI_Button>();
		puzzleStartDetectionButton.EmptyButtonDownEvent();
		puzzleStartDetectionButton.buttonDownEvent += Puzzle.instance.buttonDownFunctionFromTutorial;
		RestoreGameplay.EnableMenu();
	}

	/// <summary>
	/// Call before each required move. It clears the previous arrows, mask and pulse, then records
	/// the move and rebuilds the mask. Example: start 7 (column 1, row 1) and end 9 (column 3, row
	/// 1) give startX 1, startY 1, xWidth 3, yWidth 1. Start 9 and end 7 give the same rectangle,
	/// because startX is shifted back by xWidth-1.
	/// </summary>
	protected void setTargetGem(int targetStartGemPos, int targetEndGemPos, bool destroyOwl = true) {
		DestroyObjects(destroyOwl);
		this.targetStartGemPos = targetStartGemPos;
		this.targetEndGemPos = targetEndGemPos;

		gemWithAni = Puzzle.protectedInstance.puzzleGems[targetStartGemPos];

		// Pulses the start gem's alpha between 0.1 and 1 every 0.4 s. The tween is attached to
		// this GameObject, so iTween.Stop in DestroyObjects ends it.
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0.1f, "to", 1f, "time", 0.4f, "loopType", iTween.LoopType.pingPong, "onupdate", (System.Action<object>)((newVal) => {
			gemWithAni.myR.material.color = new Color( 1f, 1f, 1f,  (float)newVal );
		})));

		startX = targetStartGemPos%6;
		startY = targetStartGemPos/6;
		int tempEndX = targetEndGemPos%6;
		int tempEndY = targetEndGemPos/6;
		if (tempEndX >= startX) {
			xWidth = tempEndX - startX + 1;
		} else {
			xWidth = startX - tempEndX + 1;
			startX -= xWidth-1;
		}
		if (tempEndY >= startY) {
			yWidth = tempEndY - startY + 1;
		} else {
			yWidth = startY - tempEndY + 1;
			startY -= yWidth-1;
		}
		// DestroyObjects has just cleared maskGO, so a fresh mask is drawn here for the new
		// rectangle.
		if (maskGO == null) {
			addTutorMask();
		}
		// The snapshot is taken after setup, so a failed attempt restores this board.
		saveGemElements();
	}
	
	/// <summary>
	/// Runs only once enabled. While the puzzle is active and there is no single ongoing touch (and
	/// no fake input), the drag counts as finished and is judged. Otherwise the touched cell is
	/// tracked, and every cell between the old and the new one is reported, so a fast move skips no
	/// cell.
	/// </summary>
	void Update() {
		if(Puzzle.activated && (Input.touchCount != 1 || Input.touches[0].phase == TouchPhase.Ended) && !fakingInput) {
			checkCanNextStep();
		} else { // get touched gem
			if (!fakingInput && Input.touchCount == 0)
				return;
			int lastX = touchedGemX;
			int lastY = touchedGemY;
			_GetTouchedGem(startX, startY, xWidth, yWidth);
			// Checks the cell held before this frame's touch; a drag that was on a gem not in the
			// list ends the attempt.
			if (canOnlyMoveThisGem != null) {
				if (CheckOutsideGem(lastY * 6 + lastX))
					return;
			}
			// Walks from the old cell to the new one along the longer axis, reporting one cell per
			// step, and moves the shorter axis by one per step until it arrives. Example: (1,1) to
			// (4,2) normalises to xDiff 1, yDiff 1 and reports (2,2), (3,2), (4,2).
			if (lastX != touchedGemX || lastY != touchedGemY) {
				int xDiff = touchedGemX - lastX;
				int yDiff = touchedGemY - lastY;
				int xAbsDiff, yAbsDiff;
				// After this, xDiff and yDiff are -1, 0 or 1, and the absolute values are step
				// counts.
				if (xDiff == 0)
					xAbsDiff = 0;
				else {
					xAbsDiff = xDiff > 0 ? xDiff : -xDiff;
					xDiff /= xAbsDiff;
				}
				if (yDiff == 0)
					yAbsDiff = 0;
				else {
					yAbsDiff = yDiff > 0 ? yDiff : -yDiff;
					yDiff /= yAbsDiff;
				}
				if (xAbsDiff >= yAbsDiff) {
					while (--xAbsDiff >= 0) {
						lastX += xDiff;
						lastY += yDiff;
						if (yDiff > 0 && lastY > touchedGemY) {
							lastY = touchedGemY;
						} else if (yDiff < 0 && lastY < touchedGemY) {
							lastY = touchedGemY;
						}
						Puzzle.instance.buttonOverFunctionFromTutorial (lastX, lastY);
					}
				} else {
					while (--yAbsDiff >= 0) {
						lastX += xDiff;
						lastY += yDiff;
						if (xDiff > 0 && lastX > touchedGemX) {
							lastX = touchedGemX;
						} else if (xDiff < 0 && lastX < touchedGemX) {
							lastX = touchedGemX;
						}
						Puzzle.instance.buttonOverFunctionFromTutorial (lastX, lastY);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Removes the owl and lifts the input-blocking mask; used as the OK callback of the wrong-move
	/// dialog.
	/// </summary>
	protected void _UnBlockControl() {
		if (Owl.instance != null) {
			Owl.instance.Kill();
		}
		GUILibObject.blockControlMaskC.enabled = false;
	}
	
	public virtual void Destroy() {
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// a is a board index. Returns false when a is in canOnlyMoveThisGem. Otherwise it judges the
	/// move at once and deactivates the puzzle, then returns true so that Update stops.
	/// </summary>
	public bool CheckOutsideGem(int a) {
		for (int i = 0; i < canOnlyMoveThisGem.Length; i++) {
			if (canOnlyMoveThisGem[i] == a)
				return false;
		}
		checkCanNextStep();
		Puzzle.activated = false;
		return true;
	}
	
	/// <summary>
	/// Draws a mask with a hole on GUI layer 3 through GUILib. The first mask becomes maskGO, and
	/// later ones are parented under it so they are destroyed together.
	/// </summary>
	public void DrawNewPuzzleMaskConcave(int outterX, int outterY, int outterWidth, int outterHeight, int x, int y, int width, int height) {
		GUILibObject.currentGUILayer = 3;
		GUILib.DrawPuzzleMask( outterX,outterY,outterWidth,outterHeight, x,y,width,height, 0.1f );
		if (maskGO == null) {
			maskGO = CreateMesh.tmpGO;
		} else {
			GUILibObject.tmpT.parent = maskGO.transform;
		}
	}

	/// <summary>
	/// Builds a mask block over cells x..x+width-1 and y..y+height-1, flipping rows with 5-y
	/// because row 0 is at the top. Example: x 1, y 0, width 2, height 1 spans left+W to left+3W
	/// horizontally and bottom+5W to bottom+4W vertically, where W is puzzleWorldWidth.
	/// </summary>
	public void DrawNewPuzzleMaskConvex(int x, int y, int width, int height, int type) {

		CreateMesh.CreateMaskBlock(new Float4(GUILibObject.left+Puzzle.puzzleWorldWidth*x,		GUILibObject.bottom+Puzzle.puzzleWorldWidth*(5-y),
											  GUILibObject.left+Puzzle.puzzleWorldWidth*(x+width),	GUILibObject.bottom+Puzzle.puzzleWorldWidth*(5-y-height)),
									type, 0.1f, 0.5f );
		GUILibObject.tmpT = CreateMesh.tmpGO.transform;
		GUILibObject.tmpT.position = new Vector3( GUILibObject.tmpT.position.x, GUILibObject.tmpT.position.y,
		                                         GUILib.getLayerZPos( GUIDepthLayer.puzzleGemMask ) );
		CreateMesh.tmpGO.AddComponent<MeshCollider>();
		CreateMesh.tmpGO.AddComponent<GUI_Button>();
		CreateMesh.tmpGO.layer = 8;
		if (maskGO == null) {
			maskGO = CreateMesh.tmpGO;
		} else {
			GUILibObject.tmpT.parent = maskGO.transform;
		}
	}

	/// <summary>
	/// Advances the script: step goes up and the subclass's showTutorial runs for the new step.
	/// </summary>
	protected void NextStep() {
		step++;
		showTutorial(); 
	}
	
	/// <summary>
	/// Ignores all its arguments and behaves like NextStep(). This overload and the ActiveSkill one
	/// can be passed wherever a delegate with their parameter list is expected.
	/// </summary>
	protected void NextStep(int a, int b, int c, Vector3 pos, PuzzleGem[] g, ref float percent, ref float additonalPercentToMagnitude ) {
		step++;
		showTutorial(); 
	}
	
	protected void NextStep(ActiveSkill activeSkill) {
		step++;
		showTutorial(); 
	}
	
	/// <summary>
	/// Calls the coroutine overload with 0 seconds, so the advance runs after a yield rather than
	/// inside the caller, for example inside a dialog button callback.
	/// </summary>
	protected void NextStepNextFrame() {
		StartCoroutine(NextStep(0));
	}
	
	/// <summary>
	/// Waits time seconds in scaled time, advances, and lifts the input block if enableControl is
	/// set.
	/// </summary>
	protected IEnumerator NextStep(float time, bool enableControl = false, bool KeepStep = false) {
		yield return new WaitForSeconds(time);
		// KeepStep: every caller passes false (the step goes on); nothing shows what true would keep.
		NextStep();
		if( enableControl )
			GUILibObject.blockControlMaskC.enabled = false;
	}
	
	/// <summary>
	/// Undoes a wrong attempt using the saved board. A level-2 gem at index 0 is first moved to
	/// index 1. Then each gem that differs from the snapshot gets its saved level back only when
	/// that level is 1 or 2, and its saved element only when that element is nonzero.
	/// </summary>
	protected void reArrangeGemElements() {
		if (Puzzle.protectedInstance.puzzleGems[0].gemLv == 2) {
			Puzzle.protectedInstance.puzzleGems[0].gemLv = 1;
			Puzzle.protectedInstance.puzzleGems[1].gemLv = 2;
		}
		for (i=0; i<30; i++) {
			if (originalGemElements[i]!=Puzzle.protectedInstance.puzzleGems[i].element || originalLv[i]!=Puzzle.protectedInstance.puzzleGems[i].gemLv) {
				if (originalLv[i]==1 || originalLv[i]==2) {
					Puzzle.protectedInstance.puzzleGems[i].gemLv = originalLv[i];
				}
				if (originalGemElements[i]!=0) {
					Puzzle.protectedInstance.puzzleGems[i].changeElement(originalGemElements[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Called from setTargetGem; overwrites any earlier snapshot for all 30 gems.
	/// </summary>
	protected void saveGemElements() {
		for (i=0; i<30; i++) {
			originalGemElements[i] = Puzzle.protectedInstance.puzzleGems[i].element;
			originalLv[i] = Puzzle.protectedInstance.puzzleGems[i].gemLv;
		}
	}
	
	/// <summary>
	/// Judges the finished drag. It succeeds when start and end equal the target, or are swapped
	/// and adjacent; the round then ends and the next step runs. Otherwise the round ends without
	/// progress and the board is restored. A drag that moved gems shows the TUTORIAL_62 dialog; a
	/// drag that moved nothing returns control at once.
	/// </summary>
	public void checkCanNextStep() {

		Puzzle.endGemPos = Puzzle.lastPos;
		if (Puzzle.startGemPos == targetStartGemPos && Puzzle.endGemPos == targetEndGemPos || 
		    (Puzzle.endGemPos == targetStartGemPos && Puzzle.startGemPos == targetEndGemPos && Puzzle._IsNextTo(Puzzle.endGemPos, Puzzle.startGemPos))) {
			JO.puzzle.endPlayerRoundFromTutorial();
			NextStep();
		}
		else {
			JO.puzzle.endPlayerRoundWithoutMovingOn();
			for(int i = 0; i < 30; ++i) {
				Puzzle.protectedInstance.puzzleGems[i].myR.sharedMaterial = MaterialLib.puzzleMat;
			}
			// Re-points the pulse at the target start gem, because the tween callback reads
			// gemWithAni on every update.
			gemWithAni = Puzzle.protectedInstance.puzzleGems[targetStartGemPos];
			reArrangeGemElements();
			if (Puzzle.protectedData.haveMoved) {
				ShowDialog("TUTORIAL_62");
			} else {
				_UnBlockControl();
			}
			// Cleared so that the next attempt starts without a recorded move.
			Puzzle.protectedData.haveMoved = false;
		}
	}
	
	/// <summary>
	/// Draws the mask from the static rectangle in board fractions: x and width over 6 columns, y
	/// and height over 5 rows times 0.55556. Example: startX 1, startY 2, xWidth 3, yWidth 1 give
	/// 0.1667, 0.2222, 0.5, 0.1111.
	/// </summary>
	protected static void addTutorMask() {
		GUILibObject.currentGUILayer = 3;
		
		GUILib.DrawPuzzleMask( startX/6.0f, startY/5.0f*0.55556f, xWidth/6.0f, yWidth/5.0f*0.55556f, 0.1f );
		
		maskGO = CreateMesh.tmpGO;
	}

	/// <summary>
	/// Clears all tutorial visuals: the owl (optional), both arrows, the mask tree, the start-gem
	/// animation, the pulse tween and the per-gem materials. Each part is null-checked, so this can
	/// run when nothing is shown.
	/// </summary>
	protected void DestroyObjects(bool destroyOwl = true) {
		if (Owl.instance != null && destroyOwl) {
			Owl.instance.Kill();
		}
		if (arrowT != null) {
			GameObject.Destroy(arrowT.gameObject);
		}
		if (arrowT2 != null) {
			GameObject.Destroy(arrowT2.gameObject);
		}
		if (maskGO != null) {
			GameObject.Destroy(maskGO);
			maskGO = null;
		}
		if (startGemAni != null) {
			startGemAni.aniEndAction = AniEndAction.clearUpAndNext;
			startGemAni.endBehaviour();
			gemWithAni.myR.sharedMaterial = MaterialLib.puzzleMat;
		}
		iTween.Stop(gameObject);
		for(int i = 0; i < 30; ++i) {
			Puzzle.protectedInstance.puzzleGems[i].myR.sharedMaterial = MaterialLib.puzzleMat;
		}
	}

	/// <summary>
	/// skipEnd is ignored.
	/// </summary>
	protected void passControlToPuzzle(ref bool skipEnd) {
		passControlToPuzzle();
	}

	/// <summary>
	/// Ends the tutorial and reverses MyAwake: it sets the normal shader, turns the menu off, turns
	/// fixed drops off, restores time scale 1, unblocks input, clears the visuals and wires the
	/// start button back to the puzzle's own handler. GameObject.Destroy takes effect at the end of
	/// the frame, so the lines after it still run.
	/// </summary>
	protected void passControlToPuzzle() {
		MaterialLib.puzzleMat.shader = ShaderLib.normalShader;
		RestoreGameplay.DisableMenu();
		Puzzle.protectedInstance.useFixedDrop = false;
		Time.timeScale = 1f;
		GUILibObject.blockControlMaskC.enabled = false;
		DestroyObjects();
		Puzzle.isTutorial = false;
		GameObject.Destroy(gameObject);
		puzzleStartDetectionButton.EmptyButtonDownEvent();
		puzzleStartDetectionButton.buttonDownEvent += Puzzle.instance.buttonDownFunction;
	}
	
	/// <summary>
	/// Maps the finger (or fakeFingerT when faking) to a board column and row, then clamps them
	/// into the rectangle. The parameters shadow the static fields, and the widths are decremented
	/// to become last-cell offsets. Example: startX 1 and xWidth 3 allow columns 1..3, so a finger
	/// at x 4.2W gives column 4, which is clamped to 3.
	/// </summary>
	public void _GetTouchedGem(int startX, int startY, int xWidth, int yWidth) {
		if (fakingInput) {
			xWidth--;
			yWidth--;
			touchedGemX = (int)(fakeFingerT.position.x/Puzzle.puzzleWorldWidth);
			if (touchedGemX > startX + xWidth) {
				touchedGemX = startX + xWidth;
			}
			else if (touchedGemX < startX) {
				touchedGemX = startX;
			}
			// Rows grow downward: world y plus the upper part height is negated, then divided by
			// the cell size, and the int cast truncates toward zero.
			touchedGemY = (int)(-(fakeFingerT.position.y+Puzzle.puzzleUpperPartWorldHeight)/Puzzle.puzzleWorldWidth);
			if (touchedGemY < startY) {
				touchedGemY = startY;
			}
			else if (touchedGemY > startY + yWidth) {
				touchedGemY = startY + yWidth;
			}
		}
		else {
			xWidth--;
			yWidth--;
			Vector3 touchedPos = GUILib.screenToGUIWorldPos(Input.touches[0].position);
			touchedGemX = (int)(touchedPos.x/Puzzle.puzzleWorldWidth);
			if (touchedGemX > startX + xWidth) {
				touchedGemX = startX + xWidth;
			}
			else if (touchedGemX < startX) {
				touchedGemX = startX;
			}
			touchedGemY = (int)(-(touchedPos.y+Puzzle.puzzleUpperPartWorldHeight)/Puzzle.puzzleWorldWidth);
			if (touchedGemY < startY) {
				touchedGemY = startY;
			}
			else if (touchedGemY > startY + yWidth) {
				touchedGemY = startY + yWidth;
			}
		}
	}

	public static void RestoreHP() {
		PlayerData.mCurrentHP = PlayerData.mMaxHP;
		Labyrinth.instance.ApplyEffectToPlayer();
	}

	/// <summary>
	/// Parses str as dialog data, replaces str with its text part, and returns the icon id, or -1
	/// when the id is not positive.
	/// </summary>
	public static int GetMonsterIDForDialog(ref string str) {
		var avg = new AVG_Data(str);
		str = avg.text;
		return avg.iconID > 0 ? avg.iconID : -1;
	}

	protected void ShowDialogWithPossibleIcon()
	{
		// While the counter is negative, each call only counts it up toward 0 and shows nothing.
		if (helpStringCounter < 0) {
			helpStringCounter += 1;
			return;
		}
		if (helpStringCounter < helpStrings.Length) {
			var text = helpStrings[helpStringCounter++];
			var avg_data = new AVG_Data(text);
			// An entry without a background inherits the previous entry's background.
			if(lastAVGData != null && lastAVGData.bgID != -1 && avg_data.bgID == -1)
				avg_data.bgID = lastAVGData.bgID;
			var builder = new DialogBuilder();
			builder.AddButton(Locale.t("LABEL_OK"), NextStepNextFrame);
			// With no icon, a plain localized message is shown together with the owl; with an
			// icon, the dialog shows the data along with the previous data, and the owl is
			// removed.
			if(avg_data.iconID == -1) {
				builder.SetMessage(Locale.t(avg_data.text));
				builder.Show(true, null, false, false, null);
				if(Owl.instance == null) {
					Owl.Create();
				}
			} else {
				builder.Show(true, avg_data, false, false, lastAVGData);
				if(Owl.instance != null)
					Owl.instance.Kill();
			}
			lastAVGData = avg_data;
		} else if(lastAVGData != null && lastAVGData.iconID != -1) {
			var builder = new DialogBuilder();
			builder.Show(true, null, false, false, lastAVGData);
			if(Owl.instance != null)
				Owl.instance.Kill();
			lastAVGData = null;
		}
	}

	/// <summary>
	/// Shows the next help string as a title; OK advances the step through NextStepNextFrame.
	/// </summary>
	protected void ShowDialog() {
		DialogBuilder d = new DialogBuilder();
		d.SetTitle( Locale.t(helpStrings[helpStringCounter++]) );
		d.AddButton(Locale.t("LABEL_OK"), NextStepNextFrame);
		d.Show();
		if (Owl.instance == null) {
			Owl.Create();
		}
	}
	
	/// <summary>
	/// Used after a wrong move: input stays blocked until OK, whose callback removes the owl and
	/// unblocks input.
	/// </summary>
	protected void ShowDialog( string title ) {
		GUILibObject.blockControlMaskC.enabled = true;
		DialogBuilder d = new DialogBuilder();
		d.SetTitle( Locale.t(title) );
		d.AddButton(Locale.t("LABEL_OK"), _UnBlockControl);
		d.Show();
		if (Owl.instance == null) {
			Owl.Create();
		}
	}

	/// <summary>
	/// Needs at least 30 entries, one per board index.
	/// </summary>
	protected void SetPuzzleElement(int[] elements) {
		for (int i = 0; i<30; i++) {
			Puzzle.protectedInstance.puzzleGems[i].changeElement(elements[i]);
		}
	}
	
	/// <summary>
	/// Writes a fixed layout straight into each gem's element field instead of going through
	/// changeElement as SetPuzzleElement does. UpdatePuzzleAppearance calls UpdateAppearance on
	/// every gem.
	/// </summary>
	protected void ArrangePuzzle() {

		Puzzle.protectedInstance.puzzleGems[0].element = 1;
		Puzzle.protectedInstance.puzzleGems[1].element = 6;
		Puzzle.protectedInstance.puzzleGems[2].element = 2;
		Puzzle.protectedInstance.puzzleGems[3].element = 4;
		Puzzle.protectedInstance.puzzleGems[4].element = 3;
		Puzzle.protectedInstance.puzzleGems[5].element = 2;
		Puzzle.protectedInstance.puzzleGems[6].element = 6;
		Puzzle.protectedInstance.puzzleGems[7].element = 3;
		Puzzle.protectedInstance.puzzleGems[8].element = 6;
		Puzzle.protectedInstance.puzzleGems[9].element = 1;
		Puzzle.protectedInstance.puzzleGems[10].element = 2;
		Puzzle.protectedInstance.puzzleGems[11].element = 3;
		Puzzle.protectedInstance.puzzleGems[12].element = 2;
		Puzzle.protectedInstance.puzzleGems[13].element = 1;
		Puzzle.protectedInstance.puzzleGems[14].element = 5;
		Puzzle.protectedInstance.puzzleGems[15].element = 6;
		Puzzle.protectedInstance.puzzleGems[16].element = 3;
		Puzzle.protectedInstance.puzzleGems[17].element = 2;
		Puzzle.protectedInstance.puzzleGems[18].element = 1;
		Puzzle.protectedInstance.puzzleGems[19].element = 3;
		Puzzle.protectedInstance.puzzleGems[20].element = 6;
		Puzzle.protectedInstance.puzzleGems[21].element = 2;
		Puzzle.protectedInstance.puzzleGems[22].element = 6;
		Puzzle.protectedInstance.puzzleGems[23].element = 1;
		Puzzle.protectedInstance.puzzleGems[24].element = 6;
		Puzzle.protectedInstance.puzzleGems[25].element = 1;
		Puzzle.protectedInstance.puzzleGems[26].element = 2;
		Puzzle.protectedInstance.puzzleGems[27].element = 4;
		Puzzle.protectedInstance.puzzleGems[28].element = 1;
		Puzzle.protectedInstance.puzzleGems[29].element = 3;
	}
	
	protected void UpdatePuzzleAppearance() {
		for (int i = 0; i<30; i++) {
			Puzzle.protectedInstance.puzzleGems[i].UpdateAppearance();
		}
	}
	
	/// <summary>
	/// One-shot handler for entering a battle zone: it unsubscribes itself, then shows the next
	/// help dialog after 0.4 s.
	/// </summary>
	protected void _ShowDialogNextBattle() {
		SkillInstance.enterBattleZoneEvent -= _ShowDialogNextBattle;
		StartCoroutine(ShowDialog(0.4f));
	}
	
	/// <summary>
	/// One-shot battle-zone handler. It advances step and re-inits every enemy's defence and attack
	/// managers with 1 and 20. For tutorial 2 or 3 it sets the first enemy to 500 HP and 3 ready
	/// rounds, which needs at least one enemy in the zone. The tutorial for the new step then shows
	/// after 0.4 s.
	/// </summary>
	protected void _ShowTutorialNextBattle() {
		SkillInstance.enterBattleZoneEvent -= _ShowTutorialNextBattle;
		step++;
		for (int i=0; i<Labyrinth.BattleZoneEnemy.Count; i++) {
			Labyrinth.BattleZoneEnemy[i].mData.mDefenceManager.ReInit(1f);
			Labyrinth.BattleZoneEnemy[i].mData.mAttackManager.ReInit(20f);
		}
		if (tutorNum == 2) {
			Labyrinth.BattleZoneEnemy[0].mData.mMaxHP = Labyrinth.BattleZoneEnemy[0].mData.mCurrentHP = 500;
			Labyrinth.BattleZoneEnemy[0].mData.mReadyRound = 3;
			Labyrinth.BattleZoneEnemy[0].UpdateRoundDisplay();
		} else if (tutorNum == 3) {
			Labyrinth.BattleZoneEnemy[0].mData.mMaxHP = Labyrinth.BattleZoneEnemy[0].mData.mCurrentHP = 500;
			Labyrinth.BattleZoneEnemy[0].mData.mReadyRound = 3;
			Labyrinth.BattleZoneEnemy[0].UpdateRoundDisplay();
		}
		Labyrinth.CalculateDisplayKiller();
		StartCoroutine(ShowTutorial(0.4f));
	}
	
	protected IEnumerator ShowTutorial(float time) {
		yield return new WaitForSeconds(time);
		showTutorial();
	}
	
	protected IEnumerator ShowDialog(float time) {
		yield return new WaitForSeconds(time);
		ShowDialog();
	}

	/// <summary>
	/// Places a flashing arrow over the board. An even length below 8 centres it between middleGem
	/// and its right neighbour (horizontal) or the gem below it at index+6 (vertical); other
	/// lengths centre it on middleGem. Example: length 4, RIGHT, middleGem 7 centres it between
	/// gems 7 and 8. The arrow is kept in arrowT so that DestroyObjects removes it.
	/// </summary>
	protected void CreateArrow(int middleGem, Arrow.direction direction, int length) {
		Arrow arrow;
		if (length%2 == 0 && length < 8) {
			if (direction ==  Arrow.direction.RIGHT || direction ==  Arrow.direction.LEFT)
				arrow = Arrow.Create((Puzzle.protectedInstance.puzzleGems[middleGem].myT.position + Puzzle.protectedInstance.puzzleGems[middleGem+1].myT.position) / 2 + new Vector3(0, 0, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), direction, length);
			else
				arrow = Arrow.Create((Puzzle.protectedInstance.puzzleGems[middleGem].myT.position + Puzzle.protectedInstance.puzzleGems[middleGem+6].myT.position) / 2 + new Vector3(0, 0, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), direction, length);
		}
		else {
			arrow = Arrow.Create(Puzzle.protectedInstance.puzzleGems[middleGem].myT.position + new Vector3(0, 0, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), direction, length);
		}
		arrow.Flash();
		arrowT = arrow.transform;
		arrowT.localScale = new Vector3(0.00625f, 0.00625f, 0.00625f);
	}
	
	/// <summary>
	/// Collapses the last 14 vertices of arrowT's mesh onto earlier ones: the last two copy
	/// vertices -15 and -16, odd offsets 3..13 copy -19, and even offsets 4..14 copy -20. The mesh
	/// needs at least 20 vertices, and because the shared mesh is edited, every user of that mesh
	/// changes.
	/// </summary>
	protected void ChangeToSmallerLTail() {
		Mesh mesh = arrowT.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] vertices = mesh.vertices;
		vertices[vertices.Length-1] = vertices[vertices.Length-15];
		vertices[vertices.Length-2] = vertices[vertices.Length-16];
		vertices[vertices.Length-3] = vertices[vertices.Length-19];
		vertices[vertices.Length-5] = vertices[vertices.Length-19];
		vertices[vertices.Length-7] = vertices[vertices.Length-19];
		vertices[vertices.Length-9] = vertices[vertices.Length-19];
		vertices[vertices.Length-11] = vertices[vertices.Length-19];
		vertices[vertices.Length-13] = vertices[vertices.Length-19];
		vertices[vertices.Length-4] = vertices[vertices.Length-20];
		vertices[vertices.Length-6] = vertices[vertices.Length-20];
		vertices[vertices.Length-8] = vertices[vertices.Length-20];
		vertices[vertices.Length-10] = vertices[vertices.Length-20];
		vertices[vertices.Length-12] = vertices[vertices.Length-20];
		vertices[vertices.Length-14] = vertices[vertices.Length-20];
		mesh.vertices = vertices;
	}

	/// <summary>
	/// Lowers the time scale and starts Lib.TimeScale(returnTime) on CoroutineControl, so that
	/// coroutine keeps running even after this tutorial object is destroyed.
	/// </summary>
	protected void SlowDown(float timeScale = 0.5f, float returnTime = 0.4f) {
		Time.timeScale = timeScale;
		CoroutineControl.instance.StartCoroutine(Lib.TimeScale(returnTime));
	}
	/// <summary>
	/// Same as SlowDown, after first waiting delayTime in scaled time.
	/// </summary>
	protected IEnumerator DelaySlowDown(float delayTime, float timeScale = 0.5f, float returnTime = 0.4f) {
		yield return new WaitForSeconds(delayTime);
		Time.timeScale = timeScale;
		CoroutineControl.instance.StartCoroutine(Lib.TimeScale(returnTime));
	}

}
