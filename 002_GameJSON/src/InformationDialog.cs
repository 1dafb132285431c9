using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dialog placed in a view (p_InformationDialog, under the given parent) from an InformationDialogData: its
/// title, message, an optional display item, and a row of buttons (each closes nothing by itself: it runs its
/// action). Show brings it up, Hide takes it down (and with destroy, removes it), ScaleTo shrinks or restores it
/// while other prompts show over it. The dialogs alive are listed in aliveInstances; KillAllInstances removes
/// them all (when the chat opens over them).
/// </summary>
public class InformationDialog : iMonoBehaviour {

	public static List<InformationDialog> aliveInstances = new List<InformationDialog>();

	public const float BUTTON_GAP = 220f;

	public TextContent title_TC;
	public TextContent message_TC;
	public Transform displayItem_T;
	public Transform buttons_T;

	InformationDialogData _data;
	readonly List<SingleButton> _buttons = new List<SingleButton>();
	bool _shown;

	public InformationDialogData data {
		get { return _data; }
	}

	public static InformationDialog Create(InformationDialogData data, Transform parent) {
		InformationDialog dialog = null;
		if (Boot_Prefab_Library.instance != null && Boot_Prefab_Library.instance.p_InformationDialog != null) {
			GameObject go = (GameObject)Instantiate(Boot_Prefab_Library.instance.p_InformationDialog);
			dialog = go.GetComponent<InformationDialog>();
		}
		if (dialog == null) {
			dialog = new GameObject("InformationDialog").AddComponent<InformationDialog>();
		}
		if (parent != null) {
			dialog.transform.parent = parent;
			dialog.transform.localPosition = new Vector3(0f, 0f, -50f);
			dialog.transform.localScale = Vector3.one;
		}
		dialog.Setup(data);
		dialog.gameObject.SetActive(false);
		aliveInstances.Add(dialog);
		return dialog;
	}

	void Setup(InformationDialogData data) {
		_data = data;
		if (title_TC != null) {
			title_TC.Text = data.title ?? string.Empty;
		}
		if (message_TC != null) {
			message_TC.Text = data.message ?? string.Empty;
		}
		if (data.displayItem != null) {
			Transform holder = displayItem_T != null ? displayItem_T : transform;
			data.displayItem.transform.parent = holder;
			data.displayItem.transform.localPosition = Vector3.zero;
		}
		_buttons.Clear();
		if (data.buttons == null) {
			return;
		}
		Transform row = buttons_T != null ? buttons_T : transform;
		int n = data.buttons.Count;
		for (int i = 0; i < n; i++) {
			InformationDialogButton b = data.buttons[i];
			SingleButton button = SingleButton.Create(row);
			if (button == null) {
				continue;
			}
			button.transform.localPosition = new Vector3((i - (n - 1) / 2f) * BUTTON_GAP, 0f, -1f);
			button.SetUp(b.label);
			System.Action action = b.action;
			button.onTap = () => {
				if (action != null) {
					action();
				}
			};
			_buttons.Add(button);
		}
	}

	public void Show() {
		_shown = true;
		gameObject.SetActive(true);
		transform.localScale = Vector3.one;
	}

	/// <summary>Takes the dialog down; with destroy it is removed for good.</summary>
	public void Hide(bool destroy = false) {
		_shown = false;
		gameObject.SetActive(false);
		if (destroy) {
			aliveInstances.Remove(this);
			Destroy(gameObject);
		}
	}

	/// <summary>Scales the dialog (1 is its own size).</summary>
	public void ScaleTo(float scale) {
		transform.localScale = new Vector3(scale, scale, 1f);
	}

	public static void KillAllInstances() {
		foreach (InformationDialog d in new List<InformationDialog>(aliveInstances)) {
			if (d != null) {
				Destroy(d.gameObject);
			}
		}
		aliveInstances.Clear();
	}

	void OnDestroy() {
		aliveInstances.Remove(this);
	}
}
