/*
 * Fills the card detail frame for one Card and lays out its skill area. Setup assigns the private
 * _card setter, which drives everything else. It reads the card's element, level, stars, name,
 * stats, skills and experience into the text fields and sprites held in frameComponents. It calls
 * SetRatio to position the background, skill panel and colliders against the screen safe area. It
 * then calls SetUpCardData, SetLeaderBossSkillInfo and either SetSkillInfo or SetDoubleSkillInfo.
 * Most fields are written in a fixed order, because later setters read values stored by earlier
 * ones, such as _maxLevel, _star and _maxStar.
 */
using UnityEngine;

public class CardView_CardFrame : MonoBehaviour
{
    #region properties
    /// <summary>
    /// Groups every scene reference the frame writes to, so they can be assigned together in the
    /// Unity inspector; being Serializable lets Unity store the nested object on this component.
    /// </summary>
    [System.Serializable]
    public class FrameComponent
    {
        public tk2dSprite[] refineLevelSprite;

        public Transform rareStarContainer_T;
        public TextContent monsterID_TC;
        public CardView_MonsterName name_TC;

        public TextContent lv_TC;
        public TextContent maxLv_TC;
        public TextContent expPercent_TC;

        public TextContent hp_TC;
        public TextContent attack_TC;
        public TextContent recover_TC;
        public TextContent racial_TC;
        // jira issue #7764
        public TextContent hpTitle_TC;
        public TextContent attackTitle_TC;
        public TextContent recoverTitle_TC;
        public TextContent racialTitle_TC;
        public TextContent hpBonus_TC;
        public TextContent attackBonus_TC;
        public TextContent recoverBonus_TC;

        public TextContent costLabel_TC;
        public TextContent cost_TC;

        public TextContent skillName_TC;
        public SkillDescriptionText skillDescription_TC;
        public TextContent skillLv_TC;
        public TextContent skillCDTitle_TC;
        public TextContent skillCD_TC;

        public TextContent leaderSkillName_TC;
        public SkillDescriptionText leaderSkillDescription_TC;

        public tk2dSprite element_Sprite;
        public tk2dSprite race_Sprite;
        public ProgressBar expBar;
        public GameObject storyButton_GO;

        public GameObject skillTitleSprite_GO;

        // jira issue #7447
        public Button multiSkill_Btn;
        public Button skin_Btn;

        // jira issue #7857
        public CardView_MonsterName en_ActiveSkillName;
        public CardView_MonsterName en_LeaderSkillName;

        public GameObject doubleSkillSprite_GO;

        /// <summary>
        /// Grown and filled lazily by the _rare setter, so it can start empty or shorter than the
        /// card's maximum star count; null slots are created from the star prefab.
        /// </summary>
        public RareStarIcon[] rareStarIcons;

        // issue #7536 added for arena
        public GameObject arenaContainer_GO;
        public GameObject arenaActivateTitleSprite_GO;
        public Button arenaActivate_Btn;
        public GameObject arenaBossSkillTitleSprite_GO;
        public Button arenaBossSkill_Btn;
        public tk2dSprite combatValueCostIcon_Sprite; 
        public TextContent combatValueCost;

        // issue #2317 added for preferences gallery
        public GameObject monsterCount_GO;
        public TextContent monsterCount;

        // #8910
        public GameObject skillBotMask;
        public GameObject leaderBotMask;
    }
    public static string testing
    {
        get
        {
            string test = string.Empty;
            for (int i = 0; i < 100; i++)
            {
                test += "abcdef gh ijk lmnop qrst uvr oxyz dd";
            }
            return test;
        }
    }

    /// <summary>
    /// Sliced background behind the card info; SetRatio resizes it and also uses its GameObject as
    /// the new parent for skillBG_Bot and as the sibling parent for the generated skill panel.
    /// </summary>
    public tk2dSlicedSprite cardInfoBackground_Mesh;
    public GameObject goldenFrameBot;
    public Transform skillBG_Top;
    public Transform skillBG_Bot;
    public Transform skill_Midpoint;
    public Transform bottomArea;
    public tk2dSprite goldenFrame_Sprite;

    /// <summary>
    /// Values written to textmesh.characterSize before text is set; the name and cost label cast
    /// theirs to int, which leaves 10 and 6 unchanged.
    /// </summary>
    private const float MONSTER_NAME_FONT_SIZE = 10f;
    private const float TITLE_FONT_SIZE = 8f;
    private const float DESCRIPTION_FONT_SIZE = 7f;
    private const float SPACE_FONT_SIZE = 6f;
    private const float CD_FONT_SIZE = 5f;

    public FrameComponent frameComponents;
    public string[] element_SpriteNames;

    /// <summary>
    /// Overwritten from the card in the _card setter, so an inspector value only lasts until the
    /// first Setup call.
    /// </summary>
    public bool isMultiSkillOption = false;
    // issue #7536 added for arena
    public bool isArenaAvailable = false;
    /// <summary>
    /// Chooses the stat source in SetUpCardData: ARENA reads from ArenaManager, and NORMAL or any
    /// other value uses the card's own numbers.
    /// </summary>
    public CardView.CardViewType cardViewType = CardView.CardViewType.NORMAL;
    public bool isArenaAttackCard = false;

    /// <summary>
    /// Must be assigned before the _level setter runs, since that setter compares against it to
    /// choose between "/ max" and the max label.
    /// </summary>
    private int _maxLevel;

    /// <summary>
    /// _star is how many icons are lit and _maxStar is how many are shown; both must be set before
    /// _rare is assigned.
    /// </summary>
    private int _star;
    private int _maxStar;

    /// <summary>
    /// Copied from Common constants when the component is created; SetRatio uses them for the
    /// background size and divides the border values by them to get border fractions.
    /// </summary>
    private float cardInfoBackgroundScaleX = Common.CARDINFO_BG_SCALE_X;
    private float cardInfoBackgroundScaleY = Common.CARDINFO_BG_SCALE_Y;
    private float left = Common.CARDINFO_BG_LEFT;
    private float right = Common.CARDINFO_BG_RIGHT;
    private float top = Common.CARDINFO_BG_TOP;
    private float bottom = Common.CARDINFO_BG_BOT;
    private float cardinfoBufferY = Common.CARDINFO_LEADER_TEXT_BUFFER_Y;

    /// <summary>
    /// Hold the translucent skill panel quad that SetRatio builds on its first call; tmpGO being
    /// null is the test for whether that build has happened yet.
    /// </summary>
    private Mesh tmpMesh;
    private MeshFilter tmpMeshFilter;
    private GameObject tmpGO;
    private Renderer tmpR;
    #endregion

    #region methods
    /// <summary>
    /// Truth table: the multi-skill button's parent shows only for a multi-skill card that is not
    /// in option mode; the plain skill title shows when both flags are equal (both false or both
    /// true); the double-skill sprite is always hidden.
    /// </summary>
    public void SetSkillButtonActive(bool isMultiSkill, bool isMultiSkillOption)
    {
        frameComponents.multiSkill_Btn.transform.parent.gameObject.SetActive(isMultiSkill && !isMultiSkillOption);
        frameComponents.skillTitleSprite_GO.SetActive((!isMultiSkill && !isMultiSkillOption) ||
                                                      (isMultiSkill && isMultiSkillOption));
        frameComponents.doubleSkillSprite_GO.SetActive(false);
    }

    /// <summary>
    /// element_SpriteNames needs at least five entries: indices 0 to 3 map to FIRE, WATER, GRASS
    /// and LIGHT, and index 4 covers every other element.
    /// </summary>
    Element.ID _element
    {
        set
        {
            switch (value)
            {
                case Element.ID.FIRE :  frameComponents.element_Sprite.SetSprite(element_SpriteNames[0]);   break;
                case Element.ID.WATER:  frameComponents.element_Sprite.SetSprite(element_SpriteNames[1]);   break;
                case Element.ID.GRASS:  frameComponents.element_Sprite.SetSprite(element_SpriteNames[2]);   break;
                case Element.ID.LIGHT:  frameComponents.element_Sprite.SetSprite(element_SpriteNames[3]);   break;
                default             :   frameComponents.element_Sprite.SetSprite(element_SpriteNames[4]);   break;
            }
        }
    }

    /// <summary>
    /// Shows the level in title size and picks the suffix by comparing with _maxLevel, so _maxLevel
    /// has to be current first.
    /// </summary>
    int _level
    {
        set
        {
            frameComponents.lv_TC.textmesh.characterSize = TITLE_FONT_SIZE;
            frameComponents.lv_TC.Text = value.ToString();

            // Below max, the suffix reads "/ 80" for a max of 80; at max, the localized LABEL_67
            // text replaces it.
            if (value != _maxLevel)
            {
                frameComponents.maxLv_TC.textmesh.characterSize = DESCRIPTION_FONT_SIZE;
                frameComponents.maxLv_TC.Text = "/ " + _maxLevel;
            }
            else
            {
                frameComponents.maxLv_TC.SetColorText(Locale.t("LABEL_67"));
            }
        }
    }

    /// <summary>
    /// Lays out _maxStar star icons spaced 30 units apart, lights the first _star of them and dims
    /// the rest; the array is resized only when it is missing or too short, and existing icons are
    /// kept.
    /// </summary>
    Monster.RareType _rare
    {
        set
        {
            if (frameComponents.rareStarIcons == null || frameComponents.rareStarIcons.Length < _maxStar)
            {
                System.Array.Resize(ref frameComponents.rareStarIcons, _maxStar);
            }
            // Icons beyond _maxStar, kept from a card with more stars, are hidden; the rest are shown.
            for (int i = 0; i < frameComponents.rareStarIcons.Length; i++)
            {
                if (frameComponents.rareStarIcons[i] != null)
                {
                    frameComponents.rareStarIcons[i].gameObject.SetActive(i < _maxStar);
                }
            }
            // Lit stars flash in sequence: with _star = 3 the start delays are 1.0, 1.15 and 1.3
            // seconds, and each is told the full star count through SetRare.
            for (int i = 0; i < _star; i++)
            {
                if (frameComponents.rareStarIcons[i] == null)
                {
                    frameComponents.rareStarIcons[i] = ResourcesManager.PrefabLoader.Load<RareStarIcon>(ResourcesManager.PrefabLoader.ID.CardViewRareStar_Prefab);

                    frameComponents.rareStarIcons[i].transform.parent = frameComponents.rareStarContainer_T;
                    // Icon i sits at x = 30 * i in the container, so five stars occupy x = 0, 30,
                    // 60, 90 and 120.
                    frameComponents.rareStarIcons[i].transform.localPosition = new Vector3(30 * i, 0.0f, 0.0f);
                    frameComponents.rareStarIcons[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
                frameComponents.rareStarIcons[i].effectFlash_PS.startDelay = 1 + (0.15f * i);
                frameComponents.rareStarIcons[i].effectBright_PS.startDelay = 1 + (0.15f * i);
                frameComponents.rareStarIcons[i].SetRare(_star);
                var sprite = frameComponents.rareStarIcons[i].GetComponent<tk2dSprite>();
                if (sprite != null)
                {
                    sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }
            }

            // Unlit slots from _star up to _maxStar get no effect delay, SetRare(0) and a dark
            // grey tint; with _star = 3 and _maxStar = 5, icons 3 and 4 are dimmed.
            for (int i = _star; i < _maxStar; i++)
            {
                if (frameComponents.rareStarIcons[i] == null)
                {
                    frameComponents.rareStarIcons[i] = ResourcesManager.PrefabLoader.Load<RareStarIcon>(ResourcesManager.PrefabLoader.ID.CardViewRareStar_Prefab);
                    
                    frameComponents.rareStarIcons[i].transform.parent = frameComponents.rareStarContainer_T;
                    frameComponents.rareStarIcons[i].transform.localPosition = new Vector3(30 * i, 0.0f, 0.0f);
                    frameComponents.rareStarIcons[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
                frameComponents.rareStarIcons[i].effectFlash_PS.startDelay = 0.0f;
                frameComponents.rareStarIcons[i].effectBright_PS.startDelay = 0.0f;
                frameComponents.rareStarIcons[i].SetRare(0);
                var sprite = frameComponents.rareStarIcons[i].GetComponent<tk2dSprite>();
                if (sprite != null)
                {
                    // Dark grey with full alpha keeps the unlit star visible as an empty slot; lit
                    // stars are reset to white above, so a reused icon switches cleanly between
                    // states.
                    sprite.color = new Color(0.15f, 0.15f, 0.15f, 1.0f);
                }
            }
        }
    }

    int _bonus
    {
        set
        {
            if (value > 0)
            { 
            }
        }
    }

    /// <summary>
    /// Positions the frame pieces relative to the screen safe area and builds the translucent skill
    /// panel once; the _card setter calls it on every Setup, so steps after the one-time block must
    /// give the same result when repeated.
    /// </summary>
    private void SetRatio()
    {
        // Anchors the bottom golden frame at the safe-area centre x, raised from the safe-area
        // bottom by the header/footer gap, keeping its own z.
        goldenFrameBot.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, Common.SCREEN_SAFE_AREA_BOTTOM + Common.GetHeaderFooterGapBufferHeight(), goldenFrameBot.transform.position.z);

        // Background height is the configured height minus four header/footer gaps and the golden
        // frame buffer; the width stays at the configured value.
        cardInfoBackground_Mesh.dimensions = new Vector2(this.cardInfoBackgroundScaleX, (this.cardInfoBackgroundScaleY - Common.GetHeaderFooterGapBufferHeight() * 4.0f - Common.GOLDEN_FRAME_BUFFER_HEIGHT));

        // The tk2d sliced sprite takes borders as fractions of its size, hence each border value
        // divided by the matching scale.
        cardInfoBackground_Mesh.SetBorder(left / cardInfoBackgroundScaleX, bottom / cardInfoBackgroundScaleY, right / cardInfoBackgroundScaleX, top / cardInfoBackgroundScaleY);
        
        // This block runs only while tmpGO is null; the skillBG_Bot nudge and reparenting inside
        // it would add the offset again on each call if it ran more than once.
        if (tmpGO == null)
        {
            // Moves skillBG_Bot by a quarter of the golden frame sprite's height before it is
            // reparented under the background.
            skillBG_Bot.localPosition = new Vector3(skillBG_Bot.localPosition.x, skillBG_Bot.localPosition.y + goldenFrame_Sprite.GetBounds().size.y * 0.25f, skillBG_Bot.localPosition.z);
            skillBG_Bot.parent = ((tk2dBaseSprite)cardInfoBackground_Mesh).gameObject.transform;

            // The quad spans from (0,0) to the local offset between the two skill background
            // markers; for markers 300 across and -200 down, the vertices are (0,-200), (0,0),
            // (300,0) and (300,-200).
            Float4 quadRect = new Float4(0.0f, 0.0f, skillBG_Bot.localPosition.x - skillBG_Top.localPosition.x, skillBG_Bot.localPosition.y - skillBG_Top.localPosition.y);
            Vector3[] vertices = new Vector3[4] 
            {
                new Vector3(quadRect.x, quadRect.w, 0.0f),
                new Vector3(quadRect.x, quadRect.y, 0.0f),
                new Vector3(quadRect.z, quadRect.y, 0.0f),
                new Vector3(quadRect.z, quadRect.w, 0.0f)
            };
            // Two triangles share vertices 0 and 2 to cover the rectangle; all four vertex colours
            // are black at 0.7 alpha, drawn through the Custom/VertexColor shader.
            int[] triangles = new int[6] { 0, 1, 2, 0, 2, 3 };
            Color[] colors = new Color[4] 
            {
                new Color(0.0f, 0.0f, 0.0f, 0.7f),
                new Color(0.0f, 0.0f, 0.0f, 0.7f),
                new Color(0.0f, 0.0f, 0.0f, 0.7f),
                new Color(0.0f, 0.0f, 0.0f, 0.7f)
            };

            tmpMesh = new Mesh();
            tmpMesh.vertices = vertices;
            tmpMesh.colors = colors;
            tmpMesh.triangles = triangles;
            tmpGO = new GameObject();
            tmpGO.AddComponent<MeshFilter>().mesh = tmpMesh;

            tmpR = tmpGO.AddComponent<MeshRenderer>();
            tmpR.material.shader = Shader.Find("Custom/VertexColor");
        }

        // #8910
        tmpGO.transform.parent = ((tk2dBaseSprite)cardInfoBackground_Mesh).gameObject.transform.parent;
        // Places the panel beside the background and puts its origin on skillBG_Top, which matches
        // the quad's (0,0) corner.
        tmpGO.transform.position = skillBG_Top.position;
        tmpGO.transform.localScale = Vector3.one;
        // Resets to the safe-area centre in world space first, so the following local +2.24 x
        // offset starts from a fixed point and does not pile up across repeated calls.
        skill_Midpoint.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, Common.SCREEN_SAFE_AREA_CENTER_Y, skill_Midpoint.position.z);
        // The mesh bounds centre y is half the quad height, so the midpoint marker lands halfway
        // between the top marker and the bottom of the panel.
        skill_Midpoint.localPosition = new Vector3(skill_Midpoint.localPosition.x + 2.24f, skillBG_Top.localPosition.y + tmpMesh.bounds.center.y, skill_Midpoint.localPosition.z);
        // The bottom area follows the midpoint's world y, then rises by half of the midpoint
        // sprite's half-height.
        bottomArea.position = new Vector3(bottomArea.position.x, skill_Midpoint.position.y, bottomArea.position.z);
        bottomArea.localPosition = new Vector3(bottomArea.localPosition.x, bottomArea.localPosition.y + skill_Midpoint.gameObject.GetComponent<tk2dSprite>().GetBounds().extents.y / 2.0f, bottomArea.localPosition.z);
        // The monster ID label's parent is aligned vertically with the bottom golden frame placed
        // above.
        frameComponents.monsterID_TC.gameObject.transform.parent.position = new Vector3(frameComponents.monsterID_TC.gameObject.transform.parent.position.x, goldenFrameBot.transform.position.y, frameComponents.monsterID_TC.gameObject.transform.parent.position.z);

        BoxCollider areaCollider = frameComponents.skillDescription_TC.GetComponent<BoxCollider>();
        // Collider height is the absolute value of half the world distance between the two skill
        // markers plus the top edge of the midpoint sprite's bounds.
        areaCollider.size = new Vector3(areaCollider.size.x, Mathf.Abs((skillBG_Bot.position.y - skillBG_Top.position.y) / 2.0f + skill_Midpoint.GetComponent<tk2dSprite>().GetBounds().max.y), 0.0f);
        // A centre at (width/2, -height/2) makes the box start at the object's origin and extend
        // right and downward over the description text.
        areaCollider.center = new Vector3(areaCollider.size.x / 2.0f, areaCollider.size.y / -2.0f, 0.0f);
        // The active skill mask is set to the midpoint height and then lifted by the midpoint
        // sprite's half-height.
        frameComponents.skillBotMask.transform.position = new Vector3(frameComponents.skillBotMask.transform.position.x, skill_Midpoint.position.y, frameComponents.skillBotMask.transform.position.z);
        frameComponents.skillBotMask.transform.localPosition = new Vector3(frameComponents.skillBotMask.transform.localPosition.x, frameComponents.skillBotMask.transform.localPosition.y + skill_Midpoint.gameObject.GetComponent<tk2dSprite>().GetBounds().extents.y, frameComponents.skillBotMask.transform.localPosition.z);

        // #8910
        frameComponents.leaderBotMask.transform.position = new Vector3(frameComponents.leaderBotMask.transform.position.x, skillBG_Bot.position.y, frameComponents.leaderBotMask.transform.position.z);

        // The leader skill description gets a collider with the same size and anchoring as the
        // active skill description.
        areaCollider = frameComponents.leaderSkillDescription_TC.GetComponent<BoxCollider>();
        areaCollider.size = new Vector3(areaCollider.size.x, Mathf.Abs((skillBG_Bot.position.y - skillBG_Top.position.y) / 2.0f + skill_Midpoint.GetComponent<tk2dSprite>().GetBounds().max.y), 0.0f);
        areaCollider.center = new Vector3(areaCollider.size.x / 2.0f, areaCollider.size.y / -2.0f, 0.0f);

        frameComponents.leaderBotMask.transform.position = new Vector3(frameComponents.leaderBotMask.transform.position.x, skillBG_Bot.position.y, frameComponents.leaderBotMask.transform.position.z);
    }

    // #7863
    public void SetUpCardData(Card card)
    {
        // Writes cost and HP/attack/recover and colours stats that exceed their base values; the
        // yellow here is the same highlight used by the skill methods.
        Color color = new Color(1.0f, 1.0f, 0.0f);
        // This suffix is built with the TRANSPARENT config colour and appended to both states of
        // each stat toggle; for bonusPercentage 0.2 it reads "(+20.0%)", with one decimal from the
        // "0.0" format.
        string bonusText = Common.ColorText (" <b><size=18>(+"+ (card.bonusPercentage * 100.0f).ToString("0.0") +"%)</size></b>", Core.Config.COLOR.TRANSPARENT);
        // Cost
        string label = Locale.t ("LABEL_10");
        string text = Locale.t ("LABEL_177");
        // With a cost bonus, both the cost and its label alternate between two texts through
        // TextToggle; otherwise they show fixed text at set sizes.
        if (card.bonus > 0)
        {
            PresetAnimation.TextToggle.Start(frameComponents.cost_TC, card.size.ToString(), Common.ColorText ("<i>+" + card.bonus + "</i>", new Color (1.0f, 1.0f, 1.0f)));
            PresetAnimation.TextToggle.Start(frameComponents.costLabel_TC, label, text);
        }
        else
        {
            frameComponents.costLabel_TC.textmesh.characterSize = (int)SPACE_FONT_SIZE;
            frameComponents.costLabel_TC.Text = label;
            frameComponents.cost_TC.textmesh.characterSize = TITLE_FONT_SIZE;
            frameComponents.cost_TC.Text = card.size.ToString();
        }

        frameComponents.hp_TC.textmesh.characterSize = TITLE_FONT_SIZE;
        frameComponents.attack_TC.textmesh.characterSize = TITLE_FONT_SIZE;
        frameComponents.recover_TC.textmesh.characterSize = TITLE_FONT_SIZE;
        frameComponents.hpBonus_TC.textmesh.characterSize = TITLE_FONT_SIZE;
        frameComponents.attackBonus_TC.textmesh.characterSize = TITLE_FONT_SIZE;
        frameComponents.recoverBonus_TC.textmesh.characterSize = TITLE_FONT_SIZE;

        switch (cardViewType)
        {
            case CardView.CardViewType.NORMAL:
            default:
                // In NORMAL view, a positive card bonus makes each stat alternate between its
                // total and the increase over base; with HP 1200 and base HP 1000, the two states
                // show 1200 and "+200".
                if (card.bonus > 0)
                {
                    PresetAnimation.TextToggle.Start(frameComponents.hp_TC, card.HP + bonusText, Common.ColorText ("+"+ (card.HP - card.baseHP) +"", Core.Config.COLOR.CARD_BONUS) + bonusText);
                    PresetAnimation.TextToggle.Start(frameComponents.attack_TC, card.attack + bonusText, Common.ColorText ("+" + (card.attack - card.baseAttack) + "", Core.Config.COLOR.CARD_BONUS) + bonusText);
                    PresetAnimation.TextToggle.Start(frameComponents.recover_TC, card.recover + bonusText, Common.ColorText ("+" + (card.recover - card.baseRecover) + "", Core.Config.COLOR.CARD_BONUS) + bonusText);

                    // After the toggles have started, the suffix is rebuilt in CARD_BONUS colour
                    // and shown in the separate bonus fields.
                    bonusText = Common.ColorText (" <b><size=18>(+" + (card.bonusPercentage * 100.0f).ToString("0.0") + "%)</size></b>", Core.Config.COLOR.CARD_BONUS);
                    frameComponents.hpBonus_TC.Text = bonusText;
                    frameComponents.attackBonus_TC.Text = bonusText;
                    frameComponents.recoverBonus_TC.Text = bonusText;
                }
                else
                {
                    frameComponents.hp_TC.Text = card.HP + "";
                    frameComponents.attack_TC.Text = card.attack + "";
                    frameComponents.recover_TC.Text = card.recover + "";

                    frameComponents.hpBonus_TC.Text = string.Empty;
                    frameComponents.attackBonus_TC.Text = string.Empty;
                    frameComponents.recoverBonus_TC.Text = string.Empty;
                }
                
                // Any stat above its base is recoloured yellow using whatever text is currently in
                // the field.
                if (card.HP > card.baseHP)
                    frameComponents.hp_TC.SetColorText(frameComponents.hp_TC.Text, color);
                if (card.attack > card.baseAttack)
                    frameComponents.attack_TC.SetColorText(frameComponents.attack_TC.Text, color);
                if (card.recover > card.baseRecover)
                    frameComponents.recover_TC.SetColorText(frameComponents.recover_TC.Text, color);
                break;
            // Arena stats come from ArenaManager by monster id and level; each ref flag reports
            // whether the value was changed, which picks yellow or white.
            case CardView.CardViewType.ARENA:
                bool isHPChanged = false;
                bool isAttackChanged = false;
                bool isRecoverChanged = false;

                frameComponents.hp_TC.Text = "" + ArenaManager.GetInstance().GetAttackCardHP(card.monsterId, card.level, ref isHPChanged);
                frameComponents.attack_TC.Text = "" + ArenaManager.GetInstance().GetAttackCardAttack(card.monsterId, card.level, ref isAttackChanged);
                frameComponents.recover_TC.Text = "" + ArenaManager.GetInstance().GetAttackCardRecover(card.monsterId, card.level, ref isRecoverChanged);
                frameComponents.hpBonus_TC.Text = string.Empty;
                frameComponents.attackBonus_TC.Text = string.Empty;
                frameComponents.recoverBonus_TC.Text = string.Empty;

                if (isHPChanged)
                    frameComponents.hp_TC.SetColorText(color);
                else
                    frameComponents.hp_TC.SetColorText(Color.white);

                if (isAttackChanged)
                    frameComponents.attack_TC.SetColorText(color);
                else
                    frameComponents.attack_TC.SetColorText(Color.white);

                if (isRecoverChanged)
                    frameComponents.recover_TC.SetColorText(color);
                else
                    frameComponents.recover_TC.SetColorText(Color.white);

                break;
        }
    }

    // #7986 issue
    public void SetLeaderBossSkillInfo(Card card, bool isLeaderSkill = true)
    {
        // The leader branch shows the card's own leader skill; the false branch shows the arena
        // boss description for the card's monster under a fixed title.
        if (isLeaderSkill)
        {
            Color color = new Color(1.0f, 1.0f, 0.0f);

            frameComponents.leaderSkillName_TC.textmesh.characterSize = TITLE_FONT_SIZE;
            frameComponents.leaderSkillName_TC.Text = card.leaderSkill.name;
            frameComponents.en_LeaderSkillName.gameObject.SetActive(false);
            frameComponents.leaderSkillDescription_TC.text_TC.textmesh.characterSize = DESCRIPTION_FONT_SIZE;
            // issue #8910 only use legacy battle effect
            frameComponents.leaderSkillDescription_TC.Setup(card.leaderSkill.description, true, false);

            
            if(card.HasLeaderSkillChanged())
                frameComponents.leaderSkillName_TC.SetColorText(frameComponents.leaderSkillName_TC.Text, color);
        }
        else
        {
            // Rank falls back to 1 unless a user card has an arena user to read from, or the
            // selected floor has a master rank above zero.
            int rank = 1;

            if (card.isUserCard && ArenaManager.GetInstance().arenaUser != null)
            {
                rank = ArenaManager.GetInstance().arenaUser.rank;
            }
            else if (ArenaManager.GetInstance().selectedArenaFloor != null
                   && ArenaManager.GetInstance().selectedArenaFloor.masterRank > 0)
            {
                rank = ArenaManager.GetInstance().selectedArenaFloor.masterRank;
            }
            
            // The description is looked up under a locale key built from "BOSS_DESC_" and the
            // enemy attribute id for this monster and rank.
            string message = Locale.t("BOSS_DESC_" + ArenaManager.GetInstance().GetEnemyAttributeIDByMonsterID(card.monsterId, rank));
            frameComponents.leaderSkillName_TC.textmesh.characterSize = TITLE_FONT_SIZE;
            frameComponents.leaderSkillName_TC.Text = Locale.t("LABEL_1209");
            frameComponents.en_LeaderSkillName.gameObject.SetActive(false);
            frameComponents.leaderSkillDescription_TC.text_TC.textmesh.characterSize = DESCRIPTION_FONT_SIZE;
            // issue #8910 only use legacy battle effect
            frameComponents.leaderSkillDescription_TC.Setup(message, true, false);
        }
    }

    /// <summary>
    /// Shows one active skill in the skill panel and, where arena rules apply, its combat value
    /// cost; mergeSkillInfo switches slots other than 0 to the merged skill.
    /// </summary>
    public void SetSkillInfo(Card card, int skillIndex, Game.MergeSkillInfo mergeSkillInfo = null)
    {
        NormalSkill normalSkill = null;
        string desc = string.Empty;
        bool isMergeSkill = false;

        // Without merge info, the skill at skillIndex is used. With merge info, index 0 still uses
        // the card's first skill, and any other index uses the merged skill with its replacement
        // description.
        if (mergeSkillInfo == null)
        {
            normalSkill = card.normalSkillWithIndex(skillIndex);
            desc = normalSkill.description;
        }
        else
        {
            if (skillIndex == 0)
            {
                normalSkill = card.normalSkillWithIndex(skillIndex);
                desc = normalSkill.description;
            }
            else
            {
                normalSkill = mergeSkillInfo.mergeSkill;
                desc = mergeSkillInfo.newDescription;
                isMergeSkill = true;
            }
        }

        Color color = new Color(1.0f, 1.0f, 0.0f);
        frameComponents.skillName_TC.textmesh.characterSize = TITLE_FONT_SIZE;
        frameComponents.skillName_TC.Text = normalSkill.name;
        frameComponents.en_ActiveSkillName.gameObject.SetActive(false);
        frameComponents.skillDescription_TC.text_TC.textmesh.characterSize = DESCRIPTION_FONT_SIZE;
        // issue #8910 only use legacy battle effect
        frameComponents.skillDescription_TC.Setup(desc, true, false);
        frameComponents.skillCD_TC.textmesh.characterSize = SPACE_FONT_SIZE;
        // MP skills show mpCost under LABEL_1091; every other skill type shows cooldown under
        // LABEL_65.
        if (normalSkill.skillType == NormalSkill.SkillType.MP)
        {
            frameComponents.skillCD_TC.Text = "<b>" + normalSkill.mpCost + "</b>";
            frameComponents.skillCDTitle_TC.Text = Locale.t("LABEL_1091");
        }
        else
        {
            frameComponents.skillCD_TC.Text = "<b>" + normalSkill.cooldown + "</b>";
            frameComponents.skillCDTitle_TC.Text = Locale.t("LABEL_65");
        }

        frameComponents.skillLv_TC.textmesh.characterSize = CD_FONT_SIZE;
        // A level at or above maxLevel shows the localized max label (the same LABEL_67 used for
        // card level) instead of a number.
        if (normalSkill.level >= normalSkill.maxLevel)
        {
            frameComponents.skillLv_TC.SetColorText(Locale.t("LABEL_67"));
        }
        else
        {
            frameComponents.skillLv_TC.Text = "<b>" + normalSkill.level + "</b>";
        }
      
        // Yellow marks a cooldown below the skill's base; a second yellow check marks the name
        // when the card reports this skill as changed.
        if (normalSkill.cooldown < normalSkill.baseCoolDown)
            frameComponents.skillCD_TC.SetColorText(frameComponents.skillCD_TC.Text, color);

        if (card.HasNormalSkillChanged(normalSkill))
            frameComponents.skillName_TC.SetColorText(frameComponents.skillName_TC.Text, color);

        // issue #7536 added for arena
        if (isMergeSkill)
        {
            // A merged skill always shows ArenaManager's stored merge cost; a non-merged skill
            // updates the cost only for an arena-available attack card, and otherwise the previous
            // text stays.
            frameComponents.combatValueCost.Text = ArenaManager.GetInstance().megreMonsterCombatValueCost.ToString();
        }
        else if (isArenaAvailable && isArenaAttackCard)
        {
            // issue #7536 added for arena
            // SKILL_MP
            if (card.isMPSystem)
            {
                // The cost input is chosen by card.isMPSystem rather than by the skill type
                // checked above: mpCost for MP-system cards, otherwise cooldown.
                frameComponents.combatValueCost.Text = ArenaManager.GetInstance().GetAttackCardCombatValueCostBySkillMP(normalSkill.mpCost).ToString();
            }
            else
            {
                frameComponents.combatValueCost.Text = ArenaManager.GetInstance().GetAttackCardCombatValueCostBySkillMP(normalSkill.cooldown).ToString();
            }
        }
    }

    // issue #7536 added for arena
    public void SetDoubleSkillInfo(Card card)
    {
        // Shows a two-skill card as one entry: combined name and description, with cost, cooldown,
        // level and highlights taken from the first skill only.
        NormalSkill skill1 = card.normalSkillWithIndex(0);
        NormalSkill skill2 = card.normalSkillWithIndex(1);

        string desc = string.Empty;
        // LABEL_878 is a template whose @desc1 and @desc2 placeholders receive the two skill
        // descriptions.
        desc = Locale.t("LABEL_878",
                         "@desc1", skill1.description,
                         "@desc2", skill2.description);

        Color color = new Color(1.0f, 1.0f, 0.0f);
        frameComponents.skillName_TC.textmesh.characterSize = TITLE_FONT_SIZE;
        // The combined name uses a locale key built from both skill ids, such as NORMAL_12_34 for
        // ids 12 and 34.
        frameComponents.skillName_TC.Text = Locale.t("NORMAL_" + skill1.skillId + "_" + skill2.skillId);
        frameComponents.en_ActiveSkillName.gameObject.SetActive(false);
        frameComponents.skillDescription_TC.text_TC.textmesh.characterSize = DESCRIPTION_FONT_SIZE;
        // issue #8910 only use legacy battle effect
        frameComponents.skillDescription_TC.Setup(desc, true, false);

        if (skill1.skillType == NormalSkill.SkillType.MP)
        {
            frameComponents.skillCD_TC.Text = "<b>" + skill1.mpCost + "</b>";
            frameComponents.skillCDTitle_TC.Text = Locale.t("LABEL_1091");
        }
        else
        {
            frameComponents.skillCD_TC.Text = "<b>" + skill1.cooldown + "</b>";
            frameComponents.skillCDTitle_TC.Text = Locale.t("LABEL_65");
        }

        if (skill1.level >= skill1.maxLevel)
        {
            frameComponents.skillLv_TC.SetColorText(Locale.t("LABEL_67"));
        }
        else
        {
            frameComponents.skillLv_TC.Text = "<b>" + skill1.level + "</b>";
        }
       
        if (skill1.cooldown < skill1.baseCoolDown)
            frameComponents.skillCD_TC.SetColorText(frameComponents.skillCD_TC.Text, color);

        if (card.HasNormalSkillChanged(skill1))
            frameComponents.skillName_TC.SetColorText(frameComponents.skillName_TC.Text, color);

        if (isArenaAvailable && isArenaAttackCard)
        {
            // issue #7536 added for arena
            // SKILL_MP
            if (card.isMPSystem)
            {
                frameComponents.combatValueCost.Text = ArenaManager.GetInstance().GetAttackCardCombatValueCostBySkillMP(skill1.mpCost).ToString();
            }
            else
            {
                frameComponents.combatValueCost.Text = ArenaManager.GetInstance().GetAttackCardCombatValueCostBySkillMP(skill1.cooldown).ToString();
            }
        }
    }

    /// <summary>
    /// Applies a whole card to the frame; setters run in an order where _maxLevel comes before
    /// _level, and _star and _maxStar come before _rare.
    /// </summary>
    Card _card
    {
        set
        {
            // Runs first because it can raise the card to its max values, and every field read
            // below must see the raised card.
            SetGalleryAllMax(value);

            _element = value.element;
            _maxLevel = value.maxLevel;
            _level = value.level;
            _star = value.star;
            _maxStar = value.maxStar;
            _rare = value.rare;

            string cardName = value.name;
            RefineSystem.levelIconController(value, frameComponents.refineLevelSprite);

            frameComponents.monsterID_TC.Text = value.monsterIdName;

            // Name width is 460 and narrows to 400 when the card has a reference, presumably to
            // leave room for another element; the shown code only changes the width.
            float width = 460f;

            if(value.haveReference) 
            {
                width = 400f;
            }

            frameComponents.name_TC.text_TC.textmesh.characterSize = (int)MONSTER_NAME_FONT_SIZE;
            frameComponents.name_TC.Setup(cardName, width);
            //Fix defect id 4441
            // issue #6818 change the threshold from 398 to 460f
            if (Common.GetAccurateBoundWidth(frameComponents.name_TC.text_TM) > 460f &&
                Common.GetAccurateBoundWidth(frameComponents.name_TC.text_TM) <= 500f &&
                !value.haveReference)
            {
                // A name measuring between 460 and 500 wide, on a card without a reference, is
                // shrunk uniformly to 460 and made non-scrolling; 480 wide gives a scale of
                // 460/480 ≈ 0.958.
                frameComponents.name_TC.text_TC.transform.localScale = (460f / Common.GetAccurateBoundWidth(frameComponents.name_TC.text_TM)) * Vector3.one;
                frameComponents.name_TC.SetScrollable(false);
            }

            // issue #7764
            frameComponents.hpTitle_TC.textmesh.characterSize = TITLE_FONT_SIZE;
            frameComponents.attackTitle_TC.textmesh.characterSize = TITLE_FONT_SIZE;
            frameComponents.recoverTitle_TC.textmesh.characterSize = TITLE_FONT_SIZE;
            frameComponents.racialTitle_TC.textmesh.characterSize = TITLE_FONT_SIZE;

            frameComponents.hpTitle_TC.Text = Locale.t("LABEL_14");
            frameComponents.attackTitle_TC.Text = Locale.t("LABEL_13");
            frameComponents.recoverTitle_TC.Text = Locale.t("LABEL_12");
            frameComponents.racialTitle_TC.Text = Locale.t("MENU_64");

            frameComponents.racial_TC.textmesh.characterSize = TITLE_FONT_SIZE;
            frameComponents.racial_TC.Text = value.typeName + "";
            frameComponents.race_Sprite.SetSprite(Common.Race2SmallSprite(value.type));

            // The race text turns yellow when the type name matches either of two localized
            // labels.
            if (value.typeName == Locale.t("LABEL_97") || value.typeName == Locale.t("LABEL_98"))
            {
                frameComponents.racial_TC.SetColorText(Color.yellow);
            }

            // Layout runs before the text setters, so the description colliders and masks are
            // sized from the freshly placed skill markers.
            SetRatio();
            // issue #7863
            SetUpCardData(value);

            // upon intial, display base skill
            SetLeaderBossSkillInfo(value);
            // issue #7885, set skill info

            isMultiSkillOption = value.isMultiSkillOption;

            // The card's multi-skill flag picks the combined two-skill view; otherwise skill 0 is
            // shown with no merge info.
            if (isMultiSkillOption)
            {
                SetDoubleSkillInfo(value);
            }
            else
            {
                SetSkillInfo(value, 0);
            }

            // The experience bar is shown only for non-gallery cards below max level; gallery
            // cards and max-level cards hide its parent.
            if (!value.isGalleryCard &&
                 value.level != value.maxLevel)
            {
                frameComponents.expBar.AlphaChange(1.0f);
                frameComponents.expBar.transform.parent.gameObject.SetActive(true);

                float percent = 0;
                // Progress is current-level experience over the level's max, with a max of 0
                // treated as 1 to avoid division by zero; 150 of 600 gives 0.25.
                percent = (float)value.currentLevelExp / (value.currentLevelMaxExp == 0 ? 1 : value.currentLevelMaxExp);

                // Only negative values are clamped, to 0; nothing here caps the upper end.
                if (percent < 0)
                    percent = 0;

                frameComponents.expBar.Setup(frameComponents.expBar.transform.parent,
                                             new Rect(24, 10, 462, 22),
                                             new Vector2(510, 42));

                frameComponents.expBar.ChangeTo(percent * 100.0f, false, 0.4f);

                // The percentage is truncated to an int, so 0.25 shows "25%" and 0.999 shows
                // "99%"; the bar animates to the same value over 0.4 seconds.
                frameComponents.expPercent_TC.Text = "<b>" + (int)(percent * 100) + "%</b>";
            }
            else
            {
                frameComponents.expBar.transform.parent.gameObject.SetActive(false);
            }

            // issue #2317
            if(!Game.tutorialMode)
            {
                // in case object reference is null
                {
                    if (frameComponents.monsterCount_GO != null)
                    {
                        // Counts inventory cards that share this card's monster id; a positive
                        // count is shown in white, and zero hides the counter.
                        var count = Game.runtimeData.user.inventory.FindCards(value.monsterId).Count;

                        if (count > 0)
                        {
                            frameComponents.monsterCount_GO.SetActive(true);
                            frameComponents.monsterCount.SetColorText(count.ToString(), Color.white);
                        }
                        else
                        {
                            frameComponents.monsterCount_GO.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                // in case object reference is null
                if (frameComponents.monsterCount_GO != null)
                {
                    // In tutorial mode the counter is always hidden, with the same null check on
                    // its GameObject.
                    frameComponents.monsterCount_GO.SetActive(false);
                }
            }

        }
    }

    /// <summary>
    /// Changes the card only in the preferences gallery view, for a card not owned by the user
    /// whose monster id is in the user's collected set; the card object itself is modified through
    /// SetAllMax.
    /// </summary>
    public void SetGalleryAllMax(Card card)
    {
        if (ViewController.currentView.viewIdentifier == ViewIndex.PREFERENCES_GALLERY)
        {
            if (card.isUserCard == false)
            {
                if(Game.runtimeData.user.collectedMonsterIds.Contains(card.monsterId))                    
                {
                    card.SetAllMax();
                }
            }
        }
    }

	/// <summary>
	/// Public entry point; assigning the property runs the whole update in the _card setter,
	/// including layout.
	/// </summary>
	public void Setup(Card card)
    {   
        _card = card;
    }
    #endregion
}
