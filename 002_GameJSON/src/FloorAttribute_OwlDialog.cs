/// <summary>
/// Floor attribute 12: when the floor starts, the owl (the guide character) says the floor's line
/// ("OWL_DIALOG_" + the id given) once. Skipping the dialogs (SkippedDialog, set by the dialog's skip) keeps it
/// quiet; both are kept in the battle's save, so a restored battle does not say it again.
/// </summary>
public class FloorAttribute_OwlDialog : FloorAttribute {

	public bool SkippedDialog;

	readonly int _dialogId;
	bool _shown;

	public FloorAttribute_OwlDialog(int dialogId) {
		_dialogId = dialogId;
	}

	public override void Activate() {
		ShowDialog();
	}

	public override void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter) {
		_shown = saveArray[saveArrayCounter++] != 0;
		SkippedDialog = saveArray[saveArrayCounter++] != 0;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter) {
		saveArray[saveArrayCounter++] = _shown ? 1 : 0;
		saveArray[saveArrayCounter++] = SkippedDialog ? 1 : 0;
	}

	void ShowDialog() {
		if (_shown || SkippedDialog) {
			return;
		}
		_shown = true;
		DialogBuilder db = new DialogBuilder(Locale.t("OWL_DIALOG_" + _dialogId));
		db.AddButton(Locale.t("LABEL_OK"));
		db.Show(true);
	}
}
