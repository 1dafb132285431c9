
/// <summary>
/// Rewrites the gem drop-chance table so element1 entries become element2, through the
/// ActivateDelegate/DeactivateDelegate pair registered with Puzzle. ActivateDelegate keeps a clone
/// of the incoming array and then replaces matching entries: [0,1,2] with element1 1 and element2 3
/// becomes [0,3,2]. DeactivateDelegate writes back the clone saved by the most recent
/// ActivateDelegate call. With _activateTime 0 the pair is registered at activation and removed at
/// deactivation. With 1 it is registered at the first new-gem drop that passes _isValidDelegate,
/// then removed at the end of a round where the player moved, and can register again afterwards.
/// </summary>
public class SO_ChangeDropElement1ToDropElement2 : SkillOutcome {
    int _element1;
    int _element2;
    ChangeDropChanceObject changeDropChanceObject;
    int[] canOnlyDropThisElement;

    int _activateTime;
    bool _firstDetected;
    
    public SO_ChangeDropElement1ToDropElement2(int element1, int element2, int activateTime = 0) {
        _element1 = element1;
        _element2 = element2;

        _activateTime = activateTime;
    }

    protected override void _Activate() {
        _firstDetected = false;
        switch (_activateTime) {
            case 0:
                changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateDelegate, DeactivateDelegate, 1);
                break;
            case 1:
                SkillInstance.eventCalledBeforeNewGemMoveDown += EventCalledBeforeNewGemMoveDownFunc;
                break;

        }
    }

    void EventCalledBeforeNewGemMoveDownFunc() {
        if (_isValidDelegate()) {
            if (_firstDetected == false) {
                _firstDetected = true;
                changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateDelegate, DeactivateDelegate, 1);
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
            }
        }
    }

    void EndWholeRoundFunc() {
        if (Puzzle.protectedData.haveMoved) {
            _firstDetected = false;
            SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
            Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
        }
    }

    void DeactivateDelegate(ref int[] chanceArray, int col) {
        chanceArray = (int[])canOnlyDropThisElement.Clone();
    }

    void ActivateDelegate(ref int[] chanceArray, int col) {
        canOnlyDropThisElement = (int[])chanceArray.Clone();
        for (int i = 0; i < chanceArray.Length; ++i) {
            if (chanceArray[i] == _element1) {
                chanceArray[i] = _element2;
            }
        }
    }


    protected override void _DeActivate() {
        SkillInstance.eventCalledBeforeNewGemMoveDown -= EventCalledBeforeNewGemMoveDownFunc;

        switch (_activateTime) {
            //start skill
            case 0:
                Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
                break;
            //when decide to drop new gem
            case 1:
                // In mode 1 a swap still active this round is taken off here with its round-end hook.
                if (_firstDetected) {
                    _firstDetected = false;
                    SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
                    Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
                }
                break;

        }



    }

}
