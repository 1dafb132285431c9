/*
 * Draws repeatable pseudo-random values by stepping cursors through the fixed float table
 * _randomArray and scaling the entry read. Draw methods route their sequence through
 * OverrideCurrentSequence, so while isOverride is set they all share the override cursor. Range
 * then pre-increments the chosen cursor, wrapping to 0 at the table's end, and maps the entry onto
 * the requested span. Results therefore depend on the cursor values: SetSeedForAll sets all of
 * them, and SetOverrideSequenceIndex sets only the override cursor. Rand, RandArray, Rand2Num,
 * Shuffle and Chance call Range once per pick, so the number of picks decides how far a stream
 * moves.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Repeatable random numbers read from a fixed table. Each sequence constant indexes a cursor in
/// _additionalSeed, so streams differ only in where their cursor stands. LaserBreakEA names Range's
/// sequence weightIndex: LaserBreakEA_V16_1 makes the same line picks with sequence 1 passed as whichSequence.
/// </summary>
public partial class RandLib {
	/// <summary>
	/// Values run from 0 to 8 to match the nine slots of _additionalSeed; a new constant needs that
	/// array enlarged, or Range throws IndexOutOfRangeException.
	/// </summary>
	public const int 
		parrySequence = 0,
		bossSqeuence = 1,
		criticalHitPSSequence = 2,
		enemyCDSequence = 3,
		activeSkillSequence = 4,
		bossSequence2 = 5,
		puzzle = 6,
		misc = 7,
		overrideSequence = 8
	;
	
	/// <summary>
	/// When true, OverrideCurrentSequence and both RangeWithOverrideSeed overloads send each draw
	/// to the overrideSequence cursor, whatever sequence the caller named.
	/// </summary>
	public static bool isOverride = false;
	/// <summary>
	/// Entries are read one at a time at the cursor positions and multiplied by the requested span,
	/// so their order fixes every stream.
	/// </summary>
	public static float[] _randomArray = new float[]
	{
		0.3963397f, 0.6234879f, 0.7408777f, 0.6556413f, 0.1637914f, 0.197131f, 0.391527f, 0.6945939f, 0.1798661f, 0.2453717f,
		0.1459511f, 0.3504954f, 0.4046865f, 0.2747774f, 0.4452599f, 0.6733072f, 0.9336465f, 0.5452585f, 0.2235569f, 0.9320816f,
		0.3073394f, 0.7157134f, 0.8372159f, 0.7971159f, 0.2577491f, 0.6517774f, 0.07763081f, 0.8292809f, 0.3113082f, 0.3019605f,
		0.6462828f, 0.8912649f, 0.9125378f, 0.240902f, 0.2575183f, 0.03091154f, 0.3941109f, 0.7314617f, 0.06088908f, 0.156304f,
		0.4283064f, 0.9511309f, 0.4351093f, 0.4208198f, 0.1513987f, 0.347334f, 0.6807635f, 0.1829152f, 0.6948584f, 0.8046825f,
		0.8058252f, 0.7036072f, 0.4104709f, 0.2679167f, 0.7846613f, 0.03395021f, 0.1763458f, 0.09696647f, 0.824475f, 0.3140478f,
		0.002094687f, 0.9040371f, 0.994568f, 0.7256983f, 0.4219377f, 0.4904312f, 0.2432956f, 0.1493878f, 0.09864548f, 0.4590582f,
		0.05408692f, 0.2083044f, 0.01910974f, 0.6076655f, 0.5524845f, 0.7925332f, 0.1231749f, 0.8411951f, 0.777716f, 0.5010254f,
		0.9583596f, 0.2253035f, 0.9178543f, 0.8021013f, 0.3436053f, 0.5222816f, 0.3386867f, 0.9433166f, 0.8386797f, 0.616721f,
		0.6535831f, 0.7046854f, 0.8714913f, 0.8950873f, 0.7217576f, 0.1810266f, 0.5516916f, 0.7995385f, 0.7200175f, 0.2058187f,
		0.7224887f, 0.04037031f, 0.3619156f, 0.4022128f, 0.1491791f, 0.5343723f, 0.6057097f, 0.4099489f, 0.5500621f, 0.1069422f,
		0.416923f, 0.4058122f, 0.9305045f, 0.4873412f, 0.3465245f, 0.4157673f, 0.04631201f, 0.491844f, 0.3929488f, 0.8177608f,
		0.6188489f, 0.5079637f, 0.9682242f, 0.8200196f, 0.07973226f, 0.5292491f, 0.7546684f, 0.860127f, 0.9807212f, 0.9194232f,
		0.4891679f, 0.4812923f, 0.4862401f, 0.4824807f, 0.9146525f, 0.5489803f, 0.6121978f, 0.1872137f, 0.6738719f, 0.6657458f,
		0.8837798f, 0.8429943f, 0.1219258f, 0.03785181f, 0.4931374f, 0.3976138f, 0.9913215f, 0.2877534f, 0.4527559f, 0.9181602f,
		0.778007f, 0.2573432f, 0.09801032f, 0.9208734f, 0.02954659f, 0.1287246f, 0.8984842f, 0.485788f, 0.06028354f, 0.138272f,
		0.240282f, 0.03405188f, 0.01177688f, 0.06316073f, 0.8191559f, 0.4017013f, 0.5366539f, 0.8720206f, 0.8863768f, 0.4712092f,
		0.8655831f, 0.8475029f, 0.4399416f, 0.01760255f, 0.9620502f, 0.2793731f, 0.4541613f, 0.7196427f, 0.5226101f, 0.3078222f,
		0.7854478f, 0.4920095f, 0.05329284f, 0.1418221f, 0.1097136f, 0.9047182f, 0.4468151f, 0.3930417f, 0.1981866f, 0.557988f,
		0.1496877f, 0.6462342f, 0.8277997f, 0.3568597f, 0.3094111f, 0.146216f, 0.04126333f, 0.2549755f, 0.9545186f, 0.6393666f,
		0.586969f, 0.3197288f, 0.06302575f, 0.9420239f, 0.6228709f, 0.5616432f, 0.7915663f, 0.9837468f, 0.24558f, 0.9924128f,
		0.3844897f, 0.4643754f, 0.9157902f, 0.01906683f, 0.7214552f, 0.05764369f, 0.224008f, 0.9448979f, 0.4983346f, 0.09257625f,
		0.6213369f, 0.8724397f, 0.7334805f, 0.8011428f, 0.7848955f, 0.6473461f, 0.3101042f, 0.6697544f, 0.2865224f, 0.3616569f,
		0.7274942f, 0.1334661f, 0.6502974f, 0.2612839f, 0.4906658f, 0.2790446f, 0.4995309f, 0.7467408f, 0.9461685f, 0.1331651f,
		0.8163789f, 0.3656588f, 0.427087f, 0.337171f, 0.599432f, 0.1202688f, 0.4654745f, 0.6130356f, 0.4669879f, 0.7624264f,
		0.4657385f, 0.796698f, 0.103423f, 0.8954309f, 0.7502978f, 0.234276f, 0.2954106f, 0.3250102f, 0.8942225f, 0.8747397f,
		0.118726f, 0.5719588f, 0.322088f, 0.6766305f, 0.0799004f, 0.1228812f, 0.5924508f, 0.8363777f, 0.2364209f, 0.6171508f,
		0.1386169f, 0.7277767f, 0.09949455f, 0.2309621f, 0.01791412f, 0.1947236f, 0.1463394f, 0.3169032f, 0.366021f, 0.6294347f,
		0.08312006f, 0.2788572f, 0.8232103f, 0.2866567f, 0.7299761f, 0.2251414f, 0.5105373f, 0.2293947f, 0.3184202f, 0.5424519f,
		0.1107114f, 0.4442972f, 0.9466447f, 0.9129398f, 0.3516309f, 0.05493556f, 0.3288198f, 0.2390371f, 0.4133973f, 0.6118516f,
		0.8250935f, 0.1184204f, 0.8696295f, 0.5030682f, 0.07509629f, 0.3254474f, 0.9071699f, 0.4685614f, 0.8607858f, 0.1376941f,
		0.07425967f, 0.6734148f, 0.8031373f, 0.5891016f, 0.9394798f, 0.8573844f, 0.6944404f, 0.09370281f, 0.5819424f, 0.2820683f,
		0.5769627f, 0.2559238f, 0.9122098f, 0.9538623f, 0.1585695f, 0.8464508f, 0.8965908f, 0.8053476f, 0.9323281f, 0.8279814f,
		0.08073606f, 0.8981014f, 0.4852105f, 0.9074034f, 0.02686981f, 0.8311681f, 0.7491996f, 0.2595375f, 0.9962907f, 0.7897829f,
		0.2012774f, 0.537207f, 0.0151762f, 0.4069862f, 0.2084937f, 0.04710477f, 0.3898857f, 0.9132151f, 0.5605713f, 0.585726f,
		0.001901252f, 0.2715652f, 0.8320807f, 0.7944626f, 0.9298738f, 0.613567f, 0.3875245f, 0.5542397f, 0.9451791f, 0.452047f,
		0.2379757f, 0.5542495f, 0.3245381f, 0.3461112f, 0.3960468f, 0.3998051f, 0.7469076f, 0.4083566f, 0.308116f, 0.3856257f,
		0.8530562f, 0.5799527f, 0.6822159f, 0.390555f, 0.4388963f, 0.3695598f, 0.8486086f, 0.6362367f, 0.04960559f, 0.5543904f,
		0.9971885f, 0.3603614f, 0.7427428f, 0.539006f, 0.3464294f, 0.06157014f, 0.8950028f, 0.5751422f, 0.9397749f, 0.4240319f,
		0.9597018f, 0.8145158f, 0.4887258f, 0.00784051f, 0.5834678f, 0.4026875f, 0.118798f, 0.4339500f, 0.2824914f, 0.3874305f,
		0.5665109f, 0.9145974f, 0.9246222f, 0.9856577f, 0.7206232f, 0.185558f, 0.5505155f, 0.4761438f, 0.8004391f, 0.6001489f,
		0.7149894f, 0.8021952f, 0.3574956f, 0.6733655f, 0.4755589f, 0.5527166f, 0.5524862f, 0.7910034f, 0.340138f, 0.170373f,
		0.6665952f, 0.7844275f, 0.4754523f, 0.7073573f, 0.6541917f, 0.7748894f, 0.708311f, 0.7323725f, 0.1497019f, 0.2312907f,
		0.3548327f, 0.845629f, 0.7995584f, 0.8861831f, 0.5461895f, 0.2485364f, 0.5978305f, 0.4753687f, 0.8882158f, 0.4722674f,
		0.09262186f, 0.2504088f, 0.5786173f, 0.1920255f, 0.8610276f, 0.02799971f, 0.2319841f, 0.7063856f, 0.4375669f, 0.5206381f
	};
	
	/// <summary>
	/// Holds the index each sequence read last, not the next one: draws pre-increment before
	/// reading and reset to 0 once the index reaches the table length.
	/// </summary>
	public static int [] _additionalSeed = new int[9];
	
	
	/// <summary>
	/// Picks with the misc sequence (or the override cursor); an empty array gives Range(0, 0) = 0,
	/// and the indexing then throws.
	/// </summary>
	public static int Rand(int [] intArray)
	{
		int count = Range(0, intArray.Length, misc);
		return intArray[count];
	}
	
	/// <summary>
	/// Same pick as the int[] overload, for MIntParam elements.
	/// </summary>
	public static OBDEZA.MIntParam Rand(OBDEZA.MIntParam [] intArray)
	{
		int count = Range(0, intArray.Length, misc);
		return intArray[count];
	}
	
	/// <summary>
	/// Only the first arrayCounter elements can be chosen; an arrayCounter above inputArray.Length
	/// lets Range return an index that throws.
	/// </summary>
	public static E Rand<E>(E [] inputArray, int arrayCounter, int whichSequence)
	{
		OverrideCurrentSequence(ref whichSequence);
		
		int count = Range(0, arrayCounter, whichSequence);
		return inputArray[count];
	}
	
	
	
	/// <summary>
	/// Returns outputArrayLength distinct elements chosen without replacement; asking for the whole
	/// array or more returns the input array itself, not a copy.
	/// </summary>
	public static E[] RandArray<E>(E [] inputArray, int outputArrayLength, int whichSequence = misc)
	{
		OverrideCurrentSequence(ref whichSequence);
		
		if (inputArray.Length <= outputArrayLength)
		{
			return inputArray;
		}
		List<E> orgArray = new List<E>();
		List<E> output = new List<E>();
		
		bool FlipFlag = false;
		int thisCount = outputArrayLength;
		for (int i = 0; i < inputArray.Length; i++)
		{
			orgArray.Add(inputArray[i]);
		}
		// Flip mode: when no more items must be dropped than kept, it removes the dropped ones and
		// returns the rest, which takes fewer draws. For 10 items and 7 wanted, 3 <= 7, so 3
		// removals leave 7 in their original order; for 3 wanted, 7 > 3, so 3 draws fill output in
		// draw order.
		if (orgArray.Count - outputArrayLength <= outputArrayLength)
		{
			FlipFlag = true;
			thisCount = orgArray.Count - outputArrayLength;
		}
		
		for(; thisCount > 0; thisCount--)
		{
			// Drawing over the current list size keeps each index valid, because one item is
			// removed per pass.
			int count = Range(0, orgArray.Count, whichSequence);
			if (!FlipFlag)
			{
				output.Add(orgArray[count]);
			}
			orgArray.RemoveAt(count);
		}
		
		if (FlipFlag)
		{
			return orgArray.ToArray();
		}
		else
		{
			return output.ToArray();
		}
	}
	
	/// <summary>
	/// Returns two distinct ints in [min, maxExclusive) when the span is at least 2.
	/// </summary>
	public static int[] Rand2Num(int min, int maxExclusive, int whichSequence)
	{
		OverrideCurrentSequence(ref whichSequence);
		
		int [] output = new int [2];
		output[0] = Range(min, maxExclusive, whichSequence);
		// The second draw stays below maxExclusive - 1, which leaves that value free to replace a
		// collision: with min 0 and max 5, a pair 3, 3 becomes 3, 4, and a first value of 4 can
		// never be matched.
		output[1] = Range(min, maxExclusive - 1, whichSequence);
		if (output[0] == output[1])
		{
			output[1] = maxExclusive - 1;
		}
		return output;
	}
	
	/// <summary>
	/// Partial Fisher-Yates draw of numOfItem distinct elements from the first arrayCounter slots,
	/// working on a shallow clone so fromArray keeps its order.
	/// </summary>
	public static E[] Shuffle<E> (E [] fromArray, int arrayCounter, int numOfItem, int whichSequence)
	{
		OverrideCurrentSequence(ref whichSequence);
		
		if (numOfItem > arrayCounter)
		{
			numOfItem = arrayCounter;
		}
		
		E [] output = new E[numOfItem];
		int i = 0;
		
		E [] fromArrayClone = (E []) fromArray.Clone();
		
		for	(int counter = 0; counter < numOfItem; counter++)
		{
			// After taking index, the last live slot is copied into it and the live range shrinks
			// by one: from [A, B, C, D], taking 1 gives B and leaves [A, D, C] to draw from.
			int index = Range(0, arrayCounter - counter, whichSequence);
			output[i++] = fromArrayClone[index];
			fromArrayClone[index] = fromArrayClone[arrayCounter - counter - 1];
		}
		
		return output;
	}
	
	/// <summary>
	/// Same draw over a List; a non-positive numOfItem returns an empty array before any cursor
	/// moves.
	/// </summary>
	public static E[] Shuffle<E> (List<E> fromArray, int numOfItem, int whichSequence = misc)
	{
		if (numOfItem <= 0)
			return new E[0];
		
		OverrideCurrentSequence(ref whichSequence);
		
		if (numOfItem > fromArray.Count)
		{
			numOfItem = fromArray.Count;
		}
		
		E [] output = new E[numOfItem];
		int i = 0;
		
		// ToArray gives a separate array, so the slot moves below leave the list untouched.
		E [] fromArrayClone = fromArray.ToArray();
		
		for	(int counter = 0; counter < numOfItem; counter++)
		{
			int index = Range(0, fromArray.Count - counter, whichSequence);
			output[i++] = fromArrayClone[index];
			fromArrayClone[index] = fromArrayClone[fromArray.Count - counter - 1];
		}
		
		return output;
	}
	
	/// <summary>
	/// Same partial shuffle for MIntArray, working on the result of its Clone.
	/// </summary>
	public static OBDEZA.MIntArray Shuffle (OBDEZA.MIntArray fromArray, int arrayCounter, int numOfItem, int whichSequence)
	{
		OverrideCurrentSequence(ref whichSequence);
		
		if (numOfItem > arrayCounter)
		{
			numOfItem = arrayCounter;
		}
		
		OBDEZA.MIntArray output = new OBDEZA.MIntArray(numOfItem);
		int i = 0;
		
		OBDEZA.MIntArray fromArrayClone = (OBDEZA.MIntArray) fromArray.Clone();
		
		for	(int counter = 0; counter < numOfItem; counter++)
		{
			int index = Range(0, arrayCounter - counter, whichSequence);
			output[i++] = fromArrayClone[index];
			fromArrayClone[index] = fromArrayClone[arrayCounter - counter - 1];
		}
		
		return output;
	}
	#region SetSeedForAll
	/// <summary>
	/// The seed is multiplied by 11 if even or by 7 if odd; then cursor i adds i*21 to the running
	/// value and keeps it modulo the table length. Seed 4 becomes 44, so cursors 0, 1 and 2 start
	/// at 44, 65 and 107.
	/// </summary>
	public static void SetSeedForAll(int seed)
	{
		if ( (seed % 2) == 0)
			seed *= 11;
		else
			seed *= 7;
		for (int i = 0; i < _additionalSeed.Length; i++)
		{

			seed += i * 21;
			// The running value carries over from cursor to cursor, so each start depends on all
			// earlier ones.
			seed %= _randomArray.Length;
			_additionalSeed[i] = seed;
		}
	}
	#endregion
	#region Range
	/// <summary>
	/// A weightIndex of 0 or more replaces whichSequence outright. The result is truncated toward
	/// zero: an entry of 0.62 with min 2 and maxExclusive 7 gives (int)(0.62 * 5) + 2 = 5.
	/// </summary>
	public static int Range(int min, int maxExclusive, int whichSequence = misc, int weightIndex = -1)
	{
		if (weightIndex >= 0) whichSequence = weightIndex;
		OverrideCurrentSequence(ref whichSequence);
		
		// The increment and wrap happen before the read, so the stored cursor always names the
		// entry just used.
		if ( (++_additionalSeed[whichSequence]) >= _randomArray.Length) _additionalSeed[whichSequence] = 0;
		
		return (int)(_randomArray[_additionalSeed[whichSequence]] * (maxExclusive - min) ) + min;
	}
	
	/// <summary>
	/// Same draw for MIntParam bounds, read through Value and returned in a new MIntParam; this
	/// overload takes no weightIndex.
	/// </summary>
	public static OBDEZA.MIntParam Range(OBDEZA.MIntParam min, OBDEZA.MIntParam maxExclusive, int whichSequence)
	{
		OverrideCurrentSequence(ref whichSequence);
		
		if ( (++_additionalSeed[whichSequence]) >= _randomArray.Length) _additionalSeed[whichSequence] = 0;

        int retInt = (int)(_randomArray[_additionalSeed[whichSequence]] * (maxExclusive.Value - min.Value)) + min.Value;

		return new OBDEZA.MIntParam(retInt);
	}
	
	/// <summary>
	/// The scaled entry is returned without truncation.
	/// </summary>
	public static float Range(float minExclusive, float maxExclusive, int whichSequence = misc)
	{
		OverrideCurrentSequence(ref whichSequence);
		
		if ( (++_additionalSeed[whichSequence]) >= _randomArray.Length) _additionalSeed[whichSequence] = 0;
		return _randomArray[_additionalSeed[whichSequence]] * (maxExclusive - minExclusive) + minExclusive;
	}
	
	/// <summary>
	/// Outside override mode, reads the table at extraSeed directly and moves no cursor, so the same
	/// argument repeats the same value. extraSeed must not be negative.
	/// </summary>
	public static float RangeWithOverrideSeed(float minExclusive, float maxExclusive, int extraSeed)
	{
		if (isOverride) return Range(minExclusive, maxExclusive, overrideSequence);
		
		if (extraSeed >= _randomArray.Length) extraSeed = extraSeed % _randomArray.Length;
		return _randomArray[extraSeed] * (maxExclusive - minExclusive) + minExclusive;
	}
	#endregion
	
	#region Range
	/// <summary>
	/// Int form of the float overload above: extraSeed wraps the same way, and the scaled entry is
	/// truncated toward zero.
	/// </summary>
	public static int RangeWithOverrideSeed(int minExclusive, int maxExclusive, int extraSeed)
	{
		// In override mode it draws from the override cursor instead and advances it.
		if (isOverride) return Range(minExclusive, maxExclusive, overrideSequence);
		
		if (extraSeed >= _randomArray.Length) extraSeed = extraSeed % _randomArray.Length;
		return (int)(_randomArray[extraSeed] * (maxExclusive - minExclusive) ) + minExclusive;
	}
	#endregion
	
	
	/// <summary>
	/// True when the sequence's next entry is below 0.5; each call moves the cursor one step.
	/// </summary>
	public static bool Bool(int whichSequence = misc)
	{
		OverrideCurrentSequence(ref whichSequence);
		
		if ( (++_additionalSeed[whichSequence]) >= _randomArray.Length) _additionalSeed[whichSequence] = 0;
		return _randomArray[_additionalSeed[whichSequence]] < 0.5f ? true : false;
	}
	
	/// <summary>
	/// Determines the probability of procs
	/// </summary>
	/// <param name="percentage">A float between 0~1 stands for the probability of proc (0: never proc. 1: always proc)</param>
	public static bool Chance(float percentage, int whichSequence)
	{
		OverrideCurrentSequence(ref whichSequence);
		
		// One cursor step per call; Range repeats the override check, which changes nothing a
		// second time.
		if ( Range(0f, 1f, whichSequence) < percentage) return true;
		return false;
	}
	
	/// <summary>
	/// Sets only the override cursor; because draws pre-increment, index 10 makes the next override
	/// draw read entry 11.
	/// </summary>
	public static void SetOverrideSequenceIndex(int index)
	{
		_additionalSeed[overrideSequence] = index;	
	}
	
	/// <summary>
	/// While isOverride is set, it rewrites the caller's sequence argument in place; otherwise the
	/// argument stays as passed.
	/// </summary>
	public static void OverrideCurrentSequence(ref int sequence)
	{
		if (isOverride)
			sequence = overrideSequence;	
	}
}
