/*
 * A dialog button that shows one of three sprites (normal, blocked or lit), using either built-in
 * sprite names or per-button override names set through SetUp. IsBlocked and isLighten both choose
 * the sprite through SetButtonSprite, and IsBlocked also toggles the inherited enable and
 * enableHover flags. OnEnter and OnExit slide the button along x with iTween and fade it through
 * FadeInUpdate messages. Each returns the 0.25 second tween time.
 */
using UnityEngine;

public class SingleButton : Button
{
	public string _overrideNormal_SpriteName = string.Empty;
	public string _overrideBlock_SpriteName = string.Empty;
	public string _overrideLight_SpriteName = string.Empty;

	public tk2dSprite spriteTexture;

	protected bool _isLighten;
	public int defaultHoverSpriteId = -1;
	public ParticleSystem warningGrow_PS;

	public TextMesh title_TM;

	protected bool _isBlocked;
	public float ORIGIN_X;
	public float TARGET_X;

	private static string _NORMAL_NAME = "dialog_short_btn";
	private static string _BLOCK_NAME = "dialog_short_btn_block";
	private static string _LIGHT_NAME = "dialog_short_btn_light";

	public static SingleButton Create(Transform t, Vector3 position)
	{
		return ResourcesManager.PrefabLoader.Load<SingleButton>(ResourcesManager.PrefabLoader.ID.SingleButton_Prefab, t, position);
	}

	public static SingleButton Create(Transform t = null)
	{
		return Create(t, Vector3.zero);
	}

	public TextContent title_TC
	{
		get { return title_TM.GetComponent<TextContent>(); }
	}

	public bool IsBlocked
	{
		get { return _isBlocked; }
		set
		{
			_isBlocked = value;
			enable = !value;
			enableHover = !value;
			if (value)
			{
				SetButtonSprite(Status.Block);
			}
			else
			{
				SetButtonSprite(Status.Normal);
			}
		}
	}

	/// <summary>
	/// Clears the overrides first so a reused button falls back to the built-in sprites, and
	/// records the current hover sprite id as the default. A title equal to the localized LABEL_OK
	/// or DIALOG_51 text gets the lit sprite.
	/// </summary>
	public void SetUp(string title)
	{
		IsBlocked = false;
		_overrideNormal_SpriteName = string.Empty;
		_overrideBlock_SpriteName = string.Empty;
		_overrideLight_SpriteName = string.Empty;
		defaultHoverSpriteId = _tk2dHoverSpriteId;

		title_TM.GetComponent<TextContent>().Text = title;

		if (title_TM.text.Equals(Locale.t("LABEL_OK")) || title_TM.text.Equals(Locale.t("DIALOG_51")))
		{
			SetButtonSprite(Status.Light);
		}
	}

	/// <summary>
	/// Runs the plain SetUp first, then stores the overrides and finishes on the Normal sprite, so
	/// any lit sprite chosen from the title is replaced. A light override also becomes the hover
	/// sprite.
	/// </summary>
	public void SetUp(string title, string overrideNormal_SpriteName, string overrideBlock_SpriteName, string overrideLight_SpriteName)
	{
		SetUp(title);
		_overrideNormal_SpriteName = overrideNormal_SpriteName;
		_overrideBlock_SpriteName = overrideBlock_SpriteName;
		_overrideLight_SpriteName = overrideLight_SpriteName;

		if (!string.IsNullOrEmpty(_overrideLight_SpriteName))
		{
			_tk2dHoverSpriteId = spriteTexture.GetSpriteIdByName(_overrideLight_SpriteName);
		}

		SetButtonSprite(Status.Normal);
	}

	public void SetButtonSprite(Status status)
	{
		switch (status)
		{
			// Any unlisted status falls through to Normal. An empty override name means the
			// built-in name is used.
			default:
			case Status.Normal:
				if (!string.IsNullOrEmpty(_overrideNormal_SpriteName))
				{
					spriteTexture.SetSprite(_overrideNormal_SpriteName);
				}
				else
				{
					spriteTexture.SetSprite(_NORMAL_NAME);
				}
				break;
			case Status.Block: 
				if (!string.IsNullOrEmpty(_overrideBlock_SpriteName))
				{
					spriteTexture.SetSprite(_overrideBlock_SpriteName);
				}
				else
				{
					spriteTexture.SetSprite(_BLOCK_NAME);
				}
				break;
			case Status.Light: 
				if (!string.IsNullOrEmpty(_overrideLight_SpriteName))
				{
					spriteTexture.SetSprite(_overrideLight_SpriteName);
				}
				else
				{
					spriteTexture.SetSprite(_LIGHT_NAME);
				}
				break;
		}
	}

	public bool isLighten
	{
		get { return _isLighten; }

		// Setting this to false shows the Normal sprite even when the button is blocked.
		set
		{
			_isLighten = value;
			if (value)
			{
				SetButtonSprite(Status.Light);
			}
			else
			{
				SetButtonSprite(Status.Normal);
			}
		}
	}

	public void PlayWarningGrow()
	{
		// Stopping and clearing first makes a repeat call restart the effect from empty.
		StopWarningGrow();
		warningGrow_PS.gameObject.SetActive(true);
		warningGrow_PS.Play();
	}

	public void StopWarningGrow()
	{
		warningGrow_PS.Stop();
		warningGrow_PS.gameObject.SetActive(false);
		warningGrow_PS.Clear();
	}

	public virtual float OnEnter(float delay, float fromX = 0, float toX = 0)
	{
		// A zero argument means the field is used instead, so 0 itself can never be passed as an
		// explicit position. OnExit swaps these defaults to TARGET_X and ORIGIN_X.
		if (fromX == 0)
		{
			fromX = ORIGIN_X;
		}

		if (toX == 0)
		{
			toX = TARGET_X;
		}

		// Stopping running tweens and snapping to fromX first keeps an interrupted animation from
		// overlapping the new one.
		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(fromX, transform.localPosition.y, transform.localPosition.z);
		iTween.MoveTo(gameObject, iTween.Hash("x", toX, "islocal", true, "time", 0.25f, "easetype", iTween.EaseType.easeOutCubic, "delay", delay));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.25f, "delay", delay, "onupdate", "FadeInUpdate"));

		return 0.25f;
	}

	public virtual float OnExit(float delay, float fromX = 0, float toX = 0)
	{
		// The tap handler is dropped here and must be set again before the button is reused.
		// OnFinishMoving is sent when the move ends.
		onTap = null;

		if (fromX == 0)
		{
			fromX = TARGET_X;
		}

		if (toX == 0)
		{
			toX = ORIGIN_X;
		}

		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(fromX, transform.localPosition.y, transform.localPosition.z);
		iTween.MoveTo(gameObject, iTween.Hash("x", toX, "islocal", true, "time", 0.25f, "easetype", iTween.EaseType.easeInCubic, "delay", delay, "oncomplete", "OnFinishMoving"));
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.25f, "delay", delay, "onupdate", "FadeInUpdate"));

		return 0.25f;
	}

	public enum Status
	{
		Normal,
		Block,
		Light,
	}
}
