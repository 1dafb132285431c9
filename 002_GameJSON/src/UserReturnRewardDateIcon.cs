using UnityEngine;

/// <summary>
/// One day's box of the returning-player check-in (UserReturnRewardCheckinDateIcon_Prefab); the dialog lays the
/// boxes out in rows of seven (DialogBuilder.SetScrollUserReturnRewardCheckinBoxes).
/// </summary>
public class UserReturnRewardDateIcon : MonoBehaviour {
}
