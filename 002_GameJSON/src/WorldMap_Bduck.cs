using TOS;
using UnityEngine;

/// <summary>
/// Ambient world-map character placed at one random preset and animated by cycling sprite frames.
/// </summary>
public class WorldMap_Bduck : Button
{
	public tk2dSprite sprite;							// character sprite
	public tk2dSprite highLightSprite;					// highlight character sprite
	public float z;										// character's z position
	public Vector3[] positionAndScales;					// list of position and scale for character to display
	public string[] spriteName;							// Change to which sprite when fly
	public AudioClip clickSound;						// sound on click
	public int maxMessageId;							// max id of message

	/// <summary>
	/// Setup
	/// </summary>
	public void Setup() {
		if (!Game.runtimeData.shouldShowBduckInWorldMap) {
			SetActive(false);
			return;
		}

		// Random.Range with int bounds excludes the maximum, so rand is below the length; an empty
		// array gives 0 and falls into the hide branch.
		int rand = Random.Range(0, positionAndScales.Length);
		if (rand < positionAndScales.Length) {
			// Scale grows with distance from y = 300: |y| = 300 gives 0.7 and |y| = 975 gives
			// about 1.0. It is written back into the preset's z.
			positionAndScales[rand].z = 0.00044444445f * (Mathf.Abs(positionAndScales[rand].y) - 300) + 0.7f;

			sprite.color = new Color(1, 1, 1, 0);
			highLightSprite.GetComponent<Renderer>().enabled = false;
			transform.localPosition = new Vector3(positionAndScales[rand].x, positionAndScales[rand].y, this.z);
			sprite.scale = new Vector3(positionAndScales[rand].z, positionAndScales[rand].z, positionAndScales[rand].z);
			highLightSprite.scale = sprite.scale;
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", 0f,
				"to", 1f,
				"looptype", iTween.LoopType.pingPong,
				"time", 0.8f,
				"onupdate", (System.Action<object>)((offset) => {
					// Maps the 0 to 1 ping-pong value to a frame index; offset 1 would equal the
					// length, so it is clamped to the last frame.
					int nextStage = Mathf.FloorToInt((float)offset * spriteName.Length);
					if (nextStage == spriteName.Length) nextStage --;

					sprite.SetSprite(spriteName[nextStage]);
					// Each frame needs a matching sprite with the "HighLight" suffix.
					highLightSprite.SetSprite(spriteName[nextStage]+"HighLight");
				})
			));
		} else {
			SetActive(false);
		}
	}

	/// <summary>
	/// Fade by a certain duration
	/// </summary>
	/// <param name="duration">The duration it takes to fade</param>
	public void FadeIn(float duration) {
		_Fade(0, 1, duration);
	}

	public void FadeOut(float duration) {
		_Fade(1, 0, duration);
	}

	/// <summary>
	/// Fade
	/// </summary>
	/// <param name="duration">The duration it takes to fade</param>
	private void _Fade(float fromAlpha, float toAlpha, float duration) {
		// Unlike the other map buttons, alpha is not preset, so the tween starts from fromAlpha
		// only on its first update.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", fromAlpha,
			"to", toAlpha,
			"time", duration,
			"onupdate", (System.Action<object>)((newVal) => {

				float alpha = (float)newVal;
				sprite.color = new Color(1, 1, 1, alpha);
			})
		));
	}

	/// <summary>
	/// Get message
	/// </summary>
	public string GetMessage() {
		// The index cycles from 1 to maxMessageId and resets when out of range, e.g. with a max of
		// 3 it shows 1, 2, 3, 1.
		if (Game.runtimeData.worldmapBduckLastMessageIndex > maxMessageId ||
			Game.runtimeData.worldmapBduckLastMessageIndex < 1) {
			Game.runtimeData.worldmapBduckLastMessageIndex = 1;
		}

		int index = Game.runtimeData.worldmapBduckLastMessageIndex;
		Game.runtimeData.worldmapBduckLastMessageIndex ++;

		return Locale.t("LABEL_BDUCK_" + index);
	}

	/// <summary>
	/// Show the highlight sprite when hover
	/// </summary>
	public override void Hover() {
		highLightSprite.GetComponent<Renderer>().enabled = true;
		base.Hover();
	}

	/// <summary>
	/// Hide the highlight sprite when leave
	/// </summary>
	public override void Leave() {
		highLightSprite.GetComponent<Renderer>().enabled = false;
		base.Leave();
	}

	public void Click() {
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
	}
}
