/// <summary>
/// Options of serialization for PhotonViews. The current options are
/// Off, ReliableDeltaCompressed, Unreliable and UnreliableOnChange.
/// </summary>
public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }
