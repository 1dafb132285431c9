/*
 * Dialog describing one enemy's attributes: element and race icons, name, defense value and a
 * skill text, or the skill text alone when no card is given. Setup removes the old text colliders,
 * adds new ones after the texts change and uses their sizes to place the icons and to size and
 * centre the background. Display and UnDisplay toggle the container, background and full-screen
 * button, and UnDisplay also destroys the colliders, which the next Setup adds again. The int
 * overload builds a level 1 card from a monster id, so it always takes the full layout.
 */
using UnityEngine;

public class Arena_EnemyAttributeDescriptionDialog : iMonoBehaviour {

    public GameObject container_GO;
    public tk2dSlicedSprite background_SlicedSprite;

    public Transform iconContainer_T;
    public Transform defenseIconContainer_T;

    public tk2dSprite elementIcon_Sprite;
    public tk2dSprite raceIcon_Sprite;
    public tk2dSprite defenseIcon_Sprite;
    
    public TextContent monsterNameText_TC;
    public TextContent defenseText_TC;
    public TextContent skillDescriptionText_TC;
    
    public Button wholeScreenButton;

    /// <summary>
    /// Recreated on each Setup and destroyed on UnDisplay; their sizes stand in for the text
    /// extents in the layout below.
    /// </summary>
    private BoxCollider skillCollider;
    private BoxCollider monsterNameCollider;

    public void Setup(Card card,int defense, string skillDescription)
    {
        this.monsterNameCollider = this.monsterNameText_TC.gameObject.GetComponent<BoxCollider>();
        if(this.monsterNameCollider != null)
        {
            Destroy(this.monsterNameCollider);
        }
        
        this.skillCollider = this.skillDescriptionText_TC.gameObject.GetComponent<BoxCollider>();
        if(this.skillCollider != null)
        {
            Destroy(this.skillCollider);
        }
        
        // Hides everything but the skill text and moves that text to the local origin.
        if(card == null) // DUMMY CARD!!(back buffer)
        {
            this.iconContainer_T.gameObject.SetActive(false);
            this.monsterNameText_TC.gameObject.SetActive(false);
            this.defenseIconContainer_T.gameObject.SetActive(false);
            this.defenseText_TC.gameObject.SetActive(false);
            
            this.skillDescriptionText_TC.Text = skillDescription;
            this.skillDescriptionText_TC.transform.localPosition = Vector3.zero;
            this.skillCollider = this.skillDescriptionText_TC.gameObject.AddComponent<BoxCollider>();
        }
        else
        {
            // Element or race values not listed leave the sprite as it was.
            switch (card.element)
            {
                case Element.ID.WATER:
                    this.elementIcon_Sprite.SetSprite("ICON034");
                    break;
                case Element.ID.FIRE:
                    this.elementIcon_Sprite.SetSprite("ICON033");
                    break;
                case Element.ID.GRASS:
                    this.elementIcon_Sprite.SetSprite("ICON035");
                    break;
                case Element.ID.LIGHT:
                    this.elementIcon_Sprite.SetSprite("ICON032");
                    break;
                case Element.ID.DARK:
                    this.elementIcon_Sprite.SetSprite("ICON036");
                    break;
            }

            switch (card.type)
            {
                case Monster.RacialType.HUMAN:
                    this.raceIcon_Sprite.SetSprite("ICON289");
                    break;
                case Monster.RacialType.MONSTER:
                    this.raceIcon_Sprite.SetSprite("ICON286");
                    break;
                case Monster.RacialType.FAIRY:
                    this.raceIcon_Sprite.SetSprite("ICON288");
                    break;
                case Monster.RacialType.DRAGON:
                    this.raceIcon_Sprite.SetSprite("ICON290");
                    break;
                case Monster.RacialType.GOD:
                    this.raceIcon_Sprite.SetSprite("ICON287");
                    break;
                case Monster.RacialType.EVOLVE:
                    this.raceIcon_Sprite.SetSprite("ICON291");
                    break;
                case Monster.RacialType.UPGRADE:
                    this.raceIcon_Sprite.SetSprite("ICON292");
                    break;
                case Monster.RacialType.DEVIL:
                    this.raceIcon_Sprite.SetSprite("ICON285");
                    break;
                case Monster.RacialType.MECH:
                    this.raceIcon_Sprite.SetSprite("ICON344");
                    break;
            }


            this.monsterNameText_TC.Text = card.name;
            // Added after the name is set; the next lines read this collider's width to place the
            // icons.
            this.monsterNameCollider = this.monsterNameText_TC.gameObject.AddComponent<BoxCollider>();

            this.defenseText_TC.Text = Locale.t("LABEL_447")+": "+defense;
            
            this.skillDescriptionText_TC.Text = skillDescription;
            this.skillCollider = this.skillDescriptionText_TC.gameObject.AddComponent<BoxCollider>();

            this.iconContainer_T.localScale = Vector3.one * Common.DIALOG_MULTIPLIER;
            // Places the icon group at the name's left edge: a name at x 30 with collider width
            // 200 puts it at -100 + 30 = -70.
            this.iconContainer_T.localPosition = new Vector3(-this.monsterNameText_TC.gameObject.GetComponent<BoxCollider>().size.x / 2 + this.monsterNameText_TC.gameObject.transform.localPosition.x, this.iconContainer_T.localPosition.y, this.iconContainer_T.localPosition.z);

            // Puts the defense icon 10 units left of the text's left edge: width 100 and text x 20
            // give -(50 + 10 - 20) = -40, while the text starts at -30.
            this.defenseIconContainer_T.localPosition = new Vector3(-1f * (this.defenseText_TC.renderer.bounds.size.x / 2 + 10f - this.defenseText_TC.transform.localPosition.x), this.defenseIconContainer_T.localPosition.y, this.defenseIconContainer_T.localPosition.z);
        }



        // skillCollider is set in both branches. Example: text at y -100 with collider height 120
        // gives |-100 - 120 - 80| = 300, so the container sits at y 150 and the background is
        // max(260, 380) = 380 tall; short texts stay at the 260 minimum.
        float bgHeight = Mathf.Abs(this.skillDescriptionText_TC.transform.localPosition.y - this.skillCollider.size.y - 80);
        this.container_GO.transform.localPosition = new Vector3(this.container_GO.transform.localPosition.x, bgHeight/2, this.container_GO.transform.localPosition.z);
        this.background_SlicedSprite.dimensions = new Vector2(background_SlicedSprite.dimensions.x, Mathf.Max(260, bgHeight + 80));

        if (this.wholeScreenButton != null)
        {
            this.wholeScreenButton.CleanTap();
            // Tapping anywhere on the screen closes the dialog.
            this.wholeScreenButton.onTap = () =>
            {
                this.UnDisplay();
            };
        }

        // Centres the dialog vertically on the safe area, whatever its previous position.
        this.transform.position = new Vector3(transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, transform.position.z);
    }

    public void Setup(int monsterID, int defense ,string skillDescription)
    {
        Card card = new Card(monsterID, 1, 1, 0, 0, 0, 0, false, 0);
        this.Setup(card, defense,skillDescription);
    }

    public void Display()
    {
        this.container_GO.SetActive(true);
        this.background_SlicedSprite.gameObject.SetActive(true);
        this.wholeScreenButton.gameObject.SetActive(true);
    }

    public void UnDisplay()
    {
        this.container_GO.SetActive(false);
        this.background_SlicedSprite.gameObject.SetActive(false);
        this.wholeScreenButton.gameObject.SetActive(false);

        if (this.monsterNameCollider != null)
        {
            Destroy(this.monsterNameCollider);
        }
        
        if(this.skillCollider != null)
        {
            Destroy(this.skillCollider);
        }
    }

} 
