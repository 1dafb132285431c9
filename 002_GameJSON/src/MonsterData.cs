/*
 * Stores one monster's fixed base stats, such as element, HP, attack, defence, size, skill IDs,
 * regen and name, and exposes them only through getters, with no setters. Every constructor starts
 * the level at 1. The short constructor leaves regen at 0 and the name null. The copy constructor
 * copies each stat except the level, so a copy always starts at level 1 even if the source is
 * higher.
 */
using UnityEngine;

	

public class MonsterData
{
	int mID;
	int mElement;
	int mHP;
	int mAttack;
	int mDefence;
	int mLv;
	int maxLv;
	int mSize;
	int mActiveSkill;
	int mPassiveSkill;
	int mRegen;
	
	string mName;

	Texture2D mFace;
	/// <summary>
	/// Regen and name are not set here, so GetRegen returns 0 and GetName returns null for monsters
	/// built this way.
	/// </summary>
	public MonsterData(int id, int element, int HP, int attack, int defence, int maxLevel, int size, int ACID, int PSID)
	{
		mID = id;
		mElement = element;
		mHP = HP;
		mAttack = attack;
		mDefence = defence;
		mLv = 1;
		maxLv = maxLevel;
		mSize = size;
		mActiveSkill = ACID;
		mPassiveSkill = PSID;
	}

	public MonsterData(int id, int element, int HP, int attack, int defence, int maxLevel, int size, int ACID, int PSID, int regen, string in_Name)
	{
		mID = id;
		mElement = element;
		mHP = HP;
		mAttack = attack;
		mDefence = defence;
		mLv = 1;
		maxLv = maxLevel;
		mSize = size;
		mRegen = regen;		
		mActiveSkill = ACID;
		mPassiveSkill = PSID;
		mName = in_Name;
	}

	/// <summary>
	/// Reads the source only through its getters; mFace is not copied, so the copy's texture is
	/// null.
	/// </summary>
	public MonsterData(MonsterData md)
	{
		mID = md.GetID();
		mElement = md.GetElement();
		mHP = md.GetHP();
		mAttack = md.GetAttack();
		mDefence = md.GetDefence();
		// The level is reset rather than copied from md.
		mLv = 1;
		maxLv = md.GetMaxLevel();
		mSize = md.GetSize();
		mRegen = md.GetRegen();		
		mActiveSkill = md.GetActiveSkill();
		mPassiveSkill = md.GetPassiveSkill();
		mName = md.GetName();
	}

	public int GetElement() { return mElement; }
	public int GetHP() { return mHP; }
	public int GetAttack() { return mAttack; }
	public int GetDefence() { return mDefence; }
	public int GetLevel() { return mLv; }
	public int GetMaxLevel() { return maxLv; }
	public int GetActiveSkill() { return mActiveSkill; }
	public int GetPassiveSkill() { return mPassiveSkill; }
	public int GetID() { return mID; }
	public int GetSize() { return mSize; }
	public string GetName() { return mName; }
	public int GetRegen() { return mRegen; }

}
