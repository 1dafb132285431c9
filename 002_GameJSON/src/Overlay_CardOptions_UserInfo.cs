/*
 * Fills the user line of the card options overlay. It shows the level with either the name or a
 * localized helper label, and shows the display ID only when the user has a positive uid. A social
 * icon matching the registration type appears only for the logged-in user with a supported type.
 * The ID text moves from x 466 to 430 when that icon is shown.
 */
using UnityEngine;
using System.Linq;

public class Overlay_CardOptions_UserInfo : MonoBehaviour 
{
    public TextMesh title_TM;
    public TextMesh rank_TM;
    public TextMesh id_TM;
    public Renderer id_Renderer;
    public tk2dSprite socialIconSprite;
    public string spriteNameFacebook;
    public string spriteNameTwitter;
    public string spriteNameWeibo;
    public string spriteNameEmail;
    private string[] _availableSocialMethod = new string[] { 
        "facebook",
        "twitter",
        "weibo",
        "email"
    };
    
    private void Awake()
    {
        if (id_TM != null)
        {
            // The renderer is cached once so that SetCard can hide or show the ID without looking
            // it up.
            id_Renderer = id_TM.GetComponent<Renderer>();
        }
    }
    
    public void SetCard(BaseUser user)
    {
        if (user == null)
            return;

        // A user named rent helper, in any letter case, with no positive uid gets the LABEL_929
        // text in place of the name.
        if (user.name.ToLower().Equals("rent helper") && user.uid <= 0)
        {
            rank_TM.GetComponent<TextContent>().Text = Locale.t("LABEL_18_1", "@num", user.level.ToString() + "  " + Locale.t("LABEL_929"));
        }
        else
        {
            rank_TM.GetComponent<TextContent>().Text = Locale.t("LABEL_18_1", "@num", user.level.ToString() + "  " + user.name);
        }


        if (user.uid <= 0)
        {
            // Only the renderer is disabled; the ID text keeps whatever it last held.
            id_Renderer.enabled = false;
        }
        else
        {
            id_TM.GetComponent<TextContent>().Text = "ID: " + user.displayUid;
            id_Renderer.enabled = true;
        }

        // The rank text is re-centred at x 150 on every call, before the ID position is chosen.
        rank_TM.transform.localPosition = new Vector3(150, rank_TM.transform.localPosition.y, rank_TM.transform.localPosition.z);
        rank_TM.anchor = TextAnchor.MiddleCenter;
        if (Game.runtimeData.user.uid == user.uid)
        {
            // Unknown registration types hide the icon, just as for other users; each known type
            // uses its own sprite name field.
            if (System.Linq.Enumerable.Contains(_availableSocialMethod, Game.runtimeData.registrationType))
            {
                if (Game.runtimeData.registrationType == "facebook")
                {
                    socialIconSprite.spriteId = socialIconSprite.GetSpriteIdByName(spriteNameFacebook);
                }
                if (Game.runtimeData.registrationType == "twitter")
                {
                    socialIconSprite.spriteId = socialIconSprite.GetSpriteIdByName(spriteNameTwitter);
                }
                if (Game.runtimeData.registrationType == "weibo")
                {
                    socialIconSprite.spriteId = socialIconSprite.GetSpriteIdByName(spriteNameWeibo);
                }
                if (Game.runtimeData.registrationType == "email")
                {
                    socialIconSprite.spriteId = socialIconSprite.GetSpriteIdByName(spriteNameEmail);
                }

                socialIconSprite.GetComponent<Renderer>().enabled = true;
                id_TM.transform.localPosition = new Vector3(430, id_TM.transform.localPosition.y, id_TM.transform.localPosition.z);
            }
            else
            {
                socialIconSprite.GetComponent<Renderer>().enabled = false;
                id_TM.transform.localPosition = new Vector3(466, id_TM.transform.localPosition.y, id_TM.transform.localPosition.z);
            }
        }
        else
        {
            socialIconSprite.GetComponent<Renderer>().enabled = false;
            id_TM.transform.localPosition = new Vector3(466, id_TM.transform.localPosition.y, id_TM.transform.localPosition.z);
        }
    }
}
