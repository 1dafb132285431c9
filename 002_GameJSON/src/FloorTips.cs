/*
 * Shows one floor tip: a localized title and a textured image inside a container that grows in
 * from zero scale. SetUp places and fills the tip once, OffSet shifts it by how many tips share
 * the screen, and a coroutine then runs the scale-in animation.
 */
using System;
using System.Collections;
using UnityEngine;

public class FloorTips : MonoBehaviour
{
    static FloorTips instance;
    public TextContent title;
    public GameObject image;
    public GameObject container;
	public Button btn_tap;
    public Action _onComplete;
	public Action _onCancel;
    bool toggle;
    bool bSetUp;

    public void SetUp( string text, Texture2D tex, int total, int index)
    {
        // Only the first call does anything. Later calls leave the text, texture and position
        // unchanged, so the Translate in OffSet is never applied twice.
        if( !bSetUp )
        {
            transform.position = new Vector3(-9851.0f, -10300.0f, -9566.0f);
            container.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            title.Text = Locale.t(text);
            image.GetComponent<MeshRenderer>().material.mainTexture = tex;
            OffSet(total, index);
            StartCoroutine(floorTipsAnim());
        }
        bSetUp = true;
    }

    public void OffSet(int total, int index)
    {
        // Moves in local space from the position set in SetUp. With one tip it goes up 15 units.
        // With two, index 0 goes up 105 and index 1 goes down 100. Any other total leaves it in
        // place.
        switch (total)
        {
            case 1:
                transform.Translate(new Vector3(0.0f, 15.0f, 0.0f));
                break;
            case 2:
                if (index == 0)
                    transform.Translate(new Vector3(0.0f, 105.0f, 0.0f));
                if (index == 1)
                    transform.Translate(new Vector3(0.0f, -100.0f, 0.0f));
                break;
            default:
                break;
        }
    }
    public void ImageRescale(float x, float y, float z)
    {
        image.transform.localScale = new Vector3(x, y, z);
    }

    private IEnumerator floorTipsAnim()
    {
        yield return new WaitForSeconds(0.3f);
        iTween.ScaleTo(container.gameObject, Vector3.one * Common.DIALOG_MULTIPLIER, 0.2f);
    }
    public void Hide()
    {
        // Each call flips the title and the image together between shown and hidden.
        toggle = (toggle) ? false : true;
        title.enabled = toggle;
        image.SetActive(toggle);
    }
    public void Destroy()
    {
        Destroy(gameObject);
    }
}
