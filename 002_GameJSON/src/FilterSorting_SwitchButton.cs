/*
 * A two-state switch between filtering and sorting. A bead slides between beadPosX_filtering and
 * beadPosX_sorting while the sorting title and bead sprites fade in or out, and one arrow shows
 * the current state. OnClick flips isSorting and animates through SetSwitch. The animated pass
 * ends by calling SetSwitch again without animation, to snap to the final state.
 */
using UnityEngine;
using TOS;

public class FilterSorting_SwitchButton : Button {

    /// <summary>
    /// Current state; true means sorting.
    /// </summary>
    public bool isSorting;
    public Transform bead_T;
    public tk2dSprite sortingTitleSprite;
    public tk2dSprite sortingBeadSprite;
    public GameObject arrow_right;
    public GameObject arrow_left;
    public SortingOptions sortingOptions;
    public GameObject filterOptions;
    public Button button;

    public float beadPosX_filtering = -120;
    public float beadPosX_sorting = 120;

    /// <summary>
    /// Cleared for the whole switch, so OnClick is ignored until the bead arrives.
    /// </summary>
    public bool enable = true;
    public float switchTime = 0.3f;

    /// <summary>
    /// Applies the alpha to both sorting sprites; 0, the default, hides them as in the filtering
    /// state.
    /// </summary>
    public void SetSortingAlpha(float a = 0) {
        var color = new Color(1, 1, 1, a);
        this.sortingTitleSprite.color = color;
        this.sortingBeadSprite.color = color;
    }

    public void SetPosX(Transform t, float x) {
        var pos = new Vector3(x, t.localPosition.y, t.localPosition.z);
        t.localPosition = pos;
    }

    public void OnClick() {
        if (this.enable) {
            this.isSorting = !this.isSorting;
            this.SetSwitch(this.isSorting, true);
        }
    }

    /// <summary>
    /// false hides both arrows and disables the inner button. true only re-enables the button and
    /// leaves the arrows as they were.
    /// </summary>
    public void SetArrow(bool showFilter = true) {
        if (showFilter == false) {
            this.arrow_right.SetActive(showFilter);
            this.arrow_left.SetActive(showFilter);
        }

        this.button.enable = showFilter;
    }

    public void SetSwitch(bool isSorting, bool animation = false) {
        this.isSorting = isSorting;
        this.enable = false;

        // Stops any tween on this object, so a new switch cancels one that is midway.
        iTween.Stop(this.gameObject);
        this.arrow_right.SetActive(false);
        this.arrow_left.SetActive(false);

        float beadAlpha = this.isSorting ? 1f : 0f;

        if (animation == false) {
            // The left arrow shows while sorting, the right one while filtering.
            this.arrow_left.SetActive(this.isSorting);
            this.arrow_right.SetActive(!this.isSorting);

            this.SetSortingAlpha(beadAlpha);
            this.SetPosX(this.bead_T, isSorting ? this.beadPosX_sorting : this.beadPosX_filtering);

            this.enable = true;
        }

        else {
            // Position and alpha are interpolated from their current values, so a switch begun
            // midway still ends on target. For example, going from -120 to sorting covers 240
            // units; at a tween value of 0.5 the bead is at 0 and the alpha is halfway.
            float beadPosX = this.bead_T.localPosition.x;
            float beadDistanceX = (this.isSorting ? this.beadPosX_sorting : this.beadPosX_filtering) - beadPosX;

            float currentBeadAlpha = this.sortingTitleSprite.color.a;
            float beadAlphaDistance = beadAlpha - currentBeadAlpha;

            float time = beadDistanceX / Mathf.Abs(this.beadPosX_sorting - this.beadPosX_filtering);

            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", this.switchTime, "easetype", iTween.EaseType.linear, "onupdate", delegate (object newVal) {
                float val = (float)newVal;
                this.SetPosX(this.bead_T, (val * beadDistanceX) + beadPosX);
                this.SetSortingAlpha((val * beadAlphaDistance) + currentBeadAlpha);                
            }, "oncomplete", delegate (object newVal) {
                // Re-enters without animation to set the arrows and exact end values, and to
                // re-enable clicks.
                this.SetSwitch(this.isSorting);
            }));
        }
    }
}
