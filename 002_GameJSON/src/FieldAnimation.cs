/*
 * Scrolls a field material shared by two renderers and fades it through a mode state. Mode 0 fades
 * in over about 1 s, then switches to mode 1, which holds. Mode 2, set from outside, fades out at
 * 2.5 per second and destroys the parent object. The texture scrolls every frame in all modes.
 * SetSpeedAndAlpha sets scroll speed, the opacity cap and particle settings, while SetEnable and
 * ChangeColor start the particles and re-enable Update.
 */
using UnityEngine;

public partial class FieldAnimation : MonoBehaviour
{
    public Material effect_mat;
    public Material oEffect_mat;

    public ParticleSystem powerFiled_PS;
    public ParticleSystem stone_PS;

    float alpha;
    float offset;

    public int mode = 0;

    public IncreaseAttackWhenLowHPEA briviria;

    public float speed = 1f;
    public float alphaPercent = 1f;

    public Renderer field1;
    public Renderer field2;

    private EnemyInstance _enemyInstance;

    void Awake()
    {
        // Fades act on a copy, leaving the source asset untouched; both renderers share that copy,
        // so they fade together.
        effect_mat = new Material(oEffect_mat);

        field1.material = effect_mat;
        field2.material = effect_mat;

        // Starts transparent; mode 0 raises the alpha.
        effect_mat.color = new Color(1, 1, 1, 0);
    }
    void Update()
    {
        // Restores the source texture whenever the copy has none.
        if (effect_mat.HasProperty("_MainTex") && effect_mat.mainTexture == null)
        {
            effect_mat.mainTexture = oEffect_mat.mainTexture;
        }

        offset -= Time.deltaTime * speed;

        // C# % keeps the sign, so the offset stays within (-1, 0]: -1.3 becomes -0.3.
        offset %= 1f;

        effect_mat.SetTextureOffset("_MainTex", new Vector2(0, offset));

        if (mode == 1)
        {

            return;
        }
        else if (mode == 0)
        {
            alpha += Time.deltaTime;

            // The opacity is capped by alphaPercent; with alphaPercent 0.6 the fade-in ends near
            // 0.6.
            effect_mat.color = new Color(effect_mat.color.r, effect_mat.color.g, effect_mat.color.b, alpha * alphaPercent);
            if (alpha >= 1f)
            {
                alpha = 1f;
                mode = 1;
            }

        }
        else if (mode == 2)
        {
            alpha -= Time.deltaTime * 2.5f;

            effect_mat.color = new Color(effect_mat.color.r, effect_mat.color.g, effect_mat.color.b, alpha);

            if (alpha <= 0)
            {
                // Destroys the parent, so this object must have one.
                Destroy(gameObject.transform.parent.gameObject);
            }
        }
    }
    

    public void SetSpeedAndAlpha(float speed,float alphaPercent, float rate,float life, float size)
    {
        this.speed = speed;
        this.alphaPercent = alphaPercent;

        effect_mat.color = new Color(effect_mat.color.r, effect_mat.color.g, effect_mat.color.b, alpha * alphaPercent);

        powerFiled_PS.emissionRate = rate;
        // The particle alpha is alphaPercent plus 50/256 (about 0.195).
        powerFiled_PS.startColor = new Color(effect_mat.color.r, effect_mat.color.g, effect_mat.color.b, alphaPercent + 50f / 256f);
        powerFiled_PS.startLifetime = life;
        powerFiled_PS.startSize = size;
        // The stone rate is rate × 9 − 15: rate 5 gives 30, and rates of 15/9 or less give zero or
        // below.
        stone_PS.emissionRate = rate * 9f - 15f;
    }

    public void SetEnable()
    {
        powerFiled_PS.Play();

        this.enabled = true;
    }

    public void ChangeColor()
    {
        // Switches both the material and the particles to the fixed colour (1, 209/255, 0) while
        // keeping the current opacity.
        effect_mat.color = new Color(1f, 209f / 255f, 0f, alpha * alphaPercent);
        powerFiled_PS.startColor = new Color(1f, 209f / 255f, 0f, alphaPercent + 50f / 256f);
        powerFiled_PS.Play();

        this.enabled = true;
    }

    public EnemyInstance GetEnemyInstance()
    {
        return _enemyInstance;
    }

    public void SetEnemyInstance(EnemyInstance value)
    {
        _enemyInstance = value;
    }
}
