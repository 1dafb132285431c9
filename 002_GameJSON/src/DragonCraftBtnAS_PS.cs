using UnityEngine;

/// <summary>
/// Team skill shown as an add-on on the craft button of the chosen member (by position etc.): at
/// the end of each whole round where the player moved, it fires with the chance atOnce (1 =
/// every round); it then
/// activates its outcomes with that member as caster, plays the caster effect and shows the add-on
/// as active. The add-on prefab is loaded from addonPath. effectId names the skill for its texts;
/// modelId is the monster whose model the effect belongs to (0 = none).
/// </summary>
public class DragonCraftBtnAS_PS : PartySkill
{
	/// <summary>
	/// Effect played on the caster when the skill fires: the prefab at casterEffectPath (if any)
	/// is placed at the caster plus offset, its particles played when useParticle, and removed
	/// after lifeTime seconds; the caster's face hint is shown.
	/// </summary>
	public class CasterEffect
	{
		public string casterEffectPath;
		public Vector3 offset;
		public bool useParticle;
		public float lifeTime = 2f;

		public virtual void Play(PlayerMonsterInstance caster)
		{
			if (caster == null)
			{
				return;
			}
			SkillInstance.DisplayPlayerFaceHint(caster, null);
			if (string.IsNullOrEmpty(casterEffectPath))
			{
				return;
			}
			GameObject prefab = Resources.Load(casterEffectPath) as GameObject;
			if (prefab == null)
			{
				return;
			}
			GameObject go = Object.Instantiate(prefab, caster.myT.position + offset, Quaternion.identity) as GameObject;
			if (go == null)
			{
				return;
			}
			if (useParticle)
			{
				foreach (ParticleSystem part in go.GetComponentsInChildren<ParticleSystem>())
				{
					part.Play();
				}
			}
			Object.Destroy(go, lifeTime);
		}
	}

	readonly SkillOutcome[] _skillOutcomes;
	readonly float _chance;
	public readonly int _effectId;
	public readonly int _modelId;
	readonly GetPlayersObj _getPlayersObj;
	readonly string _addonPath;
	readonly CasterEffect _casterEffect;
	DragonCraftAddonIconHandler _addon;
	PlayerMonsterInstance _caster;
	bool _outcomesActive;

	public DragonCraftBtnAS_PS(SkillOutcome[] skillOutcomes, float atOnce, int effectId, PlayerMonsterGetType type, int[] values, string addonPath, CasterEffect casterEffect = null, int modelId = 0)
	{
		_skillOutcomes = skillOutcomes ?? new SkillOutcome[0];
		_chance = atOnce;
		_effectId = effectId;
		_modelId = modelId;
		_getPlayersObj = new GetPlayersObj(type, values);
		_addonPath = addonPath;
		_casterEffect = casterEffect ?? new CasterEffect();
	}

	protected override void _Activate()
	{
		PlayerMonsterInstance[] players = _getPlayersObj.Value;
		_caster = players != null && players.Length > 0 ? players[0] : null;
		if (_caster != null && !string.IsNullOrEmpty(_addonPath))
		{
			GameObject prefab = Resources.Load(_addonPath) as GameObject;
			if (prefab != null)
			{
				GameObject go = Object.Instantiate(prefab) as GameObject;
				_addon = go != null ? go.GetComponent<DragonCraftAddonIconHandler>() : null;
				if (_addon != null)
				{
					_addon.SetParentTarget(_caster.myT);
					_addon.Init();
					_addon.SetStatus(DragonCraftAddonIconHandler.IconStatus.Ready);
				}
			}
		}
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		DeActivateOutcomes();
		if (_addon != null)
		{
			Object.Destroy(_addon.gameObject);
			_addon = null;
		}
	}

	void EndWholeRoundFunc()
	{
		if (!Puzzle.protectedData.haveMoved || _caster == null)
		{
			return;
		}
		if (RandLib.Range(0f, 1f, RandLib.activeSkillSequence) >= _chance)
		{
			return;
		}
		if (_addon != null) _addon.SetStatus(DragonCraftAddonIconHandler.IconStatus.Triggered);
		DeActivateOutcomes();
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			if (_skillOutcomes[i] != null)
			{
				_skillOutcomes[i].Activate(null, _caster);
			}
		}
		_outcomesActive = true;
		_casterEffect.Play(_caster);
		if (_addon != null) _addon.SetStatus(DragonCraftAddonIconHandler.IconStatus.Actived);
	}

	void DeActivateOutcomes()
	{
		if (!_outcomesActive) return;
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			if (_skillOutcomes[i] != null)
			{
				_skillOutcomes[i].DeActivate();
			}
		}
		_outcomesActive = false;
	}
}
