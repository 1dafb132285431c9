/*
 * Maps enemy attack ids to preloaded effect data. The first GetInstance call builds the singleton
 * and loads the prefabs and sounds for the two listed ids, and later calls reuse that table. A
 * lookup for any other id returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyAttackEffectManager
{
	public static EnemyAttackEffectManager GetInstance()
	{
		if (EnemyAttackEffectManager._instance != null)
		{
			return EnemyAttackEffectManager._instance;
		}
		EnemyAttackEffectManager._instance = new EnemyAttackEffectManager();
		EnemyAttackEffectManager._instance.Init();
		return EnemyAttackEffectManager._instance;
	}

	public bool IsAttckEffectOff
	{
		get
		{
			// Effects count as off during multiplayer or when the visual effect level is Off.
			return Game.runtimeData.isMultiPlay || Game.Config.CurrentVisualEffectLevel == Game.Config.VisualEffectLevel.Off;
		}
	}

	private void Init()
	{
		EnemyAttackEffectManager enemyAttackEffectManager = this;
		Dictionary<int, EnemyAttackEffect> dictionary = new Dictionary<int, EnemyAttackEffect>();
		// Resources load once here, on first access, rather than per attack.
		dictionary.Add(516, new EnemyAttackEffect(Resources.Load("EggBomb/EggBomb"), (float)(1.7f / 3f), Resources.Load("EggBomb/EggBomb_Brust"), new Vector3(0f, 0.1f, 0f), new Vector3(2f, -2.3f, -14f), null, Resources.Load("EggBomb/explosion2") as AudioClip));
		dictionary.Add(937, new EnemyAttackEffect(Resources.Load("Enemy_Slash/Slash_Water"), 0.1f, null, new Vector3(0f, 0.1f, 0f), new Vector3(0f, -2f, -14f), Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE), null));
		enemyAttackEffectManager.enemyAttackEffects = dictionary;
	}

	public EnemyAttackEffect GetEnemyAttackEffect(int id)
	{
		if (this.enemyAttackEffects.ContainsKey(id))
		{
			return this.enemyAttackEffects[id];
		}
		return null;
	}

	private Dictionary<int, EnemyAttackEffect> enemyAttackEffects;

	private static EnemyAttackEffectManager _instance = null;
}
