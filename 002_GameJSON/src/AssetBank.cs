/*
 * Static slots that let any code reach shared scene assets without holding a reference. They stay
 * null until AssetBankInit's Awake copies its inspector values in, and that copy does not set the
 * attack hint arrow textures.
 */
using UnityEngine;

public class AssetBank
{
    public static GameObject playerHPBarGO;
    public static GameObject enemyHPBarGO;
    public static Texture puzzleGemTransparentMask;
    public static Texture attackHintRedArrow;
    public static Texture attackHintBlueArrow;
    public static Texture smallClockTexture;
    public static ParticleSystem changeElementParticle;
    public static GameObject changeElementParticleGO;
    public static Transform[] logOnTargetT;
    public static Transform delayEnemyClock;
    public static Transform[] statusEachRoundEffect;
    public static Texture[] tmpTexture;
    public static GameObject comboParticle;
    public static ParticleSystem comboParticleInner_PS;
    public static Texture menuTexture, killerTexture;
    public static GameObject menuObject;
    public static Transform skillInfoBoxT, skillInfoBoxT2;
    public static Transform recordMenuT;
    public static Transform refineSkillIconT;
    public static Transform feverSkillInfoBoxLine;
}
