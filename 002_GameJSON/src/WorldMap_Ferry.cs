/*
 * Shows an optional animated ferry on the world map. Setup hides it unless runtime data asks for
 * it, then picks a random position whose scale grows with the distance of y from 300. It loops
 * through sprite frames in day or night variants. Fades, hover highlighting, the click sound and
 * the localized message are separate calls.
 */
using UnityEngine;

public class WorldMap_Ferry : Button {

	public tk2dSprite sprite;
	public tk2dSprite highLightSprite;
	public float z;
	public Vector3[] positionAndScales;
	public string[] spriteName;
	public AudioClip clickSound;
	public int maxMessageId;

	public void Setup()
	{
		if(!Game.runtimeData.shouldShowFerryInWorldMap) {
			this.SetActive(false);
			return;
		}

		int randPos = Random.Range(0, this.positionAndScales.Length);
		// An empty positionAndScales makes Random.Range return 0, which fails this test, so the
		// ferry is hidden.
		if (randPos < this.positionAndScales.Length) {
			// The scale is stored in the entry's z: 0.2 / 450 * (|y| - 300) + 0.7. For y = -750
			// that gives 0.9, and for y = 300 it gives 0.7.
			positionAndScales[randPos].z = (0.2f) / 450 * (
				Mathf.Abs(positionAndScales[randPos].y) - 300) + 0.7f;
			// The sprite starts transparent and needs FadeIn to appear.
			this.sprite.color = new Color(1f, 1f, 1f, 0);
			this.highLightSprite.GetComponent<Renderer>().enabled = false;
			transform.localPosition = 
				new Vector3(this.positionAndScales[randPos].x, this.positionAndScales[randPos].y, this.z);
			this.sprite.scale = 
				new Vector3(this.positionAndScales[randPos].z, this.positionAndScales[randPos].z, this.positionAndScales[randPos].z);
			this.highLightSprite.scale = this.sprite.scale;

			iTween.ValueTo(this.gameObject, iTween.Hash(
				"from", 0f,
				"to", 1f,
				"looptype", iTween.LoopType.pingPong,
				"time", 0.8f,
				"onupdate", (System.Action<object>)((newVal) => {
					// Maps the 0-to-1 ping-pong value to a frame index. With 4 names, 0.6 gives
					// frame 2, and 1.0 would give 4, which is clamped to 3.
					int sprNum = Mathf.FloorToInt((float)newVal * this.spriteName.Length);
					if (sprNum == this.spriteName.Length) {
						sprNum -= 1;
					}

					string m_spriteName = this.spriteName[sprNum];
					
					// From 18:00 through 05:59 local time the "_pm" frames are used, and otherwise
					// the "_am" frames.
					if (System.DateTime.Now.Hour >= 18 || System.DateTime.Now.Hour <= 5) {
						m_spriteName = m_spriteName.Replace("_am", "_pm");
					} else {
						m_spriteName = m_spriteName.Replace("_pm", "_am");
					}
					sprite.SetSprite(m_spriteName);
					
					string m_highlightSpr = this.spriteName[sprNum];
					string sprName = string.Empty;
					// The highlight frame drops both suffixes and adds "_on", so it is the same by
					// day and night.
					sprName = m_highlightSpr.Replace("_am", string.Empty).Replace("_pm", string.Empty);

					highLightSprite.SetSprite(sprName + "_on");
				})
			));
		}
		else {
			this.SetActive(false);
		}
	}

	public void FadeIn(float duration) {
		this._Fade(0f, 1f, duration);
	}
	
	public void FadeOut(float duration) {
		this._Fade(1f, 0f, duration);
	}
	
	private void _Fade(float fromAlpha, float toAlpha, float duration) {
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", fromAlpha,
			"to", toAlpha,
			"time", duration,
			"onupdate", (System.Action<object>)((newVal) => {
				float alpha = (float)newVal;
				this.sprite.color = new Color(1f, 1f, 1f, alpha);
			})
		));
	}

	public string GetMessage() {
		return Locale.t(Game.runtimeData.showFerryMsg);
	}

	public override void Hover() {
		this.highLightSprite.GetComponent<Renderer>().enabled = true;
		base.Hover();
	}
	
	public override void Leave() {
		this.highLightSprite.GetComponent<Renderer>().enabled = false;
		base.Leave();
	}
	
	public void Click () {
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
	}
}
