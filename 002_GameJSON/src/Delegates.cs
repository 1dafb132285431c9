/// <summary>
/// Delegate types for factories that build skills, enemy and floor attributes, traits, fever
/// patterns and gem statuses, plus a gem test and a source of IEnumerator coroutines.
/// </summary>
public delegate ActiveSkill ActiveSkillDelegate();

public delegate bool BoolDelegateGem(PuzzleGem gem);

public delegate EnemyAttribute EnemyAttributeDelegate();

public delegate EnemyTrait EnemyTraitDelegate();

public delegate FeverPointStorePattern FeverPointStorePatternDelegate();

public delegate FeverSkill FeverSkillDelegate(int typeID);

public delegate FloorAttribute FloorAttributeDelegate(int[] arg);

public delegate GemStatus GemStatusDelegate();

public delegate System.Collections.IEnumerator IEnumeratorDelegate();
