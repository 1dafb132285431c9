/*
 * Shows a titled message panel with an OK button inside a cutscene. Init stores the title, message
 * and completion callback and has to come before OnSetup, which lays out the panel, draws a fully
 * transparent first frame and flashes a light overlay. Each OnStartAnimation step fades the
 * overlay by the curve's x value, the text by y and the button by z, and widens the backgrounds by
 * offset. The button gets its tap handler once z reaches 0.1. OnLeaveAnimation fades everything
 * out together by offset.
 */
using UnityEngine;

public class CutsceneAnimationCanvas : CutsceneAnimationBase
{
	private System.Action onComplete;

	private string title;

	private string message;

	/// <summary>
	/// Vertical shift applied to the overlay sprite in OnSetup, added to its current position
	/// rather than set.
	/// </summary>
	private float bufferY = Common.CUTSCENE_OVERLAY_BUFFER_Y;

	public GameObject lineBreak_GO;

	public GameObject overlaySprite;

	public GameObject lightOverlay_GO;

	public Renderer lineBreak_Renderer;

	public Renderer overlaySprite_Renderer;

	public Renderer lightOverlay_Renderer;

	public tk2dSlicedSprite background01_SlicedSprite;

	public tk2dSlicedSprite background02_SlicedSprite;

	public TextContent title_TC;

	public TextContent message_TC;

	public Transform confirmButtonContainer_T;

	public Transform animationContainer_T;

	public BoxCollider textContainer_Collider;

	public GameObject mainContentContainer_GO;

	public GameObject textContentContainer_GO;

	public GameObject fireworks_GO;

	public ParticleSystem[] fireworks_PSs;

	public SingleButton confirmButton;

	public bool useScroll;

	public ScrollMessage scrollMessage1_Message;

	/// <summary>
	/// Uniform scale given to the overlay and the light overlay in OnSetup.
	/// </summary>
	private float multiplier = 2f;

	public Renderer confirmButton_title_TM_Renderer;

	/// <summary>
	/// Makes _SetupConfirmButton run only on the first animation step where the button's alpha
	/// reaches 0.1.
	/// </summary>
	private bool isButtonSetupComplete;

	private void Awake()
	{
		// Caches the renderers whose material colors OnSetup and the fade callbacks set.
		lineBreak_Renderer = lineBreak_GO.GetComponent<Renderer>();
		overlaySprite_Renderer = overlaySprite.GetComponent<Renderer>();
		lightOverlay_Renderer = lightOverlay_GO.GetComponent<Renderer>();
	}

	/// <summary>
	/// Has to be called before OnSetup: SetupPanel reads title and message, and the tap handler
	/// calls onComplete without a null check.
	/// </summary>
	public void Init(string title, string message, System.Action onComplete)
	{
		this.onComplete = onComplete;

		this.title = title;
		this.message = message;
	}

	public override void OnSetup(object data)
	{
		// Moves the overlay up by bufferY from wherever it is now, so each OnSetup call shifts it
		// again.
		overlaySprite.transform.localPosition = new Vector3(overlaySprite.transform.localPosition.x, overlaySprite.transform.localPosition.y + bufferY, overlaySprite.transform.localPosition.z);
		overlaySprite.transform.localScale = Vector3.one * multiplier;
		lightOverlay_GO.transform.localScale = Vector3.one * multiplier;

		SetupPanel();
		
		// Draws the start state with alpha 0 on every element and the backgrounds at zero width; z
		// is 0, so the button stays untappable.
		OnStartAnimation(0f, Vector3.zero);

		lightOverlay_GO.SetActive(true);
		// Starts at half alpha and fades to 0 over 0.2 s after a 0.05 s delay, then deactivates
		// the light overlay.
		lightOverlay_Renderer.material.color = new Color(1f, 1f, 1f, 0.5f);
		
		iTween.FadeTo(lightOverlay_GO, iTween.Hash("alpha", 0f, "time", 0.2f, "delay", 0.05f, "oncomplete", (System.Action<object>)((object newVal) => {
			lightOverlay_GO.SetActive(false);
		})));
	}

	public override void OnStartAnimation(float offset, Vector3 curve)
	{
		overlaySprite_Renderer.material.color = new Color(1f, 1f, 1f, curve.x);
		title_TC.renderer.material.color = new Color(1f, 1f, 1f, curve.y);
		message_TC.renderer.material.color = new Color(1f, 1f, 1f, curve.y);
		// The separator line only reaches a fifth of the text alpha; for example, curve.y of 1
		// gives 0.2.
		lineBreak_Renderer.material.color = new Color(1f, 1f, 1f, curve.y * 0.2f);

		confirmButton.spriteTexture.color = new Color(1f, 1f, 1f, curve.z);
		confirmButton_title_TM_Renderer.material.color = new Color(1f, 1f, 1f, curve.z);
		if (confirmButton.title_TC.shadowText != null)
		{
			confirmButton.title_TC.shadowText.textmesh_Renderer.material.color = new Color(1f, 1f, 1f, curve.z);
		}

		// Enables the button once it is at least 10% visible. If z never reaches 0.1, the button
		// is never tappable.
		if (curve.z >= 0.1f && isButtonSetupComplete == false)
		{
			isButtonSetupComplete = true;
			_SetupConfirmButton();
		}

		// Offset scales only the width; for example, 0.5 shows both backgrounds at half their
		// horizontal scale.
		background01_SlicedSprite.transform.localScale = new Vector3(offset, 1f, 1f);
		background02_SlicedSprite.transform.localScale = new Vector3(offset, 1f, 1f);
	}

	void _SetupConfirmButton()
	{
		confirmButton.collider.enabled = true;

		// Disables its own collider before calling onComplete, so a second tap cannot fire the
		// callback again.
		confirmButton.onTap = (System.Action)(() =>
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			confirmButton.collider.enabled = false;
			onComplete();
		});
	}

	public override void OnStay()
	{
	}

	public override void OnLeaveAnimation(float offset)
	{
		// Leaving uses one offset alpha for every element, whereas entry uses separate curve
		// channels; the line again gets a fifth.
		overlaySprite_Renderer.material.color = new Color(1f, 1f, 1f, offset);
		title_TC.renderer.material.color = new Color(1f, 1f, 1f, offset);
		message_TC.renderer.material.color = new Color(1f, 1f, 1f, offset);
		lineBreak_Renderer.material.color = new Color(1f, 1f, 1f, offset * 0.2f);

		confirmButton.spriteTexture.color = new Color(1f, 1f, 1f, offset);
		confirmButton_title_TM_Renderer.material.color = new Color(1f, 1f, 1f, offset);
		if (confirmButton.title_TC.shadowText != null)
		{
			confirmButton.title_TC.shadowText.textmesh_Renderer.material.color = new Color(1f, 1f, 1f, offset);
		}

		// Entry only scales the backgrounds' width, but leaving fades their color.
		background01_SlicedSprite.color = new Color(1f, 1f, 1f, offset);
		background02_SlicedSprite.color = new Color(1f, 1f, 1f, offset);
		if (scrollMessage1_Message != null)
		{
			scrollMessage1_Message.text_TM_Renderer.material.color = new Color(1f, 1f, 1f, offset);
		}
	}

	public override void OnKill()
	{
	}

	private void SetupPanel()
	{
		title_TC.Text = title;
		// Without scrolling, the message goes into message_TC. With scrolling it goes into the
		// scroll view and message_TC is hidden, but only when a scroll message is assigned.
		if (useScroll == false)
		{
			message_TC.Text = message;
		}
		else
		{
			if (scrollMessage1_Message != null)
			{
				scrollMessage1_Message.setScrollAreaWidth(400f);
				scrollMessage1_Message.setScrollAreaHeight(180f);
				scrollMessage1_Message.setBackgroundSpriteVisibility(false);
				scrollMessage1_Message.setIsRichText(true);
				scrollMessage1_Message.Setup(message, DialogBuilder.ScrollTextAlign.Left, false, true, false, 7.5f, 1f, 1f, true, true, null, false, null);
				message_TC.gameObject.SetActive(false);
			}
		}

		// Text area height is the rendered message height, or a fixed 150 for the scroll view,
		// whose own area is set to 180 tall.
		float messageContentHeight = message_TC.renderer.bounds.size.y;
		if (useScroll == true)
		{
			messageContentHeight = 150f;
		}

		// The collider spans from the container top down to the message bottom. For example, a
		// message at y -40 with height 100 gives size 140 and center -70.
		textContainer_Collider.size = new Vector3(textContainer_Collider.size.x, Mathf.Abs(message_TC.localPositionY) + messageContentHeight, 0f);
		textContainer_Collider.center = new Vector3(textContainer_Collider.size.x / 2f, -(textContainer_Collider.size.y / 2f), 0f);

		// Puts the button 35 below the text area; in the example, -(140 + 35) = -175.
		confirmButtonContainer_T.localPosition = new Vector3(confirmButtonContainer_T.localPosition.x, -(textContainer_Collider.size.y + 35f), confirmButtonContainer_T.localPosition.z);

		// Grows the collider by 65 so it also covers the button. In the example, 140 becomes 205,
		// centered at -102.5.
		textContainer_Collider.size = new Vector3(textContainer_Collider.size.x, textContainer_Collider.size.y + 65f, 0f);
		textContainer_Collider.center = new Vector3(textContainer_Collider.size.x / 2f, -(textContainer_Collider.size.y / 2f), 0f);

		// Button construction
		if (confirmButton == null)
		{
			confirmButton = SingleButton.Create();
		}

		// Cached because both fade callbacks set the label's color on every step.
		confirmButton_title_TM_Renderer = confirmButton.title_TM.GetComponent<Renderer>();

		confirmButton.transform.parent = confirmButtonContainer_T;
		confirmButton.transform.localPosition = Vector3.zero;
		confirmButton.transform.localScale = Vector3.one * Common.DIALOG_MULTIPLIER;
		confirmButton.SetUp(Locale.t("LABEL_OK"));
		// The collider stays off until the button fades past 0.1 alpha in OnStartAnimation.
		confirmButton.collider.enabled = false;

		// Backgrounds extend 55 beyond the collider height; for example, 205 becomes 260.
		background01_SlicedSprite.dimensions = new Vector2(background01_SlicedSprite.dimensions.x, textContainer_Collider.size.y + 55f);
		background02_SlicedSprite.dimensions = new Vector2(background02_SlicedSprite.dimensions.x, textContainer_Collider.size.y + 55f);
		textContentContainer_GO.transform.localPosition = new Vector3(textContentContainer_GO.transform.localPosition.x, -30f, textContentContainer_GO.transform.localPosition.z);

		// Puts the container top half a background height above the safe-area center, and the
		// animation container half a height below that top. For a height of 260, both distances
		// are 130.
		mainContentContainer_GO.transform.position = new Vector3(mainContentContainer_GO.transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y + background01_SlicedSprite.dimensions.y / 2f, mainContentContainer_GO.transform.position.z);
		animationContainer_T.transform.localPosition = new Vector3(animationContainer_T.transform.localPosition.x, -(background01_SlicedSprite.dimensions.y / 2f), animationContainer_T.transform.localPosition.z);
	}

	public override void OnBackPress()
	{
		
		confirmButton.Tap();
		base.OnBackPress();
	}
}
