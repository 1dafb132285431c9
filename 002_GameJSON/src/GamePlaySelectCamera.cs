/*
 * Turns pointer input into GUI_Button events for the gameplay selection screens through one lazily
 * created camera. GetInstance builds it from a prefab under RestoreGameplay's per-game parent, and
 * GetCamera reads instance, so GetInstance must run first. Each frame Update raycasts from the
 * pointer. A press fires the down events and records that button as both down and over. A drag
 * fires over events. A release notifies globalMouseUpEvent subscribers before any up event.
 */
using UnityEngine;

public class GamePlaySelectCamera : iMonoBehaviour {

	public static GamePlaySelectCamera instance;
	public static Camera myCamera;
	public Transform dialogRoot;
	static Ray	ray;		// Ray used for grabbing objects
	static RaycastHit  clickedPoint;
	/** The current over GUI button, and the current going-down GUI button. **/
	GUI_Button	currentOverGUIButton;
	GUI_Button 	currentDownGUIButton;

	protected static GUI_Button tmpMyGUIButton;
	
	/** The event that would be fired whenever the finger up. Use "+=" to add your function to this event**/
	public event VoidDelegate globalMouseUpEvent;

	public static GamePlaySelectCamera GetInstance()
	{
		if(instance == null)
		{
			instance = ((GameObject)Instantiate(Resources.Load("GamePlaySelect_UI/Prefab/GamePlaySelectCamera_Prefab"))).GetComponent<GamePlaySelectCamera>();
			instance.transform.parent = RestoreGameplay.gameObjectDisableEachGameT;
			instance.Setup();
		}
		
		return instance;
	}
	
	public void Setup()
	{
		transform.position = new Vector3(0f, -30000f, -30000f);
		_CheckAssets();
	}
	
	public static Camera GetCamera()
	{
		if(myCamera == null)
		{
			myCamera = instance.GetComponent<Camera>();
		}
		return myCamera;
	}
	
	public void DeActivate()
	{
		instance = null;
		Destroy(gameObject);
	}
	
	public ResourcesManager.TextureLoader.LiquidableAssets[] bundleAssets;
	void _CheckAssets()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(bundleAssets, false);
		
	}
	
	void Update ()
	{
		if(InputHandler.GetMouseButtonDown())
		{
			ray = GetCamera().ScreenPointToRay(InputHandler.mousePosition);
			// Mask 768 has bits 8 and 9 set, so only colliders on layers 8 and 9 are hit.
			if(Physics.Raycast(ray, out clickedPoint, Mathf.Infinity, 768))
			{
				tmpMyGUIButton = clickedPoint.transform.GetComponent<GUI_Button>();
				tmpMyGUIButton.ButtonDownEvent(clickedPoint.transform);
				tmpMyGUIButton.ButtonDownWithFingerPosEvent(clickedPoint.point);
				
				currentDownGUIButton = currentOverGUIButton = tmpMyGUIButton;
			}
		}
		else if(InputHandler.GetMouseButtonUp())
		{
			if(globalMouseUpEvent != null)
			{
				globalMouseUpEvent();
			}
			ray = GetCamera().ScreenPointToRay(InputHandler.mousePosition);
			if(Physics.Raycast(ray, out clickedPoint, Mathf.Infinity, 768))
			{
				tmpMyGUIButton = clickedPoint.transform.GetComponent<GUI_Button>();
				
				// A click counts only if the release lands on the button that took the press;
				// releasing elsewhere just clears currentDownGUIButton.
				if(tmpMyGUIButton == currentDownGUIButton)
				{
					tmpMyGUIButton.ButtonUpEvent(clickedPoint.transform, -1);
				}
			}
			currentDownGUIButton = null;
		}
		else if(InputHandler.GetMouseButton())
		{
			ray = GetCamera().ScreenPointToRay(InputHandler.mousePosition);
			if(Physics.Raycast(ray, out clickedPoint, Mathf.Infinity, 768))
			{
				tmpMyGUIButton = clickedPoint.transform.GetComponent<GUI_Button>();
				
				if(tmpMyGUIButton != currentOverGUIButton)
				{
					// If the button declines the over event, currentOverGUIButton is kept, so the
					// call repeats on following frames while the pointer stays there.
					if(tmpMyGUIButton.ButtonOverEvent(clickedPoint.transform))
					{
						currentOverGUIButton = tmpMyGUIButton;
					}
				}
			}
			else
			{
				// Clearing it lets re-entering the same button fire its over event again.
				currentOverGUIButton = null;
			}
		}
	}
}
