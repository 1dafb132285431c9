/*
 * Shows a timed alert. Start starts an Animate_Alpha on the background with the values 0 and 0.3.
 * Every frame, the two banner textures scroll in opposite directions. After 2.5 seconds the
 * banners and the background fade to zero alpha, and the background fade's callback, EndAlert,
 * destroys the whole alert object. Awake must run before Start so that backGround_Renderer is set
 * when CloseMySelf reads it.
 */
using UnityEngine;
using System.Collections;


public class BossBattleAlert : MonoBehaviour {


	public Renderer upperBanner_R, lowerBanner_R;
	public GameObject backGround_GO;
	
	public Renderer backGround_Renderer;
	
	public float bannerTex_Vel;
	
	float upperBannerTex_Pos, lowerBannerTex_Pos;
	
	public Vector3 bannerTex_Sca = new Vector3(10, 1, 1);


	void Awake () {
		backGround_Renderer = backGround_GO.GetComponent<Renderer>();	
	}
	
	
	// Use this for initialization
	void Start () {
		float[] BG_ValArray = new float[2];
		BG_ValArray[0] = 0; BG_ValArray[1] = 0.3f;
		backGround_GO.AddComponent<Animate_Alpha>().init( BG_ValArray, 0.5f, CurveMode.Increase, 2.5f, AniEndAction.DestroySelf );
		
		UpdateBanner();
		
		StartCoroutine( WaitForDie(2.5f) );
	}
	
	// Update is called once per frame
	void Update () {
		UpdateBanner();
	}
	
	IEnumerator WaitForDie(float time) {
		yield return new WaitForSeconds(time);
	  	CloseMySelf();
	}


	/// <summary>
	/// The offsets keep accumulating, so scrolling continues from the last position. For example,
	/// with bannerTex_Vel at 2 and a 0.02 s frame, the upper offset gains 0.04 and the lower offset
	/// loses 0.04.
	/// </summary>
	void UpdateBanner(){
		float _bannerTex_Vel = bannerTex_Vel * Time.deltaTime;

		upperBannerTex_Pos += _bannerTex_Vel;		
		lowerBannerTex_Pos -= _bannerTex_Vel;

		upperBanner_R.material.SetMatrix( "_theMatrix", MathLib.GetSTMatrix( bannerTex_Sca, new Vector3(upperBannerTex_Pos, 0, 0)) );
		lowerBanner_R.material.SetMatrix( "_theMatrix", MathLib.GetSTMatrix( bannerTex_Sca, new Vector3(lowerBannerTex_Pos, 0, 0)) );
	}
	
	
	void CloseMySelf(){
		
		// Pins the background alpha to 0.3, the last value in the fade-in array, so the fade-out
		// to zero always starts from that level.
		Color _bgColor = backGround_Renderer.material.color;
		_bgColor.a = 0.3f;
		backGround_Renderer.material.color = _bgColor;

		upperBanner_R.gameObject.AddComponent<AnimateOnce_Alpha>().init( 0.0f, 0.5f, AniEndAction.DestroySelf );
		lowerBanner_R.gameObject.AddComponent<AnimateOnce_Alpha>().init( 0.0f, 0.5f, AniEndAction.DestroySelf );

		backGround_GO.AddComponent<AnimateOnce_Alpha>().init( 0.0f, 0.5f, AniEndAction.DestroySelf, EndAlert );
		
	}
	
	
	
	void EndAlert(Transform t){

		Destroy( gameObject );
	}
}
