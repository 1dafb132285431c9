/*
 * Boosts the attack power of the caster and of nearby team members that match given races or
 * elements, as a timed player status. NearMonsterAttackUpAS holds the configuration and, on
 * Activate, builds a NearMonsterAttackUpStatus for the caster. The status either takes a
 * special-type path, applying SO_IncreaseAbility outcomes to the caster and its direct neighbours,
 * or picks matching monsters once on Activate and multiplies their aim power on each
 * performPlayerAttackEvent. Save writes fields in the order the int-array constructor reads them.
 */
using System.Collections.Generic;

public class NearMonsterAttackUpAS : PlayerStatusActiveSkill
{
    private readonly bool _isLeftRight;
    private readonly bool _isLeft;
    private readonly int[] _races;
    private readonly int[] _elements;
    private readonly int _eachAmount;
    private readonly float _percent;
    private readonly IconIndex _iconIndex;
    private readonly bool _raceAndElement;

    private OBDEZA.MIntParam _e_specialType = new OBDEZA.MIntParam();
    private int _specialType { get { return _e_specialType.Value; } set { _e_specialType.Value = value; } }

    /// <summary>
    /// A specialType of -1 selects the neighbour-scan path; 0 to 2 select the special path. races
    /// and elements may be null.
    /// </summary>
    public NearMonsterAttackUpAS(int grouping, IconIndex iconIndex, bool isLeftRight, float percent, int numOfTurn, int id, int eachAmount = 1, int[] races = null, int[] elements = null, bool isLeft = false, int specialType = -1, bool raceAndElement = false)
    {
        _grouping = new int[] { grouping };
        _isLeftRight = isLeftRight;
        _isLeft = isLeft;
        _eachAmount = eachAmount;
        _percent = percent;
        _id = id;
        _numOfTurn = numOfTurn;
        _races = races;
        _elements = elements;
        _iconIndex = iconIndex;
        _specialType = specialType;
        _raceAndElement = raceAndElement;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        SkillInstance.lab.AddStatus(new NearMonsterAttackUpStatus((int[])_grouping, _iconIndex, playerMonster, _isLeftRight, _percent, _numOfTurn, _id, _races, _elements, _isLeft, _eachAmount, _specialType, _raceAndElement));
    }
}

public class NearMonsterAttackUpStatus : PlayerStatus
{
    private readonly bool _isLeftRight;
    private readonly bool _isLeft;
    private readonly int _eachAmount;
    private readonly float _percent;
    private readonly int[] _races;
    private readonly int[] _elements;
    private List<PlayerMonsterInstance> matchMonsters;
    private IconIndex _iconIndex;
    private readonly bool _raceAndElement;
    private SkillOutcome[] _skillOutcome;

    private OBDEZA.MIntParam _e_specialType = new OBDEZA.MIntParam();
    private int _specialType { get { return _e_specialType.Value; } set { _e_specialType.Value = value; } }

    public NearMonsterAttackUpStatus(int[] grouping, IconIndex iconIndex, PlayerMonsterInstance playerMonster, bool isLeftRight, float percent, int numOfTurn, int id, int[] races, int[] elements, bool isLeft, int eachAmount, int specialType, bool raceAndElement = false)
    {
        this.grouping = grouping;
        _iconIndex = iconIndex;
        _playerMonsterInstance = playerMonster;
        _isLeftRight = isLeftRight;
        _isLeft = isLeft;
        _eachAmount = eachAmount;
        _percent = percent;
        this.id = id;
        this.turnLeft = numOfTurn;
        // Null lists become empty arrays, so Save can write their Length and Array.IndexOf matches
        // nothing instead of throwing.
        if (races != null)
        {
            _races = races;
        }
        else
        {
            _races = new int[0];
        }
        if (elements != null)
        {
            _elements = elements;
        }
        else
        {
            _elements = new int[0];
        }
        _specialType = specialType;
        _raceAndElement = raceAndElement;
    }

    /// <summary>
    /// Fields are read in Save's order, starting after its leading value. The race and element
    /// counts come before the icon, and their entries come after it.
    /// </summary>
    public NearMonsterAttackUpStatus(int[] saveArray, ref int saveArrayCounter)
    {
        grouping = new int[] { saveArray[saveArrayCounter++] };
        turnLeft = saveArray[saveArrayCounter++];
        _percent = saveArray[saveArrayCounter++] / 100f;
        id = saveArray[saveArrayCounter++];
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        _eachAmount = saveArray[saveArrayCounter++];
        _isLeftRight = saveArray[saveArrayCounter++] == 1 ? true : false;
        _isLeft = saveArray[saveArrayCounter++] == 1 ? true : false;
        _races = new int[saveArray[saveArrayCounter++]];
        _elements = new int[saveArray[saveArrayCounter++]];
        _iconIndex = (IconIndex)saveArray[saveArrayCounter++];
        for (int i = 0; i < _races.Length; i++)
        {
            _races[i] = saveArray[saveArrayCounter++];
        }
        for (int i = 0; i < _elements.Length; i++)
        {
            _elements[i] = saveArray[saveArrayCounter++];
        }
        _specialType = saveArray[saveArrayCounter++];
        _raceAndElement = saveArray[saveArrayCounter++] == 1 ? true : false;
    }

    public override void Activate()
    {
        iconIndex = _iconIndex;
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.explodeGem));
        // Any value of 0 or more takes this path, so AttackUp is never subscribed and
        // matchMonsters stays null. ActivateSpecialType acts only on 0, 1 and 2.
        if (_specialType > -1)
        {
            ActivateSpecialType();
            return;
        }
        SkillInstance.performPlayerAttackEvent += AttackUp;
        matchMonsters = new List<PlayerMonsterInstance>();
        // The caster is always in the list, so it is boosted regardless of race or element, and
        // the IndexOf checks below skip it.
        matchMonsters.Add(_playerMonsterInstance);

        // neighbors counts slots visited, not matches: every non-caster slot reached adds one. For
        // example, with the caster at index 2 and _eachAmount 1 on both sides, only indexes 1 and
        // 3 are checked; with _eachAmount 2, indexes 0, 1, 3 and 4 are checked.
        int neighbors = 0;
        // This condition equals _isLeftRight || _isLeft, so the left pass runs for both-sides or
        // left-only.
        if (_isLeftRight || (!_isLeftRight && _isLeft))
        {
            // Walks down from the caster's own index; the loop continues to 0 but does nothing
            // once neighbors reaches _eachAmount.
            for (int i = Labyrinth.LevelPlayerMonster.IndexOf(_playerMonsterInstance); i >= 0; i--)
            {
                if (neighbors < _eachAmount)
                {
                    if (matchMonsters.IndexOf(Labyrinth.LevelPlayerMonster[i]) == -1)
                    {
                        // Without _raceAndElement, a monster matches if either its element or its
                        // race is listed. With it, both must be listed, so an empty list then
                        // matches no one.
                        if ((!_raceAndElement &&
                            (System.Array.IndexOf(_elements, Labyrinth.LevelPlayerMonster[i].mData.mElement) != -1 ||
                             System.Array.IndexOf(_races, Labyrinth.LevelPlayerMonster[i].mData.race) != -1))
                                ||
                                _raceAndElement &&
                                System.Array.IndexOf(_elements, Labyrinth.LevelPlayerMonster[i].mData.mElement) != -1 &&
                                System.Array.IndexOf(_races, Labyrinth.LevelPlayerMonster[i].mData.race) != -1)
                        {
                            matchMonsters.Add(Labyrinth.LevelPlayerMonster[i]);
                        }
                    }
                    if (Labyrinth.LevelPlayerMonster[i] != _playerMonsterInstance)
                    {
                        neighbors++;
                    }
                }
            }
        }
        // The counter resets so the right side gets its own _eachAmount slots.
        neighbors = 0;
        // The right pass runs for both-sides, or when neither flag is set.
        if (_isLeftRight || (!_isLeftRight && !_isLeft))
        {
            for (int i = Labyrinth.LevelPlayerMonster.IndexOf(_playerMonsterInstance); i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (neighbors < _eachAmount)
                {
                    if (matchMonsters.IndexOf(Labyrinth.LevelPlayerMonster[i]) == -1)
                    {
                        if ((!_raceAndElement &&
                            (System.Array.IndexOf(_elements, Labyrinth.LevelPlayerMonster[i].mData.mElement) != -1 ||
                             System.Array.IndexOf(_races, Labyrinth.LevelPlayerMonster[i].mData.race) != -1))
                                ||
                                _raceAndElement &&
                                System.Array.IndexOf(_elements, Labyrinth.LevelPlayerMonster[i].mData.mElement) != -1 &&
                                System.Array.IndexOf(_races, Labyrinth.LevelPlayerMonster[i].mData.race) != -1)
                        {
                            matchMonsters.Add(Labyrinth.LevelPlayerMonster[i]);
                        }
                    }
                    if (Labyrinth.LevelPlayerMonster[i] != _playerMonsterInstance)
                    {
                        neighbors++;
                    }
                }
            }
        }
    }

    public override void DeActivate()
    {
        // Removing AttackUp is harmless on the special path, where it was never added, because C#
        // ignores removal of an absent handler.
        SkillInstance.performPlayerAttackEvent -= AttackUp;
        // _skillOutcome exists only after special type 0 to 2 ran, and each of its outcomes is
        // undone here.
        if (_skillOutcome != null)
        {
            for (int i = 0; i < _skillOutcome.Length; i++)
            {
                if (_skillOutcome[i] != null)
                {
                    _skillOutcome[i].DeActivate();
                }
            }
        }
    }

    private void AttackUp()
    {
        bool affected = false;
        for (int i = 0; i < matchMonsters.Count; i++)
        {
            // Only monsters with aim power above 0.1 are multiplied; for example, a _percent of
            // 1.5 turns 400 into 600.
            if (matchMonsters[i].mData.mAimPower > 0.1f)
            {
                matchMonsters[i].mData.mAimPower *= _percent;
                matchMonsters[i].JumpDigital();
                affected = true;
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
                // The sound and UsePassiveSkill run once per affected monster, not once per
                // attack.
                _playerMonsterInstance.UsePassiveSkill();
            }
        }
        if (affected)
        {
            // delayPlayerAttack is set only if at least one monster was boosted.
            Labyrinth.delayPlayerAttack = true;
        }
    }

    private void ActivateSpecialType()
    {
        // Types outside 0 to 2 keep 1.0, but the next switch does nothing for them, which leaves
        // _skillOutcome null.
        float atkBonus = 1.0f;
        switch (_specialType)
        {
            case 0: atkBonus = 2.0f; break;
            case 1: atkBonus = 2.5f; break;
            case 2: atkBonus = 3.5f; break;
        }

        switch (_specialType)
        {
            case 0:
            case 1:
            case 2:
                List<PlayerMonsterInstance> neighbors = new List<PlayerMonsterInstance>();
                List<PlayerMonsterInstance> neighborsHigherAtk = new List<PlayerMonsterInstance>();
                List<PlayerMonsterInstance> neighborsLowerAtk = new List<PlayerMonsterInstance>();

                int index = Labyrinth.LevelPlayerMonster.IndexOf(_playerMonsterInstance);
                // Only the immediate left and right slots count, so a caster in an end slot has
                // one neighbour.
                if (index != 0)
                    neighbors.Add(Labyrinth.LevelPlayerMonster[index - 1]);
                if (index != Labyrinth.LevelPlayerMonster.Count - 1)
                    neighbors.Add(Labyrinth.LevelPlayerMonster[index + 1]);

                for (int i = 0; i < neighbors.Count; i++)
                {
                    if (neighbors[i] != null)
                    {
                        // A neighbour whose mAttack is below the caster's goes into
                        // neighborsHigherAtk and receives atkBonus. One with equal or higher
                        // mAttack goes into neighborsLowerAtk and receives _percent, as the caster
                        // does. Example: caster 500, left 300, right 800, type 1: left gets 2.5,
                        // caster and right get _percent.
                        if (neighbors[i].mData.mAttack < _playerMonsterInstance.mData.mAttack)
                            neighborsHigherAtk.Add(neighbors[i]);
                        else
                            neighborsLowerAtk.Add(neighbors[i]);
                    }
                }

                neighborsLowerAtk.Add(_playerMonsterInstance);

                int k = 0;
                // There is one slot per boosted monster, filled through the running index k across
                // both loops, so DeActivate can undo each.
                _skillOutcome = new SkillOutcome[neighborsLowerAtk.Count + neighborsHigherAtk.Count];
                for (int i = 0; i < neighborsLowerAtk.Count; i++)
                {
                    _skillOutcome[k] = new SO_IncreaseAbility(PlayerMonsterGetType.SELF, null, _percent);
                    _skillOutcome[k].Activate(null, neighborsLowerAtk[i]);
                    k++;
                }
                for (int i = 0; i < neighborsHigherAtk.Count; i++)
                {
                    _skillOutcome[k] = new SO_IncreaseAbility(PlayerMonsterGetType.SELF, null, atkBonus);
                    _skillOutcome[k].Activate(null, neighborsHigherAtk[i]);
                    k++;
                }
                break;
        }
    }

	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 67;
		
		saveArray[saveArrayCounter++] = grouping[0];
		
		saveArray[saveArrayCounter++] = turnLeft;

        // _percent is stored as truncated hundredths, so 1.555 reloads as 1.55.
        saveArray[saveArrayCounter++] = (int)(_percent * 100);
		
		saveArray[saveArrayCounter++] = id;
		
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		
		saveArray[saveArrayCounter++] = _eachAmount;
		
		saveArray[saveArrayCounter++] = _isLeftRight ? 1 : 0;
		
		saveArray[saveArrayCounter++] = _isLeft ? 1 : 0;
		
		saveArray[saveArrayCounter++] = _races.Length;
		
		saveArray[saveArrayCounter++] = _elements.Length;

        saveArray[saveArrayCounter++] = (int)_iconIndex;
		
		foreach(int race in _races)
		{
			saveArray[saveArrayCounter++] = race;
		}
		
		foreach(int element in _elements)
		{
			saveArray[saveArrayCounter++] = element;
		}

        // specialType and _raceAndElement go last.
        saveArray[saveArrayCounter++] = _specialType;
        saveArray[saveArrayCounter++] = _raceAndElement ? 1 : 0;
	}
}
