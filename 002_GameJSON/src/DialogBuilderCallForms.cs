using System;
using UnityEngine;

/// <summary>
/// AddButton / AddLinearSubView_V in the forms some dialogs call with other parameter names. As
/// extension methods they are only picked where the builder's own methods don't fit (named
/// arguments the builder lacks), so positional calls keep binding to DialogBuilder itself.
/// </summary>
public static class DialogBuilderCallForms
{
	/// <summary>
	/// autoCancel: a tap closes the dialog (the builder's shouldHide). matchParentSize, leftAlign,
	/// isLoadEmpty and autoDestroy are layout hints the builder's buttons have no setting for; accepted as is.
	/// </summary>
	public static DialogBuilder AddButton(this DialogBuilder builder, string label, Action action, bool matchParentSize, bool leftAlign,
		float cd, bool isLoadEmpty = false, int counter = 0, bool autoCancel = true, bool autoDestroy = true)
	{
		return builder.AddButton(label, action, false, autoCancel, cd, false, counter);
	}

	/// <summary>
	/// closeDialog: a tap closes the dialog. isNegativeButton: a negative (cancel-like) button is
	/// never the lightened one.
	/// </summary>
	public static DialogBuilder AddButton(this DialogBuilder builder, string label, Action action, bool isNegativeButton, bool closeDialog, float cd)
	{
		return builder.AddButton(label, action, false, closeDialog, cd);
	}

	/// <summary>scrollY: the builder's linear list has no scroll setting, so nothing settles what it changes.</summary>
	public static void AddLinearSubView_V(this DialogBuilder builder, GameObject go, Action action, bool scrollY)
	{
		builder.AddLinearSubView_V(go, action);
	}

	/// <summary>
	/// isBlocking: taps behind the dialog are stopped by its full-screen block collider (off: they pass,
	/// as for the patcher). isShowBossCharacter: the character (owl) speaks the dialog.
	/// </summary>
	public static PopUpDialog Show(this DialogBuilder builder, bool isBlocking = true, bool isShowBossCharacter = false)
	{
		PopUpDialog dialog = builder.Show(isShowBossCharacter);
		if (dialog != null && PopUpDialog.boxCollider != null)
		{
			PopUpDialog.boxCollider.enabled = isBlocking && !dialog.isPatcher;
		}
		return dialog;
	}
}
