/*
 * Sets up a view's header. Setup writes the title and then themes the header by the view's type,
 * choosing background art and title height and passing the type on to the extra button and extra
 * info.
 */
using UnityEngine;

public class ViewHeader : iMonoBehaviour {

	#region Variables
	
    public tk2dSpriteCollectionData menuLayer_Collection;
    public tk2dSpriteCollectionData guild_Collection;
    public tk2dSprite mainBackgroundSprite;
	public TextContent title_TC;

    public Button gototopButton;

    public ViewHeaderExtraButton extraButton;
    public ViewHeaderExtraInfo extraInfo;

	#endregion

    #region CustomCode

	public void Setup(View view, string title) {
		SetTitle(title);
		SetTheme(view);
	}

    public void SetTitle(string title) {
		title_TC.Text = title;
	}
	
	void SetTheme(View view) {
		// A null view skips theming entirely, so the extra button and info are not set up either.
		if(view != null) {
			SetTheme(view.viewType);
		}
	}
	
	void SetTheme(View.ViewType type) {
		// Types other than these four keep the current background and title height but are still
		// passed to extraButton and extraInfo.
		switch(type) {
			
			case View.ViewType.NORMAL:
            case View.ViewType.ARENA:
                mainBackgroundSprite.SetSprite(menuLayer_Collection, "titleBar_leftBackground");
				// Normal and arena titles sit at y -42, and guild and warfare titles at -50.
				title_TC.localPositionY = -42f;
                break;
				
		    case View.ViewType.GUILD:
            case View.ViewType.WARFARE:
                mainBackgroundSprite.SetSprite(guild_Collection, "guildHeader-TitleBar");
                title_TC.localPositionY = -50f;
                break;

		}
        extraButton.Setup(type);
        extraInfo.Setup(type);
	}
	
	#endregion
    
}
