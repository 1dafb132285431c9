/*
 * Curtain animation for the robot's bubble-tub mode: Show runs the start callback and drops the
 * curtain in, and Hide runs the end callback and lifts the curtain back out.
 */
using UnityEngine;
using UI;

public class ExhibitExtra_RobotBubbleTubMode : MonoBehaviour {
	private System.Action screenStartAction ;
	private System.Action screenEndAction ;

    public GameObject curtain;
    public float curtainPosY;
    public float curtainOriPosY;

	public GameObject bubblePS ;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void PlayBubble(){
		bubblePS.SetActive (false);
		bubblePS.SetActive (true);
	}

    /// <summary>
    /// Callbacks are stored only when passed, so a later call without them reuses the earlier ones.
    /// The curtain is snapped to curtainOriPosY before tweening, so every show starts from the same
    /// place.
    /// </summary>
    public void Show(System.Action screenChangeAction = null, System.Action screenEndAction = null)
    {
        if(screenChangeAction != null) screenStartAction = screenChangeAction;
        if(screenEndAction != null) this.screenEndAction = screenEndAction;
		if( screenStartAction != null ) screenStartAction() ;

        curtain.transform.localPosition = new Vector3(curtain.transform.localPosition.x, curtainOriPosY, curtain.transform.localPosition.z);
        iTween.MoveTo(curtain, iTween.Hash("y", curtainPosY, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
    }

    public void Hide()
    {
		if( screenEndAction != null ) screenEndAction() ;
		iTween.MoveTo(curtain, iTween.Hash("y", curtainOriPosY, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInCubic));
    }
}
