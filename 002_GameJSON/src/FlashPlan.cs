/*
 * Fades this object's renderer material in and out in a chosen color, either continuously in step
 * with Labyrinth.flashFactor or as a single rise and fall over a set time. Init stores the color
 * and calls Stop, which makes the color transparent and disables the component. Play and PlayOnce
 * enable it again so that Update runs, and the one-shot mode calls Stop itself when its time is
 * up.
 */
using UnityEngine;

public class FlashPlan : iMonoBehaviour
{
    public FlashPlan Init(Color aimColor)
    {
        this._color = aimColor;
        this.Stop();
        return this;
    }

    public void Play()
    {
        // Update checks _isFlashing first, so the continuous pulse takes precedence over a pending
        // PlayOnce.
        this._isFlashing = true;
        base.enabled = true;
    }

    public void PlayOnce(float aimLong)
    {
        this._flashOnce = true;
        // The elapsed counter is not cleared here; only Stop resets it.
        this._aimFlashOnceTime = aimLong;
        base.enabled = true;
    }

    public void Stop()
    {
        this._isFlashing = false;
        this._flashOnce = false;
        this._color.a = 0f;
        this.renderer.material.color = this._color;
        this._aimFlashOnceTime = 0f;
        this._currentFlashOnceTime = 0f;
        base.enabled = false;
    }

    private void Update()
    {
        if (this._isFlashing)
        {
            this._alpha = Mathf.Sin(Labyrinth.flashFactor * 3.14f) * 0.7f;
            this._color.a = this._alpha;
            this.renderer.material.color = this._color;
        }
        else if (this._flashOnce)
        {
            this._currentFlashOnceTime += Time.deltaTime;
            if (this._currentFlashOnceTime > this._aimFlashOnceTime)
            {
                this.Stop();
                return;
            }
            // Elapsed time divided by duration goes from 0 to 1, so alpha peaks near 0.7 at the
            // midpoint. For example, PlayOnce(0.5) gives about 0.7 at 0.25 seconds and stops after
            // 0.5 seconds.
            this._alpha = Mathf.Sin(this._currentFlashOnceTime / this._aimFlashOnceTime * 3.14f) * 0.7f;
            this._color.a = this._alpha;
            this.renderer.material.color = this._color;
        }
    }

    private float _alpha = 0f;

    private bool _isFlashing = false;

    private Color _color;

    private bool _flashOnce = false;

    private float _aimFlashOnceTime = 0f;

    private float _currentFlashOnceTime = 0f;
}
