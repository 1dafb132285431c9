/*
 * A world-map button that shows its highlight sprite while hovered and hides it on leave. When a
 * label has been stored through SetWorldMapLabel, hovering also asks the stored world-map view to
 * show that label. Setup and Closed turn the box collider on or off, and both hide the highlight.
 * Hover uses _worldMapView without a null check, so SetWorldMapLabel must run before the first
 * hover.
 */
using UnityEngine;
using TOS;

public class WorldMap_MusicStation : Button
{
	public tk2dSprite highLightSprite;
	
	public GameObject iconNew_Prefab;
	
	private WorldMap_WorldMap_View _worldMapView;
	private string _worldMapLabel = string.Empty;
    private bool _isRight = true;
	
	public void Setup()
	{
		gameObject.GetComponent<BoxCollider>().enabled = true;

		highLightSprite.GetComponent<Renderer>().enabled = false;
	}

	public void Closed()
	{
		gameObject.GetComponent<BoxCollider>().enabled = false;

		highLightSprite.GetComponent<Renderer>().enabled = false;
	}

	public void SetWorldMapLabel(WorldMap_WorldMap_View worldMapView, string worldMapLabel, bool isRight = true)
	{
		_worldMapView = worldMapView;
		_worldMapLabel = worldMapLabel;
        _isRight = isRight;
	}

	public void FadeIn(float duration)
	{
		_Fade(0.0f, 1.0f, duration);
	}

	public void FadeOut(float duration)
	{
		_Fade(1.0f, 0.0f, duration);
	}

	void _Fade(float fromAlpha, float toAlpha, float duration)
	{
	}
	
	public override void Hover()
	{
		highLightSprite.GetComponent<Renderer>().enabled = true;

		// The view's ZoneChangeSoundPlayed flag is cleared on every hover, even when no label is
		// shown.
		_worldMapView.ZoneChangeSoundPlayed = false;

		// A null or empty label leaves the view's label unchanged; _isRight is passed on as given.
		if(!string.IsNullOrEmpty(_worldMapLabel))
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
        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
    }
}
