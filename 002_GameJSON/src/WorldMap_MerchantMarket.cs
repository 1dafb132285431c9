/*
 * Shows the merchant market building at a fixed position and scale on the world map. It displays
 * an animated badge while the merchant is available and an alternate sprite for some event
 * effects. Fading, hover highlighting and the world map label work as for the merchant, and
 * SetWorldMapLabel must run before the first hover.
 */
using UnityEngine;

public class WorldMap_MerchantMarket : Button
{
	public tk2dSprite sprite;

	public tk2dSprite xmasSprite;

	public tk2dSprite highLightSprite;

	public tk2dSprite eventBadgeSprite;

	public Vector3 pos;

	public Vector3 scale;

	private WorldMap_WorldMap_View _worldMapView;

	private string _worldMapLabel = string.Empty;

	private bool _isRight = true;

	public void Setup()
	{
		base.transform.localPosition = pos;
		base.transform.localScale = scale;
		highLightSprite.GetComponent<Renderer>().enabled = false;
		// The badge is shown and animated only while the merchant is shown; its z is set to -10,
		// keeping x and y.
		if (Game.runtimeData.shouldShowMerchant)
		{
			eventBadgeSprite.gameObject.SetActive(value: true);
			eventBadgeSprite.gameObject.transform.localPosition = new Vector3(eventBadgeSprite.gameObject.transform.localPosition.x, eventBadgeSprite.gameObject.transform.localPosition.y, -10f);
			PresetAnimation.WorldMapIcon.Start(eventBadgeSprite);
		}
		else
		{
			eventBadgeSprite.gameObject.SetActive(value: false);
		}
		// Without xmasSprite, both sprites keep their current active state.
		if (xmasSprite != null)
		{
			// Effect values 1, 3, 5 or 7 show xmasSprite in place of sprite; any other value shows
			// sprite.
			if (Game.runtimeData.eventSpecialEffect == 1 || Game.runtimeData.eventSpecialEffect == 3 || Game.runtimeData.eventSpecialEffect == 5 || Game.runtimeData.eventSpecialEffect == 7)
			{
				xmasSprite.gameObject.SetActive(value: true);
				sprite.gameObject.SetActive(value: false);
			}
			else
			{
				sprite.gameObject.SetActive(value: true);
				xmasSprite.gameObject.SetActive(value: false);
			}
		}
	}

	public void SetWorldMapLabel(WorldMap_WorldMap_View worldMapView, string worldMapLabel, bool isRight = true)
	{
		_worldMapView = worldMapView;
		_worldMapLabel = worldMapLabel;
		_isRight = isRight;
	}

	public void FadeIn(float duration)
	{
		_Fade(0f, 1f, duration);
	}

	public void FadeOut(float duration)
	{
		_Fade(1f, 0f, duration);
	}

	private void _Fade(float fromAlpha, float toAlpha, float duration)
	{
		// Fading covers sprite and the badge only; xmasSprite keeps its color.
		sprite.color = new Color(1f, 1f, 1f, fromAlpha);
		eventBadgeSprite.color = new Color(1f, 1f, 1f, fromAlpha);
		iTween.ValueTo(base.gameObject, iTween.Hash("from", fromAlpha, "to", toAlpha, "time", duration, "onupdate", (System.Action<object>)delegate(object newVal)
		{
			float alpha = (float)newVal;
			sprite.color = new Color(1f, 1f, 1f, alpha);
			eventBadgeSprite.color = new Color(1f, 1f, 1f, alpha);
		}));
	}

	public override void Hover()
	{
		highLightSprite.GetComponent<Renderer>().enabled = true;
		// _worldMapView is used without a check, so this depends on SetWorldMapLabel having run.
		_worldMapView.ZoneChangeSoundPlayed = false;
		if (!string.IsNullOrEmpty(_worldMapLabel))
		{
			_worldMapView.ShowWorldMapLabel(_worldMapLabel, _isRight);
		}
		base.Hover();
	}

	public override void Leave()
	{
		highLightSprite.GetComponent<Renderer>().enabled = false;
		base.Leave();
	}

	public void Click()
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
	}
}
