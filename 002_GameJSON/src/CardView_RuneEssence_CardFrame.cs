/*
 * Fills a rune essence info panel from one RuneEssence. Setup sizes the sliced background and sets
 * its border from the base Common values. It then moves the ID text above the screen's safe bottom
 * and assigns the write-only _runeEssence property. That setter writes the ID, name and skill
 * texts, sets up the fever-skill row and rarity icon, and through the _rare setter spawns one star
 * per rarity level.
 */
using System;
using UnityEngine;


public class CardView_RuneEssence_CardFrame : MonoBehaviour
{
    #region Variables

    public tk2dSlicedSprite cardInfoBackground_Mesh;
    public FrameComponent frameComponents;
    public string[] element_SpriteNames;
    private RuneEssence __runeEssence;

    /// <summary>
    /// Extra world-space height added above the safe area bottom and header/footer gap when placing
    /// the ID text.
    /// </summary>
    public float essenseBufferY;
    float cardInfoBackgroundScaleX = Common.CARD_RUNE_ESSENCE_INFO_BG_SCALE_X;
    float cardInfoBackgroundScaleY = Common.CARD_RUNE_ESSENCE_INFO_BG_SCALE_Y;

    float left = Common.CARD_RUNE_ESSENCE_INFO_BG_LEFT;
    float right = Common.CARD_RUNE_ESSENCE_INFO_BG_RIGHT;
    float top = Common.CARD_RUNE_ESSENCE_INFO_BG_TOP;
    float bottom = Common.CARD_RUNE_ESSENCE_INFO_BG_BOT;

    #endregion

    /// <summary>
    /// Write-only; all work happens on assignment. value and value.skill must be non-null, and the
    /// stars are spawned first through _rare.
    /// </summary>
    private RuneEssence _runeEssence
    {
        set
        {
            __runeEssence = value;
            _rare = value.rare;

            frameComponents.runeEssenceID_TC.Text = value.genusIdName;
            frameComponents.name_TC.Text = value.name;
            setCurrentDisplayIndexOfFeverSkillType(value.skill.feverSkillType);
            frameComponents.skillDescription_TC.Text = Common.GetRuneSkillDesc(value.skill.skillType, value.skill.skillValue);

            // Only rarities 1 to 3 set a rarity sprite; any other value leaves the icon as it was.
            switch (value.rare)
            {
                case 1:
                    frameComponents.runeEssenceRareIcon.SetSprite("RuneEssenceRare01");
                    break;
                case 2:
                    frameComponents.runeEssenceRareIcon.SetSprite("RuneEssenceRare02");
                    break;
                case 3:
                    frameComponents.runeEssenceRareIcon.SetSprite("RuneEssenceRare03");
                    break;

            }
        }
    }

    /// <summary>
    /// NONE hides the icon, label and description. Each of the four other listed types shows its
    /// icon, the same LABEL_996 label and its own FEVER_SKILL_TYPE description, all looked up
    /// through Locale.t. An unlisted value changes nothing.
    /// </summary>
    void setCurrentDisplayIndexOfFeverSkillType(FeverSkillObject.FeverSkillType feverSkillType)
    {
        switch (feverSkillType)
        {
            case FeverSkillObject.FeverSkillType.NONE:
                frameComponents.runeEssenceSkillTypeIcon.SetSprite(string.Empty);
                frameComponents.runeEssenceSkillTypeIcon.gameObject.SetActive(false);
                frameComponents.runeEssenceSkillType_TC.SetActive(false);
                frameComponents.runeEssenceSkillTypeDescription_TC.SetActive(false);
                break;

            case FeverSkillObject.FeverSkillType.ATTACK:
                frameComponents.runeEssenceSkillTypeIcon.SetSprite("RUNE_ATTACK");
                frameComponents.runeEssenceSkillTypeIcon.gameObject.SetActive(true);
                frameComponents.runeEssenceSkillType_TC.Text = Locale.t("LABEL_996");
                frameComponents.runeEssenceSkillType_TC.SetActive(true);
                frameComponents.runeEssenceSkillTypeDescription_TC.Text = Locale.t("FEVER_SKILL_TYPE_1");
                frameComponents.runeEssenceSkillTypeDescription_TC.SetActive(true);
                break;

            case FeverSkillObject.FeverSkillType.DEFEND:
                frameComponents.runeEssenceSkillTypeIcon.SetSprite("RUNE_DEFEND");
                frameComponents.runeEssenceSkillTypeIcon.gameObject.SetActive(true);
                frameComponents.runeEssenceSkillType_TC.Text = Locale.t("LABEL_996");
                frameComponents.runeEssenceSkillType_TC.SetActive(true);
                frameComponents.runeEssenceSkillTypeDescription_TC.Text = Locale.t("FEVER_SKILL_TYPE_2");
                frameComponents.runeEssenceSkillTypeDescription_TC.SetActive(true);
                break;

            case FeverSkillObject.FeverSkillType.SPECIAL:
                frameComponents.runeEssenceSkillTypeIcon.SetSprite("RUNE_SPECIAL");
                frameComponents.runeEssenceSkillTypeIcon.gameObject.SetActive(true);
                frameComponents.runeEssenceSkillType_TC.Text = Locale.t("LABEL_996");
                frameComponents.runeEssenceSkillType_TC.SetActive(true);
                frameComponents.runeEssenceSkillTypeDescription_TC.Text = Locale.t("FEVER_SKILL_TYPE_3");
                frameComponents.runeEssenceSkillTypeDescription_TC.SetActive(true);
                break;

            case FeverSkillObject.FeverSkillType.CHANGE:
                frameComponents.runeEssenceSkillTypeIcon.SetSprite("RUNE_CHANGE");
                frameComponents.runeEssenceSkillTypeIcon.gameObject.SetActive(true);
                frameComponents.runeEssenceSkillType_TC.Text = Locale.t("LABEL_996");
                frameComponents.runeEssenceSkillType_TC.SetActive(true);
                frameComponents.runeEssenceSkillTypeDescription_TC.Text = Locale.t("FEVER_SKILL_TYPE_4");
                frameComponents.runeEssenceSkillTypeDescription_TC.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Adds value star prefabs under rareStarContainer_T, 30 units apart, with effects starting
    /// 0.15 seconds apart after 1 second. For example, rare 3 gives x 0, 30, 60 and delays 1, 1.15,
    /// 1.3. Earlier stars are not removed, and zero or less adds none.
    /// </summary>
    int _rare
    {
        set
        {
            for (int i = 0; i < value; i++)
            {
                RareStarIcon rareIcon = ResourcesManager.PrefabLoader.Load<RareStarIcon>(ResourcesManager.PrefabLoader.ID.CardViewRareStar_Prefab);
                rareIcon.transform.parent = frameComponents.rareStarContainer_T;
                rareIcon.transform.localPosition = new Vector3(i * 30, 0, 0);
                rareIcon.transform.localScale = new Vector3(1f, 1f, 1f);

                rareIcon.effectFlash_PS.startDelay = 1 + i * 0.15f;
                rareIcon.effectBright_PS.startDelay = 1 + i * 0.15f;


            }
        }
    }

    #region Delegation

    // Use this for initialization
    void Awake()
    {



    }

  

    public void Setup(RuneEssence runeEssence)
    {

		// Height loses twice the header/footer gap; the border fractions below still divide by the
		// unreduced base size.
		cardInfoBackground_Mesh.dimensions = new Vector2(cardInfoBackgroundScaleX,cardInfoBackgroundScaleY - Common.GetHeaderFooterGapBufferHeight()*2);
    
        // SetBorder receives fractions, each border width divided by the base width or height;
        // e.g. a left of 20 over a width of 400 gives 0.05.
        cardInfoBackground_Mesh.SetBorder(
          left / cardInfoBackgroundScaleX, bottom / cardInfoBackgroundScaleY,
          right / cardInfoBackgroundScaleX, top / cardInfoBackgroundScaleY);

		// Sets the world-space y directly, so the parent's position does not affect it.
		frameComponents.runeEssenceID_TC.gameObject.transform.position = new Vector3(frameComponents.runeEssenceID_TC.gameObject.transform.position.x,
			Common.SCREEN_SAFE_AREA_BOTTOM + Common.GetHeaderFooterGapBufferHeight() + essenseBufferY,
			frameComponents.runeEssenceID_TC.gameObject.transform.position.z
			);


        // Assignment runs the setter, which fills every text and icon.
        _runeEssence = runeEssence;

    }

    #endregion

    /// <summary>
    /// Serializable so Unity can show and fill these references in the inspector on the frame
    /// component.
    /// </summary>
    [Serializable]
    public class FrameComponent
    {
        public Transform center;
        public Transform rareStarContainer_T;
        public TextContent name_TC;
        public TextContent runeEssenceID_TC;
        public tk2dSprite runeEssenceSkillTypeIcon;
        public TextContent runeEssenceSkillType_TC;
        public TextContent runeEssenceSkillTypeDescription_TC;
        public TextContent skillDescription_TC;
        public TextContent skillScoreRequirement_TC;
        public tk2dSprite runeEssenceRareIcon;
        public SkillDescriptionText en_SkillDescriptionText;
        public Button[] skillButtons = new Button[5];
        public tk2dSprite[] skillButton_Sprites = new tk2dSprite[5];
    }
}
