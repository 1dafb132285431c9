/*
 * A card filter button carrying one FilterType flag. getTypeAsInt returns the flag's value for
 * ordering result icons, and selection sets the icon and optional star number to white, or dims
 * them to 0.3 grey.
 */
using UnityEngine;

public class InventoryFilterButton : FilterButton {
	public InventoryFilter.FilterType type;

	public bool isStarFilterButton;
	public TextContent starNumber_TC;
	public TextMesh starNumber_TM;

    public override int getTypeAsInt() {
		return (int)this.type;
	}

	public override void SetSelectedExtraFunc(bool selected) {
		if (selected) {
			this.icon_Sprite.color = new Color(1, 1, 1, 1);
			if (this.starNumber_TM != null) {
				this.starNumber_TM.color = new Color(1, 1, 1, 1);
			}
		}
		else {
			this.icon_Sprite.color = new Color(0.3f, 0.3f, 0.3f, 1);
			if (this.starNumber_TM != null) {
				this.starNumber_TM.color = new Color(0.3f, 0.3f, 0.3f, 1);
			}
		}
	}
}
