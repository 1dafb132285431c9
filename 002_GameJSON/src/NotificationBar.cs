/*
 * Shows one notification bar that slides down under the chat camera with a message, optional icon
 * and tap action, then slides back up and destroys itself after five seconds. Static Show builds
 * the bar when none exists; otherwise it waits half a second in BufferMessage and reuses the live
 * bar with the latest pending message. Pressing close blocks new messages for sixty seconds.
 */
using UnityEngine;
using System;
using System.Collections;

public class NotificationBar : iMonoBehaviour
{
	public Button button;

	public Transform iconRoot;

	public static NotificationBar instance;

	static bool buffering = false;
	static float UPDATE_INTERVAL_S = 0.5f;

	/// <summary>
	/// Static Show drops messages only while the remaining wait is above zero and below this value.
	/// </summary>
	static float delay = 60f;
	static System.DateTime noMessageUntil = new System.DateTime();

	static NotificationBar GetInstance()
	{
		if(instance == null)
		{
			instance = (UnityEngine.Object.Instantiate(Boot_Prefab_Library.instance.p_NotificationBar) as GameObject).GetComponent<NotificationBar>();
		}
		return instance;
	}

	static string message;
	static GameObject icon;
	static Action onClick;

	public void Setup(string str, GameObject in_icon, Action in_onClick = null)
	{
		instance.message_TC.Text = str;
		instance.message_TC.renderer.material.color = new ColorInt(30,30,30,255).color;

		// Old icons are removed first because BufferMessage reuses a live bar.
		foreach(Transform child in iconRoot)
		{
			Destroy(child.gameObject);
		}
		if(in_icon != null)
		{
			in_icon.transform.parent = iconRoot;
			in_icon.transform.localPosition = Vector3.zero;
		}
		onClick = in_onClick;
		// A tap runs the action and stops any pending Kill, so the slide-out starts at once.
		if(onClick != null){
			button.onTap = ()=>{
				in_onClick();
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				NotificationBar.instance.StopAllCoroutines();
				NotificationBar.instance.StartCoroutine(Kill(0f));
			};	
		}
	}

	public void Show()
	{
		var cam = ChatCamera.GetInstance();
		transform.parent = cam.gameObject.transform;
		// Starts at local y 720 and tweens to 480 in 0.25 seconds; Kill tweens back to 720.
		transform.localPosition = Vector3.zero + new Vector3(0f, 720f, 500f);
		iTween.MoveTo(gameObject, iTween.Hash("y", 480f, "time", .25f, "islocal", true));

		closeButton.onTap = forceQuit;
	}
	public void forceQuit(){
		buffering = false;
		// Closing at 12:00:00 drops every Show call until 12:01:00.
		noMessageUntil = DateTime.Now.AddSeconds(delay);
		closeButton.onTap = null;
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		StopAllCoroutines();
		StartCoroutine(Kill(0f));
	}


	public static void Show(string in_message, GameObject extraIcon = null, Action onClick = null)
	{
		// With 30 seconds left the value is 30, so the message is dropped, not queued.
		double secondsToWait = (noMessageUntil - System.DateTime.Now).TotalSeconds;
		if(secondsToWait > 0 && secondsToWait < delay)
		{
			return;
		}

		message = in_message;
		icon = extraIcon;
		NotificationBar.onClick = onClick;
		// While a replacement is pending, later calls only overwrite message, icon and action, so
		// the newest one is shown when the buffer fires.
		if(!buffering)
		{
			if(instance == null)
			{
				var bar = GetInstance();
				bar.Setup(message, icon, onClick);
				bar.Show();
				bar.StartCoroutine(bar.Kill(5f));
			}
			else
			{
				buffering = true;
				instance.StartCoroutine("BufferMessage");
			}
		}
	}

	public IEnumerator Kill(float second)
	{
		yield return new WaitForSeconds(second);
		// When the slide-up finishes, the shared state is cleared and the bar destroyed, so the
		// next Show builds a new one.
		iTween.MoveTo(gameObject, iTween.Hash("y", 720f, "time", .25f, "islocal", true, "easeType", iTween.EaseType.linear, "oncomplete"
		                                      ,(Action<object>)((object newVal)=>
           {
		                                        message = string.Empty;
               onClick = null;
               buffering = false;
               Destroy(NotificationBar.instance.gameObject);}))
		          );      
	}

	public IEnumerator BufferMessage()
	{
		yield return new WaitForSeconds(UPDATE_INTERVAL_S);
		NotificationBar.buffering = false;

		if(instance == null)
		{
			var bar = GetInstance();
			bar.Setup(message, icon, onClick);
			bar.Show();
			bar.StartCoroutine(Kill(5f));
		}
		else
		{
			instance.Setup(message, icon, onClick);
			// Stops the old five-second Kill so the replaced message gets a full five seconds.
			instance.StopAllCoroutines();
			instance.StartCoroutine(Kill(5f));
		}
	}
	public TextContent message_TC;
	public Button closeButton;
}
