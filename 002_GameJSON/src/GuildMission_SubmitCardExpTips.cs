/*
 * Makes two arrows sway apart and back without end: a ping-pong tween from 0 to 1 over half a
 * second pushes the left arrow outward from x -30 and the right from x 130.
 */
using UnityEngine;

public class GuildMission_SubmitCardExpTips : iMonoBehaviour {
	public GameObject arrowL;
	public GameObject arrowR;

	public void Start() {
		iTween.ValueTo(
			gameObject,
			iTween.Hash(
				"from", 0f,
				"to", 1f,
				"time", 0.5f,
				"looptype", iTween.LoopType.pingPong,
				"onupdate", (System.Action<object>) ( ( newVal ) => {
					// At the tween's peak value of 1, each arrow sits 15 units out, so the left is
					// at x -45 and the right at x 145.
					float diff = ( ( float ) newVal ) * 15;
					arrowL.transform.localPosition = new Vector3(
						-30 - diff,
						arrowL.transform.localPosition.y,
						arrowL.transform.localPosition.z );
					arrowR.transform.localPosition = new Vector3(
						130 + diff,
						arrowR.transform.localPosition.y,
						arrowR.transform.localPosition.z );
				} )
			)
		);
	}
}
