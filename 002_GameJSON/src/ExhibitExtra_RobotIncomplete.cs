/*
 * Dead-robot scene shown while the board is incomplete. Show slides deadBody in and starts
 * per-frame color updates, and a self-rescheduling timer sets the animator's left flag every 3 s.
 */
using UnityEngine;
using UI;
public class ExhibitExtra_RobotIncomplete : MonoBehaviour {
	private System.Action screenStartAction ;
	private System.Action screenEndAction ;

    public Transform chart;
    public Transform robotHead;
    public tk2dSprite robotHeartGlow;
    public Transform robotRightTail;
    public Transform robotLeftTail;

    public tk2dSprite[] sprNeedUpdate ;
	private bool isUpdateColor ;

    public GameObject deadEyes ;

	public Animator animator;

	private bool prevDir = true;

    public GameObject deadBody;
    public float deadBodyPosY;
    public float deadBodyOriPosY;

	// Use this for initialization
	void Start () {
	
		ChangeDirection ();
	}
	
	// Update is called once per frame
	void Update () {
		if( isUpdateColor ) {
			for( int i = 0 ; i < sprNeedUpdate.Length ; i++ ) {
				sprNeedUpdate[ i ].ForceUpdateColor() ;
			}
		}
	}


    public void Show(System.Action screenStartAction = null, System.Action screenEndAction = null)
    {
        if(screenStartAction != null) this.screenStartAction = screenStartAction;
        if(screenEndAction != null) this.screenEndAction = screenEndAction;
		// Tests the argument, not the stored field, so the start callback fires only when the
		// caller passes one.
		if( screenStartAction != null ) screenStartAction() ;

        deadBody.transform.localPosition = new Vector3(deadBody.transform.localPosition.x, deadBodyOriPosY, deadBody.transform.localPosition.z);
        iTween.MoveTo(deadBody, iTween.Hash("y", deadBodyPosY, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));

		isUpdateColor = true ;
    }

	public void ChangeDirection() {
		// A true direction stays true with chance 0.33, while a false one turns true with chance
		// 0.67, so the robot tends to swap sides each time.
		bool rndDir = prevDir ? (Random.Range(0f, 1f) < 0.33f ? true : false) : 
			(Random.Range(0f, 1f) > 0.33f ? true : false);
		prevDir = rndDir;
		animator.SetBool ("left", rndDir);
		Invoke ("ChangeDirection", 3f);
	}

    void OnDestroy()
    {
		// Stops the pending ChangeDirection call and deadBody's tweens.
		if( deadBody != null ) iTween.Stop ( deadBody ) ;
		CancelInvoke () ;
    }
}
