/*
 * Traces the outline of a chosen set of cells in a width-by-height grid and returns it as closed
 * polylines of world positions. Init builds the cells and links each one to its four neighbours.
 * It also gives each cell the indices of its four corners in a shared grid of (width+1)*(height+1)
 * vertex positions. GetLine turns on all four edges of each selected cell and switches off edges
 * shared by two selected cells. It then walks the remaining edges from cell to cell, clearing each
 * edge as it goes, so a loop already walked is not started again. Init must run before GetLine.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzleBorder {
	Gem[] gem;

	private int _width;
	private int _height;
	/// <summary>
	/// Corner vertices in row-major order, width+1 per row, with row 0 at bottomLeftCorner and rows
	/// rising in y; the corner indices stored in each cell point into this array.
	/// </summary>
	Vector3[] pos;

	public PuzzleBorder() {
	}

	public void Init(int width, int height, Vector3 bottomLeftCorner, float eachGemWidth, float eachGemHeight) {
		_width = width;
		_height = height;

		gem = new Gem[width*height];
		int topRight_widthPos = width+1;
		int topRight_heightPos = height+1;


		pos = new Vector3[topRight_heightPos*topRight_widthPos];
		for(int i=0; i<topRight_heightPos; i++) {
			for(int j=0; j<topRight_widthPos; j++) {
				pos[i*topRight_widthPos+j] = bottomLeftCorner+new Vector3(eachGemWidth*j, eachGemHeight*i, 0);
			}
		}


		for(int i=0; i<gem.Length; i++) {
			gem[i] = new Gem();
		}

		// Cell i sits in column i%width and row i/width, with row 0 at the bottom, so the cell
		// above is i+width, and cells on the grid rim get null neighbours. For width 2 and height
		// 1, cell 0 gets corners topLeft 3, topRight 4, bottomLeft 0, bottomRight 1, and cell 1
		// gets 4, 5, 1, 2.
		for(int i=0; i<gem.Length; i++) {
			int wPos = i%width;
			int hPos = i/width;
			gem[i].Init(hPos==height-1 ? null : gem[i+width],
						hPos==0 ? null : gem[i-width],
						wPos==0 ? null : gem[i-1],
						wPos==width-1 ? null : gem[i+1],
						((hPos+1)*topRight_widthPos+wPos), ((hPos+1)*topRight_widthPos+wPos+1), (hPos*topRight_widthPos+wPos), (hPos*topRight_widthPos+wPos+1));
		}
	}

	/// <summary>
	/// gemPos holds cell indices, each in 0..width*height-1. The result has one array per traced
	/// loop, listing corner positions in walking order with the first point repeated at the end; an
	/// empty gemPos gives an empty result.
	/// </summary>
	public Vector3[][] GetLine(int[] gemPos) {
		List<int[]> lines = new List<int[]>(5);

		// Only isValid is reset here; the edge flags of unselected cells keep whatever earlier
		// calls left in them.
		for(int i=0; i<gem.Length; i++) {
			gem[i].SetInvalid();
		}
		for(int i=0; i<gemPos.Length; i++) {
			gem[gemPos[i]].SetValid();
		}
		// This pass runs only after every selected cell has all edges on, so an edge between two
		// selected cells is seen as on from both sides and cleared on both.
		for(int i=0; i<gemPos.Length; i++) {
			gem[gemPos[i]].RemoveNeighbourBorder();
		}
		// Copies each remaining outline edge onto the cell across it, so the walk can continue
		// along an edge seen from the outside cell, such as the left edge of the cell above.
		for(int i=0; i<gemPos.Length; i++) {
			gem[gemPos[i]].AddNeighbourBorder();
		}

		// Walking a loop clears its edges, so a later cell on the same loop returns null and only
		// cells with untouched edges start a new loop.
		for(int i=0; i<gemPos.Length; i++) {
			int[] newLine = gem[gemPos[i]].GetLine();
			if(newLine != null) {
				lines.Add(newLine);
			}
		}
		Vector3[][] returnPosition = new Vector3[lines.Count][];
		for(int i=0; i<returnPosition.Length; i++) {
			returnPosition[i] = new Vector3[lines[i].Length];
			for(int j=0; j<lines[i].Length; j++) {
				returnPosition[i][j] = pos[lines[i][j]];
			}
		}
		 
		return returnPosition;
	}

	/// <summary>
	/// One cell: four edge flags marking outline edges still to be walked, the neighbouring cells
	/// (null at the grid rim) and the indices of its corners in pos.
	/// </summary>
	private class Gem {
		bool isValid;
		bool isTopOn;
		bool isBottomOn;
		bool isLeftOn;
		bool isRightOn;

		Gem topGem;
		Gem bottomGem;
		Gem leftGem;
		Gem rightGem;

		int topLeftPos;
		int topRightPos;
		int bottomLeftPos;
		int bottomRightPos;

		public Gem() {

		}

		public void Init(Gem topGem, Gem bottomGem, Gem leftGem, Gem rightGem, 
						int topLeftPos, int topRightPos, int bottomLeftPos, int bottomRightPos) {
			this.topGem = topGem;
			this.bottomGem = bottomGem;
			this.leftGem = leftGem;
			this.rightGem = rightGem;

			this.topLeftPos = topLeftPos;
			this.topRightPos = topRightPos;
			this.bottomLeftPos = bottomLeftPos;
			this.bottomRightPos = bottomRightPos;
		}

		public void SetInvalid() {
			isValid = false;
		}

		public void SetValid() {
			isValid = true;
			isTopOn = true;
			isBottomOn = true;
			isLeftOn = true;
			isRightOn = true;
		}

		/// <summary>
		/// Clears an edge when this cell and the neighbour across it both have it on.
		/// </summary>
		public void RemoveNeighbourBorder() {
			if(isTopOn && topGem != null && topGem.isBottomOn) {
				SetToNotValid(FourDirection.Top);
			}
			if(isBottomOn && bottomGem != null && bottomGem.isTopOn) {
				SetToNotValid(FourDirection.Bottom);
			}
			if(isLeftOn && leftGem != null && leftGem.isRightOn) {
				SetToNotValid(FourDirection.Left);
			}
			if(isRightOn && rightGem != null && rightGem.isLeftOn) {
				SetToNotValid(FourDirection.Right);
			}
		}

		public void AddNeighbourBorder() {
			if(isTopOn) {
				if(topGem != null) topGem.isBottomOn = true;
			}
			if(isBottomOn) {
				if(bottomGem != null) bottomGem.isTopOn = true;
			}
			if(isLeftOn) {
				if(leftGem != null) leftGem.isRightOn = true;
			}
			if(isRightOn) {
				if(rightGem != null) rightGem.isLeftOn = true;
			}
		}
		
		/// <summary>
		/// Starts at the first edge still on, checked in the order top, bottom, left, right, and
		/// follows the outline until no connected edge is left; returns null when no edge is on.
		/// </summary>
		public int[] GetLine() {
			List<int> lines = new List<int>(150);

			if(isTopOn) {
				AddNextLinePortion(ref lines, FourDirection.Top);
			}
			else if(isBottomOn) {
				AddNextLinePortion(ref lines, FourDirection.Bottom);
			}
			else if(isLeftOn) {
				AddNextLinePortion(ref lines, FourDirection.Left);
			}
			else if(isRightOn) {
				AddNextLinePortion(ref lines, FourDirection.Right);
			}
			else {
				return null;
			}
			// Closes the polyline. Example with width 2, height 1, only cell 0 selected and cell
			// 1's flags off: start Top adds 3, the left edge adds 0, the bottom adds 1, and the
			// right edge finds no way on and adds 4, giving 3, 0, 1, 4, then 3.
			lines.Add(lines[0]);
			return lines.ToArray();
		}
		/// <summary>
		/// Marks edge fromLine as walked, then looks for the next edge at the end of this edge that
		/// is not preVertex, the last vertex added. It tries a turn into another edge of this cell
		/// first, then the same side of the neighbour straight ahead, then an edge of the cell
		/// across fromLine. Each step recurses, so the stack depth grows with the loop length.
		/// </summary>
		private void AddNextLinePortion(ref List<int> line, FourDirection fromLine) {
			SetToNotValid(fromLine);
			int preLineSize = line.Count;
			int preVertex = (line.Count==0) ? -1 : line[line.Count-1];

			switch(fromLine) {
			case FourDirection.Top:
				if(isLeftOn && preVertex != topLeftPos) {
					line.Add(topLeftPos);
					AddNextLinePortion(ref line, FourDirection.Left);
				}
				else if(isRightOn && preVertex != topRightPos) {
					line.Add(topRightPos);
					AddNextLinePortion(ref line, FourDirection.Right);
				}
				else if(rightGem != null && rightGem.isTopOn && preVertex != topRightPos) {
					line.Add(topRightPos);
					rightGem.AddNextLinePortion(ref line, FourDirection.Top);
				}
				else if(leftGem != null && leftGem.isTopOn && preVertex != topLeftPos) {
					line.Add(topLeftPos);
					leftGem.AddNextLinePortion(ref line, FourDirection.Top);
				}
				else if(topGem != null) {
					if(topGem.isLeftOn && preVertex != topLeftPos) {
						line.Add(topLeftPos);
						topGem.AddNextLinePortion(ref line, FourDirection.Left);
					}
					else if(topGem.isRightOn && preVertex != topRightPos) {
						line.Add(topRightPos);
						topGem.AddNextLinePortion(ref line, FourDirection.Right);
					}
				}
				break;
			case FourDirection.Bottom:
				if(isLeftOn && preVertex != bottomLeftPos) {
					line.Add(bottomLeftPos);
					AddNextLinePortion(ref line, FourDirection.Left);
				}
				else if(isRightOn && preVertex != bottomRightPos) {
					line.Add(bottomRightPos);
					AddNextLinePortion(ref line, FourDirection.Right);
				}
				else if(rightGem != null && rightGem.isBottomOn && preVertex != bottomRightPos) {
					line.Add(bottomRightPos);
					rightGem.AddNextLinePortion(ref line, FourDirection.Bottom);
				}
				else if(leftGem != null && leftGem.isBottomOn && preVertex != bottomLeftPos) {
					line.Add(bottomLeftPos);
					leftGem.AddNextLinePortion(ref line, FourDirection.Bottom);
				}
				else if(bottomGem != null) {
					if(bottomGem.isLeftOn && preVertex != bottomLeftPos) {
						line.Add(bottomLeftPos);
						bottomGem.AddNextLinePortion(ref line, FourDirection.Left);
					}
					else if(bottomGem.isRightOn && preVertex != bottomRightPos) {
						line.Add(bottomRightPos);
						bottomGem.AddNextLinePortion(ref line, FourDirection.Right);
					}
				}
				break;
			case FourDirection.Left:
				if(isTopOn && preVertex != topLeftPos) {
					line.Add(topLeftPos);
					AddNextLinePortion(ref line, FourDirection.Top);
				}
				else if(isBottomOn && preVertex != bottomLeftPos) {
					line.Add(bottomLeftPos);
					AddNextLinePortion(ref line, FourDirection.Bottom);
				}
				else if(topGem != null && topGem.isLeftOn && preVertex != topLeftPos) {
					line.Add(topLeftPos);
					topGem.AddNextLinePortion(ref line, FourDirection.Left);
				}
				else if(bottomGem != null && bottomGem.isLeftOn && preVertex != bottomLeftPos) {
					line.Add(bottomLeftPos);
					bottomGem.AddNextLinePortion(ref line, FourDirection.Left);
				}
				else if(leftGem != null) {
					if(leftGem.isTopOn && preVertex != topLeftPos) {
						line.Add(topLeftPos);
						leftGem.AddNextLinePortion(ref line, FourDirection.Top);
					}
					else if(leftGem.isBottomOn && preVertex != bottomLeftPos) {
						line.Add(bottomLeftPos);
						leftGem.AddNextLinePortion(ref line, FourDirection.Bottom);
					}
				}
				break;
			case FourDirection.Right:
				if(isTopOn && preVertex != topRightPos) {
					line.Add(topRightPos);
					AddNextLinePortion(ref line, FourDirection.Top);
				}
				else if(isBottomOn && preVertex != bottomRightPos) {
					line.Add(bottomRightPos);
					AddNextLinePortion(ref line, FourDirection.Bottom);
				}
				else if(topGem != null && topGem.isRightOn && preVertex != topRightPos) {
					line.Add(topRightPos);
					topGem.AddNextLinePortion(ref line, FourDirection.Right);
				}
				else if(bottomGem != null && bottomGem.isRightOn && preVertex != bottomRightPos) {
					line.Add(bottomRightPos);
					bottomGem.AddNextLinePortion(ref line, FourDirection.Right);
				}
				else if(rightGem != null) {
					if(rightGem.isTopOn && preVertex != topRightPos) {
						line.Add(topRightPos);
						rightGem.AddNextLinePortion(ref line, FourDirection.Top);
					}
					else if(rightGem.isBottomOn && preVertex != bottomRightPos) {
						line.Add(bottomRightPos);
						rightGem.AddNextLinePortion(ref line, FourDirection.Bottom);
					}
				}
				break;
			}

			// Nothing was added after this edge, so no continuation exists; the end of this edge
			// that is not the last vertex is appended instead.
			if(preLineSize == line.Count) {
				switch(fromLine) {
				case FourDirection.Top:
					if(line[line.Count-1] == topLeftPos) {
						line.Add(topRightPos);
					}
					else {
						line.Add(topLeftPos);
					}
					break;
				case FourDirection.Bottom:
					if(line[line.Count-1] == bottomLeftPos) {
						line.Add(bottomRightPos);
					}
					else {
						line.Add(bottomLeftPos);
					}
					break;
				case FourDirection.Left:
					if(line[line.Count-1] == topLeftPos) {
						line.Add(bottomLeftPos);
					}
					else {
						line.Add(topLeftPos);
					}
					break;
				case FourDirection.Right:
					if(line[line.Count-1] == topRightPos) {
						line.Add(bottomRightPos);
					}
					else {
						line.Add(topRightPos);
					}
					break;
				}
			}
			
		}

		/// <summary>
		/// Clears the edge on both cells that share it, so it cannot be walked again from either
		/// side.
		/// </summary>
		private void SetToNotValid(FourDirection dir) {
			switch(dir) {
			case FourDirection.Top:
				isTopOn = false;
				if(topGem != null) {
					topGem.isBottomOn = false;
				}
				break;
			case FourDirection.Bottom:
				isBottomOn = false;
				if(bottomGem != null) {
					bottomGem.isTopOn = false;
				}
				break;
			case FourDirection.Left:
				isLeftOn = false;
				if(leftGem != null) {
					leftGem.isRightOn = false;
				}
				break;
			case FourDirection.Right:
				isRightOn = false;
				if(rightGem != null) {
					rightGem.isLeftOn = false;
				}
				break;
			}
		}
	}
}
