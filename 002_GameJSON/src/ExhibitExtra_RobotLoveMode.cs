/*
 * Love mode for the robot exhibit. Show places a fresh balloon and the balloon group and slides
 * deadBody and the ribbon in. Hide slides them out and destroys the balloon once the body tween
 * completes.
 */
using UnityEngine;
using UI;


public class ExhibitExtra_RobotLoveMode : MonoBehaviour {
	private System.Action screenStartAction ;
	private System.Action screenEndAction ;
	
	public GameObject deadBody ;
    public float deadBodyPosY;
    public float deadBodyOriPosY;

    public GameObject ribbon;
    public float ribbonPosY;
    public float ribbonOriPosY;

    public tk2dSprite[] sprNeedUpdate;
	private bool isUpdateColor;

    public GameObject balloonGP;
    public GameObject startingBalloon;

    private GameObject balloon;
    public Vector3 startingBalloonPos;
	// Use this for initialization
   
	
	void Start () {
		
	}

	/// <summary>
	/// Called by ExhibitExtra_Robot.SetUp with AllCollectedObject; it parks balloonGP under that
	/// object, 500 units down, until Show takes it back.
	/// </summary>
	public void Setup(Transform parent)
    {
        balloonGP.transform.parent = parent;
        balloonGP.transform.localPosition = new Vector3(0, -500, 0);
    }

    // Update is called once per frame
    void Update () {
		if( isUpdateColor ) {
			for( int i = 0 ; i < sprNeedUpdate.Length ; i++ ) {
				sprNeedUpdate[ i ].ForceUpdateColor() ;
			}
		}
	}

    public void Show(System.Action screenChangeAction = null, System.Action screenEndAction = null)
    {
        // Replaces any balloon left from an earlier Show, so at most one exists. The position is
        // set again as local because Instantiate with a parent treats the given position as world
        // space.
        if (balloon != null)
            Destroy(balloon);

        balloon = Instantiate(startingBalloon, startingBalloonPos, Quaternion.identity, transform);
        balloon.transform.localPosition = startingBalloonPos;
        balloonGP.transform.parent = transform;
        balloonGP.transform.localPosition = Vector3.zero;

        if (screenChangeAction != null) screenStartAction = screenChangeAction;
        if (screenEndAction != null) this.screenEndAction = screenEndAction;
        if( screenStartAction != null ) screenStartAction() ;

        deadBody.transform.localPosition = new Vector3(deadBody.transform.localPosition.x, deadBodyOriPosY, deadBody.transform.localPosition.z);
        iTween.MoveTo(deadBody, iTween.Hash("y", deadBodyPosY, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));


        ribbon.transform.localPosition = new Vector3(ribbon.transform.localPosition.x, ribbonOriPosY, ribbon.transform.localPosition.z);
        iTween.MoveTo(ribbon, iTween.Hash("y", ribbonPosY, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));

		isUpdateColor = true ;
    }

    public void Hide()
    {
		if( screenEndAction != null ) screenEndAction() ;
        
		iTween.MoveTo(ribbon, iTween.Hash("y", ribbonOriPosY, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInCubic));


		// Color updates stop and the balloon is destroyed only when this 0.5 s tween ends, so both
		// stay in place during the slide out.
		iTween.MoveTo(deadBody, iTween.Hash("y", deadBodyOriPosY, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInCubic,
			"oncomplete", new System.Action<object>((object val) => {
				isUpdateColor = false ;
                Destroy(balloon);
			} )));
    }

}
