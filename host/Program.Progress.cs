// What the menus show of the user's progress and the floors' records, watched frame by
// frame: the footer's stamina (MenuLayerFooter's "current" and "/max" labels, with its countdown to the next point)
// and the header's coins (MenuLayerHeader's gold label; the stamina in the co-op look), printed once settled (their
// changes are tweened over 0.4 s); and the rows of a ranking or record list shown (ScrollMenuOptionRanking:
// rank|name|score); the header's name when it changes.
using System;
using System.Linq;
using UnityEngine;

public class ProgressWatch
{
	string _printed, _seen, _rows, _name;
	int _since;

	public void Check(int frame, Action<string> print)
	{
		string rows = string.Join(", ", UnityEngine.Object.FindObjectsOfType<ScrollMenuOptionRanking>()
			.Where(r => r.gameObject.activeInHierarchy && r.rank_TC != null)
			.Select(r => r.rank_TC.Text + "|" + (r.name_TC != null ? r.name_TC.Text : "") + "|" + (r.score_TC != null ? r.score_TC.Text : "")));
		if (rows != _rows && rows.Length > 0) print("frame " + frame + ": records " + rows);
		_rows = rows;

		MenuLayer menuLayer = MenuLayer.GetInstance();
		if (menuLayer == null || menuLayer.menuLayerFooter == null || menuLayer.menuLayerHeader == null) return;
		// the header's name as it changes once shown (a name changed)
		string name = menuLayer.menuLayerHeader.name_TM.text;
		if (_name != null && name.Length > 0 && name != _name) print("frame " + frame + ": header name " + name);
		if (name.Length > 0) _name = name;
		MenuLayerFooter footer = menuLayer.menuLayerFooter;
		string stamina = footer.staminaCurrent_TM.text + footer.staminaMax_TM.text;
		string gold = menuLayer.menuLayerHeader.goldTextMesh.text;   // the coins; in the co-op look the stamina (SetCoorp)
		if (!stamina.Contains("/") || gold.Length == 0) return;
		string seen = stamina + (gold.Contains("/") ? ", header stamina " : ", header coins ") + gold;
		if (seen != _seen) { _seen = seen; _since = 0; return; }
		if (++_since < 30 || seen == _printed) return;
		_printed = seen;
		string next = footer.staminaRenewTime_TM.GetComponent<Renderer>().enabled ? " (next point in " + footer.staminaRenewTime_TM.text + ")" : " (full)";
		print("frame " + frame + ": footer stamina " + seen.Insert(stamina.Length, next));
	}
}
