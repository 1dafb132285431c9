/*
 * Drives a pop-up menu of shortcut buttons that opens above an idle button and lays them out three
 * to a row. SetUp must run before ShowOptions. It resets the shared rowAvailable array, passes
 * that array to each button's Setup, sets the gaps the layout reads, and leaves every button
 * invisible and without input. ShowOptions places each button by its row and column, then raises
 * it and fades it in with iTween. A dismiss tap or HideOptions fades and lowers the buttons, and
 * the completion of the last button's fade closes the panel and re-enables the outer colliders.
 * The coroutines never yield and only schedule tweens, so button input comes back through tween
 * completion callbacks.
 */
using System;
using System.Collections;
using UnityEngine;

public class MenuLayerShortcutMenu : MonoBehaviour
{
	/// <summary>
	/// Anchor for the layout: the top of its sprite bounds is the y of row 0, and HideOptionsDelay
	/// slides buttons back down to it.
	/// </summary>
	public tk2dSprite IdleButtonSprite;

	/// <summary>
	/// Badge that Start hides and that SetUp shows only when some button has isEvent set; SetUp
	/// never hides it again.
	/// </summary>
	public tk2dSprite eventSprite;

	public GameObject eventPS;

	public GameObject OptionsPanel;

	public GameObject innerDarkGlow;

	public GameObject outerDarkGlow;

	public Button dismissButton;

	public BoxCollider boxCollider;

	/// <summary>
	/// Laid out by index: button i sits in row i / 3 and column i % 3. Start reads entry 0, so the
	/// array must not be empty.
	/// </summary>
	public ShortcutButton[] shortcutButtons;

	/// <summary>
	/// Set by SetUp to the idle button's world position plus the max corner of its sprite bounds.
	/// </summary>
	private float bottomAnchorX;

	private float bottomAnchorY;

	/// <summary>
	/// Horizontal and vertical gaps between buttons. They stay zero until SetUp assigns 120 and 70.
	/// </summary>
	private float bufferX;

	private float bufferY;

	/// <summary>
	/// Column and row step sizes, taken in Start from the max corner of the first button's sprite
	/// bounds. Every button is spaced as if it shared that size.
	/// </summary>
	private float spriteX;

	private float spriteY;

	/// <summary>
	/// Distance each button rises at the end of ShowSimpleButtonAnimation and drops on hide, so a
	/// show followed by a hide returns it to its row line.
	/// </summary>
	private const float SHIFT_UP_INTERVAL = 10f;

	/// <summary>
	/// Per-row count the layout switches on (3, 2 or 1), indexed by i / 3, so five entries allow at
	/// most 15 buttons. SetUp replaces it with zeros before passing it to each button's Setup.
	/// </summary>
	public int[] rowAvailable = new int[5];

	/// <summary>
	/// True while a finger moves over the dismiss button and false after it leaves; the handlers
	/// wired in Start set it.
	/// </summary>
	public bool onBackgroundDismissButton;

	/// <summary>
	/// Per-row toggle for two-button rows: false sends the next available button left, true sends
	/// it right, and each placement flips it. SetUp does not reset it, so it carries over between
	/// openings. Two placements in a row bring it back to false.
	/// </summary>
	public bool[] hasLeft = new bool[5];

	/// <summary>
	/// Seconds for the sideways slide and the reminder growth in ShowButtonAnimation, and for the
	/// outer glow pulse on hide. ShowSimpleButtonAnimation adds 0.05 to it for its rise.
	/// </summary>
	private const float SIDE_SPLIT_TIME = 0.1f;

	/// <summary>
	/// Hides the badge, particles and panel and caches the button size. It must run before the
	/// layout code, which reads spriteX and spriteY.
	/// </summary>
	public void Start()
	{
		this.eventSprite.gameObject.SetActive(false);
		this.eventSprite.enabled = false;
		this.innerDarkGlow.transform.localScale = Vector3.one;
		this.outerDarkGlow.transform.localScale = Vector3.one;
		this.spriteY = this.shortcutButtons[0].sprite.GetBounds().max.y;
		this.spriteX = this.shortcutButtons[0].sprite.GetBounds().max.x;
		this.OptionsPanel.SetActive(false);
		// The tap disables the dismiss button before hiding, so a second tap cannot start another
		// hide while one runs. HideSimpleOptionsDelay turns it back on when the panel closes.
		this.dismissButton.onTap += delegate()
		{
			AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
			this.dismissButton.enable = false;
			HideOptions(null);
		};
		this.dismissButton.onFingerMove += delegate(Vector2 v2)
		{
			this.onBackgroundDismissButton = true;
		};
		this.dismissButton.onLeave += delegate()
		{
			this.onBackgroundDismissButton = false;
		};
        this.eventPS.SetActive(false);
	}

	/// <summary>
	/// Prepares the next opening: it recomputes the anchors and gaps, rebuilds rowAvailable, and
	/// resets every button to transparent and inert with its tweens stopped.
	/// </summary>
	public void SetUp()
	{
		this.bottomAnchorX = this.IdleButtonSprite.gameObject.transform.position.x + this.IdleButtonSprite.GetBounds().max.x;
		this.bottomAnchorY = this.IdleButtonSprite.gameObject.transform.position.y + this.IdleButtonSprite.GetBounds().max.y;
		this.bufferX = 120f;
		this.bufferY = 70f;
		// This is a new array rather than a cleared one, so every Setup call in the loop below
		// gets the same fresh instance that the layout later reads.
		this.rowAvailable = new int[5];
		this.OptionsPanel.SetActive(false);
		this.boxCollider.enabled = false;
		ShortcutButton[] buttons = this.shortcutButtons;
		for (int i = 0; i < buttons.Length; i++)
		{
			ShortcutButton shortcutButton = buttons[i];
			shortcutButton.button.CleanEvents();
			shortcutButton.Setup(this.rowAvailable);
			// Only alpha is zeroed and RGB is kept, so the fade-in tweens, which change only
			// alpha, bring back the original tint.
			shortcutButton.sprite.color = new Color(shortcutButton.sprite.color.r, shortcutButton.sprite.color.g, shortcutButton.sprite.color.b, 0f);
			shortcutButton.reminder_TC.textmesh.color = new Color(shortcutButton.reminder_TC.textmesh.color.r, shortcutButton.reminder_TC.textmesh.color.g, shortcutButton.reminder_TC.textmesh.color.b, 0f);
			shortcutButton.reminder_Sprite.color = new Color(shortcutButton.reminder_Sprite.color.r, shortcutButton.reminder_Sprite.color.g, shortcutButton.reminder_Sprite.color.b, 0f);
			// Stopping the button's tweens also drops their pending completion callbacks, which
			// would otherwise switch its input back on.
			iTween.Stop(shortcutButton.gameObject);
			shortcutButton.boxCollider.enabled = false;
			shortcutButton.button.enable = false;
			// This only turns the badge on. With no event button, the badge stays as Start or an
			// earlier SetUp left it.
			if (shortcutButton.isEvent)
			{
				this.eventSprite.gameObject.SetActive(true);
				this.eventSprite.enabled = true;
				this.eventSprite.transform.localPosition = new Vector3(1.174675f, 0f, -80f);
			}
			// When isTGS is set, the badge sprite is swapped, scaled by 1.5 and moved, and the
			// particle object is started. This branch does not activate the badge itself.
			if (shortcutButton.isTGS)
			{
				this.eventSprite.SetSprite("TGS");
                this.eventSprite.scale = Vector3.one * 1.5f;
				this.eventSprite.transform.localPosition = new Vector3(-9.17f, 0f, -80f);
                this.eventPS.SetActive(true);
			}
			// Glow and outline are optional on each button, so each is null-checked before its
			// alpha is cleared.
			if (shortcutButton.glowSprite != null)
			{
				shortcutButton.glowSprite.color = new Color(shortcutButton.glowSprite.color.r, shortcutButton.glowSprite.color.g, shortcutButton.glowSprite.color.b, 0f);
				iTween.Stop(shortcutButton.glowSprite.gameObject);
			}
			if (shortcutButton.outlineSprite != null)
			{
				shortcutButton.outlineSprite.color = new Color(shortcutButton.outlineSprite.color.r, shortcutButton.outlineSprite.color.g, shortcutButton.outlineSprite.color.b, 0f);
				iTween.Stop(shortcutButton.outlineSprite.gameObject);
			}
		}
	}

	/// <summary>
	/// Opens the menu with the simple animation. Each button is first reset to transparent and
	/// inert, then ShowSimpleButtonAnimation places it and fades it in. Call SetUp first so
	/// rowAvailable and the gaps are in place.
	/// </summary>
	public void ShowOptions()
	{
		this.OptionsPanel.SetActive(true);
		ShortcutButton[] buttons = this.shortcutButtons;
		for (int i = 0; i < buttons.Length; i++)
		{
			ShortcutButton shortcutButton = buttons[i];
			shortcutButton.sprite.color = new Color(shortcutButton.sprite.color.r, shortcutButton.sprite.color.g, shortcutButton.sprite.color.b, 0f);
			shortcutButton.reminder_TC.textmesh.color = new Color(shortcutButton.reminder_TC.textmesh.color.r, shortcutButton.reminder_TC.textmesh.color.g, shortcutButton.reminder_TC.textmesh.color.b, 0f);
			shortcutButton.reminder_Sprite.color = new Color(shortcutButton.reminder_Sprite.color.r, shortcutButton.reminder_Sprite.color.g, shortcutButton.reminder_Sprite.color.b, 0f);
			// Cancels any running hide tweens; their completion would otherwise re-enable the
			// button part way through the show.
			iTween.Stop(shortcutButton.gameObject);
			shortcutButton.boxCollider.enabled = false;
			shortcutButton.button.enable = false;
			if (shortcutButton.glowSprite != null)
			{
				shortcutButton.glowSprite.color = new Color(shortcutButton.glowSprite.color.r, shortcutButton.glowSprite.color.g, shortcutButton.glowSprite.color.b, 0f);
				iTween.Stop(shortcutButton.glowSprite.gameObject);
			}
			if (shortcutButton.outlineSprite != null)
			{
				shortcutButton.outlineSprite.color = new Color(shortcutButton.outlineSprite.color.r, shortcutButton.outlineSprite.color.g, shortcutButton.outlineSprite.color.b, 0f);
				iTween.Stop(shortcutButton.outlineSprite.gameObject);
			}
		}
		// The coroutine has no yields, so all its tweens are scheduled before StartCoroutine
		// returns.
		base.StartCoroutine(this.ShowSimpleButtonAnimation());
	}

	/// <summary>
	/// Animated close. If afterHide is given, it is called when the last button's fade completes,
	/// before the panel is deactivated.
	/// </summary>
	public void HideOptions(Action afterHide)
	{
		base.StartCoroutine(this.HideSimpleOptionsDelay(afterHide));
	}

	/// <summary>
	/// Closes at once and leaves the buttons as the animated hide ends them: lowered by
	/// SHIFT_UP_INTERVAL, transparent, reminder at half scale, and with their own input on. The
	/// panel is hidden, and the dismiss button and outer collider are enabled.
	/// </summary>
	public void HideOptionsImmediate(){
		this.dismissButton.enable = false;
		for(int i = 0; i < shortcutButtons.Length; i++){
			int tempI = i;

			iTween.Stop(this.shortcutButtons[tempI].gameObject);
			this.shortcutButtons[tempI].boxCollider.enabled = false;
			this.shortcutButtons[tempI].button.enable = false;

			float alpha = 0f;
			// Undoes the rise from ShowSimpleButtonAnimation. Calling this twice in a row lowers
			// the buttons twice.
			this.shortcutButtons[tempI].gameObject.transform.localPosition = new Vector3(this.shortcutButtons[tempI].gameObject.transform.localPosition.x, this.shortcutButtons[tempI].gameObject.transform.localPosition.y - SHIFT_UP_INTERVAL, this.shortcutButtons[tempI].gameObject.transform.localPosition.z);

			this.shortcutButtons[tempI].boxCollider.enabled = true;
			this.shortcutButtons[tempI].button.enable = true;
			this.shortcutButtons[tempI].reminder_GO.transform.localScale =  Vector3.one* 0.5f;

			this.shortcutButtons[tempI].sprite.color = new Color(this.shortcutButtons[tempI].sprite.color.r, this.shortcutButtons[tempI].sprite.color.g, this.shortcutButtons[tempI].sprite.color.b, alpha);
			this.shortcutButtons[tempI].title_TC.textmesh.color = new Color(this.shortcutButtons[tempI].title_TC.textmesh.color.r, this.shortcutButtons[tempI].title_TC.textmesh.color.g, this.shortcutButtons[tempI].title_TC.textmesh.color.b, alpha);
			this.shortcutButtons[tempI].status_TC.textmesh.color = new Color(this.shortcutButtons[tempI].status_TC.textmesh.color.r, this.shortcutButtons[tempI].status_TC.textmesh.color.g, this.shortcutButtons[tempI].status_TC.textmesh.color.b, alpha);
			this.shortcutButtons[tempI].reminder_Sprite.color = new Color(this.shortcutButtons[tempI].reminder_Sprite.color.r, this.shortcutButtons[tempI].reminder_Sprite.color.g, this.shortcutButtons[tempI].reminder_Sprite.color.b, alpha);
			this.shortcutButtons[tempI].reminder_TC.textmesh.color = new Color(this.shortcutButtons[tempI].reminder_TC.textmesh.color.r, this.shortcutButtons[tempI].reminder_TC.textmesh.color.g, this.shortcutButtons[tempI].reminder_TC.textmesh.color.b, alpha);
			if (this.shortcutButtons[tempI].glowSprite != null)
			{
				this.shortcutButtons[tempI].glowSprite.color = new Color(this.shortcutButtons[tempI].glowSprite.color.r, this.shortcutButtons[tempI].glowSprite.color.g, this.shortcutButtons[tempI].glowSprite.color.b, alpha);
			}
			if (this.shortcutButtons[tempI].outlineSprite != null)
			{
				this.shortcutButtons[tempI].outlineSprite.color = new Color(this.shortcutButtons[tempI].outlineSprite.color.r, this.shortcutButtons[tempI].outlineSprite.color.g, this.shortcutButtons[tempI].outlineSprite.color.b, alpha);
			}
		}
		// Collapses the backdrop that ShowSimpleButtonAnimation scaled up to 10000.
		this.innerDarkGlow.transform.localScale = Vector3.one * 0f;
		this.OptionsPanel.SetActive(false);
		this.dismissButton.enable = true;
		this.boxCollider.enabled = true;
	}

	/// <summary>
	/// Places each button, then starts two tweens on it: a rise that enables input when done, and
	/// an alpha fade to 1 that then starts the glow. Each button starts 0.01 s after the previous
	/// one.
	/// </summary>
	private IEnumerator ShowSimpleButtonAnimation()
	{
		// Set straight to 10000 with no tween, unlike ShowButtonAnimation, which grows it over 0.4
		// s.
		this.innerDarkGlow.transform.localScale = Vector3.one * 10000f;
		float delayTime = 0f;
		for (int i = 0; i < this.shortcutButtons.Length; i++)
		{
			int tempI = i;
			// Rows stack upward from the top of the idle button, one sprite height plus bufferY
			// apart. With spriteY 50, bufferY 70 and idle top 40, button 4 is in row 1 at 50 + 70
			// + 40 = 160. The index is already integer-divided, so the floor changes nothing.
			float currY = (float)(Mathf.FloorToInt((float)(tempI / 3)) * this.spriteY + Mathf.FloorToInt((float)(tempI / 3)) * this.bufferY) + this.IdleButtonSprite.GetBounds().max.y;
			float x = 0f;

			// x stays 0 for a one-button row, for any count other than 3, 2 or 1, and for an
			// unavailable button in a two-button row.
			switch (this.rowAvailable[tempI/3])
			{
			case 3:
				// Three across: columns 0, 1 and 2 map to -1, 0 and 1 steps of spriteX + bufferX.
				// With spriteX 60 and bufferX 120, that gives -180, 0 and 180.
				x = (float)(tempI % 3 - 1) * this.spriteX + (float)(tempI % 3 - 1) * this.bufferX;
				break;
			case 2:
				if (shortcutButtons[tempI].isAvailable)
				{
					// Two across: the first available button in the row goes half a step left and
					// the next goes half a step right. With spriteX 60 and bufferX 120, that gives
					// -90 and 90.
					if (!hasLeft[tempI / 3])
					{
						this.hasLeft[tempI / 3] = true;
						x = -(this.spriteX + this.bufferX) / 2f;
					}
					else
					{
						this.hasLeft[tempI / 3] = false;
						x = (this.spriteX + this.bufferX) / 2f;
					}
				}
				break;
			case 1:
				break;
			}
			// The reminder is set straight to half scale here; only ShowButtonAnimation grows it
			// from 0.
			shortcutButtons[tempI].reminder_GO.transform.localScale = Vector3.one * 0.5f;
			this.shortcutButtons[tempI].gameObject.transform.localPosition = new Vector3(x, currY, this.shortcutButtons[tempI].gameObject.transform.localPosition.z);

			// The rise starts from the y just assigned, so the button ends SHIFT_UP_INTERVAL above
			// its row line. Its input is enabled only when this tween completes.
			iTween.ValueTo(this.shortcutButtons[tempI].gameObject,
				iTween.Hash(new object[]
					{
						"from", this.shortcutButtons[tempI].gameObject.transform.localPosition.y,
			"to", this.shortcutButtons[tempI].gameObject.transform.localPosition.y + SHIFT_UP_INTERVAL,
			"time", SIDE_SPLIT_TIME + 0.05f,
			"delay", delayTime,
			"easetype", iTween.EaseType.easeInQuint,

			"onupdate", new Action<System.Object>(delegate(System.Object newVal)
			{
				float value = (float)newVal;
				this.shortcutButtons[tempI].gameObject.transform.localPosition = new Vector3(this.shortcutButtons[tempI].gameObject.transform.localPosition.x, value, this.shortcutButtons[tempI].gameObject.transform.localPosition.z);
			}),

			"oncomplete", new Action<System.Object>(delegate(System.Object newVal)
			{
				this.shortcutButtons[tempI].boxCollider.enabled = true;
				this.shortcutButtons[tempI].button.enable = true;
			})
			}));
			// Fades the alpha of sprite, title, status and both reminder parts over 0.25 s, with
			// the same delay as the rise.
			iTween.ValueTo(this.shortcutButtons[tempI].gameObject,
				iTween.Hash(new object[]
					{
						"from", 0f,
			"to", 1f,

			"time", 0.25f,
			"delay", delayTime,

			"onupdate", new Action<System.Object>(delegate(System.Object newVal)
			{
				float value = (float)newVal;
				this.shortcutButtons[tempI].sprite.color = new Color(this.shortcutButtons[tempI].sprite.color.r, this.shortcutButtons[tempI].sprite.color.g, this.shortcutButtons[tempI].sprite.color.b, value);
				this.shortcutButtons[tempI].title_TC.textmesh.color = new Color(this.shortcutButtons[tempI].title_TC.textmesh.color.r, this.shortcutButtons[tempI].title_TC.textmesh.color.g, this.shortcutButtons[tempI].title_TC.textmesh.color.b, value);
				this.shortcutButtons[tempI].status_TC.textmesh.color = new Color(this.shortcutButtons[tempI].status_TC.textmesh.color.r, this.shortcutButtons[tempI].status_TC.textmesh.color.g, this.shortcutButtons[tempI].status_TC.textmesh.color.b, value);
				this.shortcutButtons[tempI].reminder_Sprite.color = new Color(this.shortcutButtons[tempI].reminder_Sprite.color.r, this.shortcutButtons[tempI].reminder_Sprite.color.g, this.shortcutButtons[tempI].reminder_Sprite.color.b, value);
				this.shortcutButtons[tempI].reminder_TC.textmesh.color = new Color(this.shortcutButtons[tempI].reminder_TC.textmesh.color.r, this.shortcutButtons[tempI].reminder_TC.textmesh.color.g, this.shortcutButtons[tempI].reminder_TC.textmesh.color.b, value);
			}),

			"oncomplete", new Action<System.Object>(delegate(System.Object newVal)
			{

				// glow + outline
				if(this.shortcutButtons[tempI].glowSprite != null){
					// The glow pulses between 0 and 0.5 alpha in a ping-pong loop that keeps
					// running after the show, with its colour forced to white.
					iTween.ValueTo(this.shortcutButtons[tempI].glowSprite.gameObject,
						iTween.Hash(new object[]{
							"from", 0,
			"to", 0.5f,
			"time", 0.4f,
			"looptype", iTween.LoopType.pingPong,

			"onupdate", new Action<System.Object>(delegate(System.Object newerVal)
			{
				float value = (float)newerVal;
				this.shortcutButtons[tempI].glowSprite.color = new Color(1f, 1f, 1f, value);
			})
						}));

					// The outline check sits inside the glow check, so a button with an outline
					// but no glow gets no outline fade. The outline fades once to 0.3 and does not
					// loop.
					if(this.shortcutButtons[tempI].outlineSprite != null){
						iTween.ValueTo(this.shortcutButtons[tempI].outlineSprite.gameObject,
							iTween.Hash(new object[]{
								"from", 0,
			"to", 0.3f,
			"time", 0.2f,

			"onupdate", new Action<System.Object>(delegate(System.Object newerVal)
			{
				float value = (float)newerVal;
				this.shortcutButtons[tempI].outlineSprite.color = new Color(1f, 1f, 1f, value);
			})
							}));
					}
				}
			})}));
			// Staggers the next button by 0.01 s; with six buttons, the last one starts 0.05 s
			// after the first.
			delayTime += 0.01f;
		}
		yield break;
	}

	/// <summary>
	/// Input is cut on every button first. Each button then drops by SHIFT_UP_INTERVAL over 0.4 s
	/// while its glow, outline and main alpha fade over 0.2 s. The final cleanup hangs on the last
	/// button's alpha fade.
	/// </summary>
	private IEnumerator HideSimpleOptionsDelay(Action afterHide)
	{
		dismissButton.enable = false;
		ShortcutButton[] buttons = this.shortcutButtons;
		for (int l=0; l<buttons.Length; l++)
		{
			ShortcutButton shortcutButton = buttons[l];
			// This stops the show's rise and fade on the button. The glow and outline tweens run
			// on their own objects and are not touched here; the fades below start on those
			// objects.
			iTween.Stop(shortcutButton.gameObject);
			shortcutButton.boxCollider.enabled = false;
			shortcutButton.button.enable = false;
		}

		for (int i = 0; i < this.shortcutButtons.Length; i++)
		{
			int tempI = i;

			iTween.ValueTo(this.shortcutButtons[tempI].gameObject, iTween.Hash(new object[]
				{
					"from", this.shortcutButtons[tempI].gameObject.transform.localPosition.y,
			"to", this.shortcutButtons[tempI].gameObject.transform.localPosition.y - SHIFT_UP_INTERVAL,
			"time", 0.4f,
			"easetype", iTween.EaseType.easeInQuint,

			"onupdate", new Action<System.Object>(delegate(System.Object newVal)
			{
				float value = (float)newVal;
				this.shortcutButtons[tempI].gameObject.transform.localPosition = new Vector3(this.shortcutButtons[tempI].gameObject.transform.localPosition.x, value, this.shortcutButtons[tempI].gameObject.transform.localPosition.z);
			}),

			"oncomplete", new Action<System.Object>(delegate(System.Object newVal)
			{
				// When the drop finishes, the button's collider and input come back on and its
				// reminder returns to half scale, the same end state HideOptionsImmediate sets.
				this.shortcutButtons[tempI].boxCollider.enabled = true;
				this.shortcutButtons[tempI].button.enable = true;
				this.shortcutButtons[tempI].reminder_GO.transform.localScale = Vector3.one * 0.5f;
			})}));

			// glow + outline
			if(this.shortcutButtons[tempI].glowSprite != null){
				// Fades from whatever alpha the ping-pong loop has reached, so there is no jump.
				float glowFrom = this.shortcutButtons[tempI].glowSprite.color.a;
				iTween.ValueTo(this.shortcutButtons[tempI].glowSprite.gameObject,
					iTween.Hash(new object[]{
						"from", glowFrom,
			"to", 0,
			"time", 0.2f,
			"onupdate", new Action<System.Object>(delegate(System.Object newVal)
			{
				float value = (float)newVal;
				this.shortcutButtons[tempI].glowSprite.color = new Color(1f, 1f, 1f, value);
			})}));
			}

			if(this.shortcutButtons[tempI].outlineSprite != null){
				float outlineFrom = this.shortcutButtons[tempI].outlineSprite.color.a;
				iTween.ValueTo(this.shortcutButtons[tempI].outlineSprite.gameObject,
					iTween.Hash(new object[]{
						"from", outlineFrom,
			"to", 0,
			"time", 0.2f,
			"onupdate", new Action<System.Object>(delegate(System.Object newVal)
			{
				float value = (float)newVal;
				this.shortcutButtons[tempI].outlineSprite.color = new Color(1f, 1f, 1f, value);
			})
						}));
			}

			// alpha
			iTween.ValueTo(this.shortcutButtons[tempI].gameObject, iTween.Hash(new object[]{
				"from", 1f,
				"to", 0f,
				"time", 0.2f,

				"onupdate", new Action<System.Object>(delegate(System.Object newVal)
			{
				float value = (float)newVal;
				this.shortcutButtons[tempI].sprite.color = new Color(this.shortcutButtons[tempI].sprite.color.r, this.shortcutButtons[tempI].sprite.color.g, this.shortcutButtons[tempI].sprite.color.b, value);
				this.shortcutButtons[tempI].title_TC.textmesh.color = new Color(this.shortcutButtons[tempI].title_TC.textmesh.color.r, this.shortcutButtons[tempI].title_TC.textmesh.color.g, this.shortcutButtons[tempI].title_TC.textmesh.color.b, value);
				this.shortcutButtons[tempI].status_TC.textmesh.color = new Color(this.shortcutButtons[tempI].status_TC.textmesh.color.r, this.shortcutButtons[tempI].status_TC.textmesh.color.g, this.shortcutButtons[tempI].status_TC.textmesh.color.b, value);
				this.shortcutButtons[tempI].reminder_Sprite.color = new Color(this.shortcutButtons[tempI].reminder_Sprite.color.r, this.shortcutButtons[tempI].reminder_Sprite.color.g, this.shortcutButtons[tempI].reminder_Sprite.color.b, value);
				this.shortcutButtons[tempI].reminder_TC.textmesh.color = new Color(this.shortcutButtons[tempI].reminder_TC.textmesh.color.r, this.shortcutButtons[tempI].reminder_TC.textmesh.color.g, this.shortcutButtons[tempI].reminder_TC.textmesh.color.b, value);
			}),

				"oncomplete", new Action<System.Object>(delegate(System.Object newVal)
			{
				// Only the last button's fade runs the cleanup. Every fade here lasts 0.2 s with
				// no delay, so it ends together with the others. The cleanup runs while the 0.4 s
				// drops may still be moving.
				if (tempI != this.shortcutButtons.Length - 1)
				{
					return;
				}
				ShortcutButton[] allButtons = this.shortcutButtons;
				for (int k = 0; k < allButtons.Length; k++)
				{
					ShortcutButton shortcutButton = allButtons[k];

					shortcutButton.sprite.color = new Color(shortcutButton.sprite.color.r, shortcutButton.sprite.color.g, shortcutButton.sprite.color.b, 0f);
					shortcutButton.title_TC.textmesh.color = new Color(shortcutButton.title_TC.textmesh.color.r, shortcutButton.title_TC.textmesh.color.g, shortcutButton.title_TC.textmesh.color.b, 0f);
					shortcutButton.status_TC.textmesh.color = new Color(shortcutButton.status_TC.textmesh.color.r, shortcutButton.status_TC.textmesh.color.g, shortcutButton.status_TC.textmesh.color.b, 0f);
					shortcutButton.reminder_Sprite.color = new Color(shortcutButton.reminder_Sprite.color.r, shortcutButton.reminder_Sprite.color.g, shortcutButton.reminder_Sprite.color.b, 0f);
					shortcutButton.reminder_TC.textmesh.color = new Color(shortcutButton.reminder_TC.textmesh.color.r, shortcutButton.reminder_TC.textmesh.color.g, shortcutButton.reminder_TC.textmesh.color.b, 0f);
					if (this.shortcutButtons[tempI].glowSprite != null)
					{
						this.shortcutButtons[tempI].glowSprite.color = new Color(this.shortcutButtons[tempI].glowSprite.color.r, this.shortcutButtons[tempI].glowSprite.color.g, this.shortcutButtons[tempI].glowSprite.color.b, 0f);
					}
					if (this.shortcutButtons[tempI].outlineSprite != null)
					{
						this.shortcutButtons[tempI].outlineSprite.color = new Color(this.shortcutButtons[tempI].outlineSprite.color.r, this.shortcutButtons[tempI].outlineSprite.color.g, this.shortcutButtons[tempI].outlineSprite.color.b, 0f);
					}
				}
				this.innerDarkGlow.transform.localScale = Vector3.one * 0f;
				// When a callback is given, the panel-closing steps are added to that delegate, so
				// they run after the caller's code; otherwise they run directly.
				if (afterHide != null)
				{
					afterHide += delegate()
					{
						this.OptionsPanel.SetActive(false);
						this.dismissButton.enable = true;
						this.boxCollider.enabled = true;
					};
					afterHide();
				}
				else
				{
					this.OptionsPanel.SetActive(false);
					this.dismissButton.enable = true;
					this.boxCollider.enabled = true;
				}
			})}));
		}

		yield break;
	}

	/// <summary>
	/// Alternative opening. The outer glow pulses while the backdrop grows, and each button rises
	/// from the idle button to its row. It then slides sideways into its column, and only after
	/// that does it get input and a growing reminder; its alpha fades in throughout.
	/// </summary>
	private IEnumerator ShowButtonAnimation()
	{
		// The outer glow pulses from scale 1.5 to 1.3 every 0.15 s until the inner glow finishes
		// growing and stops it.
		iTween.ValueTo(this.outerDarkGlow, iTween.Hash(new object[]
			{
				"name", "OuterDarkGlow",
				"from", 1.5f,
				"to", 1.3f,
				"time", 0.15f,
				"looptype", iTween.LoopType.loop,
				"onupdate", new Action<System.Object>(delegate(System.Object newVal)
				{
					this.outerDarkGlow.transform.localScale = Vector3.one * (float)newVal;
				})
			}));
		iTween.ValueTo(this.innerDarkGlow, iTween.Hash(new object[]
			{
				"from", 0f,
				"to", 10000f,
				"time", 0.4f,
				"onupdate", new Action<System.Object>(delegate(System.Object newVal)
				{
					this.innerDarkGlow.transform.localScale = Vector3.one * (float)newVal;
				}),
				"oncomplete", new Action<System.Object>(delegate(System.Object newVal)
				{
					iTween.Stop(this.outerDarkGlow);
					// The dismiss button becomes tappable only once the backdrop is fully grown.
					this.dismissButton.collider.enabled = true;
				})
			}));

		for (int i = 0; i < this.shortcutButtons.Length; i++)
		{
			int tempI = i;
			float startY = this.IdleButtonSprite.GetBounds().max.y;
			// Same row formula as ShowSimpleButtonAnimation, but with no SHIFT_UP_INTERVAL rise,
			// and every button starts from the top of the idle button.
			float rowY = Mathf.FloorToInt((float)(tempI / 3)) * this.spriteY + Mathf.FloorToInt((float)(tempI / 3)) * this.bufferY + this.IdleButtonSprite.GetBounds().max.y;

			iTween.ValueTo(this.shortcutButtons[tempI].gameObject, iTween.Hash(new object[]
				{
					"from", startY,
					"to", rowY,
					"time", 0.15f,
					"easetype", iTween.EaseType.easeInQuint,
					"onupdate", new Action<System.Object>(delegate(System.Object newVal)
					{
						Vector3 position = this.shortcutButtons[tempI].gameObject.transform.localPosition;
						this.shortcutButtons[tempI].gameObject.transform.localPosition = new Vector3(position.x, (float)newVal, position.z);
					}),
					"oncomplete", new Action<System.Object>(delegate(System.Object newVal)
					{
						// slide the button out to its column, then enable it and grow its reminder
						Action<float> slideSideways = delegate(float targetX)
						{
							iTween.ValueTo(this.shortcutButtons[tempI].gameObject, iTween.Hash(new object[]
								{
									"from", 0f,
									"to", targetX,
									"time", SIDE_SPLIT_TIME,
									"easetype", iTween.EaseType.easeInQuint,
									"onupdate", new Action<System.Object>(delegate(System.Object newerVal)
									{
										Vector3 position = this.shortcutButtons[tempI].gameObject.transform.localPosition;
										this.shortcutButtons[tempI].gameObject.transform.localPosition = new Vector3((float)newerVal, position.y, position.z);
									}),
									"oncomplete", new Action<System.Object>(delegate(System.Object doneVal)
									{
										this.shortcutButtons[tempI].boxCollider.enabled = true;
										this.shortcutButtons[tempI].button.enable = true;
										iTween.ValueTo(this.shortcutButtons[tempI].reminder_GO, iTween.Hash(new object[]
											{
												"from", 0f,
												"to", 0.5f,
												"time", SIDE_SPLIT_TIME,
												"easetype", iTween.EaseType.easeInQuint,
												"onupdate", new Action<System.Object>(delegate(System.Object scaleVal)
												{
													this.shortcutButtons[tempI].reminder_GO.transform.localScale = Vector3.one * (float)scaleVal;
												})
											}));
									})
								}));
						};

						// After the rise, the middle of a three-button row and a lone button are
						// enabled where they stand at x 0; the rest slide out from x 0.
						int row = tempI / 3;
						if (this.rowAvailable[row] == 3)
						{
							int column = tempI % 3;
							if (column == 1)
							{
								this.shortcutButtons[tempI].boxCollider.enabled = true;
								this.shortcutButtons[tempI].button.enable = true;
							}
							else
							{
								slideSideways((float)(column - 1) * this.spriteX + (float)(column - 1) * this.bufferX);
							}
						}
						else if (this.rowAvailable[row] == 2)
						{
							// An unavailable button in a two-button row gets no slide and is never
							// enabled by this animation.
							if (this.shortcutButtons[tempI].isAvailable)
							{
								if (!this.hasLeft[row])
								{
									// The offset here is spriteX + bufferX / 2, wider than the
									// simple layout's (spriteX + bufferX) / 2. With spriteX 60 and
									// bufferX 120, that is ±120 instead of ±90.
									slideSideways(-(this.spriteX + this.bufferX / 2f));
									this.hasLeft[row] = true;
								}
								else
								{
									slideSideways(this.spriteX + this.bufferX / 2f);
									this.hasLeft[row] = false;
								}
							}
						}
						else if (this.rowAvailable[row] == 1)
						{
							this.shortcutButtons[tempI].boxCollider.enabled = true;
							this.shortcutButtons[tempI].button.enable = true;
						}
					})
				}));

			// Alpha runs to 2 over 0.3 s, so the parts reach full opacity before the tween ends.
			// Unity colours keep values above 1 as given.
			iTween.ValueTo(this.shortcutButtons[tempI].gameObject, iTween.Hash(new object[]
				{
					"from", 0f,
					"to", 2f,
					"time", 0.3f,
					"onupdate", new Action<System.Object>(delegate(System.Object newVal)
					{
						float value = (float)newVal;
						ShortcutButton shortcutButton = this.shortcutButtons[tempI];
						shortcutButton.sprite.color = new Color(shortcutButton.sprite.color.r, shortcutButton.sprite.color.g, shortcutButton.sprite.color.b, value);
						shortcutButton.title_TC.textmesh.color = new Color(shortcutButton.title_TC.textmesh.color.r, shortcutButton.title_TC.textmesh.color.g, shortcutButton.title_TC.textmesh.color.b, value);
						shortcutButton.status_TC.textmesh.color = new Color(shortcutButton.status_TC.textmesh.color.r, shortcutButton.status_TC.textmesh.color.g, shortcutButton.status_TC.textmesh.color.b, value);
						shortcutButton.reminder_Sprite.color = new Color(shortcutButton.reminder_Sprite.color.r, shortcutButton.reminder_Sprite.color.g, shortcutButton.reminder_Sprite.color.b, value);
						shortcutButton.reminder_TC.textmesh.color = new Color(shortcutButton.reminder_TC.textmesh.color.r, shortcutButton.reminder_TC.textmesh.color.g, shortcutButton.reminder_TC.textmesh.color.b, value);
					})
				}));
		}
		yield break;
	}

	/// <summary>
	/// Reverse of ShowButtonAnimation: input is cut, and the backdrop shrinks over 0.4 s while the
	/// outer glow pulses. Each button slides back to x 0, then down to the idle button, fading out
	/// over 0.25 s.
	/// </summary>
	private IEnumerator HideOptionsDelay(Action afterHide)
	{
		foreach (ShortcutButton shortcutButton in this.shortcutButtons)
		{
			iTween.Stop(shortcutButton.gameObject);
			shortcutButton.boxCollider.enabled = false;
			shortcutButton.button.enable = false;
		}

		iTween.ValueTo(this.outerDarkGlow, iTween.Hash(new object[]
			{
				"name", "OuterDarkGlow",
				"from", 1.5f,
				"to", 1.3f,
				"time", SIDE_SPLIT_TIME,
				"looptype", iTween.LoopType.loop,
				"onupdate", new Action<System.Object>(delegate(System.Object newVal)
				{
					this.outerDarkGlow.transform.localScale = Vector3.one * (float)newVal;
				})
			}));
		iTween.ValueTo(this.innerDarkGlow, iTween.Hash(new object[]
			{
				"from", 10000f,
				"to", 0f,
				"time", 0.4f,
				"onupdate", new Action<System.Object>(delegate(System.Object newVal)
				{
					this.innerDarkGlow.transform.localScale = Vector3.one * (float)newVal;
				}),
				"oncomplete", new Action<System.Object>(delegate(System.Object newVal)
				{
					// Runs at 0.4 s, after the 0.07 + 0.125 s button motion and the 0.25 s fades.
					// afterHide is called before the panel is deactivated and the colliders
					// re-enabled.
					iTween.Stop(this.outerDarkGlow);
					foreach (ShortcutButton shortcutButton in this.shortcutButtons)
					{
						shortcutButton.sprite.color = new Color(shortcutButton.sprite.color.r, shortcutButton.sprite.color.g, shortcutButton.sprite.color.b, 0f);
					}
					if (afterHide != null)
					{
						afterHide();
					}
					this.OptionsPanel.SetActive(false);
					// Unlike the simple hide, this re-enables the dismiss button's collider rather
					// than its enable flag.
					this.dismissButton.collider.enabled = true;
					this.boxCollider.enabled = true;
				})
			}));

		for (int i = 0; i < this.shortcutButtons.Length; i++)
		{
			int tempI = i;

			// first back to the centre column, then down to the idle button
			iTween.ValueTo(this.shortcutButtons[tempI].gameObject, iTween.Hash(new object[]
				{
					"from", this.shortcutButtons[tempI].gameObject.transform.localPosition.x,
					"to", 0,
					"time", 0.07f,
					"easetype", iTween.EaseType.linear,
					"onupdate", new Action<System.Object>(delegate(System.Object newVal)
					{
						Vector3 position = this.shortcutButtons[tempI].gameObject.transform.localPosition;
						this.shortcutButtons[tempI].gameObject.transform.localPosition = new Vector3((float)newVal, position.y, position.z);
					}),
					"oncomplete", new Action<System.Object>(delegate(System.Object newVal)
					{
						// The drop starts only after the x slide, so it reads the y the button has
						// when it reaches the centre.
						iTween.ValueTo(this.shortcutButtons[tempI].gameObject, iTween.Hash(new object[]
							{
								"from", this.shortcutButtons[tempI].gameObject.transform.localPosition.y,
								"to", this.IdleButtonSprite.GetBounds().max.y,
								"time", 0.125f,
								"easetype", iTween.EaseType.easeOutQuint,
								"onupdate", new Action<System.Object>(delegate(System.Object newerVal)
								{
									Vector3 position = this.shortcutButtons[tempI].gameObject.transform.localPosition;
									this.shortcutButtons[tempI].gameObject.transform.localPosition = new Vector3(position.x, (float)newerVal, position.z);
								})
							}));
					})
				}));

			iTween.ValueTo(this.shortcutButtons[tempI].gameObject, iTween.Hash(new object[]
				{
					"from", 1f,
					"to", 0f,
					"time", 0.25f,
					"onupdate", new Action<System.Object>(delegate(System.Object newVal)
					{
						float value = (float)newVal;
						ShortcutButton shortcutButton = this.shortcutButtons[tempI];
						shortcutButton.sprite.color = new Color(shortcutButton.sprite.color.r, shortcutButton.sprite.color.g, shortcutButton.sprite.color.b, value);
						shortcutButton.title_TC.textmesh.color = new Color(shortcutButton.title_TC.textmesh.color.r, shortcutButton.title_TC.textmesh.color.g, shortcutButton.title_TC.textmesh.color.b, value);
						shortcutButton.status_TC.textmesh.color = new Color(shortcutButton.status_TC.textmesh.color.r, shortcutButton.status_TC.textmesh.color.g, shortcutButton.status_TC.textmesh.color.b, value);
						shortcutButton.reminder_Sprite.color = new Color(shortcutButton.reminder_Sprite.color.r, shortcutButton.reminder_Sprite.color.g, shortcutButton.reminder_Sprite.color.b, value);
						shortcutButton.reminder_TC.textmesh.color = new Color(shortcutButton.reminder_TC.textmesh.color.r, shortcutButton.reminder_TC.textmesh.color.g, shortcutButton.reminder_TC.textmesh.color.b, value);
					})
				}));
		}
		yield break;
	}
}
