using UnityEngine;

public class GuildMainButton : Button {
	public TextContent title_TC;
	public tk2dSprite icon_Sprite;
	public tk2dSprite background_Sprite;
	public Transform badgeContainer_T;
	public GameObject SpecialEvent;

	/// <summary>
	/// Each call loads a new badge under the container, so calling Setup twice leaves two badges.
	/// SpecialEvent may be unset in the scene and is then skipped.
	/// </summary>
	// bgFlashSprat: the background sprite flashes (the Flash script) while it is true.
	public void Setup( string spriteName, string title, System.Action onTap, int badgeCount = 0, bool specialEvent = false, bool bgFlashSprat = false ) {
		Flash flash = background_Sprite.GetComponent<Flash>();
		if( bgFlashSprat && flash == null ) {
			background_Sprite.gameObject.AddComponent<Flash>();
		} else if( !bgFlashSprat && flash != null ) {
			Destroy( flash );
			background_Sprite.color = Color.white;
		}
		icon_Sprite.SetSprite( spriteName );
		title_TC.Text = title;
		this.onTap = onTap;
		Badge badge = ResourcesManager.PrefabLoader.Load<Badge>( ResourcesManager.PrefabLoader.ID.Badge_Prefab, badgeContainer_T );
		badge.transform.localScale = new Vector3( 0.6f, 0.6f, 0.6f );
		badge.SetBadge( badgeCount );

		if( SpecialEvent != null ) {
			SpecialEvent.SetActive( specialEvent );
		}
	}

	/// <summary>
	/// Hover nudges the icon down by 2 units and Leave puts it back at 0, keeping its x and z.
	/// </summary>
	public override void Hover() {
		icon_Sprite.transform.localPosition = new Vector3( icon_Sprite.transform.localPosition.x, -2, icon_Sprite.transform.localPosition.z );
	}

	public override void Leave() {
		icon_Sprite.transform.localPosition = new Vector3( icon_Sprite.transform.localPosition.x, 0, icon_Sprite.transform.localPosition.z );
	}
}
