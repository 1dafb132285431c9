using System;
using UnityEngine;

/// <summary>
/// The final-battle intro of the martial-arts terrain: Setup keeps the action to run when it is
/// over, StartAnim shows the intro and runs the action after duration seconds.
/// </summary>
public class FinalBattle : MonoBehaviour
{
	public float duration = 2f;
	Action _onFinish;

	public void Setup(Action onFinish)
	{
		_onFinish = onFinish;
		gameObject.SetActive(false);
	}

	public void StartAnim()
	{
		gameObject.SetActive(true);
		Invoke("Finish", duration);
	}

	void Finish()
	{
		gameObject.SetActive(false);
		Action a = _onFinish;
		if (a != null) a();
	}
}
