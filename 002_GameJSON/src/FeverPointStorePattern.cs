/*
 * Fever point sources for a labyrinth run: each subclass listens to one kind of battle event and
 * feeds points to MiniGame_FloorAttribute through AddPoint. Each entry in
 * initFeverPointStorePattern builds a fresh pattern when called, and slot 0 holds an empty
 * placeholder. The constructor sets _pointPercent first, and Activate must then be called: it
 * scales that amount by the pattern's slot in Labyrinth.feverPointStorePatterns, and the
 * subclasses subscribe their handlers to events inherited from SkillInstance. The gem and combo
 * patterns keep a flag that is cleared before new gems fall and set again when a whole round ends,
 * so they can limit scoring to combos eaten before a round's first refill.
 */
using UnityEngine;
using System;

//生命週期為「整個迷宮間」
public abstract class FeverPointStorePattern : SkillInstance
{
    /// <summary>
    /// Points granted per trigger. Each constructor sets it, and Activate then scales it.
    /// GemCount_FPSM multiplies it by the number of gems eaten, and the other patterns add it
    /// unchanged.
    /// </summary>
    protected float _pointPercent = 0f;
    /// <summary>
    /// Set by Activate; PlayerGemAttack_FPSM compares attackers against this monster.
    /// </summary>
    protected PlayerMonsterInstance _playerMonsterInstance;

    public virtual void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        _playerMonsterInstance = playerMonsterInstance;
        // Finds this instance's slot in the labyrinth pattern array. The result is -1 when the
        // instance is absent, and then no scaling happens.
        int patternIndex = Array.IndexOf<FeverPointStorePattern>(Labyrinth.feverPointStorePatterns, this);
        // Only middle slots are scaled, so slot 0 and any slot from runeTeam.Length - 1 upward
        // keep the full amount. If the rune at this slot shares the leader's feverId the amount is
        // halved, otherwise it is quartered, so 8 becomes 4 or 2.
        if (patternIndex > 0 && patternIndex < Labyrinth.runeTeam.Length - 1)
        {
            if (Labyrinth.runeTeam[patternIndex].feverId == Labyrinth.runeTeam[0].feverId)
                _pointPercent /= 2f;
            else
                _pointPercent /= 4f;
        }
    }

    protected void AddPoint(float point)
    {
        // Points are dropped when no floor-attribute minigame instance exists.
        if (MiniGame_FloorAttribute.instance != null)
        {
            MiniGame_FloorAttribute.instance.AddPoint(point);
        }
    }

    //參考/ReferenceContent - 迷宮間內容.txt
    //將結果導入至「基礎點數-百分比」->d_pMagnitudePercentage內
    public static FeverPointStorePatternDelegate[] initFeverPointStorePattern = new FeverPointStorePatternDelegate[]{
        ()=>{return new EmptyFeverPointStorePattern(0);},//用來消耗連珠時「打個洞用的」
        () => {return new GemCount_FPSM(0.6f, null, true);},//More Gem, More chance to get 
        () => {return new ComboCount_FPSM(8,true, 4);},//連珠0-4就不會到
        () => {return new PlayerWasHurt_FPSM(7.2f);},//角色受傷
        () => {return new PlayerGemAttack_FPSM(8f);},//玩家攻擊
        () => {return new GemCount_FPSM(1.5f, new int[]{1}, true);},//替代酷炫
        
        () => {return new GemCount_FPSM(1.5f, new int[]{2}, true);},
        () => {return new GemCount_FPSM(1.5f, new int[]{3}, true);},
        () => {return new GemCount_FPSM(1.5f, new int[]{4}, true);},
        () => {return new GemCount_FPSM(1.5f, new int[]{5}, true);},
        () => {return new GemCount_FPSM(1.5f, new int[]{6}, true);},
	};
}

//主要功能使得「卡片的itemPosition」可以不從0進行遍歷
//Also use for indicator proseses
public class EmptyFeverPointStorePattern : FeverPointStorePattern
{
	/// <summary>
	/// Stores the amount but subscribes to nothing, so the pattern only fills a slot in the table.
	/// </summary>
	public EmptyFeverPointStorePattern(float range)
	{
		_pointPercent = range;
	}

	public override void Activate(PlayerMonsterInstance playerMonsterInstance)
	{
		base.Activate(playerMonsterInstance);
	}
}

/// <summary>
/// Awards points in proportion to gems eaten per combo, optionally only for listed elements and
/// only before the first refill of a round.
/// </summary>
public class GemCount_FPSM : FeverPointStorePattern
{
    /// <summary>
    /// Elements that score; null lets every element score.
    /// </summary>
    private int[] _element;
    private bool _isLv2;
    /// <summary>
    /// When true, only combos eaten while duringFirstDetect is set earn points.
    /// </summary>
    private bool _1stOnly;
    private bool duringFirstDetect = false;
    public GemCount_FPSM(float range, int[] element, bool _1stOnly = false, bool isLv2 = false)
    {
        _pointPercent = range;
        _element = element;
        this._1stOnly = _1stOnly;
        _isLv2 = isLv2;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        base.Activate(playerMonsterInstance);
        // Subscribes three handlers: one scores combos, one closes the first-detection window
        // before new gems fall, and one reopens it when the whole round ends.
        eatComboEvent += EatComboFunc;
        eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
        endWholeRoundEvent += EndWholeRoundFunc;

        // Starts open so the opening combos of the first round count.
        duringFirstDetect = true;
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // Same as !_1stOnly || duringFirstDetect.
        if ((_1stOnly && duringFirstDetect) || !_1stOnly)
        {
            if (_element == null || Array.IndexOf(_element, element) != -1)
            {
                // Example: 5 gems eaten with the table's 0.6 adds 3 points, or 1.5 or 0.75 after
                // Activate scaling.
                AddPoint(numEaten * _pointPercent);
            }
        }
    }

    void EndWholeRoundFunc()
    {
        duringFirstDetect = true;
    }

    void FirstGemMoveDownFunc()
    {
        duringFirstDetect = false;
    }
}

/// <summary>
/// Awards a flat amount per combo. With countOver, it instead awards a single amount once the
/// round's combo count reaches overAmount.
/// </summary>
public class ComboCount_FPSM : FeverPointStorePattern
{
    /// <summary>
    /// _added records that the threshold award was already given this round, and _counter counts
    /// combos since the last reset.
    /// </summary>
    private bool _added, _countOver;
    private float _overAmount, _counter;
    private bool duringFirstDetect = false;
    public ComboCount_FPSM(float range, bool countOver = false, float overAmount = 0)
    {
        _pointPercent = range;
        _countOver = countOver;
        _overAmount = overAmount;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        base.Activate(playerMonsterInstance);
        eatComboEvent += EatComboFunc;
        endWholeRoundEvent += Reest;
        eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;

        duringFirstDetect = true;
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // Every combo is counted, including those after the first refill, even though only
        // first-detection combos can award.
        _counter++;
        // With the table's (8, true, 4), combos 1 to 3 miss the threshold. The 4th awards 8 before
        // scaling if first detection is still open, and _added blocks later ones. Without
        // countOver, every first-detection combo awards.
        if (!_countOver || (_countOver && _counter >= _overAmount && !_added))
        {
            if (duringFirstDetect)
            {
                AddPoint(_pointPercent);
                _added = true;
            }
        }
    }

    void Reest()
    {
        // Runs when a whole round ends, so the threshold and the window start fresh.
        _counter = 0;
        _added = false;
        duringFirstDetect = true;
    }

    void FirstGemMoveDownFunc()
    {
        duringFirstDetect = false;
    }
}

/// <summary>
/// Adds a flat amount each time player damage passes through the damage-alteration event, whatever
/// its size; the damage itself is left unchanged.
/// </summary>
public class PlayerWasHurt_FPSM : FeverPointStorePattern
{
    public PlayerWasHurt_FPSM(float range)
    {
        _pointPercent = range;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        base.Activate(playerMonsterInstance);
        alterToPlayerDamageEvent += functionCalledPlayerTakeDamage;
    }

    void functionCalledPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        // Hits that IgnoreDamageType flags as ignoring reductions for passive skills earn nothing.
        if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage))
        {
            return;
        }

        // Test evaluations of damage award no points.
        if (!isTesting)
        {
            AddPoint(_pointPercent);
        }
    }
}

public class PlayerGemAttack_FPSM : FeverPointStorePattern
{
    public PlayerGemAttack_FPSM(float range)
    {
        _pointPercent = range;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        base.Activate(playerMonsterInstance);
        gemAttackEvent += _theFunction;
    }

    /// <summary>
    /// Only gem attacks by the monster given to Activate score, one flat amount per attack event.
    /// </summary>
    void _theFunction(PlayerMonsterInstance attacker, int element, float damage, bool isExtra)
    {
        if (attacker == _playerMonsterInstance)
        {
            AddPoint(_pointPercent);
        }
    }
}
