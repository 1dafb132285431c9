/*
 * World-map button for the arena. Setup hides it when the arena server is disabled. Otherwise it
 * shows an event badge only while the arena user's sub-level challenge window is open and their
 * level meets the minimum, then moves it to `pos` with the highlight off. SetWorldMapLabel must
 * supply the map view before Hover runs, because Hover resets the view's zone-change sound flag
 * and may show a label. FadeIn and FadeOut tween the sprite's alpha.
 */
using UnityEngine;
using TOS;

public class WorldMap_Arena : Button
{
	public tk2dSprite sprite;							// character sprite
	public tk2dSprite highLightSprite;					// highlight character sprite
	public tk2dSprite eventBadgeSprite;					// event badge sprite
	public Vector3 pos;									// display position
	public AudioClip clickSound;						// sound on click
	public int maxMessageId;							// max id of message

	private WorldMap_WorldMap_View _worldMapView;
	/// <summary>
	/// An empty label makes Hover skip ShowWorldMapLabel.
	/// </summary>
	private string _worldMapLabel = string.Empty;
	private bool _isRight = true;

	/// <summary>
	/// Setup
	/// </summary>
	public void Setup() {
		if (!ArenaManager.GetInstance().isServerEnabled)
		{
			SetActive(false);
			return;
		}

		// Both ends of the window are inclusive. With start 100 and end 200, timestamps from 100
		// through 200 show the badge.
		if (ArenaManager.GetInstance().arenaUser != null && ArenaManager.GetInstance().arenaUser.subLevel != null &&
			Common.getTimeStamp() >= ArenaManager.GetInstance().arenaUser.subLevel.challengeStartTime &&
			Common.getTimeStamp() <= ArenaManager.GetInstance().arenaUser.subLevel.challengeEndTime &&
			ArenaManager.GetInstance().arenaUser.level >= ArenaManager.minimumArenaLevelForDanEntry) 
		{
			eventBadgeSprite.gameObject.SetActive(true);
			// Keeps the badge's x and y but sets z to -10.
			eventBadgeSprite.gameObject.transform.localPosition = new Vector3(eventBadgeSprite.gameObject.transform.localPosition.x,
				eventBadgeSprite.gameObject.transform.localPosition.y, -10);
			PresetAnimation.WorldMapIcon.Start(this.eventBadgeSprite);
		}
		else
		{
			this.eventBadgeSprite.gameObject.SetActive(false);
		}

		transform.localPosition = pos;
		highLightSprite.GetComponent<Renderer>().enabled = false;
	}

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
		// Applies the start alpha at once so the sprite does not show its old alpha before the
		// tween's first update.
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
		// Resets the view's flag on every hover.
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

	/// <summary>
	/// Plays the shared menu click effect.
	/// </summary>
	public void Click() {
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
	}
}
