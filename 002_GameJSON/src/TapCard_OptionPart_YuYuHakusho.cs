/*
 * Runs a lottery-board draw screen. While idle, a coroutine cycles through monsterList, lighting
 * each monster's board pattern every 0.02 s. The first positive UpdateAnimation ends that loop and
 * starts two coroutines, one blinking an effect sprite and one cycling drawn displays.
 * EndAnimation stops both through stopEffect, then slows through the list and settles on the first
 * drawn card's monster. Start loads the texture assets and OnDestroy unloads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TapCard_OptionPart_YuYuHakusho : TapCard_OptionPart
{
	public GameObject arrow_GO;

	public tk2dSprite effect_Sprite;

	/// <summary>
	/// Board cells, indexed by the values in the pattern arrays below.
	/// </summary>
	public tk2dSlicedSprite[] lightPositions;

	public tk2dSprite name_Sprite;

	public tk2dSprite display_Sprite;

	public GameObject yusukeNum_GO;

	public GameObject kuramaNum_GO;

	public GameObject hieiNum_GO;

	public GameObject mask;

	public GameObject end_GO;

	public BoxCollider lottoBox_Collider;

	public ResourcesManager.TextureLoader.LiquidableAssets[] liquidableAssets;

	private string litBoardName = "LottoPattern-FilledLit";

	private string boardName = "LottoPattern-Filled";

	/// <summary>
	/// Each pattern lists cell indices in ascending order. SetDisplay walks a pattern with a single
	/// cursor, so an index out of order or beyond lightPositions is never matched.
	/// </summary>
	private int[] yusukePattern = new int[]
	{
		0,
		1,
		3,
		6,
		8,
		9,
		12,
		14,
		18,
		22,
		27,
		31,
		32,
		34,
		36,
		37
	};

	private int[] kuramaPattern = new int[]
	{
		3,
		6,
		7,
		9,
		12,
		15,
		16,
		18,
		20,
		21,
		24,
		25,
		26,
		27,
		29,
		33,
		37,
		39
	};

	private int[] hieiPattern = new int[]
	{
		1,
		3,
		4,
		6,
		7,
		11,
		15,
		17,
		18,
		20,
		22,
		23,
		26,
		28,
		30,
		32,
		33,
		36,
		38,
		39,
		41
	};

	private int[] genkaiPattern = new int[]
	{
		0,
		4,
		8,
		11,
		12,
		15,
		20,
		24,
		25,
		29,
		34,
		37,
		38,
		40
	};

	private int[] kazumaPattern = new int[]
	{
		1,
		3,
		5,
		9,
		11,
		14,
		15,
		20,
		23,
		26,
		34,
		35,
		39
	};

	private int[] raidenPattern = new int[]
	{
		0,
		1,
		4,
		6,
		10,
		12,
		16,
		20,
		21,
		23,
		24,
		25,
		27,
		29,
		33,
		35,
		39
	};

	private int[] koenmaPattern = new int[]
	{
		0,
		4,
		8,
		10,
		13,
		14,
		16,
		20,
		21,
		25,
		27,
		30,
		33,
		35,
		37,
		39,
		40,
		41
	};

	private int[] toguroPattern = new int[]
	{
		2,
		4,
		5,
		7,
		10,
		13,
		17,
		22,
		25,
		26,
		31,
		32,
		34,
		36,
		40
	};

	/// <summary>
	/// Monster ids that are cycled for display. Each one has a case in SetDisplay, and an id
	/// without a case gets an empty pattern and empty sprite names.
	/// </summary>
	private int[] monsterList = new int[]
	{
		1786,
		1790,
		1793,
		1788,
		1792,
		1795,
		1796,
		1797
	};

	private float duration = 10f;

	private float speed;

	/// <summary>
	/// Steps in each slowdown phase of EndAnimation. With 10 steps, that is 1 s at 0.1 s plus 2 s
	/// at 0.2 s before the result.
	/// </summary>
	private int randomSteps;

	private bool stopEffect;

	/// <summary>
	/// Cursor shared by the idle loop and StartDisplay, so cycling continues where the idle loop
	/// stopped.
	/// </summary>
	private int beginningI;

	/// <summary>
	/// Cleared by the first positive UpdateAnimation, which ends the idle loop.
	/// </summary>
	private bool initAnim = true;

	/// <summary>
	/// Ensures the click sound and both coroutines start only once despite repeated UpdateAnimation
	/// calls.
	/// </summary>
	private bool startedCoroutine;

	public void Start()
	{
		this.CheckAssets();
		// Centres end_GO on the safe area but keeps its own depth.
		this.end_GO.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, Common.SCREEN_SAFE_AREA_CENTER_Y, this.end_GO.transform.position.z);
	}

	public override IEnumerator InitAnimation()
	{
		this.drawCardMachineEnterAnimationName = "YuYuHakushoInitAnim";
		this.drawCardMachineExitAnimationName = "YuYuHakushoEndAnim";
		this.drawCardTrigger = "LottoBox";
		this.speed = 25f;
		this.randomSteps = 10;
		this.mask.SetActive(false);
		this.drawCondition = false;
		// The arrow bobs between local y 215 and 200 once a second until the first input hides it.
		iTween.ValueTo(this.arrow_GO, iTween.Hash(new object[]
		{
			"time",
			1f,
			"from",
			215f,
			"to",
			200f,
			"looptype",
			iTween.LoopType.pingPong,
			"onupdate",
			new Action<object>(delegate(object newVal)
			{
				float y = (float)newVal;
				this.arrow_GO.transform.localPosition = new Vector3(this.arrow_GO.transform.localPosition.x, y, this.arrow_GO.transform.localPosition.z);
			})
		}));
		// Idle shows use isDrawn false: pattern cells are lit and the generic box sprites are
		// shown.
		while (this.initAnim)
		{
			this.SetDisplay(this.monsterList[this.beginningI % this.monsterList.Length], false);
			yield return new WaitForSeconds(0.02f);
			this.beginningI++;
		}
		yield break;
	}

	public override void UpdateAnimation(float val)
	{
		// Zero or negative input is ignored.
		if (val > 0f)
		{
			AudioController.sfx_secondary.defaultVolume = 1f;
			this.drawCondition = true;
			this.lottoBox_Collider.size = new Vector3(2000f, 5000f, 0f);
			this.effect_Sprite.gameObject.SetActive(true);
			this.arrow_GO.SetActive(false);
			this.initAnim = false;
			if (!this.startedCoroutine)
			{
				this.startedCoroutine = true;
				AudioController.sfx_secondary.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.YuYuHakusho_ClickToStart), true, false);
				base.StartCoroutine(this.StartEffect());
				base.StartCoroutine(this.StartDisplay());
			}
		}
	}

	public override void PlayAnimation(string str)
	{
	}

	public override IEnumerator EndAnimation()
	{
		iTween.Stop(base.gameObject);
		// Both effect coroutines test this flag and exit on their next wake-up.
		this.stopEffect = true;
		base.StopCoroutine(this.StartEffect());
		base.StopCoroutine(this.StartDisplay());
		this.effect_Sprite.gameObject.SetActive(false);
		this.mask.SetActive(true);
		this.arrow_GO.SetActive(false);
		int i;
		for (i = 0; i < this.randomSteps; i++)
		{
			// Both phases restart at the top of the list. With 8 monsters, steps 8 and 9 wrap to
			// indices 0 and 1.
			this.SetDisplay(this.monsterList[i % this.monsterList.Length], true);
			yield return new WaitForSeconds(0.1f);
		}
		for (i = 0; i < this.randomSteps; i++)
		{
			this.SetDisplay(this.monsterList[i % this.monsterList.Length], true);
			yield return new WaitForSeconds(0.2f);
		}
		// cards must hold at least one entry here.
		this.SetDisplay(this.mLuckyDraw.cards[0].monsterId, true);
		AudioController.sfx_secondary.PlayAfter(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.YuYuHakusho_CloseTV), 2f, true);
		// Only these three ids enable a number object; the idle display hid all three.
		if (this.mLuckyDraw.cards[0].monsterId == 1786)
		{
			this.yusukeNum_GO.SetActive(true);
		}
		else if (this.mLuckyDraw.cards[0].monsterId == 1790)
		{
			this.kuramaNum_GO.SetActive(true);
		}
		else if (this.mLuckyDraw.cards[0].monsterId == 1793)
		{
			this.hieiNum_GO.SetActive(true);
		}
		yield break;
	}

	private void OnDestroy()
	{
		iTween.Stop(this.arrow_GO);
		this.UnloadAssets();
		base.OnDestroy();
	}

	private IEnumerator StartEffect()
	{
		int temp = 0;
		while (!this.stopEffect)
		{
			// Alternates between the sprites "effect00" and "effect01" every 0.5 s.
			this.effect_Sprite.SetSprite("effect0" + (temp % 2).ToString());
			yield return new WaitForSeconds(0.5f);
			temp++;
		}
		yield break;
	}

	private IEnumerator StartDisplay()
	{
		while (!this.stopEffect)
		{
			this.SetDisplay(this.monsterList[this.beginningI % this.monsterList.Length], true);
			yield return new WaitForSeconds(0.05f);
			this.beginningI++;
		}
		yield break;
	}

	private void SetDisplay(int monsterId, bool isDrawn)
	{
		// An unknown id keeps an empty pattern and empty sprite names.
		int[] pattern = new int[0];
		string titleSpriteName = string.Empty;
		string charSpriteName = string.Empty;
		switch (monsterId)
		{
		case 1786:
			pattern = this.yusukePattern;
			charSpriteName = "DrawChar_Yusuke";
			titleSpriteName = "DrawTitle_Yusuke";
			break;
		case 1790:
			pattern = this.kuramaPattern;
			charSpriteName = "DrawChar_Kurama";
			titleSpriteName = "DrawTitle_Kurama";
			break;
		case 1793:
			pattern = this.hieiPattern;
			charSpriteName = "DrawChar_Hiei";
			titleSpriteName = "DrawTitle_Hiei";
			break;
		case 1788:
			pattern = this.genkaiPattern;
			charSpriteName = "DrawChar_Genkai";
			titleSpriteName = "DrawTitle_Genkai";
			break;
		case 1792:
			pattern = this.kazumaPattern;
			charSpriteName = "DrawChar_Kazuma";
			titleSpriteName = "DrawTitle_Kazuma";
			break;
		case 1795:
			pattern = this.raidenPattern;
			charSpriteName = "DrawChar_Raizen";
			titleSpriteName = "DrawTitle_Raizen";
			break;
		case 1796:
			pattern = this.koenmaPattern;
			charSpriteName = "DrawChar_Koenma";
			titleSpriteName = "DrawTitle_Koenma";
			break;
		case 1797:
			pattern = this.toguroPattern;
			charSpriteName = "DrawChar_ElderToguro";
			titleSpriteName = "DrawTitle_ElderToguro";
			break;
		}
		int patternIndex = 0;
		int i;
		// A merge walk: patternIndex advances only on a match. For example, with pattern 0, 1, 3,
		// cells 0 and 1 match, cell 2 does not, and cell 3 matches.
		for (i = 0; i < this.lightPositions.Length; i++)
		{
			// Drawn mode inverts the board: pattern cells get the plain white board, and all other
			// cells get the lit sprite tinted black.
			if (isDrawn)
			{
				AudioController.sfx_secondary.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.YuYuHakusho_WaitingResult), true, false);
				if (patternIndex < pattern.Length && pattern[patternIndex] == i)
				{
					this.lightPositions[i].SetSprite(this.boardName);
					this.lightPositions[i].color = Color.white;
					patternIndex++;
				}
				else
				{
					this.lightPositions[i].SetSprite(this.litBoardName);
					this.lightPositions[i].color = Color.black;
				}
			}
			else if (patternIndex < pattern.Length && pattern[patternIndex] == i)
			{
				this.lightPositions[i].SetSprite(this.litBoardName);
				this.lightPositions[i].color = Color.white;
				patternIndex++;
			}
			else
			{
				this.lightPositions[i].SetSprite(this.boardName);
				this.lightPositions[i].color = Color.white;
			}
		}
		this.display_Sprite.gameObject.SetActive(true);
		// The undrawn display shows the generic box and title sprites and hides the number
		// objects. The drawn display shows the monster's own character and title sprites.
		if (!isDrawn)
		{
			this.display_Sprite.SetSprite("LottoBox");
			this.name_Sprite.SetSprite("YuYuHakusho");
			this.yusukeNum_GO.SetActive(false);
			this.kuramaNum_GO.SetActive(false);
			this.hieiNum_GO.SetActive(false);
		}
		else
		{
			this.display_Sprite.SetSprite(charSpriteName);
			this.name_Sprite.SetSprite(titleSpriteName);
		}
	}

	private void CheckAssets()
	{
		// Loads the textures that UnloadAssets releases in OnDestroy.
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(this.liquidableAssets, false);
	}

	private void UnloadAssets()
	{
		ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(this.liquidableAssets, true);
	}
}
