/// <summary>
/// Reduces the total cooldown of party monsters by _cdReduced through ReduceTotalCD, skipping the
/// first and last entries of Labyrinth.LevelPlayerMonster.
/// </summary>
public class ReduceCDRoundToNonLeaderPS : PartySkill {
	OBDEZA.MIntParam _e_cdReduced               = new OBDEZA.MIntParam();

	int _cdReduced
	{
		get{
			return _e_cdReduced.Value;
		}
		set{
			_e_cdReduced.Value = value;
		}
	}
	
	public ReduceCDRoundToNonLeaderPS(int cdReduced) {
		_cdReduced = cdReduced;
	}
	
	protected override void _Activate() {
		for (int i = 1; i < Labyrinth.LevelPlayerMonster.Count - 1; i++) {
			ReduceTotalCD(Labyrinth.LevelPlayerMonster[i], _cdReduced);
		}
	}
	
	public override void DeActivate() {
	}
}
