/*
 * Lays out one option object per team, plus an optional extra slot, in a row inside a container,
 * and lets the player pick a team by dragging or tapping a slider that scrolls that container.
 * ReloadTeam runs first in Setup because it sets the slot width and the tap band that _MoveToIndex
 * and the tap mapping read. Setup wires finger-down, move and leave handlers on the slider, and
 * all three ignore input until callers set SetupCompleted. A drag shifts the container and picks
 * the option nearest a fixed world x, while a short press maps its x to an offset from the current
 * index. A changed index is reported through onSliderChange, and the jump-to-end buttons are
 * refreshed after each move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TeamViewSelectionPanel : iMonoBehaviour
{
    public GameObject option_Prefab;
    public GameObject container;
    public TeamViewSelectionCursor sliderButton;

    public bool SetupCompleted;
    const float CursorFixedPosX = 300f;
    const float ContainerOriginalX = -50f;
    const float OptionPrefabOriginX = 30f;
    /// <summary>
    /// World x that _GetIntervalResultSliderMove measures each option's distance against.
    /// </summary>
    const float OptionPrefabWorldPosOriginX = -9670f;
    const float ContainerXOffset = 60f;
    /// <summary>
    /// Currently selected index; drags, taps and the jump buttons update it, and it is the base
    /// that tap offsets are added to.
    /// </summary>
    int _currentIndex = -1;
    /// <summary>
    /// Relative x of the previous drag sample, so each move shifts the container only by the
    /// distance since the last sample.
    /// </summary>
    float lastDragPosX;

    /// <summary>
    /// Reuses existing option objects and only loads new ones when the list is short; surplus
    /// options from a longer earlier list are destroyed and removed.
    /// </summary>
    public void ReloadTeam(List<Team> teams, Team extraTeam = null)
    {
        float currentPosition = 0f;

        // With null teams nothing changes: options, width and the tap band keep the values from
        // the previous call.
        if (teams != null)
        {
            int i = 0;
            teams.ForEach(team =>
            {            
                if (options.Count < i + 1)
                    options.Add(null);
                if (options[i] == null)
                {
                    // Setting parent keeps the world transform, so the local scale is reset
                    // afterwards to undo any scaling from the container.
                    options[i] = ResourcesManager.PrefabLoader.Load<TeamViewSelectionOption>(ResourcesManager.PrefabLoader.ID.TeamSelectionOption_Prefab);
                    options[i].transform.parent = container.transform;
                    options[i].transform.localScale = Vector3.one;
                }

                // Slots are 60 wide, or 55 when an extra team is shown beside 20 or more teams;
                // slot i is centred at (i + 0.5) * width, e.g. 30, 90, 150 at width 60.
                width = ContainerXOffset;
                if (extraTeam != null && teams.Count >= 20)
                {
                    width -= 5;
                }
                currentPosition += width / 2;
                options[i].transform.localPosition = new Vector3(currentPosition, 0, 0);
                currentPosition += width / 2;
                options[i].Setup(team);
                i += 1;
            });

            calculatedEnd = 0;
            // The tap band is ten slots wide, e.g. 600 at width 60.
            for (int x=0;x<10;++x)
            {
                calculatedEnd += width;
            }
            counter = teams.Count;
            counter = 10;


            if (extraTeam != null)
            {
                if (options.Count < i + 1)
                    options.Add(null);
                if (options[i] == null)
                {
                    options[i] = ResourcesManager.PrefabLoader.Load<TeamViewSelectionOption>(ResourcesManager.PrefabLoader.ID.TeamSelectionOption_Prefab);
                    options[i].transform.parent = container.transform;
                    options[i].transform.localScale = Vector3.one;
                }

                width = ContainerXOffset;
                if (extraTeam != null && teams.Count >= 20)
                {
                    width -= 5;
                }
                currentPosition += width / 2;
                options[i].transform.localPosition = new Vector3(currentPosition, 0, 0);
                currentPosition += width / 2;
                // The extra slot is marked only by this race sprite; no team is passed to its
                // Setup.
                options[i].raceSprite.SetSprite("ELEMENT_EXTRA");
                counter += 1;
            }

            int usedCount = extraTeam != null ? i + 1 : i;
            // Walks backward so RemoveAt never shifts an entry that is still to be checked.
            for (int j = options.Count - 1; j >= usedCount; --j)
            {
                if (options[j] != null)
                    UnityEngine.Object.Destroy(options[j].gameObject);
                options.RemoveAt(j);
            }

            counter = Mathf.Clamp(counter, 0, 10);

            // Centres the band on 350: with width 60, start = 350 - 300 = 50 and end = 650.
            calculatedStart = 350 - calculatedEnd / 2;
            calculatedEnd = calculatedStart + calculatedEnd;
        }
    }

    public void Setup(List<Team> teams, int currentTeamIndex, Action<int> onSliderChange, Team extraTeam = null, Action sliderLeave = null)
    {
        _isSliderStart = false;
        // The cursor is pinned at a fixed x; the container moves under it instead.
        cursor_GO.transform.localPosition = new Vector3(CursorFixedPosX, cursor_GO.transform.localPosition.y, cursor_GO.transform.localPosition.z);

        ReloadTeam(teams, extraTeam);
        sliderButton.onFingerDown = vect =>
        {
            if (SetupCompleted == false)
                return;

            if (_isSliderStart == true)
                return;

            // Vector2.zero means no press is recorded; the first down position is kept until leave
            // clears it, so the tap distance test measures from the press start.
            if (_sliderButtonOnFingerDownPos == Vector2.zero)
            {
                _sliderButtonOnFingerDownPos = vect;
                _sliderButtonLastOnFingerMovePos = vect;
            }
            lastDragPosX = SF.getRelativeVector(vect).x;
            _isSliderStart = true;
        };
        sliderButton.onFingerMove = vect =>
        {
            if (SetupCompleted == false)
                return;

            // Drags are ignored while a chat bubble is moving or before a press has started.
            if (ChatBubbleController.isBubbleMoving == false && _isSliderStart == true)
            {
                _sliderButtonLastOnFingerMovePos = vect;
                _CheckSliderChange(vect, onSliderChange, false);
            }
        };
        sliderButton.onLeave = () =>
        {
            if (SetupCompleted == false)
                return;

            if (_isSliderStart == false)
                return;

            // A press that moved under 6 units counts as a tap and selects by its x; a longer drag
            // snaps the container to whichever index the drag last selected.
            if (Vector2.Distance(_sliderButtonOnFingerDownPos, _sliderButtonLastOnFingerMovePos) < 6f)
            {
                _sliderButtonOnFingerDownPos = Vector2.zero;
                _CheckSliderChange(_sliderButtonLastOnFingerMovePos, onSliderChange, true);
            }
            else
            {
                _MoveToIndex(_currentIndex, false);
            }
            _sliderButtonOnFingerDownPos = Vector2.zero;
            _isSliderStart = false;

            if (sliderLeave != null)
                sliderLeave();
        };

        _currentIndex = currentTeamIndex;
        // Positions without a tween, so the row starts already on the given team.
        _MoveToIndex(currentTeamIndex);

        sliderButton.setup = false;

        sliderButton.BoxCollider.enabled = true;

        // Jumps to the first option and reports it; the button hides itself at once rather than
        // waiting for the shortcut refresh.
        ToLeftButton.GetComponent<Button>().onTap = () =>
        {
            _currentIndex = 0;
            _MoveToIndex(_currentIndex, true);
            ToLeftButton.SetActive(false);
            onSliderChange(_currentIndex);
        };

        ToRightButton.GetComponent<Button>().onTap = () =>
        {
            _currentIndex = options.Count - 1;
            _MoveToIndex(_currentIndex, true);
            ToRightButton.SetActive(false);
            onSliderChange(_currentIndex);
        };
    }

    public void Setup(List<Team> teams, int currentTeamIndex, Action<int> onSliderChange, Action onSliderLeave)
    {
        Setup(teams, currentTeamIndex, onSliderChange, null, onSliderLeave);
    }

    /// <summary>
    /// Index 0 puts the container at -50 and each further index moves it one slot width left, for
    /// example index 3 at -230 with width 60. This spacing follows the slot layout.
    /// </summary>
    void _MoveToIndex(int index, bool tween = false)
    {
        // width stays 0 until ReloadTeam lays out a slot, so 60 is used as the step then.
        float step = width > 0f ? width : ContainerXOffset;
        float x = ContainerOriginalX - step * index;
        _MoveToPosition(x, tween);
    }

    void _MoveToPosition(float x, bool tween = false)
    {
        // Stops any running tween first so it cannot keep pulling the container toward an older
        // target.
        iTween.Stop(container);
        if (tween)
        {
            // Over 0.15 s each tween step interpolates the container's x toward the target by the
            // tween offset; the shortcut buttons are refreshed only when the tween finishes.
            Common.iTweenTo(container, 0.15f, offset =>
            {
                container.transform.localPosition = new Vector3(Common.GetNormal(container.transform.localPosition.x, x, offset), container.transform.localPosition.y, container.transform.localPosition.z);
            }, () =>
             {
                 SetSwitchTeamShortCut();
             }, iTween.EaseType.easeInOutExpo);
            _isSliderStart = false;
        }
        else
        {
            container.transform.localPosition = new Vector3(x, container.transform.localPosition.y, container.transform.localPosition.z);
            _isSliderStart = false;
            SetSwitchTeamShortCut();
        }
    }

    void _CheckSliderChange(Vector2 vect, Action<int> onSliderChange, bool instant)
    {
        // Converts to the same relative space that lastDragPosX is stored in.
        vect = SF.getRelativeVector(vect);
        int index = -1;
        if (instant == true)
        {
            index = _GetIntervalResultSliderClick(vect.x);
        }
        else
        {
            index = _GetIntervalResultSliderMove();
        }

        // The sound and callback fire only when the selection actually changes, so repeated drag
        // samples over the same option stay silent.
        if (index != _currentIndex)
        {
            AudioController.sfx.Play(TOS.SfxId.OPTION_ON);
            _currentIndex = index;
            onSliderChange(index);
        }

        if (instant == true)
        {
            _MoveToIndex(_currentIndex, true);
        }
        else
        {
            // During a drag the container follows the finger by the delta since the last sample
            // instead of snapping to a slot.
            container.transform.localPosition = new Vector3(container.transform.localPosition.x + (vect.x - lastDragPosX), container.transform.localPosition.y, container.transform.localPosition.z);
            lastDragPosX = vect.x;
        }
        SetSwitchTeamShortCut();
    }

    //works for move
    //use worldPosition to get correct position
    int _GetIntervalResultSliderMove()
    {
        // Returns the option whose world x is nearest the reference; OrderBy is stable, so ties go
        // to the lower index, and First throws if options is empty.
        return options.IndexOf(options.OrderBy(o => Math.Abs(o.transform.position.x - OptionPrefabWorldPosOriginX)).First());
    }

    //works for tap
    //getting average
    int _GetIntervalResultSliderClick(float current)
    {
        // Example with start 50, end 650 and counter 10: a tap at x 380 gives 330 / 600 * 10 =
        // 5.5, floored to 5, so the result is _currentIndex + 1; a tap in the fifth tenth keeps
        // the index.
        float totalWidthOfOption = calculatedEnd - calculatedStart;
        // Clamping to just under the band width keeps the floored slot at most counter - 1 for
        // taps past either end.
        current = Mathf.Clamp(current-calculatedStart, 0, totalWidthOfOption-0.1f);
        current = Mathf.FloorToInt(current/totalWidthOfOption * counter);

        return Mathf.Clamp(_currentIndex + ((int)current - 4), 0, options.Count - 1);
    }

    Vector2 _sliderButtonOnFingerDownPos = Vector2.zero;
    Vector2 _sliderButtonLastOnFingerMovePos = Vector2.zero;
    float width = 0f;  //width of one option
    /// <summary>
    /// Tap band set by ReloadTeam, in the same relative x space as taps.
    /// </summary>
    public float calculatedStart = 0f;
    public float calculatedEnd = 0f;
    public float counter = 0f;  //number of team to show on selector
    public GameObject ToLeftButton;
    public GameObject ToRightButton;
    public GameObject cursor_GO;
    public List<TeamViewSelectionOption> options;
    bool _isSliderStart = false;
    public GameObject block;
    /// <summary>
    /// Blocking shows the block object and hides the slider and cursor, which also hides both jump
    /// buttons at the next refresh.
    /// </summary>
    public void Block(bool shouldBlock)
    {
        block.SetActive(shouldBlock);
        sliderButton.gameObject.SetActive(!shouldBlock);
        cursor_GO.gameObject.SetActive(!shouldBlock);
    }
    public void Moveable(bool shouldMove)
    {
        // Only the collider is toggled, so the slider stays visible but stops receiving touches.
        sliderButton.BoxCollider.enabled = shouldMove;
    }
    public void SetSwitchTeamShortCut()
    {
        bool shouldShowLeftSwitch = false;
        bool shouldShowRightSwitch = false;
        // Jump buttons appear only for 15 or more options: within the first four indices the right
        // jump shows, within the last four the left, e.g. 20 options at index 17 shows left.
        if (options.Count >= 15)
        {
            if (_currentIndex < 4)
            {
                shouldShowRightSwitch = true;
            }
            else if (_currentIndex >= options.Count - 4)
            {
                shouldShowLeftSwitch = true;
            }
        }
        if (block.activeSelf)
        {
            shouldShowLeftSwitch = false;
            shouldShowRightSwitch = false;
        }
        ToLeftButton.SetActive(shouldShowLeftSwitch);
        ToRightButton.SetActive(shouldShowRightSwitch);
    }
}
