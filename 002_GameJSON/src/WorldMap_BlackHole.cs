using UnityEngine;
using TOS;

/// <summary>
/// World-map black-hole button placed at a fixed position and scale.
/// </summary>
public class WorldMap_BlackHole : Button
{
	public tk2dSprite sprite;							// character sprite
	public tk2dSprite highLightSprite;					// highlight character sprite
	public Vector3 pos;									// display position
	public Vector3 scale;								// scale
	private WorldMap_WorldMap_View _worldMapView;
	private string _worldMapLabel = string.Empty;
	private bool _isRight = true;

	/// <summary>
	/// Setup
	/// </summary>
	public void Setup() {
		transform.localPosition = pos;
		transform.localScale = scale;
		highLightSprite.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Must be called before Hover, which uses the map view without a null check.
	/// </summary>
	public void SetWorldMapLabel(WorldMap_WorldMap_View worldMapView, string worldMapLabel, bool isRight = true) {
		_worldMapView = worldMapView;
		_worldMapLabel = worldMapLabel;
		_isRight = isRight;
	}

	public void FadeIn(float duration) {
		_Fade(0, 1, duration);
	}

	public void FadeOut(float duration) {
		_Fade(1, 0, duration);
	}

	/// <summary>
	/// Fade
	/// </summary>
	/// <param name="duration">The duration it takes to fade</param>
	private void _Fade(float fromAlpha, float toAlpha, float duration) {
		// Alpha is set before the tween so the start value shows on the first frame.
		sprite.color = new Color(1, 1, 1, fromAlpha);
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", fromAlpha,
			"to", toAlpha,
			"time", duration,
			"onupdate", (System.Action<object>)((newVal) => {

				float alpha = (float)newVal;
				sprite.color = new Color(1, 1, 1, alpha);
			})
		));
	}

	/// <summary>
	/// Show the highlight sprite when hover
	/// </summary>
	public override void Hover() {
		highLightSprite.GetComponent<Renderer>().enabled = true;
		// The label shows only when one was set, but the sound flag is always reset.
		_worldMapView.ZoneChangeSoundPlayed = false;

		if (!string.IsNullOrEmpty(_worldMapLabel)) {
			_worldMapView.ShowWorldMapLabel(_worldMapLabel, _isRight);
		}

		base.Hover();
	}

	/// <summary>
	/// Hide the highlight sprite when leave
	/// </summary>
	public override void Leave() {
		highLightSprite.GetComponent<Renderer>().enabled = false;
		base.Leave();
	}

	public void Click() {
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
	}
}
