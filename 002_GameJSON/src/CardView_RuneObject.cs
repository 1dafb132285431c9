/*
 * Builds the 3D quads that show a rune and can move them in an orbit. _Setup destroys any earlier
 * quads, loads textures by the rune's craft type, and makes a stone quad with race and level quads
 * parented to it, plus a shadow quad. It then deactivates the object, so the caller decides when
 * to show it. The plain Setup leaves the object still. The orbital Setup makes Update move it
 * round a circle on the local XZ plane each frame and scale it with the angle to suggest depth.
 */
using UnityEngine;
using TOS;
using System;

public class CardView_RuneObject : iMonoBehaviour {
    public GameObject texture_GO;
    GameObject shadow_GO;
	GameObject level_GO;
	GameObject race_GO;

    /// <summary>
    /// Base scale captured after setup; AngularPosToLocalScale adds the depth term to it.
    /// </summary>
    Vector3 originalLocalScale;   
    bool centerPivot;

    public Shader overlayShader;

    void Update() {
        UpdatePosition();
        UpdateScale();
    }

    public void Setup(Rune rune) {
        _Setup(rune);
        shouldRevolution = false;
        originalLocalScale = gameObject.transform.localScale;        
    }

    /// <summary>
    /// originalLocalScale is read after _Setup, so whatever scale the object has at this call
    /// becomes the base for the depth effect.
    /// </summary>
    public void Setup(Rune rune, int orbitalRadius, int angularPosition, float revolution, float scaleForDistanceIllusion, bool centerPivot = false) {
        this.centerPivot = centerPivot;
        _Setup(rune);
        shouldRevolution = true;
        SetOrbitalRadius(orbitalRadius);
        this.angularPosition = angularPosition;
        SetRevolution(revolution);
        maxScale = scaleForDistanceIllusion;
        originalLocalScale = gameObject.transform.localScale;        
    }

    /// <summary>
    /// Replaces the base scale as well as the current one; while orbiting, UpdateScale rebuilds
    /// localScale from this base every frame.
    /// </summary>
    public void SetupLocalScale(Vector3 vector) {
        originalLocalScale = vector;
        gameObject.transform.localScale = vector;
    }

    void _Setup(Rune rune) {
        if(shadow_GO != null) {
            Destroy(shadow_GO);
        }
        if(texture_GO != null) {
            Destroy(texture_GO);
        }
		if (level_GO != null) {
			Destroy (level_GO);
		}
		if ( race_GO != null ) {
			Destroy (race_GO);
		}

        
        // Equipment and material runes get only a stone quad and a shadow, while other runes also
        // get race and, unless embedded, level quads.
        if(rune.specialCraftType == Rune.SpecialCraftType.Equipment) {
            Texture2D tex = ResourcesManager.TextureLoader.LoadRuneEquipment(rune);

            _SetupTexture(rune, tex, null, null);
            _SetupShadow(rune);

        } else if (rune.specialCraftType == Rune.SpecialCraftType.Material) {
            Texture2D tex = ResourcesManager.TextureLoader.LoadRuneMaterial(rune);

            _SetupTexture(rune, tex, null, null);
            _SetupShadow(rune);


        } else {
            Texture2D tex;			
			Texture2D tex_level = null;
			Texture2D tex_race;

			// Embedded runes keep tex_level null, so no level quad is made.
			if (rune.isEmbedRune ) {
				
			} else {
				tex_level = ResourcesManager.TextureLoader.LoadRuneLevel(rune);
			}

			tex_race = ResourcesManager.TextureLoader.LoadRuneRace(rune);

			tex = ResourcesManager.TextureLoader.LoadRuneStone(rune);

            _SetupTexture(rune, tex, tex_race, tex_level);
            _SetupShadow(rune);
        }
        gameObject.SetActive(false);
    }
    void _SetupShadow(Rune rune) {
        // The shared material's texture is loaded only when it has none, so later shadows reuse
        // it.
        if(MaterialLib.gamePlayMat.mainTexture == null) {
            MaterialLib.gamePlayMat.mainTexture = GameplayResourcesLoader.LoadTex("/GameplayAssetBundleResources/gameplay_texture_T512_RGBA4_R");
        }

        shadow_GO = CreateRect.Create(65, 15, MaterialLib.gamePlayMat, MaterialLib.shadowUV[1].x, 64);
        shadow_GO.AddComponent<DestroyMeshOnDisable>();
        shadow_GO.transform.parent = transform;
        shadow_GO.transform.localPosition = new Vector3(0, 30, 1);
    }                

    void _SetupTexture(Rune rune , Texture2D stoneTex , Texture2D raceTex , Texture2D levelTex ) {
        // With width and height forced to 7, every quad is 7 × 42.5 = 297.5 units square, and a
        // non-centered pivot moves to (0, 297.5 + shadowOffsetY, 0).
        float pixelToRealDistance = 42.5f;		// Rune texture size

        // Bypass data error
        rune.height = 7;
        rune.width  = 7;

		// Create stoneTex ( main texture )
        if ( stoneTex != null ) {
            texture_GO = CreateRect.Create(rune.width * pixelToRealDistance , rune.height * pixelToRealDistance , stoneTex, EnemyData.GetUV(stoneTex, rune.width, rune.height), 64);
            texture_GO.AddComponent<DestroyMeshOnDisable>();
            texture_GO.transform.parent = transform;
            texture_GO.transform.localScale = Vector3.one;
            texture_GO.transform.localPosition = Vector3.zero;
            if(!centerPivot) {
                // Runs right after the matching Create, because CreateRect.tmpMesh is used to
                // reach that quad's mesh.
                ModifyMesh.ChangePivotPoint(CreateRect.tmpMesh, new Vector3(0, rune.height * pixelToRealDistance + rune.shadowOffsetY, 0));
            }
        }

		// Create raceTex ( race texture )
		if ( raceTex != null ) {
			race_GO = CreateRect.Create( rune.width * pixelToRealDistance , rune.height * pixelToRealDistance , raceTex , EnemyData.GetUV(raceTex, rune.width, rune.height), 64);
			race_GO.AddComponent<DestroyMeshOnDisable>();
			// Race and level quads are children of the stone quad at z -5 and -10, so they move
			// and scale with it and are copied when it is instantiated.
			race_GO.transform.parent = texture_GO.transform;
			race_GO.transform.localScale = Vector3.one;
			race_GO.transform.localPosition = new Vector3( 0 , 0 , -5.0f );
			if(!centerPivot) {
				ModifyMesh.ChangePivotPoint(CreateRect.tmpMesh, new Vector3(0, rune.height * pixelToRealDistance + rune.shadowOffsetY, 0));
			}
		}

		// Create levelTex ( level texture )
		if ( levelTex != null ) {
			level_GO = CreateRect.Create( rune.width * pixelToRealDistance , rune.height * pixelToRealDistance , levelTex , EnemyData.GetUV(levelTex, rune.width, rune.height), 64);
			level_GO.AddComponent<DestroyMeshOnDisable>();
			level_GO.transform.parent = texture_GO.transform;
			level_GO.transform.localScale = Vector3.one;
			level_GO.transform.localPosition = new Vector3( 0 , 0 , -10.0f );
			if(!centerPivot) {
				ModifyMesh.ChangePivotPoint(CreateRect.tmpMesh, new Vector3(0, rune.height * pixelToRealDistance + rune.shadowOffsetY, 0));
			}
		}

    }

    /// <summary>
    /// Clones the stone quad, with its children, 1 unit lower in world z and gives the clone's
    /// material overlayShader. It then fades the clone's alpha from 1 to 0 over 0.3 s and destroys
    /// it. The original quad's color is left unchanged.
    /// </summary>
    public void FadeOutOverlay() {
        if(texture_GO == null) return;

        GameObject tempTexture_GO = GameObject.Instantiate(texture_GO);
        tempTexture_GO.transform.parent = texture_GO.transform.parent;
        tempTexture_GO.transform.position = new Vector3(texture_GO.transform.position.x, texture_GO.transform.position.y, texture_GO.transform.position.z - 1);
        tempTexture_GO.transform.localScale = texture_GO.transform.localScale;
        tempTexture_GO.GetComponent<Renderer>().material.shader = overlayShader;

        iTween.ValueTo(texture_GO, iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", 0.3f,
            "onupdate", (System.Action<object>) ((newVal) => {
                tempTexture_GO.GetComponent<Renderer>().material.color = new Color(1, 1, 1, (float)newVal);
            }),
            "oncomplete", (System.Action<object>) ((newVal) => {
                Destroy(tempTexture_GO);
            })
        ));
    }

    /// <summary>
    /// Applies a white tint with this alpha to each quad's material, skipping any quad that was not
    /// created.
    /// </summary>
    public void ChangeAlpha(float alpha) {
        if(texture_GO != null)
            texture_GO.GetComponent<Renderer>().material.color = new Color(1, 1, 1, alpha);
        if(shadow_GO != null)
            shadow_GO.GetComponent<Renderer>().material.color = new Color(1, 1, 1, alpha);        
		if(level_GO != null)
			level_GO.GetComponent<Renderer>().material.color = new Color(1, 1, 1, alpha);        
		if(race_GO != null)
			race_GO.GetComponent<Renderer>().material.color = new Color(1, 1, 1, alpha);        
    }

    public void HideShadow() {
        if(shadow_GO != null)        
            shadow_GO.SetActive(false);        
    }


    public void SetOrbitalRadius(int radius) {
        this.orbitalRadius = radius;
    }

    public int GetOrbitalRadius() {
        return this.orbitalRadius;
    }

    public void SetRevolution(float revolution) {
        // angularSpeed is in degrees per second: a revolution of 4 gives 360 / 4 = 90°/s, one lap
        // every 4 seconds.
        this.angularSpeed = 360f / revolution;
    }


    public Vector3 AngularPosToLocalPos(int radius, float angular) {
        // Maps an angle in degrees onto the XZ plane with y at 0; radius 50 at 90° gives about (0,
        // 0, 50).
        return new Vector3(radius * Mathf.Cos(angular * Mathf.Deg2Rad), 0, radius * Mathf.Sin(angular * Mathf.Deg2Rad));
    }

    public void UpdatePosition() {
        if(!shouldRevolution) return;

        // The wrap happens before the frame's step is added, so the stored angle can briefly
        // exceed 360 by up to one step.
        if(angularPosition >= 360) {
            angularPosition -= 360;
        }
        angularPosition += angularSpeed * Time.deltaTime;
        gameObject.transform.localPosition =  AngularPosToLocalPos(orbitalRadius, angularPosition);
    }

    public void UpdateScale() {
        if(!shouldRevolution) return;
        gameObject.transform.localScale = AngularPosToLocalScale(maxScale, angularPosition) * furnaceAnimationScale;
    }

    /// <summary>
    /// Adds maxScale·sin(-angle) to the base x and y and keeps z at 1. With maxScale 0.2 and base
    /// 1, 270° gives 1.2 and 90° gives 0.8, so the rune is largest where its z is most negative.
    /// </summary>
    public Vector3 AngularPosToLocalScale(float maxScale, float angular) {
        return new Vector3(maxScale * Mathf.Sin(-1 * angular * Mathf.Deg2Rad) + originalLocalScale.x, 
            maxScale * Mathf.Sin(-1 * angular * Mathf.Deg2Rad) + originalLocalScale.y, 1);
    }



    float angularPosition;
    /// <summary>
    /// Defaults to true, so an object that never calls either Setup still orbits at 1°/s with
    /// radius 50.
    /// </summary>
    bool shouldRevolution = true;
    float angularSpeed = 1f;
    int orbitalRadius = 50;
    float maxScale = 1f;

    public float furnaceAnimationScale = 1;
}
