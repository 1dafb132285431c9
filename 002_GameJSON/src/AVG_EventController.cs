using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a story event: its lines (AVG_Data) one after another as character dialogs over a backdrop (the
/// tk2dSprite on its object), each line's "next" button going on to the following one; after the last it
/// removes itself and runs onComplete. onSkip, when given, adds a skip button that ends the event at once
/// (onSkip, then onComplete).
/// </summary>
public class AVG_EventController : MonoBehaviour {

	public string title = string.Empty;

	List<AVG_Data> _lines = new List<AVG_Data>();
	Action _onComplete;
	Action _onSkip;
	bool _withOverlay;
	bool _titleInCenter;
	int _index = -1;
	bool _finished;

	public static AVG_EventController GetInstance(string title, List<AVG_Data> lines, Action onComplete, Action onSkip, bool withOverlay, bool titleInCenter) {
		GameObject go = new GameObject("[AVG_EventController]");
		go.AddComponent<tk2dSprite>();
		AVG_EventController c = go.AddComponent<AVG_EventController>();
		c.title = title ?? string.Empty;
		c._lines = lines ?? new List<AVG_Data>();
		c._onComplete = onComplete;
		c._onSkip = onSkip;
		c._withOverlay = withOverlay;
		c._titleInCenter = titleInCenter;
		c.Next();
		return c;
	}

	/// <summary>Shows the next line, or ends the event after the last.</summary>
	public void Next() {
		if (_finished) {
			return;
		}
		_index++;
		if (_index >= _lines.Count) {
			Finish();
			return;
		}
		AVG_Data prev = _index > 0 ? _lines[_index - 1] : null;
		DialogBuilder db = new DialogBuilder();
		db.SetTitle(title);
		db.AddButton(Locale.t("LABEL_OK"), Next);
		if (_onSkip != null) {
			db.AddButton(Locale.t("LABEL_CANCEL"), Skip);
		}
		db.Show(true, _lines[_index], _withOverlay, _titleInCenter, prev);
	}

	public void Skip() {
		if (_finished) {
			return;
		}
		if (_onSkip != null) {
			_onSkip();
		}
		Finish();
	}

	void Finish() {
		_finished = true;
		Destroy(gameObject);
		if (_onComplete != null) {
			_onComplete();
		}
	}
}
