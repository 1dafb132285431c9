/*
 * Shows one merchandise entry in a gift pack list. Setup builds its icon through
 * MerchandiseOverlayDisplay, fills the type, name and quantity text, then calls Positioning to lay
 * them out. The icon must exist before Positioning, which measures it.
 */
using UnityEngine;

public class MerchandiseGiftPackDialogItem : iMonoBehaviour
{
    public tk2dSlicedSprite background;

    public Transform    icon_T;
    private Button      icon;
    public TextContent  itemType_TC;
    public TextContent  itemName_TC;
    public TextContent  quantity_TC;

    public float iconRightMargin;
    public float textContentBottomMargin;
    public float itemBottomMargin;

    public void Setup(Merchandise merchandise)
    {
        MerchandiseOverlayDisplay merchandiseOverlayDisplay = new MerchandiseOverlayDisplay();
        merchandiseOverlayDisplay.InitScrollMenuOptionMerchandiseIcon(this, out icon, merchandise);
        icon.gameObject.transform.parent = this.icon_T;

        itemType_TC.Text = merchandise.merchandiseTypeName;
        itemName_TC.Text = merchandise.merchandiseTitle;
        quantity_TC.Text = Locale.t("LABEL_939", new object[] {"@num", merchandise.quantity.ToString()});

        Positioning();
    }

    private void Positioning()
    {
        // Anchors the icon at the background's left edge; a 600-wide background puts it at x =
        // -300.
        this.icon_T.transform.localPosition = new Vector3(-1f * this.background.dimensions.x / 2f, 0f, 0f);

        // Text starts right of the icon: e.g. -300 + collider width 120 + margin 20 = -160.
        var iconPositionX = this.icon_T.transform.localPosition.x + this.icon.GetComponentInChildren<Collider>().bounds.size.x + this.iconRightMargin;

        this.itemType_TC.transform.localPosition = new Vector3(iconPositionX, 0f, 0f);

        // Name and quantity stack downward, each placed below the previous label's height plus
        // textContentBottomMargin.
        this.itemName_TC.transform.localPosition =
            new Vector3(iconPositionX, itemType_TC.transform.localPosition.y - Common.GetAccurateBoundHeight(itemType_TC.textmesh) - this.textContentBottomMargin, 0f);

        this.quantity_TC.transform.localPosition =
            new Vector3(iconPositionX, itemName_TC.transform.localPosition.y - Common.GetAccurateBoundHeight(itemName_TC.textmesh) - this.textContentBottomMargin, 0f);

        var temp_background_min_Y = this.icon.transform.localPosition.y - this.icon.GetComponentInChildren<Renderer>().bounds.size.y;
        var temp_quantity_min_Y = this.quantity_TC.transform.localPosition.y - Common.GetAccurateBoundHeight(this.quantity_TC.textmesh);

        // The lower of the icon bottom and the quantity bottom, minus itemBottomMargin, becomes
        // the background's y dimension; the width is kept.
        this.background.dimensions = new Vector2(this.background.dimensions.x, ((temp_background_min_Y < temp_quantity_min_Y) ? temp_background_min_Y : temp_quantity_min_Y) - this.itemBottomMargin);
    }
}
