/*
 * Plays the rune reward animation as a chain of steps. Play stores the callback and starts
 * _CardDrop, which tweens the rune down over 1.5 s through _MoveCardObject. On landing,
 * _CardDropped starts an endless bob and then _CardChange. _CardChange fires the explosion, waits
 * 0.9 s, fades in the overlay, hides the rune and shadow, clears the particles and calls back.
 */
using System;
using System.Collections;

using UnityEngine;

public class CardView_RuneGetAnimation : iMonoBehaviour {
    #region MEMBER
    private Action _onComplete;

    // Object Props
    private CardView_NewRuneObject _runeObject;
	public tk2dSprite runeObjectShadow;

	/// <summary>
	/// Loads CardViewRune_Prefab under this transform on first access at local (320, 50, 200) and
	/// reuses it afterwards.
	/// </summary>
	private CardView_NewRuneObject runeObject
	{
		get
		{
            if (_runeObject == null)
            {
                _runeObject = ResourcesManager.PrefabLoader.Load<CardView_NewRuneObject>(ResourcesManager.PrefabLoader.ID.CardViewRune_Prefab, transform);
                _runeObject.transform.localPosition = new Vector3(320, 50, 200);
            }
			return _runeObject;
		}
	}

    // UI Props
	public tk2dSprite overlay_Sprite;
    #endregion MEMBER

    #region MONOHOOK
    public void Start()
    {
    }
    #endregion MONOHOOK

    #region PUBLIC

    public void Play(Rune rune, Action onComplete)
    {
        _onComplete     = onComplete;

        StartCoroutine(_CardDrop());
    }

    #endregion PUBLIC

    #region PRIVATE

    IEnumerator _CardDrop() {
        AudioController.sfx.Play(TOS.SfxId.MONSTER_EVOLVE_03);
        yield return null;


        // Rotate Card
        runeObject.Rotate(2, 2);

        // Particles
        runeObject.PlayDropParticles();

        // Particles
        runeObject.PlayShinningParticles();
        runeObject.PlaySparkingParticles();


        runeObjectShadow.gameObject.SetActive(true);
        // Runs 1.5 s with easeOutCirc. The next step starts only on completion.
        Common.iTweenTo(runeObject.gameObject, 1.5f, (float offset) =>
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

        runeObject.StopDropParticles();

		// Endless ping-pong: offset stays between 0.96 and 1, so y swings between -403.2 and -420
		// while the explosion plays.
		iTween.ValueTo(runeObject.gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"looptype", iTween.LoopType.pingPong,
            "onupdate", (Action<object>)delegate (object newVal)
            {
				_MoveCardObject(1f - (float)newVal * 0.04f);
			}));

        StartCoroutine(_CardChange());
    }

    IEnumerator _CardChange()
    {
        // 3. Play Explosion at once
		runeObject.PlayExplosionParticles();

        yield return new WaitForSeconds(0.9f);
		Common.iTweenTo(overlay_Sprite.gameObject, 0.3f, (float alpha) => 
			{
				overlay_Sprite.color = new Color(1f, 1f, 1f, alpha);
			},
			()=> 
			{
				// Done at the end of the overlay fade, then particles are stopped and cleared
				// before the callback.
				runeObject.SetActive(false);
		
				runeObjectShadow.gameObject.SetActive(false);

				runeObject.shinning_PS.Stop();
				runeObject.sparking_PS.Stop();

				// Clear Lingering Particles
				runeObject.shinning_PS.Clear();
				runeObject.sparking_PS.Clear();
				runeObject.rainbow_PS.Clear();

                _onComplete();
			}, iTween.EaseType.easeOutExpo);

    }

    /// <summary>
    /// Example: offset 1 gives y -420, shadow x scale 1 and opacity 0.5; offset 0.5 gives y -210,
    /// scale 2.5 and opacity 0.25.
    /// </summary>
    void _MoveCardObject(float offset)
    {
		runeObject.transform.localPosition = new Vector3(runeObject.transform.localPosition.x, offset * -420f, runeObject.transform.localPosition.z);
		float scale = (1f - offset) * 3 + 1;
		runeObjectShadow.scale = new Vector3(scale, 1, 1);

		if (offset > -1f)
		{
			float shadowOpacity = Mathf.Abs(offset) * 0.5f;
			runeObjectShadow.color = new Color(1, 1, 1, shadowOpacity);
        }
    }
    #endregion PRIVATE

    #region STATIC
	
	#endregion STATIC

}
