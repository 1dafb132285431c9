/*
 * Turns a numeric wave-skill id into a newly built enemy attribute through one switch, in which
 * each case constructs and returns its own object graph. The ids come in runs of consecutive cases
 * that build the same type and differ in one or two arguments. Within a run, most values can be
 * derived from the id with simple arithmetic, as traced below. The method keeps no state of its
 * own, so the result depends on the id alone.
 */
using System;
using UnityEngine;

public abstract partial class EnemyAttribute
{

	/// <summary>
	/// Maps a wave-skill id to a newly built EnemyAttribute. Each call constructs fresh objects, so
	/// no instance is shared between callers. Any id without a case, including the unused gap
	/// 10122–10133, falls through to an EmptyEnemyAttribute instead of null.
	/// </summary>
	public static EnemyAttribute SkillInit_WaveSkill(int id){
		// Every case ends in return, so no case falls into the next, and the order of the cases
		// does not change which object an id gets. C# rejects a repeated case label at compile
		// time, so each id can appear only once.
		switch (id) {
		// Cases 10001–10011 build FixedPosEffect_EA. The first, second and sixth arguments always
		// carry the same tier number, so a new tier must change all three together.
		case 10001:
			// The tier is t = (id − 10001) % 3 + 1 for 10001–10006, giving 1, 2, 3, 1, 2, 3. The
			// third argument tells the two runs apart: 0.1f below 10004 and 0.2f from 10004 on.
			// Slots four, five and ten (false, 36, true) stay fixed across all tiered
			// FixedPosEffect_EA runs.
			return new FixedPosEffect_EA (1, 1, 0.1f, false, 36, 1, null, false, null, true, 1001, false, 0, null, string.Empty);
		case 10002:
			// (10002 − 10001) % 3 + 1 = 2 goes into the first, second and sixth slots.
			return new FixedPosEffect_EA (2, 2, 0.1f, false, 36, 2, null, false, null, true, 1001, false, 0, null, string.Empty);
		case 10003:
			// Top of the 0.1f run: (10003 − 10001) % 3 + 1 = 3.
			return new FixedPosEffect_EA (3, 3, 0.1f, false, 36, 3, null, false, null, true, 1001, false, 0, null, string.Empty);
		case 10004:
			// The modulo wraps here: (10004 − 10001) % 3 + 1 = 1, so 10004 repeats the tier of
			// 10001 with 0.2f in place of 0.1f.
			return new FixedPosEffect_EA (1, 1, 0.2f, false, 36, 1, null, false, null, true, 1001, false, 0, null, string.Empty);
		case 10005:
			return new FixedPosEffect_EA (2, 2, 0.2f, false, 36, 2, null, false, null, true, 1001, false, 0, null, string.Empty);
		case 10006:
			// The last 0.2f case, at tier 3; no 0.2f case reaches tier 4 or 5.
			return new FixedPosEffect_EA (3, 3, 0.2f, false, 36, 3, null, false, null, true, 1001, false, 0, null, string.Empty);
		// From 10007 on, the third argument is -1f and the eighth is true with an empty int array.
		// This differs from the 0.1f/0.2f entries above, and the last shared number changes from
		// 1001 to 1002.
		case 10007:
			// The tier is id − 10006, so 10007 gives 1 and 10011 gives 5. Each call allocates its
			// own empty array for the ninth slot, whereas 10001–10006 pass null there.
			return new FixedPosEffect_EA (1, 1, -1f, false, 36, 1, null, true, new int[0], true, 1002, false, 0, null, string.Empty);
		case 10008:
			return new FixedPosEffect_EA (2, 2, -1f, false, 36, 2, null, true, new int[0], true, 1002, false, 0, null, string.Empty);
		case 10009:
			return new FixedPosEffect_EA (3, 3, -1f, false, 36, 3, null, true, new int[0], true, 1002, false, 0, null, string.Empty);
		case 10010:
			// The first tier-4 case: 10010 − 10006 = 4. Tiers 4 and 5 otherwise appear only in
			// 10095–10096.
			return new FixedPosEffect_EA (4, 4, -1f, false, 36, 4, null, true, new int[0], true, 1002, false, 0, null, string.Empty);
		case 10011:
			// Tier 5, the highest in any FixedPosEffect_EA run.
			return new FixedPosEffect_EA (5, 5, -1f, false, 36, 5, null, true, new int[0], true, 1002, false, 0, null, string.Empty);
		// Cases 10012–10020 use detonation bombs with a fixed DetonationGemStatus of 0.2f. The
		// tier 1–9 is repeated in the second and fourth arguments.
		case 10012:
			// The tier is id − 10011, from 1 at 10012 to 9 at 10020, in slots two and four. Slots
			// eight to seventeen (-1, null, 0, 0, null, null, false, 0, true, false) are the same
			// in every BombGemV3EA case of the switch. So the runs differ only in the status
			// object, the first seven arguments and the last one.
			return new BombGemV3EA (new DetonationGemStatus (0.2f), 1, 0, 1, 3, false, true, -1, null, 0, 0, null, null, false, 0, true, false, 1003);
		case 10013:
			// 10013 − 10011 = 2 goes in both tier slots. The DetonationGemStatus(0.2f) is built
			// anew for each call, so changing one case's status never touches another.
			return new BombGemV3EA (new DetonationGemStatus (0.2f), 2, 0, 2, 3, false, true, -1, null, 0, 0, null, null, false, 0, true, false, 1003);
		case 10014:
			return new BombGemV3EA (new DetonationGemStatus (0.2f), 3, 0, 3, 3, false, true, -1, null, 0, 0, null, null, false, 0, true, false, 1003);
		case 10015:
			return new BombGemV3EA (new DetonationGemStatus (0.2f), 4, 0, 4, 3, false, true, -1, null, 0, 0, null, null, false, 0, true, false, 1003);
		case 10016:
			// Middle of the run: 10016 − 10011 = 5.
			return new BombGemV3EA (new DetonationGemStatus (0.2f), 5, 0, 5, 3, false, true, -1, null, 0, 0, null, null, false, 0, true, false, 1003);
		case 10017:
			return new BombGemV3EA (new DetonationGemStatus (0.2f), 6, 0, 6, 3, false, true, -1, null, 0, 0, null, null, false, 0, true, false, 1003);
		case 10018:
			return new BombGemV3EA (new DetonationGemStatus (0.2f), 7, 0, 7, 3, false, true, -1, null, 0, 0, null, null, false, 0, true, false, 1003);
		case 10019:
			return new BombGemV3EA (new DetonationGemStatus (0.2f), 8, 0, 8, 3, false, true, -1, null, 0, 0, null, null, false, 0, true, false, 1003);
		case 10020:
			// Tier 9 closes the run, and the switch moves on to FireGemEA at 10021.
			return new BombGemV3EA (new DetonationGemStatus (0.2f), 9, 0, 9, 3, false, true, -1, null, 0, 0, null, null, false, 0, true, false, 1003);
		// In C#, new int[1] is a one-element array holding 0. So 10021 targets value 0, and
		// 10022–10026 target 1–5.
		case 10021:
			// FireGemEA cases keep the slots after the float fixed at null, 0, true. Only the
			// array, the float and the last argument vary: 0.1f and 1001 here, 2f and 1007 in
			// 10081–10086.
			return new FireGemEA (new int[1], 0.1f, null, 0, true, 1001);
		case 10022:
			// The array value is id − 10021, so 10022 gives 1 and 10026 gives 5; each call builds
			// its own one-element array.
			return new FireGemEA (new int[]{ 1 }, 0.1f, null, 0, true, 1001);
		case 10023:
			return new FireGemEA (new int[]{ 2 }, 0.1f, null, 0, true, 1001);
		case 10024:
			return new FireGemEA (new int[]{ 3 }, 0.1f, null, 0, true, 1001);
		case 10025:
			// 10025 − 10021 = 4.
			return new FireGemEA (new int[]{ 4 }, 0.1f, null, 0, true, 1001);
		case 10026:
			return new FireGemEA (new int[]{ 5 }, 0.1f, null, 0, true, 1001);
		// Cases 10027–10031 vary only the fifth argument, which runs 0x12–0x15 (18–21) and then
		// 22. This makes the five entries consecutive values 18–22.
		case 10027:
			// The fifth argument is id − 10009, from 18 at 10027 to 22 at 10031. Slots one, two
			// and six are 0 here, where the tiered runs carry the tier.
			return new FixedPosEffect_EA (0, 0, 0.1f, false, 0x12, 0, null, false, null, true, 1001, false, 0, null, string.Empty);
		case 10028:
			return new FixedPosEffect_EA (0, 0, 0.1f, false, 0x13, 0, null, false, null, true, 1001, false, 0, null, string.Empty);
		case 10029:
			return new FixedPosEffect_EA (0, 0, 0.1f, false, 0x14, 0, null, false, null, true, 1001, false, 0, null, string.Empty);
		case 10030:
			return new FixedPosEffect_EA (0, 0, 0.1f, false, 0x15, 0, null, false, null, true, 1001, false, 0, null, string.Empty);
		case 10031:
			// The decimal 22 continues 0x15 = 21; both notations compile to plain ints, so the
			// form makes no difference.
			return new FixedPosEffect_EA (0, 0, 0.1f, false, 22, 0, null, false, null, true, 1001, false, 0, null, string.Empty);
		// Cases 10032–10043 vary only the first float, from 100 to 2000. Cases 10044–10055 repeat
		// the same floats with the third argument raised from 6 to 999.
		case 10032:
			// The first float is (id − 10031) × 100 for 10032–10041, so 10035 gives 400f. The
			// other six arguments (false, 6, false, 0, true, 1001) stay fixed through 10043.
			return new MovingGemBossSkill (100f, false, 6, false, 0, true, 1001);
		case 10033:
			return new MovingGemBossSkill (200f, false, 6, false, 0, true, 1001);
		case 10034:
			return new MovingGemBossSkill (300f, false, 6, false, 0, true, 1001);
		case 10035:
			return new MovingGemBossSkill (400f, false, 6, false, 0, true, 1001);
		case 10036:
			return new MovingGemBossSkill (500f, false, 6, false, 0, true, 1001);
		case 10037:
			// 10037 − 10031 = 6, so 600f.
			return new MovingGemBossSkill (600f, false, 6, false, 0, true, 1001);
		case 10038:
			return new MovingGemBossSkill (700f, false, 6, false, 0, true, 1001);
		case 10039:
			return new MovingGemBossSkill (800f, false, 6, false, 0, true, 1001);
		case 10040:
			return new MovingGemBossSkill (900f, false, 6, false, 0, true, 1001);
		case 10041:
			// 10041 gives 1000f, the last value the × 100 rule produces.
			return new MovingGemBossSkill (1000f, false, 6, false, 0, true, 1001);
		case 10042:
			// The step widens to 500 here: 10042 gives 1500f and 10043 gives 2000f, which do not
			// follow (id − 10031) × 100.
			return new MovingGemBossSkill (1500f, false, 6, false, 0, true, 1001);
		case 10043:
			return new MovingGemBossSkill (2000f, false, 6, false, 0, true, 1001);
		case 10044:
			// The same float table, shifted by twelve ids: 10044 + k carries the float of 10032 +
			// k for k = 0 to 11, so 10050 and 10038 both give 700f. Only the third argument
			// differs.
			return new MovingGemBossSkill (100f, false, 999, false, 0, true, 1001);
		case 10045:
			return new MovingGemBossSkill (200f, false, 999, false, 0, true, 1001);
		case 10046:
			return new MovingGemBossSkill (300f, false, 999, false, 0, true, 1001);
		case 10047:
			return new MovingGemBossSkill (400f, false, 999, false, 0, true, 1001);
		case 10048:
			return new MovingGemBossSkill (500f, false, 999, false, 0, true, 1001);
		case 10049:
			return new MovingGemBossSkill (600f, false, 999, false, 0, true, 1001);
		case 10050:
			return new MovingGemBossSkill (700f, false, 999, false, 0, true, 1001);
		case 10051:
			return new MovingGemBossSkill (800f, false, 999, false, 0, true, 1001);
		case 10052:
			return new MovingGemBossSkill (900f, false, 999, false, 0, true, 1001);
		case 10053:
			return new MovingGemBossSkill (1000f, false, 999, false, 0, true, 1001);
		case 10054:
			// 10054 pairs with 10042 at 1500f.
			return new MovingGemBossSkill (1500f, false, 999, false, 0, true, 1001);
		case 10055:
			// The last case with 999, at 2000f as in 10043.
			return new MovingGemBossSkill (2000f, false, 999, false, 0, true, 1001);
		// Cases 10056–10065 differ by the element in the int array (1–5) and by the second weight
		// (0.5f for 10056–10060, 0.1f for 10061–10065). Element 1 shares the last argument 1004,
		// while elements 2–5 use 1034–1037.
		case 10056:
			// The element is id − 10055 for the 0.5f run and id − 10060 for the 0.1f run. Unlike
			// the array-based GenericEA runs further down, these pass the single outcome in the
			// second slot and -1 after the first flag.
			return new GenericEA (IconIndex.NONE, new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, new FloatBaseOnNumElementGemErase (new int[]{ 1 }, true, true, true, true, new float[]{ 1f, 0.5f }, 1f, 0f, 1f), null, null, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, false, 0), true, -1, false, true, false, false, 1004);
		case 10057:
			// The last argument is 1032 + element for elements 2–5, so 10057 gives 1034 and 10060
			// gives 1037; element 1 breaks the rule with 1004.
			return new GenericEA (IconIndex.NONE, new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, new FloatBaseOnNumElementGemErase (new int[]{ 2 }, true, true, true, true, new float[]{ 1f, 0.5f }, 1f, 0f, 1f), null, null, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, false, 0), true, -1, false, true, false, false, 1034);
		case 10058:
			// Element 3 with last argument 1035. The float array is new for each call, so weights
			// are never shared between returned objects.
			return new GenericEA (IconIndex.NONE, new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, new FloatBaseOnNumElementGemErase (new int[]{ 3 }, true, true, true, true, new float[]{ 1f, 0.5f }, 1f, 0f, 1f), null, null, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, false, 0), true, -1, false, true, false, false, 1035);
		case 10059:
			return new GenericEA (IconIndex.NONE, new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, new FloatBaseOnNumElementGemErase (new int[]{ 4 }, true, true, true, true, new float[]{ 1f, 0.5f }, 1f, 0f, 1f), null, null, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, false, 0), true, -1, false, true, false, false, 1036);
		case 10060:
			return new GenericEA (IconIndex.NONE, new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, new FloatBaseOnNumElementGemErase (new int[]{ 5 }, true, true, true, true, new float[]{ 1f, 0.5f }, 1f, 0f, 1f), null, null, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, false, 0), true, -1, false, true, false, false, 1037);
		case 10061:
			// 10061 is 10056 with 0.1f as the second weight, and 10061 + k pairs with 10056 + k
			// for k = 0 to 4.
			return new GenericEA (IconIndex.NONE, new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, new FloatBaseOnNumElementGemErase (new int[]{ 1 }, true, true, true, true, new float[]{ 1f, 0.1f }, 1f, 0f, 1f), null, null, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, false, 0), true, -1, false, true, false, false, 1004);
		case 10062:
			return new GenericEA (IconIndex.NONE, new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, new FloatBaseOnNumElementGemErase (new int[]{ 2 }, true, true, true, true, new float[]{ 1f, 0.1f }, 1f, 0f, 1f), null, null, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, false, 0), true, -1, false, true, false, false, 1034);
		case 10063:
			return new GenericEA (IconIndex.NONE, new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, new FloatBaseOnNumElementGemErase (new int[]{ 3 }, true, true, true, true, new float[]{ 1f, 0.1f }, 1f, 0f, 1f), null, null, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, false, 0), true, -1, false, true, false, false, 1035);
		case 10064:
			return new GenericEA (IconIndex.NONE, new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, new FloatBaseOnNumElementGemErase (new int[]{ 4 }, true, true, true, true, new float[]{ 1f, 0.1f }, 1f, 0f, 1f), null, null, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, false, 0), true, -1, false, true, false, false, 1036);
		case 10065:
			// Element 5, last argument 1037, second weight 0.1f.
			return new GenericEA (IconIndex.NONE, new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, new FloatBaseOnNumElementGemErase (new int[]{ 5 }, true, true, true, true, new float[]{ 1f, 0.1f }, 1f, 0f, 1f), null, null, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, false, 0), true, -1, false, true, false, false, 1037);
		// For BombGemV2EA, the first argument repeats the case id. Keep the two in step when
		// copying an entry. The element in SO_ChangeElementToBombGem runs 1–6 across 10066–10071.
		case 10066:
			// The element inside SO_ChangeElementToBombGem is id − 10065. The number 30 appears
			// twice per case, as the sixth BombGemV2EA argument and as the last
			// SO_ChangeElementToBombGem argument; this is the same pairing that 10139–10143 vary
			// together.
			return new BombGemV2EA (10066, false, null, false, -1f, 30, 0, true, false, new SkillOutcome[]{ new SO_ChangeElementToBombGem (1, 4, true, 30), new SO_SUCKDAMAGE_BOMBGEM (0f, true, true, false) }, false, null, 0, null, 0, -1, -1, null, true, 1005, false, 0);
		case 10067:
			return new BombGemV2EA (10067, false, null, false, -1f, 30, 0, true, false, new SkillOutcome[]{ new SO_ChangeElementToBombGem (2, 4, true, 30), new SO_SUCKDAMAGE_BOMBGEM (0f, true, true, false) }, false, null, 0, null, 0, -1, -1, null, true, 1005, false, 0);
		case 10068:
			// Element 3, with 10068 as the first argument.
			return new BombGemV2EA (10068, false, null, false, -1f, 30, 0, true, false, new SkillOutcome[]{ new SO_ChangeElementToBombGem (3, 4, true, 30), new SO_SUCKDAMAGE_BOMBGEM (0f, true, true, false) }, false, null, 0, null, 0, -1, -1, null, true, 1005, false, 0);
		case 10069:
			return new BombGemV2EA (10069, false, null, false, -1f, 30, 0, true, false, new SkillOutcome[]{ new SO_ChangeElementToBombGem (4, 4, true, 30), new SO_SUCKDAMAGE_BOMBGEM (0f, true, true, false) }, false, null, 0, null, 0, -1, -1, null, true, 1005, false, 0);
		case 10070:
			return new BombGemV2EA (10070, false, null, false, -1f, 30, 0, true, false, new SkillOutcome[]{ new SO_ChangeElementToBombGem (5, 4, true, 30), new SO_SUCKDAMAGE_BOMBGEM (0f, true, true, false) }, false, null, 0, null, 0, -1, -1, null, true, 1005, false, 0);
		case 10071:
			// Element 6 closes the run, and 10072 switches to LimitedMoveGemTime.
			return new BombGemV2EA (10071, false, null, false, -1f, 30, 0, true, false, new SkillOutcome[]{ new SO_ChangeElementToBombGem (6, 4, true, 30), new SO_SUCKDAMAGE_BOMBGEM (0f, true, true, false) }, false, null, 0, null, 0, -1, -1, null, true, 1005, false, 0);
		// Cases 10072–10080 step the first float from 2 to 10 in units of 1. Cases 10210–10218
		// repeat them with the third argument true. Cases 10330–10347 repeat both sets with -21 in
		// place of 2 as the last argument.
		case 10072:
			// The float is id − 10070, so 10076 gives 6f. The same nine floats reappear at 10210,
			// 10330 and 10339, each run offset so that its first id gives 2f.
			return new LimitedMoveGemTime (2f, true, false, 2);
		case 10073:
			return new LimitedMoveGemTime (3f, true, false, 2);
		case 10074:
			return new LimitedMoveGemTime (4f, true, false, 2);
		case 10075:
			return new LimitedMoveGemTime (5f, true, false, 2);
		case 10076:
			// 10076 − 10070 = 6, so 6f.
			return new LimitedMoveGemTime (6f, true, false, 2);
		case 10077:
			return new LimitedMoveGemTime (7f, true, false, 2);
		case 10078:
			return new LimitedMoveGemTime (8f, true, false, 2);
		case 10079:
			return new LimitedMoveGemTime (9f, true, false, 2);
		case 10080:
			// 10080 − 10070 = 10, so 10f, the top value in every LimitedMoveGemTime run.
			return new LimitedMoveGemTime (10f, true, false, 2);
		// Cases 10081–10096 mirror the fire and fixed-position groups above. The float is 2f
		// instead of 0.1f, and the last argument is 1007 instead of 1001.
		case 10081:
			// The array value is id − 10081, from 0 here up to 5 at 10086. It matches 10021–10026
			// at the same position, so 10084 and 10024 both hold 3.
			return new FireGemEA (new int[1], 2f, null, 0, true, 1007);
		case 10082:
			return new FireGemEA (new int[]{ 1 }, 2f, null, 0, true, 1007);
		case 10083:
			return new FireGemEA (new int[]{ 2 }, 2f, null, 0, true, 1007);
		case 10084:
			return new FireGemEA (new int[]{ 3 }, 2f, null, 0, true, 1007);
		case 10085:
			return new FireGemEA (new int[]{ 4 }, 2f, null, 0, true, 1007);
		case 10086:
			// 10086 − 10081 = 5.
			return new FireGemEA (new int[]{ 5 }, 2f, null, 0, true, 1007);
		case 10087:
			// The fifth argument is id − 10069, so 10087 gives 18 and 10091 gives 22, the same
			// sequence as 10027–10031 sixty ids earlier.
			return new FixedPosEffect_EA (0, 0, 2f, false, 0x12, 0, null, false, null, true, 1007, false, 0, null, string.Empty);
		case 10088:
			return new FixedPosEffect_EA (0, 0, 2f, false, 0x13, 0, null, false, null, true, 1007, false, 0, null, string.Empty);
		case 10089:
			return new FixedPosEffect_EA (0, 0, 2f, false, 0x14, 0, null, false, null, true, 1007, false, 0, null, string.Empty);
		case 10090:
			return new FixedPosEffect_EA (0, 0, 2f, false, 0x15, 0, null, false, null, true, 1007, false, 0, null, string.Empty);
		case 10091:
			// 22 in decimal, as in 10031.
			return new FixedPosEffect_EA (0, 0, 2f, false, 22, 0, null, false, null, true, 1007, false, 0, null, string.Empty);
		case 10092:
			// The tier is id − 10091, from 1 to 5, in slots one, two and six. Unlike 10007–10011,
			// this run keeps false and null in slots eight and nine, and uses 2f rather than -1f.
			return new FixedPosEffect_EA (1, 1, 2f, false, 36, 1, null, false, null, true, 1007, false, 0, null, string.Empty);
		case 10093:
			return new FixedPosEffect_EA (2, 2, 2f, false, 36, 2, null, false, null, true, 1007, false, 0, null, string.Empty);
		case 10094:
			return new FixedPosEffect_EA (3, 3, 2f, false, 36, 3, null, false, null, true, 1007, false, 0, null, string.Empty);
		case 10095:
			return new FixedPosEffect_EA (4, 4, 2f, false, 36, 4, null, false, null, true, 1007, false, 0, null, string.Empty);
		case 10096:
			// Tier 5: 10096 − 10091 = 5.
			return new FixedPosEffect_EA (5, 5, 2f, false, 36, 5, null, false, null, true, 1007, false, 0, null, string.Empty);
		// Cases 10097–10109 share every argument except the fifth and the one-element int array.
		// 10098 alone passes -2 in that array; all the others pass -1.
		case 10097:
			// Every case here passes 30 and 0 as the first two arguments and -1f as the third.
			// 10097 and 10098 both pass 0 as the fifth, so the array value is the only thing that
			// tells them apart.
			return new FixedPosEffect_EA (30, 0, -1f, false, 0, 0, null, true, new int[]{ -1 }, true, 1008, false, 0, null, string.Empty);
		case 10098:
			// The only case in the run whose array holds -2.
			return new FixedPosEffect_EA (30, 0, -1f, false, 0, 0, null, true, new int[]{ -2 }, true, 1008, false, 0, null, string.Empty);
		case 10099:
			// The fifth argument is id − 10070 for 10099–10103, so it runs from 29 to 33.
			return new FixedPosEffect_EA (30, 0, -1f, false, 29, 0, null, true, new int[]{ -1 }, true, 1008, false, 0, null, string.Empty);
		case 10100:
			return new FixedPosEffect_EA (30, 0, -1f, false, 30, 0, null, true, new int[]{ -1 }, true, 1008, false, 0, null, string.Empty);
		case 10101:
			return new FixedPosEffect_EA (30, 0, -1f, false, 31, 0, null, true, new int[]{ -1 }, true, 1008, false, 0, null, string.Empty);
		case 10102:
			// 10102 − 10070 = 32.
			return new FixedPosEffect_EA (30, 0, -1f, false, 32, 0, null, true, new int[]{ -1 }, true, 1008, false, 0, null, string.Empty);
		case 10103:
			return new FixedPosEffect_EA (30, 0, -1f, false, 33, 0, null, true, new int[]{ -1 }, true, 1008, false, 0, null, string.Empty);
		case 10104:
			// The fifth argument restarts lower here, at id − 10081: 23 at 10104 up to 28 at
			// 10109, covering the values just below 29.
			return new FixedPosEffect_EA (30, 0, -1f, false, 23, 0, null, true, new int[]{ -1 }, true, 1008, false, 0, null, string.Empty);
		case 10105:
			return new FixedPosEffect_EA (30, 0, -1f, false, 24, 0, null, true, new int[]{ -1 }, true, 1008, false, 0, null, string.Empty);
		case 10106:
			return new FixedPosEffect_EA (30, 0, -1f, false, 25, 0, null, true, new int[]{ -1 }, true, 1008, false, 0, null, string.Empty);
		case 10107:
			return new FixedPosEffect_EA (30, 0, -1f, false, 26, 0, null, true, new int[]{ -1 }, true, 1008, false, 0, null, string.Empty);
		case 10108:
			return new FixedPosEffect_EA (30, 0, -1f, false, 27, 0, null, true, new int[]{ -1 }, true, 1008, false, 0, null, string.Empty);
		case 10109:
			// 10109 − 10081 = 28, the value right before 10099's 29.
			return new FixedPosEffect_EA (30, 0, -1f, false, 28, 0, null, true, new int[]{ -1 }, true, 1008, false, 0, null, string.Empty);
		// Freeze bombs for elements 1–6 all use FreezeGemStatus(9999, 2), with 30 as the fourth
		// argument.
		case 10110:
			// The element in the second slot is id − 10109, from 1 to 6. Compared with the
			// detonation run, the fourth argument is fixed at 30, the fifth is 0 instead of 3, and
			// the seventh flag is false. Each case builds its own FreezeGemStatus.
			return new BombGemV3EA (new FreezeGemStatus (9999, 2), 1, 0, 30, 0, false, false, -1, null, 0, 0, null, null, false, 0, true, false, 1009);
		case 10111:
			return new BombGemV3EA (new FreezeGemStatus (9999, 2), 2, 0, 30, 0, false, false, -1, null, 0, 0, null, null, false, 0, true, false, 1009);
		case 10112:
			return new BombGemV3EA (new FreezeGemStatus (9999, 2), 3, 0, 30, 0, false, false, -1, null, 0, 0, null, null, false, 0, true, false, 1009);
		case 10113:
			return new BombGemV3EA (new FreezeGemStatus (9999, 2), 4, 0, 30, 0, false, false, -1, null, 0, 0, null, null, false, 0, true, false, 1009);
		case 10114:
			return new BombGemV3EA (new FreezeGemStatus (9999, 2), 5, 0, 30, 0, false, false, -1, null, 0, 0, null, null, false, 0, true, false, 1009);
		case 10115:
			// 10115 − 10109 = 6.
			return new BombGemV3EA (new FreezeGemStatus (9999, 2), 6, 0, 30, 0, false, false, -1, null, 0, 0, null, null, false, 0, true, false, 1009);
		// Electric bombs repeat the tier 1–6 in the second, third and fourth arguments.
		case 10116:
			// The tier is id − 10115, in slots two, three and four. The fifth argument 18, both
			// flags true and the last argument 1010 are fixed for the run.
			return new BombGemV3EA (new ElectricGemStatus (), 1, 1, 1, 18, true, true, -1, null, 0, 0, null, null, false, 0, true, false, 1010);
		case 10117:
			return new BombGemV3EA (new ElectricGemStatus (), 2, 2, 2, 18, true, true, -1, null, 0, 0, null, null, false, 0, true, false, 1010);
		case 10118:
			// 10118 − 10115 = 3.
			return new BombGemV3EA (new ElectricGemStatus (), 3, 3, 3, 18, true, true, -1, null, 0, 0, null, null, false, 0, true, false, 1010);
		case 10119:
			return new BombGemV3EA (new ElectricGemStatus (), 4, 4, 4, 18, true, true, -1, null, 0, 0, null, null, false, 0, true, false, 1010);
		case 10120:
			return new BombGemV3EA (new ElectricGemStatus (), 5, 5, 5, 18, true, true, -1, null, 0, 0, null, null, false, 0, true, false, 1010);
		case 10121:
			// Tier 6: 10121 − 10115 = 6.
			return new BombGemV3EA (new ElectricGemStatus (), 6, 6, 6, 18, true, true, -1, null, 0, 0, null, null, false, 0, true, false, 1010);
		// Cases 10134–10138 pass elements 1–5 to the whole team.
		case 10134:
			// The element is id − 10133, so 10134 gives 1 and 10138 gives 5. The second argument
			// is null and the last flag true in every case.
			return new ChangePlayerToElementEA(PlayerMonsterGetType.WHOLE_TEAM, null, 1, true);
		case 10135:
			return new ChangePlayerToElementEA(PlayerMonsterGetType.WHOLE_TEAM, null, 2, true);
		case 10136:
			// 10136 − 10133 = 3.
			return new ChangePlayerToElementEA(PlayerMonsterGetType.WHOLE_TEAM, null, 3, true);
		case 10137:
			return new ChangePlayerToElementEA(PlayerMonsterGetType.WHOLE_TEAM, null, 4, true);
		case 10138:
			return new ChangePlayerToElementEA(PlayerMonsterGetType.WHOLE_TEAM, null, 5, true);
		// Cases 10139–10143 convert across all six elements. The count appears both as the sixth
		// BombGemV2EA argument and as the last SO_ChangeElementToBombGem argument, so both must
		// match the tier.
		case 10139:
			// The count is k = id − 10138. This run uses the int[] form of
			// SO_ChangeElementToBombGem with all six elements and 5 as its second argument, where
			// 10066–10071 pass one element and 4. The SO_SUCKDAMAGE_BOMBGEM flags are false, true,
			// true instead of true, true, false, and the thirteenth BombGemV2EA argument is 9
			// instead of 0.
			return new BombGemV2EA(10139, false, null, false, -1f, 1, 0, true, false, new SkillOutcome[]{
				new SO_ChangeElementToBombGem(new int[]{ 1, 2, 3, 4, 5, 6 }, 5, true, 1),
				new SO_SUCKDAMAGE_BOMBGEM(0f, false, true, true)
			}, false, null, 9, null, 0, -1, -1, null, true, 1011, false, 0);
		case 10140:
			return new BombGemV2EA(10140, false, null, false, -1f, 2, 0, true, false, new SkillOutcome[]{
				new SO_ChangeElementToBombGem(new int[]{ 1, 2, 3, 4, 5, 6 }, 5, true, 2),
				new SO_SUCKDAMAGE_BOMBGEM(0f, false, true, true)
			}, false, null, 9, null, 0, -1, -1, null, true, 1011, false, 0);
		case 10141:
			// Trace for 10141: k = 3, so the first argument is 10141, the sixth is 3, and the last
			// SO_ChangeElementToBombGem argument is 3.
			return new BombGemV2EA(10141, false, null, false, -1f, 3, 0, true, false, new SkillOutcome[]{
				new SO_ChangeElementToBombGem(new int[]{ 1, 2, 3, 4, 5, 6 }, 5, true, 3),
				new SO_SUCKDAMAGE_BOMBGEM(0f, false, true, true)
			}, false, null, 9, null, 0, -1, -1, null, true, 1011, false, 0);
		case 10142:
			return new BombGemV2EA(10142, false, null, false, -1f, 4, 0, true, false, new SkillOutcome[]{
				new SO_ChangeElementToBombGem(new int[]{ 1, 2, 3, 4, 5, 6 }, 5, true, 4),
				new SO_SUCKDAMAGE_BOMBGEM(0f, false, true, true)
			}, false, null, 9, null, 0, -1, -1, null, true, 1011, false, 0);
		case 10143:
			// k = 5, the largest count.
			return new BombGemV2EA(10143, false, null, false, -1f, 5, 0, true, false, new SkillOutcome[]{
				new SO_ChangeElementToBombGem(new int[]{ 1, 2, 3, 4, 5, 6 }, 5, true, 5),
				new SO_SUCKDAMAGE_BOMBGEM(0f, false, true, true)
			}, false, null, 9, null, 0, -1, -1, null, true, 1011, false, 0);
		// Cases 10144–10158 pair two SO_IncreaseAbility outcomes whose first two multipliers
		// always sum to 2. For example, 0.8 and 1.2, or 0.6 and 1.4, down to 0 and 2. The weakened
		// group is listed first.
		case 10144:
			// The weakened multiplier is w = 0.8 − 0.2 × (id − 10144), and the boosted one is 2 −
			// w. Both values fill the first two slots of their outcome, while the third slot stays
			// 1. The weakened element 2 comes first and the boosted element 1 second.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					2
				}, 0.8f, 0.8f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					1
				}, 1.2f, 1.2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1012);
		case 10145:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					2
				}, 0.6f, 0.6f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					1
				}, 1.4f, 1.4f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1012);
		case 10146:
			// For 10146, w = 0.8 − 0.4 = 0.4, and the boosted value is 1.6.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					2
				}, 0.4f, 0.4f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					1
				}, 1.6f, 1.6f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1012);
		case 10147:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					2
				}, 0.2f, 0.2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					1
				}, 1.8f, 1.8f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1012);
		// Here w reaches 0: element 2 gets 0 in both slots, and element 1 gets 2.
		case 10148:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					2
				}, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					1
				}, 2f, 2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1012);
		// The same ladder, one element up: step k = id − 10149, element 3 weakened, element 2
		// boosted, and last argument 1013 where the first pair used 1012.
		case 10149:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					3
				}, 0.8f, 0.8f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					2
				}, 1.2f, 1.2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1013);
		case 10150:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					3
				}, 0.6f, 0.6f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					2
				}, 1.4f, 1.4f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1013);
		// k = 2 gives 0.4 and 1.6.
		case 10151:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					3
				}, 0.4f, 0.4f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					2
				}, 1.6f, 1.6f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1013);
		case 10152:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					3
				}, 0.2f, 0.2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					2
				}, 1.8f, 1.8f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1013);
		// k = 4 gives 0 and 2.
		case 10153:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					3
				}, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] {
					2
				}, 2f, 2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1013);
		// The race list 1, 2, 4, 5, 6, 8, 11, 10 is every race in this group except 3, which
		// receives the matching boost.
		case 10154:
			// Step k = id − 10154 on the same 0.8 − 0.2 × k ladder, this time selected
			// BASE_ON_RACE. The eight-race array is built anew in each case.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					1,
					2,
					4,
					5,
					6,
					8,
					11,
					10
				}, 0.8f, 0.8f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3
				}, 1.2f, 1.2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1014);
		case 10155:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					1,
					2,
					4,
					5,
					6,
					8,
					11,
					10
				}, 0.6f, 0.6f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3
				}, 1.4f, 1.4f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1014);
		// k = 2 gives 0.4 for the eight races and 1.6 for race 3.
		case 10156:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					1,
					2,
					4,
					5,
					6,
					8,
					11,
					10
				}, 0.4f, 0.4f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3
				}, 1.6f, 1.6f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1014);
		case 10157:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					1,
					2,
					4,
					5,
					6,
					8,
					11,
					10
				}, 0.2f, 0.2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3
				}, 1.8f, 1.8f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 0);
		// k = 4 gives 0 and 2.
		case 10158:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					1,
					2,
					4,
					5,
					6,
					8,
					11,
					10
				}, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3
				}, 2f, 2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0)
			}, true, true, false, false, 1014);
		// Cases 10159–10163 take the per-turn heal amount as the integer argument.
		case 10159:
			// The heal is 5000 × (id − 10158) for 10159–10162, so 10161 gives 15000. The second
			// argument is true throughout.
			return new HealPlayerEveryTurnEA (5000, true);
		case 10160:
			return new HealPlayerEveryTurnEA (10000, true);
		case 10161:
			return new HealPlayerEveryTurnEA (15000, true);
		case 10162:
			return new HealPlayerEveryTurnEA (20000, true);
		case 10163:
			// 10163 jumps to 50000 rather than the 25000 the step would give.
			return new HealPlayerEveryTurnEA (50000, true);
		// Cases 10164–10187 raise drop chance for elements 1–6 at 0.2, 0.25, 0.1 and 0.05. The 0.2
		// and 0.25 tiers share the last argument 1016–1021. The 0.1 and 0.05 tiers share
		// 1022–1027.
		case 10164:
			// In the 0.2 run, the element is id − 10163 and the last argument is 1015 + element.
			// The -9999 and 0 after the chance are fixed across all 24 cases. So are GenericEA's
			// four true flags, where other array runs pass true, true, false, false.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (1, 0.2f, -9999, 0)
			}, true, true, true, true, 1016);
		case 10165:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (2, 0.2f, -9999, 0)
			}, true, true, true, true, 1017);
		case 10166:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (3, 0.2f, -9999, 0)
			}, true, true, true, true, 1018);
		case 10167:
			// 10167 gives element 4 and last argument 1015 + 4 = 1019.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (4, 0.2f, -9999, 0)
			}, true, true, true, true, 1019);
		case 10168:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (5, 0.2f, -9999, 0)
			}, true, true, true, true, 1020);
		case 10169:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (6, 0.2f, -9999, 0)
			}, true, true, true, true, 1021);
		case 10170:
			// The element is id − 10169. Only the chance differs from the 0.2 run, so 10170 and
			// 10164 share element 1 and 1016.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (1, 0.25f, -9999, 0)
			}, true, true, true, true, 1016);
		case 10171:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (2, 0.25f, -9999, 0)
			}, true, true, true, true, 1017);
		case 10172:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (3, 0.25f, -9999, 0)
			}, true, true, true, true, 1018);
		case 10173:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (4, 0.25f, -9999, 0)
			}, true, true, true, true, 1019);
		case 10174:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (5, 0.25f, -9999, 0)
			}, true, true, true, true, 1020);
		// Element 6, last argument 1021, chance 0.25.
		case 10175:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (6, 0.25f, -9999, 0)
			}, true, true, true, true, 1021);
		case 10176:
			// The element is id − 10175 and the last argument is 1021 + element, so 10176 gives
			// element 1 and 1022.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (1, 0.1f, -9999, 0)
			}, true, true, true, true, 1022);
		case 10177:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (2, 0.1f, -9999, 0)
			}, true, true, true, true, 1023);
		case 10178:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (3, 0.1f, -9999, 0)
			}, true, true, true, true, 1024);
		case 10179:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (4, 0.1f, -9999, 0)
			}, true, true, true, true, 1025);
		// 10180 gives element 5 and 1026.
		case 10180:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (5, 0.1f, -9999, 0)
			}, true, true, true, true, 1026);
		case 10181:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (6, 0.1f, -9999, 0)
			}, true, true, true, true, 1027);
		case 10182:
			// The element is id − 10181. The last arguments repeat the 0.1 run, with 1022 for
			// element 1.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (1, 0.05f, -9999, 0)
			}, true, true, true, true, 1022);
		case 10183:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (2, 0.05f, -9999, 0)
			}, true, true, true, true, 1023);
		case 10184:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (3, 0.05f, -9999, 0)
			}, true, true, true, true, 1024);
		case 10185:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (4, 0.05f, -9999, 0)
			}, true, true, true, true, 1025);
		case 10186:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (5, 0.05f, -9999, 0)
			}, true, true, true, true, 1026);
		// Element 6 at 0.05, last argument 1027.
		case 10187:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseElementDropChance (6, 0.05f, -9999, 0)
			}, true, true, true, true, 1027);
		// Cases 10188–10193 pass false to SO_CanNotEraseElement with trailing flags true, true.
		// Cases 10230–10235 pass true with trailing flags false, false. Both groups use the same
		// last argument, 1028–1033, for elements 1–6.
		case 10188:
			// The element is id − 10187 and the last argument is 1027 + element, so 10190 gives 3
			// and 1030. The array passed to SO_CanNotEraseElement is built for each call.
			return new GenericEA (IconIndex.NONE, new SO_CanNotEraseElement (new int[]{ 1 }, false), true, -1, false, true, true, true, 1028);
		case 10189:
			return new GenericEA (IconIndex.NONE, new SO_CanNotEraseElement (new int[]{ 2 }, false), true, -1, false, true, true, true, 1029);
		case 10190:
			return new GenericEA (IconIndex.NONE, new SO_CanNotEraseElement (new int[]{ 3 }, false), true, -1, false, true, true, true, 1030);
		case 10191:
			return new GenericEA (IconIndex.NONE, new SO_CanNotEraseElement (new int[]{ 4 }, false), true, -1, false, true, true, true, 1031);
		case 10192:
			return new GenericEA (IconIndex.NONE, new SO_CanNotEraseElement (new int[]{ 5 }, false), true, -1, false, true, true, true, 1032);
		case 10193:
			// Element 6, last argument 1033.
			return new GenericEA (IconIndex.NONE, new SO_CanNotEraseElement (new int[]{ 6 }, false), true, -1, false, true, true, true, 1033);
		// In these SO_IncreaseAbility groups, both of the first two multipliers step together from
		// 0.1 to 0.5, and the hp bar effect is GREEN.
		case 10194:
			// The multiplier is 0.1 × (id − 10193), from 0.1 at 10194 to 0.5 at 10198, in both of
			// the first two slots. Races 1 and 4, the RED card icon and last argument 1038 are
			// fixed for the run.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					1,
					4
				}, 0.1f, 0.1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		case 10195:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					1,
					4
				}, 0.2f, 0.2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		case 10196:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					1,
					4
				}, 0.3f, 0.3f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		// 10197 gives 0.1 × 4 = 0.4.
		case 10197:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					1,
					4
				}, 0.4f, 0.4f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		case 10198:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					1,
					4
				}, 0.5f, 0.5f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		// Here only the first multiplier steps from 1.5 to 4 in steps of 0.5, and the second stays
		// at 1. The same pattern repeats for races 3, 5 and 2 further down.
		case 10199:
			// The first multiplier is 1 + 0.5 × (id − 10198), so 10202 gives 3; the second and
			// third stay 1. Race 8 is the only race listed, and both special effects are RED.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					8
				}, 1.5f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10200:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					8
				}, 2f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10201:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					8
				}, 2.5f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10202:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					8
				}, 3f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		// 10203 gives 1 + 0.5 × 5 = 3.5.
		case 10203:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					8
				}, 3.5f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10204:
			// 10204 gives 1 + 0.5 × 6 = 4, the top value.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					8
				}, 4f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		// The first argument steps from 0.05 to 0.25 in steps of 0.05.
		case 10205:
			// The first float is 0.05 × (id − 10204), so 10207 gives 0.15. The other three
			// arguments stay 1f, true, false.
			return new PoisonAccumWaveSkillEA (0.05f, 1f, true, false);
		case 10206:
			return new PoisonAccumWaveSkillEA (0.1f, 1f, true, false);
		case 10207:
			return new PoisonAccumWaveSkillEA (0.15f, 1f, true, false);
		case 10208:
			return new PoisonAccumWaveSkillEA (0.2f, 1f, true, false);
		case 10209:
			// 10209 gives 0.05 × 5 = 0.25.
			return new PoisonAccumWaveSkillEA (0.25f, 1f, true, false);
		case 10210:
			// The float is id − 10208, so 10214 gives 6f. 10210 + k is 10072 + k with the third
			// argument true.
			return new LimitedMoveGemTime (2f, true, true, 2);
		case 10211:
			return new LimitedMoveGemTime (3f, true, true, 2);
		case 10212:
			return new LimitedMoveGemTime (4f, true, true, 2);
		case 10213:
			return new LimitedMoveGemTime (5f, true, true, 2);
		case 10214:
			return new LimitedMoveGemTime (6f, true, true, 2);
		case 10215:
			return new LimitedMoveGemTime (7f, true, true, 2);
		case 10216:
			return new LimitedMoveGemTime (8f, true, true, 2);
		case 10217:
			return new LimitedMoveGemTime (9f, true, true, 2);
		case 10218:
			// 10218 − 10208 = 10, so 10f.
			return new LimitedMoveGemTime (10f, true, true, 2);
		case 10219:
			// Race 3: the first multiplier is 1 + 0.5 × (id − 10218). This is the ladder of
			// 10199–10204 moved to race 3, with the same last argument 1039.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3
				}, 1.5f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10220:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3
				}, 2f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10221:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3
				}, 2.5f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		// 10222 gives 1 + 0.5 × 4 = 3.
		case 10222:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3
				}, 3f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10223:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3
				}, 3.5f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10224:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3
				}, 4f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);

		// EatGemHurtPlayer cases use five tiers per element: 0.03, 0.06, 0.08, 0.16 and 0.33. The
		// first argument chooses the element (6 here, then 1–5 in 10271–10295), and the last
		// argument is 1041 or 1043–1047.
		case 10225:
			// Element 6, with the same value in the second and third slots, 9999f fourth and two
			// true flags. Its last argument is 1041, while elements 1–5 in 10271–10295 use 1042 +
			// element.
			return new EatGemHurtPlayer(6, 0.03f, 0.03f, 9999f, true,true, 1041);
		case 10226:
			return new EatGemHurtPlayer(6, 0.06f, 0.06f, 9999f, true, true, 1041);
		case 10227:
			return new EatGemHurtPlayer(6, 0.08f, 0.08f, 9999f, true, true, 1041);
		case 10228:
			return new EatGemHurtPlayer(6, 0.16f, 0.16f, 9999f, true, true, 1041);
		case 10229:
			// The top tier, 0.33.
			return new EatGemHurtPlayer(6, 0.33f, 0.33f, 9999f, true, true, 1041);
		case 10230:
			// The element is id − 10229 and the last argument is 1027 + element, so 10230 shares
			// 1028 with 10188.
			return new GenericEA (IconIndex.NONE, new SO_CanNotEraseElement (new int[]{ 1 }, true), true, -1, false, true, false, false, 1028);
		case 10231:
			return new GenericEA (IconIndex.NONE, new SO_CanNotEraseElement (new int[]{ 2 }, true), true, -1, false, true, false, false, 1029);
		case 10232:
			return new GenericEA (IconIndex.NONE, new SO_CanNotEraseElement (new int[]{ 3 }, true), true, -1, false, true, false, false, 1030);
		case 10233:
			return new GenericEA (IconIndex.NONE, new SO_CanNotEraseElement (new int[]{ 4 }, true), true, -1, false, true, false, false, 1031);
		case 10234:
			return new GenericEA (IconIndex.NONE, new SO_CanNotEraseElement (new int[]{ 5 }, true), true, -1, false, true, false, false, 1032);
		case 10235:
			// Element 6, last argument 1033 as in 10193.
			return new GenericEA (IconIndex.NONE, new SO_CanNotEraseElement (new int[]{ 6 }, true), true, -1, false, true, false, false, 1033);
		// The same column list is given to both the SO_IncreaseAbility and the GetPlayersObj, so
		// the two must always be edited together.
		case 10236:
			// The column lists are: 10236–10239 one column each (1 to 4), 10240–10245 every pair
			// from 1–4, and 10246–10248 three triples. Each list is written out twice, so every
			// call builds two separate arrays.
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1
			}, null, GetPlayersOption.None), true, true, true, false);
		// The arguments around the lists (5, 6, true, 0, 0 before; true, true, true, false after)
		// and the SO_IncreaseAbility values 0f, 1f, 1f are identical in 10236–10248 and
		// 10306–10311.
		case 10237:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				2
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				2
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10238:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				3
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				3
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10239:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				4
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				4
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10240:
			// The pairs in order are: 10240 → 1,2; 10241 → 1,3; 10242 → 1,4; 10243 → 2,3; 10244 →
			// 2,4; 10245 → 3,4.
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1,
				2
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1,
				2
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10241:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1,
				3
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1,
				3
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10242:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1,
				4
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1,
				4
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10243:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				2,
				3
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				2,
				3
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10244:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				2,
				4
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				2,
				4
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10245:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				3,
				4
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				3,
				4
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10246:
			// The triples are: 10246 → 1,2,3; 10247 → 2,3,4; 10248 → 1,2,4.
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1,
				2,
				3
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1,
				2,
				3
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10247:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				2,
				3,
				4
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				2,
				3,
				4
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10248:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1,
				2,
				4
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1,
				2,
				4
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10249:
			// Race 5: the first multiplier is 1 + 0.5 × (id − 10248), so 10251 gives 2.5. The last
			// argument is 1039, as in the race 8 and race 3 runs.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					5
				}, 1.5f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10250:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					5
				}, 2f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10251:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					5
				}, 2.5f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10252:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					5
				}, 3f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		// 10253 gives 1 + 0.5 × 5 = 3.5.
		case 10253:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					5
				}, 3.5f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10254:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					5
				}, 4f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10255:
			// Race 2: the first multiplier is 1 + 0.5 × (id − 10254), from 1.5 at 10255 to 4 at
			// 10260.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					2
				}, 1.5f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10256:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					2
				}, 2f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10257:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					2
				}, 2.5f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10258:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					2
				}, 3f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		// 10259 gives 3.5.
		case 10259:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					2
				}, 3.5f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10260:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					2
				}, 4f, 1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.RED, false, 0)
			}, true, true, false, false, 1039);
		case 10261:
			// Races 5 and 8: the multiplier is 0.1 × (id − 10260). The layout, the GREEN hp bar
			// and last argument 1038 match 10194–10198.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					5,
					8
				}, 0.1f, 0.1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		case 10262:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					5,
					8
				}, 0.2f, 0.2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		case 10263:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					5,
					8
				}, 0.3f, 0.3f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		case 10264:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					5,
					8
				}, 0.4f, 0.4f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		case 10265:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					5,
					8
				}, 0.5f, 0.5f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		case 10266:
			// Races 3 and 2, listed in that order: the multiplier is 0.1 × (id − 10265).
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3,
					2
				}, 0.1f, 0.1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		case 10267:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3,
					2
				}, 0.2f, 0.2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		case 10268:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3,
					2
				}, 0.3f, 0.3f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		case 10269:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3,
					2
				}, 0.4f, 0.4f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
		case 10270:
			// 10270 gives 0.1 × 5 = 0.5.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					3,
					2
				}, 0.5f, 0.5f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.RED, SO_IncreaseAbility.SpecialHpBarEffect.GREEN, false, 0)
			}, true, true, false, false, 1038);
			
		case 10271:
			// For 10271–10295, k = id − 10271 gives element k / 5 + 1 and the k % 5-th value of
			// 0.03, 0.06, 0.08, 0.16, 0.33, counting from 0. Trace for 10283: k = 12 gives element
			// 3 and position 2, so 0.08f, with last argument 1042 + 3 = 1045.
			return new EatGemHurtPlayer(1, 0.03f, 0.03f, 9999f, true, true, 1043);
		case 10272:
			return new EatGemHurtPlayer(1, 0.06f, 0.06f, 9999f, true, true, 1043);
		case 10273:
			return new EatGemHurtPlayer(1, 0.08f, 0.08f, 9999f, true, true, 1043);
		case 10274:
			return new EatGemHurtPlayer(1, 0.16f, 0.16f, 9999f, true, true, 1043);
		case 10275:
			return new EatGemHurtPlayer(1, 0.33f, 0.33f, 9999f, true, true, 1043);
		case 10276:
			// k = 5 starts element 2: 5 / 5 + 1 = 2 and 5 % 5 = 0, so 0.03f, with last argument
			// 1044.
			return new EatGemHurtPlayer(2, 0.03f, 0.03f, 9999f, true, true, 1044);
		case 10277:
			return new EatGemHurtPlayer(2, 0.06f, 0.06f, 9999f, true, true, 1044);
		case 10278:
			return new EatGemHurtPlayer(2, 0.08f, 0.08f, 9999f, true, true, 1044);
		case 10279:
			return new EatGemHurtPlayer(2, 0.16f, 0.16f, 9999f, true, true, 1044);
		case 10280:
			return new EatGemHurtPlayer(2, 0.33f, 0.33f, 9999f, true, true, 1044);
		case 10281:
			return new EatGemHurtPlayer(3, 0.03f, 0.03f, 9999f, true, true, 1045);
		case 10282:
			return new EatGemHurtPlayer(3, 0.06f, 0.06f, 9999f, true, true, 1045);
		case 10283:
			return new EatGemHurtPlayer(3, 0.08f, 0.08f, 9999f, true, true, 1045);
		case 10284:
			return new EatGemHurtPlayer(3, 0.16f, 0.16f, 9999f, true, true, 1045);
		case 10285:
			return new EatGemHurtPlayer(3, 0.33f, 0.33f, 9999f, true, true, 1045);
		// k = 15 gives element 4, 0.03f and last argument 1046.
		case 10286:
			return new EatGemHurtPlayer(4, 0.03f, 0.03f, 9999f, true, true, 1046);
		case 10287:
			return new EatGemHurtPlayer(4, 0.06f, 0.06f, 9999f, true, true, 1046);
		case 10288:
			return new EatGemHurtPlayer(4, 0.08f, 0.08f, 9999f, true, true, 1046);
		case 10289:
			return new EatGemHurtPlayer(4, 0.16f, 0.16f, 9999f, true, true, 1046);
		case 10290:
			return new EatGemHurtPlayer(4, 0.33f, 0.33f, 9999f, true, true, 1046);
		case 10291:
			return new EatGemHurtPlayer(5, 0.03f, 0.03f, 9999f, true, true, 1047);
		case 10292:
			return new EatGemHurtPlayer(5, 0.06f, 0.06f, 9999f, true, true, 1047);
		case 10293:
			return new EatGemHurtPlayer(5, 0.08f, 0.08f, 9999f, true, true, 1047);
		case 10294:
			return new EatGemHurtPlayer(5, 0.16f, 0.16f, 9999f, true, true, 1047);
		case 10295:
			// k = 24 gives element 5 and position 4, so 0.33f.
			return new EatGemHurtPlayer(5, 0.33f, 0.33f, 9999f, true, true, 1047);
		// Cases 10296–10305 weaken every race except 10 by stepping 0.9 down to 0. They boost race
		// 10 by the mirrored amount, from 1.1 up to 2, so each pair sums to 2. They also block
		// active skills for all races except 10.
		case 10296:
			// Only the second multiplier moves. For races other than 10 it is 1 − 0.1 × (id −
			// 10295), and for race 10 it is 1 + 0.1 × (id − 10295); the first stays 1 for both.
			// Trace for 10300: 0.5 and 1.5.
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), 1f, 0.9f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					10
				}, 1f, 1.1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_EnemyAttribute (new BlockSomeActiveSkillEA (5, 6, true, 0, 6, null, new GetPlayersObj (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), null, GetPlayersOption.None), true, true, true, false), SkillActiviateTime.None)
			}, true, true, false, false, 1042);
		// GetAllRaceInIntArray is called twice per case with the same arguments: once for the
		// weakening outcome and once inside the GetPlayersObj of the nested
		// BlockSomeActiveSkillEA. An edit to one call must be mirrored in the other.
		case 10297:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), 1f, 0.8f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					10
				}, 1f, 1.2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_EnemyAttribute (new BlockSomeActiveSkillEA (5, 6, true, 0, 6, null, new GetPlayersObj (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), null, GetPlayersOption.None), true, true, true, false), SkillActiviateTime.None)
			}, true, true, false, false, 1042);
		// The nested BlockSomeActiveSkillEA passes 6 in its fifth slot and null for the outcome,
		// where the column runs pass 0 and an SO_IncreaseAbility. It is wrapped in
		// SO_EnemyAttribute with SkillActiviateTime.None.
		case 10298:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), 1f, 0.7f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					10
				}, 1f, 1.3f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_EnemyAttribute (new BlockSomeActiveSkillEA (5, 6, true, 0, 6, null, new GetPlayersObj (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), null, GetPlayersOption.None), true, true, true, false), SkillActiviateTime.None)
			}, true, true, false, false, 1042);
		case 10299:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), 1f, 0.6f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					10
				}, 1f, 1.4f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_EnemyAttribute (new BlockSomeActiveSkillEA (5, 6, true, 0, 6, null, new GetPlayersObj (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), null, GetPlayersOption.None), true, true, true, false), SkillActiviateTime.None)
			}, true, true, false, false, 1042);
		case 10300:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), 1f, 0.5f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					10
				}, 1f, 1.5f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_EnemyAttribute (new BlockSomeActiveSkillEA (5, 6, true, 0, 6, null, new GetPlayersObj (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), null, GetPlayersOption.None), true, true, true, false), SkillActiviateTime.None)
			}, true, true, false, false, 1042);
		// 10301 gives 0.4 and 1.6.
		case 10301:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), 1f, 0.4f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					10
				}, 1f, 1.6f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_EnemyAttribute (new BlockSomeActiveSkillEA (5, 6, true, 0, 6, null, new GetPlayersObj (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), null, GetPlayersOption.None), true, true, true, false), SkillActiviateTime.None)
			}, true, true, false, false, 1042);
		case 10302:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), 1f, 0.3f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					10
				}, 1f, 1.7f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_EnemyAttribute (new BlockSomeActiveSkillEA (5, 6, true, 0, 6, null, new GetPlayersObj (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), null, GetPlayersOption.None), true, true, true, false), SkillActiviateTime.None)
			}, true, true, false, false, 1042);
		case 10303:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), 1f, 0.2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					10
				}, 1f, 1.8f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_EnemyAttribute (new BlockSomeActiveSkillEA (5, 6, true, 0, 6, null, new GetPlayersObj (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), null, GetPlayersOption.None), true, true, true, false), SkillActiviateTime.None)
			}, true, true, false, false, 1042);
		case 10304:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), 1f, 0.1f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					10
				}, 1f, 1.9f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_EnemyAttribute (new BlockSomeActiveSkillEA (5, 6, true, 0, 6, null, new GetPlayersObj (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), null, GetPlayersOption.None), true, true, true, false), SkillActiviateTime.None)
			}, true, true, false, false, 1042);
		// 10305 gives 1 − 1 = 0 and 1 + 1 = 2.
		case 10305:
			return new GenericEA (IconIndex.NONE, null, new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), 1f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE, new int[] {
					10
				}, 1f, 2f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0),
				new SO_EnemyAttribute (new BlockSomeActiveSkillEA (5, 6, true, 0, 6, null, new GetPlayersObj (PlayerMonsterGetType.BASE_ON_RACE, SkillInstance.GetAllRaceInIntArray (new int[] {
					10
				}, true), null, GetPlayersOption.None), true, true, true, false), SkillActiviateTime.None)
			}, true, true, false, false, 1042);
		// Cases 10306–10311 each list five of the columns 0–5, leaving out one column in turn from
		// 0 to 5.
		case 10306:
			// The left-out column is id − 10306, so 10306 drops 0 and 10311 drops 5. Each list is
			// the rest of 0–5 in ascending order, written twice like 10236–10248.
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1,
				2,
				3,
				4,
				5
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				1,
				2,
				3,
				4,
				5
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10307:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				0,
				2,
				3,
				4,
				5
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				0,
				2,
				3,
				4,
				5
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10308:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				0,
				1,
				3,
				4,
				5
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				0,
				1,
				3,
				4,
				5
			}, null, GetPlayersOption.None), true, true, true, false);
		// 10309 leaves out column 3.
		case 10309:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				0,
				1,
				2,
				4,
				5
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				0,
				1,
				2,
				4,
				5
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10310:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				0,
				1,
				2,
				3,
				5
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				0,
				1,
				2,
				3,
				5
			}, null, GetPlayersOption.None), true, true, true, false);
		case 10311:
			return new BlockSomeActiveSkillEA(5, 6, true, 0, 0, new SO_IncreaseAbility(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				0,
				1,
				2,
				3,
				4
			}, 0f, 1f, 1f,null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 0), new GetPlayersObj(PlayerMonsterGetType.SPECIFIC_MONSTER_COLUNM, new int[] {
				0,
				1,
				2,
				3,
				4
			}, null, GetPlayersOption.None), true, true, true, false);
		// Cases 10312–10317 pick a random gem index using 1 or 2, with a float of 1–3.
		case 10312:
			// With k = id − 10312, the array value is k / 3 + 1 and the float is k % 3 + 1, so
			// 10316 gives 2 and 2f. Each call builds a new GetPuzzleGemIndex.
			return new Gravity_EA (new GetPuzzleGemIndex (PuzzleGemIndexGetType.RANDOM, new int[]{ 1 }, false, false), 1f);
		case 10313:
			return new Gravity_EA (new GetPuzzleGemIndex (PuzzleGemIndexGetType.RANDOM, new int[]{ 1 }, false, false), 2f);
		case 10314:
			return new Gravity_EA (new GetPuzzleGemIndex (PuzzleGemIndexGetType.RANDOM, new int[]{ 1 }, false, false), 3f);
		case 10315:
			// k = 3 moves the array value to 2 and resets the float to 1f.
			return new Gravity_EA (new GetPuzzleGemIndex (PuzzleGemIndexGetType.RANDOM, new int[]{ 2 }, false, false), 1f);
		case 10316:
			return new Gravity_EA (new GetPuzzleGemIndex (PuzzleGemIndexGetType.RANDOM, new int[]{ 2 }, false, false), 2f);
		case 10317:
			return new Gravity_EA (new GetPuzzleGemIndex (PuzzleGemIndexGetType.RANDOM, new int[]{ 2 }, false, false), 3f);
		// new int[1] here means column 0. Cases 10318–10323 use elements 1–5, and cases
		// 10324–10329 use element 6 only.
		case 10318:
			// The column is id − 10318, from 0 to 5. The SO_IncreaseAbility passes 0f, 0f, 1f and
			// ends in 2, where the other SO_IncreaseAbility cases of this form end in 0.
			return new FixedColShapeEA_WS (new int[1], new ElementGetType (ElementGetType.Type.SPECIFIC_ELEMENT, new int[]{ 1, 2, 3, 4, 5 }, null, false, null), new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 2)
			}, false, true);
		case 10319:
			return new FixedColShapeEA_WS (new int[]{ 1 }, new ElementGetType (ElementGetType.Type.SPECIFIC_ELEMENT, new int[]{ 1, 2, 3, 4, 5 }, null, false, null), new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 2)
			}, false, true);
		case 10320:
			return new FixedColShapeEA_WS (new int[]{ 2 }, new ElementGetType (ElementGetType.Type.SPECIFIC_ELEMENT, new int[]{ 1, 2, 3, 4, 5 }, null, false, null), new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 2)
			}, false, true);
		case 10321:
			return new FixedColShapeEA_WS (new int[]{ 3 }, new ElementGetType (ElementGetType.Type.SPECIFIC_ELEMENT, new int[]{ 1, 2, 3, 4, 5 }, null, false, null), new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 2)
			}, false, true);
		case 10322:
			return new FixedColShapeEA_WS (new int[]{ 4 }, new ElementGetType (ElementGetType.Type.SPECIFIC_ELEMENT, new int[]{ 1, 2, 3, 4, 5 }, null, false, null), new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 2)
			}, false, true);
		case 10323:
			return new FixedColShapeEA_WS (new int[]{ 5 }, new ElementGetType (ElementGetType.Type.SPECIFIC_ELEMENT, new int[]{ 1, 2, 3, 4, 5 }, null, false, null), new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 2)
			}, false, true);
		case 10324:
			// The column is id − 10324; the only change from 10318–10323 is the element list { 6
			// }.
			return new FixedColShapeEA_WS (new int[1], new ElementGetType (ElementGetType.Type.SPECIFIC_ELEMENT, new int[]{ 6 }, null, false, null), new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 2)
			}, false, true);
		case 10325:
			return new FixedColShapeEA_WS (new int[]{ 1 }, new ElementGetType (ElementGetType.Type.SPECIFIC_ELEMENT, new int[]{ 6 }, null, false, null), new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 2)
			}, false, true);
		case 10326:
			return new FixedColShapeEA_WS (new int[]{ 2 }, new ElementGetType (ElementGetType.Type.SPECIFIC_ELEMENT, new int[]{ 6 }, null, false, null), new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 2)
			}, false, true);
		case 10327:
			return new FixedColShapeEA_WS (new int[]{ 3 }, new ElementGetType (ElementGetType.Type.SPECIFIC_ELEMENT, new int[]{ 6 }, null, false, null), new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 2)
			}, false, true);
		case 10328:
			return new FixedColShapeEA_WS (new int[]{ 4 }, new ElementGetType (ElementGetType.Type.SPECIFIC_ELEMENT, new int[]{ 6 }, null, false, null), new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 2)
			}, false, true);
		case 10329:
			// Column 5, element 6.
			return new FixedColShapeEA_WS (new int[]{ 5 }, new ElementGetType (ElementGetType.Type.SPECIFIC_ELEMENT, new int[]{ 6 }, null, false, null), new SkillOutcome[] {
				new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0f, 0f, 1f, null, -1, 0, false, SO_IncreaseAbility.SpeicalCardIconEffect.NONE, SO_IncreaseAbility.SpecialHpBarEffect.NONE, false, 2)
			}, false, true);
		case 10330:
			// The float is id − 10328 here, so 10330 + k pairs with 10072 + k.
			return new LimitedMoveGemTime (2f, true, false, -21);
		case 10331:
			return new LimitedMoveGemTime (3f, true, false, -21);
		case 10332:
			return new LimitedMoveGemTime (4f, true, false, -21);
		case 10333:
			return new LimitedMoveGemTime (5f, true, false, -21);
		case 10334:
			return new LimitedMoveGemTime (6f, true, false, -21);
		case 10335:
			return new LimitedMoveGemTime (7f, true, false, -21);
		case 10336:
			return new LimitedMoveGemTime (8f, true, false, -21);
		case 10337:
			return new LimitedMoveGemTime (9f, true, false, -21);
		case 10338:
			// 10338 − 10328 = 10, so 10f.
			return new LimitedMoveGemTime (10f, true, false, -21);
		case 10339:
			// The float is id − 10337, so 10343 gives 6f, and 10339 + k pairs with 10210 + k.
			return new LimitedMoveGemTime (2f, true, true, -21);
		case 10340:
			return new LimitedMoveGemTime (3f, true, true, -21);
		case 10341:
			return new LimitedMoveGemTime (4f, true, true, -21);
		case 10342:
			return new LimitedMoveGemTime (5f, true, true, -21);
		case 10343:
			return new LimitedMoveGemTime (6f, true, true, -21);
		case 10344:
			return new LimitedMoveGemTime (7f, true, true, -21);
		case 10345:
			return new LimitedMoveGemTime (8f, true, true, -21);
		case 10346:
			return new LimitedMoveGemTime (9f, true, true, -21);
		case 10347:
			// The highest id with a case; any larger id, like any id below 10001, reaches the
			// fallback below.
			return new LimitedMoveGemTime (10f, true, true, -21);

		}
		// This is the fallback for any unmatched id. Callers never receive null from this method.
		return new EmptyEnemyAttribute ();
	}
}
