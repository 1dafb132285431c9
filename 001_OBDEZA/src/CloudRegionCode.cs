/// <summary>
/// Points to Photon's Regions for the Name Server.
/// </summary>
public enum CloudRegionCode { eu, us, asia, jp, none }
