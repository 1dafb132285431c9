/*
 * Shows one loading-dialog image. SetUp places the dialog once, applies a texture and a vertical
 * offset for its slot, and grows the container from zero to 0.9 scale; ChangeTexture swaps the
 * texture, Hide toggles the image and Destroy removes the object.
 */
using System;
using UnityEngine;

public class LoadingDialogPrefab : MonoBehaviour
{
	private static LoadingDialogPrefab instance;

    public TextContent title;
	public GameObject image;
	public GameObject container;
	public Button btn_tap;
    public System.Action _onComplete = null;
    public System.Action _onCancel = null;
    public SimpleMovementObject leftArrow;
    public SimpleMovementObject rightArrow;
    public Button leftBtn;
    public Button rightBtn;
    private bool toggle = false;
    private bool bSetUp = false;

	private void _SetArrow()
	{
	}

    /// <summary>
    /// bSetUp is set after the first call, so later calls change nothing. The container starts at
    /// zero scale so that floorTipsAnim can grow it.
    /// </summary>
    public void SetUp(string text, Texture2D tex, int total, int index)
    {
        if(!bSetUp)
        {
            this.transform.position = new Vector3(-9851f, -10300f, -9566f);
            this.container.transform.localScale = new Vector3(0, 0, 0);
            this.image.GetComponent<MeshRenderer>().material.mainTexture = tex;
            OffSet(total, index);

            floorTipsAnim();
        }
       bSetUp = true;
    }

    public void ChangeTexture(Texture2D tex)
    {
        this.image.GetComponent<MeshRenderer>().material.mainTexture = tex;
    }

    /// <summary>
    /// Moves along local y, since Translate defaults to Space.Self. A single image moves up 15.
    /// With two images, index 0 moves up 105 and index 1 down 100. Any other total stays put.
    /// </summary>
    public void OffSet(int total, int index)
    {
        switch (total)
        {
            case 1:
                this.transform.Translate(new Vector3(0, 15, 0));
                break;
            case 2:
                if (index == 0)
                {
                    this.transform.Translate(new Vector3(0, 105f, 0));
                }
                if (index == 1)
                {
                    this.transform.Translate(new Vector3(0, -100f, 0));
                }
                break;
        }
    }

    public void ImageRescale(float x, float y, float z)
    {
        this.image.transform.localScale = new Vector3(x, y, z);
    }

	public void floorTipsAnim()
	{
    	iTween.ScaleTo(this.container.gameObject, Vector3.one * 0.9f, 0.2f);
	}

    /// <summary>
    /// toggle starts false, so the first call activates the image and the next call deactivates it.
    /// </summary>
    public void Hide()
    {
        toggle = (toggle)? false : true;
        image.SetActive(toggle);
    }

    public void Destroy()
    {
        // The argument makes this resolve to UnityEngine.Object.Destroy, not to this parameterless
        // method.
        Destroy(this.gameObject);        
    }
}
