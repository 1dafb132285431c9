/*
 * Lays out one CardIcon per card under iconsContainer in a grid. Each icon is scaled so its width
 * becomes targetIconWidth, and after numberOfIconOnEachRow icons a new row starts below the
 * previous one.
 */
using UnityEngine;

public class DialogUIGroup : iMonoBehaviour {
    public tk2dSlicedSprite Background;
    public GameObject iconsContainer;

    public float containerPaddingHorizontal = 0;
	public float lineLength = 440.0f;
	public float lineSeparationHeight = 28.0f;
	public float numberOfIconOnEachRow = 5.0f;
	public float targetIconWidth = 80.0f;
    private float actualIconWidth = 80.0f;
    public float iconMarginRight = 10.0f;
    public float iconMarginTop = 10.0f;
    private float iconScale = 1.0f;
    
    /// <summary>
    /// Places icons left to right starting at iconsContainerXY, stepping x by targetIconWidth +
    /// iconMarginRight. With the defaults, five icons sit at x, x+90, x+180, x+270 and x+360; then
    /// x resets and y drops by 90. Null or empty cards creates nothing.
    /// </summary>
    protected void SetupIconsContainer(Vector2 iconsContainerXY, Card[] cards) {
        int iconsPerLine = 0;

        if (cards != null && cards.Length > 0) {
            foreach(var card in cards) {
                var miniIcon = CardIcon.Create(card, iconsContainer.transform);

                // The width is re-read from each icon's own bounds, so icons of different native
                // sizes all end up the same width; for example, bounds of 160 give a scale of 0.5.
                actualIconWidth = miniIcon.CardIconBounds.size.x;
                iconScale = targetIconWidth / actualIconWidth;

                miniIcon.gameObject.transform.localPosition = new Vector3(iconsContainerXY.x + iconsPerLine * targetIconWidth + iconsPerLine * iconMarginRight , iconsContainerXY.y);
                miniIcon.gameObject.transform.localScale = new Vector3(iconScale, iconScale, 1.0f);
				miniIcon.passThrough = true;

                iconsPerLine++;
                if(iconsPerLine >= numberOfIconOnEachRow)
                {
                    iconsPerLine = 0;
                    iconsContainerXY = new Vector2(iconsContainerXY.x, iconsContainerXY.y - (targetIconWidth + iconMarginTop));
                }
            }
        }
    }

    public virtual void OnParentScaleChange() {
        
    }
}
