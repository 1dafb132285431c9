/*
 * Displays one film entry made of two tappable character sprites over a background, with
 * characters not yet collected drawn semi-transparent. Setup positions and skins the item,
 * SetShowCharacher1/2 set visibility and collected state, and SetComponentAlpha fades everything
 * while keeping that transparency.
 */
using UnityEngine;

public class Seventh_FilmItem : MonoBehaviour
{
    public tk2dSprite characher1;
    public tk2dSprite characher2;
    public tk2dSprite background;

    public Button characher1_btn;
    public Button characher2_btn;

    /// <summary>
    /// Both default to collected, so SetComponentAlpha applies full alpha until SetShowCharacher1/2
    /// say otherwise.
    /// </summary>
    public bool isCollected1 = true;
    public bool isCollected2 = true;
        
	public void Setup(Vector3 t, tk2dSpriteCollectionData c1_data, string c1_name, tk2dSpriteCollectionData c2_data, string c2_name, tk2dSpriteCollectionData b_data, string b_name)
	{
	    transform.localPosition = t;

	    characher1.SetSprite(c1_data, c1_name);
	    characher2.SetSprite(c2_data, c2_name);

	    background.SetSprite(b_data, b_name);
	}

    public void SetOnTouch(System.Action c1_action, System.Action c2_action)
    {
        // Plain assignment replaces any handler set earlier instead of adding to it.
        characher1_btn.onTap = c1_action;
        characher2_btn.onTap = c2_action;
    }

    public void SetShowCharacher1(bool isShow, bool isCollected)
    {
        characher1.gameObject.SetActive(isShow);

        isCollected1 = isCollected;

        if(isCollected1)
        {
            characher1.color = new Color(1, 1, 1, 1);
        }
        else
        {
            characher1.color = new Color(1, 1, 1, 0.6f);
        }
    }

    public void SetShowCharacher2(bool isShow, bool isCollected)
    {
        characher2.gameObject.SetActive(isShow);

        isCollected2 = isCollected;

        if(isCollected2)
        {
            characher2.color = new Color(1, 1, 1, 1);
        }
        else
        {
            characher2.color = new Color(1, 1, 1, 0.6f);
        }
    }

    public void SetComponentAlpha(float alpha)
    {
        if(!isCollected1)
        {
            // The cap keeps uncollected characters at most 0.6 during a fade: alpha 0.8 gives 0.6
            // and alpha 0.3 gives 0.3, while collected ones take alpha as is.
            characher1.color = new Color(1, 1, 1, Mathf.Min(alpha, 0.6f));
        }
        else
        {
            characher1.color = new Color(1, 1, 1, alpha);
        }

        if(!isCollected2)
        {
            characher2.color = new Color(1, 1, 1, Mathf.Min(alpha, 0.6f));
        }
        else
        {
            characher2.color = new Color(1, 1, 1, alpha);
        }


        background.color = new Color(1, 1, 1, alpha);
    }
}
