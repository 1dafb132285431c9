using System;

public partial class PresetDialog {

	public partial class Create {

		/// <summary>
		/// Network_Failed whose button hands the dialog to the handler, for handlers that take it
		/// (delegate (DialogBuilder d) {...}); generic so that handlers without a parameter still go to the plain one.
		/// </summary>
		public static DialogBuilder Network_Failed<T>(Action<T> onConfirm, string code = null) where T : DialogBuilder {
			DialogBuilder dialog = null;
			dialog = Network_Failed(() => {
				if (onConfirm != null) {
					onConfirm((T)dialog);
				}
			}, code);
			return dialog;
		}
	}
}
