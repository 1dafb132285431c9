/*
 * Runs a 15-second tap minigame in which six floating stones are shown and the player must tap the
 * one pair that shares an element. Per-frame work is done by five handlers hooked into
 * UpdateControl.myEvent in _Start and unhooked when time runs out or the game is destroyed. A
 * touch selects a bubble by raycast, and the release starts ClickedEffect, which either scores the
 * pair and reshuffles the stones through CalculateScore and ChangeBubble or shakes the wrong
 * stone. Combo, score and gear are shared fields that CheckForResetCombo clears after 2.5 seconds
 * without a hit, and _End upgrades puzzle gems of every element matched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TapSameBubble_Minigame : CommonSpecialMiniGame {
	static TapSameBubble_Minigame _instance;
	const float gameTime = 15;

	private float timePassed;

	/// <summary>
	/// Base combo counts for mono mode; RandomMonoCombo copies each one, or one more than it, into
	/// monoCombo every time a streak resets.
	/// </summary>
	int[] _monoCombo = new int[]{4, 8, 12};

	Element.ID[] elementList = new Element.ID[]{
		Element.ID.WATER,
		Element.ID.FIRE,
		Element.ID.GRASS,
		Element.ID.LIGHT,
		Element.ID.DARK,
		Element.ID.HEART
	};

	const int baseStoneScore = 600;
	const int plusStoneScore = 1200;

	public Camera miniGameCamera;

	int widthProportion = 3;
	int heightProportion = 4;

	float camera_size;
	float camera_width;
	float camera_height;

	/// <summary>
	/// ChangeBubble always puts the matching pair at indices 4 and 5; ClickedEffect and the
	/// tutorial cursor rely on that.
	/// </summary>
	Bubble[] bubbles = new Bubble[6]; //지울 구슬 6개
	float bubble_size = 0.9f;

	public float bubbleCameraProportion = 4;

	Bubble selectedBubble;

	int activeMonochromeCombo;
	public int noPlusModeCount;
	/// <summary>
	/// Offset added to a stone index in GetRandomStone's list to mark a plus stone; ChangeBubble
	/// subtracts it again.
	/// </summary>
	const int plusIndex = 10;

	int combo;
	/// <summary>
	/// Seconds allowed between hits before the combo resets; also the fade time of the background
	/// effect while a streak goes on.
	/// </summary>
	float COMBOALLOWTIME = 2.5f;

	int maxCombo;

	bool monoMode;
	bool[] elementChecked;
	int[] monoCombo;
	int totalCombo;
	/// <summary>
	/// True while a tap result is animating; it blocks new selections and delays the end of the
	/// game.
	/// </summary>
	bool isComboing;

	float lastComboTime;

	Shader fadeOutShader = Shader.Find("Standard");
	public Material runestoneMaterial;
	public Material fadeWhite;
	/// <summary>
	/// Built together with the minigame, so its line prefab is instantiated once and reused for
	/// every hit.
	/// </summary>
	LineEffect lineEffect = new LineEffect();

	Collider2D currentPressedBubbleCollider;

	TapSameBubble_BG bgEffect;
	bool bgEffectRunning;

	public Gradient bgMinGradient;
	public Gradient bgMaxGradient;

	GameObject fakeFinger;

	public float sinCurveTime;

	IEnumerator ClickedEffect() {
		// The selection is taken and cleared first so that the next release with no new touch does
		// nothing.
		Bubble _selectedBubble = selectedBubble;

		selectedBubble = null;

		if (_selectedBubble == null)
			yield break;

		isComboing = true;

		// Only indices 4 and 5 hold the duplicated element, so tapping either is a hit and the
		// other one is its partner.
		if (_selectedBubble == bubbles[4] || _selectedBubble == bubbles[5]) {
			int otherBubbleIndex;
			if (_selectedBubble == bubbles[4]) {
				otherBubbleIndex = 5;
			} else {
				otherBubbleIndex = 4;
			}

			// Records the element as matched for _End; the index assumes elementNumber counts from
			// 1.
			elementChecked[_selectedBubble.elementNumber - 1] = true;
			lineEffect.Play (_selectedBubble.gameObject.transform.position, bubbles [otherBubbleIndex].gameObject.transform.position, (int)_selectedBubble.element);
			// Uses the combo before CalculateScore raises it, so the first hit of a streak plays
			// sound 0.
			PlayTappedSFX (combo);

			_selectedBubble.PlayEffect();
			yield return new WaitForSeconds(0.1f);
			bubbles[otherBubbleIndex].PlayEffect();

			for (int i = 0; i < bubbles.Length; i++) {
				// Copy of the loop variable so each onupdate lambda keeps its own bubble index
				// instead of the shared i.
				int controlFireElementBubble = i;
				bubbles[controlFireElementBubble].ChangeFadeWhiteMaterial();

				iTween.ValueTo(bubbles[controlFireElementBubble].gameObject, iTween.Hash("from" , 0.6f, "to", 1.0f, "time", 0.25f, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", (System.Action<object>)((newVal) =>
					{
						float tempFloat = (float)newVal;
						Color tempColor = new Color(tempFloat, tempFloat, tempFloat);
						bubbles[controlFireElementBubble].stoneMR.material.SetColor("_EmissionColor", tempColor); 
					})));
			}

			// Waits for the 0.25 s emission flash to finish before shaders are reset and the
			// stones are replaced.
			yield return new WaitForSeconds(0.25f);

			_selectedBubble.StopEffect();
			bubbles[otherBubbleIndex].StopEffect();

			for (int i = 0; i < bubbles.Length; i++) {
				bubbles[i].ResetShader();
			}
			Debug.Log("Bingo: " + System.Array.IndexOf(bubbles, _selectedBubble));

			// Scoring happens last because CalculateScore calls ChangeBubble, which reassigns
			// every stone.
			CalculateScore(_selectedBubble.GetScore());
		} else {
			Debug.Log ("Fail: " + System.Array.IndexOf (bubbles, _selectedBubble));
			//실패시 오답에 대한 처리
			Vector3 tempV3 = _selectedBubble.gameObject.transform.position;
			iTween.ShakePosition(_selectedBubble.gameObject, iTween.Hash("time", 0.5f, "amount", new Vector3(0.1f, 0, 0)));
			yield return new WaitForSeconds (0.5f);
		}

		isComboing = false;
		yield break;
	}

	private void RunBgEffect() {
		// Always true when reached from CalculateScore, since combo has just been incremented.
		if (combo >= 1) {
			bgEffect.gameObject.SetActive (true);
			Gradient minC = bgMinGradient;
			Gradient maxC = bgMaxGradient;
			ParticleSystem.MainModule pm = bgEffect.gameObject.GetComponent<ParticleSystem> ().main;

			// First hit of a streak fades particle alpha from 0 to 1 over 1 s and then back to 0
			// over 1.5 s; later hits fade from full alpha to 0 over the combo window.
			// bgEffectRunning is cleared again by CheckForResetCombo.
			if (!bgEffectRunning) {
				bgEffect.gameObject.GetComponent<ParticleSystem> ().Play (true);
				bgEffectRunning = true;

				iTween.ValueTo(bgEffect.gameObject, iTween.Hash("time" , 1.0f, "from", 0f, "to", 1.0f, "onupdate", (System.Action<object>)((newVal) =>
					{
						// minC and maxC are the gradient objects held by the fields, so their
						// alpha keys are changed in place; the new startColor is written back
						// through the captured main module.
						float temp = (float)newVal;
                        minC.alphaKeys = new GradientAlphaKey[] { 
							new GradientAlphaKey(temp, 0.0f), 
							new GradientAlphaKey(temp, 1.0f) };
                        maxC.alphaKeys = new GradientAlphaKey[] {
							new GradientAlphaKey(temp, 0.0f),
							new GradientAlphaKey(temp, 1.0f) };
                        pm.startColor = new ParticleSystem.MinMaxGradient(minC, maxC);
                    }), "oncomplete", (System.Action<object>)((newVal) =>
					{
						iTween.ValueTo(bgEffect.gameObject, iTween.Hash("time" , 1.5f, "from", 1.0f, "to", 0f, "onupdate", (System.Action<object>)((newValDec) =>
							{
								float tempDec = (float)newValDec;
                                minC.alphaKeys = new GradientAlphaKey[] { 
									new GradientAlphaKey(tempDec, 0.0f), 
									new GradientAlphaKey(tempDec, 1.0f) };
                                maxC.alphaKeys = new GradientAlphaKey[] {
									new GradientAlphaKey(tempDec, 0.0f),
									new GradientAlphaKey(tempDec, 1.0f) };
                                pm.startColor = new ParticleSystem.MinMaxGradient(minC, maxC);
                            }))); 
					})));
			} else {
				iTween.ValueTo(bgEffect.gameObject, iTween.Hash("time" , COMBOALLOWTIME, "from", 1.0f, "to", 0f, "onupdate", (System.Action<object>)((newVal) =>
					{
						float temp = (float)newVal;
                        minC.alphaKeys = new GradientAlphaKey[] { 
							new GradientAlphaKey(temp, 0.0f), 
							new GradientAlphaKey(temp, 1.0f) };
                        maxC.alphaKeys = new GradientAlphaKey[] {
							new GradientAlphaKey(temp, 0.0f),
							new GradientAlphaKey(temp, 1.0f) };
                        pm.startColor = new ParticleSystem.MinMaxGradient(minC, maxC);
                    }))); 
			}
		}
	}

	private void BubbleFloatingEffect() {
		// sinCurveTime is in degrees and grows by 45 per second; ChangeBubble sets it back to 0.
		sinCurveTime += 45 * Time.deltaTime;
		for (int i = 0; i < bubbles.Length; i++) {
			float tempY = Mathf.Sin ((sinCurveTime + bubbles [i].sinValue) * Mathf.PI / 180);
			Vector3 bubblePos = bubbles [i].gameObject.transform.position;
			Vector3 temp = bubblePos;
			// The sine is added to the current position each frame rather than to a fixed base, so
			// each bubble drifts up and down around where it was placed.
			temp.y += tempY * 0.003f;
			bubbles [i].gameObject.transform.position = temp;
		}
	}

	public static bool GetFirstTouchForMultiTouch ()
	{
		// Only the first touch is read; began or moved both count as pressing.
		return Input.touchCount >= 1 && (Input.touches[0].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Moved);
	}

	public static bool CheckReleaseTouch ()
	{
		return Input.touchCount >= 1 && Input.touches[0].phase == TouchPhase.Ended;
	}

	void InputCheck() {
		// The release branch runs only when the first touch is not pressing, and its coroutine
		// bails out if nothing was selected.
		if (GetFirstTouchForMultiTouch () && !isComboing) {
			CheckTappedBubble ();
		} else if (CheckReleaseTouch ()) {
			CoroutineControl.instance.StartCoroutine (ClickedEffect ());
		}
	}

	private void Tutorial() {
		// After three hits in total the cursor is hidden and this handler removes itself; before
		// that it shows whenever a second has passed since the last hit.
		if (totalCombo >= 3) {
			fakeFinger.SetActive (false);
			UpdateControl.myEvent -= Tutorial;
		} else if (Time.timeSinceLevelLoad >= lastComboTime + 1) {
			fakeFinger.SetActive (true);
		} else {
			fakeFinger.SetActive (false);
		}
	}

	private void CheckTappedBubble() {
		// Converts the screen position to world units with the camera's pixel scale, measuring y
		// up from the bottom of the whole screen.
		float touchX = InputHandler.mousePosition.x * camControl.pixelToWorldPos + camControl.wholeScreenLeft;
		float touchY = InputHandler.mousePosition.y * camControl.pixelToWorldPos + camControl.wholeScreenTop - camControl.wholeScreenHeight;

		RaycastHit2D hit = Physics2D.Raycast(new Vector2(touchX, touchY), new Vector3(0, 0, 1), 10);

		// Only colliders carrying a Bubble can be selected; other hits leave the selection
		// unchanged.
		if (hit.collider != null && hit.collider.gameObject.GetComponent<Bubble>() != null) {
			currentPressedBubbleCollider = hit.collider;
			StartRaycast (currentPressedBubbleCollider);
		}
	}

	protected override void _PreInitResources() {
		TapSameBubble_Minigame._instance = this;
		MiniGame.ZLayer.InitSlicingMiniGame ();

		MiniGame.ZLayer.backgroundUIEffect = gameTime;

		miniGameUI.SwitchBackground (MiniGameUI.Background.Slice);

		base._PreInitResources ();

		allowedTime = gameTime;

		InitialiseMinigame();
	}

	void InitialiseMinigame() {
		runestoneMaterial = MaterialLib.puzzleMat;
	}

	void InitialBubbles() {
		for(int i = 0; i < bubbles.Length; i++) {
			int currentBubble = i;
			bubbles[currentBubble] = Bubble.CreateBubble (runestoneMaterial);
			// Base and plus score are handed to every bubble; which one a bubble returns depends
			// on Bubble.
			bubbles[i].InitialScore (baseStoneScore, plusStoneScore);
			bubbles[i].gameObject.SetActive(true);
			bubbles[i].StopEffect();
		}
	}

	protected override void _PreStart () {
		base._PreStart ();
	}

	protected override void _Start() {
		
		score = 0;
		combo = 0;
		gear = 0;
		timePassed = 0;
		// Allocated before RandomMonoCombo and GetRandomStone read them; one matched flag per
		// element.
		monoCombo = new int[_monoCombo.Length];
		elementChecked = new bool[elementList.Length];

		base._Start ();

		// Starts the combo and tutorial timers at the moment the game begins.
		lastComboTime = Time.timeSinceLevelLoad;

		// Bubbles must exist before the cursor below is placed on the last one.
		InitialBubbles ();

		UpdateControl.myEvent += TimeCount;
		UpdateControl.myEvent += CheckForResetCombo;
		UpdateControl.myEvent += InputCheck;
		UpdateControl.myEvent += Tutorial;
		UpdateControl.myEvent += BubbleFloatingEffect;

		fakeFinger = new GameObject();

		Transform tempCursorT = GameObject.Instantiate (Puzzle.instance.handTKPrefab);
		tk2dSprite tempCursorS = tempCursorT.GetComponent<tk2dSprite>();
		tempCursorS.spriteId = tempCursorS.GetSpriteIdByName("TutorialCursor");
		tempCursorT = GUILib.addGO(0, 0, 0.063616075f, 0.0625f, tempCursorT); 
		Vector3 originalScale = new Vector3(tempCursorT.localScale.x, tempCursorT.localScale.y, 1);
		tempCursorS.scale = originalScale;
		tempCursorT.localScale = Vector3.one;
		Vector3 objExtents = tempCursorT.GetComponent<Renderer> ().bounds.extents;
		tempCursorT.position = bubbles [bubbles.Length - 1].gameObject.transform.position + (new Vector3 (objExtents.x - 0.01f, -objExtents.y + 0.015f, -10));
		tempCursorT.transform.SetParent (fakeFinger.transform);
		// The cursor is parented to bubble 5, one of the matching pair, so it follows the correct
		// answer through each reshuffle.
		fakeFinger.transform.SetParent (bubbles [bubbles.Length - 1].gameObject.transform);

		AniLib.Rotate_AniCurve(tempCursorT, new Keyframe[]{new Keyframe(0, -40), new Keyframe(0.5f, 10), new Keyframe (0.1f, -40)}, new Keyframe[]{new Keyframe(0, 0), new Keyframe (0.1f, 0)}, new Keyframe[]{new Keyframe(0, 5), new Keyframe(0.5f, -5), new Keyframe (0.1f, 5)}, WrapMode.Loop);
		fakeFinger.SetActive (false);

		float left = camControl.left;
		float right = camControl.right;
		float width = right - left;
		float camCenter_w = left + width / 2;
		float bottom = camControl.bottom;
		// The play area height is the camera width times 8/6, as in GetRandomPosition.
		float height = camControl.width / 6 * 8;
		float camCenter_h = bottom + height / 2;

		bgEffect = TapSameBubble_BG.Create (new Vector3(camCenter_w, camCenter_h, 3));

		bgEffect.gameObject.SetActive (false);
		bgMinGradient = new Gradient ();
		bgMinGradient.SetKeys (new GradientColorKey[]{new GradientColorKey (Color.white, 0.0f), new GradientColorKey (new Color(0.0f, 107.0f/255.0f, 255.0f / 255.0f), 1.0f)}, new GradientAlphaKey[]{new GradientAlphaKey (1.0f, 0.0f), new GradientAlphaKey (1.0f, 1.0f)});
		bgMaxGradient = new Gradient ();
		bgMaxGradient.SetKeys (new GradientColorKey[]{new GradientColorKey (new Color (195.0f / 255.0f, 228.0f / 255.0f, 1.0f), 0.0f), new GradientColorKey (new Color (7.0f / 255.0f, 125.0f / 255.0f, 223.0f / 255.0f), 1.0f)}, new GradientAlphaKey[]{new GradientAlphaKey (1.0f, 0.0f), new GradientAlphaKey (1.0f, 1.0f)});

		// Mono thresholds must be set before ChangeBubble, which reads them through
		// GetRandomStone.
		RandomMonoCombo ();
		ChangeBubble();
	}

	void CheckForResetCombo() {
		// Once the window has passed, this runs every frame until the next hit, rerolling the mono
		// thresholds and resetting combo each time.
		if (Time.timeSinceLevelLoad >= lastComboTime + COMBOALLOWTIME) {
			bgEffectRunning = false;
			RandomMonoCombo ();
			ResetCombo ();
		}
	}

	void ResetCombo() {
		combo = 0;
		miniGameUI.SetScore(score, combo, gear);
	}

	void TimeCount() {
		timePassed += Time.deltaTime;

		// Waits for any running tap effect so a last hit still scores before all handlers are
		// unhooked and the end starts.
		if (timePassed >= allowedTime && !isComboing) {
			UpdateControl.myEvent -= TimeCount;
			UpdateControl.myEvent -= CheckForResetCombo;
			UpdateControl.myEvent -= InputCheck;
			UpdateControl.myEvent -= Tutorial;
			UpdateControl.myEvent -= BubbleFloatingEffect;
			StartEndMiniGame();
		}
	}

	protected override void _End() {
		base._End ();
		for (int j = 0; j < Puzzle.instance.puzzleGems.Length; j++) {
			// Gem elements count from 1, so element 1 maps to elementChecked[0].
			if (elementChecked [Puzzle.instance.puzzleGems [j].element - 1]) {
				Puzzle.instance.puzzleGems [j].gemLv = 2;
				Puzzle.instance.puzzleGems[j].changeElement (Puzzle.instance.puzzleGems[j].element, 32);
			}
		}

		runestoneMaterial.color = new Color(1, 1, 1, 1);
	}

	protected override void _DestroyForEachMiniGame() {
		UpdateControl.myEvent -= TimeCount;
		UpdateControl.myEvent -= CheckForResetCombo;
		UpdateControl.myEvent -= InputCheck;
		UpdateControl.myEvent -= Tutorial;
		UpdateControl.myEvent -= BubbleFloatingEffect;
		// DestroyAllBubbleBG null-checks and clears each object, so the second call from
		// _DestroyAll does nothing.
		DestroyAllBubbleBG ();
		base._DestroyForEachMiniGame ();
	}

	protected override void _DestroyAll()
	{
		DestroyAllBubbleBG ();
		TapSameBubble_Minigame._instance = null;
		base._DestroyAll();
	}

	private void DestroyAllBubbleBG() {
		if (bgEffect != null) {
			Destroy (bgEffect.gameObject);
			bgEffect = null;
		}

		for (int i = 0; i < bubbles.Length; i++) {
			if (bubbles [i] != null) {
				Destroy (bubbles [i].gameObject);
				bubbles [i] = null;
			}
		}
	}

	void PlayTappedSFX (int index)
	{
		// Combos outside 0 to 9 play sound 9, so a streak of 10 or more keeps the last sound.
		if (index < 0 || index > 9)
			index = 9;
		AudioController.sfx.Play (Sound1.instance.combo[index], true, false);
	}

	Vector2 GetRandomPosition(int index = 0) {
		float left = camControl.left;
		float right = camControl.right;
		float width = right - left;

		// The area is a 3 by 4 grid of cells; index % 3 gives the column and index / 3 the row,
		// for example cell 7 is column 1, row 2. X stays at least bubble_size inside the column's
		// edges.
		float minX = left + (index % widthProportion) * width / widthProportion + (bubble_size);
		float maxX = left + (index % widthProportion + 1) * width / widthProportion - (bubble_size);
		float randomX = Random.Range (minX, maxX);
		float bottom = camControl.bottom;
		float axisY = bottom + camControl.width / 6 * 8;
		// Rows are counted down from axisY, each one a quarter of the play area height, widened by
		// bubble_size on both sides.
		float min_randomY = axisY - bubble_size - index / widthProportion * camControl.width / 6 * 8 / heightProportion;
		float max_randomY = axisY + bubble_size - (index / widthProportion + 1) * camControl.width / 6 * 8 / heightProportion;
		float randomY = Random.Range(min_randomY, max_randomY);
		return new Vector2(randomX, randomY);
	}

	public bool GetRandomBoolByPercentage(float percentage) {
		// Random.value lies in [0, 1], so 50 gives true about half the time and 0 never does.
		if (Random.value < percentage / 100f) {
			return true;
		} else {
			return false;
		}
	}

	public List<int> GetRandomStone(int combo) {
		List<int> tempStones = new List<int> ();

		monoMode = false;

		bool isThereAnyPlusStone = false;
		// From combo 3 on, a plus stone appears half the time, and after three misses
		// noPlusModeCount forces one and starts over.
		if (combo >= 3) {
			isThereAnyPlusStone = GetRandomBoolByPercentage (50);
			if (!isThereAnyPlusStone)
				noPlusModeCount++;
			if (noPlusModeCount == 3) {
				noPlusModeCount = 0;
				isThereAnyPlusStone = true;
			}
		}

		for (int i = 0; i < monoCombo.Length; i++) {
			// Mono mode is on when the combo equals one of the rolled thresholds, or for every
			// combo of 16 and above.
			if (combo == monoCombo [i] || combo >= 16) {
				monoMode = true;
				break;
			}
		}

		// Drops one of the six elements, leaving five distinct indices.
		int tempIndex = Random.Range (0, 6);

		for (int i = 0; i < bubbles.Length; i++) {
			if (tempIndex == i)
				continue;

			tempStones.Add (i);
		}

		// Runs once: a random entry is moved to the end and added again, giving six stones with
		// one duplicate at indices 4 and 5. With tempIndex 2 and the entry 1 picked, [0,3,4,5,1]
		// becomes [0,3,4,5,1,1], or [0,3,4,5,1,11] when a plus stone is due.
		while (tempStones.Count < bubbles.Length) {
			int tempI = Random.Range (0, tempStones.Count);
			int target = tempStones [tempI];
			tempStones.Remove (target);
			tempStones.Add (target);

			if (isThereAnyPlusStone)
				target += plusIndex;
			else {
				if (combo >= 3) {
					// With no plus pair, one of the first five entries, which may be the first of
					// the pair, is marked plus instead.
					int randomNum = Random.Range (0, tempStones.Count);
					tempStones [randomNum] += plusIndex;
				}
			}
			tempStones.Add (target);
		}

		return tempStones;
	}

	public void RandomMonoCombo() {
		for (int i = 0; i < monoCombo.Length; i++) {
			if (GetRandomBoolByPercentage (50)) {
				// For example, base 4 becomes 5 half the time, so the first mono stage falls on
				// combo 4 or 5.
				monoCombo [i] = _monoCombo [i] + 1;
			} else {
				monoCombo [i] = _monoCombo [i];
			}
		}
	}

	void ChangeBubble() {
		int tempIndex;
		List<int> tempStones;
		tempStones = GetRandomStone (combo);
		sinCurveTime = 0;
		// Stone i goes to bubble i, so the duplicate ends up on bubbles 4 and 5.
		for (int i = 0; i < tempStones.Count; i++) {
			int tempInt = tempStones [i];
			if (tempInt >= plusIndex) {
				tempInt -= plusIndex;
				bubbles [i].ChangeStone (elementList [tempInt], monoMode, true);
			} else {
				bubbles [i].ChangeStone (elementList [tempInt], monoMode, false);
			}
		}

		List<int> dummy = new List<int> ();
		// Lists all 12 grid cells; each bubble takes a random one and removes it, so no two
		// bubbles share a cell.
		for (int i = 0; i < widthProportion * heightProportion; i++) {
			dummy.Add (i);
		}
		for (int j = 0; j < bubbles.Length; j++) {
			tempIndex = Random.Range (0, dummy.Count);
			Vector2 tempPosition = GetRandomPosition (dummy [tempIndex]);
			dummy.RemoveAt (tempIndex);
			bubbles [j].SetPosition (tempPosition.x, tempPosition.y, 0);
		}
	}

	void StartRaycast(Collider2D hitBubble) {
		Bubble tempBubble = hitBubble.gameObject.GetComponent<Bubble>();
		selectedBubble = tempBubble;
	}

	void CalculateScore(float bubbleScore) {
		lastComboTime = Time.timeSinceLevelLoad;

		float myScore = bubbleScore;
		combo++;
		totalCombo++;

		// After the increment the multiplier is 1.2 to the combo, capped at combo 11; a 600-point
		// stone on the first hit gives 600 * 1.2 = 720.
		myScore = myScore * Mathf.Pow(1.2f, Mathf.Min(combo, 11));

		score += (int)myScore;

		int[] scoreLevel = MiniGame_FloorAttribute.instance.requiredScoresToActivateSkills;

		// Gear is 1, 2 or 3 according to the floor's three score thresholds and is never lowered
		// here.
		if (score >= scoreLevel[2]) gear = 3;
		else if (score >= scoreLevel[1]) gear = 2;
		else if (score >= scoreLevel[0]) gear = 1;

		miniGameUI.SetScore(score, combo, gear);

		ChangeBubble ();

		// Set again after the reshuffle so the combo window is counted from when the new stones
		// appear.
		lastComboTime = Time.timeSinceLevelLoad;
		RunBgEffect ();
	}

	public static TapSameBubble_Minigame instance {
		get {
			if (_instance != null) {
				return _instance;
			}
			return null;
		}
	}

	/// <summary>
	/// Draws a coloured line between the two tapped stones; one instance is reused for every hit.
	/// </summary>
	class LineEffect 
	{
		private GameObject lineGO;
		private Transform lineT;
		private LineRenderer lineRenderer;
		
		public LineEffect ()
		{
			lineGO = GameObject.Instantiate (Resources.Load ("MiniGame/DC2/electricLine")) as GameObject;
			lineT = lineGO.transform;
			lineRenderer = (LineRenderer)lineGO.GetComponentInChildren<LineRenderer> ();
			lineGO.SetActive(false);
		}
		
		public bool isPlaying { get; private set; }
		
		public void Play (Vector3 startPos, Vector3 endPos, int element)
		{
			// A second hit while the line is still showing gets no line.
			if (isPlaying)
				return;
			isPlaying = true;

			// Moves the line from the tapped stone to its partner over 0.1 s at a fixed depth of
			// -12.5.
			AniLib.Self_AniCurve(delegate (Vector2 v, ref bool isEnd) {
				if (lineT != null) {
					lineT.position = new Vector3(v.x, v.y, -12.5f);
				}
			}, new Keyframe[]{new Keyframe(0, startPos.x), new Keyframe(0.1f, endPos.x)}, new Keyframe[]{new Keyframe(0, startPos.y), new Keyframe(0.1f, endPos.y)});
			
			lineRenderer.SetVertexCount (0);
			// Picks start and end colours from the element's integer value; any other value keeps
			// the previous colours.
			switch (element) {
			case 1:	// water
				lineRenderer.SetColors(new Color(0,45.0f/255.0f,175.0f/255.0f,1.0f),new Color(137.0f/255.0f,1.0f,1.0f,118.0f/255.0f));
				break;
			case 2:	// fire
				lineRenderer.SetColors(new Color(1,0,0,1),new Color(1.0f,196.0f/255.0f,0,118.0f/255.0f));
				break;
			case 3:	// leaf
				lineRenderer.SetColors(new Color(0,1,0,1),new Color(1,1,1,118.0f/255.0f));
				break;
			case 4: // light
				lineRenderer.SetColors(new Color(1, 1, 0, 1),new Color(1,1,1,118.0f/255.0f));
				break;
			case 5:	// dark
				lineRenderer.SetColors(new Color(1,0,1,1),new Color(0,234.0f/255.0f,1,118.0f/255.0f));
				break;
			case 6:	// heart
				lineRenderer.SetColors(new Color(1,0,0,1),new Color(1.0f,196.0f/255.0f,0,118.0f/255.0f));
				break;
			}
			
			lineGO.SetActive(true);
			CoroutineControl.instance.StartCoroutine (End ());
		}
		
		public void Destroy ()
		{
			GameObject.Destroy (lineGO);
		}
		
		IEnumerator End ()
		{
			yield return new WaitForSeconds (0.1f + 0.1f);
			isPlaying = false;
			if (lineGO != null) {
				lineGO.SetActive (false);
			}
		}
	}
}
