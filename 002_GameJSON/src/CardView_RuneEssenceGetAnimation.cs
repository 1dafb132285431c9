/*
 * Plays the rune-essence reward animation as a chain of steps. Play stores the callback and starts
 * _CardDrop, which tweens the object down over 1.5 s through _MoveCardObject. On landing,
 * _CardDropped starts an endless small bob and then _CardChange. _CardChange fires the explosion,
 * waits 0.9 s, fades in the overlay, hides the object and shadow, clears the particles and invokes
 * the callback.
 */
using System;
using System.Collections;

using UnityEngine;

public class CardView_RuneEssenceGetAnimation : iMonoBehaviour {
    #region MEMBER
    private Action _onComplete;

    // Object Props
    private CardView_NewRuneEssenceObject _runeEssenceObject;
    public tk2dSprite runeEssenceObjectShadow;

    /// <summary>
    /// Loads the prefab under this transform on first access and places it at local (320, 50, 200).
    /// Later reads reuse the same instance.
    /// </summary>
    private CardView_NewRuneEssenceObject runeEssenceObject
    {
        get
        {
            if (_runeEssenceObject == null)
            {
                _runeEssenceObject = ResourcesManager.PrefabLoader.Load<CardView_NewRuneEssenceObject>(ResourcesManager.PrefabLoader.ID.CardViewNewGetRuneEssence_Prefab, transform);
                _runeEssenceObject.transform.localPosition = new Vector3(320, 50, 200);
            }
            return _runeEssenceObject;
        }
    }

    // UI Props
    public tk2dSprite overlay_Sprite;
    #endregion MEMBER

    #region PUBLIC

    public void Play(RuneEssence runeEssence, Action onComplete)
    {
        _onComplete = onComplete;

        StartCoroutine(_CardDrop());
    }

    #endregion PUBLIC

    #region PRIVATE

    IEnumerator _CardDrop() {
        AudioController.sfx.Play(TOS.SfxId.MONSTER_EVOLVE_03);
        yield return null;


        // Rotate Card
        runeEssenceObject.Rotate(2, 2);

        // Particles
        runeEssenceObject.PlayDropParticles();

        // Particles
        runeEssenceObject.PlayShinningParticles();
        runeEssenceObject.PlaySparkingParticles();

       
        runeEssenceObjectShadow.gameObject.SetActive(true);
        // Runs over 1.5 s with easeOutCirc. _CardDropped starts only in the completion callback.
        Common.iTweenTo(runeEssenceObject.gameObject, 1.5f, (float offset) =>
        {
            _MoveCardObject(offset);
        }, () =>
                        {
                            StartCoroutine(_CardDropped());

                        }, iTween.EaseType.easeOutCirc);
    }

    IEnumerator _CardDropped() {
        AudioController.sfx.Play(TOS.SfxId.MONSTER_EVOLVE_01);
        yield return null;

        runeEssenceObject.StopDropParticles();

        // This ping-pong has no stop. With offset = 1 - 0.04·newVal, y swings between -420 and
        // -403.2 and the shadow x scale between 1 and 1.12.
        iTween.ValueTo(runeEssenceObject.gameObject, iTween.Hash(
                                         "from", 0f,
                                         "to", 1f,
                                         "looptype", iTween.LoopType.pingPong,
                                         "onupdate", (Action<object>)delegate(object newVal)
                                         {
                                             _MoveCardObject(1f - (float)newVal * 0.04f);
                                         }));

        // Started right after the bob begins, so the explosion plays on landing.
        StartCoroutine(_CardChange());
    }

    IEnumerator _CardChange()
    {
        // 3. Play Explosion at once
        runeEssenceObject.PlayExplosionParticles();

        yield return new WaitForSeconds(0.9f);
        Common.iTweenTo(overlay_Sprite.gameObject, 0.3f, (float alpha) =>
        {
            overlay_Sprite.color = new Color(1f, 1f, 1f, alpha);
        },
            () =>
            {
                // Hidden at the end of the overlay fade, so the overlay covers the swap.
                runeEssenceObject.SetActive(false);

                runeEssenceObjectShadow.gameObject.SetActive(false);

                // Stopped and cleared so no leftover particles show if the object is shown again.
                runeEssenceObject.shinning_PS.Stop();
                runeEssenceObject.sparking_PS.Stop();

                // Clear Lingering Particles
                runeEssenceObject.shinning_PS.Clear();
                runeEssenceObject.sparking_PS.Clear();
                runeEssenceObject.rainbow_PS.Clear();

                _onComplete();
            }, iTween.EaseType.easeOutExpo);

    }

    /// <summary>
    /// Maps offset to y = -420·offset and shadow x scale = (1 - offset)·3 + 1. Example: offset 1
    /// gives y -420, scale 1 and opacity 0.5; offset 0 gives y 0, scale 4 and opacity 0.
    /// </summary>
    void _MoveCardObject(float offset)
    {
		runeEssenceObject.transform.localPosition = new Vector3(runeEssenceObject.transform.localPosition.x, offset * -420f, runeEssenceObject.transform.localPosition.z);
        float scale = (1f - offset) * 3 + 1;
        runeEssenceObjectShadow.scale = new Vector3(scale, 1, 1);

        // Opacity is |offset|·0.5, updated only while offset is above -1.
        if (offset > -1f)
        {
            float shadowOpacity = Mathf.Abs(offset) * 0.5f;
            runeEssenceObjectShadow.color = new Color(1, 1, 1, shadowOpacity);
        }
    }
    #endregion PRIVATE

    #region STATIC

    #endregion STATIC

}
