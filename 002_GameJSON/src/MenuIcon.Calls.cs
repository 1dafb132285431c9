using UnityEngine;

public partial class MenuIcon
{
    /// <summary>
    /// Create with the button's starting state: the furnace view makes its icons disabled and
    /// enables each one when it wires its onTap.
    /// </summary>
    public static MenuIcon Create(IconType iconType, Transform parent_T, bool enable)
    {
        MenuIcon ret = Create(iconType, parent_T);
        ret.enable = enable;
        return ret;
    }
}
