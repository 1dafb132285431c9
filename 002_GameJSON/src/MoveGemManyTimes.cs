/// <summary>
/// Passive skill in the MoveGem2Time group that keeps a move count and a remaining free-move
/// counter set at construction.
/// </summary>
public class MoveGemManyTimes : PassiveSkill2
{   
    int freeMoveTimeLeft;
   	readonly int _moveTime;
    int _comboCount;


    public MoveGemManyTimes(int moveTime) {
		moveTime = 2;
        _moveTime = moveTime;
		freeMoveTimeLeft = moveTime;
		groupId = GroupId.MoveGem2Time;
    }

  
    public override void Activate(PlayerMonsterInstance caster)
    {

    }

   
  }
