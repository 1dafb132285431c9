/*
 * Runs an input easter egg on a draw-card screen. Touches are raycast: tapping a button A to D or
 * pushing the joystick pivot sets inputChar, and the joystick also moves curr around eight slots
 * through JoystickSelection. When the only remaining touch ends, CharacterAppearance checks the
 * input against the sequence 2, 4, 2, 6 followed by A or B. On success it sets charId, charSkinId
 * and dir. Update sees those ids on the next check, spawns the Spine prefab under characterMove
 * and starts CharacterAttack. That coroutine plays the move, attack and sound, then destroys the
 * prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;


public class KOFTapCardEasterEgg : MonoBehaviour {
	public tk2dSprite button_ASprite;
	public tk2dSprite button_CSprite;
	public tk2dSprite button_BSprite;
	public tk2dSprite button_DSprite;
	public tk2dSprite joyStickSprite;
	public Transform joyStickPivot;
	/// <summary>
	/// Allows one joystick direction per touch; it is cleared when the last touch ends.
	/// </summary>
	public bool pressed;

	Ray ray;
	RaycastHit hit;

	/// <summary>
	/// Offset tables for JoystickSelection, indexed by (slot pair + direction) mod 4.
	/// </summary>
	int[] evenMove = new int[]{0,-1,1,0};
	int[] oddMove = new int[]{-1,4,1,0};

	public UnityEngine.Animation characterAnim;
	public GameObject characterMove;
	float buffer = 50f;
	float cameraDistance = 5000f;

	int charId;
	int charSkinId;
	int charSFX;
	GameObject prefab;
	string dir;

	int numChar = 8;
	public int curr = 7;
	public char inputChar;
	public int currVal;

	/// <summary>
	/// The digits are the joystick codes set in Update: 2 down, 4 left, 6 right.
	/// </summary>
	List<char> KyoMaiIoriAttack = new List<char>(4){'2','4','2','6'};

	public string drawCardTrigger;
	bool kyoMaiIori;

	// Use this for initialization
	void Start () {
		kyoMaiIori = false;
		curr = 7;
		pressed = false;

		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KOF_DrawCard_Annouce) , true , false);

		prefab = null;
		currVal = 0;
		drawCardTrigger = "button_GO";
		dir = "none";
		charSFX = 0;
	}

	// Update is called once per frame
	void Update () {

		for(int i = 0 ; i < Input.touchCount ; ++i )
		{
			// A button registers only while its sprite shows the "_Up" frame. Hitting any other
			// tk2dSprite puts all four buttons back to Up.
			if(Input.GetTouch(i).phase ==TouchPhase.Began)
			{
				ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
				if(Physics.Raycast(ray, out hit, cameraDistance))
				{
					if(hit.collider.gameObject.GetComponent<tk2dSprite>() != null)
					{
						switch(hit.collider.gameObject.GetComponent<tk2dSprite>().CurrentSprite.name)
						{
						case "button-A_Up":
							button_ASprite.SetSprite("button-A_Down");
							inputChar = 'A';
							break;
						case "button-B_Up":
							button_BSprite.SetSprite("button-B_Down");
							inputChar ='B';
							break;
						case "button-C_Up":
							button_CSprite.SetSprite("button-C_Down");
							inputChar ='C';
							break;
						case "button-D_Up":
							button_DSprite.SetSprite("button-D_Down");
							inputChar = 'D';
							break;
						default:
							button_ASprite.SetSprite("button-A_Up");
							button_BSprite.SetSprite("button-B_Up");
							button_CSprite.SetSprite("button-C_Up");
							button_DSprite.SetSprite("button-D_Up");
							break;
						}
					}
				}
			}
			if(Input.GetTouch(i).phase ==TouchPhase.Stationary || Input.GetTouch(i).phase ==TouchPhase.Moved)
			{
				ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
				if(Physics.Raycast(ray, out hit, cameraDistance))
				{
					if(hit.collider.name == joyStickPivot.gameObject.name && !pressed)
					{
						// The collider bounds, pulled in by buffer (50), mark the edges. Right is
						// tested before left, up and down, so a touch in a corner counts as
						// horizontal.
						if(Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(i).position.x , Input.GetTouch(i).position.y)).x > joyStickPivot.GetComponent<BoxCollider>().bounds.max.x - buffer)
						{
							joyStickPivot.eulerAngles = new Vector3(joyStickPivot.eulerAngles.x , joyStickPivot.eulerAngles.y , -35);
							curr = JoystickSelection(curr , "right");
							inputChar = '6';
							pressed = true;
							AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KOF_DrawCard_CharSelect) , true , false);
						}
						else if(Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(i).position.x , Input.GetTouch(i).position.y)).x < joyStickPivot.GetComponent<BoxCollider>().bounds.min.x + buffer)
						{
							joyStickPivot.eulerAngles = new Vector3(joyStickPivot.eulerAngles.x , joyStickPivot.eulerAngles.y , 35);
							curr = JoystickSelection(curr , "left");
							inputChar = '4';
							pressed = true;
							AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KOF_DrawCard_CharSelect) , true , false);
						}
						else if(Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(i).position.x , Input.GetTouch(i).position.y)).y > joyStickPivot.GetComponent<BoxCollider>().bounds.max.y - buffer)
						{
							joyStickPivot.eulerAngles = new Vector3(-35 , joyStickPivot.eulerAngles.y , joyStickPivot.eulerAngles.z);
							curr = JoystickSelection(curr , "up");
							inputChar = '8';
							pressed = true;
							AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KOF_DrawCard_CharSelect) , true , false);
						}
						else if(Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(i).position.x , Input.GetTouch(i).position.y)).y < joyStickPivot.GetComponent<BoxCollider>().bounds.min.y + buffer)
						{
							joyStickPivot.eulerAngles = new Vector3(35 , joyStickPivot.eulerAngles.y , joyStickPivot.eulerAngles.z);
							curr = JoystickSelection(curr , "down");
							inputChar = '2';
							pressed = true;
							AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KOF_DrawCard_CharSelect) , true , false);
						}
					}
				}
			}
			if(Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled)
			{
				// Input is judged only when the last finger lifts. inputChar is not cleared here,
				// so a tap that hits nothing submits the previous input again.
				if(Input.touchCount == 1)
				{
					CharacterAppearance(inputChar , currVal);
					pressed = false;
					button_ASprite.SetSprite("button-A_Up");
					button_BSprite.SetSprite("button-B_Up");
					button_CSprite.SetSprite("button-C_Up" );
					button_DSprite.SetSprite("button-D_Up");
					joyStickPivot.eulerAngles = new Vector3(0,0,0);
				}
			}
		}


		// JoystickSelection can return -1. For example, slot 0 going left uses evenMove[1] = -1,
		// and C#'s % keeps the sign, giving (0 - 1) % 8 = -1, which wraps here to 7.
		curr = curr < 0 ?  7 : curr;
		// Both ids are nonzero only after CharacterAppearance has completed the sequence.
		if(charSkinId != 0 && charId != 0)
		{
			if(prefab != null)
			{
				Destroy(prefab);
			}

		// If GetSpine returns null, the ids stay set and the spawn is tried again on the next
		// frame.
		prefab = SpineMonsterManager.GetInstance().GetSpine(charSkinId);
			if(prefab != null)
			{
				prefab.transform.parent = characterMove.transform;
				prefab.transform.localPosition = Vector3.zero;
				prefab.transform.localScale = new Vector3(1 , 1 , 1);

				// StartCoroutine runs CharacterAttack up to its first yield at once, so it reads
				// charId and charSFX before the resets below.
				StartCoroutine(CharacterAttack(dir));

				inputChar = 'n';
				currVal = 0;
				charId = 0;
				charSkinId = 0;
				charSFX = 0;
			}
		}
	}

	/// <summary>
	/// Slots are taken in pairs (0-1, 2-3, 4-5, 6-7), and the pair index shifts which table entry a
	/// direction uses. For example, slot 1 going left: oldNew 0, dirNum 1, oddMove[1] = 4, so the
	/// result is 5. Slot 3 going right: oldNew 1, (1 + 3) % 4 = 0, oddMove[0] = -1, so the result
	/// is 2.
	/// </summary>
	private int JoystickSelection(int curr , string dir)
	{
		int oldNew = 0;
		int dirNum = 0;
		switch(dir)
		{
		case "up":
			dirNum = 0;
			break;
		case "left":
			dirNum = 1;
			break;
		case "down":
			dirNum = 2;
			break;
		case "right":
			dirNum = 3;
			break;
		default:
			break;
		}

		if ( curr %2  == 0)	// even
		{
			oldNew = curr / 2;
			return ( curr + evenMove[(oldNew + dirNum)%4] ) % numChar;
		}
		else				//odd
		{
			oldNew = (curr - 1) / 2 ;
			return ( curr + oddMove[(oldNew + dirNum)%4] ) % numChar;
		}
	}

	/// <summary>
	/// i is currVal, the number of steps matched so far. A wrong input resets it to 0, but
	/// kyoMaiIori is left as it is.
	/// </summary>
	private void CharacterAppearance(char input , int i)
	{
		// UnityEngine.Random.Range with ints excludes the max, so this is a fair 0 or 1.
		bool leftOrRight = Random.Range(0,2) == 0 ? true : false;
		bool condi = true;

		if(i < 4)
			condi = input == KyoMaiIoriAttack[i] ? true : false;
		else
			condi = (input == 'A' ||  input == 'B') ? true : false;

		if(condi)			// KyoMaiIori Transform
		{
			if(i < 4)
			{
				if(input == KyoMaiIoriAttack[i])
				{
					// Only a match on the fourth step (i = 3) sets the flag; earlier matches clear
					// it.
					kyoMaiIori = i == 3 ?  true : false;
				}
			}
			else
			{
				// For example, after 2, 4, 2, 6 currVal is 4 and the flag is set. Pressing A then
				// picks one of two characters at random along with its direction, while B always
				// picks skin 6083, moving right to left.
				if( kyoMaiIori && input == 'A')
				{
					if(leftOrRight)
					{
						currVal = 0;
						dir = "leftToRight";
						charId =1575;
						charSkinId = 6082;
						charSFX = 0;
					}
					else
					{
						currVal = 0;
						dir = "rightToLeft";
						charId = 1572;
						charSkinId = 6081;
						charSFX = 1;
					}
					return;
				}
				else if(kyoMaiIori && input =='B')
				{
					currVal = 0;
					dir = "rightToLeft";
					charId = 1576 ;
					charSkinId = 6083;
					charSFX = 1;
					return;
				}
			}
			// Both finishing branches return before this, so the counter goes back to 0 instead of
			// growing past 4.
			currVal++;
		}
		else
		{
			currVal = 0;
		}
	}

	public IEnumerator CharacterAttack(string dir)
	{
		string initAnim = string.Empty;
		string endAnim = string.Empty;

		if(prefab != null)
		{
			// Any other dir leaves both clip names empty.
			switch(dir)
			{
			case "rightToLeft" :
				initAnim = "initRToL";
				endAnim = "endRToL";
				break;
			case "leftToRight" :
				initAnim = "initLToR";
				endAnim = "endLToR";
				break;
			default:
				break;
			}

			characterAnim.Play(initAnim);

			Spine.AnimationState anim = prefab.GetComponent<SkeletonAnimation>().state;
			if(anim != null)
			{
				// Track 0 plays "attack" once, blending in over 0.2 seconds, and the wait below
				// lasts until track.AnimationEnd.
				TrackEntry track = anim.SetAnimation(0 , "attack" , false);
				track.MixDuration = 0.2f;

				AudioClip ac = ResourcesManager.AudioLoader.MonsterSFX.Load(charId , charSFX);
				if(ac != null)
					AudioController.sfx.Play(ac  , true , false);

				yield return new WaitForSeconds(track.AnimationEnd);

				if(anim != null)
					anim.SetAnimation(0 , "idle" , true);
				ResourcesManager.AudioLoader.MonsterSFX.Unload();

				// The end clip is queued behind the one playing, and the prefab is destroyed only
				// after the end clip's length has passed.
				characterAnim.PlayQueued(endAnim);
				yield return new WaitForSeconds(characterAnim.GetClip(endAnim).length );

				Destroy(prefab);
			}
		}

		yield break;
	}
}
