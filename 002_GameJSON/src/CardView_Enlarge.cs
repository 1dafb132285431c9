/*
 * Shows a card's monster enlarged in a full-screen view and returns it to the card afterwards.
 * Setup borrows the monster object and the speaker button from a CardView and saves their parent,
 * transform and active state. It then lays out the background, mask, close and detect buttons
 * around the safe-area centre and calls PopUp. PopUp and PopOut each fade a black mask in, swap
 * the objects while the screen is covered, then fade the mask out. PopOut writes the saved state
 * back and deactivates the view. For ids in needBGMonsterID, a monster taller than the visible
 * area is scrolled with an iScroll over a tiled background.
 */
using UnityEngine;
using System.Collections.Generic;
using TOS;


public class CardView_Enlarge : iMonoBehaviour {

	/// <summary>
	/// Replaced in Setup by the card view's Speaker_Btn, so any value set in the inspector is
	/// overwritten.
	/// </summary>
	public Button				playBtn;

	/// <summary>
	/// Active state, parent and world position of the borrowed button, saved in Setup and written
	/// back in PopOut.
	/// </summary>
	bool						playBtnOriStatus;
	Transform					playBtnOriParent;
	Vector3						playBtnOriPos;

	public Button 				closeBtn;

	public Button				detectBtn;
	public tk2dSprite			bg;
	public tk2dSprite			mask;
	public tk2dSprite			blackBG;
	/// <summary>
	/// Created only in the needBG branch when the monster is taller than the visible height. Update
	/// and the finger handlers drive it.
	/// </summary>
	iScroll						scroll;
	float						contentWidth;
	CardView					cardView;
	Card 						card;
	GameObject					monster;
	/// <summary>
	/// World position, local scale and world rotation of the monster before PopUp reparents it
	/// under bg. PopOut restores them.
	/// </summary>
	Vector3						oriPos;
	Vector3						oriScale;
	Quaternion					oriRotate;
	/// <summary>
	/// True when the card monster has a spine_GO. It adds a per-skin offset in PopUp and decides
	/// whether a tap shows the play button.
	/// </summary>
	bool						isSpine;

	//card.monsterId == 1763 , must add a BG
	int[]						needBGMonsterID = { 1763 };

	public tk2dSprite			dummy;
	/// <summary>
	/// Copies of dummy parented under bg to extend the background down the full scroll height.
	/// </summary>
	List<tk2dSprite>			loopBgList = new List<tk2dSprite>();
	/// <summary>
	/// Local y of bg. Children of bg (monster, loop tiles) subtract it from their own local y.
	/// </summary>
	float						specialYOffset = 0;
	// Extra ratio used to adapt the offsets to resolutions other than the reference one
	float						extraRatio = 0;

	#region LIFETIME
	/// <summary>
	/// Requires the monster texture to exist. Setup may be called again: earlier global finger
	/// handlers are removed and the old scroll is stopped first.
	/// </summary>
	public void Setup(CardView cardView, Card card)
	{
		// Example: IHATEDOGULAR_SCALE 1.21875 gives extraRatio 1, so a KONOSUBA card gets -135 +
		// -65 = -200. A scale of 1 gives 0 and -135.
		extraRatio	= (Common.IHATEDOGULAR_SCALE-1f) / 0.21875f;
		specialYOffset = 0;
		if(card.rare == Monster.RareType.KONOSUBA){
			specialYOffset = -135 + -65 * extraRatio;
		}
		// Returns before the view is activated, so nothing is shown and no handlers are attached.
		if(cardView.cardMonster.GetTexture() == null) {
			Debug.LogWarning("CardView Cannot get monster");
			return;
		}
		if(scroll != null) {
			// The iTouch events are global, so without this a repeated Setup would call the finger
			// handlers twice per event.
			iTouch.onGlobalFingerMove -= _OnFingerMove;
			iTouch.onGlobalFingerUp   -= _OnFingerUp;
			scroll.Stop();
		}
		gameObject.SetActive(true);
		// Default layout: shifted off centre by SCREEN_SAFE_AREA_TO_CENTER_X and rotated 90° about
		// z. The needBG branch below overrides both.
		transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X + Common.SCREEN_SAFE_AREA_TO_CENTER_X, 
			Common.SCREEN_SAFE_AREA_CENTER_Y, transform.position.z);
		transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
		bg.transform.localPosition = new Vector3(0, specialYOffset, 0);

		this.cardView = cardView;
		this.card = card;
		isSpine = cardView.cardMonster.spine_GO != null;

		// bg reuses the card room's sprite. "Tower_Back" is scaled 1.6, any other sprite 1.1, both
		// multiplied by IHATEDOGULAR_SCALE.
		bg.SetSprite(cardView.cardRoom.spriteId);
		if (bg.CurrentSprite.name.Equals("Tower_Back"))
			bg.scale = new Vector3(1.6f, 1.6f,1.6f) * Common.IHATEDOGULAR_SCALE;
		else
			bg.scale = new Vector3(1.1f, 1.1f,1.1f) * Common.IHATEDOGULAR_SCALE;

		// The mask and black background are placed twice the safe-area-to-centre distance from the
		// centre. The needBG branch moves them with the Y sign flipped.
		mask.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X - Common.SCREEN_SAFE_AREA_TO_CENTER_X * 2,
			Common.SCREEN_SAFE_AREA_CENTER_Y + Common.SCREEN_SAFE_AREA_TO_CENTER_Y * 2, 
			mask.transform.position.z);
		blackBG.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X - Common.SCREEN_SAFE_AREA_TO_CENTER_X * 2,
			Common.SCREEN_SAFE_AREA_CENTER_Y + Common.SCREEN_SAFE_AREA_TO_CENTER_Y * 2, 
			blackBG.transform.position.z);

		playBtn				= cardView.Speaker_Btn;
		// Captured before PopUp reparents and moves the button.
		playBtnOriPos		= playBtn.transform.position;
		playBtnOriParent	= playBtn.transform.parent;
		playBtnOriStatus	= playBtn.gameObject.activeSelf;

		// RotateDialog is hooked only for monsters outside needBGMonsterID. The close handler
		// removes it, which is harmless when it was never added.
		if(!needBGMonsterID.Contains(card.monsterId)){
			playBtn.onTap		+= RotateDialog;
		}

		// Corner at 4/5 of the safe-area distance. Assigning onTap with = replaces any handler
		// from an earlier Setup. All input is unhooked before PopOut, so a closing view no longer
		// receives scroll input.
		closeBtn.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X - Common.SCREEN_SAFE_AREA_TO_CENTER_X * 4/5, Common.SCREEN_SAFE_AREA_CENTER_Y - Common.SCREEN_SAFE_AREA_TO_CENTER_Y * 4/5, closeBtn.transform.position.z);
		closeBtn.onTap 		= delegate {
			detectBtn.onFingerDown-= _OnFingerDown;
			iTouch.onGlobalFingerMove -= _OnFingerMove;
			iTouch.onGlobalFingerUp   -= _OnFingerUp;
			playBtn.onTap		-= RotateDialog;
			PopOut();
		};

		detectBtn.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, Common.SCREEN_SAFE_AREA_CENTER_Y, detectBtn.transform.position.z);
		detectBtn.gameObject.GetComponent<BoxCollider>().size = new Vector3(Common.SCREEN_SAFE_AREA_TO_CENTER_Y * (-3), Common.SCREEN_SAFE_AREA_TO_CENTER_X * 3, 1);
		detectBtn.onTap		= delegate {
			closeBtn.gameObject.SetActive(true);
			playBtn.gameObject.SetActive(isSpine);
		};

		monster				= cardView.cardMonster.GetTexture();
		oriPos				= monster.transform.position;
		oriScale			= monster.transform.localScale;
		oriRotate			= monster.transform.rotation;

		// World height of the monster after PopUp's 1.5× enlargement. Example: mesh height 2 and
		// lossy y scale 100 give 300.
		float height		= monster.GetComponent<MeshFilter>().mesh.bounds.size.y * monster.transform.lossyScale.y * 1.5f;
		// This layout is unrotated: the view sits one safe-area distance above centre, the close
		// button moves to the other corner, and the detect collider axes are not swapped.
		if(needBGMonsterID.Contains(card.monsterId)){
			transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X , 
				Common.SCREEN_SAFE_AREA_CENTER_Y + Common.SCREEN_SAFE_AREA_TO_CENTER_Y, 
				transform.position.z);
			transform.rotation = Quaternion.identity;
			closeBtn.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X + Common.SCREEN_SAFE_AREA_TO_CENTER_X * 4/5, Common.SCREEN_SAFE_AREA_CENTER_Y - Common.SCREEN_SAFE_AREA_TO_CENTER_Y * 4/5, closeBtn.transform.position.z);
			detectBtn.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, Common.SCREEN_SAFE_AREA_CENTER_Y, detectBtn.transform.position.z);
			detectBtn.gameObject.GetComponent<BoxCollider>().size = new Vector3(Common.SCREEN_SAFE_AREA_TO_CENTER_X * 3, Common.SCREEN_SAFE_AREA_TO_CENTER_Y * (-3), 1);
			mask.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X - Common.SCREEN_SAFE_AREA_TO_CENTER_X * 2,
				Common.SCREEN_SAFE_AREA_CENTER_Y - Common.SCREEN_SAFE_AREA_TO_CENTER_Y * 2,
				mask.transform.position.z);
			blackBG.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X - Common.SCREEN_SAFE_AREA_TO_CENTER_X * 2,
				Common.SCREEN_SAFE_AREA_CENTER_Y - Common.SCREEN_SAFE_AREA_TO_CENTER_Y * 2,
				blackBG.transform.position.z);

			// Visible height is |2.7 × SCREEN_SAFE_AREA_TO_CENTER_Y × parent lossy y scale|.
			// Scrolling is set up only when the monster is taller.
			float scrollHeight = Mathf.Abs(Common.SCREEN_SAFE_AREA_TO_CENTER_Y * 2.7f * monster.transform.parent.lossyScale.y);
			if(height > scrollHeight){
				if(scroll != null) {
					iTouch.onGlobalFingerMove -= _OnFingerMove;
					iTouch.onGlobalFingerUp   -= _OnFingerUp;
				}
				// The scroll moves bg, and with it the reparented monster, over content of the
				// monster's height inside a window of scrollHeight.
				scroll = new iScroll(bg.gameObject, height, scrollHeight, null, null);
				// Finger down comes only from the detect button. Move and up are global, so a drag
				// that leaves the button is still followed.
				detectBtn.onFingerDown+= _OnFingerDown;
				iTouch.onGlobalFingerMove += _OnFingerMove;
				iTouch.onGlobalFingerUp   += _OnFingerUp;
				scroll.Stop();

				// Adds dummy tiles until bg height plus i tiles reaches the monster height.
				// Example: bg 400, tile 200, height 900 gives 400, 600 and 800 (each below 900, so
				// a tile is added), then 1000 stops, leaving 3 tiles. Each tile sits in bg's local
				// space below bg by its index, shifted by -specialYOffset.
				int i = 0;
				while(bg.GetBounds().size.y * bg.transform.lossyScale.y + dummy.GetBounds().size.y * dummy.transform.lossyScale.y * i < height){
					loopBgList.Add(GameObject.Instantiate (dummy.gameObject).GetComponent<tk2dSprite>());
					loopBgList[i].gameObject.SetActive(true);
					loopBgList[i].transform.SetParent(bg.transform);
					loopBgList[i].transform.localPosition = new Vector3(0, bg.GetBounds().size.y + loopBgList[i].GetBounds().size.y * i - specialYOffset, 0);
					loopBgList[i].transform.localScale = Vector3.one;
					loopBgList[i].transform.localRotation = Quaternion.identity;
					i++;
				}
			}
		}
		// These stay hidden until PopUp shows bg behind the mask or a tap reveals the close
		// button.
		closeBtn.gameObject.SetActive(false);
		bg.gameObject.SetActive(false);
		blackBG.gameObject.SetActive(false);
		PopUp();
	}

	void Update() {
		// The two false flags are passed on every frame while a scroll exists.
		if(scroll != null) scroll.OnUpdate(false, false);
	}

	void _OnFingerDown(Vector2 fingerPos) {
		// Screen positions are converted by SF.getRelativeVector before reaching the scroll.
		scroll.OnFingerDown(SF.getRelativeVector(fingerPos,null, false));
	}

	void _OnFingerMove(Vector2 fingerPos) {
		scroll.OnFingerMove(SF.getRelativeVector(fingerPos, null, false), true);
	}

	void _OnFingerUp() {
		scroll.OnFingerUp();
	}
	#endregion LIFETIME

	#region PUBLIC
	/// <summary>
	/// Two chained 0.3 s linear fades of the mask alpha, 0.6 s in total. The objects are moved in
	/// the first fade's oncomplete, while the screen is fully black.
	/// </summary>
	public void PopUp() {
		mask.gameObject.SetActive(true);
		mask.color = Color.clear;

		iTween.ValueTo(mask.gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", 0.3f,
			"easetype", iTween.EaseType.linear,
			"onupdate", (System.Action<object>)delegate(object newVal) {
				mask.color = new Color(0, 0, 0, (float)newVal);
			},
			"oncomplete", (System.Action<object>)delegate(object newVal) {
				// The monster goes under bg, 50 up (minus specialYOffset) at z -10 in front of it,
				// at 1.5× scale. A spine monster also gets its skin offset, scaled 1.5 to match.
				monster.transform.SetParent(bg.transform);
				if(isSpine)
					monster.transform.localPosition = new Vector3(0, 50 - specialYOffset, -10f) + SpineMonsterPosition.GetOffset(card.skinTextureId).GetCardOffset() * 1.5f;
				else
					monster.transform.localPosition = new Vector3(0, 50 - specialYOffset, -10f);
				monster.transform.localScale 	= oriScale * 1.5f;
				monster.transform.localRotation = Quaternion.identity;

				// The play button moves under this view, into a top corner that depends on needBG,
				// with local z -50. It stays hidden until the detect button is tapped.
				playBtn.transform.SetParent(transform);
				playBtn.transform.localRotation = Quaternion.identity;
				if(needBGMonsterID.Contains(card.monsterId)){
					playBtn.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X - Common.SCREEN_SAFE_AREA_TO_CENTER_X * 4/5, Common.SCREEN_SAFE_AREA_CENTER_Y + Common.SCREEN_SAFE_AREA_TO_CENTER_Y * 4/5, playBtn.transform.position.z);
				}else{
					playBtn.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X + Common.SCREEN_SAFE_AREA_TO_CENTER_X * 4/5, Common.SCREEN_SAFE_AREA_CENTER_Y + Common.SCREEN_SAFE_AREA_TO_CENTER_Y * 4/5, playBtn.transform.position.z);
				}
				playBtn.transform.localPosition = new Vector3(playBtn.transform.localPosition.x, playBtn.transform.localPosition.y, -50);
				playBtn.gameObject.SetActive(false);

				bg.gameObject.SetActive(true);
				blackBG.gameObject.SetActive(!needBGMonsterID.Contains(card.monsterId));
				blackBG.gameObject.SetActive(false);
				iTween.ValueTo(mask.gameObject, iTween.Hash(
					"from", 1f,
					"to", 0f,
					"time", 0.3f,
					"easetype", iTween.EaseType.linear,
					"onupdate", (System.Action<object>)delegate(object newnewVal) {
						mask.color = new Color(0, 0, 0, (float)newnewVal);
					},
					"oncomplete", (System.Action<object>)delegate(object newnewVal) {
						mask.gameObject.SetActive(false);
					}
				));
			}
		));
	}

	/// <summary>
	/// Mirrors PopUp. The objects are restored while the mask is opaque, and the whole view is
	/// deactivated only after the mask has faded out.
	/// </summary>
	public void PopOut() {
		mask.gameObject.SetActive(true);
		mask.color = Color.clear;

		iTween.ValueTo(mask.gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", 0.3f,
			"easetype", iTween.EaseType.linear,
			"onupdate", (System.Action<object>)delegate(object newVal) {
				mask.color = new Color(0, 0, 0, (float)newVal);
			},
			"oncomplete", (System.Action<object>)delegate(object newVal) {
				// The monster returns under cardView.cardMonster. It is placed by saved world
				// position and rotation but by local scale, matching how they were captured.
				monster.transform.SetParent(cardView.cardMonster.transform);
				monster.transform.position 		= oriPos;
				monster.transform.localScale 	= oriScale;
				monster.transform.rotation 		= oriRotate;
				closeBtn.gameObject.SetActive(false);

				playBtn.transform.SetParent(playBtnOriParent);
				playBtn.gameObject.SetActive(playBtnOriStatus);
				playBtn.transform.position 		= playBtnOriPos;
				playBtn.transform.localRotation = Quaternion.identity;

				bg.gameObject.SetActive(false);
				blackBG.gameObject.SetActive(false);
				iTween.ValueTo(mask.gameObject, iTween.Hash(
					"from", 1f,
					"to", 0f,
					"time", 0.3f,
					"easetype", iTween.EaseType.linear,
					"onupdate", (System.Action<object>)delegate(object newnewVal) {
						mask.color = new Color(0, 0, 0, (float)newnewVal);
					},
					"oncomplete", (System.Action<object>)delegate(object newnewVal) {
						mask.gameObject.SetActive(false);
						gameObject.SetActive(false);
					}
				));
			}
		));
	}
	/// <summary>
	/// Looks up the dialog by its clone name and does nothing if it is missing. Otherwise it
	/// rotates the dialog 90° about z to match this view and doubles the x size of its
	/// wholeScreenButton collider.
	/// </summary>
	public void RotateDialog(){
		GameObject dialog = GameObject.Find("DialogTemplate(Clone)");
		if(dialog != null){
			dialog.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
			BoxCollider boxCollider = dialog.transform.Find("wholeScreenButton").gameObject.GetComponent<BoxCollider>();
			boxCollider.size = new Vector3(boxCollider.size.x * 2, boxCollider.size.y, boxCollider.size.z);
		}
	}
	#endregion PUBLIC
}
