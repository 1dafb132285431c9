/*
 * One number slot of the bingo banner: SetUp stores the number and shows the sprite named after
 * it, and a tap opens MarkSixDialog under this item.
 */
using UnityEngine;
using TOS;

public class MarkSixItem : MonoBehaviour
{
    
    public int displayNumber = -1;
    public tk2dSprite numberSprite;

    public tk2dSprite numberIcon;

    public bool shouldEnable = true;

    private void Start()
    {
        this.GetComponent<Button>().onTap += () =>
        {
            MarkSixDialog dialog = MarkSixDialog.GetInstance();
            // The dialog is parented here and reset to zero offset and unit scale; its SetUp then
            // applies its own scale and offset relative to this item.
            dialog.gameObject.transform.parent = this.gameObject.transform;
            dialog.gameObject.transform.localPosition = Vector3.zero;
            dialog.gameObject.transform.localScale = Vector3.one;
            dialog.SetUp();            
        };
    }
    private void Update()
    {
    }
    public void SetUp(int number)
    {
        displayNumber = number;
        SetupSprite();
        this.GetComponent<Button>().onTap += delegate ()
        {
        };
        // The sprite is picked by name, so the sprite collection needs an entry named after the
        // number, for example "7" for 7.
        this.numberSprite.SetSprite(number.ToString());
    }

    public void SetupSprite()
    {
    }
}
