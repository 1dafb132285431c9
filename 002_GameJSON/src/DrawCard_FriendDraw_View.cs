using UnityEngine;

/// <summary>
/// The draw screen: it plays the lucky draw it is given (KEY_LUCKYDRAW_OBJECT) on its draw
/// machine (drawCardEffect2), gives the drawn cards the back of their rarity, and during the
/// tutorial shows a finger pointing at the machine until the player pulls (KillFinger).
/// </summary>
public class DrawCard_FriendDraw_View : View
{
	/// <summary>
	/// How the tutorial finger moves to show the gesture a machine wants.
	/// </summary>
	public enum EFingerAnimation
	{
		NONE,
		TAP,
		SWIPE_DOWN,
		SWIPE_UP,
	}

	public static DrawCard_FriendDraw_View instance;

	private static GameObject _finger;

	public DrawCardEffect2 drawCardEffect2;
	public Transform fingerContainer_T;
	// Card backs by rarity (Monster.RareType order); a rarity without one keeps its texture.
	public Texture2D[] cardBackTextures = new Texture2D[0];

	private Luckydraw _luckydraw;

	public override void Setup(View.ViewData data)
	{
		instance = this;
		_luckydraw = data != null ? data.paramObject<Luckydraw>("KEY_LUCKYDRAW_OBJECT") : null;
		if (drawCardEffect2 != null && _luckydraw != null)
		{
			drawCardEffect2.luckydraw = _luckydraw;
		}
		base.Setup(data);
		if (Game.tutorialMode)
		{
			ShowFinger(fingerContainer_T);
		}
	}

	public static void ShowFinger(Transform parent)
	{
		KillFinger();
		_finger = ResourcesManager.PrefabLoader.Load<Button>(ResourcesManager.PrefabLoader.ID.Tutorial_Finger_Prefab).gameObject;
		if (parent != null)
		{
			_finger.transform.parent = parent;
			_finger.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Removes the tutorial finger, if one is shown.
	/// </summary>
	public static void KillFinger()
	{
		if (_finger != null)
		{
			Destroy(_finger);
			_finger = null;
		}
	}

	/// <summary>
	/// Gives a drawn card (or its shadow) the back of its rarity.
	/// </summary>
	public void SetCardTexture(GameObject card, Monster.RareType rare)
	{
		int index = (int)rare;
		if (card == null || index < 0 || index >= cardBackTextures.Length || cardBackTextures[index] == null)
		{
			return;
		}
		Renderer renderer = card.GetComponent<Renderer>();
		if (renderer != null)
		{
			renderer.material.mainTexture = cardBackTextures[index];
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
		KillFinger();
	}
}
