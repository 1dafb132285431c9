using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers of the mini-game boards: random boards without ready-made lines of three, the grid
/// cell under the finger, and the hint arrow along a path of cells.
/// </summary>
public static class NewPuzzleUtil
{
	/// <summary>A random type of the given ones, not except.</summary>
	public static int RandomElementExcept(int[] types, int except)
	{
		return RandomElementExcept(types, except, except);
	}

	/// <summary>A random type of the given ones, neither except1 nor except2 (if any is left).</summary>
	public static int RandomElementExcept(int[] types, int except1, int except2)
	{
		List<int> allowed = new List<int>();
		for (int i = 0; i < types.Length; i++)
		{
			if (types[i] != except1 && types[i] != except2)
			{
				allowed.Add(types[i]);
			}
		}
		if (allowed.Count == 0)
		{
			allowed.AddRange(types);
		}
		return allowed[Random.Range(0, allowed.Count)];
	}

	/// <summary>
	/// A width x height board (index = row * width + col) of random types where no three in a row
	/// or column are alike.
	/// </summary>
	public static int[] RandomElement(int[] types, int width, int height)
	{
		int[] board = new int[width * height];
		for (int row = 0; row < height; row++)
		{
			for (int col = 0; col < width; col++)
			{
				int i = row * width + col;
				int exceptLeft = col >= 2 && board[i - 1] == board[i - 2] ? board[i - 1] : int.MinValue;
				int exceptDown = row >= 2 && board[i - width] == board[i - width * 2] ? board[i - width] : int.MinValue;
				board[i] = RandomElementExcept(types, exceptLeft, exceptDown);
			}
		}
		return board;
	}

	/// <summary>
	/// The cell (row * puzzleWidth + col, rows from the bottom) of the grid under the finger, or -1
	/// off the grid. Within margin (a share of a cell) of a cell's edge the last touched cell is
	/// kept, so a finger on a border does not flicker between two cells.
	/// </summary>
	public static int GetTouchedGrid(float gridLeft, float gridBottom, float gridWidth, float gridHeight, Cam2DControl camControl, int puzzleWidth, int puzzleHeight, float margin, int lastTouchedIndex)
	{
		Vector3 pos = camControl.PixelToWorldPos(InputHandler.mousePosition.x, InputHandler.mousePosition.y, 0f);
		float cellWidth = gridWidth / puzzleWidth;
		float cellHeight = gridHeight / puzzleHeight;
		float x = (pos.x - gridLeft) / cellWidth;
		float y = (pos.y - gridBottom) / cellHeight;
		if (x < 0f || y < 0f || x >= puzzleWidth || y >= puzzleHeight)
		{
			return -1;
		}
		int col = (int)x;
		int row = (int)y;
		float fx = x - col;
		float fy = y - row;
		bool nearEdge = fx < margin || fx > 1f - margin || fy < margin || fy > 1f - margin;
		if (nearEdge && lastTouchedIndex != -1)
		{
			return lastTouchedIndex;
		}
		return row * puzzleWidth + col;
	}

	/// <summary>A line of the given width through the points (the hint arrow); its transform.</summary>
	public static Transform DrawArrow2(Vector3[] points, float width, bool loop)
	{
		GameObject arrowGO = new GameObject("Arrow");
		LineRenderer line = arrowGO.AddComponent<LineRenderer>();
		int count = points.Length + (loop && points.Length > 0 ? 1 : 0);
		line.positionCount = count;
		for (int i = 0; i < points.Length; i++)
		{
			line.SetPosition(i, points[i]);
		}
		if (loop && points.Length > 0)
		{
			line.SetPosition(points.Length, points[0]);
		}
		line.startWidth = width;
		line.endWidth = width;
		return arrowGO.transform;
	}
}
