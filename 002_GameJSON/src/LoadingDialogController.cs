/// <summary>
/// The "connecting" dialog of multiplayer: the network loading dialog (PresetDialog's), made by one controller.
/// </summary>
public class LoadingDialogController {

	static LoadingDialogController _instance;

	public static LoadingDialogController GetInstance() {
		if (_instance == null) {
			_instance = new LoadingDialogController();
		}
		return _instance;
	}

	public DialogBuilder SetUp() {
		return PresetDialog.Create.Network_Loading(null);
	}
}
