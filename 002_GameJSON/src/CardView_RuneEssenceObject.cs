/*
 * Draws one rune essence icon as a 70 by 70 textured quad child and, for real essences whose glow
 * texture loads, a second glow quad whose alpha pulses each frame. Setup(runeEssence) leaves it
 * fixed in place, while the five-argument Setup makes Update move the object around its parent on
 * a flat x-z circle and scale it by angle. ChangeAlpha sets the main quad's alpha and stores
 * masterAlpha, which caps the glow pulse. FadeOutOverlay fades a temporary copy of the main quad
 * drawn with overlayShader.
 */
using UnityEngine;

public class CardView_RuneEssenceObject : iMonoBehaviour {

	public GameObject texture_GO;
	/// <summary>
	/// Exists only after a real essence is set up and its glow texture loads; UpdateGlow does
	/// nothing while rendererForFullGlowTexture is null.
	/// </summary>
	private GameObject textureFullGlow_GO;
	private Renderer rendererForFullGlowTexture;
	public GameObject flare_GO;
	public Shader overlayShader;

	private float angularPosition;
	private float angularAlphaForFullGlowTexture;
	private bool shouldRevolution = true;
	private float masterAlpha = 1f;
	private float angularSpeed = 1f;
	private int orbitalRadius = 50;
	private float maxScale = 1f;
	public float furnaceAnimationScale = 1f;
	private bool shouldGlow = true;
	public float angularIncrementAlphaForFullGlowTexture = 1f;

	/// <summary>
	/// In the four listed shop and reward views, forceReal makes even an id below 1 show the lit
	/// textures. Either way the icon then stays still.
	/// </summary>
	public void Setup(RuneEssence runeEssence) {
		if(ViewController.currentView.viewIdentifier == ViewIndex.SHOP_MERCHANT_MENU ||
			ViewController.currentView.viewIdentifier == ViewIndex.SHOP_MERCHANT_MONSTER_PURCHASE ||
			ViewController.currentView.viewIdentifier == ViewIndex.SHOP_MERCHANT_MULTI_PURCHASE ||
			ViewController.currentView.viewIdentifier == ViewIndex.SINGLE_PLAYER_PVE_REWARD_LIST){
			
			_Setup(runeEssence,true);
		}else{
			
			_Setup(runeEssence);
		}

		shouldRevolution = false;
	}

	/// <summary>
	/// revolution is seconds per full turn, and angularPosition is the starting angle in degrees.
	/// scaleForDistanceIllusion becomes the scale swing used by UpdateScale.
	/// </summary>
	public void Setup(RuneEssence runeEssence, int orbitalRadius, int angularPosition, float revolution, float scaleForDistanceIllusion){
		_Setup(runeEssence);
		shouldRevolution = true;
		this.orbitalRadius = orbitalRadius;
		this.angularPosition = angularPosition;
		SetRevolution(revolution);
		maxScale = scaleForDistanceIllusion;
	}

	/// <summary>
	/// A null essence logs and hides the flare, with no icon. An id below 1 without forceReal (e.g.
	/// id 0) loads the off texture only. Anything else loads the lit and glow textures, with the
	/// flare for rarity 3 and up.
	/// </summary>
	private void _Setup(RuneEssence runeEssence , bool forceReal=false) {

		// Removes the previous icon texture and glow object, so calling Setup again does not stack
		// icons.
		if(texture_GO != null){

			Destroy(texture_GO);

		}
		if(textureFullGlow_GO != null){

			Destroy(textureFullGlow_GO);

		}
		// Cleared at once because Destroy only takes effect at the end of the frame, and
		// UpdateGlow tests the renderer below for null.
		textureFullGlow_GO = null;
		rendererForFullGlowTexture = null;
		if(runeEssence != null){
			if(runeEssence.runeEssenceId < 1 && !forceReal) {
				SetupForEmptyRuneEssence(runeEssence);
				flare_GO.SetActive(false);
			} else {	
				SetupForRealRuneEssence(runeEssence);
				if (runeEssence.rare >= 3) {
					flare_GO.SetActive(true);
				} else {
					flare_GO.SetActive(false);
				}
			}
		}else{
			Debug.Log ("[CardView_RuneEssenceObject] Setup fail as Rune Essence is NULL");
			flare_GO.SetActive(false);	
		}


	}

	private void SetupForEmptyRuneEssence(RuneEssence runeEssence) {

		Texture2D runeEssenceTexture = null;

		runeEssenceTexture = ResourcesManager.TextureLoader.LoadRuneEssenceOff(runeEssence);

		AssignRuneEssenceTextureToGameObject(runeEssenceTexture,out texture_GO);

	}

	private void SetupForRealRuneEssence(RuneEssence runeEssence) {

		Texture2D runeEssenceTexture = null;
		Texture2D runeEssenceFullGlowTexture = null;

		runeEssenceTexture = ResourcesManager.TextureLoader.LoadRuneEssenceOn(runeEssence);
		runeEssenceFullGlowTexture = ResourcesManager.TextureLoader.LoadRuneEssenceFullGlow(runeEssence);

		AssignRuneEssenceTextureToGameObject(runeEssenceTexture, out texture_GO);
		AssignRuneEssenceTextureToGameObject(runeEssenceFullGlowTexture, out textureFullGlow_GO, -2f);

        if (textureFullGlow_GO != null) {
            rendererForFullGlowTexture = textureFullGlow_GO.GetComponent<Renderer>();
        }
	}

	/// <summary>
	/// The out value is the new quad, parented here at local z zindex. It is null, with a warning
	/// and a Watchdog error, when the texture is missing.
	/// </summary>
	private void AssignRuneEssenceTextureToGameObject(Texture2D runeEssenceTexture, out GameObject texGO, float zindex = 0f) {
		if (runeEssenceTexture != null) {

            texGO = CreateRect.Create(70, 70, runeEssenceTexture, EnemyData.GetUV(runeEssenceTexture, 7, 7), 64);
            texGO.AddComponent<DestroyMeshOnDisable>();
            texGO.transform.parent = this.transform;
            texGO.transform.localScale = Vector3.one;
			texGO.transform.localPosition = new Vector3(0f, 0f, zindex);

		}else{
			texGO = null;
			Debug.LogWarning ("[CardView_RuneEssenceObject] Rune Essence Texture is missing. when assigning to rune essence game object");
			Watchdog.LogError("[CardView_RuneEssenceObject] Rune Essence Texture is missing.");
		}
	}

	void Update() {

		UpdatePosition ();
		UpdateScale ();
		UpdateGlow ();
	}

	/// <summary>
	/// The original is left alone. A clone set one unit lower in world z is switched to
	/// overlayShader, its colour alpha is tweened from 1 to 0 over 0.3 seconds, and then it is
	/// destroyed.
	/// </summary>
	public void FadeOutOverlay(){
		
		if(texture_GO == null){
			return;
		}

		var tempTexture_GO = GameObject.Instantiate (texture_GO);
		tempTexture_GO.transform.parent = texture_GO.transform.parent;
		tempTexture_GO.transform.position = new Vector3(texture_GO.transform.position.x, texture_GO.transform.position.y, texture_GO.transform.position.z - 1);
		tempTexture_GO.transform.localScale = texture_GO.transform.localScale;

		tempTexture_GO.GetComponent<Renderer> ().material.shader = overlayShader;

		iTween.ValueTo (texture_GO, iTween.Hash (
			"from", 1f, "to", 0f, "time", 0.3f,
			"onupdate", (System.Action<System.Object>)(newVal => {
				tempTexture_GO.GetComponent<Renderer> ().material.color = new Color (1, 1, 1, (float)newVal);
			}),
			"oncomplete", (System.Action<System.Object>)(newVal => {
				Destroy(tempTexture_GO);
			})
		));
	}

	public void ChangeAlpha(float alpha) {
		masterAlpha = alpha;

		if(texture_GO != null){
			texture_GO.GetComponent<Renderer> ().material.color = new Color (1, 1, 1, alpha); // increase the brightness by set the color as rgb = 1,1,1
		}
	}

	public void SetOrbitalRadius(int value) {
		orbitalRadius = value;
	}

	public int SetOrbitalRadius() {
		return orbitalRadius;
	}

	public void SetRevolution(float revolution) {
		this.angularSpeed = (float)360 / (float)revolution;
	}

	public Vector3 AngularPosToLocalPos(int radius, float angular) {
		return new Vector3(radius * Mathf.Cos(angular * Mathf.Deg2Rad), 0f, radius * Mathf.Sin(angular * Mathf.Deg2Rad));
	}

	public void UpdatePosition() {
		if(!shouldRevolution) {
			return;
		}

		// The wrap runs before the step, so the angle can sit slightly above 360 for a frame; sine
		// and cosine give the same result there.
		if (this.angularPosition >= 360)
			this.angularPosition = this.angularPosition - 360;


		this.angularPosition = this.angularPosition + this.angularSpeed * Time.deltaTime;

		this.gameObject.transform.localPosition = AngularPosToLocalPos(this.orbitalRadius, this.angularPosition);
	}

	public void UpdateScale() {
		if(!shouldRevolution) {
			return;
		}
		
		this.gameObject.transform.localScale = AngularPosToLocalScale(this.maxScale, this.angularPosition) * furnaceAnimationScale;
	}

	/// <summary>
	/// Both x and y become maxScale * sin(-angle) + 1, and z scale stays 1. With maxScale 0.2 the
	/// icon is 1.2 at 270 degrees (z = -radius) and 0.8 at 90 degrees (z = +radius).
	/// </summary>
	public Vector3 AngularPosToLocalScale(float maxScale, float angular) {
		return new Vector3(
			maxScale * Mathf.Sin(-1 * angular * Mathf.Deg2Rad) + 1,
			maxScale * Mathf.Sin(-1 * angular * Mathf.Deg2Rad) + 1, 1);
	}

	public void SetFlare(bool isShow) {
		this.flare_GO.SetActive(isShow);
	}

	public void setPlayGlowing(bool shouldGlow) {
		this.shouldGlow = shouldGlow;
	}

	/// <summary>
	/// Alpha is masterAlpha * (cos(phase) / 2 + 0.5), between 0 and masterAlpha: phase 0 gives full
	/// masterAlpha and phase 180 gives 0. With the default increment of 1, one pulse takes 360
	/// seconds; the colour channels are kept.
	/// </summary>
	public void UpdateGlow() {
		if(!shouldGlow) {
			return;
		}

        if (rendererForFullGlowTexture == null) {
            return;
        }

		angularAlphaForFullGlowTexture = angularAlphaForFullGlowTexture + angularIncrementAlphaForFullGlowTexture * Time.deltaTime;

		if(this.angularAlphaForFullGlowTexture >= 360) {
			this.angularAlphaForFullGlowTexture = this.angularAlphaForFullGlowTexture - 360;
		}

		rendererForFullGlowTexture.material.color = new Color(
			rendererForFullGlowTexture.material.color.r,
			rendererForFullGlowTexture.material.color.g,
			rendererForFullGlowTexture.material.color.b,
			masterAlpha * (Mathf.Cos(angularAlphaForFullGlowTexture * Mathf.Deg2Rad) / 2f + 0.5f)
		);
	}
}
