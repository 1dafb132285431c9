using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One gem of the puzzle board: its element (1..5 the elements, 6 heart), its level (1 normal,
/// 2 enchanted), where it sits on the 6-wide grid, the statuses on it (freeze, race, weaken ...)
/// and the small icons those statuses append to it. The mesh UVs pick the picture from the gem
/// atlas (MaterialLib.lv1GemUV / lv2GemUV, indexed by element).
/// </summary>
public class PuzzleGem : MonoBehaviour
{
	/// <summary>Gems in a board row.</summary>
	public const int NumOfCol = 6;

	/// <summary>World position of every board cell, indexed as pos = row * 6 + col.</summary>
	public static Vector3[] positions = new Vector3[0];

	public Transform myT;
	public Renderer myR;
	public GameObject myGO;
	public Mesh mesh;

	public int element;
	public int gemLv = 1;

	/// <summary>Cell index now (row * 6 + col).</summary>
	public int pos;
	/// <summary>The cell it was in when the last move of the finger started.</summary>
	public int lastPos;
	/// <summary>The cell it was in when it was erased.</summary>
	public int posBeforeAte;
	/// <summary>The row it was in when its match was detected.</summary>
	public int detectedRowIndex;

	public bool isHided;
	public bool markedForRemoval;

	/// <summary>Blocks skills from changing this gem while any key holds it.</summary>
	public ManagedBool cannotBeChangedBySkill = new ManagedBool(false);
	/// <summary>Blocks matches from erasing this gem while any key holds it.</summary>
	public ManagedBool cannotBeErased = new ManagedBool(false);

	public List<GemStatus> gemStatus = new List<GemStatus>();

	/// <summary>The UVs the mesh shows now.</summary>
	public Vector2[] currentUV;

	private readonly Dictionary<int, Transform> _appendIcons = new Dictionary<int, Transform>();
	private readonly Dictionary<Type, int> _singleAppendIcons = new Dictionary<Type, int>();
	private int _blockCounter;
	private bool _suckDamageBomb;
	private bool _appearanceHided;

	public int colIndex
	{
		get { return pos % NumOfCol; }
	}

	public int rowIndex
	{
		get { return pos / NumOfCol; }
	}

	public int xPos
	{
		get { return colIndex; }
	}

	public int yPos
	{
		get { return rowIndex; }
	}

	public float positionX
	{
		get { return findWorldXPos(pos); }
	}

	/// <summary>Sets the gem up at a cell; called by the board when it builds its gems.</summary>
	public void Init(int position, int element, int gemLv = 1)
	{
		myT = transform;
		myGO = gameObject;
		if (myR == null)
		{
			myR = GetComponent<Renderer>();
		}
		if (mesh == null)
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null)
			{
				mesh = filter.sharedMesh;
			}
		}
		pos = position;
		lastPos = position;
		posBeforeAte = position;
		this.element = element;
		this.gemLv = gemLv;
		if (position >= 0 && position < positions.Length)
		{
			myT.position = positions[position];
		}
		UpdateAppearance();
	}

	/// <summary>Column of a cell (0 = left); callers use it as a grid index (bomb neighbours, tutorial masks x / 6).</summary>
	public static int findXPos(int p)
	{
		return ((p % NumOfCol) + NumOfCol) % NumOfCol;
	}

	/// <summary>Row of a cell (0 = top).</summary>
	public static int findYPos(int p)
	{
		return p / NumOfCol;
	}

	/// <summary>World x of the column of a cell.</summary>
	public static float findWorldXPos(int p)
	{
		return Puzzle.puzzleWorldWidth * findXPos(p) + Puzzle.puzzleWorldWidth * 0.5f;
	}

	/// <summary>World y of the row of a cell (rows go down from the top of the board).</summary>
	public static float findWorldYPos(int p)
	{
		return -Puzzle.puzzleUpperPartWorldHeight - Puzzle.puzzleWorldWidth * findYPos(p) - Puzzle.puzzleWorldWidth * 0.5f;
	}

	#region element
	/// <summary>Takes a new element; the appearance code says how the change is shown.</summary>
	public void changeElement(int newElement, int appearance = 8)
	{
		element = newElement;
		UpdateAppearance(appearance);
	}

	/// <summary>
	/// Takes a random element for a new drop: one from dropElement (with dropLv/dropRace at the
	/// same index) when given, else one from the board's drop pool, never notThisElement. An
	/// extraSeed of 0 or more draws with that seed (so the pick repeats in a replay).
	/// </summary>
	public void changeRandomElement(int appearance, int notThisElement = -1, int extraSeed = -1, int[] dropElement = null, int[] dropLv = null, bool checkFloor = true, int[] dropRace = null)
	{
		gemLv = 1;
		if (dropElement != null && dropElement.Length > 0)
		{
			int index = extraSeed >= 0 ? RandLib.RangeWithOverrideSeed(0, dropElement.Length, extraSeed) : RandLib.Range(0, dropElement.Length, 4);
			element = dropElement[index];
			if (dropLv != null && index < dropLv.Length)
			{
				gemLv = dropLv[index];
			}
			if (dropRace != null && index < dropRace.Length && dropRace[index] > 0)
			{
				AddStatus(new RaceGemStatus(dropRace[index]));
			}
		}
		else
		{
			int[] pool = checkFloor ? Puzzle.protectedData.CanOnlyHaveThisElementWithFloorChecking : Puzzle.protectedData.canOnlyHaveThisElement.GetArray();
			List<int> allowed = new List<int>();
			for (int i = 0; i < pool.Length; i++)
			{
				if (pool[i] != notThisElement)
				{
					allowed.Add(pool[i]);
				}
			}
			if (allowed.Count == 0)
			{
				allowed.AddRange(pool);
			}
			if (allowed.Count > 0)
			{
				int index = extraSeed >= 0 ? RandLib.RangeWithOverrideSeed(0, allowed.Count, extraSeed) : RandLib.Range(0, allowed.Count, 4);
				element = allowed[index];
			}
		}
		UpdateAppearance(appearance);
	}

	/// <summary>As changeRandomElement, as a level-2 gem.</summary>
	public void changeRandomElementLv2(int appearance, bool checkFloor, int extraSeed)
	{
		changeRandomElement(appearance, -1, extraSeed, null, null, checkFloor, null);
		gemLv = 2;
		UpdateAppearance(appearance);
	}

	/// <summary>Shows or hides the gem's object.</summary>
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
	#endregion

	#region appearance
	/// <summary>
	/// Shows the picture of the element and level (hidden gems keep the hidden picture). The code
	/// only tells the animation used by the engine for the change.
	/// </summary>
	public void UpdateAppearance(int appearance = 8)
	{
		if (_appearanceHided || isHided)
		{
			return;
		}
		Vector2[][] atlas = gemLv >= 2 ? MaterialLib.lv2GemUV : MaterialLib.lv1GemUV;
		if (atlas != null && element >= 0 && element < atlas.Length && atlas[element] != null)
		{
			ChangeMesh(atlas[element]);
		}
		if (myGO != null)
		{
			myGO.SetActive(true);
		}
	}

	public void ChangeMesh(Vector2[] uv)
	{
		currentUV = uv;
		if (mesh != null && uv != null && mesh.vertexCount == uv.Length)
		{
			mesh.uv = uv;
		}
	}

	/// <summary>Hides the element (shows the hidden-gem picture) or shows it again.</summary>
	public void SetAppearanceHided(bool hide)
	{
		_appearanceHided = hide;
		if (hide)
		{
			Vector2[][] atlas = MaterialLib.lv1GemUV;
			if (atlas != null && atlas.Length > 7 && atlas[7] != null)
			{
				ChangeMesh(atlas[7]);
			}
		}
		else
		{
			UpdateAppearance();
		}
	}

	public bool IsAppearanceHided()
	{
		return _appearanceHided || isHided;
	}
	#endregion

	#region block
	/// <summary>A bomb or lock on the gem: blocks erasing and skill changes while any is on.</summary>
	public void AddBlock()
	{
		_blockCounter++;
		cannotBeErased.SetTrue(this);
		cannotBeChangedBySkill.SetTrue(this);
	}

	public void RemoveBlock()
	{
		if (_blockCounter > 0)
		{
			_blockCounter--;
		}
		if (_blockCounter == 0)
		{
			cannotBeErased.SetFalse(this);
			cannotBeChangedBySkill.SetFalse(this);
		}
	}

	/// <summary>A bomb that takes damage away when it is erased.</summary>
	public bool IsSuckDamageBombGem()
	{
		return _suckDamageBomb;
	}

	public void RemoveSuckDamageBombGem()
	{
		_suckDamageBomb = false;
	}
	#endregion

	#region status
	/// <summary>
	/// Puts a status on the gem; a status of the same class already on it is replaced first.
	/// </summary>
	public void AddStatus(GemStatus status, EnemyInstance enemyInstance = null)
	{
		if (status == null)
		{
			return;
		}
		for (int i = gemStatus.Count - 1; i >= 0; i--)
		{
			if (gemStatus[i].GetType() == status.GetType())
			{
				gemStatus[i].DeActivate();
			}
		}
		status.cyg = enemyInstance;
		gemStatus.Add(status);
		status.Activate(this);
	}

	public bool HaveStatus<T>() where T : GemStatus
	{
		for (int i = 0; i < gemStatus.Count; i++)
		{
			if (gemStatus[i] is T)
			{
				return true;
			}
		}
		return false;
	}

	public T GetStatus<T>() where T : GemStatus
	{
		for (int i = 0; i < gemStatus.Count; i++)
		{
			if (gemStatus[i] is T)
			{
				return (T)gemStatus[i];
			}
		}
		return null;
	}

	public void RemoveStatus<T>() where T : GemStatus
	{
		for (int i = gemStatus.Count - 1; i >= 0; i--)
		{
			if (i < gemStatus.Count && gemStatus[i] is T)
			{
				gemStatus[i].DeActivate();
			}
		}
	}

	public void RemoveStatus(GemStatus status)
	{
		if (status != null && gemStatus.Contains(status))
		{
			status.DeActivate();
		}
	}

	public void RemoveAllStatus()
	{
		for (int i = gemStatus.Count - 1; i >= 0; i--)
		{
			if (i < gemStatus.Count)
			{
				gemStatus[i].DeActivate();
			}
		}
		gemStatus.Clear();
	}

	/// <summary>Called by GemStatus when it ends.</summary>
	public void OnStatusRemoved(GemStatus status)
	{
		gemStatus.Remove(status);
	}
	#endregion

	#region append icon
	public void AppendIcon(Material mat, int index, Vector3 localPos, Vector3 localRotation, Vector3 localScale, bool single = false)
	{
		AppendIcon(mat, index, localPos, localRotation, localScale, single, true, false);
	}

	/// <summary>
	/// Adds an icon (a child quad with the material) in slot index; a slot already filled is
	/// replaced.
	/// </summary>
	public void AppendIcon(Material mat, int index, Vector3 localPos, Vector3 localRotation, Vector3 localScale, bool single, bool followGem, bool keepWhenHided)
	{
		DestroyAppendIcon(index);
		GameObject iconGO = new GameObject("AppendIcon" + index);
		Transform iconT = iconGO.transform;
		if (followGem && myT != null)
		{
			iconT.parent = myT;
			iconT.localPosition = localPos;
		}
		else
		{
			iconT.position = (myT != null ? myT.position : Vector3.zero) + localPos;
		}
		iconT.localEulerAngles = localRotation;
		iconT.localScale = localScale;
		MeshRenderer renderer = iconGO.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = mat;
		_appendIcons[index] = iconT;
	}

	public bool HaveThisAppendIcon(int index)
	{
		Transform t;
		return _appendIcons.TryGetValue(index, out t) && t != null;
	}

	public bool HaveAppendIcon()
	{
		foreach (Transform t in _appendIcons.Values)
		{
			if (t != null)
			{
				return true;
			}
		}
		return false;
	}

	public Transform GetAppendIconT(int index)
	{
		Transform t;
		return _appendIcons.TryGetValue(index, out t) ? t : null;
	}

	public void DestroyAppendIcon(int index)
	{
		Transform t;
		if (_appendIcons.TryGetValue(index, out t))
		{
			_appendIcons.Remove(index);
			if (t != null)
			{
				Destroy(t.gameObject);
			}
		}
	}

	public void RemoveAppendIcon()
	{
		DestroyAllAppendIcon();
	}

	public void DestroyAllAppendIcon()
	{
		List<int> keys = new List<int>(_appendIcons.Keys);
		for (int i = 0; i < keys.Count; i++)
		{
			DestroyAppendIcon(keys[i]);
		}
		_singleAppendIcons.Clear();
	}

	/// <summary>Forgets the icon slot a status class registered as its single icon.</summary>
	public void RemoveSingleAppendIcon<T>() where T : GemStatus
	{
		int index;
		if (_singleAppendIcons.TryGetValue(typeof(T), out index))
		{
			_singleAppendIcons.Remove(typeof(T));
			DestroyAppendIcon(index);
		}
	}
	#endregion
}
