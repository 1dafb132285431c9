/*
 * Runs a fever mini-game through its own camera, placed at a fixed offset from the regular GUI
 * camera. PreInitMiniGame builds the shared camera, UI and effect objects once, and picks the
 * mini-game from the fever rune type. StartMiniGame blocks skills with a private key and runs a
 * timed coroutine that creates, reveals and starts the game, then hands input to that camera.
 * EndMiniGame turns input off and brings the GUI cameras back, then after a delay tears the game
 * down, restores the music, lifts the block and calls the caller's callback with score and gear.
 * DestroyAll runs on gameplay exit, frees everything and lets the next PreInitMiniGame rebuild it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TOS;

public class MiniGameHandler
{
    ////////////////////////////////////////////////////////
    // public

    public static Vector3 miniGameCameraOffset
    {
        get
        {
            // The mini-game camera sits at the GUI camera position plus this offset, and the
            // button effect in StartMiniGame2 is shifted by it too.
            return new Vector3(0, -10000, 0);
        }
    }

    public static void PreInitMiniGame(int feverModeType, int feverModeSubType = 0)
    {
		// Removing before adding keeps exactly one DestroyAll handler, however often this is
		// called.
		SkillInstance.actualExitGameplayEvent -= DestroyAll;
		SkillInstance.actualExitGameplayEvent += DestroyAll;
		

		// Until DestroyAll clears the flag, later calls skip everything below, so a different
		// feverModeType picks no new mini-game.
		if(preInited)
			return;
        preInited = true;

        buttonClickedEffectPrefab = (GameObject)Resources.Load("MiniGame/activateChargeBar");
        ChargeEnergyExplodePS = ((GameObject)GameObject.Instantiate(Resources.Load("MiniGame/ChargeEnergyExplodePS"), MiniGame_FloorAttribute.instance.buttonEffectPos, Quaternion.identity)).GetComponent<ParticleSystem>();

        // The same key object is used to add and remove the skill block and to enable and disable
        // button detection.
        key = new System.Object();

		// create minigameCamera & set

		GameObject tempGo = new GameObject();
		
		var tempCamera = tempGo.AddComponent<Camera>();
		
		tempCamera.CopyFrom(GUILibObject.guiCamera);
		
		tempCamera.clearFlags = CameraClearFlags.SolidColor;
		tempCamera.depth = 1;
		
		tempGo.AddComponent<ButtonDetection>();

		tempGo.transform.position = GUILibObject.myT.position + miniGameCameraOffset;

		camControl = tempGo.AddComponent<Cam2DControl>();
        camControl.Init();

        GUILibObject.currentGUILayer = 27;

        // The camera stays hidden until StartMiniGame2 shows it after 0.3 s.
        camControl.gameObject.SetActive(false);
		

        
        // This needs camControl to exist already, because it goes through
        // camControl.buttonDetection.
        ResetEachMiniGame();
        
        miniGameUI = new MiniGameUI();
        miniGameUI.Create(camControl);

		miniGameBgmId = BgmId.MINIGAME;

        // Any unlisted type falls back to DC_MiniGame, and only ver10 receives the sub type.
        switch ((Fever.RuneType)feverModeType)
		{
            case Fever.RuneType.CRUSH:  currentMiniGame = new JellyFish_MiniGame();  break;
            case Fever.RuneType.CHAIN:  currentMiniGame = new CC_MiniGame();         break;
            case Fever.RuneType.SPIN:   currentMiniGame = new DC_MiniGame();         break;
            case Fever.RuneType.CRUSH2: currentMiniGame = new DC2_MiniGame();        break;
            case Fever.RuneType.ver10:  miniGameBgmId = BgmId.MINIGAME_MS;  currentMiniGame = new MS_MiniGame(feverModeSubType);   break;
            case Fever.RuneType.SLICE:  currentMiniGame = new Slicing_MiniGame();    break;
            case Fever.RuneType.SPEED:  miniGameBgmId = BgmId.MINIGAME_MS;  currentMiniGame = new V11_MiniGame();    break;
            case Fever.RuneType.CRASHFEVER:  miniGameBgmId = BgmId.MINIGAME_CRASHFEVER;  currentMiniGame = new CrashFever_Minigame();    break;
            case Fever.RuneType.TAPSAMEBUBBLE: miniGameBgmId = BgmId.MINIGAME; currentMiniGame = new TapSameBubble_Minigame(); break;
            default:                    currentMiniGame = new DC_MiniGame();         break;
        }
        
        currentMiniGame.PreInitResources(camControl, miniGameUI);
    }

    public static void StartMiniGame(VoidDelegateIntInt funcCalledWhenEndMiniGame)
    {
        _funcCalledWhenEndMiniGame = funcCalledWhenEndMiniGame;

        // EndMiniGame2 removes this block with the same key.
        SkillInstance.AddBlock(key);
        
        CoroutineControl.instance.StartCoroutine(StartMiniGame2());
    }



    /// <summary>
    /// Waits 0.3, 0.2, 0.7 and 1.05 s between steps, so the game starts and gets input about 2.25 s
    /// after the call.
    /// </summary>
    static IEnumerator StartMiniGame2()
    {
        var miniGameFA = MiniGame_FloorAttribute.instance;

        currentMiniGame.Create();

        MiniGame_FloorAttribute.instance.EnergyPSToExplodeSetting();

        yield return new WaitForSeconds(0.3f);
        camControl.gameObject.SetActive(true);

        // The current track is stored before the mini-game music plays, so that EndMiniGame2 can
        // restore it.
        _lastBgmId = AudioController.bgm.lastBgm;
        
        MiniGame_FloorAttribute.instance.EnergyPSToStop();

        
        yield return new WaitForSeconds(0.2f);
        
        
        MiniGame_FloorAttribute.instance.EnergyPSToSmallSetting();
        // The effect goes at the button's x and y plus the camera offset, at z -100, and is
        // destroyed after 2 s.
        GameObject.Destroy(GameObject.Instantiate(buttonClickedEffectPrefab, miniGameCameraOffset + new Vector3(miniGameFA.buttonT.position.x, miniGameFA.buttonT.position.y, -100), Quaternion.identity), 2);

        currentMiniGame.PreStart();
        
        yield return new WaitForSeconds(0.7f);
        AudioController.bgm.Play(miniGameBgmId, false);

        MiniGame_FloorAttribute.instance.EndEffect();

        yield return new WaitForSeconds(1.05f);

        currentMiniGame.Start();

        // The GUI cameras are switched off only now; EndMiniGame2 switches them on again.
        GUILibObject.guiCamera.enabled = false;
        GUI3DLib.theCamera.enabled = false;

        camControl.buttonDetection.Enable(key);
    }
    
    void MyUpdate ()
	{
    }
    
    
    /////////////////////////////////////////////////////////////
    // 결과

	public static void EndMiniGame(int score, int gear, float time)
	{
        // Input stops at once, before the delay that EndMiniGame2 waits out.
        camControl.buttonDetection.Disable(key);

        CoroutineControl.instance.StartCoroutine(EndMiniGame2(score, gear, time));
    }

    /// <summary>
    /// This does not hang on EndMiniGame: it drops the time bar and hides the mini-game camera 0.25
    /// s later.
    /// </summary>
    public static void EndMiniGameUI()
    {
        CoroutineControl.instance.StartCoroutine(EndMiniGameUI2());
    }

    static IEnumerator EndMiniGameUI2()
    {
        miniGameUI.DropTimeBar();

        yield return new WaitForSeconds(0.25f);
        camControl.gameObject.SetActive(false);
    }

    static IEnumerator EndMiniGame2(int score, int gear, float time)
    {
        GUILibObject.guiCamera.enabled = true;
        GUI3DLib.theCamera.enabled = true;

        // The GUI cameras are back before this wait, and teardown happens after it.
        yield return new WaitForSeconds(time);

		currentMiniGame.DestroyForEachGame();

        AudioController.bgm.Play(_lastBgmId, true);
        SkillInstance.RemoveBlock(key);
        ResetEachMiniGame();
    
		// The callback runs only after the block is removed and input is reset.
		_funcCalledWhenEndMiniGame(score, gear);
		SkillInstance.EndMiniGameEvent();
    }

    //////////////////////////////////////////////////
    // destroy

    static void ResetEachMiniGame()
    {
        camControl.buttonDetection.Disable(key);
    }

    static void DestroyAll()
    {
        // Unhooking here lets the next PreInitMiniGame register the handler once more.
        SkillInstance.actualExitGameplayEvent -= DestroyAll;

        // resources

        buttonClickedEffectPrefab = null;
        preInited = false;

        // This must run before currentMiniGame is set to null below.
        currentMiniGame.DestroyAll();


        // stages

        miniGameUI.Destroy();

        GameObject.Destroy(ChargeEnergyExplodePS.gameObject);

        buttonClickedEffectPrefab = null;

        currentMiniGame = null;

        miniGameUI = null;
        
        camControl.Destroy();
        camControl = null;
    }

	
	static MiniGame currentMiniGame = null;

	static System.Object key;

    static VoidDelegateIntInt _funcCalledWhenEndMiniGame;
    static Cam2DControl camControl;

    public static MiniGameUI miniGameUI;
	

    static BgmId miniGameBgmId;
    static BgmId _lastBgmId;
	
	static bool preInited = false;
    static GameObject buttonClickedEffectPrefab;
    static ParticleSystem ChargeEnergyExplodePS;
}
