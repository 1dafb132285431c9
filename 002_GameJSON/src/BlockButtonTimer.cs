/*
 * Greys out a button and shows a minutes:seconds countdown while the guild warfare manager's
 * _nextreloadTime is not negative, then restores the button. The countdown only reads that shared
 * value once per second, so the time must be lowered elsewhere. A tap sets it to blockTime, and a
 * positive value found at Start resumes the block.
 */
using UnityEngine;

public class BlockButtonTimer : MonoBehaviour {
	public Button toBlockButton;
	public TextMesh toBlockButton_TM;
	public tk2dSprite button_TS;
	private Color ori_Color;
	private Color ori_TM_Color;

	public TextMesh timer_TM;

	public int blockTime;

	void Start(){
		toBlockButton.onTap += () => {
			BlockButton();
		};

		timer_TM.text = "05 : 00";
		if(GuildWarfareManager.GetInstance()._nextreloadTime > 0)
		{
			BlockButton(GuildWarfareManager.GetInstance()._nextreloadTime);
		}
	}

	void BlockButton(int currentBlockTime = -1){
		// The current RGB is saved with alpha 1 before halving, and ResumeButton puts it back.
		ori_Color = new Color(button_TS.color.r,button_TS.color.g,button_TS.color.b);
		ori_TM_Color = new Color(toBlockButton_TM.color.r,toBlockButton_TM.color.g,toBlockButton_TM.color.b);
		button_TS.color = new Color((button_TS.color.r/2f),(button_TS.color.g/2f),(button_TS.color.b/2f));
		toBlockButton_TM.color = new Color((toBlockButton_TM.color.r/2f),(toBlockButton_TM.color.g/2f),(toBlockButton_TM.color.b/2f));
		toBlockButton.enable = false;
		timer_TM.gameObject.SetActive(true);
		// -1, the tap default, starts a fresh block from blockTime; a value passed in keeps the
		// running time.
		if(currentBlockTime < 0)
			GuildWarfareManager.GetInstance()._nextreloadTime = blockTime;
		InvokeRepeating("TimerCountDown",0f,1f);
	}

	void TimerCountDown(){
		// e.g. 125 seconds: 125/60 = 2 gives "02" and 125%60 = 5 gives "05", shown as "02 : 05".
		// Minutes are capped at 60.
		int[] value = new int[]{
			Mathf.Min(60,(GuildWarfareManager.GetInstance()._nextreloadTime / 60))/ 10,
			Mathf.Min(60,(GuildWarfareManager.GetInstance()._nextreloadTime / 60))% 10,
			Mathf.Min(60,(GuildWarfareManager.GetInstance()._nextreloadTime % 60))/ 10,
			Mathf.Min(60,(GuildWarfareManager.GetInstance()._nextreloadTime % 60))% 10,
		};
		timer_TM.text = value [0].ToString () + value [1].ToString () + " : " + value [2].ToString () + value [3].ToString ();
		// Resumes only once the value drops below zero, so 0 still shows "00 : 00" for one tick.
		if (GuildWarfareManager.GetInstance()._nextreloadTime < 0)
			ResumeButton ();
	}

	void ResumeButton(){
		CancelInvoke("TimerCountDown");
		toBlockButton.enable = true;
		timer_TM.gameObject.SetActive(false);
		button_TS.color = ori_Color;
		toBlockButton_TM.color = ori_TM_Color;
	}
}
