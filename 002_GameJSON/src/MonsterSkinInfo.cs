/*
 * Holds one skin's definition (owning monster, sprite size, shadow placement, skills and min/max
 * card stats), created from its skin id and then filled in field by field by the skin manager.
 */
using System;

public class MonsterSkinInfo
{
	//---------------------------------------------------------------
	public enum Type
	{
		S0,
		S1,
		S2,
		S3,
	}

	//---------------------------------------------------------------
	public int skinUid = 0;          // game definition skin id
	public int monsterId = 0;

	public float width = 1f;
	public float height = 1f;

	/// <summary>
	/// Stays S0 until the manager's cache rebuild sets it to the skin's 1-based position among its
	/// monster's skins.
	/// </summary>
	public Type skinType = Type.S0;
	public int shadowType = 1;	//min = 1, max = 6
	public int shadowOffsetX = 0;
	public int shadowOffsetY = 0;

	public int leaderSkill = 0;
	public int normalSkill = 0;

	public string normalSkillId2 = string.Empty;

	public int minCardHP = 0;
	public int maxCardHP = 0;

	public int minCardAttack = 0;
	public int maxCardAttack = 0;

	public int minCardRecover = 0;
	public int maxCardRecover = 0;

	public bool isSpinSkin = false;
	public int effectType = 0;

	//---------------------------------------------------------------
	public MonsterSkinInfo(int skinUid)
	{
		this.skinUid = skinUid;
	}
}
