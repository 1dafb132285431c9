/*
 * Shows world-map guidance arrows with a fading, bobbing and blinking animation driven by iTween.
 * Play arms the component and records which arrows and whether the reward sprite take part, and
 * those flags then steer SetVisible, Pause and Resume. Each change of visibility goes through
 * AlphaFade, a 0.3 second tween whose callback does the follow-up work, so pausing, stopping and
 * hiding happen only after the fade ends. The step sprites blink in a self-restarting loop that
 * starts once the first fade-in completes.
 */
using UnityEngine;

public class WorldMapArrowAnimation : MonoBehaviour
{
    public tk2dSprite arrowDownSprite;
    public tk2dSprite arrowUpSprite;
    public tk2dSprite[] arrowStepSprites;
    public tk2dSprite rewardSprite;

    public Button buttonDown;
    public Button buttonUp;

    /// <summary>
    /// Set by Play and read by SetVisible; when false the reward sprite's renderer is forced off
    /// whatever visibility is asked for.
    /// </summary>
    private bool rewardEnable = false;
    /// <summary>
    /// Stays false until Play gets past its guild war check; Pause and Resume return at once while
    /// it is false.
    /// </summary>
    private bool played = false;
    private bool showDownArrow = false;
    private bool showUpArrow = false;

    public iTween.EaseType easeType = iTween.EaseType.easeInQuint;
    /// <summary>
    /// Local start positions cached in Start; the bob tweens in Play move relative to these.
    /// </summary>
    Vector3 arrowDownPos = Vector3.zero;
    Vector3 arrowUpPos = Vector3.zero;
    Vector3 giftPos = Vector3.zero;

    public void Init()
    {
        // Keeps x and z and moves only the vertical position to the common safe-area line above
        // the footer.
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, Common.SCREEN_SAFE_AREA_BOTTOM_ABOVE_FOOTER, gameObject.transform.position.z);
    }

    // Use this for initialization
    void Start()
    {
        arrowDownPos = arrowDownSprite.transform.localPosition;
        arrowUpPos = arrowUpSprite.transform.localPosition;
    }

    public void Play(bool rewardEnable = false, bool showDownArrow=true, bool showUpArrow=true)
    {
		// Returns before touching any state, so played stays false and later Pause or Resume calls
		// do nothing.
		if (!Game.runtimeData.isGuildWarStarted) {
			return;
		}

        played = true;
        this.rewardEnable = rewardEnable;
        this.showDownArrow = showDownArrow;
        this.showUpArrow = showUpArrow;

        // The arrows are shown only on the map whose index is 2; on any other map the object is
        // hidden and deactivated, though the flags above are still stored.
        if (Game.runtimeData.worldMap_currentMapIndex != 2) {
            SetVisible(false);
            gameObject.SetActive(false);
        } else {
            SetVisible(true);
            gameObject.SetActive(true);
        }

        if (showDownArrow)
            buttonDown.enable = true;
        else
            buttonDown.enable = false;

        if (showUpArrow)
            buttonUp.enable = true;
        else
            buttonUp.enable = false;

        // 초기화
        arrowDownSprite.color = new Color(1, 1, 1, 0);
        arrowUpSprite.color = new Color(1, 1, 1, 0);
        rewardSprite.color = new Color(1, 1, 1, 0);

        // 애니메이션 갱신
        AlphaFade(0, 1, () => {
            // Once faded in, the down arrow bobs 8 units up and the up arrow 8 units down from
            // their cached positions, each ping-ponging every 0.4 seconds until paused or stopped.
            iTween.MoveTo(arrowDownSprite.gameObject,
                          iTween.Hash(
                              "y", arrowDownPos.y + 8.0f,
                              "time", 0.4f,
                              "easetype", easeType,
                              "looptype", iTween.LoopType.pingPong,
                              "islocal", true)
                         );

            iTween.MoveTo(arrowUpSprite.gameObject,
                          iTween.Hash(
                              "y", arrowUpPos.y - 8.0f,
                              "time", 0.4f,
                              "easetype", easeType,
                              "looptype", iTween.LoopType.pingPong,
                              "islocal", true)
                         );

            // The step blink loop starts only after the fade-in has finished.
            FadeStepsLoop();
        });
    }

    void FadeStepsLoop()
    {
        // Starts one blink tween per step sprite; the last one's completion starts the next round.
        for (int i = 0; i < arrowStepSprites.Length; i++)
        {
            FadeStepsAnim(i);
        }
    }

    void FadeStepsAnim(int i)
    {
        float to = 1.8f;

        // With a delay of 0 times i every step starts together. The value runs from 0 to 1.8 in
        // one second, and alpha = |v - 0.9| + 0.1 gives 1.0 at v = 0, 0.1 at v = 0.9 and 1.0 again
        // at v = 1.8, so each step dims and returns to full.
        iTween.ValueTo(gameObject, iTween.Hash("delay", 0f * i,
                                               "from", 0f, "to", to,
                                               "time", 1f,
                                               "easetype", iTween.EaseType.linear,
                                               "oncomplete", (System.Action<object>)((newVal) => {
                                                    // Only the last index restarts the loop, so one new
                                                    // round begins per cycle instead of one per sprite.
                                                    if (i >= arrowStepSprites.Length - 1) {
                                                        FadeStepsLoop();
                                                    }
                                                }),
                                               "onupdate", (System.Action<object>)((newVal) => {
                                                   float alpha = Mathf.Abs((float)newVal - (to / 2.0f)) + 0.1f;

                                                   // The reward sprite blinks in step with the last
                                                   // step sprite.
                                                   if (i >= arrowStepSprites.Length - 1) {
                                                       rewardSprite.color = new Color(1, 1, 1, alpha);
                                                   }

                                                   arrowStepSprites[i].color = new Color(1, 1, 1, alpha);
                                               })
                                            )
        );
    }

    public void Resume(int testCode)
    {
        if (!played)
            return;

        // Reactivates the object before fading back in; only the arrows chosen in Play get their
        // button and collider re-enabled.
        gameObject.SetActive(true);
        if (showDownArrow)
        {
            buttonDown.enable = true;
            buttonDown.GetComponent<BoxCollider>().enabled = true;
        }
            
        if (showUpArrow)
        {
            buttonUp.enable = true;
            buttonUp.GetComponent<BoxCollider>().enabled = true;
        }            

        AlphaFade(0, 1, () => {
            // Renderers come back only after the 0.3 second fade-in, and the tweens halted by
            // Pause continue from where they stopped.
            SetVisible(true);

            // 애니메이션 갱신
            iTween.Resume(arrowDownSprite.gameObject);
            iTween.Resume(arrowUpSprite.gameObject);
            iTween.Resume(rewardSprite.gameObject);
        });
    }

    public void Pause(int testCode)
    {
        if (!played)
            return;

        if (showDownArrow)
        {
            buttonDown.enable = false;
            buttonDown.GetComponent<BoxCollider>().enabled = false;
        }
            
        if (showUpArrow)
        {
            buttonUp.enable = false;
            buttonUp.GetComponent<BoxCollider>().enabled = false;
        }

        // Starts from the reward sprite's current alpha rather than 1, so the fade-out begins at
        // the present brightness.
        AlphaFade(rewardSprite.color.a, 0, () => {
            // 애니메이션 중지
            iTween.Pause(arrowDownSprite.gameObject);
            iTween.Pause(arrowUpSprite.gameObject);
            iTween.Pause(rewardSprite.gameObject);

            // Renderers are hidden and the object deactivated only once the fade-out ends.
            SetVisible(false);
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Unlike Pause, removes the tweens rather than pausing them and leaves the buttons and
    /// colliders untouched.
    /// </summary>
    public void Stop()
    {
        AlphaFade(rewardSprite.color.a, 0, () => {
            // 애니메이션 중지
            iTween.Stop(arrowDownSprite.gameObject);
            iTween.Stop(arrowUpSprite.gameObject);
            iTween.Stop(rewardSprite.gameObject);

            SetVisible(false);
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Tweens one value from 'from' to 'to' over 0.3 seconds, writes it as the alpha of both arrows
    /// and the reward sprite on each update, and runs oncomplete once the value arrives.
    /// </summary>
    void AlphaFade(float from, float to, System.Action oncomplete)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to,
                                               "time", 0.3f,
                                               "easetype", iTween.EaseType.linear,
                                               "oncomplete", (System.Action<object>)((newVal) => {
                                                   oncomplete();
                                               }),
                                               "onupdate", (System.Action<object>)((newVal) => {
                                                   float alpha = (float)newVal;

                                                   arrowDownSprite.color = new Color(1, 1, 1, alpha);
                                                   arrowUpSprite.color = new Color(1, 1, 1, alpha);
                                                   rewardSprite.color = new Color(1, 1, 1, alpha);
                                               })
                                            )
        );
    }

    /// <summary>
    /// Toggles renderers only, writing each one just when it differs from the wanted state. Any
    /// sprite excluded by the Play flags is forced off even when visible is true.
    /// </summary>
    void SetVisible(bool visible)
    {
        // Arrow Steps 갱신
        for (int i = 0; i < arrowStepSprites.Length; i++)
        {
            if(arrowStepSprites[i].GetComponent<Renderer>().enabled!=visible)
                arrowStepSprites[i].GetComponent<Renderer>().enabled = visible;
        }

        // RewardSprite 제외
        if (rewardEnable) {
            if(rewardSprite.GetComponent<Renderer>().enabled != visible)
                rewardSprite.GetComponent<Renderer>().enabled = visible;
        }
        else {
            rewardSprite.GetComponent<Renderer>().enabled = false;
        }

        // arrowDownSprite 제외
        if (showDownArrow) {
            if (arrowDownSprite.GetComponent<Renderer>().enabled != visible)
                arrowDownSprite.GetComponent<Renderer>().enabled = visible;
        }
        else {
            arrowDownSprite.GetComponent<Renderer>().enabled = false;
        }

        // arrowUpSprite 제외
        if (showUpArrow) {
            if (arrowUpSprite.GetComponent<Renderer>().enabled != visible)
                arrowUpSprite.GetComponent<Renderer>().enabled = visible;
        }
        else {
            arrowUpSprite.GetComponent<Renderer>().enabled = false;
        }
    }

}
