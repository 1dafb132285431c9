using GameJSON;

/// <summary>
/// Holds the package lists and the package detail the server last sent, for the package screens.
/// </summary>
public class PackageManager {
	public PurchasePackageList PurchasePackageList;
	public PurchasePackageBasicList PurchasePackageBasicList;
	public PurchasePackageDetails SelectedPackageDetail;
}
