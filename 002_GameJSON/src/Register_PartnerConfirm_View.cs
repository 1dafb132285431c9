/*
 * Shows the partner chosen earlier (Game.runtimeData.selectedPartner), with its sprite and
 * localized name. On OK it registers the account with the name, partner, registration type, UID
 * and token gathered by the earlier views. WillEnter builds the buttons, resolves the sprite ids
 * and sets the sprite, and OnEnter fills in the monster name. Success goes to the world map, and
 * failure shows a dialog and stays on this view.
 */
using UnityEngine;
using GameJSON;
using TOS;

public class Register_PartnerConfirm_View : View
{
	public ContainerObject onlyTitleBar;
	public tk2dTextMesh onlyTitle_TM;
	public ContainerObject container;
	public TextMesh title_TM;
	public TextMesh monsterName_TM;
	public Transform confirmButtonContainer_T;
	public Transform cancelButtonContainer_T;
	// ============================================================================================================
	public string	earth_SpriteName;
	public string	fire_SpriteName;
	public string	water_SpriteName;
	public tk2dSprite	spriteTexture;
	// ============================================================================================================
	private int	_earth_SpriteId;
	private int	_fire_SpriteId;
	private int	_water_SpriteId;
	// ============================================================================================================
	public override void Setup (View.ViewData data=null)
	{
		base.Setup (data);
	}

	public override void WillEnter ()
	{
		title_TM.text = Locale.t ("LABEL_2");
		var btn_OK = SingleButton.Create (confirmButtonContainer_T);
		var btn_CANCEL = SingleButton.Create (cancelButtonContainer_T);

		btn_OK.SetUp (Locale.t ("LABEL_OK"));
		btn_CANCEL.SetUp (Locale.t ("LABEL_CANCEL"));

		_fire_SpriteId = spriteTexture.GetSpriteIdByName(fire_SpriteName);
		_earth_SpriteId = spriteTexture.GetSpriteIdByName(earth_SpriteName);
		_water_SpriteId = spriteTexture.GetSpriteIdByName(water_SpriteName);

		// GRASS uses the earth sprite, and any other value leaves spriteId unchanged.
		switch(Game.runtimeData.selectedPartner){
		case Element.ID.FIRE :
			spriteTexture.spriteId = _fire_SpriteId;
			Watchdog.Log(_fire_SpriteId);
			break;
		case Element.ID.WATER :
			spriteTexture.spriteId = _water_SpriteId;
			Watchdog.Log(_water_SpriteId);
			break;
		case Element.ID.GRASS :
			spriteTexture.spriteId = _earth_SpriteId;
			Watchdog.Log(_earth_SpriteId);
			break;
		}
		btn_OK.onTap = delegate {
			// The handler clears itself first, so a second tap before the view switch cannot call
			// Register again.
			btn_OK.onTap = null;
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			ViewController.SwitchView(delegate {
				Game.Register(Game.runtimeData.registerName,
				              Game.runtimeData.selectedPartner,
				              Game.runtimeData.registrationType,
				              Game.runtimeData.registrationSocialUID,
				              Game.runtimeData.registrationSocialToken,
				              delegate {
					// On success the view switches to the world map and the menu UI is brought in.
					ViewController.SwitchView (ViewIndex.WORLDMAP_WORLD_MAP);
					MenuLayer.WalkInUI();
				}, delegate {
					new DialogBuilder(Locale.t ("DIALOG_41")).Show();
				});
			});
		};

		btn_CANCEL.onTap = delegate {
			btn_CANCEL.onTap = null;
			BackPressed ();
		};


		base.WillEnter ();
	}
	
	public override float OnEnter ()
	{
		container.OnEnter(0.025f, 0f,0f, 0f, null);

		// These locale keys must match the ones Register_PartnerSelection_View uses for each
		// element: WATER uses MONSTER_1, FIRE uses MONSTER_5 and GRASS uses MONSTER_9.
		switch(Game.runtimeData.selectedPartner){
		case Element.ID.FIRE :
			monsterName_TM.GetComponent<TextContent>().Text =Locale.t ("MONSTER_5");
			break;
		case Element.ID.WATER :
			monsterName_TM.GetComponent<TextContent>().Text =Locale.t ("MONSTER_1");
			break;
		case Element.ID.GRASS :
			monsterName_TM.GetComponent<TextContent>().Text =Locale.t ("MONSTER_9");
			break;
		}

		return 0.275f;
	}
	public override float OnExit ()
	{
		container.OnExit(0.025f, 0.0f, 0.0f, 0f, null);
		return 0.275f;
	}
	public override void BackPressed ()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		// Cancel returns to partner selection, where OnEnter clears the choice.
		ViewController.SwitchView (ViewIndex.REGISTER_PARTNERSELECTION);
	}
}
