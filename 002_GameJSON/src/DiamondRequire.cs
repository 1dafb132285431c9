/*
 * Asks for diamonds by either paying at once or first showing an OK/Cancel dialog, registering
 * itself in runtime data as it starts. Payment goes through the diamond shop view, and every exit,
 * including Cancel, ends in Back.
 */
using System;
using UnityEngine;

public class DiamondRequire
{
	private System.Action _backAction;
	private bool _skipDialog;
	private int requireDiamonds;

	public DiamondRequire(System.Action backAction, bool skipDialog = false)
	{
		this._backAction = backAction;
		this._skipDialog = skipDialog;
		Game.runtimeData.diamondRequire = this;
		this.Execute();
	}

	private void Execute()
	{
		if (this._skipDialog)
		{
			this._Pay();
		}
		else
		{
			DialogBuilder _dialogBuilder = new DialogBuilder();
			_dialogBuilder.SetTitle(Locale.t("DIALOG_80"), 0f, 0f);
			_dialogBuilder.AddButton(Locale.t("LABEL_OK"), new Action(this._Pay), false, true, 500f, false, 0, false, false, "");
			_dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), new Action(this.Back), false, true, 500f, false, 0, false, false, "");
			_dialogBuilder.Show(false, null, false, false, null);
		}
	}

	private void _Pay()
	{
		// Both action arguments are Back, so either payment outcome returns the same way.
		Payment.Pay(ViewIndex.SHOP_DIAMOND_MENU, new Action(this.Back), new Action(this.Back), 0, 0, null);
	}

	public void Back()
	{
		ViewController.DestoryNextView();
		if (this._backAction != null)
		{
			this._backAction();
			return;
		}
		// Reached only when no callback was given.
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null, null);
	}
}
