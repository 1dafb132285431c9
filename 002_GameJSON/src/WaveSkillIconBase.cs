/*
 * Shows a wave skill's description panel while it is touched: pressing the button opens it, the
 * next frame with no touches closes it, and RefreshDescription fills in the localized text.
 */
using UnityEngine;


public class WaveSkillIconBase : MonoBehaviour {

	public tk2dSprite			BaseSurfaceSprite;
	
	public GUI_Button			DescriptionButton;

	public GameObject			DescriptionPanel;
	public TextContent			Description;
	private float				_currentTimer;

	
	public void Update() {
		if(DescriptionPanel.activeSelf && InHandler.IsTouchCountZero()){
			DescriptionPanel.SetActive(false);
		}
	}

	void Awake() {
		DescriptionButton.EmptyButtonEvent();
		DescriptionButton.buttonDownEvent += delegate (Transform t) {
				// The panel opens only when the current wave has a positive skill id, or when a
				// labyrinth exists with a nonzero locked icon id.
				if (Game.runtimeData.currentWave.waveSkillId > 0 || (Labyrinth.instance != null && Labyrinth.instance.LockedWaveSkillIconId != 0))
				{
					DescriptionPanel.SetActive(true);
				}
		};
	}

	public void RefreshDescription() {
		Description.gameObject.transform.localPosition = new Vector3(Description.gameObject.transform.localPosition.x, 0.44f, Description.gameObject.transform.localPosition.z);
		Description.Text = Locale.t("WAVESKILL_DESC_" + Game.runtimeData.currentWave.waveSkillId);
		Description.Commit();
	}
}
