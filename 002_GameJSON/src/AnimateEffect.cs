/*
 * Base for the effect components: a subclass's own init configures and enables it, Update drives
 * the animation, and pause and unPause toggle enabled, which stops or resumes Update. A timed
 * finish goes through endBehaviour or the endBehavior coroutine, which apply aniEndAction and then
 * pass this transform to functionCalledWhenFinish.
 */
using UnityEngine;
using System.Collections;

public class AnimateEffect : JO {


	public AniEndAction aniEndAction;
	protected VoidDelegateT functionCalledWhenFinish;
	protected static tk2dTextMesh tmpTKText;

	/// <summary>
	/// Placeholder that only logs; subclasses declare init overloads with their own parameters
	/// rather than overriding this one.
	/// </summary>
	virtual public AnimateEffect init (float a, float timeUntilEnd, AniEndAction AniEndAction = AniEndAction.setActiveFalse, VoidDelegateT functionCalledWhenFinish = null) {
		print ("error, please override function");
		return this;
	}

	virtual public void end () {
		print ("error, please override function");
	}



	virtual public void pause () {
		enabled = false;
	}


	virtual public void unPause () {
		enabled = true;
	}

	public void endBehaviour () {
		switch (aniEndAction) {
		case AniEndAction.Destroy:
			Destroy (gameObject);
			break;
		case AniEndAction.destroyScriptOnly:
			Destroy (this);
			break;
		case AniEndAction.setActiveFalse:
			gameObject.SetActive (false);
			break;
		case AniEndAction.setScriptFalse:
			enabled = false;
			break;
		}


		// Destroy takes effect at the end of the frame, so transform is still usable in the
		// callback after the Destroy cases.
		if (functionCalledWhenFinish != null)
			functionCalledWhenFinish (transform);   //transform is a transform
	}

	/// <summary>
	/// Same end steps as endBehaviour, run after waiting timeUntilDestroy seconds of scaled game
	/// time.
	/// </summary>
	protected IEnumerator endBehavior (float timeUntilDestroy){
		yield return new WaitForSeconds(timeUntilDestroy);
		switch (aniEndAction) {
		case AniEndAction.Destroy:
			Destroy (this.gameObject);
			break;
		case AniEndAction.destroyScriptOnly:
			Destroy (this);
			break;
		case AniEndAction.setActiveFalse:

			this.gameObject.SetActive (false);
			break;
		case AniEndAction.setScriptFalse:
			this.enabled = false;
			break;
		}

		if (functionCalledWhenFinish != null)
			functionCalledWhenFinish (transform);   //transform is a transform
	}


}
