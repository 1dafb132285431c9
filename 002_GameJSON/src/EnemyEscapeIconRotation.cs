/*
 * Spins the icon around the vertical axis every frame. StartFadeOut runs a timed sequence: reset
 * sprite alpha, wait out any popup dialog, hold, then float up, grow and fade the tk2d sprites
 * before deactivating the object. Update fades only while that sequence has _fading set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class EnemyEscapeIconRotation : MonoBehaviour
{
    public List<tk2dSprite> icons;
    bool _fading = false;


    private void Awake()
    {
        icons = this.GetComponentsInChildren<tk2dSprite>().ToList();
    }

	protected void OnEnable()
	{
        // Cleared on enable so an object that was deactivated mid-fade does not resume fading when
        // reused.
        _fading = false;
	}

	void Update () 
    {
        transform.Rotate(Vector3.up * Time.deltaTime * 350f);
        if (_fading)
        {
            foreach (var icon in icons)
            {
                // At 1.3 alpha per second, an opaque sprite is transparent after about 0.77 s,
                // well within the 2.5 s wait before deactivation.
                icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, icon.color.a - Time.deltaTime * 1.3f);
            }
        }
    }



    public void StartFadeOut()
    {
        StartCoroutine(DisableDelay());
    }

    System.Collections.IEnumerator DisableDelay()
    {
        // Collected again so that sprites added under the object since Awake are also reset and
        // faded.
        this.icons = this.GetComponentsInChildren<tk2dSprite>().ToList();
        foreach (var icon in icons)
        {
            icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 1);
        }
        yield return new WaitForSeconds(0.3f);

        // Polls every frame until no dialog is shown or queued, so the 6 s hold only starts after
        // dialogs close.
        while (PopUpDialog.instance != null || PopUpDialog.readyDialog != null)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }

        yield return new WaitForSeconds(6);
        _fading = true;

        // Stops any running iTweens so the move and scale below start from the forced 2x scale.
        iTween.Stop(gameObject);
        gameObject.transform.localScale = new Vector3(2, 2, 2);
        iTween.MoveBy(gameObject, iTween.Hash("amount", new Vector3(0, 0.4f, 0), "time", 1f, "easetype", iTween.EaseType.easeOutCubic));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(2.5f, 2.5f, 2.5f), "time", 1f, "easetype", iTween.EaseType.easeOutCubic));

        yield return new WaitForSeconds(2.5f);
        _fading = false;

        gameObject.SetActive(false);
    }
}
