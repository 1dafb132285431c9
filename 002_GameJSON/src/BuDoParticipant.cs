/*
 * Draws one tournament entrant's bracket path as a growing line. Init copies the LineRenderer's
 * authored vertices, shows the prefix matching the entrant's win count and works out how many
 * segments an advance adds. ParticipantAdvancement adds a temporary two-point line and flags the
 * start; Update then extends it segment by segment at a fixed speed. When every segment is drawn,
 * Update swaps in the longer prefix, hides the temporary line and sets completeAnim. Init must run
 * before ParticipantAdvancement, since Update reads the arrays Init fills.
 */
using UnityEngine;
using System.Collections.Generic;
using GameJSON;
using System.IO;
using System.Linq;

public class BuDoParticipant : MonoBehaviour
{
	public TextContent displayTitle_TC;
	public LineRenderer path;

	public bool isAdvancing;
	public bool isNewLine;
	public int winCount;

	private Vector3[] origVecOfVertices;
	private Vector3[] newLineVertexCountFrom;
	private Vector3[] newLineVertexCountTo;
	public bool completeAnim;

	//line anim
	float lineDrawSpeed = 500f;
	private LineRenderer tempLineRender;
	private Vector3 origin, destination;
	private float dist, counter; 
	private int currVertex;
	private int N;

	private Floor _floor;

	//Path advancement
	Dictionary<int, int[]> pathAdvanceDict = new Dictionary<int, int[]>
	{
		{ 0, new int[] {0, 1, 2} },
		{ 1, new int[] {2, 3, 4} },
		{ 2, new int[] {4, 5} },
		{ 3, new int[] {5, 6} },
	};

	//WinCount +1 first index 0 for base
	List<int> winCountPathFromVerticesCountList = new List<int>() { 0, 3, 5, 6, 7 };
	/// <summary>
	/// Indexed by winCount: the previous list gives how many authored vertices show before an
	/// advance, this one how many after. winCount 1 goes from 3 to 5, and winCount 4 stays at 7.
	/// </summary>
	List<int> winCountPathToVerticesCountList = new List<int>() { 3, 5, 6, 7, 7 };

	//Data
	public GameJSON.BuDoFloorInfo _buDoFloorInfo;
	void Update()
	{
		//Path anim;;
		if (isAdvancing)
		{
			if (isNewLine)
			{
				//out
				newLineVertexCountFrom = new Vector3[winCountPathFromVerticesCountList[winCount]+ currVertex];
				// Each new segment shows the first from-count plus currVertex vertices; the
				// temporary line then grows from the last shown vertex to the next. With nothing
				// shown yet (winCount 0, first step), origin clamps to index 0, the segment has
				// zero length and passes at once.
				System.Array.Copy(origVecOfVertices, 0, newLineVertexCountFrom, 0, newLineVertexCountFrom.Length);
				path.positionCount = newLineVertexCountFrom.Length;
				path.SetPositions(newLineVertexCountFrom);

				//line
				origin = origVecOfVertices[newLineVertexCountFrom.Length - 1 < 0 ? 0 : newLineVertexCountFrom.Length - 1];
				destination = origVecOfVertices[newLineVertexCountFrom.Length];
				dist = Vector3.Distance(origin, destination);
				tempLineRender.SetPosition(0, origin);
				tempLineRender.SetPosition(1, origin);

				isNewLine = false;
			}

			// Grows by 500 units a second along the segment, so a 250-unit segment takes about
			// half a second.
			if (counter < dist)
			{
				counter += lineDrawSpeed * Time.deltaTime;

				var pointA = origin;
				var pointB = destination;

				Vector3 pointAlongLine = counter * Vector3.Normalize(pointB - pointA) + pointA;
				tempLineRender.SetPosition(1, pointAlongLine);
			}
			else
			{
				//Line advance
				if (currVertex < N - 1)
				{
					// With winCount 1 (N = 2) this runs once: the segment from vertex 2 to 3 is
					// drawn, then 3 to 4, then the final branch.
					isNewLine = true;
					isAdvancing = true;
					currVertex += 1;
					counter = 0;
				}
				else //final
				{
					// Final step: path takes the whole target prefix, rounded caps return and the
					// temporary line is hidden.
					isNewLine = false;
					isAdvancing = false;

					//line merge
					path.positionCount = newLineVertexCountTo.Length;
					path.SetPositions(newLineVertexCountTo);
					path.numCapVertices = 90;
					tempLineRender.gameObject.SetActive(false);
					completeAnim = true;
				}
			}
		}
	}

	public void Init(GameJSON.BuDoFloorInfo buDoFloorInfo)
	{
		completeAnim = true;
		path.enabled = true;

		//pull the real one
		origVecOfVertices = new Vector3[path.positionCount];
		path.GetPositions(origVecOfVertices);

		_buDoFloorInfo = buDoFloorInfo;
		displayTitle_TC.Text = "???";


		// Title stays "???" unless the floor id is known, which gives the floor name or, for id
		// -1, displayName; an unknown floor with entry id 0 also uses displayName.
		if (Game.database.floors.ContainsKey(_buDoFloorInfo.floorId))
		{
			_floor = Game.database.floors[_buDoFloorInfo.floorId];
			displayTitle_TC.Text = (_buDoFloorInfo.floorId == -1 ? _buDoFloorInfo.displayName : _floor.name);
		}
		else if (_buDoFloorInfo.id == 0)
		{
			displayTitle_TC.Text = _buDoFloorInfo.displayName;
		}

		//what win count this participant has earned
		winCount = _buDoFloorInfo.winCount;

		//copy from orig path to prepare the area to be in line render
		newLineVertexCountFrom = new Vector3[winCountPathFromVerticesCountList[winCount]];
		// Both arrays are prefixes of the authored vertices. N is the number of segments an
		// advance draws: winCount 1 shows 3, targets 5, so N = 2.
		newLineVertexCountTo = new Vector3[winCountPathToVerticesCountList[winCount]];
		System.Array.Copy(origVecOfVertices, 0, newLineVertexCountFrom, 0, newLineVertexCountFrom.Length);
		System.Array.Copy(origVecOfVertices, 0, newLineVertexCountTo, 0, newLineVertexCountTo.Length);

		path.positionCount = newLineVertexCountFrom.Length;
		path.SetPositions(newLineVertexCountFrom);

		//Anim assist
		N = winCountPathToVerticesCountList[winCount] - winCountPathFromVerticesCountList[winCount];
	}

	public void ParticipantAdvancement()
	{
		//Start new path
		path.numCapVertices = 1;
		GameObject line = new GameObject("line_GO");
		line.transform.parent = gameObject.transform;
		line.transform.localPosition = Vector3.zero;
		line.transform.localScale = Vector3.one;

		// Width 13 and the path's material make the growing line look like the path; local space
		// keeps it aligned with the path's vertices.
		tempLineRender = line.AddComponent<LineRenderer>();
		tempLineRender.positionCount = 2;
		tempLineRender.startWidth = 13;
		tempLineRender.endWidth = 13;
		tempLineRender.material = path.material;
		tempLineRender.useWorldSpace = false;

		//Start anim
		completeAnim = false;
		isAdvancing = true;
		isNewLine = true;
		currVertex = 0;
	}
}
