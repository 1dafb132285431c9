/*
 * Fills the co-op play-confirm footer. It shows the floor name, stamina and wave count, and the
 * floor's limitation lines in two aligned columns. It also shows a row of icons for the stage's
 * missing stone types and for the skill limit, plus the floor monster's card icon. Each Setup
 * destroys the previous stone icons and resets stoneLessX, and _AddStone then lays the new icons
 * out right to left from x 0. StartCountDown runs a 60-second iTween that counts the countDown_TC
 * label down and then calls the given callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayConfirm_FooterPanel_CoopPlay : FooterInfoPanel
{

	public Transform iconRoot_T;
	public Transform stoneLessContainer_T;
	public TextContent textLeft_TC;
	public TextContent textRight_TC;
	public TextContent floorName_TC;
	public CardIcon cardIcon;
	public TextContent countDown_TC;
	/// <summary>
	/// Start value for the countdown tween.
	/// </summary>
	private int countTime;
	/// <summary>
	/// X position for the next stone icon. It starts at 0 and moves by -40 for each icon added.
	/// </summary>
	private float stoneLessX;

	public GameObject stoneLessSpritePrefab;

	public PlayConfirm_FooterPanel_CoopPlay()
	{
	}

	public void Setup(Stage stage, Floor floor, Team currentTeam, Card helperCard, User user, bool isDiscount, bool isRank)
	{
		if (floor == null || stage == null)
		{
			this.floorName_TC.Text = string.Empty;
			this.textLeft_TC.Text = string.Empty;
		}
		else
		{
			this.floorName_TC.Text = floor.name;
			// leftLines fills the left column and rightLines the right. A " " goes into rightLines
			// for each limitation line so the two columns stay the same length and their rows line
			// up.
			List<string> leftLines = new List<string>();
			List<string> rightLines = new List<string>();
			// Stamina shown is half of floor.stamina, rounded up: 7 gives 4, and 8 gives 4.
			int stamina = (int)Math.Ceiling((double)floor.stamina / 2.0);
			leftLines.Add(Common.ColorText(Locale.t("LABEL_27_1", new object[]
			{
				"@num",
				stamina
			}), 37, 240, 249));
			// Extra waves are left out of the count: 5 waves with 1 extra shows 4.
			rightLines.Add(Common.ColorText(Locale.t("LABEL_28", new object[]
			{
				"@num",
				floor.waveCount - floor.extraWaveCount
			}), 129, 255, 103));
			if (floor.limitationGroupA.Count > 0)
			{
				for (int i = 0; i < floor.limitationGroupA.Count; i++)
				{
					// Group A and group C lines use a fixed colour, while group B lines come
					// already formatted from floor.getGroupBDescriptionAtIndex.
					leftLines.Add(Common.ColorText(floor.limitationGroupA.ElementAt(i).Value.description, 255, 200, 0, 255));
					rightLines.Add(" ");
				}
			}
			if (floor.limitationGroupB.Count > 0)
			{
				for (int j = 0; j < floor.limitationGroupB.Count; j++)
				{
					leftLines.Add(floor.getGroupBDescriptionAtIndex(j));
					rightLines.Add(" ");
				}
			}
			if (floor.limitationGroupC.Count > 0)
			{
				for (int k = 0; k < floor.limitationGroupC.Count; k++)
				{
					// These five group C types are skipped, so they add neither a left line nor a
					// right-column blank.
					if (floor.limitationGroupC.ElementAt(k).Key == Floor.Limitation.Type.ENEMY_ATTACK_BUFF || floor.limitationGroupC.ElementAt(k).Key == Floor.Limitation.Type.ENEMY_HP_BUFF || floor.limitationGroupC.ElementAt(k).Key == Floor.Limitation.Type.WAVE_COUNT_BUFF || floor.limitationGroupC.ElementAt(k).Key == Floor.Limitation.Type.TIME_BUFF || floor.limitationGroupC.ElementAt(k).Key == Floor.Limitation.Type.MAX_TIME)
					{
						continue;
					}
					leftLines.Add(Common.ColorText(floor.limitationGroupC.ElementAt(k).Value.description, 255, 200, 0, 255));
					rightLines.Add(" ");
				}
			}
			Common.SetNormalText(this.textLeft_TC, leftLines.ToArray());
			Common.SetNormalText(this.textRight_TC, rightLines.ToArray());
			// Clears the old icons and resets x first, so only this stage's icons remain.
			this._RemoveStone();
			// Two-type cases add two icons. For NoGrassAndFire, fire-less goes at x 0 and
			// earth-less at x -40. StoneType values not listed here add no icon.
			switch (stage.stoneType)
			{
			case Stage.StoneType.NoHeart:
				this._AddStone("heal-less");
				break;
			case Stage.StoneType.NoGrassAndFire:
				this._AddStone("fire-less");
				this._AddStone("earth-less");
				break;
			case Stage.StoneType.NoWaterAndGrass:
				this._AddStone("earth-less");
				this._AddStone("water-less");
				break;
			case Stage.StoneType.NoWaterAndFire:
				this._AddStone("fire-less");
				this._AddStone("water-less");
				break;
			case Stage.StoneType.NoLight:
				this._AddStone("light-less");
				break;
			case Stage.StoneType.NoDark:
				this._AddStone("dark-less");
				break;
			case Stage.StoneType.NoLightAndDark:
				this._AddStone("dark-less");
				this._AddStone("light-less");
				break;
			case Stage.StoneType.NoFire:
				this._AddStone("fire-less");
				break;
			case Stage.StoneType.NoGrass:
				this._AddStone("earth-less");
				break;
			case Stage.StoneType.NoWater:
				this._AddStone("water-less");
				break;
			}
		}
		if (floor == null)
		{
			this.countDown_TC.Text = string.Empty;
			return;
		}
		// This reads the global current floor, not the floor passed in.
		if (Game.runtimeData.currentFloor.activeSkillLimitation == 1)
		{
			// Appended after the stone icons at the next x slot, 40 left of the last one.
			this._AddStone("no-skill");
		}
		// The icon is created once under iconRoot_T, and later calls re-initialise the same
		// object.
		if (this.cardIcon == null)
		{
			// floor.monsterId is read here, so a null floor returns before this point.
			this.cardIcon = CardIcon.Create(new Card(floor.monsterId, 1, 1, 0, 0, 0, 0, false, 0), this.iconRoot_T);
		}
		else
		{
			this.cardIcon.Init(new Card(floor.monsterId, 1, 1, 0, 0, 0, 0, false, 0), -1, false);
		}
		this.cardIcon.localScaleX = 1f;
		this.cardIcon.localScaleY = 1f;
		this.cardIcon.CleanLongTap();
		this.cardIcon.enableHover = false;
		// The label stays empty until StartCountDown fills it.
		this.countDown_TC.Text = string.Empty;
	}

	public void CardIconPlayAnimation()
	{
		if (this.cardIcon != null)
		{
			// Does nothing until Setup has created the icon.
			this.cardIcon.PlayAnimationShinningFast();
		}
	}

	private void _RemoveStone()
	{
		this.stoneLessX = 0f;
		// Walks the container's child Transforms. Unity's Destroy takes effect at the end of the
		// frame, so the children are still there while the loop runs.
		IEnumerator enumerator = this.stoneLessContainer_T.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Transform child = (Transform)enumerator.Current;
				UnityEngine.MonoBehaviour.DestroyObject(child.gameObject);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	private void _AddStone(string spriteName)
	{
		// Each icon is a new prefab instance whose tk2dSprite is switched to the named sprite.
		tk2dSprite component = UnityEngine.Object.Instantiate<GameObject>(this.stoneLessSpritePrefab).GetComponent<tk2dSprite>();
		component.spriteId = component.GetSpriteIdByName(spriteName);
		component.transform.parent = this.stoneLessContainer_T;
		component.transform.localPosition = new Vector3(this.stoneLessX, 0f, 0f);
		// Moves the next icon 40 units to the left of this one.
		this.stoneLessX -= 40f;
	}

	public void StartCountDown(Action onComplete)
	{
		// Counts from 60 to 0 over 60 seconds, about one unit per second.
		this.countTime = 60;
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			this.countTime,
			"to",
			0,
			"time",
			60f,
			"onupdate",
			new Action<object>(delegate(object newVal)
			{
				// The tweened float is cut to an integer: 59.7 shows as "59".
				this.countDown_TC.Text = ((int)((float)newVal)).ToString();
			}),
			"oncomplete",
			new Action<object>(delegate(object newVal)
			{
				// Clears the label when the tween ends, then runs onComplete if one was given.
				this.countDown_TC.Text = string.Empty;
				if (onComplete != null)
				{
					onComplete();
				}
			})
		}));
	}

}
