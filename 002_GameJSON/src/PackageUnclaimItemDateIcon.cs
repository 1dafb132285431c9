using UnityEngine;

/// <summary>
/// One unclaimed day of a login package (PackageUnclaimItemDateIcon_Prefab), listed in the package dialog; the
/// first day of each package carries the package's title above it (HasPackageTitle), and the dialog leaves room
/// for it.
/// </summary>
public class PackageUnclaimItemDateIcon : MonoBehaviour {

	public TextContent packageTitle_TC;

	public bool HasPackageTitle {
		get { return packageTitle_TC != null && packageTitle_TC.gameObject.activeSelf && !string.IsNullOrEmpty(packageTitle_TC.Text); }
	}
}
