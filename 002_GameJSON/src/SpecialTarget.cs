/*
 * Holds a special target's localized name and description, looked up by id in Setup, plus its
 * finished flag; accessors return null until Setup runs.
 */
using UnityEngine;

public class SpecialTarget{
	private string _name;
	private string _desc;
	private bool _isFinished;

	public SpecialTarget(){
	}

	public void Setup(int id, bool isFinished){
		this._name = Locale.t("LABEL_SPEC_TARGET_" + id.ToString());
		this._desc = Locale.t("LABEL_SPEC_TARGET_DESC_" + id.ToString());
		this._isFinished = isFinished;
	}
	
	public string Name(){
		return _name;
	}
	
	public string Description(){
		return _desc;
	}
	
	public bool IsFinished(){
		return _isFinished;
	}
	
}
