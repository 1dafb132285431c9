/*
 * Shows a small drop-down banner for an incoming chat message and opens the chat screen when
 * tapped. The static Show filters out messages and stores the formatted text in bufferMsg. It then
 * either displays the banner at once and starts Kill(5), or, while drop-downs are not allowed,
 * sets buffering and lets BufferMessage poll every 0.5 s. The banner is a single instance loaded
 * from a prefab. Closing it by hand blocks new banners for 60 seconds.
 */
using UnityEngine;
using System;
using System.Collections;

public class PushChat : MonoBehaviour {
	public TextContent 	message_TC;
	public Button 		button;
	public static PushChat instance;

	/// <summary>
	/// Overwritten by each accepted message, so a banner shown after buffering carries the latest
	/// text.
	/// </summary>
	private static string bufferMsg;
	public Button closeButton;

	static bool 		buffering = false;
	static float 		UPDATE_INTERVAL_S = 0.5f;
	static float 		delay = 60f;
	/// <summary>
	/// Set by forceQuit to 60 seconds ahead; Show drops messages until then.
	/// </summary>
	static DateTime 	noMessageUntil;

	static bool 		enable = true;
   
	static PushChat GetInstance()
	{
		if(instance == null){
			instance = ResourcesManager.PrefabLoader.Load<PushChat>(ResourcesManager.PrefabLoader.ID.PushChat_Prefab);
		}
		return instance;
	}

	public void Setup(string str)
	{
		instance.message_TC.Text = str;
		instance.message_TC.renderer.material.color = new ColorInt(30, 30, 30, 255).color;
		// Tapping destroys the banner and opens the chat screen.
		button.onTap = () =>{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			Destroy(instance.gameObject);
			ChatUIController.GetInstance();
		};
	}

	public void Show()
	{
		ChatCamera camera = ChatCamera.GetInstance();
		this.transform.parent = camera.gameObject.transform;
		this.gameObject.transform.SetParent(MenuLayer.GetInstance()._currentViewLayer_T);
		this.gameObject.transform.localScale = Vector3.one;
		// The banner starts at local y 110 and slides to 40; Kill slides it back to 110 before
		// destroying it.
		this.transform.localPosition = Vector3.zero + new Vector3(320, 110, -3000);

		iTween.MoveTo(gameObject, iTween.Hash("y", 40, 
		                                       "time", 0.25f,
		                                       "islocal", true));

		closeButton.onTap = forceQuit;
	}

	public  float ScaleFromOriScreenSize(){
		float iWidth = Common.SCREEN_SAFE_AREA_WIDTH;
		float iHeight = Common.SCREEN_SAFE_AREA_HEIGHT;

		float s = 1f;
		
		// Height over width against the original 960 / 640 screen ratio, so that screen gives 1.
		s = iHeight/iWidth / (960f /640f); // 固定向下增加。
			
		return s;
	}

	/// <summary>
	/// Stops the running countdown, suppresses banners for the cooldown, and slides the banner out
	/// after the first 0.5 s wait.
	/// </summary>
	public void forceQuit()
	{
		buffering = false;

		noMessageUntil = System.DateTime.Now.AddSeconds(delay);
		closeButton.onTap = null;

		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		StopAllCoroutines();
		StartCoroutine(Kill(0));
	}

	public static void setEnable(bool isenable){
		enable = isenable;
	}

	public static void Show(ChatManager.BaseMessage message)
	{
		if(message.isBufferMessage){
			return;
		}
		if(!enable){
			return;
		}

		double secondDuration = ((noMessageUntil - System.DateTime.Now).TotalSeconds);
		// Skips the message while the cooldown set by forceQuit is still running.
		if( secondDuration > 0 && secondDuration < delay){
			return;
		}

		// Only shows messages from other users, and only while the chat screen is closed, pushes
		// are on and the current view is not one of the excluded views.
		if(int.Parse(message.sender) != Game.runtimeData.user.uid
		  &&( ChatUIController.instance == null) 
		   && Game.Config.chatPushOn
		  && ViewController.currentView != null 
		  && ViewController.currentView.viewIdentifier != ViewIndex.LANDING_START
		  && ViewController.currentView.viewIdentifier != ViewIndex.WORLDMAP_AVG 
		  && ViewController.currentView.viewIdentifier != ViewIndex.EMPTY_VIEW ){

			ChatMessageData d = new ChatMessageData(message);
			if(d.uid == 0){ return ;}

			if(message.type == ChatManager.BaseMessage.Type.USER){
				bufferMsg = d.colorName + ": <color=#333333>" + message.text + "</color>";
			}else{
				bufferMsg = "<color=#333333>" + Common.ConvertSysMessage(d.name, new MessageData(message)) + "</color>";
                bufferMsg = bufferMsg.Replace("\n", " ");
            }
			

			// While buffering, a new message only replaces bufferMsg; the poll already running
			// will show it.
			if(!buffering){	
				if(instance == null){
					if(Common.CanShowDropDown()){
						PushChat pc = GetInstance();
						pc.Setup(bufferMsg);
						pc.Show();

						CheckActive(pc, ()=>{
							pc.StartCoroutine(pc.Kill(5));
						});
						
					}else{
						
						PushChat pc = GetInstance();
						
						buffering = true;
						CheckActive(pc, ()=>{
							pc.StartCoroutine("BufferMessage");
						});
					}
				}else{
					buffering = true;
					CheckActive(instance, ()=>{
						instance.StartCoroutine("BufferMessage");
					});
				}
			}
		}
	}

	/// <summary>
	/// A banner inactive in the hierarchy is destroyed instead of running the action.
	/// </summary>
	private static bool CheckActive(PushChat pc, Action action)
	{
		if(pc.gameObject.activeInHierarchy)
		{
			action();
			return true;
		}
		else
		{
			Destroy(pc.gameObject);
			return false;
		}
	}

	/// <summary>
	/// Each step waits 0.5 s and subtracts 0.5: Kill(5) waits 11 times, about 5.5 s, before sliding
	/// out. If drop-downs stop being allowed, it slides out at the next step.
	/// </summary>
	public IEnumerator Kill(float second)
	{
		yield return new WaitForSeconds(0.5f);

		if(second > 0 && Common.CanShowDropDown())
		{
			second-=0.5f;
			
			CheckActive(this, ()=>{
				StartCoroutine(Kill(second));
			});

		}
		else
		{
			iTween.MoveTo(this.gameObject, iTween.Hash("y", 110f, 
				"time", 0.25f,
			    "islocal", true,
				"easeType", iTween.EaseType.linear,
			    "oncomplete", (System.Action<object>)((newVal)=>{
					Destroy(instance.gameObject);
				})));
		}
	}
	
	public void ImmediateForceQuit()
	{
		Destroy(instance.gameObject);
	}

	private void OnDestroy()
	{
		// Resets buffering so that a destroyed banner does not leave Show waiting on a poll that
		// no longer exists.
		buffering = false;
	}

	/// <summary>
	/// When drop-downs are allowed, it shows bufferMsg and starts the countdown; otherwise it polls
	/// again, but only if the banner still exists.
	/// </summary>
	public IEnumerator BufferMessage()
	{
		yield return new WaitForSeconds(UPDATE_INTERVAL_S);
		
		if(Common.CanShowDropDown())
		{
			buffering = false;
			if(instance == null){
				PushChat pc = GetInstance();
				pc.Setup(bufferMsg);
				pc.Show();
				CheckActive(pc, ()=>{
					pc.StartCoroutine(pc.Kill(5));
				});
			}else{
				instance.Setup(bufferMsg);
				instance.Show();
				CheckActive(instance, ()=>{
					instance.StartCoroutine(instance.Kill(5));
				});
			}
		}
		else
		{
			if(instance != null){
				buffering = true;
				CheckActive(instance, ()=>{
					instance.StartCoroutine("BufferMessage");
				});
			}
		}
	}
}
