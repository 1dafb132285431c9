using System;
using UnityEngine;

/// <summary>
/// The small square icon of a card: its monster's picture (drawn by a SpriteView from the icon workset), a
/// frame, a shining border, a lighten layer and two particle glows (background, warning). A Button: tap and long
/// tap (by default the long tap opens the card view). Create loads the CardIcon_Prefab (or builds a bare one)
/// and, with a card, Init shows it. Looks: SetDarken, SetTransparent, SetAlphaToAllComponents, GoLighten,
/// SetShinningBorder, PlayAnimationShinning(Fast) (the border flashes for a while), Play/StopWarningGrow.
/// Icons register with the texture loader under their identifier, which reloads their picture
/// (SetIconSprite) after the materials were unloaded (it clears _setupSpriteDone).
/// </summary>
public class CardIcon : Button {

	public const string ICON_WORKSET = "MonsterIcon";
	public const float SHINNING_TIME = 1.2f;
	public const float SHINNING_FAST_TIME = 0.4f;
	public static readonly Color DARKEN_COLOR = new Color(0.3f, 0.3f, 0.3f, 1f);
	public const float TRANSPARENT_ALPHA = 0.6f;

	static int _nextIdentifier;

	public tk2dSprite frame_Sprite;
	public tk2dSprite tk2dIcon_Sprite;
	public RalteZa.SpriteView cardIconSpriteView;
	public GameObject shinningBorder;
	public GameObject lightenLayer_GO;
	public ParticleSystem backgroundGrow_PS;
	public ParticleSystem warningGrow_PS;

	public Card card;
	public int cardId;
	public bool _setupSpriteDone;

	readonly string _identifier = "CardIcon_" + (_nextIdentifier++);
	bool _noFrame;
	bool _isWarning;
	float _shinningUntil = -1f;
	Color _baseColor = Color.white;

	/// <summary>The key the texture loader keeps this icon under (one per icon).</summary>
	public string identifier {
		get { return _identifier; }
	}

	/// <summary>The name of the monster's picture in the icon workset (the monster id, or its skin's).</summary>
	public string monsterSpriteName {
		get {
			if (card == null) {
				return string.Empty;
			}
			return card.skinId > 0 ? card.monsterId + "_" + card.skinId : card.monsterId.ToString();
		}
	}

	public string MainWorkSetName {
		get { return ICON_WORKSET; }
	}

	public float localScaleX {
		get { return transform.localScale.x; }
		set { Vector3 s = transform.localScale; transform.localScale = new Vector3(value, s.y, s.z); }
	}

	public float localScaleY {
		get { return transform.localScale.y; }
		set { Vector3 s = transform.localScale; transform.localScale = new Vector3(s.x, value, s.z); }
	}

	/// <summary>The space the icon takes (its collider's, else its frame's renderer's).</summary>
	public Bounds CardIconBounds {
		get {
			Collider c = GetComponent<Collider>();
			if (c != null) {
				return c.bounds;
			}
			Renderer r = frame_Sprite != null ? frame_Sprite.GetComponent<Renderer>() : GetComponent<Renderer>();
			return r != null ? r.bounds : new Bounds(transform.position, Vector3.zero);
		}
	}

	///////////////////////////////////////////////////////////////
	// creation
	///////////////////////////////////////////////////////////////

	public static CardIcon Create() {
		CardIcon icon = ResourcesManager.PrefabLoader.Load<CardIcon>(ResourcesManager.PrefabLoader.ID.CardIcon_Prefab);
		if (icon == null) {
			GameObject go = new GameObject("CardIcon");
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(1f, 1f, 0.01f);
			icon = go.AddComponent<CardIcon>();
		}
		return icon;
	}

	/// <summary>An icon of the card, under parent (at its origin, unit scale) when one is given; noFrame hides the frame.</summary>
	public static CardIcon Create(Card card, Transform parent = null, bool noFrame = false) {
		CardIcon icon = Create();
		if (parent != null) {
			icon.transform.parent = parent;
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;
		}
		icon._noFrame = noFrame;
		icon.Init(card);
		return icon;
	}

	/// <summary>
	/// Shows the card. index is the card's place in a team (-1 for none); with enableCardView the long tap opens
	/// the card view.
	/// </summary>
	public void Init(Card card, int index = -1, bool enableCardView = true) {
		this.card = card;
		cardId = card != null ? card.cardId : 0;
		_setupSpriteDone = false;
		if (frame_Sprite != null) {
			frame_Sprite.gameObject.SetActive(!_noFrame);
		}
		if (shinningBorder != null) {
			shinningBorder.SetActive(false);
		}
		if (lightenLayer_GO != null) {
			lightenLayer_GO.SetActive(false);
		}
		CleanLongTap();
		if (card != null && enableCardView) {
			onLongTap = () => {
				CardViewController.PopUp(this.card, this, () => { });
			};
		}
		SetIconSprite(false);
		// The texture loader exists once the expansion is loaded; icons made before that are not reloaded.
		if (Core.expansionLoaded) {
			ResourcesManager.TextureLoader.AddCardIcon(this);
		}
		_baseColor = Color.white;
		ApplyColor(_baseColor);
	}

	/// <summary>Draws the monster's picture, unless it is already drawn (forceMode draws it again).</summary>
	public void SetIconSprite(bool forceMode) {
		if (_setupSpriteDone && !forceMode) {
			return;
		}
		if (cardIconSpriteView != null) {
			if (card == null || !cardIconSpriteView.SetMonster(monsterSpriteName, MainWorkSetName)) {
				cardIconSpriteView.SetDefaultMonster();
			}
		}
		_setupSpriteDone = true;
	}

	public bool IsActive() {
		return gameObject.activeSelf;
	}

	///////////////////////////////////////////////////////////////
	// looks
	///////////////////////////////////////////////////////////////

	void ApplyColor(Color c) {
		foreach (tk2dBaseSprite s in GetComponentsInChildren<tk2dBaseSprite>(true)) {
			s.color = c;
		}
		if (cardIconSpriteView != null) {
			cardIconSpriteView.BaseColor = c;
		}
	}

	public void SetDarken(bool isDarken) {
		_baseColor = isDarken ? DARKEN_COLOR : Color.white;
		ApplyColor(_baseColor);
	}

	public void SetTransparent(bool isTransparent) {
		_baseColor = new Color(1f, 1f, 1f, isTransparent ? TRANSPARENT_ALPHA : 1f);
		ApplyColor(_baseColor);
	}

	/// <summary>Every part of the icon at this alpha (the colours kept).</summary>
	public void SetAlphaToAllComponents(float alpha) {
		Color c = _baseColor;
		c.a = alpha;
		ApplyColor(c);
	}

	/// <summary>Lays the lighten layer over the icon, or takes it off.</summary>
	public void GoLighten(bool isLighten) {
		if (lightenLayer_GO != null) {
			lightenLayer_GO.SetActive(isLighten);
		}
	}

	/// <summary>
	/// The frame of another element than the card's own ("cardIconFrame_" + the element's name), for an icon that
	/// shows the card as it is in battle under a changed element.
	/// </summary>
	public void SetFakeBorder(Element.ID element) {
		fakeBorderElement = element;
		if (frame_Sprite != null) {
			frame_Sprite.SetSprite("cardIconFrame_" + element.ToString());
		}
	}

	/// <summary>The element SetFakeBorder gave the frame (NONE: the card's own).</summary>
	public Element.ID fakeBorderElement = Element.ID.NONE;

	public void SetShinningBorder(bool show, Color color) {
		if (shinningBorder == null) {
			return;
		}
		shinningBorder.SetActive(show);
		foreach (tk2dBaseSprite s in shinningBorder.GetComponentsInChildren<tk2dBaseSprite>(true)) {
			s.color = color;
		}
	}

	/// <summary>The shining border shows for a moment (SHINNING_TIME).</summary>
	public void PlayAnimationShinning() {
		Shine(SHINNING_TIME);
	}

	public void PlayAnimationShinningFast() {
		Shine(SHINNING_FAST_TIME);
	}

	void Shine(float time) {
		if (shinningBorder != null) {
			shinningBorder.SetActive(true);
		}
		_shinningUntil = Time.time + time;
	}

	public void PlayBackgroundGrow() {
		if (backgroundGrow_PS != null) {
			backgroundGrow_PS.Stop();
			backgroundGrow_PS.Clear();
			backgroundGrow_PS.Play();
		}
	}

	/// <summary>The warning glow: its particles, and the frame beating, until StopWarningGrow.</summary>
	public void PlayWarningGrow() {
		if (_isWarning) {
			return;
		}
		_isWarning = true;
		if (warningGrow_PS != null) {
			warningGrow_PS.Play();
		}
		if (frame_Sprite != null) {
			PresetAnimation.EnergyCrystal.Start(frame_Sprite);
		}
	}

	public void StopWarningGrow() {
		if (!_isWarning) {
			return;
		}
		_isWarning = false;
		if (warningGrow_PS != null) {
			warningGrow_PS.Stop();
			warningGrow_PS.Clear();
		}
		if (frame_Sprite != null) {
			PresetAnimation.EnergyCrystal.Stop(frame_Sprite);
		}
	}

	protected virtual void LateUpdate() {
		if (_shinningUntil >= 0f && Time.time >= _shinningUntil) {
			_shinningUntil = -1f;
			if (shinningBorder != null) {
				shinningBorder.SetActive(false);
			}
		}
	}
}
