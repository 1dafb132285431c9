/*
 * Loops this renderer's material through textures, swapping to the next one every timeInBetween
 * seconds until it is disabled or ended by the optional timer.
 */
using UnityEngine;

public class AnimateLoop_Texture : AnimateEffect {


    public Texture[] textures;
    private float timePassed;
    private int counter;
    public float timeInBetween = 0.02f;
    private Material myMaterial;

    void Awake() {
        // Using material rather than sharedMaterial gives this renderer its own instance, so the
        // swaps do not reach other objects sharing the asset.
        myMaterial = GetComponent<Renderer>().material;
        enabled = false;
    }

    public AnimateEffect init(Texture[] textures, float timeInBetween = 0.02f, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.setActiveFalse, VoidDelegateT functionCalledWhenFinish = null) {
        enabled = true;
        this.textures = textures;
        this.timeInBetween = timeInBetween;

        if (timeUntilDestroy > 0) {
            aniEndAction = AniEndAction;
            StartCoroutine(endBehavior(timeUntilDestroy));
            this.functionCalledWhenFinish = functionCalledWhenFinish;
        }
        return this;
    }

    void Update() {
        timePassed += Time.deltaTime;
        if (timePassed >= timeInBetween) {
            // Counter advances before the swap and init sets no texture, so with three textures
            // the order shown is 1, 2, 0, 1 and so on.
            counter++;
            if (counter >= textures.Length) {
                counter = 0;
            }
            myMaterial.mainTexture = textures[counter];
            timePassed -= timePassed;
        }
    }
}
