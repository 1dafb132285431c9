/*
 * Shatters a runestone mesh into a 5 × 5 grid of small pieces and flings them apart.
 * initSplitEffect must run first. It splits the source with ModifyMesh.Split, shrinks and randomly
 * tilts the 25 pieces, hides them, caches their meshes and prepares the explode animation with the
 * piece speed and time. Split then stacks every piece at the source's position and gives each its
 * own cell of the texture. It shows the pieces and hides the source, hooks the animation's update
 * into UpdateControl.myEvent and schedules its end after the given duration with a destroy action.
 */
using UnityEngine;

public class Runes_Furnace_MeltDowner : iMonoBehaviour
{
	public GameObject meshToMeltDowner_GO;
	public Animate_Vibrate animateVibrate;

	public Mesh[] m;
	public Transform[] splittedPieces_T;
	public GameObject[] splittedPieces_GO;
	public Mesh[] splittedPieces_Mesh;


	private const float smallRunestoneSize = 0.4f;
	private float pieceSpeed = -48f; 
	private float pieceTime = 2f;
	/// <summary>
	/// The piece count is this factor squared, 5 × 5 = 25.
	/// </summary>
	private int numberOfPieceFactor = 5; 

	private AnimateOnce_ConstVelocitys spitAnimate;

	public void initSplitEffect ()
	{
		int rows = this.numberOfPieceFactor * this.numberOfPieceFactor;

		this.m = new Mesh[rows];
		this.splittedPieces_GO = new GameObject[rows];
		this.splittedPieces_Mesh = new Mesh[rows];

		for (int i = 0; i < rows; i++)
		{
			// Every entry reads the source object's MeshFilter.mesh.
			this.m[i] = this.meshToMeltDowner_GO.GetComponent<MeshFilter>().mesh;
		}

		this.splittedPieces_T = ModifyMesh.Split(this.meshToMeltDowner_GO.transform, this.numberOfPieceFactor, this.numberOfPieceFactor, this.meshToMeltDowner_GO.GetComponent<Renderer>().material, MathLib.TransformUV(new Vector2[]
		{
			new Vector2(0.25f, 0.25f),
			new Vector2(0.75f, 0.25f),
			new Vector2(0.25f, 0.75f),
			new Vector2(0.75f, 0.75f)
		}), -1f);

		for (int j = 0; j < rows; j++)
		{
			// Pieces are scaled to 0.4 on every axis.
			this.splittedPieces_T[j].localScale = new Vector3(smallRunestoneSize, smallRunestoneSize, smallRunestoneSize);
			// Each axis gets a random tilt from 0 to 30 degrees.
			this.splittedPieces_T[j].eulerAngles = new Vector3(30f * UnityEngine.Random.value, 30f * UnityEngine.Random.value, 30f * UnityEngine.Random.value);
			this.splittedPieces_GO[j] = this.splittedPieces_T[j].gameObject;
			// Pieces stay hidden until Split.
			this.splittedPieces_GO[j].SetActive(false);
			this.splittedPieces_Mesh[j] = this.splittedPieces_GO[j].GetComponent<MeshFilter>().mesh;
		}

		this.spitAnimate = AniLib.Animate2DExplodeInit(this.splittedPieces_T, this.pieceSpeed, this.pieceTime);
	}

	public void Split (float animationDuration)
	{
		int numRunestonePieces = this.numberOfPieceFactor * this.numberOfPieceFactor;

		Vector2[][] pieceUVs = this.generateRunePieceUV();
		
		for (int i = 0; i < numRunestonePieces; i++)
		{
			// All pieces start at the source's world position and spread out from there.
			this.splittedPieces_T[i].position = this.meshToMeltDowner_GO.transform.position;

			this.splittedPieces_Mesh[i].uv = pieceUVs[i];
			this.splittedPieces_GO[i].SetActive(true);
		}
		// The source is hidden so that only the pieces are visible.
		this.meshToMeltDowner_GO.SetActive(false);

		UpdateControl.myEvent += new VoidDelegate(this.spitAnimate.UpdatePosition);
		this.spitAnimate.updateFunction = new VoidDelegate(this.spitAnimate.UpdatePosition);
		this.spitAnimate.CreateEnd(animationDuration, AniEndAction.DESTROY_GAMEOBJECT, null);



	}


	/// <summary>
	/// Piece index is i × 5 + j, and each cell is 0.2 on a side: i 1 and j 3 give index 8 and the
	/// values (0.2, 0.6, 0.2, 0.2) passed to FindUV.
	/// </summary>
	private Vector2[][] generateRunePieceUV()
	{
		int numRunestonePieces = this.numberOfPieceFactor * this.numberOfPieceFactor;

		Vector2[][] pieceUVs = new Vector2[numRunestonePieces][];

		for (int i = 0; i < this.numberOfPieceFactor; i++)
		{
			for (int j = 0; j < this.numberOfPieceFactor; j++)
			{
				pieceUVs[i * this.numberOfPieceFactor + j] = MathLib.FindUV(new Float4((float)i / (float)this.numberOfPieceFactor, (float)j / (float)this.numberOfPieceFactor, 1f / (float)this.numberOfPieceFactor, 1f / (float)this.numberOfPieceFactor));
			}
		}

		return pieceUVs;
	}
}
