/*
 * Inspector-facing component that copies its references into AssetBank's static fields in Awake.
 * It also derives the change-element particle's GameObject and the combo particle's inner system.
 * In Start it marks RestoreGameplay ready and removes itself, so readiness is flagged only after
 * its own Awake has filled the bank.
 */
using UnityEngine;

public class AssetBankInit : MonoBehaviour
{
    public GameObject playerHPBarGO;
    public GameObject enemyHPBarGO;
    public Texture puzzleGemTransparentMask;
    public Texture smallClockTexture;
    public Transform[] logOnTargetT;
    public Transform delayEnemyClock;
    public Texture menuTexture, killerTexture;
    public Transform[] statusEachRoundEffect;
    public ParticleSystem changeElementParticle;
    public GameObject comboParticle;
    public Texture[] tmpTexture;
    public GameObject menuObject;
    public Transform skillInfoBoxT, skillInfoBoxT2;
    public Transform recordMenuT;
    public Transform refineSkillIconT;
    public Transform feverSkillInfoBoxLine;

    public void Awake()
    {
        AssetBank.playerHPBarGO = playerHPBarGO;
        AssetBank.enemyHPBarGO = enemyHPBarGO;
        AssetBank.puzzleGemTransparentMask = puzzleGemTransparentMask;
        AssetBank.changeElementParticle = changeElementParticle;
        // changeElementParticle must be assigned: reading .gameObject on a missing reference
        // throws, and none of the later assignments run.
        AssetBank.changeElementParticleGO = changeElementParticle.gameObject;
        AssetBank.logOnTargetT = logOnTargetT;
        AssetBank.delayEnemyClock = delayEnemyClock;
        AssetBank.smallClockTexture = smallClockTexture;
        AssetBank.statusEachRoundEffect = statusEachRoundEffect;
        AssetBank.tmpTexture = tmpTexture;
        AssetBank.comboParticle = comboParticle;
        // GetComponentsInChildren checks comboParticle itself first and includes inactive
        // children, so a ParticleSystem on the root is picked over any on its children. With no
        // ParticleSystem at all, the [0] index throws.
        AssetBank.comboParticleInner_PS = comboParticle.GetComponentsInChildren<ParticleSystem>(true)[0];
        AssetBank.menuTexture = menuTexture;
        AssetBank.killerTexture = killerTexture;
        AssetBank.menuObject = menuObject;
        AssetBank.skillInfoBoxT = skillInfoBoxT;
        AssetBank.skillInfoBoxT2 = skillInfoBoxT2;
        AssetBank.recordMenuT = recordMenuT;
        AssetBank.refineSkillIconT = refineSkillIconT;
        AssetBank.feverSkillInfoBoxLine = feverSkillInfoBoxLine;
    }
    void Start()
    {
        RestoreGameplay.isReady = true;
        // Removes only this component; the static AssetBank references stay set.
        Destroy(this);
    }
}
