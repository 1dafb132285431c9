/*
 * Builds a preview of a planned card upgrade: from the target card and its sacrifice slots it sums
 * the exp gain and bonus, builds a projected card at the resulting level, and fills level, exp and
 * HP/ATK/RCV labels with before and after values. Setup does all the work in one pass;
 * SetNeedExpText is called from Setup and again from the swap button, reading the card, _newCard
 * and _gainExp fields Setup leaves behind. UpgradeCardInformation is a plain snapshot of a card's
 * level, exp, stats and skill levels, built from explicit values or straight from a card.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeInformation_Prefab : ContainerObject
{
	GridViewDataCardIcon gvdci;
	private CardIcon _cardicon;
	public Transform cardIconRoot;

	Card card;
	
	public GameObject textureObj;
	public TextContent predict_title_TC;
	
	public TextContent lv_title_TC;
	public TextContent lv_origin_data_TC;
	public TextContent lv_origin_max_data_TC;
	public TextContent lv_new_data_TC;
	public TextContent lv_new_max_data_TC;
	
	public TextContent hp_title_TC;
	public TextContent hp_data_TC;
	public TextContent hp_new_data_TC;
	public TextContent hp_plus_data_TC;
	
	public TextContent atk_title_TC;
	public TextContent atk_data_TC;
	public TextContent atk_new_data_TC;
	public TextContent atk_plus_data_TC;
	
	public TextContent recover_title_TC;
	public TextContent recover_data_TC;
	public TextContent recover_new_data_TC;
	public TextContent recover_plus_data_TC;

    public TextContent gainExp_data_TC;
	
	public TextContent newLv_title_TC;
	
	public TextContent nextLvRemain_title_TC;
	public TextContent nextLvRemain_data_TC;
	
	public TextContent accumLv_title_TC;
	public TextContent accumLv_data_TC;

    /// <summary>
    /// Projected state after the merge: _newCard is a new Card at the level reached by the summed
    /// exp, _newLv its level, _gainExp and _gainBouns the summed exp and bonus from all sacrifices.
    /// </summary>
    Card _newCard;
    int _newLv;
    int _gainExp;
    int _gainBouns;

    public Transform expBarContainer_T;
    public UpgradeExpBar expBar;

    public Button swapExpDisplayBtn;

    public void Init()
    {
        
    }

    /// <summary>
    /// Expects sacrifices to have at least MAX_MONSTER_UPGRADE_SACRIFIES slots, with empty slots
    /// left null; every label is rewritten on each call.
    /// </summary>
    public void Setup(Card in_card, Card[] sacrifices)
    {
        Init();

        card = in_card;

        // Loads a card icon and attaches it under cardIconRoot at the local origin with unit
        // scale, so its placement follows the root.
        gvdci = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
        gvdci.transform.parent = cardIconRoot;
        gvdci.transform.localPosition = Vector3.zero;
        gvdci.transform.localScale = Vector3.one;
        gvdci.Setup();

        DataCardIcon iconData = new DataCardIcon(in_card);
        // The init action hides the icon's upgrade-bonus marker and shows the card level as its
        // bottom text.
        iconData.SetInitAction(
            (DataCardIcon data, GridViewDataCardIcon prefab) => {
                prefab.addOn.upgradeBonus_GO.SetActive(false);        
                prefab.addOn.BotText_TC.gameObject.SetActive(true);
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
            }
        );
        gvdci.Init(iconData);
        gvdci.onTap = gvdci.LongTap;

        _gainExp = 0;
        _gainBouns = 0;
        // A per-material override wins when positive, else the sacrifice's predicted exp is used;
        // e.g. override 0 and predicted 500 adds 500, override 800 adds 800.
        for (int i = 0; i < Core.Config.MAX_MONSTER_UPGRADE_SACRIFIES; i++)
        {
            if (sacrifices[i] != null)
            {
                int gainExp = Game.GetMaterialMergeOverride(sacrifices[i].monsterId, card);
                _gainExp += gainExp > 0 ? gainExp : sacrifices[i].predictedMergeExp;
                _gainBouns += sacrifices[i].bonus;

                // Bonus flags add 1, 2 or 3 on top of the sacrifice's own bonus; other flag values
                // add nothing.
                switch (sacrifices[i].flags)
                {
                case Monster.Flag.BONUS_INC_1: 
                    _gainBouns += 1; 
                    break;
                case Monster.Flag.BONUS_INC_2: 
                    _gainBouns += 2; 
                    break;
                case Monster.Flag.BONUS_INC_3: 
                    _gainBouns += 3; 
                    break;
                }
            }
        }

        // Inside this foreach, card is the sacrifice and shadows the field; after the loop card is
        // the upgrade target again.
        var monsterids = new List<int>();
        if (sacrifices != null)
        {
            foreach (var card in sacrifices)
            {
                if (card != null)
                {
                    monsterids.Add(card.monsterId);
                }
            }
        }

        // The set bonus is computed once from all non-null sacrifice ids and added on top of the
        // per-sacrifice sum.
        int bonusexp = Game.GetMaterialMergeBonus(monsterids, card);

        _gainExp += bonusexp;

        // The level comes from ExpToLevel on old exp plus gain; skill level, soul, refine and both
        // skins are carried over so stats differ only by level.
        _newCard = new Card(card.monsterId, card.ExpToLevel(card.exp + _gainExp), card.skillLevel, card.soul, card.refineLevel, card.skinId, 0, false, card.skinId2);
		
		_newCard.exp = card.exp + _gainExp;
        _newCard.bonus = card.bonus + _gainBouns;
        _newLv = _newCard.level;

        lv_origin_max_data_TC.Text = "/"+card.maxLevel;
        lv_origin_data_TC.Text = card.level.ToString();
        // Right-aligns the current level against its "/max" label with a 6-unit gap; e.g. max
        // label at x=100 and 30 wide puts the level at x=64.
        lv_origin_data_TC.transform.localPosition = new Vector3(lv_origin_max_data_TC.transform.localPosition.x - (lv_origin_max_data_TC.renderer.bounds.size.x + 6f), lv_origin_data_TC.transform.localPosition.y, lv_origin_data_TC.transform.localPosition.z);

        lv_new_max_data_TC.Text = "/" + card.maxLevel;
        lv_new_data_TC.Text = _newCard.level.ToString();
        lv_new_data_TC.transform.localPosition = new Vector3(lv_new_max_data_TC.transform.localPosition.x - (lv_new_max_data_TC.renderer.bounds.size.x + 6f), lv_new_data_TC.transform.localPosition.y, lv_new_data_TC.transform.localPosition.z);

        if (_newLv > card.level)
            lv_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
        else
            lv_new_data_TC.removeSharedMaterial();
        
        newLv_title_TC.Text = Locale.t("LABEL_18_1", "@num", _newCard.levelString);

        // The title also turns green when the projection reaches max level, even with no level
        // gain.
        if (_newLv > card.level || _newLv >= card.maxLevel)
            newLv_title_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
        else
            newLv_title_TC.removeSharedMaterial();

        // The guild variant adds the guild merge bonus to the text only when there is a guild, a
        // positive gain and a positive bonus; it does not change _gainExp.
        if (Game.runtimeData.user.guild != null && _gainExp > 0 && Game.runtimeData.user.guild.userMergeBonus > 0)
        {
            gainExp_data_TC.Text = "+" + Locale.t("LABEL_806_1", "@num1", Common.number(_gainExp), "@num2", Game.runtimeData.user.guild.userMergeBonus);
        }
        else
        {
            gainExp_data_TC.Text = "+" + Locale.t("LABEL_806", "@num1", Common.number(_gainExp));
        }

        if (_gainExp > 0)
            gainExp_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
        else
            gainExp_data_TC.removeSharedMaterial();

        // SetExp gets both exp fractions within their own levels plus whether a level was gained;
        // e.g. 30 of 120 gives 0.25.
        expBar.Setup(expBarContainer_T, new Rect(24, 10, 392, 22), new Vector2(440, 42));
        expBar.SetExp((float)card.currentLevelExp / (float)card.currentLevelMaxExp, (float)_newCard.currentLevelExp / (float)_newCard.currentLevelMaxExp, _newLv > card.level);

        // At max level, before or after, the remaining-exp row and its swap button are hidden.
        if (card.level >= card.maxLevel || _newLv >= _newCard.maxLevel)
        {
            nextLvRemain_data_TC.gameObject.SetActive(false);
            nextLvRemain_title_TC.gameObject.SetActive(false);
            swapExpDisplayBtn.gameObject.SetActive(false);
        }
        else
        {
            nextLvRemain_data_TC.gameObject.SetActive(true);
            nextLvRemain_title_TC.gameObject.SetActive(true);
            if (!Game.tutorialMode)
            {
                swapExpDisplayBtn.gameObject.SetActive(true);
                // The tap flips the shared config flag and rewrites the remaining-exp text; the
                // button is not offered in tutorial mode.
                swapExpDisplayBtn.onTap = () =>
                {
                    Game.Config.UpgradeIsShowMaxLvExp = !Game.Config.UpgradeIsShowMaxLvExp;
                    SetNeedExpText();
                };
            }
            else
            {
                swapExpDisplayBtn.gameObject.SetActive(false);
            }
            // Runs before _gainExp is reassigned below, so this first text uses the summed gain.
            SetNeedExpText();
        }

        // Takes the gain back from the exp stored on _newCard, so the accumulated text and later
        // swaps use that value.
        _gainExp = _newCard.exp - card.exp;
        accumLv_data_TC.Text = Common.number(card.exp + _gainExp) + " Exp";
        
        if (_gainExp > 0)
            accumLv_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
        else
            accumLv_data_TC.removeSharedMaterial();

        // Before, after and "(+diff)" use the no-dual max-bonus stats of the original and
        // projected cards.
        hp_data_TC.Text = card.noDualMaxBonusHP.ToString();
        atk_data_TC.Text = card.noDualMaxBonusAttack.ToString();
        recover_data_TC.Text = card.noDualMaxBonusRecover.ToString();

        hp_plus_data_TC.Text = "(+" + (_newCard.noDualMaxBonusHP - card.noDualMaxBonusHP) + ")";
        atk_plus_data_TC.Text = "(+" + (_newCard.noDualMaxBonusAttack - card.noDualMaxBonusAttack) + ")";
        recover_plus_data_TC.Text = "(+" + (_newCard.noDualMaxBonusRecover - card.noDualMaxBonusRecover) + ")";

        hp_new_data_TC.Text = _newCard.noDualMaxBonusHP.ToString();
        atk_new_data_TC.Text = _newCard.noDualMaxBonusAttack.ToString();
        recover_new_data_TC.Text = _newCard.noDualMaxBonusRecover.ToString();

        if (_newLv > card.level)
        {
            hp_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
            atk_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
            recover_new_data_TC.SetSharedMaterial(PresetAnimation.greenBeatText_M);
        }
        else
        {
            hp_new_data_TC.removeSharedMaterial();
            atk_new_data_TC.removeSharedMaterial();
            recover_new_data_TC.removeSharedMaterial();
        }
    }

    /// <summary>
    /// Toggled mode shows exp left to the card's max level, else exp left by the accumulative level
    /// cap; e.g. cap 5000, exp 3000, gain 1200 gives "800 Exp".
    /// </summary>
    private void SetNeedExpText()
    {
        if (Game.Config.UpgradeIsShowMaxLvExp)
        {
            nextLvRemain_title_TC.Text = Locale.t("LABEL_1525");
            nextLvRemain_data_TC.Text = Common.number(_newCard.maxLevelMaxExp - (card.exp + _gainExp)) + " Exp";
        }
        else
        {
            nextLvRemain_title_TC.Text = Locale.t("LABEL_31");
            nextLvRemain_data_TC.Text = Common.number(_newCard.accumulativeLevelMaxExp - (card.exp + _gainExp)) + " Exp";
        }
    }
}

public partial class UpgradeCardInformation
{
	/// <summary>
	/// Snapshot of a card's upgrade-relevant values, taken before or after an exp change so two
	/// states can be compared.
	/// </summary>
	public Card card;
	public int maxLevel;
	public int level;
	public int hp;
	public int atk;
	public int rcv;
	public int maxExp;
	public int exp;
    public int skillLevel;
    public int skillLevel2;
	
	public UpgradeCardInformation(Card card, int maxLevel, int level, int maxExp, int exp, int hp, int atk, int rcv, int skillLevel, int skillLevel2)
	{
		this.card = card;
		this.maxLevel = maxLevel;
		this.level = level;
		this.maxExp = maxExp;
		this.exp = exp;
		this.hp = hp;
		this.atk = atk;
		this.rcv = rcv;
        this.skillLevel = skillLevel;
        this.skillLevel2 = skillLevel2;
	}
    
    /// <summary>
    /// Reads every value from the card; exp is the accumulative exp and maxExp the exp at max
    /// level, the pair compared in the result screen.
    /// </summary>
    public UpgradeCardInformation(Card card)
    {
        this.card = card;
        this.maxLevel = card.maxLevel;
        this.level = card.level;
        this.maxExp = card.maxLevelMaxExp;
        this.exp = card.accumulativeLevelExp;
        this.hp = card.noDualMaxBonusHP;
        this.atk = card.noDualMaxBonusAttack;
        this.rcv = card.noDualMaxBonusRecover;
        // A missing skill at index 0 or 1 is stored as -1.
        this.skillLevel = card.normalSkillWithIndex(0) != null ? card.normalSkillWithIndex(0).level : -1;
        this.skillLevel2 = card.normalSkillWithIndex(1) != null ? card.normalSkillWithIndex(1).level : -1;
    }
}
