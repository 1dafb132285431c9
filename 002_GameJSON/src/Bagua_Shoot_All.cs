/*
 * Places the effect under the particle bank's effect anchor, turned 180 degrees about y, then runs
 * several curves together. Its local z goes from -1 to -1.2 and then to 0.3 by curve time 0.25.
 * The main bagua fades in, holds and fades out, and the glow fades from full to zero. After 0.2
 * seconds a coroutine detaches the glow, moves it into GUI camera space at a layer depth and grows
 * it.
 */
using UnityEngine;
using System.Collections;

public class Bagua_Shoot_All : GamePlayEffectBase {

	public Transform bagua_T;
	public Transform bagua_Glow_T;
	/// <summary>
	/// Keyframe is (time, value): the z dips back slightly before moving forward past zero.
	/// </summary>
	public override void EffectInit() {

		transform.localPosition = BriviriaParticleBank.instance.EffectPos_T.position;
		transform.parent = BriviriaParticleBank.instance.EffectPos_T;
		transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));


		AniLib.Self_AniCurve( ( float value , ref bool isEnd )=>
			transform.localPosition = new Vector3(transform.localPosition.x , transform.localPosition.y , value ),
            new Keyframe[]
            {
                new Keyframe(0 , -1 ),
                new Keyframe(0.1f , -1.2f ),
                new Keyframe(0.25f , 0.3f )
            }
		).CreateEnd(AniEndAction.DestroyTarget);

		// The glow's fade begins at 0.25, just after the coroutine detaches it at 0.2 seconds.
		AniLib.Alpha_AniCurve( bagua_Glow_T.GetComponent<Renderer>().material ,
			new Keyframe(0.25f , 1 ), new Keyframe( 0.8f , 0 )).CreateEnd(AniEndAction.DestroyTarget);
		AniLib.Alpha_AniCurve( bagua_T.GetComponent<Renderer>().material , new Keyframe[] {
			new Keyframe(0 , 0 ),
            new Keyframe(0.05f , 1 ),
            new Keyframe(0.25f , 1 ),
			new Keyframe(0.75f , 0 )}).CreateEnd(AniEndAction.DestroyTarget);
		StartCoroutine( bagua_Glow_Scale());

	}

	IEnumerator bagua_Glow_Scale()
	{
		yield return new WaitForSeconds(0.2f);

		// Once unparented, the glow no longer follows this effect, so the coroutine destroys it
		// itself at the end.
		bagua_Glow_T.parent = null;
		bagua_Glow_T.position = GUILib.cameraPosToGUICameraPos(bagua_Glow_T.position);
		bagua_Glow_T.position = new Vector3(bagua_Glow_T.position.x , bagua_Glow_T.position.y , GUILib.getLayerZPos(-14));
		bagua_Glow_T.eulerAngles = new Vector3(90 ,180,0);

		// x and z scale run from 170 to 500; y is given the glow's current z scale each time.
		AniLib.Self_AniCurve( ( float value , ref bool isEnd )=>
			bagua_Glow_T.localScale =new Vector3( value , bagua_Glow_T.localScale.z, value ),
			new Keyframe(0 , 170 ), new Keyframe( 0.65f , 500 )
		).CreateEnd(AniEndAction.DestroyTarget);

		yield return new WaitForSeconds(1f);
		Destroy(bagua_Glow_T.gameObject);
	}

}
