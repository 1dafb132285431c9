/*
 * A serializable set of BuildData slots, one per language key, which adds ZH_EXTERNAL and has no
 * DE, JA or IN.
 */
using System;
using UnityEngine;

[Serializable]
public class DradazoBuildImportedLanguage
{
	public BuildData EN;

	public BuildData ZH;

	public BuildData CN;

	public BuildData KO;

	public BuildData TH;

	public BuildData S8;

	public BuildData CN_TC;

	public BuildData ZH_EXTERNAL;
}
