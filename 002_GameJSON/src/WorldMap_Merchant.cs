/*
 * Places a merchant sprite on the world map at one of several preset spots chosen at random,
 * scales it by its height on the map and loops a frame animation. Setup hides the merchant when
 * runtime data says not to show it. Otherwise the sprite starts transparent, and FadeIn and
 * FadeOut drive its visible alpha. Hover lights the highlight sprite and shows a label on the view
 * given to SetWorldMapLabel, which must be called before any hover.
 */
using UnityEngine;

public class WorldMap_Merchant : Button
{
	public tk2dSprite sprite;

	public tk2dSprite highLightSprite;

	public tk2dSprite eventBadgeSprite;

	public float z;

	/// <summary>
	/// Each entry holds the x and y of a spot and its scale in z; Setup may overwrite z.
	/// </summary>
	public Vector3[] positionAndScales;

	public string[] spriteName;

	public string[] highLightSpriteName;

	public Vector3[] highLightPositions;

	public AudioClip clickSound;

	public int maxMessageId;

	private WorldMap_WorldMap_View _worldMapView;

	private string _worldMapLabel = string.Empty;

	private bool _isRight = true;

	public bool setScaleBaseOnDistance = true;

	public void Setup()
	{
		if (!Game.runtimeData.shouldShowMerchant)
		{
			SetActive(false);
			return;
		}
		// Random.Range with ints excludes the upper bound, so with an empty array the index is 0
		// and the merchant is hidden.
		int index = Random.Range(0, positionAndScales.Length);
		if (index < positionAndScales.Length)
		{
			if (setScaleBaseOnDistance)
			{
				// Scale grows with distance from y 300: y -525 gives 0.00044444445 × 225 + 0.7 =
				// 0.8, and y ±300 gives 0.7.
				positionAndScales[index].z = 0.00044444445f * (Mathf.Abs(positionAndScales[index].y) - 300f) + 0.7f;
			}
			sprite.color = new Color(1f, 1f, 1f, 0f);
			highLightSprite.GetComponent<Renderer>().enabled = false;
			base.transform.localPosition = new Vector3(positionAndScales[index].x, positionAndScales[index].y, z);
			sprite.scale = new Vector3(positionAndScales[index].z, positionAndScales[index].z, positionAndScales[index].z);
			highLightSprite.scale = sprite.scale;
			// A 0.8 s ping-pong tween picks the frame. With 4 names, offset 0.6 gives frame 2, and
			// offset 1 gives 4, which is clamped to 3. The highlight name and position arrays are
			// indexed the same way and need as many entries.
			iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "looptype", iTween.LoopType.pingPong, "time", 0.8f, "onupdate", (System.Action<object>)delegate(object offset)
			{
				int frame = Mathf.FloorToInt((float)offset * spriteName.Length);
				if (frame == spriteName.Length)
				{
					frame--;
				}
				sprite.SetSprite(spriteName[frame]);
				highLightSprite.SetSprite(highLightSpriteName[frame]);
				highLightSprite.transform.localPosition = highLightPositions[frame];
			}));
			PresetAnimation.WorldMapIcon.Start(eventBadgeSprite);
		}
		else
		{
			SetActive(false);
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
		// Only the main sprite and the badge fade; the highlight keeps its own visibility.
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
		// Hover clears the view's zone-change sound flag and shows the label only if one was set.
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
