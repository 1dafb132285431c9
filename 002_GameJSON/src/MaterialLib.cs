/*
 * Holds the scene's shared materials and texture-coordinate tables and exposes them as statics,
 * which Awake fills from inspector-assigned fields and from hard-coded pixel rectangles, so static
 * members that read instance or these tables need a MaterialLib to have woken first. SetMat puts
 * one texture from puzzleMats onto every puzzle material at once, including MiniGame.PuzzleGemM's
 * materials when they exist. Freeze, petrify and burning materials load from Resources on first
 * access and stay cached until Reset clears them. The GetUV helpers turn pixel rectangles or grid
 * cells into normalized UV coordinates used to build the tables.
 */
using UnityEngine;

public class MaterialLib: MonoBehaviour {
	/// <summary>
	/// Set by Awake to the most recently woken component; SetMat and Reset reach the textures and
	/// cached materials through it.
	/// </summary>
	public static MaterialLib instance;
	/// <summary>
	/// Per-instance, unlike the other UV tables; Awake fills it with four corners from GetUV.
	/// </summary>
	public Vector2[] comboUV;
	public static Material puzzleMat;
	public static Material puzzleAlpha35Mat;
	public static Material puzzleAlpha20Mat;
	public static Material iconMat;
	public static Material gamePlayMat;
	public static Material gamePlayMatWithColor;
	public static Material shadowMatWithColor;

	/// <summary>
	/// Inspector slots that Awake copies into the matching static fields.
	/// </summary>
	public Material puzzleMat_;
	public Material puzzleAlpha35Mat_;
	public Material puzzleAlpha20Mat_;
	public Material iconMat_;
	public Material gamePlayMat_;
	public Material gamePlayMatWithColor_;
	public Material shadowMatWithColor_;

	public Texture2D[] puzzleMats;

	public Material alternativeActiveSkillReadyMat;
	/// <summary>
	/// id indexes puzzleMats and must be in range; the null check covers only PuzzleGemM.mat, so
	/// splittedMat and hightLightMat are written whenever mat is set.
	/// </summary>
	public static void SetMat(int id) {
		puzzleMat.mainTexture = instance.puzzleMats[id];
		puzzleAlpha20Mat.mainTexture = instance.puzzleMats[id];
		puzzleAlpha35Mat.mainTexture = instance.puzzleMats[id];
		if (MiniGame.PuzzleGemM.mat != null) {
			MiniGame.PuzzleGemM.mat.mainTexture = instance.puzzleMats[id];
			MiniGame.PuzzleGemM.splittedMat.mainTexture = instance.puzzleMats[id];
			MiniGame.PuzzleGemM.hightLightMat.mainTexture = instance.puzzleMats[id];
		}
	}

	private Material _freezeMat;
	public Material freezeMat {
		get {
			// Loaded once and reused; Reset nulls this cache, so the next access loads again.
			if (_freezeMat == null) {
				_freezeMat = (Material)Resources.Load ("activeSkillResources/enemyFreezeMat");
			}
			return _freezeMat;
		}
	}
	private Material _petrifyMat;
	public Material petrifyMat {
		get {
			if (_petrifyMat == null) {
				_petrifyMat = (Material)Resources.Load ("activeSkillResources/enemyPetrifyMat");
			}
			return _petrifyMat;
		}
	}
	private Material _burningMat;
	public Material burningMat {
		get {
			if (_burningMat == null) {
				_burningMat = (Material)Resources.Load ("activeSkillResources/burningMat");
			}
			return _burningMat;
		}
	}

	void Awake () {
		instance = this;
		puzzleMat = puzzleMat_;
		puzzleAlpha35Mat = puzzleAlpha35Mat_;
		puzzleAlpha20Mat = puzzleAlpha20Mat_;
		iconMat = iconMat_;
		gamePlayMat = gamePlayMat_;
		gamePlayMatWithColor = gamePlayMatWithColor_;
		shadowMatWithColor = shadowMatWithColor_;
		// Fills gem slots 1 to 8 from a 4 by 4 grid of quarter-size cells, leaving slot 0 null;
		// slots 1 to 4 take columns 0 to 3 of the row at 3/4 for level 1 and 1/4 for level 2, so
		// slot 3 uses x 2/4.
		for (int i = 1; i < 5; i++) {
			lv1GemUV[i] = MathLib.FindUV(new Float4((i - 1) / 4f, 3f / 4f, 1f / 4f, 1f / 4f));
			lv2GemUV[i] = MathLib.FindUV(new Float4((i - 1) / 4f, 1f / 4f, 1f / 4f, 1f / 4f));
		}
		// Slots 5 to 8 repeat the four columns in the rows at 2/4 and 0, so slot 6 uses x 1/4.
		for (int i = 5; i < 9; i++) {
			lv1GemUV[i] = MathLib.FindUV(new Float4((i - 5) / 4f, 2f / 4f, 1f / 4f, 1f / 4f));
			lv2GemUV[i] = MathLib.FindUV(new Float4((i - 5) / 4f, 0, 1f / 4f, 1f / 4f));
		}
		// Clone copies only the outer arrays: replacing an entry of lv1GemUV or lv2GemUV later
		// leaves these copies intact, but editing an inner Vector2 array changes both.
		orilv1GemUV = (Vector2[][])lv1GemUV.Clone();
		orilv2GemUV = (Vector2[][])lv2GemUV.Clone();

		shadowUV = new V2Array[6];
		// Shadow rectangles are measured on a 512-pixel texture, so GetUV normalizes by 512
		// instead of its default 1024.
		shadowUV[0] = new V2Array(GetUV(451, 440, 83, 20, 512));
		shadowUV[1] = new V2Array(GetUV(424, 405.5f, 128, 30, 512));
		shadowUV[2] = new V2Array(GetUV(358, 363, 164, 40, 512));
		shadowUV[3] = new V2Array(GetUV(135.5f, 378, 247, 48, 512));
		shadowUV[4] = new V2Array(GetUV(171, 429, 329, 48, 512));
		shadowUV[5] = new V2Array(GetUV(254.5f, 482, 494, 49, 512));

		shadowWidth = new float[6];
		shadowWidth[0] = 0.1296875f;
		shadowWidth[1] = 0.2f;
		shadowWidth[2] = 0.25625f;
		shadowWidth[3] = 0.3859375f;
		shadowWidth[4] = 0.5140625f;
		shadowWidth[5] = 0.771875f;
		shadowHeight = new float[6];
		shadowHeight[0] = 0.020833334f;
		shadowHeight[1] = 0.020833334f;
		shadowHeight[2] = 0.041666668f;
		shadowHeight[3] = 0.05f;
		shadowHeight[4] = 0.05f;
		shadowHeight[5] = 0.051041666f;

		shadowWidthGamePlay = new float[6];
		shadowWidthGamePlay[0] = 0.114430144f;
		shadowWidthGamePlay[1] = 0.1764706f;
		shadowWidthGamePlay[2] = 0.22610295f;
		shadowWidthGamePlay[3] = 0.34053308f;
		shadowWidthGamePlay[4] = 0.45358455f;
		shadowWidthGamePlay[5] = 0.68106616f;
		shadowHeightGamePlay = new float[6];
		shadowHeightGamePlay[0] = 0.018382354f;
		shadowHeightGamePlay[1] = 0.018382354f;
		shadowHeightGamePlay[2] = 0.036764707f;
		shadowHeightGamePlay[3] = 0.04411765f;
		shadowHeightGamePlay[4] = 0.04411765f;
		shadowHeightGamePlay[5] = 0.045036763f;
		// GetUVArray splits one region into a 2-wide by 6-high grid of 12 row-major cells and the
		// skill70 region into 2 by 3, or 6 cells; both come before the hand-listed icons, so each
		// icon's index depends on this order.
		iconUV = GetUVArray (2, 6, MathLib.TransformUV(GetUV (844, 326, 128, 384)));
		skill70IconUV = GetUVArray (2, 3, MathLib.TransformUV(GetUV (701, 409, 128, 192)));
		iconUV = ArrayLib.Merge (iconUV, skill70IconUV);
		// Entries with height -1 come out square, because GetUV then uses the width; the all-zero
		// entry collapses to the single point (0, 1), because the y flip maps 0 to the full
		// texture width.
		iconUV = ArrayLib.Merge (iconUV, new V2Array[] {
			new V2Array(GetUV( 942, 223.5f, 60, 63 ) ),//51
			new V2Array(GetUV( 942.5f, 286, 57, 58 ) ),//52
			new V2Array(GetUV( 945.26f, 354.99f, 62.11f, 58.04f ) ),//53
			new V2Array(GetUV( 944.86f, 410.44f, 47.72f, 51.13f ) ),//54
			new V2Array(GetUV( 940.92f, 472.75f, 47.84f, 44.5f ) ),//55
			new V2Array(GetUV( 827.5f, 986, 48, 48 ) ),//56
			new V2Array(GetUV( 885, 988, 48, 48 ) ),//57
			new V2Array(GetUV( 0,0,0,0)),//58
			new V2Array(GetUV( 779.5f, 987, 48, 48 ) ),//59
			new V2Array(GetUV( 415.5f, 443.5f, 88, 88 ) ),//60
			new V2Array(GetUV( 415.5f, 350.5f, 88, 88 ) ),//61
			new V2Array(GetUV( 410.5f, 255.5f, 88, 88 ) ),//62
			new V2Array(GetUV( 569.5f, 784, 62, 62) ),//63
			new V2Array(GetUV( 697.5f, 786.5f, 62, 62 ) ),//64
			new V2Array(GetUV( 659.5f, 720.5f, 62, 62 ) ),//65
			new V2Array(GetUV( 595.5f, 719.5f, 62, 62 ) ),//66
			new V2Array(GetUV( 633.5f, 785.5f, 62, 62 ) ),//67
			new V2Array(GetUV( 531.5f, 718.5f, 62, 62 ) ),//68
			new V2Array(GetUV( 782.5f, 721.5f, 60, 60 ) ),//69
			new V2Array(GetUV( 824.5f, 785.5f, 60, 60 ) ),//70
			new V2Array(GetUV( 905.5f, 740.5f, 60, 60 ) ),//71
			new V2Array(GetUV( 721.5f, 720.5f, 62, 62 ) ),//72
			new V2Array(GetUV( 843.5f, 721.5f, 60, 60 ) ),//73
			new V2Array(GetUV( 760.5f, 785.5f, 60, 60 ) ),//74
			new V2Array(GetUV( 727.5f, 921, 59, -1 ) ),//75
			new V2Array(GetUV( 667, 990, 59, -1 ) ),//76
			new V2Array(GetUV( 530, 952.5f, 57, -1 ) ),//77
			new V2Array(GetUV( 883.5f, 487.5f, 58, 58 ) ),//78
			new V2Array(GetUV( 738, 485, 65, 65 ) ),//79
			new V2Array(GetUV( 85.5f, 953, 53, 53 ) ),//healHP28
			new V2Array(GetUV( 28.5f, 953, 53, 53 ) ),//healStatus29
			new V2Array(GetUV( 142.5f, 954, 53, 53 ) ),//changeRow
			new V2Array(GetUV( 202.5f, 954, 53, 53 ) ),//firstAttack
			new V2Array(GetUV( 259.5f, 953, 53, 53 ) ),//dungeonUTurn
			new V2Array(GetUV( 83.5f, 842.5f, 52, 52 ) ),//res heal 34
			new V2Array(GetUV( 31.5f, 839.5f, 54, 54 ) ),//bound 35
			new V2Array(GetUV( 134, 843, 55, 55 ) ),
			new V2Array(GetUV( 975, 717.5f, 62, 62) ),
			new V2Array(GetUV( 188,843, 48.5f, 48.5f)),
			new V2Array(GetUV(566, 844, 51, -1)),//40
			new V2Array(GetUV(791, 858, 51, -1)),//41
			new V2Array(GetUV(987, 786, 51, -1)),//42
			new V2Array(GetUV(736, 854, 51, -1)),//43
			new V2Array(GetUV(680, 845, 51, -1)),//44
			new V2Array(GetUV(623, 843, 51, -1)),//45
			new V2Array(GetUV(917.5f, 815, 61, 61)),//46
			new V2Array(GetUV(852.5f, 857.5f, 57, -1)),//47
			new V2Array(GetUV(244.5f, 841.5f, 56, -1)),//48
			new V2Array(GetUV(593.5f, 952.5f, 56, -1)),//49
			new V2Array(GetUV(319.5f, 953, 53, -1)),//50
			new V2Array(GetUV(389.5f, 953, 65, -1)),//51
			new V2Array(GetUV(461, 955, 66, -1)),//52
			new V2Array(GetUV(496.5f, 253, 63, -1)),//53
			new V2Array(GetUV(508.5f, 329, 66, -1)),//54
			new V2Array(GetUV(726.5f, 258.5f, 88, -1)),//55
			new V2Array(GetUV(511.5f, 479, 59, -1)),//56
			new V2Array(GetUV(106.5f, 777, 65, -1)),//57
			new V2Array(GetUV(36.5f, 776, 65, -1)),//58
			new V2Array(GetUV(172.5f, 777, 65, -1)),//59
			new V2Array(GetUV(305.5f, 776, 65, -1)),//60
			new V2Array(GetUV(238.5f, 776, 65, -1))//61
			});
		// These rectangles use the default 1024-pixel texture size.
		comboUV = GetUV (246, 752.5f, 490, 109);
		handIconUV = GetUV( 967.5f, 119, 79, 117 );
		handClockIconUV = GetUV (848, 27, 32, 40);
		handTimeBarUV = GetUV( 691.5f, 30, 97, 16 );
		// The time-bar coordinates are replaced by their MathLib.ToTKUV conversion, so readers
		// only ever see the converted form.
		handTimeBarUV = MathLib.ToTKUV (handTimeBarUV);
		handTimeBarInnerUV = GetUV( 693.5f, 9.5f, 89, 9 );
		handTimeBarInnerUV = MathLib.ToTKUV(handTimeBarInnerUV);
		shadow4UV = GetUV( 242.5f, 107, 481, 68 );
		shadow3UV = GetUV( 175, 172.5f, 328, 53 );
		shadow2UV = GetUV(  119, 219.5f, 218, 33 );
		shadow1UV = GetUV( 101, 257, 176, 32 );
		tutorHandUV = GetUV (786, 48.5f, 57, 84);
	}


	/// <summary>
	/// Nine slots each; Awake fills 1 to 8 and leaves index 0 null, and the ori copies keep the
	/// arrays Awake produced.
	/// </summary>
	public static Vector2[][] lv1GemUV = new Vector2[9][];
	public static Vector2[][] lv2GemUV = new Vector2[9][];
	public static Vector2[][] orilv1GemUV = new Vector2[9][];
	public static Vector2[][] orilv2GemUV = new Vector2[9][];

	public static V2Array[] iconUV;
	public static V2Array[] skill70IconUV;

	public static Vector2[] handIconUV;
	public static Vector2[] handTimeBarUV;
	public static Vector2[] handTimeBarInnerUV;
	public static Vector2[] handClockIconUV;

	public static Vector2[] shadow4UV;
	public static Vector2[] shadow3UV;
	public static Vector2[] shadow2UV;
	public static Vector2[] shadow1UV;

	public static V2Array[] shadowUV;//一列一列的
	public static float[] shadowWidth;
	public static float[] shadowHeight;

	public static float[] shadowWidthGamePlay;
	public static float[] shadowHeightGamePlay;

	public static Vector2[] tutorHandUV;

	public static Material[] playerMonsterMat = new Material[6];

	/// <summary>
	/// Sets horizontal tiling so the texture's aspect ratio fits the renderer's bounds: a 256 by
	/// 128 texture on square bounds gives x scale (128/256)/(1/1) = 0.5, with y fixed at 1. It
	/// edits sharedMaterial, so every renderer using that material changes too.
	/// </summary>
	public static void SetMaterialScale(Renderer r, float texWidth, float texHeight) {
		r.sharedMaterial.mainTextureScale = new Vector2(texHeight / texWidth / (r.bounds.size.y / r.bounds.size.x), 1);
	}

	/// <summary>
	/// Same scale as above, applied to the named texture property instead of the main texture.
	/// </summary>
	public static void SetMaterialScale(Renderer r, string texName, float texWidth, float texHeight) {
		r.sharedMaterial.SetTextureScale(texName, new Vector2(texHeight / texWidth / (r.bounds.size.y / r.bounds.size.x), 1));
	}

	/// <summary>
	/// Needs instance to be set; clears only the lazily loaded materials and leaves the static
	/// tables untouched.
	/// </summary>
	public static void Reset() {
		instance._freezeMat = null;
		instance._petrifyMat = null;
		instance._burningMat = null;
	}


	/// <summary>
	/// Returns width*height grid cells in row-major order at index j*width+i, each as (i/width,
	/// j/height, 1/width, 1/height): for width 2 and height 3, index 5 is i 1, j 2, giving (0.5,
	/// 0.667, 0.5, 0.333).
	/// </summary>
	public static Float4[] GetUV(int width, int height) {
		Float4[] uv = new Float4[height * width];
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				uv[j * width + i] = new Float4((float)i / width, (float)j / height, 1f / width, 1f / height);
			}
		}
		return uv;
	}

	/// <summary>
	/// Takes a pixel rectangle by centre and size, with y measured from the top, and returns
	/// corners in the order min-x/min-y, min-x/max-y, max-x/max-y, max-x/min-y, dividing both axes
	/// by textureWidth, so the texture is treated as square. Example: centre (512, 256), width 128
	/// and texture 1024 flip y to 768 and give x from 0.4375 to 0.5625 and y from 0.6875 to 0.8125.
	/// </summary>
	public static Vector2[] GetUV(float centerX, float centerY, float width, float height = -1, float textureWidth = 1024) {
		if (height < 0) {
			height = width;
		}
		centerY = textureWidth - centerY;
		return new Vector2[4] {//按Vector2生成的方向来标，因为unity的Raw Image坐标系是反过来的才这样的
			new Vector2((centerX - width / 2) / textureWidth, (centerY - height / 2) / textureWidth),
			new Vector2((centerX - width / 2) / textureWidth, (centerY + height / 2) / textureWidth),
			new Vector2((centerX + width / 2) / textureWidth, (centerY + height / 2) / textureWidth),
			new Vector2((centerX + width / 2) / textureWidth, (centerY - height / 2) / textureWidth)
		};

	}

	/// <summary>
	/// Splits withinUV into numWidth by numHeight cells in row-major order at index j*numWidth+i;
	/// each cell is built in the unit square by MathLib.FindUV and then mapped into withinUV by
	/// FindUVInsideUV.
	/// </summary>
	public static V2Array[] GetUVArray(int numWidth, int numHeight, Float4 withinUV) {
		V2Array[] arr = new V2Array[numHeight * numWidth];
		for (int i = 0; i < numWidth; i++) {
			for (int j = 0; j < numHeight; j++) {
				arr[j * numWidth + i] = new V2Array(MathLib.FindUVInsideUV(MathLib.FindUV(new Float4(
					((float)i) / numWidth, //orig center x
					((float)j) / numHeight, //orig center y
					1f / numWidth, //orig width
					1f / numHeight //orig height
				)), withinUV));
			}
		}
		return arr;
	}

	public static void GetUVWithinUV(Float4 inner, Float4 middle) {

	}

	public Material canUseActiveSkillIndicator_Mat;
	public Material playerIconAttack_Mat;
	public Material activeSkillJustReadyIndicator_Mat;
}
