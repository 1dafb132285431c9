/*
 * Builds the monster shown on a card view, either a Spine skeleton from the shared manager or a
 * textured quad, plus a shadow quad beneath it. Setup tears down what a previous call built, uses
 * the Spine path when a skeleton is returned and otherwise falls back to the card texture, then
 * leaves the object inactive for callers to show. FadeOutOverlay acts only on the texture path,
 * PlaySpineAtk and ReturnSpine only on the Spine path, and GetTexture returns whichever visual
 * exists.
 */
using UnityEngine;
using System.Collections;
using System;

public class CardView_CardMonster : iMonoBehaviour {
	///////////////////////////////////////////////////////////////////////////////////////
	// Parameters

	public GameObject spine_GO;
	GameObject texture_GO;
	GameObject shadow_GO;
	public Shader overlayShader;


	///////////////////////////////////////////////////////////////////////////////////////
	// Interface


	public void Setup(Card card) {

        // Destroying earlier visuals lets Setup run again on the same component without stacking
        // objects; destroyed objects then compare equal to null under Unity's equality, so later
        // null checks treat them as absent.
        if (shadow_GO != null)
        {
            Destroy(shadow_GO);
        }

        if (texture_GO != null)
        {
            Destroy(texture_GO);
        }

        if (spine_GO != null)
        {
            Destroy(spine_GO);
        }


        GameObject newGo=null;
        // Skin id 1461 is never requested from the Spine manager and always takes the texture
        // path.
        if (card.skinTextureId != 1461)
        {
            newGo = SpineMonsterManager.GetInstance().GetSpine(card.skinTextureId);
        }

        if (newGo != null && card.skinTextureId!=1461)
        {
            newGo.transform.parent = this.transform;
            // Position and scale come from per-skin offset entries rather than from the card's
            // size.
            newGo.transform.localPosition = SpineMonsterPosition.GetOffset(card.skinTextureId).GetCardOffset();
            newGo.transform.localScale = SpineMonsterPosition.GetOffset(card.skinTextureId).GetCardScale();
            spine_GO = newGo;
        }
        else
        {
            Texture2D tex = ResourcesManager.TextureLoader.Load(card);
            // With no texture, Setup returns here before the shadow is built and before the object
            // is deactivated.
            if (tex == null) return;

            _SetupTexture(card, tex);
            spine_GO = null;
        }

		_SetupShadow(card);
        // Leaves the monster hidden; callers must activate it to show it.
        this.gameObject.SetActive(false);
	}

	void _SetupShadow(Card card){
		// Loads the shared gameplay texture into the material only the first time any shadow needs
		// it.
		if(MaterialLib.gamePlayMat.mainTexture == null){
			MaterialLib.gamePlayMat.mainTexture = GameplayResourcesLoader.LoadTex("/GameplayAssetBundleResources/gameplay_texture_T512_RGBA4_R");
		}

		// shadowType is a 1-based index into the shadow tables, so 1 reads entry 0 and the value
		// must be at least 1; table sizes are scaled by 640/2 and 960/2.
		shadow_GO = CreateRect.Create(
			MaterialLib.shadowWidth[card.shadowType-1]*640/2, MaterialLib.shadowHeight[card.shadowType-1]*960/2,
			MaterialLib.gamePlayMat, MaterialLib.shadowUV[card.shadowType-1].x, 64);
		shadow_GO.AddComponent<DestroyMeshOnDisable>();
		// World position is set before parenting, so parenting keeps it; the shadow sits at z + 1,
		// shifted sideways by shadowOffsetX.
		shadow_GO.transform.position = new Vector3(this.transform.position.x + card.shadowOffsetX, this.transform.position.y, this.transform.position.z+1);
		shadow_GO.transform.parent = this.transform;
	}


	void _SetupTexture(Card card, Texture2D tex){
		float rate = 42.5f;
		// Quad size is the card's width and height times 42.5, e.g. width 4 and height 3 give 170
		// by 127.5.
		texture_GO = CreateRect.Create(card.width * rate, card.height * rate, tex, EnemyData.GetUV(tex, card.width, card.height), 64);
		texture_GO.AddComponent<DestroyMeshOnDisable>();
		texture_GO.transform.parent = this.transform;	
		texture_GO.transform.localScale = Vector3.one;
		texture_GO.transform.localPosition = Vector3.zero;

		// Runs directly after Create and adjusts CreateRect.tmpMesh, moving the pivot by the quad
		// height plus shadowOffsetY, e.g. 127.5 + 10 = 137.5.
		ModifyMesh.ChangePivotPoint(CreateRect.tmpMesh, new Vector3(0, card.height * rate + card.shadowOffsetY, 0));

	}



	public void FadeOutOverlay(){
		if(texture_GO == null) return;
		
		// A copy drawn with the overlay shader one unit nearer in z fades from alpha 1 to 0 over
		// 0.3 s and is then destroyed; the tween itself is attached to the original texture
		// object.
		GameObject tempTexture_GO = GameObject.Instantiate(texture_GO) as GameObject;
		Renderer tempTexture_Renderer = tempTexture_GO.GetComponent<Renderer>();
		tempTexture_GO.transform.parent = texture_GO.transform.parent;
		tempTexture_GO.transform.position = new Vector3(texture_GO.transform.position.x, texture_GO.transform.position.y, texture_GO.transform.position.z - 1);
		tempTexture_GO.transform.localScale = texture_GO.transform.localScale;
		
		tempTexture_Renderer.material.shader = overlayShader;
		
		iTween.ValueTo(texture_GO, iTween.Hash( 
			"from", 1f, 
			"to", 0f,
			"time", 0.3f,
			"onupdate" , (System.Action<object>)( (object newVal) => {
				tempTexture_Renderer.material.color = new Color(1,1,1, (float)newVal);
			}),
			"oncomplete" , (System.Action<object>)( (object newVal) => {
				Destroy(tempTexture_GO);
			}) ));
	}


	public void PlaySpineAtk(Action onComplete){
		if(spine_GO != null){
			// Stopping all coroutines cancels any attack still running, so that attack's
			// onComplete is never invoked.
			this.StopAllCoroutines();
			StartCoroutine(SpineAnim(onComplete));
		}
	}

	IEnumerator SpineAnim(Action onComplete){
		Spine.AnimationState state = spine_GO.GetComponent<Spine.Unity.SkeletonAnimation>().state;
		Spine.Animation curAnimation=null ;
		
		// Tries the lowercase clip name first and falls back to the capitalised one.
		curAnimation = state.Data.skeletonData.FindAnimation("attack");
		if (curAnimation == null) {
			curAnimation = state.Data.skeletonData.FindAnimation("Attack");
		}
		Spine.TrackEntry trackEntry = state.SetAnimation(0, curAnimation, false);
		trackEntry.MixDuration = 0.2f;
		
		// Waits for the attack clip's end time in seconds, then switches track 0 to a looping idle
		// before calling back.
		yield return new WaitForSeconds(trackEntry.AnimationEnd);
		
		curAnimation = state.Data.skeletonData.FindAnimation("idle");
		if (curAnimation == null) {
			curAnimation = state.Data.skeletonData.FindAnimation("Idle");
		}
		
		if(state!=null) state.SetAnimation(0, curAnimation, true);
		
		onComplete.Invoke();
	}

	public void ReturnSpine(){
		if(spine_GO != null){
			GameObject.Destroy(spine_GO);
			spine_GO = null;
		}
	}






	public GameObject GetTexture(){
		// Spine takes precedence; otherwise the texture quad is returned, which is null when Setup
		// took the Spine path.
		if(spine_GO != null) return spine_GO;
		return texture_GO;
	}


	



}
