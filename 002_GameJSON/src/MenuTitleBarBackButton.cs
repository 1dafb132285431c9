/*
 * Drives the back button at the left of the title bar. It swaps its skin and hit area for the
 * current view type, sends taps to ViewController.Back, and slides in from and out to the left
 * between fixed start and target positions. Awake records the collider's authored center and size
 * so that non-arena views can restore them after the arena layout enlarges the hit area.
 */
using UnityEngine;

public class MenuTitleBarBackButton : Button

{
	public tk2dSprite normalSprite;
	public tk2dSprite guildSprite;
    public tk2dSprite multiPlaySprite;

    public BoxCollider boxCollider;
    public GameObject arenaLeftBtn;
    public tk2dSprite arenaSprite;
    public Button arenaInfoBtn;

	/// <summary>
	/// The start position is 140 units left of the target; only x is tweened.
	/// </summary>
	private static Vector3 START_POSITION = new Vector3( -140, -80, -180);
	private static Vector3 TARGET_POSITION = new Vector3( 0, -80, - 180);
    private Vector3 defaultColliderCenter;
    private Vector3 defaultColliderSize;
    public void Awake()
    {
        // Saved before any view changes the collider, so the non-arena branches can restore these
        // values.
        defaultColliderCenter = boxCollider.center;
        defaultColliderSize = boxCollider.size;
        // move to outside of camera;
        transform.localPosition = START_POSITION;
    }

    public void Setup()
	{
        if (ViewController.currentView != null)
        {
            normalSprite.GetComponent<Renderer>().enabled = (ViewController.currentView.viewType == View.ViewType.NORMAL);
            arenaLeftBtn.SetActive(ViewController.currentView.viewType == View.ViewType.ARENA);
            arenaSprite.GetComponent<Renderer>().enabled = ViewController.currentView.viewType == View.ViewType.ARENA;
            // Arena views widen the hit area to 82 by 138 centred at (42, -70) and make the info
            // button open the view's info.
            if (ViewController.currentView.viewType == View.ViewType.ARENA)
            {
                boxCollider.center = new Vector3(42, -70, 0);
                boxCollider.size = new Vector3(82, 138, 1);
                arenaInfoBtn.onTap = () =>
                {
                    AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                    ViewController.InfoPressed();
                };
            }
            else
            {
                boxCollider.center = defaultColliderCenter;
                boxCollider.size = defaultColliderSize;
            }
            guildSprite.GetComponent<Renderer>().enabled = (ViewController.currentView.viewType == View.ViewType.GUILD) || (ViewController.currentView.viewType == View.ViewType.WARFARE);
            multiPlaySprite.GetComponent<Renderer>().enabled = (ViewController.currentView.viewType == View.ViewType.MULTIPLAY);
        }

        // Taps go back whatever the view type, including when there is no current view.
        onTap += () =>
        {
            ViewController.Back();
        };
	}

    /// <summary>
    /// All three skins are switched to their hover look whichever one is visible; the arena skin is
    /// picked by sprite id rather than by name.
    /// </summary>
    public override void Hover()
    {
        guildSprite.SetSprite("guildHeader-BackButtonHover");
        multiPlaySprite.SetSprite("MultiPlay_TitleBarBackButton_Hover");
        arenaSprite.SetSprite(5);
        base.Hover();
    }

    /// <summary>
    /// Restores the normal look of the same three skins that Hover changed.
    /// </summary>
    public override void Leave()
    {
        guildSprite.SetSprite("guildHeader-BackButton");
        multiPlaySprite.SetSprite("MultiPlay_TitleBarBackButton");
        arenaSprite.SetSprite(1);
        base.Leave();
    }

    /// <summary>
    /// Repeats Setup's view-dependent skin and collider choice without touching the back handler.
    /// It then stops any tween, snaps to START_POSITION and eases x to 0 over 0.25 seconds after
    /// the delay; the returned duration excludes the delay.
    /// </summary>
    public float OnEnter(float delay = 0f)
	{
        if (ViewController.currentView != null)
        {
            normalSprite.GetComponent<Renderer>().enabled = (ViewController.currentView.viewType == View.ViewType.NORMAL);
            arenaLeftBtn.SetActive(ViewController.currentView.viewType == View.ViewType.ARENA);
            arenaSprite.GetComponent<Renderer>().enabled = ViewController.currentView.viewType == View.ViewType.ARENA;
            if (ViewController.currentView.viewType == View.ViewType.ARENA)
            {
                boxCollider.center = new Vector3(42, -70, 0);
                boxCollider.size = new Vector3(82, 138, 1);
                arenaInfoBtn.onTap = () =>
                {
                    Debug.Log("Info Btn Clicked");
                    AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                    ViewController.InfoPressed();
                };
            }
            else
            {
                boxCollider.center = defaultColliderCenter;
                boxCollider.size = defaultColliderSize;
            }
            guildSprite.GetComponent<Renderer>().enabled = (ViewController.currentView.viewType == View.ViewType.GUILD) || (ViewController.currentView.viewType == View.ViewType.WARFARE);
            multiPlaySprite.GetComponent<Renderer>().enabled = (ViewController.currentView.viewType == View.ViewType.MULTIPLAY);
        }

        iTween.Stop(this.gameObject);
		transform.localPosition = START_POSITION;
		iTween.MoveTo(this.gameObject, iTween.Hash("x", TARGET_POSITION.x, "islocal", true, 
            "time", 0.25f, "easetype", iTween.EaseType.easeOutCubic, 
            "delay", delay));

        return 0.25f;
	}
    public float OnExit(float delay)
	{
		// Snapping to the target first makes the exit start on-screen even if an enter tween was
		// still running; on completion iTween calls OnFinishMoving on this object.
		iTween.Stop(this.gameObject);
		transform.localPosition = TARGET_POSITION;
		iTween.MoveTo(this.gameObject, iTween.Hash("x", START_POSITION.x, "islocal", true,
			"time", 0.25f, "easetype", iTween.EaseType.easeInCubic, 
			"delay", delay, "oncomplete", "OnFinishMoving"));

        return 0.25f;
	}
}
