/*
 * Shows one exhibit item as a sprite icon with a tap button, an additive overlay sprite used for
 * glow flashes, and an optional particle-effect child. SetUp or PopUp runs first: it loads the UI
 * textures, picks the sprite frame, wires the tap callback and parents the object. FlashUp and
 * SetIconAlpha then drive the overlay's alpha through iTween, and FlashUp and SplashOut play the
 * particle prefab that SetUp attached. The iscollected flag from SetUp decides whether either of
 * them plays particles.
 */
using UnityEngine;
using System;
using System.Collections;

public class ExhibitItem_Prefab : MonoBehaviour {
    public tk2dSprite icon_Sprite;

    public Button icon_btn;
    public int item_id;

    /// <summary>
    /// Particle prefab instance that SetUp creates as a child of this item. A new effect replaces
    /// it rather than adding a second one.
    /// </summary>
    ExhibitItemPS_Prefab icon_PS_Prefab;

    public tk2dSprite icon_Sprite_Additive;
    /// <summary>
    /// Candidate overlay materials. The one whose main texture name matches the icon sprite's
    /// current texture is applied.
    /// </summary>
    public Material[] ExhitItemMat;
    public BoxCollider icon_collider;

    public bool shouldTransparent;


    public GameObject cardIconShinning_Prefab;
    public GameObject cardIconBorderShinning_Prefab;

    public ResourcesManager.TextureLoader.LiquidableAssets[] liquidableAssets;

    public bool iscollected = true;

    /// <summary>
    /// The sprite name is unCollectSpriteName when one is given, otherwise the item number plus
    /// alias, e.g. 42 with alias "_s" gives "42_s". isSmall lowers the collider height from 75 to
    /// 50.
    /// </summary>
    public void SetUp(
        int exhibitItem_Name,
        Vector3 position,
        Transform parent,
        bool iscollected = true,
        Action ontap = null,
        bool isSmall = false,
        string alias = "",
        ExhibitBoard_Prefab_Data.IconPs iconPs = ExhibitBoard_Prefab_Data.IconPs.NONE,
        string unCollectSpriteName = ""
    ) {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
        if(!string.IsNullOrEmpty(unCollectSpriteName)){
            icon_Sprite.SetSprite(unCollectSpriteName);
            icon_Sprite_Additive.SetSprite(unCollectSpriteName);
        }else{
            icon_Sprite.SetSprite(exhibitItem_Name.ToString() + alias);
            icon_Sprite_Additive.SetSprite(exhibitItem_Name.ToString() + alias);
        }

        // Matches by texture name so the additive overlay draws from the same texture as the icon.
        // If several materials match, the last one wins. If none matches, the overlay keeps its
        // current material.
        foreach(Material mat in ExhitItemMat){
            if(mat.mainTexture != null && icon_Sprite.GetComponent<Renderer>().material.mainTexture != null && mat.mainTexture.name.Equals(icon_Sprite.GetComponent<Renderer>().material.mainTexture.name)){
                icon_Sprite_Additive.GetComponent<Renderer>().material = mat;
            }
        }

        this.iscollected = iscollected;
        this.item_id = exhibitItem_Name;
        icon_btn.onTap = ontap;
        transform.parent = parent;
        transform.localPosition = new Vector3(position.x, position.y, position.z);
        icon_Sprite.GetComponent<Renderer>().enabled = true;

        if(isSmall){
            icon_collider.size = new Vector3(75, 50, 0);
        }else{
            icon_collider.size = new Vector3(75, 75, 0);
        }

        // With NONE, an effect from an earlier SetUp is kept. Otherwise the old instance is
        // destroyed before the new one loads, so at most one effect child exists.
        if(iconPs != ExhibitBoard_Prefab_Data.IconPs.NONE) {
            if(icon_PS_Prefab != null) {
                Destroy(icon_PS_Prefab.gameObject);
            }
            
            icon_PS_Prefab = ResourcesManager.PrefabLoader.Load<ExhibitItemPS_Prefab>(ExhibitBoard_Prefab_Data.GetIconPrefabID(iconPs));
            // A failed load leaves icon_PS_Prefab null, which FlashUp and SplashOut check before
            // playing.
            if(icon_PS_Prefab != null) {
                icon_PS_Prefab.transform.parent = transform;
                icon_PS_Prefab.transform.localPosition = Vector3.zero;
            }
        }
    }
    /// <summary>
    /// An angle of exactly 0 leaves the current rotation as it is rather than resetting it.
    /// </summary>
    public void SetItemAngle(float ang) {
        if(ang != 0f) {
            transform.eulerAngles = new Vector3(0f, 0f, ang);
        }
    }
    public void PlayAnimationShinningFast() { StartCoroutine(_PlayAnimationShinningFast()); }
    /// <summary>
    /// Grows the icon to 1.12 over 0.3 s, then starts shrinking it back to 1 while spawning both
    /// glow prefabs as children of the sprite, at local z -5 and scale 1.26.
    /// </summary>
    IEnumerator _PlayAnimationShinningFast() {
        iTween.ScaleTo(icon_Sprite.gameObject, iTween.Hash("scale", new Vector3(1.12f, 1.12f, 1f), "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true));
        yield return new WaitForSeconds(0.3f);

        GameObject cardIconShinning = Instantiate(cardIconShinning_Prefab, new Vector3(9999,9999,9999), Quaternion.identity) as GameObject;
        cardIconShinning.transform.parent = icon_Sprite.gameObject.transform;
        cardIconShinning.transform.localScale = new Vector3 (1.26f, 1.26f, 1);
        cardIconShinning.transform.localPosition = new Vector3(0, 0, -5);
        
        iTween.ScaleTo(icon_Sprite.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true));

        GameObject cardIconBorderShinning = Instantiate(cardIconBorderShinning_Prefab, new Vector3(9999,9999,9999), Quaternion.identity) as GameObject;
        cardIconBorderShinning.transform.parent = icon_Sprite.gameObject.transform;
        cardIconBorderShinning.transform.localScale = new Vector3 (1.26f, 1.26f, 1);
        cardIconBorderShinning.transform.localPosition = new Vector3(0, 0, -5);
    }
    /// <summary>
    /// Transparent means 60% alpha. Nothing, not even shouldTransparent, changes when icon_Sprite
    /// is null.
    /// </summary>
    public void SetTransparent(bool isTransparent) {
        if(icon_Sprite != null) {
            shouldTransparent = isTransparent;
            if(isTransparent) {
                icon_Sprite.color = new Color(1,1,1, 0.6f);
            }else {
                icon_Sprite.color = new Color(1,1,1, 1);
            }
        }
    }
    /// <summary>
    /// A lighter setup: it uses the bare item number as the sprite name, places the item at z -1
    /// and plays a pop-in wobble on the button.
    /// </summary>
    public void PopUp(int exhibitItem_Name, Vector2 position, Transform parent, Action ontap = null){
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
        icon_Sprite.SetSprite(exhibitItem_Name.ToString());
        item_id = exhibitItem_Name;
        icon_btn.onTap = ontap;
        transform.parent = parent;
        transform.localPosition = new Vector3( position.x, position.y, -1f);
        // Starts at the scale the tween below gives at phase -0.3: sin(-0.3π) ≈ -0.81, so the
        // scale is about 0.92 and there is no jump on the first frame.
        icon_btn.transform.localScale = new Vector3 (1f + 0.1f * Mathf.Sin( -0.3f * Mathf.PI), 1f + 0.1f * Mathf.Sin( -0.3f * Mathf.PI), 0);
        // The phase runs from -0.3 to 1 over 0.5 s. The scale 1 + 0.1·sin(phase·π) dips below 1,
        // peaks at 1.1 at phase 0.5 and ends at exactly 1.
        iTween.ValueTo ( icon_btn.gameObject, iTween.Hash("time", 0.5f, "from", -0.3f , "to", 1f, "onupdate", (System.Action<object>)((newVal) => {
            icon_btn.transform.localScale = new Vector3 (1f + 0.1f * Mathf.Sin( (float)newVal * Mathf.PI), 1f + 0.1f * Mathf.Sin( (float)newVal * Mathf.PI), 0);
            }))); 
        icon_Sprite.GetComponent<Renderer>().enabled = true;
    }
    /// <summary>
    /// Stops any overlay tween first so a running FlashUp does not overwrite the alpha set here.
    /// </summary>
    public void SetIconAlpha(float alpha) {
        if(icon_Sprite_Additive != null) {
            iTween.Stop(icon_Sprite_Additive.gameObject);
            icon_Sprite_Additive.color = new Color(1,1,1,alpha);
        }
        if(icon_Sprite != null) {
            icon_Sprite.color = new Color(1,1,1,alpha);
        }
    }
    /// <summary>
    /// A value tweens from 0 to 2 over 1 s (isFast) or 2 s, after the delay. Below 1 the value is
    /// the overlay alpha and grows the item by up to 5%. From 1 to 2 both mirror back as 2 − value,
    /// e.g. 1.5 gives alpha 0.5 and scale 1.025.
    /// </summary>
    public void FlashUp(float delay = 0f, bool isFast = false, bool isPS = true ){
        icon_Sprite_Additive.gameObject.SetActive(true);

        foreach(Material mat in ExhitItemMat){
            if(mat.mainTexture != null && icon_Sprite.GetComponent<Renderer>().material.mainTexture != null && mat.mainTexture.name.Equals(icon_Sprite.GetComponent<Renderer>().material.mainTexture.name)){
                icon_Sprite_Additive.GetComponent<Renderer>().material = mat;
            }
        }
        // Resetting the alpha and stopping the old tween make a restarted flash begin from
        // invisible.
        icon_Sprite_Additive.color = new Color(1,1,1,0f);
        iTween.Stop(icon_Sprite_Additive.gameObject);

        // Captured by the callback so the main particle system plays once per flash, on the first
        // update below 1.
        bool ps_play = false;
        iTween.ValueTo ( icon_Sprite_Additive.gameObject, iTween.Hash("time",  isFast ? 1f : 2f, "from", 0f , "to", 2f, "delay", delay, "onupdate", (System.Action<object>)((newVal) => {
            if((float)newVal < 1) {
                if(!ps_play) {
                    ps_play = true;
                    if(isPS && iscollected && icon_PS_Prefab != null && icon_PS_Prefab.icon_mainps != null) {
                        icon_PS_Prefab.icon_mainps.Play();
                    }
                }

                icon_Sprite_Additive.color = new Color(1,1,1, (float)newVal);
                transform.localScale = new Vector3(1 + 0.05f * (float)newVal, 1 + 0.05f * (float)newVal, 1f);
            } else {
                icon_Sprite_Additive.color = new Color(1,1,1, 2.0f-(float)newVal);
                transform.localScale = new Vector3(1 + 0.05f *(2.0f-(float)newVal), 1 + 0.05f * (2.0f-(float)newVal), 1f);
            }
    
        }), "oncomplete", (System.Action<object>)((newVal) => {
            icon_Sprite_Additive.gameObject.SetActive(false);
        })));
    }
    /// <summary>
    /// Tints the effect with StoryItem.GetIconEffectColor for this item, then plays every system in
    /// icon_allps when isAll, otherwise only the main one. Nothing plays for an uncollected item,
    /// or when there is no prefab or no main system, even with isAll.
    /// </summary>
    public void SplashOut(bool isAll = true){
        bool hasShowTwinkle = false;
        if(!hasShowTwinkle) {
            hasShowTwinkle = true;
            
            if(iscollected && icon_PS_Prefab != null && icon_PS_Prefab.icon_mainps != null) {
                if(isAll) {
                    foreach(ParticleSystem ps in icon_PS_Prefab.icon_allps) {
                        ps.startColor = StoryItem.GetIconEffectColor(item_id);
                        ps.Play();
                    }
                }else{
                    if(icon_PS_Prefab.icon_mainps != null) {
                        icon_PS_Prefab.icon_mainps.startColor = StoryItem.GetIconEffectColor(item_id);
                        icon_PS_Prefab.icon_mainps.Play();
                    }
                }
            }
        }
    }
}
