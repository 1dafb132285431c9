/*
 * Firework mode for the robot exhibit: Show runs the start callback, slides deadBody in, resets
 * littleBodyPt and fades the firework frames in. Hide reverses the slide and the fade and moves
 * littleBodyPt out.
 */
using UnityEngine;
using UI;

public class ExhibitExtra_RobotFireworkMode : MonoBehaviour {
    private System.Action screenStartAction ;
	private System.Action screenEndAction ;

    public GameObject deadBody;
    public float deadBodyPosY;
    public float deadBodyOriPosY;

    public GameObject littleBodyPt;
    public float littleBodyX;

    public tk2dSprite[] fireworkFrame;

    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Show(System.Action screenChangeAction = null, System.Action screenEndAction = null)
    {
        // Only non-null arguments replace the stored callbacks, so the start callback still fires
        // on a call without one, as long as an earlier call set it.
        if (screenChangeAction != null) screenStartAction = screenChangeAction;
        if (screenEndAction != null) this.screenEndAction = screenEndAction;
        if (screenStartAction != null) screenStartAction();

        littleBodyPt.transform.localPosition = Vector3.zero;

        deadBody.transform.localPosition = new Vector3(deadBody.transform.localPosition.x, deadBodyOriPosY, deadBody.transform.localPosition.z);
        iTween.MoveTo(deadBody, iTween.Hash("y", deadBodyPosY, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
        // Tweens a value from 0 to 1 over 0.5 s on this object and writes it as the alpha of every
        // fireworkFrame sprite, keeping their color white.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "easetype", iTween.EaseType.linear,
            "onupdate", new System.Action<object>((object val) =>
            {
                for (int i = 0; i < fireworkFrame.Length; i++)
                {
                    fireworkFrame[i].color = new Color(1f, 1f, 1f, (float)val);
                }
            })));
    }

    public void Hide()
    {
        if (screenEndAction != null) screenEndAction();
        iTween.MoveTo(deadBody, iTween.Hash("y", deadBodyOriPosY, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInCubic));

		// Finishes in 0.45 s, slightly before the 0.5 s body and fade tweens.
		iTween.MoveTo(littleBodyPt, iTween.Hash("x", littleBodyX, "time", 0.45f, "islocal", true, "easetype", iTween.EaseType.easeInCubic));

        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "easetype", iTween.EaseType.linear,
            "onupdate", new System.Action<object>((object val) =>
            {
                for (int i = 0; i < fireworkFrame.Length; i++)
                {
                    fireworkFrame[i].color = new Color(1f, 1f, 1f, (float)val);
                }
            })));
    }
}
