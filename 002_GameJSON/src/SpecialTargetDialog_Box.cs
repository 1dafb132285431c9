/*
 * Fills one target row with a name, a description and a finished or pending icon. It sizes the
 * background to GetHeight and reshapes the row's own BoxCollider to match.
 */
using UnityEngine;
using TOS;
public class SpecialTargetDialog_Box : MonoBehaviour 
{
    private static readonly string spriteName = "refineLevel";
    private static readonly float PADDING = 8;
    private static readonly float PADDING2 = 3.5f;
    private static readonly float PADDING3 = 10;
    private static readonly float SPACE_HEIGHT = 10f;
    public tk2dSlicedSprite bg;
    public tk2dSprite icon;
    public TextContent name_TC;
    public TextContent des_TC;
    public BoxCollider collider;
    public void Setup(string name, string des, bool isFinished)
    {
        if (isFinished)
        {
            // Finished rows show "refineLevel1On", others "refineLevel2".
            icon.SetSprite(spriteName + 1 + "On");
        }
        else
        {
            icon.SetSprite(spriteName + 2);
        }
        // Fetched from this object on each Setup, replacing whatever the field held.
        collider = transform.GetComponent<BoxCollider>();
        name_TC.Text = Common.ColorText(name, new Color(1, 1, 1, 1));
        des_TC.Text = Common.ColorText(des, new Color(1, 1, 1, 1));
        bg.dimensions = new Vector2(bg.dimensions.x, GetHeight());
        // Makes the current collider 80 narrower and 20 taller, then centres it half the height
        // plus 10 below the origin, e.g. height 90 gives center y -55.
        collider.size = collider.size + new Vector3(-80, SPACE_HEIGHT * 2, 0);
        collider.center = new Vector3(0, -(GetHeight() / 2 + SPACE_HEIGHT), 0);
    }
    public float GetHeight()
    {
        return PADDING + PADDING2 + Common.GetAccurateBoundHeight(name_TC.textmesh) + PADDING3 + Common.GetAccurateBoundHeight(des_TC.textmesh) + PADDING;

    }
}
