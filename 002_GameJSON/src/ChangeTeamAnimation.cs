/*
 * Animates two face transforms trading places: after a delay, a per-frame handler on
 * UpdateControl.myEvent moves the old face down and the new face up over 0.8 seconds, and both
 * bulge in z along a half sine wave. When the 0.8 seconds are up, the old face is removed from
 * Labyrinth.oldFaceVirtual3DObj and destroyed. The new face is taken out of
 * Labyrinth.newFaceVirtual3DObj and snapped into place, and then Labyrinth.CalculateDisplayKiller
 * runs.
 */
using UnityEngine;
using System.Collections;

public class ChangeTeamAnimation
{
    private Transform _newFaceT;
    private Transform _oldFaceT;
    Vector3 _targetPosForNewFace;
    Vector3 _targetPosForOldFace;
    private float _delayTime;
    private float timePassedForChangeTeamAni = 0;

    public ChangeTeamAnimation(Transform oldFaceT, Transform newFaceT, Vector3 targetPosForOldFace, Vector3 targetPosForNewFace, float delayTime)
    {
        _newFaceT = newFaceT;
        _oldFaceT = oldFaceT;
        this._targetPosForOldFace = targetPosForOldFace;
        this._targetPosForNewFace = targetPosForNewFace;
        this._delayTime = delayTime;
        // Needs CoroutineControl.instance to exist. The 0.8 second timer only starts once the
        // delay has passed, because the update handler is subscribed at that point and not before.
        CoroutineControl.instance.StartCoroutine(MyStart());
    }

    private IEnumerator MyStart()
    {
        yield return new WaitForSeconds(_delayTime);
        UpdateControl.myEvent += UpdateChangeTeamAnimation;
    }

    private void UpdateChangeTeamAnimation()
    {
        timePassedForChangeTeamAni += Time.deltaTime;
        if (timePassedForChangeTeamAni >= 0.8f)
        {
            if (_oldFaceT != null)
            {
                Labyrinth.oldFaceVirtual3DObj.Remove(_oldFaceT);
                GameObject.Destroy(_oldFaceT.gameObject);
            }
            if (_newFaceT != null)
            {
                Labyrinth.newFaceVirtual3DObj.Remove(_newFaceT);
                _newFaceT.position = _targetPosForNewFace + new Vector3(0, 0, -20);
                _newFaceT.localScale = Vector3.one;
            }
            UpdateControl.myEvent -= UpdateChangeTeamAnimation;
            Labyrinth.CalculateDisplayKiller();
        }
        else
        {
            // This is half a sine period over 0.8 s. It is 0 at the start, 1 at 0.4 s (90 degrees)
            // and 0 again at 0.8 s, so each face's z offset peaks midway and returns to its target
            // z.
            float sinValue = Mathf.Sin(timePassedForChangeTeamAni / 0.8f * 180f * Mathf.Deg2Rad);
            if (_oldFaceT != null)
            {
                _oldFaceT.position = new Vector3(_oldFaceT.position.x, _targetPosForNewFace.y + Mathf.SmoothStep(0f, -0.8f, timePassedForChangeTeamAni / 0.8f), _targetPosForNewFace.z - sinValue);
            }
            if (_newFaceT != null)
            {
                _newFaceT.position = new Vector3(_newFaceT.position.x, _targetPosForOldFace.y + Mathf.SmoothStep(0, 0.8f, timePassedForChangeTeamAni / 0.8f), _targetPosForOldFace.z + sinValue);
            }
        }
    }
}
