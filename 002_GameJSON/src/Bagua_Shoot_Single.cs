/*
 * Shows one randomly picked bagua child and places the effect at the enemy's effect position,
 * converted into GUI camera space. It then pulses the uniform scale 45, 50, 35 while the picked
 * child fades in, holds and fades out.
 */
using UnityEngine;

public class Bagua_Shoot_Single : GamePlayEffectBase {

	public Transform[] bagua_T;
	public override void EffectInit() {

		int pickIndex = RandLib.Range( 0 , bagua_T.Length );
		bagua_T[pickIndex].gameObject.SetActive(true);

		transform.position = GUILib.cameraPosToGUICameraPos( _enemyInstance.effectPos );
		transform.eulerAngles = new Vector3(0,180,0);

		// Keeps the converted x and y but replaces z with the depth GUILib returns for layer -14.
		transform.position =new Vector3(transform.position.x , transform.position.y , GUILib.getLayerZPos(-14));


		AniLib.Self_AniCurve( ( float value , ref bool isEnd )=>
          transform.localScale = new Vector3( value , value , value ),
          new Keyframe(0 , 45 ),
            new Keyframe(0.2f , 50 ),
            new Keyframe(0.35f , 35 )).CreateEnd(AniEndAction.DestroyTarget);

		AniLib.Alpha_AniCurve( bagua_T[pickIndex].GetComponent<Renderer>().material , new Keyframe[] {
			new Keyframe(0 , 0 ),
			new Keyframe(0.05f , 1 ),
			new Keyframe(0.45f , 1 ),
			new Keyframe(0.75f , 0 )}).CreateEnd(AniEndAction.DestroyTarget);
	}


}
