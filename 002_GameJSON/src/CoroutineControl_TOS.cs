/*
 * Static coroutines that act after a delay: one sets the global time scale, the other releases one
 * hold on ending the round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoroutineControl_TOS  {

	public static IEnumerator TimeScale(float delayTime,float timeScale=1f)
	{
		yield return new WaitForSeconds(delayTime );
		Time.timeScale=timeScale;
	}
	public static IEnumerator UnblockEndWholeRound(float time)
	{
		yield return new WaitForSeconds(time);
		Labyrinth.blockEndWholeRoundCounter--;
	}
}
