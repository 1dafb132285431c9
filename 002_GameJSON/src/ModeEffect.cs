/*
 * Holds two magic particle systems behind a static instance field. Awake stores the newest
 * instance and turns off Update. SetEffect maps modes 1 to 3 to a shared start colour, and
 * RemoveEffect stops emission and destroys the object 2.5 s later so live particles can finish.
 */
using UnityEngine;

public class ModeEffect : MonoBehaviour 
{
    public static ModeEffect instance;
    public ParticleSystem magic1_PS;
    public ParticleSystem magic2_PS;

    void Awake()
    {
        // Each Awake overwrites the static, and after RemoveEffect it keeps pointing at the
        // destroyed object until another instance wakes.
        instance = this;
        this.enabled = false;
    }

    void Update()
    {
    
    }

    public void SetEffect(int mode)
    {
        // Other mode values leave the colours unchanged; startColor affects only newly emitted
        // particles.
        switch (mode)
        {
            case 1: Mode1(); break;
            case 2: Mode2(); break;
            case 3: Mode3(); break;
        }
    }

    public void Mode1()
    {
        Color color = new Color(1, 134f / 255f, 0, 1);

        magic1_PS.startColor = color;
        magic2_PS.startColor = color;
    }
    public void Mode2()
    {
        Color color = new Color(64f / 255f, 1, 0, 1);

        magic1_PS.startColor = color;
        magic2_PS.startColor = color;
    }
    public void Mode3()
    {
        Color color = new Color(125f / 255f, 1, 1, 1);

        magic1_PS.startColor = color;
        magic2_PS.startColor = color;
    }

    public void RemoveEffect()
    {
        magic1_PS.Stop();
        magic2_PS.Stop();

        Destroy(gameObject, 2.5f);
    }
}
