/*
 * Starts the first sprite set opaque and playing while the second is fully transparent, with alpha
 * reset to zero.
 */
using UnityEngine;

public class SoulAnimationControl : MonoBehaviour {
	#region variables
	public tk2dSprite set1_Tk2DS;
	public tk2dSprite set2_Tk2DS;
	public tk2dSpriteAnimator set1_Tk2DA;
	public tk2dSpriteAnimator set2_Tk2DA;
	
	#endregion

	bool isSet1;
	float alpha;
	void Start () {
		set1_Tk2DS.color=new Color(1f, 1f, 1f, 1f);
		set2_Tk2DS.color=new Color(1f, 1f, 1f, 0f);
		set1_Tk2DA.Play();
		alpha=0;
	}
	
	void Update () {
	}
}
