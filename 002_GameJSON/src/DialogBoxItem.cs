/*
 * Groups a dialog's parts, meaning transforms and tk2d text meshes, so they can be shown, hidden
 * and faded together. The caller fills myT and tkText and their counters, then calls
 * finishCreation. That call reparents every part under one new parent, caches the renderers and
 * records each part's target alpha. Activate_Alpha and DeActivate_Alpha fade the group in or out
 * over 0.15 seconds by adding AnimateOnce_Alpha components, and isEnabled keeps them from
 * repeating. The timed Disable coroutine runs on CoroutineControl's instance and hides the
 * renderers once the fade ends.
 */
using UnityEngine;
using System.Collections;

public class DialogBoxItem {
	/// <summary>
	/// Fixed capacities: myT holds up to 17 parts and tkText up to 10; myTCounter and tkTextCounter
	/// say how many leading slots are filled.
	/// </summary>
	public Transform[] myT=new Transform[17];
	public Transform parentT;
	public int myTCounter;
	public Renderer[] myR;
	public float[] myAlpha;
	
	public tk2dTextMesh[] tkText=new tk2dTextMesh[10];
	public Renderer[] tkTextR;
	public float[] tkTextAlpha;
	public int tkTextCounter;
	
	public bool isEnabled;
	
	public DialogBoxItem() {
		
	}
	
    /// <summary>
    /// With isNew true the myAlpha entries stay 0, so a later Activate_Alpha fades those parts in
    /// to alpha 0.
    /// </summary>
    public void finishCreation(bool isNew = false) {
		parentT=new GameObject().transform;
		myR=new Renderer[myTCounter];
		myAlpha=new float[myTCounter];
		
		// The parent takes the first part's position, so myTCounter must be at least 1 here.
		parentT.position=myT[0].position;
		for(i=0;i<myTCounter;i++) {
			myR[i]=myT[i].GetComponent<Renderer>();
			
			if (myR[i]==null) {
				// Falls back to a child renderer; each part needs a renderer on itself or on a
				// child.
				myR[i]=myT[i].GetComponentInChildren<Renderer>();
			}
			
			myR[i].enabled=false;
			
			if (!isNew) {
				// Materials without a _Color property get alpha 1 and are skipped by every later
				// fade.
				if(myR[i].material.HasProperty("_Color")) {
					myAlpha[i]=myR[i].material.color.a;
				} else {
					myAlpha[i]=1;
				}
			}
			
			myT[i].parent=parentT;
		}
		
		tkTextR=new Renderer[tkTextCounter];
		tkTextAlpha=new float[tkTextCounter];
		for(i=0;i<tkTextCounter;i++) {
			tkTextR[i]=tkText[i].GetComponent<Renderer>();
			tkTextR[i].enabled=false;
			tkTextAlpha[i]=tkText[i].color.a;
			tkTextR[i].gameObject.SetActive(true);
		}
		
		isEnabled=false;
	}
	
	public void Activate_Alpha() {
		// Returning early keeps repeated calls from stacking extra fade components.
		if (isEnabled) {
			return;
		}
		
		isEnabled=true;

		for(i=0;i<myTCounter;i++) {
			myR[i].GetComponent<Renderer>().enabled=true;
		}
		
		for(i=0;i<tkTextCounter;i++) {
			tkTextR[i].enabled=true;
		}		

		for(i=0;i<myTCounter;i++) {
			if(myR[i].material.HasProperty("_Color")) {
				// Alpha is set to 0 first so the fade rises from transparent to the recorded
				// alpha.
				myR[i].material.color=new Color(myR[i].material.color.r,myR[i].material.color.g,myR[i].material.color.b,0);
				myR[i].gameObject.AddComponent<AnimateOnce_Alpha>().init(myAlpha[i],0.15f);
			}
		}
		
		for(i=0;i<tkTextCounter;i++) {
			tkText[i].color=new Color(tkText[i].color.r,tkText[i].color.g,tkText[i].color.b,0);
			// Commit applies the changed color to the tk2d mesh before the fade starts.
			tkText[i].Commit();
			tkText[i].gameObject.AddComponent<AnimateOnce_Alpha>().init(tkTextAlpha[i],0.15f);
		}				
	}
	
	public void DeActivate_Alpha() {
		if (!isEnabled) {
			return;
		}
		
		for(i=0;i<myTCounter;i++) {
			if(myR[i].material.HasProperty("_Color")) {
				myR[i].gameObject.AddComponent<AnimateOnce_Alpha>().init(0,0.15f);
			}
		}		
		
		for(i=0;i<tkTextCounter;i++) {
			tkText[i].gameObject.AddComponent<AnimateOnce_Alpha>().init(0,0.15f);
		}				
		
		// Renderers switch off and isEnabled clears only after the 0.15 second fade, so an
		// Activate_Alpha made during the fade returns early.
		CoroutineControl.instance.StartCoroutine(Disable(0.15f));
	}
	
	public void Destroy_Alpha() {
		for(i=0;i<myTCounter;i++) {
			if(myR[i].material.HasProperty("_Color")) {
				myR[i].gameObject.AddComponent<AnimateOnce_Alpha>().init(0,0.15f);
			}
		}		
		
		for(i=0;i<tkTextCounter;i++) {
			tkText[i].gameObject.AddComponent<AnimateOnce_Alpha>().init(0,0.15f);
		}				
		
		// Destroys the parent object, and with it every part, after the fade.
		GameObject.Destroy(parentT.gameObject,0.15f);
	}
	
	public void Enable() {
		for(i=0;i<myTCounter;i++) {
			myR[i].GetComponent<Renderer>().enabled=true;
		}
		
		for(i=0;i<tkTextCounter;i++) {
			tkTextR[i].enabled=true;
		}		
	}
	
	IEnumerator Disable(float time) {
		yield return new WaitForSeconds(time);
		
		isEnabled=false;
		
		for(i=0;i<myTCounter;i++) {
			myR[i].GetComponent<Renderer>().enabled=false;
		}			
		
		for(i=0;i<tkTextCounter;i++) {
			tkTextR[i].enabled=false;
		}		
	}
	
	public void Disable() {
		for(i=0;i<myTCounter;i++) {
			myR[i].GetComponent<Renderer>().enabled=false;
		}			
		
		for(i=0;i<tkTextCounter;i++) {
			tkTextR[i].enabled=false;
		}		
	}
	
	public void Destroy() {
		for(i=0;i<myTCounter;i++) {
			GameObject.Destroy(myT[i].gameObject);
		}			
		
		for(i=0;i<tkTextCounter;i++) {
			GameObject.Destroy(tkText[i].gameObject);
		}		
	}
	
	/// <summary>
	/// Loop index shared by every method; it is static, so all instances use the same field.
	/// </summary>
	static int i;
}
