/*
 * Holds one spawned card's face, shadow and rotation pivot for the multi-card draw, and plays the
 * same draw sounds as the draw effect.
 */
using UnityEngine;

public class DummyCard : iMonoBehaviour {

    public GameObject card;
    public GameObject cardShadow;
    public Transform rotationPrefeb;
	
    void Init()
    {
    }

    public void DestroyCardShadow()
    {
        Destroy(cardShadow);
    }
	
	public void FlashAudio()
    {
        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_DRAW);
    }

    public void FlashAudio2()
    {
        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_FLASH);
    }

    public void FlashAudio3()
    {
        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_CLOSE);
    }
}
