/*
 * Animates a tk2d health bar whose value is a fraction from 0 to 1. The hp sprite spans the whole
 * bar, and the loss sprite, placed at the bar's right edge, is sized to width × (1 − value). Setup
 * must run first, because it stores the rectangle that every later size and position is derived
 * from. ChangeTo, FadeIn and FadeOut do not animate directly. They subscribe private step methods
 * to UpdateControl.myEvent; each step advances by a velocity × Time.deltaTime and unsubscribes
 * once it reaches its target. The isAddingHP, isMinusingHP and isFading flags record these
 * subscriptions so a new request can remove the running step before adding its own.
 */
using UnityEngine;

public class GamePlayBar : MonoBehaviour
{
	public Transform myT;
	public Transform heartIconT;
	public GameObject myGO;

	private Transform hpWhiteCoverT;
	private Vector3 hpWhiteCoverOriPos;

	private float alphaVelocity;
	private float currentAlpha;
	private bool isFading;

	private bool isAddingHP;
	private bool isMinusingHP;

	private static GamePlayBar _instance;

	public tk2dSprite decor_Sprite;

	public tk2dSlicedSprite border_9Sprite;
	public tk2dSlicedSprite hp_9Sprtie;
	public tk2dSlicedSprite hpSpan_9Sprtie;
	public tk2dSlicedSprite loss_9Sprite;

	public Renderer border_9SpriteR;
	public Renderer hp_9SprtieR;
	public Renderer loss_9SpriteR;

	public GameObject hpSpan_9SprtieGO;

	private Rect _progressRect;

	private Vector2 _borderVect2;

	public bool isHPSpan;

	/// <summary>
	/// _finalValue is the value currently drawn. animatingValue mirrors it after each step and is
	/// the starting point for ChangeTo's velocity.
	/// </summary>
	public float _finalValue;
	public float animatingValue;

	private float _changeToValue;
	private float _animateVelocity;

	private void Awake()
	{
		// Cached here because Setup writes hpWhiteCoverT's position.
		hpWhiteCoverT = hpSpan_9Sprtie.transform;
		border_9Sprite.transform.localPosition = Vector3.zero;

		if (decor_Sprite != null)
		{
			heartIconT = decor_Sprite.transform;
		}
	}

	public void ChangeDecorSprite(string spriteName)
	{
		if (decor_Sprite != null)
		{
			decor_Sprite.spriteId = decor_Sprite.GetSpriteIdByName(spriteName);
		}
	}

	public void ChangeHpSprite(string spriteName)
	{
		if (hp_9Sprtie != null)
		{
			hp_9Sprtie.spriteId = hpSpan_9Sprtie.GetSpriteIdByName(spriteName);
		}
	}

	public void Setup(Rect progressRect, Vector2 borderVect2)
	{
		_borderVect2 = borderVect2;
		_progressRect = progressRect;

		border_9Sprite.dimensions = new Vector2(_borderVect2.x, _borderVect2.y);
		hp_9Sprtie.dimensions = new Vector2(progressRect.width, progressRect.height);
		hpSpan_9Sprtie.dimensions = new Vector2(0.0f, progressRect.height);
		loss_9Sprite.dimensions = new Vector2(0.0f, progressRect.height);

		// The y offset is negated, and the z values (hp 5, loss 3, white cover 2) set the layering
		// of the three parts.
		hp_9Sprtie.transform.localPosition = new Vector3(progressRect.x, -progressRect.y, 5.0f);
		hpWhiteCoverOriPos = hpWhiteCoverT.localPosition = new Vector3(progressRect.x, -progressRect.y, 2.0f);

		// The loss sprite starts at the bar's right end, x + width.
		loss_9Sprite.transform.localPosition = new Vector3(progressRect.x + progressRect.width, -progressRect.y, 3.0f);

		_finalValue = 0.0f;
		animatingValue = 0.0f;
		loss_9Sprite.dimensions = new Vector2(0.0f, loss_9Sprite.dimensions.y);
	}

	public void ChangeTo(float changeTo, float animationDuration = 0.4f)
	{
		if (isAddingHP)
		{
			UpdateControl.myEvent -= _AddingHP;
		}

		if (isMinusingHP)
		{
			UpdateControl.myEvent -= _MinusingHP;
		}

		// A negative delta means a drop. Example: going from 0.8 to 0.5 gives −0.3.
		float value = changeTo - _finalValue;
		if (isHPSpan && value < 0.0f && hpSpan_9Sprtie != null)
		{
			WhiteHPSpan whiteHPSpan = GameObject.Instantiate(hpSpan_9SprtieGO).GetComponent<WhiteHPSpan>();

			Vector3 eular = hpWhiteCoverOriPos;
			// Continuing the example with width 200, the span starts at x + 100 and the Play call
			// gives it a width of 60.
			eular.x += changeTo * _progressRect.width;

			whiteHPSpan.Play(myT, eular, _progressRect.width * -value);
		}

		_changeToValue = changeTo;
		// Example: from 0.8 to 0.5 over 0.4 s gives −0.75 per second. When the target equals the
		// current value the velocity is 0 and no step is subscribed.
		_animateVelocity = (_changeToValue - animatingValue) / animationDuration;

		if (_animateVelocity > 0.0f)
		{
			UpdateControl.myEvent += _AddingHP;
			isAddingHP = true;
		}
		else if (_animateVelocity < 0.0f)
		{
			UpdateControl.myEvent += _MinusingHP;
			isMinusingHP = true;
		}
	}

	public void ChangeToInstantly(float changeTo)
	{
		if (isAddingHP)
		{
			UpdateControl.myEvent -= _AddingHP;
		}

		if (isMinusingHP)
		{
			UpdateControl.myEvent -= _MinusingHP;
		}

		animatingValue = changeTo;
		// Example: width 200 and value 0.75 give a loss width of 50.
		loss_9Sprite.dimensions = new Vector2(_progressRect.width * (1.0f - changeTo), loss_9Sprite.dimensions.y);
		_finalValue = changeTo;
	}

	private void _AddingHP()
	{
		_finalValue += _animateVelocity * Time.deltaTime;
		if (_finalValue >= _changeToValue)
		{
			// Clamps the overshoot of the last frame so the value lands exactly on the target.
			// Example: 0.75/s at 0.02 s per frame adds 0.015 per frame.
			_finalValue = _changeToValue;

			UpdateControl.myEvent -= _AddingHP;
			isAddingHP = false;
		}

		animatingValue = _finalValue;

		if (loss_9Sprite != null)
		{
			loss_9Sprite.dimensions = new Vector2(_progressRect.width * (1.0f - _finalValue), loss_9Sprite.dimensions.y);
		}

	}

	private void _MinusingHP()
	{
		_finalValue += _animateVelocity * Time.deltaTime;
		// The velocity is negative here, so the target is reached from above.
		if (_finalValue <= _changeToValue)
		{
			_finalValue = _changeToValue;

			UpdateControl.myEvent -= _MinusingHP;
			isMinusingHP = false;
		}

		animatingValue = _finalValue;

		if (loss_9Sprite != null)
		{
			loss_9Sprite.dimensions = new Vector2(_progressRect.width * (1.0f - _finalValue), loss_9Sprite.dimensions.y);
		}
	}

	public void Disable()
	{
		border_9SpriteR.enabled = false;
		hp_9SprtieR.enabled = false;
		loss_9SpriteR.enabled = false;
	}

	public void Enable()
	{
		border_9SpriteR.enabled = true;
		hp_9SprtieR.enabled = true;
		loss_9SpriteR.enabled = true;
	}

	public void CancelFading()
	{
		if (isFading)
		{
			UpdateControl.myEvent -= _FadingIn;
			UpdateControl.myEvent -= _FadingOut;
		}
	}

	public void AlphaChange(float alpha)
	{
		border_9Sprite.color = new Color(border_9Sprite.color.r, border_9Sprite.color.g, border_9Sprite.color.b, alpha);
		hp_9Sprtie.color = new Color(hp_9Sprtie.color.r, hp_9Sprtie.color.g, hp_9Sprtie.color.b, alpha);
		loss_9Sprite.color = new Color(loss_9Sprite.color.r, loss_9Sprite.color.g, loss_9Sprite.color.b, alpha);

		if (decor_Sprite != null)
		{
			decor_Sprite.color = new Color(decor_Sprite.color.r, decor_Sprite.color.g, decor_Sprite.color.b, alpha);
		}
	}

	public void FadeIn(float time = 1.0f)
	{
		if (isFading)
		{
			UpdateControl.myEvent -= _FadingIn;
			UpdateControl.myEvent -= _FadingOut;
		}
		else
		{
			// Height is restored first. Then the hp width is cut by the loss sprite's current
			// width, and it stays cut until the fade finishes.
			hp_9Sprtie.dimensions = new Vector2(_progressRect.width, _progressRect.height);
			hp_9Sprtie.dimensions = new Vector2(_progressRect.width - loss_9Sprite.dimensions.x, hp_9Sprtie.dimensions.y);
		}

		isFading = true;
		Enable();

		currentAlpha = border_9Sprite.color.a;
		// The rate is based on the current alpha, so each fade lasts `time` whatever its start.
		// Example: from 0.4 over 1 s gives 0.6 per second.
		alphaVelocity = (1.0f - currentAlpha) / time;

		UpdateControl.myEvent += _FadingIn;
	}

	public void FadeOut(float time = 1.0f)
	{
		if (isFading)
		{
			UpdateControl.myEvent -= _FadingIn;
			UpdateControl.myEvent -= _FadingOut;
		}
		else
		{
			hp_9Sprtie.dimensions = new Vector2(_progressRect.width, _progressRect.height);
			hp_9Sprtie.dimensions = new Vector2(_progressRect.width - loss_9Sprite.dimensions.x, hp_9Sprtie.dimensions.y);
		}

		isFading = true;
		currentAlpha = border_9Sprite.color.a;
		alphaVelocity = (0.0f - currentAlpha) / time;

		UpdateControl.myEvent += _FadingOut;
	}

	private void _FadingOut()
	{
		currentAlpha += alphaVelocity * Time.deltaTime;

		// At the end the full hp width is restored and the renderers are switched off.
		if (currentAlpha <= 0.0f)
		{
			hp_9Sprtie.dimensions = new Vector2(_progressRect.width, _progressRect.height);

			currentAlpha = 0.0f;
			UpdateControl.myEvent -= _FadingOut;
			isFading = false;

			Disable();
		}

		border_9Sprite.color = new Color(border_9Sprite.color.r, border_9Sprite.color.g, border_9Sprite.color.b, currentAlpha);
		hp_9Sprtie.color = new Color(hp_9Sprtie.color.r, hp_9Sprtie.color.g, hp_9Sprtie.color.b, currentAlpha);
		loss_9Sprite.color = new Color(loss_9Sprite.color.r, loss_9Sprite.color.g, loss_9Sprite.color.b, currentAlpha);

		if (decor_Sprite != null)
		{
			decor_Sprite.color = new Color(decor_Sprite.color.r, decor_Sprite.color.g, decor_Sprite.color.b, currentAlpha);
		}
	}

	private void _FadingIn()
	{
		currentAlpha += alphaVelocity * Time.deltaTime;

		// The decor sprite's alpha is only set when the fade-in completes. The hp span's alpha is
		// set on every step here, unlike in the fade-out.
		if (currentAlpha >= 1.0f)
		{
			hp_9Sprtie.dimensions = new Vector2(_progressRect.width, _progressRect.height);

			currentAlpha = 1.0f;
			UpdateControl.myEvent -= _FadingIn;
			isFading = false;

			if (decor_Sprite != null)
			{
				decor_Sprite.color = new Color(decor_Sprite.color.r, decor_Sprite.color.g, decor_Sprite.color.b, currentAlpha);
			}
		}

		border_9Sprite.color = new Color(border_9Sprite.color.r, border_9Sprite.color.g, border_9Sprite.color.b, currentAlpha);
		hp_9Sprtie.color = new Color(hp_9Sprtie.color.r, hp_9Sprtie.color.g, hp_9Sprtie.color.b, currentAlpha);
		hpSpan_9Sprtie.color = new Color(hpSpan_9Sprtie.color.r, hpSpan_9Sprtie.color.g, hpSpan_9Sprtie.color.b, currentAlpha);
		loss_9Sprite.color = new Color(loss_9Sprite.color.r, loss_9Sprite.color.g, loss_9Sprite.color.b, currentAlpha);
	}

	private void SetLossPercentage(float percentage)
	{
		// percentage is the lost fraction, matching 1 − value in the other methods; 0.25 covers a
		// quarter of the width.
		loss_9Sprite.dimensions = new Vector2(_progressRect.width * percentage, loss_9Sprite.dimensions.y);
	}
}
