/*
 * Shows a guild menu overlay that slides in from the right over a dimming background and slides
 * back out when closed. Prompt fills the guild and user panels, stacks one card per option plus an
 * appended back option, lays the three containers top to bottom and centres them vertically, then
 * animates in. A shared iTouch flag is set while either slide runs. The back-press handler is
 * registered only when the slide-in ends and cleared as Dismiss starts, and Dismiss destroys the
 * panel's game object once its slide-out finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildOptionPanel : MonoBehaviour {
	public tk2dSprite background_Sprite;
	public GameObject contentContainer_GO;
	public GameObject cardInfoContainer_GO;
	public GameObject userInfoContainer_GO;
	public GameObject optionsContainer_GO;
	public GuildOptionPanel_GuildInfo guildInfoPanel;
	public Overlay_CardOptions_UserInfo userInfoPanel;
	public Button nameChange_Btn;

	/// <summary>
	/// Layout spacing: the gap between option cards, a term added when centring the stack
	/// vertically, and the gap between stacked containers.
	/// </summary>
	private float cardOptionPadding = Common.GUILD_OPTION_PADDING;
	private float screenDiff = Common.GUILD_OPTION_SCREENDIFF;
	private float buffer = Common.GUILD_OPTION_BUFFER;

	public void Dismiss() {
		ViewController.SetOverlayGuildOptionBackPress( null );

		iTouch.isBlockedByGuildOption = true;
		contentContainer_GO.transform.localPosition = new Vector3( 320, contentContainer_GO.transform.localPosition.y, 0 );
		// Over 0.25 s the content moves from x 320 to 960 while the background alpha falls from
		// 0.7 to 0. The flag is cleared and the object destroyed only after the tween completes.
		Common.iTweenTo( gameObject, 0.25f,
			( offset ) => {
				contentContainer_GO.transform.localPosition = new Vector3( Common.GetNormal( 320, 960, offset ), contentContainer_GO.transform.localPosition.y, 0 );
				background_Sprite.color = new Color( 0, 0, 0, Common.GetNormal( 0.7f, 0, offset ) );
			},
			() => {
				iTouch.isBlockedByGuildOption = false;
				DestroyObject( gameObject );
			},
			iTween.EaseType.easeOutExpo
		);
	}

	/// <summary>
	/// Adds a back option to the caller's list and chains extra handlers onto each option's action.
	/// Reusing the same list or options in another call therefore adds them again.
	/// </summary>
	public void Prompt( User user, Guild guild, List<Option> options ) {
		// Guild info panel
		guildInfoPanel.Setup( guild );

		// Setup user info
		userInfoPanel.SetCard( Game.runtimeData.user );

		iTouch.isBlockedByGuildOption = true;

		float containerOffset = 0;

		// The back option dismisses and has no badge. Because isBack is true it plays no click
		// sound, and ViewController.Back runs before Dismiss.
		options.Add( new Option( Locale.t( "LABEL_BACK" ), ViewController.Back, true, 0, true ) );

		foreach( Option option in options ) {
			if( option.dismiss ) {
				// Chained after the option's own action, so the caller's action runs first and the
				// sound and Dismiss follow.
				option.action += ( () => {
					if( !option.isBack ) AudioController.sfx.Play( TOS.SfxId.MENUOPTION_CLICK );
					Dismiss();
				} );
			}
			else {
				option.action += ( () => {
					if( !option.isBack ) AudioController.sfx.Play( TOS.SfxId.MENUOPTION_CLICK );
				} );
			}

			ScrollMenuOptionCardOption card = ScrollMenuOptionCardOption.Create( option.title, option.action, null );
			// Number badges show only when the user has the acceptJoinRequest permission. A text
			// badge is applied after any number badge.
			if( option.badgeNum != 0 && Game.runtimeData.user.guildPremession.acceptJoinRequest ) {
				card.SetBadge( option.badgeNum );
			}
			if( option.badgeText != null ) {
				card.SetBadge( option.badgeText );
			}
			card.transform.parent = optionsContainer_GO.transform;
			card.transform.localPosition = new Vector3( 0, containerOffset, 0 );
			card.transform.localScale = Vector3.one;

			// Each card goes below the previous one. For example, two cards 40 tall with padding
			// 10 leave the offset at -100.
			containerOffset -= card.collider.bounds.size.y;
			containerOffset -= cardOptionPadding;
		}

		nameChange_Btn.SetActive( false );
		// Only the guild leader sees the rename button.
		if( Game.runtimeData.user.guild.leaderUid == Game.runtimeData.user.uid ) {
			nameChange_Btn.SetActive( true );
		}

		if( nameChange_Btn != null ) {
			nameChange_Btn.onTap = () => {
				Dismiss();
				Debug.Log( "Will goto change name view" );
				AudioController.sfx.Play( TOS.SfxId.MENUOPTION_CLICK );
				ViewController.SwitchView( ViewIndex.GUILD_CHANGE_NAME );
			};
		}

		float screenLevel = 0;

		userInfoContainer_GO.transform.localPosition = new Vector3( 0, screenLevel, 200 );
		// Each container starts where the one above ended, with a buffer between them, so
		// screenLevel grows more negative.
		screenLevel -= userInfoContainer_GO.GetComponent<Collider>().bounds.size.y + buffer;

		cardInfoContainer_GO.transform.localPosition = new Vector3( 0, screenLevel, 200 );
		screenLevel -= cardInfoContainer_GO.GetComponent<Collider>().bounds.size.y + buffer;

		optionsContainer_GO.transform.localPosition = new Vector3( 0, screenLevel, 200 );
		// Subtracting the negated offset adds the negative options height, leaving screenLevel at
		// minus the full stack height.
		screenLevel -= -containerOffset;

		Vector3 newScreenPosition = contentContainer_GO.transform.localPosition;
		// For example, with screenDiff 0 and a stack 600 tall, screenLevel is -600 and y becomes
		// 300, centring the stack on the origin.
		newScreenPosition.y = -( ( screenDiff + screenLevel ) / 2 );
		contentContainer_GO.transform.localPosition = newScreenPosition;

		// Animate motion
		contentContainer_GO.transform.localPosition = new Vector3( 960, contentContainer_GO.transform.localPosition.y, 0 );

		transform.parent = MenuLayer.menuContainer_T;
		transform.localPosition = new Vector3( 0, 0, 2000 );
		transform.localScale = Vector3.one;

		// The content slides from x 960 to 320 while the background fades in to 0.7 alpha. Only
		// after this finishes is back press wired to BackPressed and the flag cleared.
		Common.iTweenTo( gameObject, 0.25f,
			( offset ) => {
				contentContainer_GO.transform.localPosition = new Vector3( Common.GetNormal( 960, 320, offset ), contentContainer_GO.transform.localPosition.y, 0 );
				background_Sprite.color = new Color( 0, 0, 0, Common.GetNormal( 0f, 0.7f, offset ) );
			},
			() => {
				ViewController.SetOverlayGuildOptionBackPress( BackPressed );
				iTouch.isBlockedByGuildOption = false;
			},
			iTween.EaseType.easeOutExpo
		);
	}

	/// <summary>
	/// Plays the back sound and then closes the panel the same way a dismissing option does.
	/// </summary>
	public void BackPressed() {
		AudioController.sfx.Play( TOS.SfxId.BACK_PRESS );
		Dismiss();
	}

	/// <summary>
	/// One menu entry. The two constructors differ in whether its badge shows a count or a text.
	/// </summary>
	public class Option {
		public System.Action action;
		public string title;
		public bool dismiss;
		public int badgeNum;
		public string badgeText;
		public bool isBack;

		public Option( string title, System.Action action, bool dismiss = true, int badgeNum = 0, bool isBack = false ) {
			this.title = title;
			this.action = action;
			this.dismiss = dismiss;
			this.badgeNum = badgeNum;
			this.isBack = isBack;
		}

		public Option( string title, System.Action action, string badgeText, bool dismiss = true, bool isBack = false ) {
			this.title = title;
			this.action = action;
			this.dismiss = dismiss;
			this.badgeText = badgeText;
			this.isBack = isBack;
		}
	}
}
