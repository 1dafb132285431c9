/// <summary>
/// Shared state for bomb-gem attributes: the owning enemy, the touch outcomes and the effect
/// prefab.
/// </summary>
public abstract class BombGemParent : EnemyAttribute
{
	protected EnemyInstance _enemyInstance;
	
	public SkillOutcome _skillOutcomeWhenBombTouched;
	
	protected UnityEngine.GameObject bombEffect;
	
	public SkillOutcome _skillOutComeWhenAnyBombNotErased;
}
