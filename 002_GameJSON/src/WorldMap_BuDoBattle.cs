/*
 * Drives a floating world-map button: Setup places it at pos and bobs its y between -535 and -540
 * in a loop. FadeIn and FadeOut tween the sprite alpha. Hover shows a highlight and, when a label
 * was given, asks the world map view to display it.
 */
using UnityEngine;

public class WorldMap_BuDoBattle : Button {

	public tk2dSprite sprite;
	public tk2dSprite highLightSprite;
	public Vector3 pos;
	public AudioClip clickSound;
	public int maxMessageId;

	private WorldMap_WorldMap_View _worldMapView;

	private string _worldMapLabel = string.Empty;
	private bool _isRight = true;

	public void Setup() {
		this.transform.localPosition = this.pos;

		this.highLightSprite.GetComponent<Renderer>().enabled = false;

		// Overwrites only y on each update, so the button keeps the x and z set from pos.
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", -535f,
			"to", -540f,
			"duration", 1f,
			"looptype", iTween.LoopType.pingPong,
			"onupdate", (System.Action<object>)((newVal) => {
				float val = (float)newVal;
				this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, val, this.gameObject.transform.localPosition.z);
			})
		));
	}

	/// <summary>
	/// Must be called before Hover, which uses the stored view without a null check.
	/// </summary>
	public void SetWorldMapLabel(WorldMap_WorldMap_View worldMapView, string worldMapLabel, bool isRight = true) {
		this._worldMapView = worldMapView;
		this._worldMapLabel = worldMapLabel;
		this._isRight = isRight;
	}

	public void FadeIn(float duration) {
		this._Fade(0f, 1f, duration);
	}

	public void FadeOut(float duration) {
		this._Fade(1f, 0f, duration);
	}
	
	private void _Fade(float fromAlpha, float toAlpha, float duration) {
		// The alpha is set to the start value first so the fade doesn't jump from whatever alpha
		// the sprite had.
		this.sprite.color = new Color(1f, 1f, 1f, fromAlpha);
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", fromAlpha,
			"to", toAlpha,
			"time", duration,
			"onupdate", (System.Action<object>)((newVal) => {
				float val = (float)newVal;
				this.sprite.color = new Color(1f, 1f, 1f, val);
			})
		));
	}
	
	public override void Hover() {
		this.highLightSprite.GetComponent<Renderer>().enabled = true;
		// Resetting this lets the view play its zone-change sound again after hovering here.
		this._worldMapView.ZoneChangeSoundPlayed = false;
		if (!string.IsNullOrEmpty(this._worldMapLabel)) {
			this._worldMapView.ShowWorldMapLabel(this._worldMapLabel, this._isRight);
		}
		base.Hover();
	}
	
	public override void Leave() {
		this.highLightSprite.GetComponent<Renderer>().enabled = false;
		base.Leave();
	}
	
	public void Click () {
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
	}
}
