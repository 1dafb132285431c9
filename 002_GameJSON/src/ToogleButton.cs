/*
 * A drag-to-switch toggle. Pressing the button records the finger position, and global finger
 * moves map the horizontal drag distance onto one of the frames named in toogleSpriteNames. Frame
 * ids are looked up once into a static array shared by every instance, so all instances rely on
 * the first one's names and sprite collection. On release _AutoSwitch steps one frame per call
 * toward the nearer end, then runs onTurnOn at index 0 or onTurnOff at the last index. Awake
 * installs empty callbacks through init.
 */
using UnityEngine;
using System.Collections;

public class ToogleButton : MonoBehaviour 
{
	public tk2dSprite toogle_Sprite;
	public string[] toogleSpriteNames;
	private static int[] toogleSpriteIds = new int[0];
	private int currentIndex;
	public Button button;
	public float totalWidth;
	public bool active = false;
	public Vector2 downPosition;
	private System.Action onTurnOn;
	private System.Action onTurnOff;

	public bool enabled = true;

	// Use this for initialization
	void Awake () 
	{
		// Only the first instance to wake fills the static cache. Later instances reuse it.
		if(toogleSpriteIds.Length == 0)
		{
			toogleSpriteIds = new int[toogleSpriteNames.Length];
			for(int i=0; i < toogleSpriteNames.Length; i++)
			{
				toogleSpriteIds[i] = toogle_Sprite.GetSpriteIdByName(toogleSpriteNames[i]);
			}
		}
		
		totalWidth = this.button.GetComponent<Collider>().bounds.size.x;
		init(delegate {  }, delegate {  });
	}

	void init(System.Action onTurnOn, System.Action onTurnOff)
	{
		this.onTurnOn = onTurnOn;
		this.onTurnOff = onTurnOff;
		
		button.onFingerDown = delegate(Vector2 fingerPos)
		{
			if(enabled)
			{
				active = true;
				downPosition = fingerPos;
				// At the last frame the start point shifts right by totalWidth, so with no
				// movement newPosX equals totalWidth and the index clamps to the last frame.
				if(currentIndex == toogleSpriteIds.Length - 1)
				{
					downPosition = new Vector2(downPosition.x + totalWidth, downPosition.y);
				}
			}
		};
		iTouch.onGlobalFingerMove += _OnFingerMove;
		button.onFingerUp = delegate(Vector2 obj) {
			StartCoroutine(_AutoSwitch());
		};
	}
	
	void OnDestroy()
	{
		iTouch.onGlobalFingerMove -= _OnFingerMove;
	}

	void _OnFingerMove (Vector2 fingerPos)
	{
		if(!active)
		{
			return;
		}
		
		if(!enabled)
		{
			return;
		}
		
		// Dragging left raises the index. Example: width 300 with 3 frames gives 100 per frame, so
		// a 150 leftward drag yields index 1. A rightward drag goes negative and clamps to 0.
		float newPosX = downPosition.x - fingerPos.x;
		
		if(newPosX > totalWidth)
		{
			newPosX = totalWidth;
		}
		
		if(newPosX < -totalWidth)
		{
			newPosX = -totalWidth;
		}
		
		_SwitchTo((int)(newPosX / (totalWidth / toogleSpriteIds.Length)));
	}
	
	IEnumerator _AutoSwitch()
	{
		yield return null;
		active = false;
		enabled = false;
		if(currentIndex == 0)
		{
			enabled = true;
			onTurnOn();
		}
		else if(currentIndex == toogleSpriteIds.Length - 1) 
		{
			enabled = true;
			onTurnOff();
		}
		else
		{
			// Middle frames settle toward the nearer end while input stays disabled. With 3
			// frames, index 1 is not above 1.5, so it steps to 0 and then calls onTurnOn.
			if(currentIndex > toogleSpriteIds.Length / 2f)
			{
				_SwitchTo(++currentIndex);	
			}
			else
			{
				_SwitchTo(--currentIndex);
			}
			StartCoroutine(_AutoSwitch());
		}
	}


	void _SwitchTo (int index)
	{
		if(index < 0)
		{
			index = 0;
		}
		if(index >= toogleSpriteIds.Length)
		{
			index = toogleSpriteIds.Length - 1;
		}
		toogle_Sprite.spriteId = toogleSpriteIds[index];
		currentIndex = index;
	}
}
