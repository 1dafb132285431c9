/*
 * Runs a slot-machine animation whose reels land on icons chosen from skill IDs, then activates
 * those skills; TimeConfig only holds constants. Create makes the singleton. Activate then runs
 * Init, which builds reel sprites, description text, targets and ActiveSkill objects, and Play,
 * which grows the machine and starts the reels. Update drives a per-reel state machine: reel 0
 * spins past minMoveTime, slows and stops on its target, and each stop hands the slowdown to the
 * next reel. Once every reel is End, skills activate and the description shows; End then shrinks
 * and hides everything and releases the blocks taken in Init and Play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Constants read elsewhere; const values are copied into calling code at compile time, while
/// LARGESKILL_Y_OFFSET is static readonly and is read at run time.
/// </summary>
public static class TimeConfig
{
	public const float PLAYERATTACK_FLYINGTIME = 0.3f;

	public const float ENEMYATTACK_FLYINGTIME = 0.3f;

	public const float BEFOREDIETIME = 1f;

	public const float SPERATE_EATGEM = 0.33f;

	public const float SPERATE_ENEMYATTACK = 0.2f;

	public const float SPERATE_PLAYERATTACK = 0.2f;

	public const float SPERATE_SHAKE = 0.03f;

	public const float SPERATE_COMBO = 0.4f;

	public const float SPERATE_ENEMYDISAPPEAR = 0.3f;

	public const float LONG_ENEMYFLASHBEFOREATTACK = 0.05f;

	public const float LONG_PLAYERMONSTERATTACKFLASH = 0.15f;

	public const float LONG_JUMPNDICATE = 0.46f;

	public const float LONG_ENDHPEFFECT = 0.2f;

	public const float LONG_SKILLEFFECT = 0.5f;

	public const float LONG_GETMONEYTIME = 0.5f;

	public const float LONG_GETITEMTIME = 0.75f;

	public const float LONG_ITEMANIMATION = 3f;

	public const float LOND_DISPLAYDAMAGERISINGTIME = 0.5f;

	public const float LOND_HPCHNAGEPAHSEINOUT = 0.3f;

	public const float LOND_HPCHNAGESCALING = 0.46f;

	public const float WAIT_STARTENEMYATTACK = 0.1f;

	public const float WAIT_ENDENEMYATTACK = 0.2f;

	public const float WAIT_STARTPLAYERATTACK = 0.05f;

	public const float WAIT_ENDPLAYERATTACK = 0.2f;

	public const float LONG_ENEMYAPPEAR = 1f;

	public const float FACTOR_ENEMYROUNDFLASH = 0.4f;

	public const float LAB_CAMERA_LOOKDOWN_ANGLE = 10f;

	public const float LAB_CAMERA_STARTX = -10f;

	public const float LAB_CAMERA_STARTY = 10f;

	public const float LAB_CAMERA_STARTZ = 3.2845f;

	public const float LAB_CAMERAHEIGHT = 2f;

	public const float FLOOR_STARTY = 8f;

	public const float TUNNEL_HEIGHT = 4.993573f;

	public const float TUNNEL_WIDTH = 11.641447f;

	public const float TUNNEL_DEPTH = 11.641447f;

	public const float ROAD_DEPTH = 100f;

	public const float TOWER_XDIFFERENCE = 6.9259257f;

	public const float TOWER_DISAPPEARZ = 11.67291f;

	public const float PUZZLE_INACTIVEMASK_TODARKTIME = 0.3f;

	public const float PUZZLE_INACTIVEMASK_TOLIGHTTIME = 0.3f;

	public const float PUZZLE_INACTIVEMASK_TRANSPARENCY = 0.3f;

	public const float FAKE_PUZZLE_GEM_ROTATION_SPEED = 2160f;

	public const int numOfFakePuzzleGem = 7;

	public const float PUZZLE_GEM_MOVE_DOWN_ACCELERATION = 5f;

	public const float COMBOTEXT_TWINKLE_RATE = 0.02f;

	public const float TIMEBAR_BEFORESTARTTIME = 1f;

	public const float TIMEBAR_COUNTDOWNTIME = 5f;

	public const float LARGESKILL_PARTICLE_INTERVAL = 0.15f;

	public static readonly float LARGESKILL_Y_OFFSET = -0.25f;

	public const float LARGESKILL_Z_DISPERSE_DISTANCE = 2f;

	public const float ENEMY_DISTANCE_FROM_CAMERA = 5f;

	public const float DAMAGETEXT_TRAVELTIME = 0.55f;

	public const float DAMAGETEXT_STOPTIME = 0.5f;

	public const float DAMAGETEXT_PHASEOUTTIME = 0.3f;

	public const float DAMAGETEXT_XDISPLACEMENT = 0.4f;

	public const float DAMAGETEXT_YDISPLACEMENT = 3.5f;

	public const int NUM_ALLOWED_TARGET = 3;
}

public class SlotMachineFAController : MonoBehaviour
{
	/// <summary>
	/// A reel moves Stop → StartMove (speeding up) → ReachMoveTime → DecreaseSpeed (slowing to
	/// minMoveStepY) → End; Update skips reels in Stop or End.
	/// </summary>
	public enum SlotStatus
	{
		Stop,
		StartMove,
		Moving,
		ReachMoveTime,
		DecreaseSpeed,
		End
	}

	/// <summary>
	/// Single instance set by Create and cleared by Destroy; Create does nothing while it is
	/// non-null.
	/// </summary>
	private static SlotMachineFAController _instance;

	public ResourcesManager.TextureLoader.LiquidableAssets[] bundleAssets;

	/// <summary>
	/// Keyed by reel index; Init fills each list with nOfTotalIcons + 1 sprites, the last repeating
	/// icon 0 so the strip looks continuous when the container wraps.
	/// </summary>
	public Dictionary<int, List<tk2dSprite>> slotMachineIcons = new Dictionary<int, List<tk2dSprite>>();

	public List<int[]> iconSlotIndex = new List<int[]>();

	public Transform[] iconsContainer;

	public tk2dSprite slotMachineSprite;

	public tk2dUIMask topMask;

	public tk2dUIMask bottomMask;

	/// <summary>
	/// Length of each reel's icon strip; GetCurrentDisplayIconID and the wrap check both work
	/// modulo this count, so it must be above zero.
	/// </summary>
	public int nOfTotalIcons;

	public float iconSizeY = 100f;

	/// <summary>
	/// Per-reel sign used both to lay out icons (j * iconSizeY * sign) and to move the container
	/// the opposite way, so reels 0 and 2 scroll one way and reel 1 the other.
	/// </summary>
	public int[] iconMoveDirection = new int[3] { 1, -1, 1 };

	/// <summary>
	/// Icon index each reel must stop on; Init fills it from skillIDMatchIconIDs, and it stays 0
	/// for reels no skill sets.
	/// </summary>
	public int[] targetIconID = new int[3];

	public bool hasInit;

	/// <summary>
	/// Current reel speed in local units per second, raised toward maxMoveStepY while StartMove and
	/// lowered toward minMoveStepY while DecreaseSpeed, both by moveStepAcceleration per second.
	/// </summary>
	public float[] moveStepY = new float[3];

	public float minMoveStepY = 1000f;

	public float maxMoveStepY = 1000f;

	public float moveStepAcceleration;

	public int minDecreaseMoveStepDistance;

	public Transform[] effectPos_T;

	public SlotStatus[] slotStatus = new SlotStatus[3];

	public float[] startMoveTime = new float[3];

	/// <summary>
	/// Minimum spin time before reel 0 may start slowing; it is only checked when the reel wraps,
	/// so the actual spin can run longer.
	/// </summary>
	public float minMoveTime = 0.5f;

	/// <summary>
	/// Seconds after a reel's start after which CheckForceEnd snaps it straight to its target.
	/// </summary>
	public float forceEndSlotMachinePeriod = 3f;

	public Transform aniTextBackgroundT;

	public Transform skillDescriptionContainer_T;

	public TextContent skillDescriptionText_TC;

	public float skillDescriptionShowTime = 5f;

	/// <summary>
	/// Set once all reels have ended; after that Update does nothing and CheckEndSlotAnimation does
	/// its work only once.
	/// </summary>
	public bool hasEndSlotAnimation;

	public Action oncomplete;

	public int[] skillIDs;

	/// <summary>
	/// Skill ID to one target icon index per reel; when several skill IDs are given, Init lets
	/// later skills overwrite earlier ones per reel, and a -1 entry leaves that reel unchanged.
	/// </summary>
	private Dictionary<int, int[]> skillIDMatchIconIDs = new Dictionary<int, int[]>
	{
		{
			1494,
			new int[3] { 13, 1, 5 }
		},
		{
			1495,
			new int[3] { 13, 1, 5 }
		},
		{
			1496,
			new int[3] { 13, 1, 4 }
		},
		{
			1497,
			new int[3] { 13, 0, 0 }
		},
		{
			1498,
			new int[3] { 13, 0, 0 }
		},
		{
			1499,
			new int[3] { 13, 0, 0 }
		},
		{
			1500,
			new int[3] { 13, 6, 5 }
		},
		{
			1501,
			new int[3] { 13, 6, 5 }
		},
		{
			1502,
			new int[3] { 13, 6, 5 }
		},
		{
			1503,
			new int[3] { 13, 0, 10 }
		},
		{
			1504,
			new int[3] { 13, 0, 10 }
		},
		{
			1505,
			new int[3] { 13, 13, 10 }
		},
		{
			1506,
			new int[3] { 13, 0, 9 }
		},
		{
			1507,
			new int[3] { 13, 0, 9 }
		},
		{
			1508,
			new int[3] { 13, 0, 9 }
		},
		{
			1509,
			new int[3] { 13, 0, 2 }
		},
		{
			1510,
			new int[3] { 13, 0, 2 }
		},
		{
			1511,
			new int[3] { 13, 13, 2 }
		},
		{
			1512,
			new int[3] { 13, 0, 11 }
		},
		{
			1513,
			new int[3] { 13, 0, 12 }
		},
		{
			1514,
			new int[3] { 13, 0, 7 }
		},
		{
			1515,
			new int[3] { 13, 0, 3 }
		},
		{
			1516,
			new int[3] { 13, 0, 3 }
		},
		{
			1517,
			new int[3] { 13, 13, 3 }
		},
		{
			1518,
			new int[3] { 13, 9, 5 }
		},
		{
			1519,
			new int[3] { 13, 9, 5 }
		},
		{
			1520,
			new int[3] { 13, 9, 4 }
		},
		{
			1521,
			new int[3] { 13, 0, 8 }
		},
		{
			1522,
			new int[3] { 13, 13, 8 }
		},
		{
			1523,
			new int[3] { 13, 0, 8 }
		},
		{
			1524,
			new int[3] { 13, 0, 0 }
		},
		{
			1525,
			new int[3] { 13, 0, 0 }
		},
		{
			1526,
			new int[3] { 13, 0, 0 }
		},
		{
			1527,
			new int[3] { 13, 13, 13 }
		},
		{
			1528,
			new int[3] { 13, 13, 13 }
		},
		{
			1529,
			new int[3] { 13, 13, 13 }
		},
		{
			1530,
			new int[3] { 13, 0, 4 }
		},
		{
			1531,
			new int[3] { 13, 13, 4 }
		},
		{
			1532,
			new int[3] { 13, 13, 4 }
		},
		{
			1533,
			new int[3] { 13, 13, 5 }
		},
		{
			1534,
			new int[3] { 13, 13, 5 }
		},
		{
			1535,
			new int[3] { 13, 13, 5 }
		},
		{
			1578,
			new int[3] { 13, 1, 4 }
		},
		{
			1579,
			new int[3] { 13, 13, 10 }
		},
		{
			1580,
			new int[3] { 13, 6, 5 }
		},
		{
			1581,
			new int[3] { 13, 6, 5 }
		},
		{
			1582,
			new int[3] { 13, 13, 10 }
		},
		{
			1583,
			new int[3] { 13, 13, 9 }
		},
		{
			1584,
			new int[3] { 13, 13, 2 }
		},
		{
			1585,
			new int[3] { 13, 13, 11 }
		},
		{
			1586,
			new int[3] { 13, 13, 4 }
		},
		{
			1587,
			new int[3] { 13, 13, 5 }
		},
		{
			1588,
			new int[3] { 13, 9, 5 }
		},
		{
			1589,
			new int[3] { 13, 13, 8 }
		},
		{
			1590,
			new int[3] { 13, 13, 8 }
		},
		{
			1591,
			new int[3] { 13, 13, 5 }
		},
		{
			1592,
			new int[3] { 13, 13, 4 }
		},
		{
			1593,
			new int[3] { 13, 15, 14 }
		},
		{
			1594,
			new int[3] { 13, 1, 14 }
		},
		{
			1595,
			new int[3] { 13, 15, 14 }
		},
		{
			1596,
			new int[3] { 13, 1, 5 }
		},
		{
			1597,
			new int[3] { 13, 13, 10 }
		},
		{
			1598,
			new int[3] { 13, 6, 5 }
		},
		{
			1599,
			new int[3] { 13, 13, 10 }
		},
		{
			1600,
			new int[3] { 13, 13, 9 }
		},
		{
			1601,
			new int[3] { 13, 13, 2 }
		},
		{
			1602,
			new int[3] { 13, 13, 12 }
		},
		{
			1603,
			new int[3] { 13, 13, 3 }
		},
		{
			1604,
			new int[3] { 13, 13, 5 }
		},
		{
			1605,
			new int[3] { 13, 9, 5 }
		},
		{
			1606,
			new int[3] { 13, 13, 8 }
		},
		{
			1607,
			new int[3] { 13, 13, 8 }
		},
		{
			1608,
			new int[3] { 13, 13, 8 }
		},
		{
			1609,
			new int[3] { 13, 13, 5 }
		},
		{
			1610,
			new int[3] { 13, 1, 4 }
		},
		{
			1611,
			new int[3] { 13, 1, 5 }
		},
		{
			1612,
			new int[3] { 13, 13, 10 }
		},
		{
			1613,
			new int[3] { 13, 6, 5 }
		},
		{
			1614,
			new int[3] { 13, 13, 10 }
		},
		{
			1615,
			new int[3] { 13, 13, 9 }
		},
		{
			1616,
			new int[3] { 13, 13, 7 }
		},
		{
			1617,
			new int[3] { 13, 13, 4 }
		},
		{
			1618,
			new int[3] { 13, 13, 5 }
		},
		{
			1619,
			new int[3] { 13, 8, 5 }
		},
		{
			1620,
			new int[3] { 13, 13, 4 }
		}
	};

	/// <summary>
	/// Parallel to skillIDs; index i also selects effectPos_T[i] in GetEffectPos.
	/// </summary>
	private ActiveSkill[] activeSkills;

	private GameObject canUseSkillLarger;

	public int[] testingSkillIDs;

	public static SlotMachineFAController instance => _instance;

	/// <summary>
	/// Loads the prefab under the skill-effect parent, then sets its scale to 1/160 and its
	/// position, and loads the UI textures listed in bundleAssets.
	/// </summary>
	public static void Create()
	{
		if (!(_instance != null))
		{
			_instance = ResourcesManager.PrefabLoader.Load<SlotMachineFAController>(ResourcesManager.PrefabLoader.ID.SlotMachineFAController_Prefab, RestoreGameplay.skillEffectDestoryWhenDeactivateT);
			_instance.transform.localScale = new Vector3(1f / 160f, 1f / 160f, 1f);
			_instance.transform.localPosition = new Vector3(2f, -1f, -100f);
			_instance._CheckAssets();
		}
	}

	private void Start()
	{
	}

	/// <summary>
	/// Shows the machine parts, blocks SkillInstance until End releases it, and grows the slot
	/// sprite from scale 0 to 1 over one second before the reels start.
	/// </summary>
	public void Play()
	{
		aniTextBackgroundT.gameObject.SetActive(true);
		skillDescriptionText_TC.gameObject.SetActive(true);
		slotMachineSprite.gameObject.SetActive(true);
		topMask.gameObject.SetActive(true);
		bottomMask.gameObject.SetActive(true);
		SkillInstance.AddBlock(this);
		iTween.ValueTo(slotMachineSprite.gameObject, iTween.Hash("time", 1f, "from", 0f, "to", 1f, "onupdate", (Action<object>)delegate(object newVal)
		{
			float scale = (float)newVal;
			slotMachineSprite.transform.localScale = new Vector3(scale, scale, 1f);
		}, "oncomplete", (Action<object>)delegate
		{
			StartMoveAllSlot();
		}));
	}

	/// <summary>
	/// Shrinks the sprite over half a second, then drops both blocks, lets the timed floor refresh
	/// its timer if one exists, and hides the UI.
	/// </summary>
	public void End()
	{
		iTween.ValueTo(slotMachineSprite.gameObject, iTween.Hash("time", 0.5f, "from", 1f, "to", 0f, "onupdate", (Action<object>)delegate(object newVal)
		{
			float scale = (float)newVal;
			slotMachineSprite.transform.localScale = new Vector3(scale, scale, 1f);
		}, "oncomplete", (Action<object>)delegate
		{
			SkillInstance.RemoveBlock(this);
			FloorAttribute_TimedFloor.blockActivate.Remove(this);
			if (FloorAttribute_TimedFloor.instance != null)
			{
				FloorAttribute_TimedFloor.instance.UpdateTimer();
			}
			Hide();
		}));
	}

	private IEnumerator EndCoroutine(float time)
	{
		yield return new WaitForSeconds(time);
		HideSkillDescription();
		End();
	}

	private IEnumerator StartMoveAllSlotCoroutine(float time)
	{
		yield return new WaitForSeconds(time);
		StartMoveAllSlot();
	}

	private IEnumerator StartMoveSlotCoroutine(int rowIndex, float time)
	{
		yield return new WaitForSeconds(time);
		StartMoveSlot(rowIndex);
	}

	/// <summary>
	/// Every reel goes through StartMoveSlotCoroutine with a delay of 0 * i, so all start together;
	/// changing the factor would stagger them.
	/// </summary>
	public void StartMoveAllSlot()
	{
		for (int i = 0; i < iconsContainer.Length; i++)
		{
			StartCoroutine(StartMoveSlotCoroutine(i, 0f * (float)i));
		}
	}

	public void StartMoveSlot(int rowIndex)
	{
		slotStatus[rowIndex] = SlotStatus.StartMove;
		startMoveTime[rowIndex] = Time.time;
	}

	/// <summary>
	/// Checks run in a fixed order per reel: speed changes and the target check come before
	/// MoveIconContainer so a step set in CheckReachTarget is applied in the same frame, and
	/// looping runs last on the new position.
	/// </summary>
	private void Update()
	{
		if (!hasInit || hasEndSlotAnimation)
		{
			return;
		}
		for (int i = 0; i < iconsContainer.Length; i++)
		{
			if (slotStatus[i] != SlotStatus.Stop && slotStatus[i] != SlotStatus.End)
			{
				CheckForceEnd(i);
				CheckRequireDecreaseMoveStep(i);
				CheckIncreaseMoveStep(i);
				CheckDecreaseMoveStep(i);
				CheckReachTarget(i);
				MoveIconContainer(i);
				CheckIconContainerLooping(i);
			}
		}
		CheckEndSlotAnimation();
	}

	/// <summary>
	/// Safety stop: once forceEndSlotMachinePeriod has passed since the reel started, speed drops
	/// to zero and the status becomes End wherever the reel is.
	/// </summary>
	private void CheckForceEnd(int rowIndex)
	{
		if (Time.time - startMoveTime[rowIndex] > forceEndSlotMachinePeriod)
		{
			moveStepY[rowIndex] = 0f;
			slotStatus[rowIndex] = SlotStatus.End;
			// Example: target 5, iconSizeY 100, direction 1 gives y = 5 * 100 * 1 * -1 = -500,
			// which brings icon 5 (laid out at +500) to the container's origin; direction -1 gives
			// +500.
			iconsContainer[rowIndex].localPosition = new Vector3(iconsContainer[rowIndex].localPosition.x, (float)targetIconID[rowIndex] * iconSizeY * (float)iconMoveDirection[rowIndex] * -1f, iconsContainer[rowIndex].localPosition.z);
		}
	}

	/// <summary>
	/// Runs every frame until all reels are End; oncomplete then runs after the description and
	/// light effect start but before the skills activate.
	/// </summary>
	private void CheckEndSlotAnimation()
	{
		bool allReelsEnded = true;
		for (int i = 0; i < slotStatus.Length; i++)
		{
			if (slotStatus[i] != SlotStatus.End)
			{
				allReelsEnded = false;
				break;
			}
		}
		if (allReelsEnded && !hasEndSlotAnimation)
		{
			hasEndSlotAnimation = true;
			ShowSkillDescription();
			PlayLightEffect();
			if (oncomplete != null)
			{
				oncomplete();
			}
			ActivateActiveSkill();
			// EndCoroutine hides the description and calls End after skillDescriptionShowTime
			// seconds.
			StartCoroutine(EndCoroutine(skillDescriptionShowTime));
		}
	}

	/// <summary>
	/// Slides the text in from x = 640 and the background from x = -640 (both set in Init) to 0
	/// over half a second.
	/// </summary>
	private void ShowSkillDescription()
	{
		iTween.MoveTo(skillDescriptionText_TC.gameObject, iTween.Hash("time", 0.5f, "x", 0, "isLocal", true, "oncomplete", (Action<object>)delegate
		{
		}));
		iTween.MoveTo(aniTextBackgroundT.gameObject, iTween.Hash("time", 0.5f, "x", 0, "isLocal", true, "oncomplete", (Action<object>)delegate
		{
		}));
	}

	private IEnumerator HideSkillDescriptionCoroutine(float time)
	{
		yield return new WaitForSeconds(time);
		HideSkillDescription();
	}

	/// <summary>
	/// Slides the text out to -640 and the background to 640, crossing each other, and deactivates
	/// each when its tween ends.
	/// </summary>
	private void HideSkillDescription()
	{
		iTween.MoveTo(skillDescriptionText_TC.gameObject, iTween.Hash("time", 0.5f, "x", -640, "isLocal", true, "oncomplete", (Action<object>)delegate
		{
			skillDescriptionText_TC.gameObject.SetActive(false);
		}));
		iTween.MoveTo(aniTextBackgroundT.gameObject, iTween.Hash("time", 0.5f, "x", 640, "isLocal", true, "oncomplete", (Action<object>)delegate
		{
			aniTextBackgroundT.gameObject.SetActive(false);
		}));
	}

	/// <summary>
	/// Each call instantiates a new effect parented to the slot sprite; as a child it is hidden
	/// along with the sprite.
	/// </summary>
	private void PlayLightEffect()
	{
		canUseSkillLarger = UnityEngine.Object.Instantiate(Resources.Load("GamePlayUIResources/winIcon_multiPlayLarger") as GameObject);
		canUseSkillLarger.transform.parent = slotMachineSprite.transform;
		canUseSkillLarger.transform.localPosition = new Vector3(0f, 0f, 1f);
	}

	/// <summary>
	/// Example: acceleration 2000 and deltaTime 0.02 add 40 per frame until the clamp at
	/// maxMoveStepY.
	/// </summary>
	private void CheckIncreaseMoveStep(int rowIndex)
	{
		if (slotStatus[rowIndex] == SlotStatus.StartMove && moveStepY[rowIndex] < maxMoveStepY)
		{
			moveStepY[rowIndex] += moveStepAcceleration * Time.deltaTime;
			if (moveStepY[rowIndex] > maxMoveStepY)
			{
				moveStepY[rowIndex] = maxMoveStepY;
			}
		}
	}

	/// <summary>
	/// Mirror of CheckIncreaseMoveStep; CheckReachTarget only acts once the speed equals
	/// minMoveStepY exactly, which the clamp here ensures.
	/// </summary>
	private void CheckDecreaseMoveStep(int rowIndex)
	{
		if (slotStatus[rowIndex] == SlotStatus.DecreaseSpeed && moveStepY[rowIndex] > minMoveStepY)
		{
			moveStepY[rowIndex] -= moveStepAcceleration * Time.deltaTime;
			if (moveStepY[rowIndex] < minMoveStepY)
			{
				moveStepY[rowIndex] = minMoveStepY;
			}
		}
	}

	private void MoveIconContainer(int rowIndex)
	{
		// Moves against iconMoveDirection: direction 1 makes y more negative, matching icons laid
		// out at positive y.
		iconsContainer[rowIndex].localPosition -= new Vector3(0f, (float)iconMoveDirection[rowIndex] * moveStepY[rowIndex] * Time.deltaTime, 0f);
	}

	/// <summary>
	/// Wraps the container by one full strip, since the extra sprite repeats icon 0. Example: 16
	/// icons, size 100, direction 1, y = -1601 becomes -1. Reel 0 leaves StartMove or Moving only
	/// here, at a wrap after minMoveTime.
	/// </summary>
	private void CheckIconContainerLooping(int rowIndex)
	{
		if (Mathf.Abs(iconsContainer[rowIndex].localPosition.y) > (float)nOfTotalIcons * iconSizeY)
		{
			iconsContainer[rowIndex].localPosition = new Vector3(iconsContainer[rowIndex].localPosition.x, iconsContainer[rowIndex].localPosition.y + (float)nOfTotalIcons * iconSizeY * (float)iconMoveDirection[rowIndex], iconsContainer[rowIndex].localPosition.z);
			if (rowIndex == 0 && (slotStatus[rowIndex] == SlotStatus.StartMove || slotStatus[rowIndex] == SlotStatus.Moving) && Time.time - startMoveTime[rowIndex] >= minMoveTime)
			{
				slotStatus[rowIndex] = SlotStatus.ReachMoveTime;
			}
		}
	}

	/// <summary>
	/// Stops a slowing reel exactly on its target: when the icon before the target is showing and
	/// this frame's step would pass target * iconSizeY, speed is set so MoveIconContainer covers
	/// just the gap. Example: target 5, size 100, |y| 470, speed 1000, deltaTime 0.05: 470 + 50
	/// &gt; 500, so speed becomes 30 / 0.05 = 600. Ending a reel moves the next one to
	/// ReachMoveTime, so reels stop in turn.
	/// </summary>
	private void CheckReachTarget(int rowIndex)
	{
		if (slotStatus[rowIndex] != SlotStatus.DecreaseSpeed || !(moveStepY[rowIndex] == minMoveStepY))
		{
			return;
		}
		int currentDisplayIconID = GetCurrentDisplayIconID(rowIndex);
		if (currentDisplayIconID == (targetIconID[rowIndex] + nOfTotalIcons - 1) % nOfTotalIcons && Mathf.Abs(iconsContainer[rowIndex].localPosition.y) + moveStepY[rowIndex] * Time.deltaTime > iconSizeY * (float)targetIconID[rowIndex])
		{
			moveStepY[rowIndex] = (iconSizeY * (float)targetIconID[rowIndex] - Mathf.Abs(iconsContainer[rowIndex].localPosition.y)) / Time.deltaTime;
			slotStatus[rowIndex] = SlotStatus.End;
			if (rowIndex + 1 < iconsContainer.Length)
			{
				slotStatus[rowIndex + 1] = SlotStatus.ReachMoveTime;
			}
		}
	}

	private void CheckRequireDecreaseMoveStep(int rowIndex)
	{
		if (slotStatus[rowIndex] == SlotStatus.ReachMoveTime)
		{
			slotStatus[rowIndex] = SlotStatus.DecreaseSpeed;
		}
	}

	/// <summary>
	/// Index of the icon slot the container has reached; for example |y| 470 with size 100 gives 4.
	/// </summary>
	private int GetCurrentDisplayIconID(int rowIndex)
	{
		return Mathf.FloorToInt(Mathf.Abs(iconsContainer[rowIndex].localPosition.y) / iconSizeY) % nOfTotalIcons;
	}

	private string GetIconSpriteName(int iconID)
	{
		return "icon" + iconID;
	}

	/// <summary>
	/// Rounds up the description renderer's height in rows of sizeYPerRow; it measures
	/// skillDescriptionText_TC whatever textContent is passed.
	/// </summary>
	private int GetTextContentRowCount(TextContent textContent, float sizeYPerRow)
	{
		return Mathf.CeilToInt(skillDescriptionText_TC.GetComponent<Renderer>().bounds.size.y / sizeYPerRow);
	}

	/// <summary>
	/// Must run once per instance: reel lists go into slotMachineIcons with Dictionary.Add, so a
	/// second call throws on the existing keys. It also adds this to the timed floor's
	/// blockActivate, which End removes.
	/// </summary>
	public void Init(int[] skillIDs, Action oncomplete = null)
	{
		FloorAttribute_TimedFloor.blockActivate.Add(this);
		for (int i = 0; i < iconsContainer.Length; i++)
		{
			List<tk2dSprite> reelIcons = new List<tk2dSprite>();
			slotMachineIcons.Add(i, reelIcons);
			for (int j = 0; j < nOfTotalIcons + 1; j++)
			{
				tk2dSprite sprite = ResourcesManager.PrefabLoader.Load<tk2dSprite>(ResourcesManager.PrefabLoader.ID.SlotMachineIcon_Prefab, iconsContainer[i]);
				sprite.SetSprite(GetIconSpriteName(j % nOfTotalIcons));
				// Sprite j sits at j * iconSizeY * direction; sprite nOfTotalIcons shows icon 0
				// again.
				sprite.transform.localPosition = new Vector3(0f, (float)j * iconSizeY * (float)iconMoveDirection[i], 0f);
				sprite.transform.localScale = Vector3.one;
				slotMachineIcons[i].Add(sprite);
			}
		}
		this.skillIDs = skillIDs;
		this.oncomplete = oncomplete;
		skillDescriptionText_TC.Text = string.Empty;
		activeSkills = new ActiveSkill[this.skillIDs.Length];
		for (int k = 0; k < this.skillIDs.Length; k++)
		{
			// Description lines come from Locale keys "NORMAL_DESC_" plus each skill ID, joined
			// with newlines.
			skillDescriptionText_TC.Text += Locale.t("NORMAL_DESC_" + this.skillIDs[k]);
			if (k != this.skillIDs.Length - 1)
			{
				skillDescriptionText_TC.Text += "\n";
			}
			// Skill IDs missing from skillIDMatchIconIDs leave targetIconID as it was.
			for (int l = 0; l < targetIconID.Length; l++)
			{
				if (skillIDMatchIconIDs.ContainsKey(this.skillIDs[k]) && skillIDMatchIconIDs[this.skillIDs[k]][l] != -1)
				{
					targetIconID[l] = skillIDMatchIconIDs[this.skillIDs[k]][l];
				}
			}
			activeSkills[k] = ActiveSkill.SkillInit(this.skillIDs[k]);
		}
		skillDescriptionText_TC.Commit();
		// Background height grows 0.04 per extra row: three rows give 0.05 + 0.04 * 2 = 0.13.
		float sizeY = 0.05f + 0.04f * (float)(GetTextContentRowCount(skillDescriptionText_TC, 0.14f) - 1);
		aniTextBackgroundT = GUILib.AddFlexibleBorder(0f, 0.65f, 1f, sizeY, new Material(TexManager.GetMaterial(131134, this)), TexManager.GetUV(131134), 0.25f, 0.25f);
		aniTextBackgroundT.parent = skillDescriptionContainer_T;
		// Text and background start off-screen on opposite sides so ShowSkillDescription can slide
		// them to 0.
		aniTextBackgroundT.transform.localPosition = new Vector3(-640f, 0f, 0f);
		skillDescriptionText_TC.transform.localPosition = new Vector3(640f, skillDescriptionText_TC.transform.localPosition.y, skillDescriptionText_TC.transform.localPosition.z);
		// The UI stays hidden until Play; hasInit is set last so Update ignores the reels until
		// setup is complete.
		Hide();
		hasInit = true;
	}

	/// <summary>
	/// Returns the effect anchor matching the skill's index in activeSkills, also matching
	/// sub-skills inside a MultiActiveSkill; null or unmatched skills fall back to this object's
	/// position. effectPos_T needs at least as many entries as there are skills.
	/// </summary>
	public Vector3 GetEffectPos(ActiveSkill activeSkill)
	{
		if (activeSkill != null)
		{
			for (int i = 0; i < activeSkills.Length; i++)
			{
				if (activeSkills[i] is MultiActiveSkill)
				{
					MultiActiveSkill multiActiveSkill = (MultiActiveSkill)activeSkills[i];
					for (int j = 0; j < multiActiveSkill._activeSkillArray.Length; j++)
					{
						if (multiActiveSkill._activeSkillArray[j] == activeSkill)
						{
							return effectPos_T[i].position;
						}
					}
				}
				else if (activeSkills[i] == activeSkill)
				{
					return effectPos_T[i].position;
				}
			}
		}
		return base.transform.position;
	}

	/// <summary>
	/// aniTextBackgroundT is checked for null because Init creates it, and Load calls Hide whether
	/// or not Init has run.
	/// </summary>
	public void Hide()
	{
		if (aniTextBackgroundT != null)
		{
			aniTextBackgroundT.gameObject.SetActive(false);
		}
		skillDescriptionText_TC.gameObject.SetActive(false);
		slotMachineSprite.gameObject.SetActive(false);
		topMask.gameObject.SetActive(false);
		bottomMask.gameObject.SetActive(false);
	}

	/// <summary>
	/// Clears the singleton first so a later Create builds a new instance.
	/// </summary>
	public void Destroy()
	{
		_instance = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// When every ID is -1 or 0 the machine is only hidden and Init is not run.
	/// </summary>
	public void Activate(int[] initSkillID)
	{
		if (isSkillIDsValid(initSkillID))
		{
			Init(initSkillID);
			Play();
		}
		else
		{
			Hide();
		}
	}

	/// <summary>
	/// True when any entry is neither -1 nor 0; an empty array gives false.
	/// </summary>
	public bool isSkillIDsValid(int[] initSkillID)
	{
		for (int i = 0; i < initSkillID.Length; i++)
		{
			if (initSkillID[i] != -1 && initSkillID[i] != 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Writes the skill count, each skill ID, then each valid skill's own data; Load reads the same
	/// layout, so the two orders must stay matched. If activeSkills is null only the IDs are
	/// written.
	/// </summary>
	public void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = skillIDs.Length;
		for (int i = 0; i < skillIDs.Length; i++)
		{
			saveArray[saveArrayCounter++] = skillIDs[i];
		}
		if (activeSkills == null)
		{
			return;
		}
		for (int j = 0; j < activeSkills.Length; j++)
		{
			if (skillIDs[j] != -1 && skillIDs[j] != 0)
			{
				activeSkills[j].Save(saveArray, ref saveArrayCounter);
			}
		}
	}

	/// <summary>
	/// Reads the layout Save writes. When no ID is valid it returns after the IDs, leaving
	/// activeSkills untouched; otherwise it rebuilds a skill for each valid ID and lets it read its
	/// own data. It runs neither Init nor Play.
	/// </summary>
	public void Load(int[] saveArray, ref int saveArrayCounter)
	{
		Hide();
		int skillCount = saveArray[saveArrayCounter++];
		skillIDs = new int[skillCount];
		for (int i = 0; i < skillIDs.Length; i++)
		{
			skillIDs[i] = saveArray[saveArrayCounter++];
		}
		if (!isSkillIDsValid(skillIDs))
		{
			return;
		}
		activeSkills = new ActiveSkill[skillCount];
		for (int j = 0; j < activeSkills.Length; j++)
		{
			if (skillIDs[j] != -1 && skillIDs[j] != 0)
			{
				activeSkills[j] = ActiveSkill.SkillInit(skillIDs[j]);
				activeSkills[j].Load(saveArray, ref saveArrayCounter);
			}
		}
	}

	public void ActivateActiveSkill()
	{
		for (int i = 0; i < activeSkills.Length; i++)
		{
			// Each skill is activated against the first entry of Labyrinth.LevelPlayerMonster.
			activeSkills[i].Activate(Labyrinth.LevelPlayerMonster[0]);
		}
	}

	private void _CheckAssets()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(bundleAssets, false);
	}

	private void OnDestroy()
	{
	}
}
