/*
 * Counts down a round counter at the end of each whole round in which the player moved, or in
 * which enemy rounds are forced down. When it reaches zero, it fires a laser at the player and
 * resets to the configured round count. The laser object is built in InitResources during
 * activation, and its blink rate and particles follow the counter through UpdateEffect.
 * SkillInstance.AddBlock is held from the start of the laser animation until its end callback,
 * which also applies the damage and shakes the camera. Save and Load keep only the remaining-round
 * count.
 */
using UnityEngine;
using OBDEZA;

public class FixedAttackEveryNRoundEA : NewEnemyAttribute
{ 
    [MyLabel("編號"), LabelRead] private MIntParam _e_id = new MIntParam();
    [MyLabel("類型"), LabelRead] private MIntParam _e_type = new MIntParam();
    [MyLabel("幾輪后攻擊"), LabelRead] private MIntParam _e_round = new MIntParam();
    [MyLabel("攻擊值"), LabelRead] private MFloatParam _e_attack = new MFloatParam();
    [MyLabel("剩餘回數(動態)"), LabelRead] private MIntParam _e_roundLeft = new MIntParam();

    private AudioClip _audioClip;
    private GameObject _gameObject;
    private LaserEffect2 _laserEffect;

    public FixedAttackEveryNRoundEA(int id, int type, int round, float attack)
        : base()
    {
        _id = id;
        _type = type;
        _round = round;
        _attack = attack;
    }

    /// <summary>
    /// Each property reads and writes the Value of its wrapped parameter field, so the rest of the
    /// class uses plain ints and floats.
    /// </summary>
    int _id { get { return _e_id.Value; } set { _e_id.Value = value; } }
    int _type { get { return _e_type.Value; } set { _e_type.Value = value; } }
    int _round { get { return _e_round.Value; } set { _e_round.Value = value; } }
    float _attack { get { return _e_attack.Value; } set { _e_attack.Value = value; } }
    int _roundLeft { get { return _e_roundLeft.Value; } set { _e_roundLeft.Value = value; } }

    protected override void _Activate()
    {
        if (_enemyInstance != null)
        {
            InitResources();

            // Both branches show the same icon, so every type currently displays ICON261.
            switch (_type)
            {
                case 0:
                    _enemyInstance.DisplayBossIcon(IconIndex.ICON261);
                    break;

                default:
                    _enemyInstance.DisplayBossIcon(IconIndex.ICON261);
                    break;
            }

            // The handler is subscribed on every activation with an enemy, but the counter reset
            // and effect refresh run only when useNewEnemy is set.
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

            if (RestoreGameplay.useNewEnemy)
            {
                ResetRoundLeft();
                UpdateEffect();
            }
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        RemoveEffect();
    }

    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            // Example with _round 3: after three qualifying rounds the count goes 2, 1, 0, and at
            // 0 the attack fires and the count returns to 3.
            _roundLeft--;

            if (_roundLeft <= 0)
            {
                AttackPlayer();
                ResetRoundLeft();
            }

            UpdateEffect();
        }
    }

    private void InitResources()
    {
        // Only type 0 creates the laser object and sound, so for other types _laserEffect stays
        // null and AttackPlayer and UpdateEffect do nothing.
        switch (_type)
        {
            case 0:
                _gameObject = GameObject.Instantiate(Resources.Load("BossSkill/LaserBean4"), new Vector3(-10.73f, 10.36f, 6.5f), Quaternion.Euler(316.5f, 4.75f, 331.8f)) as GameObject;
                _laserEffect = _gameObject.GetComponent<LaserEffect2>();
                _audioClip = Resources.Load("Laser/laser21") as AudioClip;
                break;
        }
    }

    private void AttackPlayer()
    {
        switch (_type)
        {
            case 0:
                if (_laserEffect != null)
                {
                    SkillInstance.AddBlock(this);

                    _laserEffect._laserPlane.gameObject.SetActive(true);
                    // The laser plane's Y scale runs from 1 to 10 over 0.5 seconds, then plays in
                    // reverse, and the end callback finishes the attack.
                    AniLib.Self_AniCurve(
                                                (float value, ref bool isEnd) =>
                                                {
                                                    _laserEffect._laserPlane.localScale = new Vector3(1f, value, 1f);
                                                },
                                                new Keyframe[] { new Keyframe(0f, 1f), new Keyframe(0.5f, 10f) })
                                            .CreateEnd(AniEndAction._5_Reverse, t => LaserAttackEndCallback(t));
                    // A second curve moves the plane's local position along the beam over the same
                    // 0.5 seconds, so it stays aligned while it stretches.
                    AniLib.Self_AniCurve(
                           (Vector3 value, ref bool isEnd) =>
                           {
                               _laserEffect._laserPlane.localPosition = new Vector3(value.x, value.y, value.z);
                           },
                           new Keyframe[] { new Keyframe(0f, 0.17f), new Keyframe(0.5f, 0.87f) },
                           new Keyframe[] { new Keyframe(0f, -0.35f), new Keyframe(0.5f, 3.47f) },
                           new Keyframe[] { new Keyframe(0f, 0.33f), new Keyframe(0.5f, -5.3f) });

                    if (_audioClip != null)
                    {
                        AudioController.sfx.Play(_audioClip, true);
                    }
                }
                break;
        }
    }

    private void UpdateEffect()
    {
        switch (_type)
        {
            case 0:
                if (_laserEffect != null)
                {
                    // Casting to float avoids integer division; for example, _roundLeft 2 and
                    // _round 3 give 2/3/4 ≈ 0.167, so the blink interval shrinks as the attack
                    // nears.
                    _laserEffect.SetLaserEndBlinkInterval((float)_roundLeft / _round / 4);
                    // Particles show only on the last round before the attack.
                    _laserEffect.SetParticleSystemActive(_roundLeft == 1);
                }
                break;
        }
    }

    private void RemoveEffect()
    {
        if (_gameObject != null)
        {
            GameObject.Destroy(_gameObject);
        }
    }

    private void ResetRoundLeft()
    {
        _roundLeft = _round;
    }

    private void LaserAttackEndCallback(Transform t)
    { 
        _laserEffect._laserPlane.gameObject.SetActive(false);
        // The negated attack value is passed to MinusPlayerHP.
        Labyrinth.instance.MinusPlayerHP(-_attack);
        LabyrinthCamera.parent.GetComponent<Animation>().Play(); 
        // This releases the block taken in AttackPlayer, so it must run exactly once per laser
        // shot.
        SkillInstance.RemoveBlock(this);
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // One slot is reserved for the length and filled after the data is written. For example,
        // with a counter of 5, _roundLeft goes to 6, the counter ends at 7, and slot 5 gets 7 - 5
        // - 1 = 1.
        int infoCounter = saveArrayCounter++;
        saveArray[saveArrayCounter++] = _roundLeft;
        saveArray[infoCounter] = saveArrayCounter - infoCounter - 1;
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray != null)
        {
            int pId = 0;
            // Index 0 holds _roundLeft, the first data word after the length Save wrote.
            _roundLeft = saveArray[pId++];
            UpdateEffect();
        }
    }
}
