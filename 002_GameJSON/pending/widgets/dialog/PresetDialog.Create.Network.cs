using System;

public partial class PresetDialog {

	public partial class Create {

		/// <summary>Network_Failed whose button hands the dialog to the handler (for handlers that take it).</summary>
		public static DialogBuilder Network_Failed(Action<DialogBuilder> onConfirm, string code = null) {
			DialogBuilder dialog = null;
			dialog = Network_Failed(() => {
				if (onConfirm != null) {
					onConfirm(dialog);
				}
			}, code);
			return dialog;
		}
	}
}
