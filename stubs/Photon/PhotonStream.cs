// Stands in for Photon PUN's PhotonStream (the stream of an observed object's state); named as a type only.
public partial class PhotonStream
{
}
