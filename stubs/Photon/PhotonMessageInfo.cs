// Stands in for Photon PUN's PhotonMessageInfo (who sent a message, and when); named as a type only.
public partial struct PhotonMessageInfo
{
}
