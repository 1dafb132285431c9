/*
 * Pops up a soul-skill dialog for a card. Show runs Setup, which parents and centres the dialog,
 * fills the title and stacks SoulSKillDialog_Box rows under root. Setup then sizes the background
 * sprite to fit and collapses base_GO to zero scale; _Prompt grows it in and only afterwards lets
 * a whole-screen tap close it. The title key chooses the content: LABEL_1316 gives the awakening
 * row plus an instructions row, and any other key gives one row per refine level. Kill shrinks the
 * dialog and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TOS;

public class SoulSkillDialog : MonoBehaviour
{
	protected Transform _transform;
	
	public GameObject base_GO;
	public Transform root;
	
	private Transform _base_T;
	private Renderer _base_Renderer;

	public BoxCollider boxCollider_WholeScreen;
	
	public TextContent title_TC;
	
	public tk2dSlicedSprite sprite;

    public GameObject p_soulSKillDialog_Box;
    Card _card;
    /// <summary>
    /// Rows in creation order; stacking and GetHeight read their heights from here.
    /// </summary>
    private List<SoulSKillDialog_Box> boxList = new List<SoulSKillDialog_Box>();


    /// <summary>
    /// Vertical space between rows, used both when stacking them and in GetHeight.
    /// </summary>
    private readonly float GAP = 30f;
    private float baseHeight = 165f;

    void Setup(Card card, string in_title, Transform parentTo)
	{
		_transform = transform;
		
		_transform.parent = parentTo;
		// Local z of -200 is set first, then world y is moved to the screen safe-area centre,
		// keeping the x and z that result.
		_transform.localPosition = new Vector3(0, 0, -200);
		_transform.position = new Vector3(_transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, _transform.position.z);
		_transform.localScale = Vector3.one;
		
		
		_base_T = base_GO.GetComponent<Transform>();
		_base_Renderer = base_GO.GetComponent<Renderer>();

        _card = card;
        title_TC.Text = Locale.t(in_title);

        if (in_title == "LABEL_1316")
            AwakeningDialog(_card); 
        else
            CreateListObjs(_card);


        // Sizing must follow row creation because GetHeight measures the rows; the sprite is then
        // raised by half its new height.
        sprite.dimensions = new Vector2(sprite.dimensions.x, GetHeight());
        sprite.transform.localPosition = Vector3.zero + new Vector3(0, sprite.dimensions.y / 2, 0);
        base_GO.transform.localScale = new Vector3(0, 0, 0);
    }
    private void AwakeningDialog( Card card)
    {
        float yPos = 0;
        GameObject box_Obj = Instantiate(p_soulSKillDialog_Box) as GameObject;
        SoulSKillDialog_Box profileBox = box_Obj.GetComponent<SoulSKillDialog_Box>();
        profileBox.transform.parent = root;
        profileBox.transform.localPosition = Vector3.zero + new Vector3(0, yPos, -10f);
        profileBox.transform.localScale = Vector3.one;

        Debug.Log("card.awakenedLevel: " + card.awakenedLevel);
        // Uses awakenedLevel - 1 as the row index, so awakenedLevel 5 gives index 4, which the row
        // titles with LABEL_1316.
        profileBox.Setup(card.awakenedLevel - 1, card.GetSoulSkillPropertyByIndex(card.awakenedLevel - 1).Name(), card.GetSoulSkillPropertyByIndex(card.awakenedLevel - 1).Description(), card.IsSoulSkillUnlocked(card.awakenedLevel - 1));
        boxList.Add(profileBox);
        // Each row sits GAP below the previous one's height: a first row 90 high puts the second
        // at y = -120.
        yPos = yPos - boxList[0].GetHeight() - GAP;


        GameObject box_Obj2 = Instantiate(p_soulSKillDialog_Box) as GameObject;
        SoulSKillDialog_Box profileBox2 = box_Obj2.GetComponent<SoulSKillDialog_Box>();
        profileBox2.transform.parent = root;
        profileBox2.transform.localPosition = Vector3.zero + new Vector3(0, yPos, -10f);
        profileBox2.transform.localScale = Vector3.one;
        profileBox2.Setup(0, "instructions", Locale.t("LABEL_1317"), false);
        boxList.Add(profileBox2);
        yPos = yPos - boxList[1].GetHeight() - GAP;
    }
    private void CreateListObjs(Card card)
    {
        float yPos = 0;
        // One row per refine level, indexes 0 to maxRefineLevel - 1; boxList[i] is the row just
        // added as long as the list started empty.
        for (int i = 0; i < card.maxRefineLevel; i++)
        {

            GameObject box_Obj = Instantiate(p_soulSKillDialog_Box) as GameObject;
            SoulSKillDialog_Box profileBox = box_Obj.GetComponent<SoulSKillDialog_Box>();
            profileBox.transform.parent = root;
            profileBox.transform.localPosition = Vector3.zero + new Vector3(0, yPos, -10f);
            profileBox.transform.localScale = Vector3.one;
            profileBox.Setup(i, card.GetSoulSkillPropertyByIndex(i).Name(), card.GetSoulSkillPropertyByIndex(i).Description(), card.IsSoulSkillUnlocked(i));
            boxList.Add(profileBox);
            yPos = yPos - boxList[i].GetHeight() - GAP;
        }

    }
    /// <summary>
    /// The 165 base plus every row plus one GAP between neighbours, e.g. rows 90 and 60 give 165 +
    /// 150 + 30 = 345.
    /// </summary>
    public float GetHeight()
    {
        float height = baseHeight;
        foreach (SoulSKillDialog_Box profile_box in boxList)
            height += profile_box.GetHeight();
        height += GAP * (boxList.Count - 1);
        return height;
    }

    public void Show(Card card, string in_title, Transform parentTo )
	{
        Setup(card, in_title, parentTo);
        _Prompt();
	}
	
	IEnumerator _Show(Card card, string in_title, Transform parentTo)
	{
		Setup(card, in_title, parentTo);
		
		yield return null;
		
		_Prompt();
	}
	
	public void Kill()
	{
		_Dismiss();
	}
	
	
	void _Prompt()
	{
		// The close handler is attached only when the 0.25 s grow finishes, so taps during the
		// animation do nothing.
		iTween.ScaleTo(base_GO, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.25f, "oncomplete", (System.Action<object>)((newVal) => {

			boxCollider_WholeScreen.GetComponent<Button>().onTap += () => {

				Kill();
				AudioController.sfx.Play(SfxId.BACK_PRESS);
			};
		})));
	}
	
	void _Dismiss(System.Action in_completeAction = null)
	{
		// Clearing the handler first stops further taps from starting another shrink; when the
		// shrink ends the whole dialog, rows included, is destroyed and then the optional callback
		// runs.
		boxCollider_WholeScreen.GetComponent<Button>().onTap = null;
		iTween.ScaleTo(base_GO, iTween.Hash("scale", new Vector3(0f, 0f, 1f), "time", 0.25f, "oncomplete", (System.Action<object>)((newVal) => {
			
			Destroy(gameObject);
			if(in_completeAction != null)
				in_completeAction();
		})));
	}
}
