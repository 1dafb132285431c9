/*
 * Drives the world-map bingo banner. ShouldEnableBanner decides from the runtime event's start and
 * end times whether the banner should show, loading its textures if so. EnableObject switches the
 * number items and the banner button on or off and gives each item the event number at the same
 * position. Enter and Exit slide the banner and fade the number sprites with iTween, and isShow
 * lets each run only when the banner is in the opposite state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TOS;

public class MarkSixController : iMonoBehaviour
{
    public List<MarkSixItem> markSixItems;
    public Button MarkSixWholeBtn;
    protected GameObject marksixDialogObject;
    /// <summary>
    /// Loaded by _CheckAssets; _UnloadAssets hands the same set to ViewController to unload on the
    /// world-map view.
    /// </summary>
    public ResourcesManager.TextureLoader.LiquidableAssets[] liquidableAssets;
    bool isShow = false;

    private void Start()
    {      
    }
    private void Update()
    {
    }

    private void _CheckAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets , false );
    } // _CheckAssets ()

    private void _UnloadAssets()
    {
        ViewController.SetLiquidableAssetsToUnloadOnView(ViewIndex.WORLDMAP_WORLD_MAP, this.liquidableAssets);
    } // _UnloadAssets ()

    /// <summary>
    /// False when there is no event or the current time is outside its window; returns true only
    /// after loading the textures.
    /// </summary>
    public bool ShouldEnableBanner()
    {
        bool enable = false;
        if (Game.runtimeData.worldmapBingoEvent != null)
        {
            if (Common.timeWithinPeriod(Watchdog.GetDateTime(Game.runtimeData.worldmapBingoEvent.startTime), Watchdog.GetDateTime(Game.runtimeData.worldmapBingoEvent.endTime), Common.UtcNow))
            {
                enable = true;
                _CheckAssets();
            }
            else
            {
                enable = false;
            }
        }
        return enable;
    }
    /// <summary>
    /// When enabling, each item reads displayNumber at its own position, so the event's
    /// displayNumber needs at least as many entries as markSixItems.
    /// </summary>
    public void EnableObject(bool enable)
    {
        int index = 0;
        foreach (MarkSixItem item in this.markSixItems)
        {
            item.gameObject.SetActive(enable);
            if (enable)
            {
                item.SetUp(Game.runtimeData.worldmapBingoEvent.displayNumber[index]);
            }
            index++;
        }
        this.MarkSixWholeBtn.gameObject.SetActive(enable);
        
    }

    public void Exit()
    {
        if (!isShow){
            return;
        }
                
        
        // Stops every tween on this object, including the looping ones Enter started, before the
        // exit slide from 0 to 2 begins.
        iTween.Stop(this.gameObject);
        isShow = false;
        _Animation(0, 2, 0);

    }
    public void Enter()
    {
        if (isShow){
            return;
        }
        this.gameObject.SetActive(true);
        isShow = true;

        // Number sprites start fully transparent so that the delayed fade in _Animation brings
        // them up from alpha 0.
        Color c = new Color(1f, 1f, 1f, 0);
        foreach (MarkSixItem item in this.markSixItems)
        {
            if (item.numberIcon != null)
            {
                item.numberIcon.color = c;
            }
            if (item.numberSprite != null)
            {
                item.numberSprite.color = c;
            }
        }
        _Animation(1, 0, 0.25f, true);

    }
    
    /// <summary>
    /// Slides the banner so that y = -220 * (1 - value): Enter (1 to 0) moves y from 0 to -220, and
    /// Exit (0 to 2) moves it from -220 to 220. After fadeDelay, a 0.15 s tween sets the number
    /// alpha to 1 - value, so Enter fades in from 0 to 1 and Exit fades down from 1, reaching 0 at
    /// the midpoint.
    /// </summary>
    void _Animation(float from, float to, float fadeDelay, bool isEnter = false)
    {
        float extraPosY = -220f;
        Vector3 pos = this.gameObject.transform.localPosition;
        // Snaps to the start value before the first update; x and z stay as they were.
        this.gameObject.transform.localPosition = new Vector3(pos.x, extraPosY - extraPosY * from , pos.z);
        iTween.ValueTo(this.gameObject, iTween.Hash(
                   "time", 0.4f,
                   "from", from,
                   "to", to,
                   "easetype", iTween.EaseType.easeInSine,
                   "onupdate", (System.Action<object>)((newVal) =>
                   {
                       float value = (float)newVal;
                       this.gameObject.transform.localPosition = new Vector3(pos.x, extraPosY - extraPosY * value , pos.z);
                   }),
                   "oncomplete", (System.Action<object>)((newVal) =>
                   {
                   })
               ));   
        iTween.ValueTo(this.gameObject, iTween.Hash(
                   "delay", fadeDelay,
                   "time", 0.15f,
                   "from", from,
                   "to", to,
                   "easetype", iTween.EaseType.easeInSine,
                   "onupdate", (System.Action<object>)((newVal) =>
                   {
                       float value = (float)newVal;
                       Color c = new Color(1f, 1f, 1f, 1 - value);
                       foreach (MarkSixItem item in this.markSixItems)
                       {
                           if (item.numberIcon != null)
                           {
                               item.numberIcon.color = c;
                           }
                           if (item.numberSprite != null)
                           {
                               item.numberSprite.color = c;
                           }
                       }
                   }),
                   "oncomplete", (System.Action<object>)((newVal) =>
                   {
                       if (isEnter)
                       {
                           iTween.ValueTo(this.gameObject, iTween.Hash(
                               "time", 2.5f,
                               "from", 1f,
                               "to", -0.5f,
                               "easetype", iTween.EaseType.easeInOutExpo,
                               "looptype", iTween.LoopType.pingPong,
                               "onupdate", (System.Action<object>)((newnewVal) =>
                               {
                                   float newValue = (float)newnewVal;
                                   newValue = Mathf.Max(newValue, 0);
                               })
                           ));

                       }
                   })
               ));
        if (isEnter)
        {
            iTween.ValueTo(this.gameObject, iTween.Hash(
                   "time", 20f,
                   "from", 0f,
                   "to", 360f,
                   "easetype", iTween.EaseType.easeInSine,
                   "looptype", iTween.LoopType.loop,
                   "onupdate", (System.Action<object>)((newnewVal) =>
                   {
                       float newValue = (float)newnewVal;
                   })
               ));
        }
    }
}
