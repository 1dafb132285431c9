/*
 * Lazily created singleton that shows one line of info text on a dark 75%-opaque strip. On screens
 * whose width-to-height ratio is under 0.59 the strip is attached to the lower border and never
 * animates; otherwise DisplayText slides it to its shown position and UnDisplayText slides it back
 * to the hidden one. Exiting gameplay destroys the strip and clears the singleton, so the next
 * access builds it again.
 */
using UnityEngine;

public class ExtraInfoHandler {

	private TextMesh textMesh;
    public bool hasEnoughBorderSpace;

	private Transform textT;

	private Transform textBackgroundT;

	private float centerXPos;

	private float centerYPos;

	private float lowerYPos;


	private Ani ani;


	private static ExtraInfoHandler _instance;

	private ExtraInfoHandler () {
		// Narrow aspect ratios set hasEnoughBorderSpace, which turns off both slide animations.
		if (GUILibObject.wholeScreenWidthInPixel / GUILibObject.wholeScreenHeightInPixel < 0.59f) {
			hasEnoughBorderSpace = true;
		}

		// Registering here ties each instance's lifetime to one gameplay session.
		SkillInstance.exitGameplayEvent += DestroyInstance;
	}

    public static ExtraInfoHandler instance {
		get {
			if (_instance == null) {
				_instance = new ExtraInfoHandler();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Builds the strip on first call; later calls only replace the text.
	/// </summary>
	public void CreateText (string s) {
		if (textMesh == null) {
			GUILibObject.currentGUILayer = 10;

			Material bgMaterial = new Material(ShaderLib.pureCoverShader);
			bgMaterial.color = new Color(0f, 0f, 0f, 0.75f);

			textBackgroundT = GUILib.addPic(0f, 0.95f, 1f, 0.05f, bgMaterial);

			centerXPos = GUILibObject.tmpT.position.x;
			GUILib.addText(0f, 0.95f, 1f, 0.05f, s, 0.00975f, TextAnchor.MiddleCenter);

			textMesh = GUILibObject.tmpTextMesh;
			textT = GUILibObject.tmpT;
			textT.parent = textBackgroundT;

			// The built position is remembered as the shown one; the strip then starts 0.052
			// screen heights lower, in the hidden position.
			centerYPos = textBackgroundT.position.y;
			lowerYPos = textBackgroundT.position.y - 0.052f * GUILibObject.height;
			textBackgroundT.position = new Vector3(textBackgroundT.position.x, lowerYPos, textBackgroundT.position.z);

			if (hasEnoughBorderSpace) {
				AndroidBorder.instance.AddLowerBorderGO(textT.gameObject);
			}
		} else {
			textMesh.text = s;
		}
	}

	public void DisplayText (string s) {
		if (textMesh != null) {
			textMesh.text = s;

			// An empty string updates the text without sliding the strip.
			if (hasEnoughBorderSpace || s.Equals(string.Empty)) {
				return;
			}

			// Any running slide is ended first so two animations never move the strip at once.
			if (ani != null) {
				ani.End();
			}

			ani = AniLib.PositionY_AniCurve(textBackgroundT, new Keyframe[] {
				new Keyframe(0f, textBackgroundT.position.y),
				new Keyframe(0.3f, centerYPos)
			});

			ani.CreateEnd(AniEndAction.DestroyGameObject, t => {
				ani = null;
			});
		}
	}

	public void UnDisplayText () {
		if (hasEnoughBorderSpace) {
			return;
		}
		
		if (ani != null) {
			ani.End();
		}
		if (textBackgroundT != null) {
			// Exact equality means the strip already sits at the hidden position, so no slide is
			// started.
			if (textBackgroundT.position.y == lowerYPos) {
				return;
			}

			ani = AniLib.PositionY_AniCurve(textBackgroundT, new Keyframe[] {
				new Keyframe(0f, textBackgroundT.position.y),
				new Keyframe(0.3f, lowerYPos)
			});

			ani.CreateEnd(AniEndAction.DestroyGameObject, t => {
				ani = null;
			});
		}
	}

	/// <summary>
	/// The text is a child of the background, so destroying the background removes both.
	/// </summary>
	private void DestroyInstance (ref bool skipEnd) {
		_instance = null;

		if (textBackgroundT != null) {
			Object.Destroy(textBackgroundT.gameObject);
		}

		AndroidBorder.instance.RemoveLowerBorderGO();
	}
}
