/*
 * Runs a prize wheel that the player spins by dragging, which comes to rest at the angle listed
 * for the first drawn card's monster ID. InitAnimation looks up that angle, subscribes to
 * FingerGestures drag events and starts a welcome glow that steps around the wheel. A drag that
 * begins on a Button collider ends the glow and makes the wheel follow the finger. Releasing it
 * unsubscribes the drag handlers and starts a timed deceleration onto the target. When the spin
 * finishes, the glow pulses and, after a delay, the delegate is told to run DrawCardFromTop;
 * Update is the per-frame dispatcher whose flags decide which of these phases run.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawCard_OptionPart_Monopoly : DrawCard_OptionPart
{
    /// <summary>
    /// Maps monster IDs to stop angles 45° apart and is filled in Awake; an ID that is not listed
    /// makes InitAnimation fall back to 0.
    /// </summary>
    private Dictionary<int, float> StopAngleDict;

    // Unity components
    public Camera mainCamera;
    public Animation Effect_Animation;

    public GameObject wheel_GO;
    /// <summary>
    /// RotateWheel keeps this in [0, 360), and it is applied to the wheel and its shadow as a
    /// negative z rotation.
    /// </summary>
    private float currentWheelAngle;
    /// <summary>
    /// Index of the sector, angleRequiredTriggerAudio degrees wide, that was last clicked for; the
    /// gear sound plays once per change of this index.
    /// </summary>
    private int currentWheelSectorForAudio;
    
    public GameObject handle_shadow_GO;
    
    public tk2dSprite Glow_GO;
    
    public Transform wheelCenter_T;

    /// <summary>
    /// Set only when a drag begins on a Button collider; move and end events are ignored while it
    /// is false.
    /// </summary>
    private bool isValidDrag;
    
    // Welcome light show
    private bool welcomingLightShow;
    private float welcomeLightShowTimeElapsed;
    private float currentWelcomeLightShowAngle;

    [Tooltip ("The angle require to trigger gear effect")]
    public float angleRequiredTriggerAudio = 60.0f;

    [Tooltip ("The duration is required for welcome light show each sector")]
    public float welcomeLightShowDurationPerSector = 0.25f;

    public GameObject finger;

    tk2dSprite _sprite;
    string _FINGER1_NAME = "hand_icon_1";
    string _FINGER2_NAME = "hand_icon_2";
    
    // Button touch area
    public BoxCollider touchArea;
    
    // Spinning By Drag
    private bool spinByDrag;
    private Vector2 wheelCenterScreenPoint = Vector2.zero;
    private Vector2 previousTouchPointScreenPoint = Vector2.zero;
    private float dragStartAngle;
    /// <summary>
    /// Drag angle relative to where the drag started; Update turns the wheel to it on a frame after
    /// spinByDrag is set.
    /// </summary>
    private float angleDifferenceByDrag;

    // Spinning By Button Click
    private bool startSpinning;

    private float initialAngularSpeed = 360.0f;
    private float currentAngularSpeed;
    
    public float initialAngle;
    
    /// <summary>
    /// The angle to travel between initialAngle & the actual result angle
    /// </summary>
    private float angleToTravel;
    
    /// <summary>
    /// The angle travelled
    /// </summary>
    private float angleTravelled;

    [Tooltip ("The target angle which the spin will stop at.")]
    public float targetStopAngle = 180.0f;

    [Tooltip ("The minimum revolution of the spin.")]
    public int minRevoltion = 1;

    [Tooltip ("The total duration of the spin.")]
    public float spinningDuration = 2.0f;

    /// <summary>
    /// Time since StartWheelSpin; the spin ends once this reaches spinningDuration.
    /// </summary>
    private float spinningTimeElapse;
    
    /// <summary>
    /// Cached for faster calculation in deceleration.
    /// </summary>
    private float deceleration = -360.0f;

    private bool isDelayingDrawCardAnimation;
    private float delayDrawCardAnimationTimeElapsed;
    
    [Tooltip ("Delay draw card animation for new card holding animation")]
    public float delayDrawCardAnimation = 1.0f;

    // Reward light show
    private bool isPlayingRewardLightShow;
    private float rewardLightShowTimeElapsed;
    
    [Tooltip ("The time interval between an cycle of the reward light show")]
    public float rewardLightShowInterval = 0.5f;

    private void Awake ()
    {
        this.StopAngleDict = new Dictionary<int, float> ();
        this.StopAngleDict.Add (1207, 0.0f);
        this.StopAngleDict.Add (1208, 45.0f);
        this.StopAngleDict.Add (1205, 90.0f);
        this.StopAngleDict.Add (1204, 135.0f);
        this.StopAngleDict.Add (1201, 180.0f);
        this.StopAngleDict.Add (1206, 225.0f);
        this.StopAngleDict.Add (1203, 270.0f);
        this.StopAngleDict.Add (1202, 315.0f);
        
        mainCamera = Camera.main;
    }

    public override System.Collections.IEnumerator InitAnimation ()
    {

        FingerGestures.OnDragBegin += FingerGestures_OnDragBegin;
        FingerGestures.OnDragMove += FingerGestures_OnDragMove;
        FingerGestures.OnDragEnd += FingerGestures_OnDragEnd;

        if (this.mLuckyDraw != null) {
            // Only cards[0] decides the stop angle.
            if (this.StopAngleDict.ContainsKey (this.mLuckyDraw.cards [0].monsterId)) {
                this.targetStopAngle = this.StopAngleDict [this.mLuckyDraw.cards [0].monsterId];
            } else {
                Watchdog.LogError("[DrawCard_OptionPart_Monopoly] The monster ID of the new card did not listed on the target angle list. Target Angle will be set to 0");
                this.targetStopAngle = 0.0f;
            }
        } else {
            Watchdog.LogError("[DrawCard_OptionPart_Monopoly] Did not inform lucky draw the information of the new card. Unable to determine target angle. It will be set to 0");
            this.targetStopAngle = 0.0f;
        }
        
        #region Welcome light show
        this.gameObject.SetActive (false);
        yield return null;
        this.gameObject.SetActive (true);
        isOverridingAudio = true;
        this.WelcomeLightShowInit ();
        this.welcomingLightShow = true;
#endregion Welcome light show
        
        yield return null;
    }

    #region Spinning by Drag func

    private void FingerGestures_OnDragBegin (Vector2 fingerPos, Vector2 startPos)
    {
        // The drag counts only if a ray from its start point hits a collider that carries a Button
        // component. Otherwise isValidDrag stays false and the move and end handlers return early.
        Ray _ray = this.mainCamera.ScreenPointToRay (startPos);
        RaycastHit _hitInfo;
        if (!Physics.Raycast (_ray, out _hitInfo)) {
            this.isValidDrag = false;
            return;
        }
        
        var _button = _hitInfo.collider.gameObject.GetComponent<Button>();
        if (_button == null) {
            this.isValidDrag = false;
            return;
        }

        this.isValidDrag = true;
        
        this.welcomingLightShow = false;
        this.WelcomeLightShowEnd ();
        
        if (this.drawCardDelegate != null)
        {
            this.drawCardDelegate.StopFinger();
        }

        // The wheel centre is captured in screen space once per drag. Atan2 gives the start angle
        // in degrees counterclockwise from the screen's x axis, between -180 and 180.
        this.previousTouchPointScreenPoint = startPos;
        this.wheelCenterScreenPoint = (Vector2) this.mainCamera.WorldToScreenPoint (this.wheelCenter_T.position);
        Vector2 _startPosFromWheelCenter = startPos - this.wheelCenterScreenPoint;
        this.dragStartAngle = Mathf.Rad2Deg * Mathf.Atan2 (_startPosFromWheelCenter.y, _startPosFromWheelCenter.x);
    }

    private void FingerGestures_OnDragMove (Vector2 currentFingerPos, Vector2 delta)
    {
        if (!this.isValidDrag) {
            return;
        }

        // Example: a drag from the top of the wheel (90°) round to the right (0°) gives 90.
        // Because the wheel is drawn at -currentWheelAngle, that is a clockwise quarter turn.
        Vector2 _currentPosFromWheelCenter = currentFingerPos - this.wheelCenterScreenPoint;
        float _currentAngle = Mathf.Rad2Deg * Mathf.Atan2 (_currentPosFromWheelCenter.y, _currentPosFromWheelCenter.x);

        /*
         * By using minus here, the angleDifferenceByDrag is actually a negative number.
         * Q4 -X CW- Q1 -X CW- Q2 -X CW- Q3 -X CW- Q4 -X CW- Q1 ......
         * However, even more drag from Q1 to Q1 causes a negative jump in _deltaAngle, which causes inconsistency.
         * Hence, RotateWheel func deals with negative number.
         * By the way, _deltaAngle is a positive number due to the minus sign.
         */
        this.angleDifferenceByDrag = this.dragStartAngle - _currentAngle;
        this.spinByDrag = true;
    }

    private void FingerGestures_OnDragEnd (Vector2 fingerPos)
    {
        if (!this.isValidDrag) {
            return;
        }
        
        this.spinByDrag = false;
        this.isValidDrag = false;
        // Releasing a valid drag hands over to the timed spin, which starts from wherever the drag
        // left the wheel.
        this.StartWheelSpin ();
    }
#endregion Spinning by Drag func

    #region Drag to spin

    /// <summary>
    /// The drag value is not used here; the wheel is driven by FingerGestures events and Update
    /// instead.
    /// </summary>
    public override void UpdateAnimation (float val)
    {
    }
#endregion Drag to spin


    private void Update ()
    {
        // The phases run in this order each frame. The spin's last frame starts the reward show,
        // so the card-draw delay and the glow pulse both begin advancing on that same frame.
        if (this.welcomingLightShow) {
            this.WelcomeLightShowAnimation ();
        }

        if (this.startSpinning) {
            this.spinningTimeElapse += Time.deltaTime;
            if (this.spinningTimeElapse < this.spinningDuration) {
                this.SpinningDecelerating ();
            } else {
                this.startSpinning = false;
                // Turning by the remainder makes the total rotation exactly angleToTravel,
                // whatever the frame timing was.
                this.RotateWheel (this.angleToTravel - this.angleTravelled);
                this.RewardLightShowInit ();
            }
        }

        if (spinByDrag) {
            // Turning by the difference sets currentWheelAngle to the drag angle modulo 360. From
            // 30 with a drag angle of 90 the wheel turns 60; a drag angle of -30 from 0 wraps to
            // 330. Only the latest drag angle of the frame is applied.
            this.RotateWheel (this.angleDifferenceByDrag - this.currentWheelAngle);
            this.spinByDrag = false;
        }

        if (this.isDelayingDrawCardAnimation) {
            this.UpdateDelayDrawCardAnimation ();
        }

        if (this.isPlayingRewardLightShow) {
            this.UpdateRewardLightShow ();
        }
    }

    #region Welcome light show
    private void WelcomeLightShowInit ()
    {
        this.welcomeLightShowTimeElapsed = 0;
        this.currentWelcomeLightShowAngle = 0;
        this.Glow_GO.gameObject.transform.localRotation = Quaternion.Euler (0, 0, 0);
        this.Glow_GO.gameObject.SetActive (true);
    }

    private void WelcomeLightShowAnimation ()
    {
        this.welcomeLightShowTimeElapsed += Time.deltaTime;
        // Every welcomeLightShowDurationPerSector seconds (0.25 by default), the glow jumps one
        // 45° sector clockwise. Resetting to 0 drops any time left over past the interval.
        if (this.welcomeLightShowTimeElapsed >= this.welcomeLightShowDurationPerSector) {
            this.welcomeLightShowTimeElapsed = 0;
            this.currentWelcomeLightShowAngle += 45;
            this.Glow_GO.gameObject.transform.localRotation = Quaternion.Euler (0, 0, -this.currentWelcomeLightShowAngle);
        }
    }

    private void WelcomeLightShowEnd ()
    {
        this.welcomeLightShowTimeElapsed = 0;
        this.currentWelcomeLightShowAngle = 0;
        this.Glow_GO.gameObject.transform.localRotation = Quaternion.Euler (0, 0, 0);
        this.Glow_GO.gameObject.SetActive (false);
    }
#endregion Welcome light show

    #region Spinning by button func

    private void StartWheelSpin ()
    {
        // Unsubscribing here stops a second drag from disturbing the spin. OnDestroy removes the
        // same handlers again, which has no effect once they are gone.
        FingerGestures.OnDragBegin -= this.FingerGestures_OnDragBegin;
        FingerGestures.OnDragMove -= this.FingerGestures_OnDragMove;
        FingerGestures.OnDragEnd -= this.FingerGestures_OnDragEnd;

        this.initialAngle = this.currentWheelAngle;
        // The end angle, initialAngle + angleToTravel, is minRevoltion full turns plus 360 -
        // targetStopAngle, so the drawn rotation of -currentWheelAngle ends equal to
        // targetStopAngle modulo 360. Example: with target 90, start 30 and one revolution, 360 +
        // 270 - 30 = 600 is travelled. The wheel ends at 630, which wraps to 270 and is drawn at
        // -270, the same as 90.
        this.angleToTravel = (this.minRevoltion * 360) + (360.0f - this.targetStopAngle) - this.initialAngle;
        this.angleTravelled = 0;
        this.startSpinning = true;
    }

    private void SpinningDecelerating ()
    {
        // Speed is recomputed each frame as twice the remaining angle over the remaining time.
        // That is the speed of a constant deceleration reaching zero just as time runs out, so
        // uneven frames are corrected. For 600° over 2 s the start speed is 600°/s; after 1 s on
        // that path 150° remain, giving 2 * 150 / 1 = 300°/s.
        this.currentAngularSpeed = 2 * (this.angleToTravel - this.angleTravelled) / (this.spinningDuration - this.spinningTimeElapse);
        float _currentFrameAngle = this.currentAngularSpeed * Time.deltaTime;
        this.RotateWheel (_currentFrameAngle);
        this.angleTravelled += _currentFrameAngle;
    }

    #endregion Spinning by button func

    #region Spin by drag or spinning button

    private void RotateWheel (float angle)
    {
        // >360 or <0 cases: draging back and forth from from Q1 -X CW- Q1
        this.currentWheelAngle += angle;
        // Only one turn is added or subtracted per call, which is enough to bring drag targets
        // between -360 and 360 into [0, 360).
        if (this.currentWheelAngle >= 360.0f) {
            this.currentWheelAngle -= 360.0f;
        } else if (this.currentWheelAngle < 0) {
            this.currentWheelAngle += 360.0f;
        }

        // With the default 60°, this splits the wheel into six sectors, 0 to 5. Moving from 119°
        // to 121° changes the sector from 1 to 2 and plays one click, and a jump across several
        // sectors still plays only one.
        int _currentWheelSectorForAudio = (int)(this.currentWheelAngle / this.angleRequiredTriggerAudio);
        if (this.currentWheelSectorForAudio != _currentWheelSectorForAudio) {
            this.PlayGearAudio ();
            this.currentWheelSectorForAudio = _currentWheelSectorForAudio;
        }

        this.wheel_GO.transform.localRotation = Quaternion.Euler (0, 0, -this.currentWheelAngle);
        this.handle_shadow_GO.transform.localRotation = Quaternion.Euler (0, 0, -this.currentWheelAngle);
    }

    private void PlayGearAudio ()
    {
        AudioController.sfx.Play (TOS.SfxId.LUCKYDRAW_WHEEL);
    }

#endregion Spin by drag or spinning button

#region Reward Light Show

    /// <summary>
    /// Called once, on the frame the spin finishes; it starts both the delayed card draw and the
    /// glow pulse, which Update then advances.
    /// </summary>
    private void RewardLightShowInit ()
    {
        this.Glow_GO.gameObject.SetActive (true);
        this.Glow_GO.gameObject.transform.localRotation = Quaternion.Euler (0, 0, this.currentWheelAngle);

        // Let draw card animation hold for a seconds
        // This is required due to the "new card holding" time in draw card animation is too quick
        this.isDelayingDrawCardAnimation = true;
        this.delayDrawCardAnimationTimeElapsed = 0;

        // Reward light show
        this.isPlayingRewardLightShow = true;
        this.rewardLightShowTimeElapsed = 0;
    }

    private void UpdateDelayDrawCardAnimation ()
    {
        this.delayDrawCardAnimationTimeElapsed += Time.deltaTime;
        // Fires the delegate's DrawCardFromTop action once, delayDrawCardAnimation seconds (1 by
        // default) after the spin stops.
        if (this.delayDrawCardAnimationTimeElapsed > this.delayDrawCardAnimation) {
            this.isDelayingDrawCardAnimation = false;
            this.delayDrawCardAnimationTimeElapsed = 0;
            
            if (this.drawCardDelegate != null)
            {
                this.drawCardDelegate.TriggerDrawCardAction("DrawCardFromTop");
            }
        }
    }

    private void UpdateRewardLightShow ()
    {
        this.rewardLightShowTimeElapsed += Time.deltaTime;
        if (this.rewardLightShowTimeElapsed > this.rewardLightShowInterval) {
            // Subtracting rather than zeroing keeps the overshoot, so each pulse lasts
            // rewardLightShowInterval.
            this.rewardLightShowTimeElapsed -= this.rewardLightShowInterval;
        }
        // Cosine takes radians, and elapsed / interval runs from 0 to 1. So alpha falls from 1 to
        // about 0.54 each cycle before jumping back to 1, and halfway through it is about 0.88.
        this.Glow_GO.color = new Color (1, 1, 1, Mathf.Cos (this.rewardLightShowTimeElapsed / this.rewardLightShowInterval));
    }

#endregion Reward Light Show

    public override System.Collections.IEnumerator EndAnimation ()
    {
        yield break;
    }

    protected override void OnDestroy ()
    {
        // This also covers destruction before any drag has ended, when StartWheelSpin never
        // unsubscribed.
        FingerGestures.OnDragBegin -= this.FingerGestures_OnDragBegin;
        FingerGestures.OnDragMove -= this.FingerGestures_OnDragMove;
        FingerGestures.OnDragEnd -= this.FingerGestures_OnDragEnd;
        base.OnDestroy ();
    }
}
