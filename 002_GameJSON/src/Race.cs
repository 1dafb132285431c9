/*
 * Race codes kept twice, as integer constants and as a matching enum with the same values from 1
 * (human) to 10 (mech). The enum has no NONE member. LAST is 11, one past MECH.
 */
using UnityEngine;

public class Race 
{
	public const int NONE = 0;
	public const int HUMAN = 1;
	public const int ORC = 2;
	public const int ELF = 3;
	public const int DRAGON = 4;
	public const int GOD = 5;
	public const int Evolve = 6;
	public const int Exp = 7;
	public const int DEVIL = 8;
	public const int DUMMY = 9;
	public const int MECH = 10;
	public const int LAST = 11;

	public enum race
	{
		Human = 1,
		Orc = 2,
		Elf = 3,
		Dragon = 4,
		God = 5,
		Evolve = 6,
		Exp = 7,
		DEVIL = 8,
		Dummy = 9,
		Mech = 10,
		LAST = 11
	}
}
