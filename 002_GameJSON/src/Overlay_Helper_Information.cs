/*
 * Fills in a player card panel from a Helper record: the leader card icon, level, name, display ID
 * and subtitle. When the helper's showPlayerInfo flag is set, the panel shows the extra statistics
 * rows and grows its collider and background. Otherwise it hides those rows, shifts the basic info
 * down and shrinks to the compact size. The card icon prefab is created once and reused on later
 * Setup calls.
 */
using System;
using UnityEngine;

public class Overlay_Helper_Information: MonoBehaviour
{
    #region define
    public TextContent level_TC;
    public TextContent name_TC;
    public TextContent id_TC;
    public TextContent title_TC;
    public TextContent login_TC;
    public TextContent gallery_TC;
    public TextContent allMax_TC;
    public TextContent challengeDualMax_TC;
    public TextContent sealProgress_TC;
    public TextContent storyExtra_TC;
    public GameObject cardContainer;
    public GameObject basicInfo_GO;
    public tk2dSlicedSprite background_Sprite;

    /// <summary>
    /// Created lazily by the first Setup call and kept for reuse. It is hidden from the inspector
    /// so it is not assigned by hand.
    /// </summary>
    [HideInInspector]
    public GridViewDataCardIcon _cardIcon;
    #endregion

    #region custom function
    public void Setup(Helper helper)
    {
        // Loads and attaches the icon only once. Later calls go straight to _SetCardIcon with the
        // existing instance.
        if (_cardIcon == null)
        {
            _cardIcon = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
            _cardIcon.transform.parent = cardContainer.transform;
            _cardIcon.transform.localPosition = Vector3.zero;
            _cardIcon.transform.localScale = Vector3.one;
            // Long taps are turned off on the embedded icon.
            _cardIcon.enableLongTap = false;
        }
        _SetCardIcon(helper.helperCard);

        // Separator text placed between each localized label and its value in every row below.
        String padStr = Locale.t("LABEL_982");
        level_TC.Text = Locale.t("LABEL_18_1", "@num", helper.level);

        name_TC.Text = helper.name;

        id_TC.Text = Locale.t("LABEL_712", "@num", helper.displayUid);
        id_TC.width = 400;

        // The subtitle is looked up only for a positive playerSubName. Zero or a negative value
        // leaves just the label and separator.
        title_TC.Text = Locale.t("MENU_185") + padStr + (helper.playerSubName > 0 ? TitleData.GetStaticSubTitleName(helper.playerSubName) : string.Empty);

        // The expanded layout uses a 550x290 collider centered at y -135 and a 520x280 background.
        // The compact layout uses a 550x200 collider at y -90 and a 520x190 background.
        if (helper.showPlayerInfo)
        {
            basicInfo_GO.transform.localPosition = Vector3.zero;
            login_TC.SetActive(true);
            gallery_TC.SetActive(true);
            allMax_TC.SetActive(true);
            challengeDualMax_TC.SetActive(true);
            sealProgress_TC.SetActive(true);
            storyExtra_TC.SetActive(true);
            login_TC.Text = Locale.t("LABEL_983") + padStr + Locale.t("LABEL_986", "@num", helper.totalLogin);
            gallery_TC.Text = Locale.t("LABEL_968") + padStr + Locale.t("LABEL_974", "@num", helper.galleryCount);
            allMax_TC.Text = Locale.t("LABEL_969") + padStr + Locale.t("LABEL_974", "@num", helper.allMaxCount);
            challengeDualMax_TC.Text = Locale.t("LABEL_970") + padStr + Locale.t("LABEL_974", "@num", helper.challengeDualMax);
            int mainStorySeal = helper.mainStorySeal;
            // A seal count of zero or less shows only the label and separator, with no number.
            if (mainStorySeal > 0)
            {
                string mainStorySealStr = mainStorySeal.ToString();
                sealProgress_TC.Text = Locale.t("LABEL_972") + padStr + Locale.t("LABEL_975", "@num", mainStorySealStr);
            }
            else
            {
                sealProgress_TC.Text = Locale.t("LABEL_972") + padStr;
            }
            // storyExtra_TC is activated above but its renderer is switched off here, so it stays
            // active yet is not drawn.
            storyExtra_TC.renderer.enabled = false;
            gameObject.GetComponent<BoxCollider>().size = new Vector3(550, 290, 1);
            gameObject.GetComponent<BoxCollider>().center = new Vector3(0, -135, 0);
            background_Sprite.dimensions = new Vector2(520, 280);
        }
        else
        {
            // With the statistics rows hidden, the basic info block is moved down by 20 units.
            basicInfo_GO.transform.localPosition = new Vector3(0, -20, 0);
            login_TC.SetActive(false);
            gallery_TC.SetActive(false);
            allMax_TC.SetActive(false);
            challengeDualMax_TC.SetActive(false);
            sealProgress_TC.SetActive(false);
            storyExtra_TC.SetActive(false);
            gameObject.GetComponent<BoxCollider>().size = new Vector3(550, 200, 1);
            gameObject.GetComponent<BoxCollider>().center = new Vector3(0, -90, 0);
            background_Sprite.dimensions = new Vector2(520, 190);
        }
    }

    /// <summary>
    /// A null card hides the icon. Otherwise the icon is initialised with a callback that hides the
    /// upgrade bonus and favourite markers and shows the level as the bottom text.
    /// </summary>
    private void _SetCardIcon(Card card)
    {
        if (card != null)
        {
            DataCardIcon dataCardIcon = new DataCardIcon(card);
            dataCardIcon.SetInitAction(delegate (DataCardIcon data, GridViewDataCardIcon prefab){
                prefab.addOn.upgradeBonus_GO.SetActive(false);
                prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);
                prefab.addOn.myFav.gameObject.SetActive(false);
            });
            _cardIcon.Init(dataCardIcon);
        }
        else
        {
            _cardIcon.Hide();
        }
    }

    #endregion
}
