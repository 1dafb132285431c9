/*
 * Fills one soul-skill row. Setup picks the icon, label and text colour from the zero-based index
 * and the lock state, and handles the special "instructions" row. It then sizes the background to
 * GetHeight, which adds fixed paddings to the measured text heights.
 */
using UnityEngine;
using TOS;
public class SoulSKillDialog_Box : MonoBehaviour 
{
    private static readonly string spriteName = "refineLevel";
    private static readonly float PADDING = 8;
    private static readonly float PADDING2 = 3.5f;
    private static readonly float PADDING3 = 10;
    private static readonly int awakeningIndex = 4;
    public tk2dSlicedSprite bg;
    public tk2dSprite icon;
    public TextContent name_TC;
    public TextContent des_TC;
    public void Setup(int index, string name, string des, bool isUnlocked)
    {
        if (isUnlocked)
        {
            // Index 0 gives sprite "refineLevel1On" when unlocked and "refineLevel1" when locked.
            icon.SetSprite(spriteName + (index + 1) + "On");
            // Indexes 0 to 3 get the numbered label with @num = index + 1; index 4 and above use
            // LABEL_1316 instead.
            name_TC.Text = index < awakeningIndex ? Common.ColorText(Locale.t("LABEL_430_1", "@num", (index + 1).ToString()), new Color(1, 1, 1, 1)) : Common.ColorText(Locale.t("LABEL_1316"), new Color(1, 1, 1, 1));
            des_TC.Text = Common.ColorText(des, new Color(1, 1, 1, 1));
        }
        else
        {
            icon.SetSprite(spriteName + (index + 1));
            name_TC.Text = index < awakeningIndex ? Common.ColorText(Locale.t("LABEL_430_1", "@num", (index + 1).ToString()), new Color(0.5f, 0.5f, 0.5f, 1)) : Common.ColorText(Locale.t("LABEL_1316"), new Color(0.5f, 0.5f, 0.5f, 1));
            des_TC.Text = Common.ColorText(des, new Color(0.5f, 0.5f, 0.5f, 1));
        }
        // The instructions row hides background, icon and name, shows the description in red and
        // moves it left and up.
        if (name == "instructions")
        {
            bg.gameObject.GetComponent<MeshRenderer>().enabled = false;
            icon.gameObject.GetComponent<MeshRenderer>().enabled = false;
            name_TC.gameObject.GetComponent<MeshRenderer>().enabled = false;
            des_TC.Text = Common.ColorText(des, new Color(1,0 ,0, 1));
            des_TC.transform.Translate(new Vector3(-26, 20, 0));
        }

        // Sizing runs last so it measures the texts as finally set.
        bg.dimensions = new Vector2(bg.dimensions.x, GetHeight());
    }
    public float GetHeight()
    {
        // 8 + 3.5 + name + 10 + description + 8, e.g. text heights 20 and 40 give 89.5; the name
        // still counts when its renderer is hidden.
        return PADDING + PADDING2 + Common.GetAccurateBoundHeight(name_TC.textmesh) + PADDING3 + Common.GetAccurateBoundHeight(des_TC.textmesh) + PADDING;
        
    }
}
