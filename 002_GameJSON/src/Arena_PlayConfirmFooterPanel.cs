/*
 * Fills the arena play-confirm footer with a localized title and floor label, and clears any stone
 * sprites. It creates the stamina display on the first Setup and only refreshes it on later calls.
 */
using UnityEngine;


public class Arena_PlayConfirmFooterPanel : FooterInfoPanel {

	public Transform iconRoot_T;
	public Transform stoneLessContainer_T;
	public Transform staminaContainer_T;
	public TextContent floorName_TC;

	public CardIcon cardIcon;
	Arena_Stamina stamina;

	public Transform handicapToggleButton_T;

	float stoneLessX;
	public GameObject stoneLessSpritePrefab;

	public void Setup()
	{
		title_TC.Text = Locale.t("LABEL_1189");
		floorName_TC.Text = Locale.t("LABEL_1216");
		// Clears the stone sprites and resets the x cursor that _AddStone moves.
		_RemoveStone();
		if ( stamina == null)
		{
			stamina = ResourcesManager.PrefabLoader.Load<Arena_Stamina>( ResourcesManager.PrefabLoader.ID.Arena_Stamina_Prefab, staminaContainer_T);
			// The Arena_Stamina prefab is loaded only once into staminaContainer_T, and 30f is
			// passed to its Setup.
			stamina.Setup(30f);
		} else {
			stamina.UpdateStamina();
		}

	}

	public void CardIconPlayAnimation()
	{
		if ( cardIcon != null) cardIcon.PlayAnimationShinningFast();
	}

	void _RemoveStone () {
		stoneLessX = 0;
		// Each child of the container is destroyed, so a repeated Setup starts with no stones.
		foreach ( Transform diffAmp in stoneLessContainer_T ) {
			DestroyObject ( diffAmp.gameObject );
		}
	}

	void _AddStone ( string spriteName ) {
		tk2dSprite stonelessSprite = ((GameObject)Instantiate( stoneLessSpritePrefab )).GetComponent<tk2dSprite>();
		stonelessSprite.spriteId = stonelessSprite.GetSpriteIdByName(spriteName);
		stonelessSprite.transform.parent = stoneLessContainer_T;
		stonelessSprite.transform.localPosition = new Vector3 (stoneLessX, 0, 0);
		// Each new stone sits 40 units left of the previous one, so the x positions run 0, -40,
		// -80 and so on.
		stoneLessX -= 40;
	}
}
