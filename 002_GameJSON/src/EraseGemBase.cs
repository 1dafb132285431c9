using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the active skills that erase board gems and refill them: the erase effect per element
/// (puzzleEffect, loaded by LoadEffect), the erase of one cell (DestoryPuzzle: the gem hides and
/// is marked for removal), the heal some of them give (HPRecover, FullHPRecover) and the refill
/// each subclass does in StartMoveGemDown.
/// </summary>
public abstract class EraseGemBase : ActiveSkill
{
	/// <summary>The burst shown on an erased gem, by element.</summary>
	public GameObject[] puzzleEffect;
	protected bool _isRecover;
	protected bool _doNothing;

	/// <summary>Seconds an erased gem takes to vanish.</summary>
	public const float EraseTime = 0.3f;

	/// <summary>Loads the erase bursts of the elements (Resources "PuzzleEffect/EraseGem_" + element).</summary>
	protected void LoadEffect()
	{
		puzzleEffect = new GameObject[global::Element.numOfElement];
		for (int i = 0; i < puzzleEffect.Length; i++)
		{
			puzzleEffect[i] = Resources.Load("PuzzleEffect/EraseGem_" + i) as GameObject;
			if (puzzleEffect[i] == null)
			{
				puzzleEffect[i] = new GameObject("EraseGemEffect" + i);
				puzzleEffect[i].SetActive(false);
			}
		}
	}

	/// <summary>The gem of the cell shrinks away and is marked for removal.</summary>
	protected IEnumerator DestoryPuzzle(int index)
	{
		PuzzleGem gem = Puzzle.protectedInstance.puzzleGems[index];
		gem.markedForRemoval = true;
		gem.posBeforeAte = gem.pos;
		Vector3 scale = gem.myT.localScale;
		float t = 0f;
		while (t < EraseTime)
		{
			t += Time.deltaTime;
			gem.myT.localScale = scale * Mathf.Clamp01(1f - t / EraseTime);
			yield return null;
		}
		gem.myR.enabled = false;
		gem.myT.localScale = scale;
		gem.markedForRemoval = false;
	}

	/// <summary>Heals the player by the amount (after the erase bursts).</summary>
	protected IEnumerator HPRecover(float amount)
	{
		yield return new WaitForSeconds(EraseTime);
		Labyrinth.instance.ApplyEffectToPlayer(amount);
	}

	/// <summary>The flash shown when the heal fills the HP bar.</summary>
	protected IEnumerator FullHPRecover()
	{
		yield return new WaitForSeconds(EraseTime);
		if (Labyrinth.instance != null && Labyrinth.instance.HPRecoverEffect != null)
		{
			Labyrinth.instance.HPRecoverEffect.Play();
		}
	}

	/// <summary>Shows the gem's children again (icons hidden while it was erased).</summary>
	protected void SetPuzzleGemChildrenActive(PuzzleGem gem)
	{
		Transform t = gem.myT;
		for (int i = 0; i < t.childCount; i++)
		{
			t.GetChild(i).gameObject.SetActive(true);
		}
	}

	/// <summary>Refills the erased cells and lets the gems fall; each skill does its own.</summary>
	public virtual IEnumerator StartMoveGemDown()
	{
		yield return new WaitForSeconds(EraseTime);
		Puzzle.MoveGemDown();
	}
}
