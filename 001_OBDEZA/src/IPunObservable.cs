/*
 * Lets an object exchange its state through a PhotonStream, given the message info.
 */
using UnityEngine;

public interface IPunObservable
{
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
