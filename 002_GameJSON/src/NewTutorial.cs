/*
 * Gives concrete tutorials shared visual helpers for the 30-gem puzzle board.
 * `Lighten`/`NormalFromLighten` swap gem materials to a brightened look and back. Three
 * independent flash slots each remember a renderer (or set of renderers), its earlier shader and
 * its pulsing animation, so the matching `UnFlash` can restore it. Starting a flash in a slot that
 * is already busy first undoes the earlier one. Each `UnFlash` call must follow its `Flash`, since
 * it uses the stored renderer without a null check. `AddAnimationFinger` places a fake cursor on a
 * gem, switches input into faking mode over the whole 6×5 board, and backs up every gem element.
 */
using System.Collections;
using UnityEngine;

public abstract class NewTutorial : Tutorial
{
	/// <summary>
	/// The flash pulse runs between alpha 1 and this value.
	/// </summary>
	protected const float flashAlpha = 0.6f;

	/// <summary>
	/// These are set by `AddAnimationFinger` to the x positions of gems 0 and 5, the leftmost and
	/// rightmost columns.
	/// </summary>
	protected float leftPos;
	protected float rightPos;
	protected float gemWidth;
	
	// 給自己看的
	protected int numGemMoved = 0;

	// 自己閃的時候
	private Shader beforeFlashShader;
	/// <summary>
	/// A null value means slot 1 is idle; `Flash` checks it to undo an earlier flash.
	/// </summary>
	private Renderer flashingR = null;
	private AnimateEffect flashingAni = null;
    
	private Shader beforeFlashShader2;
	private Renderer flashingR2 = null;
	private Animate_ColorMat flashingAni2 = null;
    
	private Shader beforeFlashShader3;
	/// <summary>
	/// These arrays run in parallel: index i in both refers to the same renderer.
	/// </summary>
	private Renderer[] flashingR3 = null;
	private Animate_Color[] flashingAni3 = null;
	
	/// <summary>
	/// This is filled by `AddAnimationFinger` with all 30 gem elements.
	/// </summary>
	protected int[] puzzleAniSaveElement = new int[30];
	
	void Awake()
	{
		MyAwake ();
	}

	/// <summary>
	/// Yields nothing, so the coroutine ends at once.
	/// </summary>
	protected IEnumerator ReEnableLater()
	{
		yield break;
	}

	/// <summary>
	/// With a null array all 30 gems are reset; otherwise only the listed indices are reset.
	/// Assigning the shared `puzzleMat` replaces the per-gem material copy that `Lighten` created.
	/// </summary>
	protected void NormalFromLighten(int[] pos = null)
	{
		if(pos != null)
		{
			for(int i = 0 ; i < pos.Length ; i++)
			{
				// 由flash改material
				Puzzle.protectedInstance.puzzleGems[pos[i]].myR.sharedMaterial = MaterialLib.puzzleMat;
			}
		}
		else
		{
			// 由flash改material
			for(int i = 0 ; i < 30 ; i++)
			{
				Puzzle.protectedInstance.puzzleGems [i].myR.sharedMaterial = MaterialLib.puzzleMat;
			}
		}
	}

	/// <summary>
	/// Writing through `.material` gives each listed gem its own material copy, so the additive
	/// shader does not spread to other gems.
	/// </summary>
	protected void Lighten(int[] pos)
	{
		for(int i = 0 ; i < pos.Length ; i++)
		{
			// 由flash改material
			Puzzle.protectedInstance.puzzleGems[pos[i]].myR.material.shader = ShaderLib.instance.particleAdditiveShader;
			Puzzle.protectedInstance.puzzleGems[pos[i]].myR.material.color = new Color(1,1,1,0.95f);
		}
	}
	
	protected void Flash (Renderer r)
	{
		if(flashingR != null)
			UnFlash ();
		
		flashingR = r;
		beforeFlashShader = r.sharedMaterial.shader;
		
		// Materials that have `_AlphaTex` keep their shader. `UnFlash` tests the same property, so
		// it restores the shader only where it was swapped.
		if(!r.sharedMaterial.HasProperty("_AlphaTex"))
		{
			r.sharedMaterial.shader = ShaderLib.monsterFlashShader;
		}

		// The color loops between the two alphas every 0.5 s and is then set to `ENDLESS`; it runs
		// until `endBehaviour` is called.
		flashingAni = r.gameObject.AddComponent<Animate_ColorMat>().init(
			new Color[]{new Color(1,1,1,1f), new Color(1,1,1,flashAlpha)}
			, 0.5f, CurveMode.Linear, -1f, AniEndAction.RESTART);
		flashingAni.aniEndAction = AniEndAction.ENDLESS;
	}

	protected void UnFlash ()
	{
		if(!flashingR.sharedMaterial.HasProperty("_AlphaTex"))
		{
			flashingR.sharedMaterial.shader = beforeFlashShader;
		}
		
		// The color is reset to white because the pulse may have stopped at any alpha.
		flashingR.sharedMaterial.color = Color.white;
		
		flashingAni.endBehaviour ();
		
		flashingR = null;
	}
    
	protected void Flash2 (Renderer r)
	{
		if(flashingR2 != null)
			UnFlash2 ();
		
		flashingR2 = r;
		beforeFlashShader2 = r.sharedMaterial.shader;
		// Unlike `Flash`, this always swaps the shader, and `UnFlash2` always restores it.
		r.sharedMaterial.shader = ShaderLib.monsterFlashShader;
		
		flashingAni2 = r.gameObject.AddComponent<Animate_ColorMat>().init(
			new Color[]{new Color(1,1,1,1f), new Color(1,1,1,flashAlpha)}
			, 0.5f, CurveMode.Linear, -1f, AniEndAction.RESTART);
		flashingAni2.aniEndAction = AniEndAction.ENDLESS;
	}
    
	protected void UnFlash2 ()
	{
		flashingR2.sharedMaterial.shader = beforeFlashShader2;
		flashingR2.sharedMaterial.color = Color.white;
        
		flashingAni2.endBehaviour ();
        
		flashingR2 = null;
	}
    
	protected void Flash3 (Renderer[] r, bool unFlash = true, float aniLoopTime = 0.5f, Shader overrideShader = null)
	{
		if(flashingR3 != null && unFlash)
			UnFlash3 ();
		
		flashingR3 = new Renderer[r.Length];
		// The first renderer's shader is stored for the whole set, and `UnFlash3` restores every
		// renderer to it. An empty array throws here.
		beforeFlashShader3 = r[0].sharedMaterial.shader;
		
		flashingR3 = new Renderer[r.Length];
		flashingAni3 = new Animate_Color[r.Length];
		
		for(int i = 0 ; i < r.Length ; i++)
		{
			flashingR3[i] = r[i];

			if(overrideShader != null)
			{
				r[i].material.shader = overrideShader;
			}
			else
			{
				r[i].material.shader = ShaderLib.monsterFlashShader;
			}

			// If `unFlash` is false, the earlier set is not undone and the arrays are replaced, so
			// `UnFlash3` will no longer reach those renderers.
			if(unFlash)
			{
				flashingAni3[i] = r[i].gameObject.AddComponent<Animate_Color>().init(
					new Color[]{new Color(1,1,1,1f), new Color(1,1,1,flashAlpha)}
				, aniLoopTime, CurveMode.Linear, -1f, AniEndAction.RESTART);
				flashingAni3[i].aniEndAction = AniEndAction.ENDLESS;
			}
			else
			{
				flashingAni3[i] = r[i].gameObject.AddComponent<Animate_Color>().init(
					new Color[]{new Color(1,1,1,1f), new Color(1,1,1,flashAlpha)}
				, aniLoopTime, CurveMode.Linear, aniLoopTime * 2f, AniEndAction.ENDLESS);
			}
		}
	}
    
	protected void UnFlash3 ()
	{
		// Each entry is cleared and then the array is set to null, so the next `Flash3` skips the
		// undo step.
		for(int i = 0 ; i < flashingR3.Length ; i++)
		{
			flashingR3[i].sharedMaterial.shader = beforeFlashShader3;
			flashingR3[i].sharedMaterial.color = Color.white;
			
			flashingAni3[i].endBehaviour ();
			
			flashingR3[i] = null;
		}
		
		flashingR3 = null;
	}


	protected void AddAnimationFinger(int startPos)
	{
		// The hand prefab clone is switched to the `TutorialCursor` sprite.
		fakeFingerT = (Instantiate (Puzzle.instance.handTKPrefab) as Transform);
		tk2dSprite fakeSprite = fakeFingerT.GetComponent<tk2dSprite>();
		fakeSprite.spriteId = fakeSprite.GetSpriteIdByName ("TutorialCursor");

		fakeFingerT = GUILib.addGO(0, 0, 0.0890625f, 0.0875f, fakeFingerT);
		// With an upper-left pivot, the finger's corner, not its center, lands on the gem
		// position.
		ModifyMesh.ChangePivotPoint (fakeFingerT.GetComponent<MeshFilter> ().mesh, TextAnchor.UpperLeft, false);
		fakeFingerT.position = Puzzle.protectedInstance.puzzleGems [startPos].myT.position + new Vector3(0f,0f,-30f);
		
		leftPos = Puzzle.protectedInstance.puzzleGems[0].myT.position.x;
		rightPos = Puzzle.protectedInstance.puzzleGems[5].myT.position.x;
		
		fakingInput = true;
		
		startX = 0;
		startY = 0;
		xWidth = 6;
		yWidth = 5;
		
		// The index is split into column and row on the 6-wide board; for example, 14 gives column
		// 2 and row 2.
		touchedGemX = startPos % 6;
		touchedGemY = startPos / 6;
		
		// 將element備份，以便回復（會爆掉，故用此方式）
		for(int i = 0 ; i < 30 ; i ++)
		{
			puzzleAniSaveElement[i] = Puzzle.protectedInstance.puzzleGems[i].element;
		}
	}

}
