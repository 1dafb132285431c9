/*
 * Shows the round or wave counter banner. UpdateRound formats the current and total numbers as
 * two-digit strings, hands them to a DisplayText_Briviria on the same object, and starts the
 * banner and background animations. Awake caches the components and publishes the instance.
 * MyStart reparents this object under Battle and hides BattleParent's renderer, which stays hidden
 * until PlayAnimate shows it again. Update switches the component off and hides Battle once the
 * banner animation stops, and every path through UpdateRound eventually switches it back on.
 */
using UnityEngine;
using System.Collections;

public class BattleText : MonoBehaviour
{
	public GameObject Battle;
	public Animation Battle_Animation;
	public GameObject BattleParent;
	public Renderer BattleParent_Renderer;
	public GameObject BattleBg;
	public Animation BattleBg_Animation;

	public static BattleText instance;

	private GamePlay gamePlay;
	string battleNumberString = string.Empty;
	void Awake ()
	{
		Battle_Animation = Battle.GetComponent<Animation>();
		BattleParent_Renderer = BattleParent.GetComponent<Renderer>();
		BattleBg_Animation = BattleBg.GetComponent<Animation>();
		instance = this;
		gamePlay = GamePlay.getInstance();
	}

	public void MyStart ()
	{
		transform.parent = Battle.transform;	// Replace original parent here.
		transform.localPosition = new Vector3(0.50f, 0.725f, 0);
		Battle.transform.localScale = new Vector3(0.27f, 0.30f, 0.3f);
		BattleParent_Renderer.enabled = false;
	}

	void Update ()
	{
		// Update only runs while the component is enabled, so once the clip ends the banner stays
		// hidden until the next UpdateRound.
		if(!Battle_Animation.isPlaying)
		{
			enabled = false;
			Battle.SetActive(false);
		}
	}
	public void UpdateRound(int c, int t)
	{
		string currentNum, totalNum;
		
		// Pads to two digits: c = 3 gives "03", while c = 12 stays "12".
		if(c < 10)
			currentNum = "0" + c.ToString();
		else
			currentNum = c.ToString();
		
		if(t < 10)
			totalNum = "0" + t.ToString();
		else
			totalNum = t.ToString();

        // Kill-score stages show only the current number. Other stages join both numbers, e.g. c =
        // 3 and t = 10 give "03'10".
        if (Game.runtimeData.currentStage.type == Stage.Type.GAIN_SCORE_BY_MONSTER_KILL)
        {
            battleNumberString = currentNum;
        }
        else
        {
            battleNumberString = currentNum + "'" + totalNum;
        }

		gameObject.GetComponent<DisplayText_Briviria>().changeText(battleNumberString);
		// If CamMove exists and is not turning, the animation is deferred to a coroutine run by
		// CoroutineControl. Otherwise the clips play at once.
		if(gamePlay.CamMove!=null)
		{
			if(!gamePlay.CamMove.turn)
			{
				CoroutineControl.instance.StartCoroutine(PlayAnimate());
			}
			else
			{
				Battle.SetActive(true);
				string _animationName = "Battle";

				// Two characters or fewer means only the current wave is shown, so the shorter
				// clip is chosen.
				if(battleNumberString.Length <= 2)
				{
					_animationName = "BattleNumber_CurrentWaveOnly";
				}

				Battle_Animation.Play(_animationName);
				enabled = true;
				BattleBg_Animation.Play("BattleBG2");
			}
		}
		else
		{
			// On this path the clips also start right away, and PlayAnimate later plays them again
			// and shows BattleParent's renderer.
			CoroutineControl.instance.StartCoroutine(PlayAnimate());
			Battle.SetActive(true);
			string _animationName = "Battle";

			if(battleNumberString.Length <= 2)
			{
				_animationName = "BattleNumber_CurrentWaveOnly";
			}

			Battle_Animation.Play(_animationName);
			BattleBg_Animation.Play("BattleBG2");
			enabled = true;
		}
	}

    public IEnumerator PlayAnimate()
    {
		yield return CoroutineControl.wait0;
		Battle.SetActive(true);
		// Index 0 of this array is Battle's own Transform, so index 1 is its first descendant. The
		// true argument includes inactive children.
		Battle.GetComponentsInChildren<Transform>(true)[1].gameObject.SetActive(true);

		string _animationName = "Battle";
		if(battleNumberString.Length <= 2)
		{
			_animationName = "BattleNumber_CurrentWaveOnly";
		}

		Battle_Animation.Play(_animationName);
		BattleBg_Animation.Play("BattleBG2");
		enabled = true;
		BattleParent_Renderer.enabled = true;
    }
}
