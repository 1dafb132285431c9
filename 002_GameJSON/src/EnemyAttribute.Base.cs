/// <summary>
/// The base the enemy attributes imply: their bodies create and remove effect objects with
/// Instantiate/Destroy unqualified (BlockActiveSkill_EA, the NewEnemyAttribute and PreEmptive_EA
/// kinds), so EnemyAttribute is a UnityEngine.Object (no piece of it names a base).
/// </summary>
public abstract partial class EnemyAttribute : UnityEngine.Object
{
}
