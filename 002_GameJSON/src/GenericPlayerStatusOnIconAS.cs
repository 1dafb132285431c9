/// <summary>
/// Adds a turn-limited status, shown as an icon, to the casting member; the skill can be used only
/// while the default member has no singlePlayerStatus. NewOnIconPlayerStatus runs its outcomes on
/// Activate, pairing each with the condition at the same index. It also activates an optional
/// removal condition and subscribes to SkillInstance.beforeEndWholeRoundEvent, and DeActivate
/// undoes all of these. At the end of each whole round, once the board has moved, an invalid
/// removal condition ends the status early. Save writes the marker 131 and five fields, and the
/// loading constructor reads those five back in the same order.
/// </summary>
public class GenericPlayerStatusOnIconAS : PlayerStatusActiveSkill
{
	public SkillOutcome[] _skillOutcome;
	public SkillCondition[] _skillCondition;
	public SkillCondition _SC_ToRemoveStatus;
	int turnCount;
    IconIndex _useIcon;
	IconPositionOnIcon _iconPosition;

	public GenericPlayerStatusOnIconAS(int id, IconIndex useIcon, IconPositionOnIcon iconPosition, int numOfTurn, SkillCondition[] skillCondition, SkillOutcome[] skillOutcome, SkillCondition SC_ToRemoveStatus = null)
	{
		_id = id;
		_useIcon = useIcon;
		turnCount = numOfTurn;
		_skillOutcome = skillOutcome;
		_skillCondition = skillCondition;
		_SC_ToRemoveStatus = SC_ToRemoveStatus;
		_iconPosition = iconPosition;
	}

	public override bool CheckCanUse()
	{
		return (_defaultPlayerMonsterInstance.singlePlayerStatus == null);
	}
			
	public override void Activate (PlayerMonsterInstance playerMonster)
	{
		playerMonster.AddStatus(new NewOnIconPlayerStatus(playerMonster, _id, _useIcon, _iconPosition, turnCount, _skillCondition ,_skillOutcome, _SC_ToRemoveStatus));
		RestoreGameplay.SaveGame();
	}
}


public class NewOnIconPlayerStatus : PlayerStatus
{
	SkillOutcome[] _skillOutcome;
	SkillCondition[] _skillCondition;
	SkillCondition _SC_ToRemoveStatus;
	IconIndex icon;
	IconPositionOnIcon _iconPosition;
	Icon customIcon;

	public NewOnIconPlayerStatus(PlayerMonsterInstance caster, int id, IconIndex useIcon, IconPositionOnIcon iconPos, int numOfTurn, SkillCondition[] skillCondition ,SkillOutcome[] skillOutcome, SkillCondition SC_ToRemoveStatus)
	{
		_playerMonsterInstance = caster;
		this.id = id;
		this.turnLeft = numOfTurn;
		this._skillCondition = skillCondition;
		this._skillOutcome = skillOutcome;
		this._SC_ToRemoveStatus = SC_ToRemoveStatus;
		this.icon = useIcon;
		this._iconPosition = iconPos;
	}

	/// <summary>
	/// Reads the fields Save writes after the marker, in the same order; changing either order
	/// breaks loading of saved games.
	/// </summary>
	public NewOnIconPlayerStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		iconIndex = (IconIndex)saveArray[saveArrayCounter++];
		icon = iconIndex;
		_iconPosition = (IconPositionOnIcon)saveArray[saveArrayCounter++];
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];

		// Outcomes and conditions are not saved, so they come from the skill built for id. Failing
		// that, they come from the first GenericPlayerStatusOnIconAS inside a
		// MultiActiveSkillParent; if neither is found they stay null.
		GenericPlayerStatusOnIconAS AS  = ActiveSkill.SkillInit(id) as GenericPlayerStatusOnIconAS;
		
		if(AS == null)
		{
			MultiActiveSkillParent MAP = ActiveSkill.SkillInit(id) as MultiActiveSkillParent; 
			if(MAP != null)
			{
				for(int i = 0; i < MAP._activeSkillArray.Length; i++)
				{
					AS = MAP._activeSkillArray[i] as GenericPlayerStatusOnIconAS;
					if(AS != null)
					{
						break;
					}
				}
			}
		}

		if(AS != null)
		{
			_skillOutcome = AS._skillOutcome;
			_skillCondition = AS._skillCondition;
			_SC_ToRemoveStatus = AS._SC_ToRemoveStatus;
		}

	}

	public override void Activate()
	{
		grouping = new int[1];
                     
		CreateIcon();

		// Outcome i gets condition i; with 3 outcomes and 2 conditions, the third outcome gets
		// null.
		for (int i = 0; i < _skillOutcome.Length; i++)
		{
			if(_skillCondition != null && i < _skillCondition.Length)
			{
				_skillOutcome[i].Activate(_skillCondition[i], _playerMonsterInstance, false);
			}
			else
			{
				_skillOutcome[i].Activate(null, _playerMonsterInstance, false);
			}
		}

		if(_SC_ToRemoveStatus != null)
		{
			_SC_ToRemoveStatus.Activate(_playerMonsterInstance);
		}

		SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundCheck;
	}
	
	public override void DeActivate()
		{
		if (_SC_ToRemoveStatus != null)
		{
			_SC_ToRemoveStatus.DeActivate();
		}
		for (int i = 0; i < _skillOutcome.Length; i++)
		{
            _skillOutcome[i].DeActivate();
		}

		if (customIcon != null)
		{
			UnityEngine.Object.Destroy(customIcon.gameObject);
			customIcon = null;
		}

		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundCheck;
	}

	void CreateIcon()
    {
		// Non-ribbon positions show the icon through iconIndex. The ribbon case builds a separate
		// Icon on the member's transform and sets iconIndex to NONE, and DeActivate destroys that
		// Icon.
		switch (_iconPosition)
        {
			default:
			{
				iconIndex = icon;
				break;
            }	
            case IconPositionOnIcon.ICON_WITH_RIBBON:
			{
				customIcon = Icon.Create(_playerMonsterInstance.myT, icon, IconAnchor.MiddleCenter);
				iconIndex = IconIndex.NONE;
                customIcon.SetVisibility(true);
				customIcon.SetPosition(new UnityEngine.Vector3(0.12f, 0.12f, -1), true);
                break;
            }
        }
    }
	void BeforeEndWholeRoundCheck()
	{
		if(Puzzle.protectedData.haveMoved && _SC_ToRemoveStatus != null && !_SC_ToRemoveStatus.IsValid())
		{
			// Zeroing turnLeft and setting forceEndStatus, after undoing the effects, ends the
			// status before its turns run out.
			turnLeft = 0;
			DeActivate();
			forceEndStatus = true;
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 131;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = (int)icon;
		saveArray[saveArrayCounter++] = (int)_iconPosition;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
	}
}
