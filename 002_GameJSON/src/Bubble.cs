/*
 * Drives one bubble. CreateBubble loads the Bubble prefab and stores the rune-stone material in a
 * static field that every bubble shares. ChangeStone then builds a temporary quad from that
 * material, using a UV entry picked from a MaterialLib table by the element's index. It takes the
 * quad's mesh and material and destroys the quad. The element and plus flag chosen there set the
 * score GetScore reports, and in PlayEffect they pick the particle gradient and decide whether
 * effect sizes are enlarged. ResetShader and ChangeFadeWhiteMaterial act on the renderer cached by
 * ChangeStone, so ChangeStone must run first.
 */
using UnityEngine;

public class Bubble : MonoBehaviour
{
	public Element.ID element;
	public int elementNumber;
	private bool isPlus;
	public GameObject stone;
	/// <summary>
	/// World width of one bubble, shared by all bubbles and overwritten by every InitialSize call.
	/// </summary>
	public static float size;
	/// <summary>
	/// Set by CreateBubble and read by ChangeStone, so it stays null until a bubble has been
	/// created.
	/// </summary>
	private static Material _runestoneMaterial;
	private Shader normalShader;
	private Shader monoShader;
	private Material stoneMRMaterial;
	public MeshRenderer stoneMR;

	public Material fadeWhiteMaterial;
	public ParticleSystem bubbleEffect;
	public ParticleSystem[] changeColorList;
	public ParticleSystem[] change_1StartSize;
	public float[] change_1SizeValues;
	public ParticleSystem[] change_2StartSize;
	public Vector2[] change_2SizeValues;
	public float sinValue;

	/// <summary>
	/// ChangeStone copies either baseStoneScore or plusStoneScore into score, so InitialScore only
	/// affects stones changed after it is called.
	/// </summary>
	private int score = 800;
	private int baseStoneScore = 800;
	private int plusStoneScore = 2000;
	/// <summary>
	/// Opaque white, reapplied on every ChangeStone so a colour set earlier does not carry over.
	/// </summary>
	private Color c = new Color(1, 1, 1, 1);
	public float normalEffectSize = 1;
	/// <summary>
	/// Multiplier applied to plus bubbles' particle start sizes; for example, 0.5 becomes 0.9.
	/// </summary>
	public float bigEffectSize = 1.8f;

	public void ChangeStone(Element.ID element, bool monoMode = false, bool plusMode = false)
	{
		this.element = element;
		elementNumber = (int)element;
		// Both arguments are ints, so this is the integer overload and yields whole numbers from 0
		// to 359.
		sinValue = Random.Range(0, 360);

		GameObject G;
		if (plusMode)
		{
			G = CreateRect.Create(0.8f / 2.0f, _runestoneMaterial, MaterialLib.orilv2GemUV[(int)element]);
			score = plusStoneScore;
			isPlus = true;
		}
		else
		{
			// Plus stones index the lv2 UV table and normal stones the lv1 table, both by the
			// element's integer value.
			G = CreateRect.Create(0.8f / 2.0f, _runestoneMaterial, MaterialLib.orilv1GemUV[(int)element]);
			score = baseStoneScore;
			isPlus = false;
		}

		// These caches are filled only on the first call, so later calls keep the first quad's
		// shader and material and only the mesh changes.
		if (normalShader == null)
		{
			normalShader = G.GetComponent<MeshRenderer>().material.shader;
		}

		if (monoShader == null)
		{
			monoShader = Shader.Find("Eltator/GreyScale");
		}

		if (stoneMR == null)
		{
			stoneMR = stone.GetComponent<MeshRenderer>();
		}

		if (stoneMRMaterial == null)
		{
			stoneMRMaterial = G.GetComponent<MeshRenderer>().material;
		}

		// Reassigned on every call, which also replaces the material set by
		// ChangeFadeWhiteMaterial.
		stoneMR.material = stoneMRMaterial;

		if (monoMode)
		{
			stoneMR.material.shader = monoShader;
		}
		else
		{
			ResetShader();
		}

		stone.GetComponent<MeshRenderer>().material.color = c;
		stone.GetComponent<MeshFilter>().mesh = G.GetComponent<MeshFilter>().mesh;
		// The temporary quad is only a source for the mesh and material and is removed at once.
		Destroy(G);
	}

	public void SetPosition(float x, float y, float z = 0)
	{
		this.gameObject.transform.SetPositionAndRotation(new Vector3(x, y, z), Quaternion.identity);
	}

	public void InitialSize(float camera_width, float stoneCameraProportion)
	{
		float stoneWidth = gameObject.GetComponent<SpriteRenderer>().bounds.size.x;

		// Example: camera width 10, proportion 5 and sprite width 0.5 give scale 4, making the
		// bubble 2 units wide.
		float scale = camera_width / (stoneWidth * stoneCameraProportion);
		gameObject.transform.localScale = new Vector3(scale, scale, -1);

		size = camera_width / stoneCameraProportion;
	}

	public static Bubble CreateBubble(Material runestoneMaterial)
	{
		_runestoneMaterial = runestoneMaterial;

		GameObject G = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Bubble"), new Vector3(0, 0, 0), Quaternion.identity);
		Bubble bu = G.GetComponent<Bubble>();

		//加入layer 方便算出touchpoint和stone座標
		bu.gameObject.layer = 8;
		return bu;
	}

	public int GetScore()
	{
		return this.score;
	}

	public void ResetShader()
	{
		stoneMR.material.shader = normalShader;
	}

	public void ChangeFadeWhiteMaterial()
	{
		stoneMR.material = fadeWhiteMaterial;
	}

	public void InitialScore(int baseStoneScore, int plusStoneScore)
	{
		this.baseStoneScore = baseStoneScore;
		this.plusStoneScore = plusStoneScore;
	}

	public void PlayEffect()
	{
		ChangeEffectColor();
		// change_1SizeValues is read with the same index, so it needs at least as many entries as
		// change_1StartSize.
		for (int effectIndex = 0; effectIndex < this.change_1StartSize.Length; effectIndex++)
		{
			ParticleSystem PS = change_1StartSize[effectIndex];
			PS.startSize = change_1SizeValues[effectIndex];
			if (isPlus)
				PS.startSize *= bigEffectSize;
		}

		for (int effectIndex = 0; effectIndex < this.change_2StartSize.Length; effectIndex++)
		{
			ParticleSystem PS = change_2StartSize[effectIndex];
			// Float overload, so the size is a random value between x and y of the matching
			// Vector2.
			PS.startSize = Random.Range(change_2SizeValues[effectIndex].x, change_2SizeValues[effectIndex].y);
			if (isPlus)
				PS.startSize *= bigEffectSize;
		}

		// Passing true also plays the child particle systems.
		bubbleEffect.Play(true);
	}

	public void StopEffect()
	{
		bubbleEffect.Stop(true);
	}

	public void ChangeEffectColor()
	{
		var gradient = new Gradient();

		// Only elements 1 to 6 get keys; any other number leaves the Gradient with its default
		// keys.
		switch (this.elementNumber)
		{
			case 1:
				// Each case uses the same shape: one colour at 0.3 and 0.7, a second colour at
				// 0.5, and alpha rising from 0 to 1 at the midpoint and back to 0.
				gradient.SetKeys
					(
						new GradientColorKey[] {
						new GradientColorKey(Color.blue, 0.3f),
						new GradientColorKey(new Color(71 / 255f, 150 / 255f, 1), 0.5f),
						new GradientColorKey(Color.blue, 0.7f)
						}
						,
						new GradientAlphaKey[] {
						new GradientAlphaKey(0, 0.0f),
						new GradientAlphaKey(1, 0.5f),
						new GradientAlphaKey(0, 1.0f)
						}
					);
				break;
			case 2:
				gradient.SetKeys
				(
					new GradientColorKey[] {
						new GradientColorKey(Color.red, 0.3f),
						new GradientColorKey(new Color(1, 171 / 255f, 0), 0.5f),
						new GradientColorKey(Color.red, 0.7f)
						}
					,
					new GradientAlphaKey[] {
						new GradientAlphaKey(0, 0.0f),
						new GradientAlphaKey(1, 0.5f),
						new GradientAlphaKey(0, 1.0f)
						}
				);
				break;
			case 3:
				gradient.SetKeys
				(
					new GradientColorKey[] {
						new GradientColorKey(new Color(0, 128 / 255f, 0), 0.3f),
						new GradientColorKey(new Color(124 / 255f, 252 / 255f, 0), 0.5f),
						new GradientColorKey(new Color(0, 128 / 255f, 0), 0.7f)
						}
					,
					new GradientAlphaKey[] {
						new GradientAlphaKey(0, 0.0f),
						new GradientAlphaKey(1, 0.5f),
						new GradientAlphaKey(0, 1.0f)
						}
				);
				break;
			case 4:
				gradient.SetKeys
					(
						new GradientColorKey[] {
						new GradientColorKey(new Color(1, 1, 0), 0.3f),
						new GradientColorKey(new Color(1, 1, 102 / 255f), 0.5f),
						new GradientColorKey(new Color(1, 1, 0), 0.7f)
						}
						,
						new GradientAlphaKey[] {
						new GradientAlphaKey(0, 0.0f),
						new GradientAlphaKey(1, 0.5f),
						new GradientAlphaKey(0, 1.0f)
						}
					);
				break;
			case 5:
				gradient.SetKeys
					(
						new GradientColorKey[] {
						new GradientColorKey(new Color(75 / 255f, 0, 130 / 255f), 0.3f),
						new GradientColorKey(new Color(238 / 255f, 130 / 255f, 238 / 255f), 0.5f),
						new GradientColorKey(new Color(75 / 255f, 0, 130 / 255f), 0.7f)
						}
						,
						new GradientAlphaKey[] {
						new GradientAlphaKey(0, 0.0f),
						new GradientAlphaKey(1, 0.5f),
						new GradientAlphaKey(0, 1.0f)
						}
					);
				break;
			case 6:
				gradient.SetKeys
						(
						new GradientColorKey[] {
						new GradientColorKey(new Color(219 / 255f, 20 / 255f, 147 / 255f), 0.3f),
						new GradientColorKey(new Color(1, 182 / 255f, 193 / 255f), 0.5f),
						new GradientColorKey(new Color(219 / 255f, 20 / 255f, 147 / 255f), 0.7f)
						}
						,
						new GradientAlphaKey[] {
						new GradientAlphaKey(0, 0.0f),
						new GradientAlphaKey(1, 0.5f),
						new GradientAlphaKey(0, 1.0f)
						}
						);
				break;

		}

		for (int effectIndex = 0; effectIndex < this.changeColorList.Length; effectIndex++)
		{
			ParticleSystem PS = changeColorList[effectIndex];
			var color = PS.colorOverLifetime;
			// Color over lifetime is switched on here because the gradient has no effect while the
			// module is disabled.
			color.enabled = true;
			color.color = gradient;
		}
	}
}
