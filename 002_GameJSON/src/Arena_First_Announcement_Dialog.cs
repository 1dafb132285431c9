/*
 * Announcement dialog that points an arrow at the player's previous class. When the rank has
 * changed, the arrow moves to the new class and that class sprite grows; when it is unchanged, the
 * current class grows at once and Update pulses the arrow's alpha every frame. The button has no
 * tap action until AnimEnd assigns one, which fades this dialog out and the second announcement
 * dialog in.
 */
using UnityEngine;

public class Arena_First_Announcement_Dialog : MonoBehaviour
{


    public Button btn;
    public TextContent title_TC;
    public tk2dSprite[] classSpr;
    public tk2dSprite arrow;
    public Arena_Second_Announcement_Dialog secondDialog;
    private float alpha;
    private bool needFlash;
    private bool isIncreasing = true;
    private Color color = Color.white;

    public void Setup( )
    {
        ArenaUser arenaUser = ArenaManager.GetInstance().arenaUser;
        Debug.Log( arenaUser.rank + " ; " + arenaUser.previousRank + " ; " + arenaUser.playerDetailedRank ); 
        title_TC.Text = Locale.t( "LABEL_1366" );
        btn.CleanTap();
        // Ranks are 1-based indexes into classSpr, e.g. previousRank 3 uses classSpr[2]; the arrow
        // sits 40 units below that sprite.
        arrow.transform.localPosition = classSpr[arenaUser.previousRank-1].transform.localPosition + new Vector3( 0, -40 );
        if ( arenaUser.previousRank != arenaUser.rank )
        {
            Anim();
            needFlash = false;
        }
        else
        {
            classSpr[arenaUser.rank - 1].gameObject.transform.localScale = new Vector3( 1.25f , 1.25f , 1 );
            AnimEnd();
            needFlash = true;
        }
    }

    public void FadeIn( )
    {
        gameObject.SetActive(true);
        // FadeIn and FadeOut scale the whole dialog over 0.5 s; FadeOut deactivates it only when
        // the shrink completes.
        iTween.ScaleTo( gameObject, iTween.Hash( 
        "scale" , new Vector3(1,1,1), 
        "easetype" , "easeOutCubic",
        "time" , 0.5f
        )); 
    }
    
    public void FadeOut( )
    {
        iTween.ScaleTo( gameObject, iTween.Hash( 
        "scale" , new Vector3(0,0,1), 
        "easetype" , "easeInCubic",
        "time" , 0.5f,
        "oncomplete" , new System.Action<object>(
            ( object newVal ) =>
            {
                gameObject.SetActive(false);
            }
            
            
            )
        )); 
        
        
    }
    
    private void Anim()
    {
        ArenaUser arenaUser = ArenaManager.GetInstance().arenaUser;
        Vector3 target = classSpr[arenaUser.rank-1].transform.localPosition + new Vector3(0,-40);
        // The arrow starts moving after 1.5 s and arrives at 3.5 s, when AnimEnd arms the button;
        // the class sprite grows from 2.5 s to 3.5 s, so both finish together.
        iTween.MoveTo( arrow.gameObject, iTween.Hash( 
        "position" , target,
        "easetype" , "easeInOutCubic",
        "islocal" , true,
        "time" , 2.0f,
        "delay" , 1.5f,
        "oncomplete" , new System.Action<object>(
            ( object newVal ) =>
            {
                AnimEnd();
            }
            
            
            
            )
        )); 
        iTween.ScaleTo( classSpr[arenaUser.rank-1].gameObject, iTween.Hash( 
        "scale" , new Vector3(1.25f,1.25f,1),
        "easetype" , "easeInOutCubic",
        "time" , 1.0f,
        "delay" , 2.5f
         )); 
    }

    private void AnimEnd()
    {
        btn.onTap = () =>
        {
            AudioController.sfx.Play( TOS.SfxId.MENUOPTION_CLICK );
            FadeOut();
            secondDialog.FadeIn();
        };
    }

    void Update()
    {
        if ( needFlash )
        {
            if ( isIncreasing == true )
            {
                // Alpha moves at 1 per second between 0.5 and 1. After the first rise from 0, each
                // half cycle takes about half a second.
                alpha += 1f * Time.deltaTime;
                if ( alpha >= 1.0f )
                {
                    isIncreasing = false;
                    alpha = 1.0f;
                }
            }
            else
            {
                alpha -= 1f * Time.deltaTime;
                if ( alpha <= 0.5f )
                {
                    isIncreasing = true;
                    alpha = 0.5f;
                }
            }
            color.a = alpha;
            arrow.color = color;
        }
    }
}
