/*
 * Covers a puzzle gem with a rock that blocks erasing and skill changes until a round counter runs
 * out. _round holds the configured count and _roundLeft the remaining count; ReduceRockRound
 * lowers it, plays an explosion and updates the icon. A removal condition checked when gems start
 * dropping ends the status once _roundLeft reaches zero. The rock materials are a static cache
 * shared by all instances, built on first use and cleared when gameplay exits. Save data is
 * _roundLeft followed by _round.
 */
using UnityEngine;

public class RockGemStatus : GemStatus
{
	/// <summary>
	/// The configured count; _roundLeft is copied from it only in _Activate, so SetRound affects
	/// the countdown only if it is called before activation.
	/// </summary>
	private int _round;

	private int stateOneRoundPassed;
	private int _roundLeft;
	private int _refNum;
	private bool _deActivate;
	/// <summary>
	/// Static and shared by every rock gem: index 0 is the base icon, and indices 1 to 3 are the
	/// lock stages shown by StartUpdateFlash.
	/// </summary>
	static private Material[] _material;

	static private GameObject ExplodeEffect;


	public RockGemStatus():base()
	{
		_index = 8;
		// With a round of 0 the removal condition is already true the first time gems drop.
		_round = 0;
	}

	public RockGemStatus(int round):base()
	{
		_index = 8;
		_round = round;
	}

	protected override void _Activate()
	{
		base._Activate();
		_roundLeft = _round;
		ActualActivate();
	}

	protected override void _Load(int[] saveArray, ref int saveArrayCounter)
	{
		base._Load (saveArray, ref saveArrayCounter);
		// Read in the same order _Save writes them: remaining count first, then the configured
		// count.
		_roundLeft = saveArray[saveArrayCounter++];
		_round = saveArray[saveArrayCounter++];
		stateOneRoundPassed++;
		ActualActivate();
	}

	private void ActualActivate()
	{
		if(ExplodeEffect == null)
		{
			ExplodeEffect = Resources.Load("BossResources/RockGemExplode") as GameObject;
		}

		if(_material == null)
		{
			// Each stage is a copy of the base material with a different texture, so changing one
			// texture leaves the others unchanged.
			_material                   = new Material[4];

			_material[0]                = new Material(Resources.Load("BossResources/RockbombGemMat") as Material);
			_material[0].mainTexture    = ResourcesManager.TextureLoader.LoadMiscTexture("stone_freeze_ver4_T128_RGBA16");
			
			_material[1]                 = new Material(_material[0]);
			_material[1].mainTexture     = ResourcesManager.TextureLoader.LoadMiscTexture("rock_lock_lv3_T128_RGBA16");

			_material[2]                = new Material(_material[0]);
			_material[2].mainTexture    = ResourcesManager.TextureLoader.LoadMiscTexture("rock_lock_lv2_T128_RGBA16");

			_material[3]                = new Material(_material[0]);
			_material[3].mainTexture    = ResourcesManager.TextureLoader.LoadMiscTexture("rock_lock_lv1_T128_RGBA16");
		}


		SkillInstance.endWholeRoundEvent                       += EndWholeRoundFunc;
		SkillInstance.startProcessPlayerRoundEvent             += StartProcessPlayerRoundFunc;
		SkillInstance.exitGameplayEvent				           += ExitGamePlayFunc;
		ToStateTwo();
	}

	protected override void _Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++]                          =_roundLeft;
		saveArray[saveArrayCounter++]                          = _round;
	}

	protected override void _DeActivate()
	{
		base._DeActivate();
		_deActivate = true;
		puzzleGem.DestroyAllAppendIcon();
		// Clears the flags that ToStateTwo set for this owner.
		puzzleGem.cannotBeErased.SetFalse(this);
		puzzleGem.cannotBeChangedBySkill.SetFalse(this);
		SkillInstance.endWholeRoundEvent                       -= EndWholeRoundFunc;
	}

	private void ToStateOne()
	{
		puzzleGem.AppendIcon(_material[0],_refNum,new Vector3(0,0,-1),Vector3.zero,Vector3.one,false);

	}

	void StartProcessPlayerRoundFunc()
	{
		stateOneRoundPassed++;
	}

	void EndWholeRoundFunc()
	{
		if(_deActivate)
		{
			return;
		}
	}

	public void ReduceRockRound()
	{
		_roundLeft--;
		StartUpdateFlash();

		GameObject temp = GameObject.Instantiate(ExplodeEffect) as GameObject;
		temp.transform.position = new Vector3(puzzleGem.transform.position.x,puzzleGem.transform.position.y,puzzleGem.transform.position.z - 10);
		GameObject.Destroy(temp,2.5f);
	}

	private void ToStateTwo()
	{
		// The base icon is added only if the gem lacks it, so a load does not stack a second copy.
		if(!puzzleGem.HaveThisAppendIcon(_refNum))
		{
			ToStateOne();
		}
		puzzleGem.cannotBeErased.SetTrue(this);
		puzzleGem.cannotBeChangedBySkill.SetTrue(this);
		
		AddDeActivateConditionStartDropGem(
			() =>
			{
				// Checked when gems start dropping; once the count is zero or below, the status is
				// removed through the base class.
				if(_roundLeft <= 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		);

        StartUpdateFlash();
	}
	
	private void StartUpdateFlash()
	{
		Transform icon = puzzleGem.GetAppendIconT(_refNum);
		if(icon == null)
			return;
		// Example with round 3: at 3 the icon uses _material[1], after one ReduceRockRound it uses
		// _material[2], and at 1 or below _material[3]. The z offset also changes a little with
		// each stage.
		if(_roundLeft <= 1)
		{
			if(icon.GetComponent<Renderer>() != null)
			{
				icon.GetComponent<Renderer>().sharedMaterial    = _material[3];
				icon.localPosition = new Vector3(0,0,-1.03f);
			}
		}
		else if(_roundLeft == 2)
		{
			if(icon.GetComponent<Renderer>() != null)
			{
				icon.GetComponent<Renderer>().sharedMaterial    = _material[2];
				icon.localPosition = new Vector3(0,0,-1.02f);
			}
		}
		else
		{
			if(icon.GetComponent<Renderer>() != null)
			{
				icon.GetComponent<Renderer>().sharedMaterial    = _material[1];
				icon.localPosition = new Vector3(0,0,-1.01f);
			}
		}
	}

	private void ExitGamePlayFunc(ref bool skipEnd)
	{
		// Unsubscribes and drops the shared cache, so the next ActualActivate builds the materials
		// again.
		SkillInstance.exitGameplayEvent				           -= ExitGamePlayFunc;
		if(_material != null)
		{
			for(int cnt = 0; cnt < _material.Length; cnt++)
			{
				_material[cnt] = null;
			}
			_material = null;
		}
	}

	public int GetRound()
	{
		return _round;
	}

	public void SetRound(int value)
	{
		// Changes only the configured count, not the remaining count of a status that is already
		// active.
		_round = value;
	}
}
