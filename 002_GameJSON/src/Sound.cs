/*
 * Plays effect clips through a ring of five AudioSources added in Awake, plus one music source.
 * play cycles through the ring, so up to five clips overlap; the sixth call reuses the first
 * source and cuts off its clip. play is static but needs Awake to have run.
 */
using UnityEngine;

public class Sound : JO
{
    public const int ComboStartID = 0;

    public AudioClip[] skillSound;
    public static AudioSource[] audioSourceEffect = new AudioSource[5];
    public AudioClip eatGemClip;
    public AudioClip[] comboClip;
    public AudioClip changePuzzleGem;
    public AudioClip monsterAttack;
    public AudioClip damageNumberChange;
    public AudioClip timeBarFinish;
    public AudioClip heal;
    public AudioClip hitMonster;
    public static AudioSource audioSourceMusic;
    public static Sound thisScript;

    void Awake()
    {
        thisScript = this;

        GameObject thisGO = base.gameObject;
        audioSourceMusic = thisGO.AddComponent<AudioSource>();
        for (i = 0; i < audioSourceEffect.Length; i++)
        {
            audioSourceEffect[i] = thisGO.AddComponent<AudioSource>();
        }
    }

    public static int audioSourceEffectCounter = 0;
    public static void play(AudioClip audioClip)
    {
        audioSourceEffect[audioSourceEffectCounter].clip = audioClip;
        audioSourceEffect[audioSourceEffectCounter].Play();
        // Wraps after the last slot: at counter 4 the clip plays, the counter becomes 5 and resets
        // to 0.
        if (++audioSourceEffectCounter == audioSourceEffect.Length) audioSourceEffectCounter = 0;

    }
}
