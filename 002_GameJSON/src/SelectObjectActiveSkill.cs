/// <summary>
/// A base skill that stores extra skills for subclasses to run; its own Activate does nothing.
/// </summary>
public class SelectObjectActiveSkill : ChangeGemElementActiveSkillParent
{
	#region field members
	public ActiveSkill[] _activeSkills;
	#endregion
	

	#region constructor
	public SelectObjectActiveSkill()
	{
	}
	#endregion


	#region members
	public override void Activate(PlayerMonsterInstance playerMonster)
	{
	}
	#endregion
}
