using System;
using UnityEngine;

/// <summary>
/// A seat in the multiplayer lobby: the player sitting there (null for an empty seat), the
/// leader card under cardIconRoot_T, and whether the master locked the seat (a locked seat takes
/// no player, so the room holds one fewer).
/// </summary>
public class MultiPlay_Lobby_PlayerInfoPanel : MonoBehaviour
{
	public Transform cardIconRoot_T;
	public TextContent name_TC;
	public GameObject lock_GO;

	public MPRoomPlayer player;

	private bool _isLocked;

	public bool isLocked
	{
		get { return _isLocked; }
	}

	/// <summary>
	/// Locks (lockSeat) or unlocks the seat; onLock or onUnlock runs when the state changed.
	/// </summary>
	public void Lock(bool lockSeat, Action onLock, Action onUnlock)
	{
		if (lockSeat == _isLocked)
		{
			return;
		}
		_isLocked = lockSeat;
		if (lock_GO != null)
		{
			lock_GO.SetActive(lockSeat);
		}
		Action done = lockSeat ? onLock : onUnlock;
		if (done != null)
		{
			done();
		}
	}
}
