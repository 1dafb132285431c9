using UnityEngine;

/// <summary>
/// Base of the in-battle hint tutorials (TutorSuggestion1..3): a Tutorial that can draw the
/// path the player should drag a gem along, as a "snake" of half-transparent bars from gem to gem
/// ending in an arrow head (snakeArrowT, which the hint destroys when it ends).
/// </summary>
public abstract class TutorSuggestParent : Tutorial
{
	/// <summary>
	/// Draws the path through gemPos (board indexes in order); arrowHalfWidth is half the bar's
	/// width. skipMovingArrow leaves out the small arrow that runs along the path.
	/// </summary>
	protected void DrawArrow(int[] gemPos, float arrowHalfWidth = 0.1f, bool skipMovingArrow = false)
	{
		Material material = new Material(ShaderLib.pureCoverShader);
		material.color = new Color(0, 0, 0, 0.5f);
		snakeArrowT = new GameObject("snake arrow").transform;
		if (gemPos == null || gemPos.Length == 0)
		{
			return;
		}
		for (int i = 0; i < gemPos.Length; i++)
		{
			Vector3 position = Puzzle.protectedInstance.puzzleGems[gemPos[i]].myT.position;
			GameObject go;
			if (i < gemPos.Length - 1)
			{
				go = CreateRect.Create(arrowHalfWidth, material);
				go.layer = 8;
				go.transform.position = position;
				go.transform.parent = snakeArrowT;

				Vector3 next = Puzzle.protectedInstance.puzzleGems[gemPos[i + 1]].myT.position;
				if (PuzzleGem.findXPos(gemPos[i]) == PuzzleGem.findXPos(gemPos[i + 1]))
				{
					go = CreateRect.Create(arrowHalfWidth, Mathf.Abs(position.y - next.y) / 2 - arrowHalfWidth, material);
				}
				else
				{
					go = CreateRect.Create(Mathf.Abs(position.x - next.x) / 2 - arrowHalfWidth, arrowHalfWidth, material);
				}
				go.layer = 8;
				go.transform.position = (position + next) / 2;
				go.transform.parent = snakeArrowT;
			}
			else
			{
				// The head's tip points down (-y); it is turned toward the last step's direction.
				go = CreateMesh.CreatePoly(new Vector3[] { new Vector3(-arrowHalfWidth * 2, arrowHalfWidth, 0), new Vector3(arrowHalfWidth * 2, arrowHalfWidth, 0), new Vector3(0, -arrowHalfWidth, 0) }, material);
				go.layer = 8;
				if (gemPos.Length > 1)
				{
					int previous = gemPos[i - 1];
					if (PuzzleGem.findXPos(gemPos[i]) != PuzzleGem.findXPos(previous))
					{
						go.transform.eulerAngles = new Vector3(0, 0, PuzzleGem.findXPos(gemPos[i]) > PuzzleGem.findXPos(previous) ? 90 : -90);
					}
					else if (PuzzleGem.findYPos(gemPos[i]) < PuzzleGem.findYPos(previous))
					{
						go.transform.eulerAngles = new Vector3(0, 0, 180);
					}
				}
				go.transform.position = position;
				go.transform.parent = snakeArrowT;
			}
		}
	}
}
