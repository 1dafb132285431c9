/*
 * Shows either a rune or a rune essence in one shared panel. SetRune and SetEssence each make sure
 * the single card icon exists, fill it, and switch between the rune and essence sub-panels. Each
 * then resizes the background sprite and its collider; the essence layout grows with the measured
 * height of its skill description. _SetRuneSkillIcons lights one slot per fever skill and, for
 * embedded runes, reflects each essence slot. The two skill-type helpers map a fever skill type to
 * its sprite name and label.
 */
using UnityEngine;

public class Overlay_CardOptions_Rune_BasicInfo : MonoBehaviour
{
	public GameObject iconContainer;
	/// <summary>
	/// Created lazily by _CreateIcon and kept for later calls, so switching between rune and
	/// essence reuses the same icon.
	/// </summary>
	[HideInInspector] public GridViewDataCardIcon _cardIcon;
    public Transform runeInformation_T;

    public TextContent title_TC;
    public TextContent equip_TC;
    public TextContent charge_TC;
    public TextContent mode_TC;
	public tk2dSprite[] runeSkillBtns;
	public tk2dSprite[] runeSkillTypeIcons;

    public Transform essenceInformation_T;
    public TextContent essecneSkill_TC;
    public TextContent essecneSkillType_TC;
	public tk2dSprite essenceSkillTypeIcon;

	public tk2dSlicedSprite bg_Sprite;
    public BoxCollider bg_collider;

    public GameObject extraOptionContainer_GO;
    public Transform extraOptionL1_T;
    public Transform extraOptionL2_T;
    public Transform extraOptionR1_T;
    public Transform extraOptionR2_T;
    
    public void Setup()
    {

    }

    public void SetRune(Rune rune)
    {
        // A null rune returns before any change, leaving the last shown item in place.
        if (rune == null)
            return;

        _CreateIcon();
        _SetRuneIcon(rune);

        runeInformation_T.gameObject.SetActive(true);
        essenceInformation_T.gameObject.SetActive(false);

        title_TC.Text = rune.name;
		// For special craft type 3 with monster limitations, the fixed LABEL_1412 text replaces
		// the rune's precondition.
		if(rune.specialCraftType == 3 && rune.limitations.monsterIds.Length > 0)
		{
            equip_TC.Text = Locale.t("LABEL_1008") + Locale.t("LABEL_1412");
		}
        else
		{
            equip_TC.Text = Locale.t("LABEL_1008") + rune.precondition;

        }
		charge_TC.Text = Locale.t("LABEL_1009") + rune.chargingTypeShortName;
        mode_TC.Text = Locale.t("LABEL_1010") + rune.RuneTypeName();

		_SetRuneSkillIcons( rune );

        // The rune layout uses fixed sizes; only the essence layout adjusts to text height.
        bg_Sprite.dimensions = new Vector2(650, 340);
        bg_collider.size = new Vector3(550, 280, 1);
        bg_collider.center = new Vector3(0, -130, 0);

	    extraOptionContainer_GO.transform.localPosition = new Vector3(-250, -220, -10);
    }
    
    public void SetEssence(RuneEssence essence)
    {
        if (essence == null)
            return;
        
        _CreateIcon();
        _SetEssenceIcon(essence);
        
        runeInformation_T.gameObject.SetActive(false);
        essenceInformation_T.gameObject.SetActive(true);

        title_TC.Text = essence.name;

        essecneSkill_TC.Text = Locale.t("LABEL_1011") + Common.GetRuneSkillDesc(essence.skill.skillType, essence.skill.skillValue);
        // Any height of the skill text beyond 50 units pushes the icon and extra options down and
        // enlarges the background. For text 80 units tall the offset is 30, so the icon goes to y
        // -150 and the options to y -210.
        float h1 = 50f;
        float h2 = essecneSkill_TC.textmesh.GetComponent<Renderer>().bounds.size.y;
        float updatedY = 0f;
        if (h2 > h1)
        {
            updatedY = h2 - h1;
        }
        essenceSkillTypeIcon.transform.localPosition = new Vector3(120, -120 - updatedY, 200);
		extraOptionContainer_GO.transform.localPosition = new Vector3(-250, -180 - updatedY, -10);
        _SetEssenceSkillInfo(essence.skill.feverSkillType);
	    // Passing null only hides every rune skill button.
	    _SetRuneSkillIcons(null);

        // Without the extra options the panel shrinks by 40. Continuing the example, the offset
        // becomes -10, giving a background height of 277.5, a collider height of 230 and a
        // collider centre at y -105.
        if (!extraOptionContainer_GO.activeSelf)
        {
            updatedY -= 40;
        }

        bg_Sprite.dimensions = new Vector2(650, 290 + updatedY / 0.8f);
        bg_collider.size = new Vector3(550, 240 + updatedY, 1);
        bg_collider.center = new Vector3(0, -110 - updatedY / 2f, 0);
    }
    
    private void _CreateIcon()
    {
        if(_cardIcon == null)
        {
            _cardIcon = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
            _cardIcon.transform.parent = iconContainer.transform;
            _cardIcon.transform.localPosition = Vector3.zero;
            _cardIcon.transform.localScale = Vector3.one;
            _cardIcon.enableLongTap = false;
        }
    }
    
	private void _SetRuneSkillIcons(Rune rune)
	{
		// All buttons start hidden, so any slot not reached below stays off, and every slot stays
		// off for a null rune.
		for ( int i = 0; i < runeSkillBtns.Length; ++i )
		{
			runeSkillBtns[i].gameObject.SetActive( false );
		}

		if(rune == null)
			return;
		
		string[] bgName = new string[] { "FM_I", "FM_II", "FM_III", "FM_IV", "FM_V" };
		string str = string.Empty;
		for ( int i = 0; i < rune.feverSkills.Length; ++i )
		{
			// runeSkillTypeIcons is indexed alongside runeSkillBtns, and bgName supplies one base
			// sprite name per slot. Fever skills beyond the button count are ignored.
			if ( i < runeSkillBtns.Length )
			{
				// A slot is lit for a fever skill with a positive skill type and a type other than
				// NONE; the type icon gets its sprite and the button gets its _on variant.
				if ( rune.feverSkills[i].skillType > 0 && rune.feverSkills[i].feverSkillType != FeverSkillObject.FeverSkillType.NONE )
				{
					str = _GetSkillTypeSpriteName( rune.feverSkills[i].feverSkillType );

					runeSkillBtns[i].gameObject.SetActive( true );
					if ( !string.IsNullOrEmpty( str ) )
					{
						runeSkillTypeIcons[i].gameObject.SetActive( true );
						runeSkillBtns[i].SetSprite( bgName[i] + "_on" );
						runeSkillTypeIcons[i].SetSprite( str );
					}
					else
					{
						runeSkillBtns[i].SetSprite( bgName[i] + "_off" );
					}
				}

				// For embedded runes the essence slots then decide the slot's look, overriding the
				// fever skill result. A filled slot shows _on with its type icon, and an empty
				// slot with a slot type shows _off without the icon. A slot typed NONE, or one
				// past the end of the essence list, is hidden.
				if ( rune.isEmbedRune )
				{
					if ( rune.listOfRuneEssence != null && i < rune.listOfRuneEssence.Count )
					{							
						runeSkillBtns[i].gameObject.SetActive( true );
						if(rune.listOfRuneEssence[i] != null && rune.listOfRuneEssence[i].runeEssenceId > 0)
						{
							runeSkillBtns [i].SetSprite (bgName [i] + "_on");
							runeSkillTypeIcons[i].gameObject.SetActive(true);
						}
						else
						{
							if(rune.essenceSlotTypes[i] != RuneEssence.ESSENCE_SLOT_TYPE.NONE)
							{
								runeSkillBtns [i].SetSprite (bgName [i] + "_off");
								runeSkillTypeIcons [i].gameObject.SetActive (false);
							}
							else
							{
								runeSkillBtns[i].gameObject.SetActive(false);
							}
						}
					}
					else
					{
						runeSkillBtns[i].gameObject.SetActive(false);
					}
				}

				
			}
		}
	}
    
	private string _GetSkillTypeSpriteName(FeverSkillObject.FeverSkillType feverSkillType)
    {
        string result = string.Empty;
        switch (feverSkillType)
        {
            // The default shares the attack branch, so NONE or any unlisted type maps to
            // RUNE_ATTACK.
            case FeverSkillObject.FeverSkillType.ATTACK:
            default:
                result = "RUNE_ATTACK";
                break;
            case FeverSkillObject.FeverSkillType.CHANGE:
                result = "RUNE_CHANGE";
                break;
            case FeverSkillObject.FeverSkillType.DEFEND:
                result = "RUNE_DEFEND";
                break;
            case FeverSkillObject.FeverSkillType.SPECIAL:
                result = "RUNE_SPECIAL";
                break;
        }

        return result;
    }
    
    private void _SetEssenceSkillInfo(FeverSkillObject.FeverSkillType feverSkillType)
    {
        string skillType = string.Empty;
        string skillTypeName = string.Empty;
        // Unlike _GetSkillTypeSpriteName, there is no default here, so an unlisted type leaves
        // both names empty and hides the essence type icon.
        switch (feverSkillType)
        {
            case FeverSkillObject.FeverSkillType.ATTACK:
				skillType = "RUNE_ATTACK";
				skillTypeName = Locale.t("FEVER_SKILL_TYPE_1");
                break;
            case FeverSkillObject.FeverSkillType.CHANGE:
				skillType = "RUNE_CHANGE";
				skillTypeName = Locale.t("FEVER_SKILL_TYPE_4");
                break;
            case FeverSkillObject.FeverSkillType.DEFEND:
				skillType = "RUNE_DEFEND";
				skillTypeName = Locale.t("FEVER_SKILL_TYPE_2");
                break;
            case FeverSkillObject.FeverSkillType.SPECIAL:
				skillType = "RUNE_SPECIAL";
				skillTypeName = Locale.t("FEVER_SKILL_TYPE_3");
                break;
        }

		if ( !string.IsNullOrEmpty( skillType ) )
        {
			essenceSkillTypeIcon.SetSprite( skillType );
			essecneSkillType_TC.Text = skillTypeName;
			essenceSkillTypeIcon.gameObject.SetActive( true );
        }
        else
		{
			essenceSkillTypeIcon.gameObject.SetActive( false );
        }
    }
    
    private void _SetRuneIcon(Rune rune)
    {
        if(rune != null)
        {
            DataCardIcon data = new DataCardIcon(rune);
            // The init action hides the upgrade-bonus and favourite add-ons on the icon prefab.
            data.SetInitAction((cardData, prefab) =>
            {
                prefab.addOn.upgradeBonus_GO.SetActive(false);
                prefab.addOn.myFav.gameObject.SetActive(false);
            });
            _cardIcon.Init(data);
        }
        else
        {
            _cardIcon.Hide();
        }
    }
    
    private void _SetEssenceIcon(RuneEssence essence)
    {
        if(essence != null)
        {
            DataCardIcon data = new DataCardIcon(essence);
            data.SetInitAction((cardData, prefab) =>
            {
                prefab.addOn.upgradeBonus_GO.SetActive(false);
                prefab.addOn.myFav.gameObject.SetActive(false);
            });
            _cardIcon.Init(data);
        }
        else
        {
            _cardIcon.Hide();
        }
    }
}
