/*
 * Fills a player summary panel: a card icon, a name, a rank and one of three layouts chosen by
 * panelType. Type 0 shows the score and an optional uid, type 1 shows the score plus a confirm
 * button, and type 2 shows only the button. A button tap goes through SingleButtonOnTapAction to
 * the action stored by the latest Setup. The ArenaUser overload uses the current user's helper
 * card, name and uid, with the rank and score of the selected floor.
 */
using UnityEngine;

public class Arena_PlayerDataPanel : iMonoBehaviour {

	public GameObject container_GO;

	public Transform cardIconContainer;
	public TextContent name_TC;
	public TextContent rank_TC;
	public tk2dSprite rank_sprite;

	//Score
	public Transform type1_container_T;
	public tk2dSprite type1_background_Sprite;
	public TextContent type1_score_Label_TC;
	public TextContent type1_score_TC;
	public TextContent type1_uid_TC;

	//Score With One Button
	public Transform type2_container_T;
	public TextContent type2_score_Label_TC;
	public TextContent type2_score_TC;
	public Transform type2_singleButtonContainer;
	public tk2dSprite type2_background_Sprite;
	public SingleButton type2_singleButton;
	/// <summary>
	/// Set by Setup for types 1 and 2 and cleared at the start of every Setup.
	/// </summary>
	System.Action _type2_singleButtonOnTapAction;

	GridViewDataCardIcon _cardIcon;

	void Start () {
	}

	void Update () {
	}

	/// <summary>
	/// Builds a card icon with its text background and favourite marker hidden, and its default tap
	/// handlers removed.
	/// </summary>
	GridViewDataCardIcon _GetCardIcon ( Card card, Transform parent_T = null  ) {

		GridViewDataCardIcon gvdci = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
		gvdci.transform.localScale = Vector3.one;
		gvdci.Setup();

		DataCardIcon dataCardIcon = new DataCardIcon(card);
		dataCardIcon.SetInitAction((DataCardIcon data, GridViewDataCardIcon prefab) =>
		                           {
			prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
			prefab.addOn.myFav.gameObject.SetActive(false);
		}
		                           );
		gvdci.Init(dataCardIcon);

		gvdci.cardIcon.CleanTap();
		gvdci.cardIcon.CleanLongTap();
		// A long tap moves PopUpDialog to z -7800 while the card pop-up is open; the close
		// callback moves it to -9500.
		gvdci.onLongTap = delegate () {
			if (PopUpDialog.instance != null) {
				PopUpDialog.instance.transform.localPosition = new Vector3 (PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -7800);
			}
			CardView cardView = CardViewController.PopUp (card
			                                              , gvdci
			                                              , delegate () {

			}, delegate () {

				if (PopUpDialog.instance != null) {
					PopUpDialog.instance.transform.localPosition = new Vector3 (PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -9500 );
				}
			});
		};
		// Position and scale are set again after parenting so the icon sits at the container's
		// origin at unit scale.
		if (parent_T != null) {
			gvdci.transform.parent = parent_T;
			gvdci.transform.localPosition = Vector3.zero;
			gvdci.transform.localScale = Vector3.one;
		}

		return gvdci; 

	}

	public void Setup ( Card card, string name, int rank, int score, int panelType = 0, System.Action singleButtonOnTapAction = null, int maxBattlePoint = 1000, int uid = 0 ) {
		// Cleared first so a type 0 setup keeps no action from an earlier type 1 or 2 call.
		_type2_singleButtonOnTapAction = null;
		switch ( panelType ) {
		case 0: // Show All Information
			type1_container_T.gameObject.SetActive(true);
			type2_container_T.gameObject.SetActive(false);
			type1_score_Label_TC.Text = Locale.t("LABEL_1221");
			type1_score_Label_TC.SetColorText( ArenaManager.arenaYellowColor );
			// The "00000" format pads with zeros: a score of 42 shows as 00042.
			type1_score_TC.Text = score.ToString("00000");
			type1_score_TC.SetColorText( ArenaManager.arenaYellowColor );
			// A uid of 0 hides the uid label instead of showing a number.
			if ( uid != 0 ) {
				type1_uid_TC.Text = Locale.t("LABEL_1252", "@uid", Common.number(uid) );
			} else {
				type1_uid_TC.gameObject.SetActive( false );
			}
			break;
		case 1: // Show One Button To Confirm
			type1_container_T.gameObject.SetActive(false);
			type2_container_T.gameObject.SetActive(true);
			_type2_singleButtonOnTapAction = singleButtonOnTapAction;
			type2_score_Label_TC.Text = Locale.t("LABEL_1221");
			type2_score_Label_TC.SetColorText( ArenaManager.arenaYellowColor );
			type2_score_TC.Text = score.ToString("00000");
			type2_score_TC.SetColorText( ArenaManager.arenaYellowColor );
			// A new SingleButton is created in the container on each call; CleanTap runs before +=
			// so only SingleButtonOnTapAction is attached.
			type2_singleButton = SingleButton.Create( type2_singleButtonContainer );
			type2_singleButton.SetUp( Locale.t("LABEL_1183"),"dialog_green_btn","","dialog_green_btn_hover");
			type2_singleButton.CleanTap();
			type2_singleButton.onTap += SingleButtonOnTapAction;
			break;
		case 2: // Show Button Without Rank & Score
			type1_container_T.gameObject.SetActive(false);
			type2_container_T.gameObject.SetActive(true);
			_type2_singleButtonOnTapAction = singleButtonOnTapAction;
			type2_score_Label_TC.gameObject.SetActive( false );
			type2_score_TC.gameObject.SetActive( false );
			// Type 2 also hides the rank sprite along with the score fields.
			rank_sprite.gameObject.SetActive( false );
			type2_singleButton = SingleButton.Create( type2_singleButtonContainer );
			type2_singleButton.SetUp( Locale.t("LABEL_1183"),"dialog_green_btn","","dialog_green_btn_hover");
			type2_singleButton.CleanTap();
			type2_singleButton.onTap += SingleButtonOnTapAction;
			break;
		}

		// Common Setting
		if ( _cardIcon != null ) {
			Destroy(_cardIcon.gameObject);
			_cardIcon = null;
		}
		_cardIcon = _GetCardIcon ( card, cardIconContainer );

		// A null or empty name keeps the text already on the label.
		if ( !string.IsNullOrEmpty( name ) ) name_TC.Text = name;
		
		// During a dan upgrade the rank label is hidden; otherwise it is padded to five digits in
		// arena yellow.
		if ( ArenaManager.GetInstance().isDanUpgrade ) {
			rank_TC.gameObject.SetActive( false );

		} else {
			rank_TC.Text = rank.ToString("00000");
			rank_TC.SetColorText( ArenaManager.arenaYellowColor );
		}

	}

	public void Setup ( ArenaUser arenaUser, int panelType = 0, System.Action singleButtonOnTapAction = null ) {
		// Rank and score stay 0 when no floor player info is selected.
		int rank = 0, score = 0;
		if ( ArenaManager.GetInstance().selectedFloorPlayerInfo != null ) {
			rank = ArenaManager.GetInstance().selectedFloorPlayerInfo.rank;
			score = ArenaManager.GetInstance().selectedFloorPlayerInfo.score;
		}

		Setup ( Game.runtimeData.user.helperCard, Game.runtimeData.user.name, rank, score, panelType, singleButtonOnTapAction, 1000, Game.runtimeData.user.uid );

	}

	public void SingleButtonOnTapAction () {
		if ( _type2_singleButtonOnTapAction != null ) {
			_type2_singleButtonOnTapAction();
		}

	}
}
