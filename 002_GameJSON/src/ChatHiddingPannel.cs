/*
 * Animates a panel that slides up and fades in or out, with a hover zoom on its icon. Both effects
 * drive iTween value tweens through _Walking and _Zooming. Those methods store the current
 * progress so a new tween starts from where an interrupted one stopped.
 */
using UnityEngine;

public class ChatHiddingPannel : iMonoBehaviour
{
	public tk2dSlicedSprite background_Sprite;
	public tk2dSprite icon_Sprite;
	public TextContent message;

	float _walkingUpdateOffset;

	bool hoving = false;
	float _zoomingUpdateOffset;

	#region Base
	/// <summary>
	/// Snaps both effects to the hidden, unzoomed state with no tween.
	/// </summary>
	public void Reset()
	{
		hoving = false;
		_Walking(0);
		_Zooming(0);
	}

	public void WalkIn()
	{
		// Stops any running walk tween first so two tweens never fight over the same value.
		iTween.Stop(background_Sprite.gameObject);
		iTween.ValueTo(background_Sprite.gameObject, iTween.Hash( "from", _walkingUpdateOffset,  "to", 1f,  "time", 0.3f,  "onupdate",  (System.Action<object>)((newVal) => { _Walking((float) newVal); } ) ) );
	}

	public void WalkOut()
	{
		iTween.Stop(background_Sprite.gameObject);
		iTween.ValueTo(background_Sprite.gameObject, iTween.Hash( "from", _walkingUpdateOffset,  "to", 0f,  "time", 0.3f,  "onupdate",  (System.Action<object>)((newVal) => { _Walking((float) newVal); } ) ) );
	}

	/// <summary>
	/// At offset 0 the panel is transparent at y -1200; at 1 it is opaque at y -960.
	/// </summary>
	void _Walking(float offset)
	{
		_walkingUpdateOffset = offset;
		background_Sprite.color = new Color(1, 1, 1, offset);
		localPositionY = -1200 + 240 * offset;
	}
	#endregion Base

	#region Zooming
	public void OnHover()
	{
		// The flag stops repeated hover events from restarting the zoom tween.
		if( hoving == false )
		{
			hoving = true;
			iTween.Stop(icon_Sprite.gameObject);
			iTween.ValueTo(icon_Sprite.gameObject, iTween.Hash( "from", _zoomingUpdateOffset,  "to", 1f,  "time", 0.15f,  "onupdate",  (System.Action<object>)((newVal) => { _Zooming((float) newVal); } ) ) );
		}
	}

	public void OnLeave()
	{
		if( hoving == true )
		{
			hoving = false;
			iTween.Stop(icon_Sprite.gameObject);
			iTween.ValueTo(icon_Sprite.gameObject, iTween.Hash( "from", _zoomingUpdateOffset,  "to", 0f,  "time", 0.15f,  "onupdate",  (System.Action<object>)((newVal) => { _Zooming((float) newVal); } ) ) );
		}
	}

	void _Zooming(float offset)
	{
		_zoomingUpdateOffset = offset;
		// Offset 0 to 1 scales the icon from 0.7 to 0.9.
		float scale = 0.7f + 0.2f * offset;
		icon_Sprite.scale = new Vector3( scale, scale, scale );
	}
	#endregion Zooming
}
