/*
 * Models the lines between gems as a graph. GemBorder is an edge, GemBorderPoint is a lattice
 * corner with a world position, and GemWithBorder picks the four edges around one gem. Both
 * constructors read Puzzle.gemBorder, so that array must be filled before any point or gem is
 * built. Building a point registers it on each edge it touches through AddPoint. GetNeighbour and
 * its Except variant move from an edge to another edge in a given set that shares one of its
 * endpoints, and report the shared point through the ref argument.
 */
using UnityEngine;

public class GemBorder
{
	public int id;

	public GemBorderPoint topLeftConnection;
	public GemBorderPoint bottomRightConnection;

	public GemBorder(int id) {
		this.id = id;
	}

	/// <summary>
	/// After two calls, topLeftConnection holds the point with the lower id. Adding 9 and then 2
	/// leaves 2 as top-left and 9 as bottom-right.
	/// </summary>
	public void AddPoint(GemBorderPoint gemBorderPoint) {
		if (topLeftConnection == null) {
			topLeftConnection = gemBorderPoint;
			return;
		}

		if (topLeftConnection.id < gemBorderPoint.id) {
			bottomRightConnection = gemBorderPoint;
		} else {
			bottomRightConnection = topLeftConnection;
			topLeftConnection = gemBorderPoint;
		}
	}

	/// <summary>
	/// Both endpoints must be set, or the loops dereference null. The top-left point is searched
	/// first, so a match there wins over one at the bottom-right. Edges are compared by id, and
	/// this edge itself is skipped.
	/// </summary>
	public GemBorder GetNeighbour(GemBorder[] border, ref GemBorderPoint gemBorderPoint) {

		// check if topLeft's other connection has
		for (int i = 0; i < topLeftConnection.gemBorder.Length; i++) {
			for (int j = 0; j < border.Length; j++) {
				if (topLeftConnection.gemBorder[i].id == border[j].id && topLeftConnection.gemBorder[i].id != id) {
					gemBorderPoint = topLeftConnection;
					return topLeftConnection.gemBorder[i];
				}
			}
		}

		for (int i = 0; i < bottomRightConnection.gemBorder.Length; i++) {
			for (int j = 0; j < border.Length; j++) {
				if (bottomRightConnection.gemBorder[i].id == border[j].id && bottomRightConnection.gemBorder[i].id != id) {
					gemBorderPoint = bottomRightConnection;
					return bottomRightConnection.gemBorder[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Same search, but the edge passed as except is also skipped, so a caller can walk along a
	/// chain without stepping back.
	/// </summary>
	public GemBorder GetNeighbourExcept(GemBorder[] border, GemBorder except, ref GemBorderPoint gemBorderPoint) {

		// check if topLeft's other connection has
		for (int i = 0; i < topLeftConnection.gemBorder.Length; i++) {
			for (int j = 0; j < border.Length; j++) {
				if (topLeftConnection.gemBorder[i].id == border[j].id && border[j].id != except.id && topLeftConnection.gemBorder[i].id != id) {
					gemBorderPoint = topLeftConnection;
					return topLeftConnection.gemBorder[i];
				}
			}
		}

		for (int i = 0; i < bottomRightConnection.gemBorder.Length; i++) {
			for (int j = 0; j < border.Length; j++) {
				if (bottomRightConnection.gemBorder[i].id == border[j].id && border[j].id != except.id && bottomRightConnection.gemBorder[i].id != id) {
					gemBorderPoint = bottomRightConnection;
					return bottomRightConnection.gemBorder[i];
				}
			}
		}
		return null;
	}
}

public class GemWithBorder
{
	public int 			id;
	public GemBorder	topBorder;
	public GemBorder	bottomBorder;
	public GemBorder	leftBorder;
	public GemBorder	rightBorder;

	public GemWithBorder(int id) {
		this.id = id;
		// Top and bottom edge ids are spaced 6 per row. Left and right edges start at 36 with 7
		// per row, hence id + 36 + id/6. Gem 7 (row 1, column 1) gets left edge 44 and right edge
		// 45.
		topBorder = Puzzle.gemBorder[id];
		bottomBorder = Puzzle.gemBorder[id + AllIntegers.SIX];
		leftBorder = Puzzle.gemBorder[id + 36 + id / 6];
		rightBorder = Puzzle.gemBorder[leftBorder.id + AllIntegers.ONE];
	}
}

public class GemBorderPoint 
{
	public int		id;
	
	public Vector3 	worldPos;

	public GemBorder[] gemBorder;

	public GemBorderPoint(int id, int[] borderPos) {
		this.id = id;
		gemBorder = new GemBorder[borderPos.Length];
		for (int i = 0; i < borderPos.Length; i++) {
			gemBorder[i] = Puzzle.gemBorder[borderPos[i]];
			Puzzle.gemBorder[borderPos[i]].AddPoint(this);
		}

		// Points form a lattice 7 wide. Id 9 is column 2, row 1, placed at x = 2·puzzleWorldWidth
		// and y = −puzzleUpperPartWorldHeight − puzzleWorldWidth.
		int xpos = id % 7;
		int ypos = id / 7;

		worldPos = new Vector3(Puzzle.puzzleWorldWidth * xpos, -Puzzle.puzzleUpperPartWorldHeight - Puzzle.puzzleWorldWidth * ypos, AllIntegers.ZERO);
	}
}
