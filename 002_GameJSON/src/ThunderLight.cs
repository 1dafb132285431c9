/*
 * Tints the thunder renderers by element and aims the effect at the target enemy. EffectInit maps
 * elementType to a hex color string, converts it with Common.HexToColor and sets _TintColor on
 * each renderer's material. It then turns the object toward a point 0.2 above the enemy's
 * reference transform.
 */
using UnityEngine;

public class ThunderLight : GamePlayEffectBase
{
    public PE_Element elementType;

    public Renderer[] stampThunder_Renderers;
    public bool isAllAttrack;
    public enum PE_Element
    {
        WATER = 1, FIRE = 2, GRASS = 3, LIGHT = 4, DARK = 5
    }
    /// <summary>
    /// Water and grass use the same hex value, and an element value outside the enum matches no
    /// case, so the tint stays unchanged.
    /// </summary>
    string water_Hex = "00FFB580";
    string fire_Hex = "FFA30080";
    string grass_Hex = "00FFB580";
    string light_Hex =  "F0FF0080";
    string dark_Hex ="FFFFFF7F";

    public override void EffectInit()
    {
        switch (elementType)
        {
            case PE_Element.WATER:
                SetMaterilColor(water_Hex);
                break;
            case PE_Element.FIRE:
                SetMaterilColor(fire_Hex);
                break;
            case PE_Element.GRASS:
                SetMaterilColor(grass_Hex);
                break;
            case PE_Element.LIGHT:
                SetMaterilColor(light_Hex);

                break;
            case PE_Element.DARK:
                SetMaterilColor(dark_Hex);

                break;
        }

        SetThubderDegree(_enemyInstance);
    }

    void SetMaterilColor(string hexColor)
    {
        for (int i = 0; i < stampThunder_Renderers.Length; i++)
        {
            // Reading material gives each renderer its own material instance, so the tint does not
            // alter the shared asset.
            stampThunder_Renderers[i].material.SetColor("_TintColor", Common.HexToColor(hexColor));
        }
    }

    void SetThubderDegree( EnemyInstance _Instance )
    {
        gameObject.transform.LookAt(_Instance.monsterFaceT.GetComponentInChildren<EnemyInstanceReference>().transform.position + new Vector3(0, 0.2f, 0));
    }
}
