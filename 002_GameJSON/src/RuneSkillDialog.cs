/*
 * A pop-up lists a rune's skill levels. Show calls Setup and then _Prompt. Setup parents the
 * dialog, stacks one box for each skill type above zero, sizes the background to fit and collapses
 * base_GO to zero scale. _Prompt grows it to full size in 0.25 s and only then lets a tap anywhere
 * close it. Kill clears the tap handler, shrinks the dialog and destroys it. Each
 * RuneSkillDialog_Box picks its icon and text colour from its unlock flag and takes its height
 * from text bounds plus paddings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TOS;
using System;


public class RuneSkillDialog : MonoBehaviour
{
    protected Transform _transform;

    public GameObject       base_GO;
    public Transform        root;
    Transform               _base_T;
    Renderer                _base_Renderer;

    public BoxCollider      boxCollider_WholeScreen;
    public TextContent      title_TC;
    public tk2dSlicedSprite sprite;

    public GameObject       p_runeSkillDialog_Box;


    Rune        _rune;
    /// <summary>
    /// Vertical space between stacked boxes; GetHeight counts it as well.
    /// </summary>
    readonly float GAP = 30.0f;
    float baseHeight = 165.0f;
    
    List<RuneSkillDialog_Box> boxList = new List<RuneSkillDialog_Box>();

    void Setup(Rune rune, string in_title, Transform parentTo)
    {
        _transform               = this.transform;
        _transform.parent        = parentTo;
        _transform.localPosition = new Vector3(0,0, -200.0f);

        _base_T        = base_GO.GetComponent<Transform>();
        _base_Renderer = base_GO.GetComponent<Renderer>();

        _rune = rune;
        title_TC.Text = in_title;
        CreateListObjs(_rune);

        // The background is resized to the total height and then raised by half of it.
        sprite.dimensions = new Vector2(sprite.dimensions.x, GetHeight());
        sprite.transform.localPosition = Vector3.zero + new Vector3(0, sprite.dimensions.y / 2.0f, 0);
        // Zero scale hides the dialog until _Prompt scales it up.
        base_GO.transform.localScale = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// accPos starts at 0 and drops by each box's height plus GAP. For box heights 60 and 80, the
    /// boxes sit at y 0 and -90. Skipped entries leave no space.
    /// </summary>
    void CreateListObjs(Rune rune)
    {
        float accPos = 0;

        var skillTypeList = rune.GetSkillTypeList();
        var skillDescList = rune.GetSkillDescList();

        string[] stringLv = { "I", "II", "III", "IV", "V" };
        for (int i = 0; i < skillTypeList.Count; ++i)
        {
            // Skill types of zero or below get no box.
            if (skillTypeList[i] <= 0) continue;

            var box = Instantiate(p_runeSkillDialog_Box).GetComponent<RuneSkillDialog_Box>();

            box.transform.parent = root;
            box.transform.localPosition = Vector3.zero + new Vector3(0, accPos, -10.0f);
            // i picks both the roman numeral here and the icon in the box, and both arrays hold
            // five entries, so indices must stay below 5.
            box.Setup(i, stringLv[i], skillDescList[i], true);
            boxList.Add(box);

            accPos -= box.GetHeight() + GAP;
        }
    }

    /// <summary>
    /// Result is baseHeight + the box heights + GAP × (count - 1). For boxes of 60 and 80: 165 +
    /// 140 + 30 = 335. With no boxes, the gap term is -30, which gives 135.
    /// </summary>
    public float GetHeight()
    {
        float result = baseHeight;

        foreach (var elem in boxList)
        {
            result += (float)elem.GetHeight();
        }

        result += GAP * (boxList.Count-1);

        return result;
    }

    public void Show(Rune rune, string in_title, Transform parentTo)
    {
        Setup(rune, in_title, parentTo);
        _Prompt();
    }

    /// <summary>
    /// Same as Show, but the grow animation waits one frame after Setup.
    /// </summary>
    IEnumerator _Show(Rune rune, string in_title, Transform parentTo)
    {
        Setup(rune, in_title, parentTo);

        yield return null;

        _Prompt();
    }

    public void Kill()
    {
        _Dismiss();
    }

    void _Prompt()
    {
        iTween.ScaleTo(base_GO, iTween.Hash(
            "scale",       new Vector3(1f, 1f, 1f),
            "time",        0.25f,
            "oncomplete",  (Action<object>)(newVal =>
        {
            // The handler is added only after the grow finishes, so a tap during opening does not
            // close the dialog.
            boxCollider_WholeScreen.GetComponent<Button>().onTap += () =>
            {
                Kill();
                AudioController.sfx.Play(SfxId.BACK_PRESS);
            };
        })
        ));
    }

    void _Dismiss(Action in_completeAction = null)
    {
        // Setting the handler to null drops all of them, so taps during the shrink cannot call
        // Kill again.
        boxCollider_WholeScreen.GetComponent<Button>().onTap = null;

        iTween.ScaleTo(base_GO, iTween.Hash(
            "scale",      new Vector3(0, 0, 1),
            "time",       0.25f,
            "oncomplete", (Action<object>)(params_ =>
        {
            // The whole dialog object is destroyed before the completion callback runs.
            GameObject.Destroy(gameObject);

            if(in_completeAction != null) in_completeAction();
        })
        ));
    }
}


public class RuneSkillDialog_Box : MonoBehaviour
{
    public tk2dSlicedSprite bg;
    public tk2dSprite       icon;
    public TextContent      name_TC;
    public TextContent      des_TC;


    static readonly string[] spriteNames = 
    {
        "FM_I_on" ,
        "FM_II_on" ,
        "FM_III_on" ,
        "FM_IV_on" ,
        "FM_V_on" ,
    };

    static readonly string[] spriteNamesOff = 
    {
        "FM_I_off" ,
        "FM_II_off" ,
        "FM_III_off" ,
        "FM_IV_off" ,
        "FM_V_off" ,
    };

    static readonly float PADDING = 8.0f;
    static readonly float PADDING2 = 3.5f;
    static readonly float PADDING3 = 10.0f;

    /// <summary>
    /// index selects the icon, and unlocked boxes get white text instead of grey. The name is set
    /// but hidden.
    /// </summary>
    public void Setup(int index, string name, string des, bool isUnlocked)
    {
        if(isUnlocked)
        {
            icon.SetSprite(spriteNames[index]);
            des_TC.Text = Common.ColorText(des, new Color(1, 1, 1, 1));
        }
        else
        {
            icon.SetSprite(spriteNamesOff[index]);
            des_TC.Text = Common.ColorText(des, new Color(0.5f, 0.5f, 0.5f, 1));
        }

        name_TC.Text = Common.ColorText(name, new Color(1, 1, 1, 1));
        name_TC.gameObject.SetActive(false);

        bg.dimensions = new Vector2(bg.dimensions.x, GetHeight());
    }

    /// <summary>
    /// Fixed paddings add up to 29.5 (8 + 3.5 + 10 + 8), plus the measured heights of both texts.
    /// The hidden name still counts.
    /// </summary>
    public float GetHeight()
    {
        return PADDING +
                PADDING2 + 
                Common.GetAccurateBoundHeight(name_TC.textmesh) +
                PADDING3 + 
                Common.GetAccurateBoundHeight(des_TC.textmesh) +
                PADDING;
    }
}
