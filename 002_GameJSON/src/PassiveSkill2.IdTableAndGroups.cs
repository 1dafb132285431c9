/*
 * Builds passive skills from numeric ids and decides how a leader's and a helper's passive skills
 * are activated together. SkillInit_PassiveSkill3 maps ids 1535 through 1557 to newly built
 * GenericPS or MultiPassiveSkill objects assembled from condition and outcome objects. Any other
 * id gets an EmptyPassiveSkill. ConflictHandler takes two PassiveSkill2 objects and checks their
 * GroupId values against two static tables, dropping one of them when the groups clash. It then
 * activates the rest in activatePSPriority order. The class also holds two static counters and
 * small float helpers, two of which raise 1.5 to a power taken from a position in the
 * GetAllRaceInIntArray array.
 */
using UnityEngine;
using System;
using System.Linq;

public abstract partial class PassiveSkill2 : SkillInstance
{
  /// <summary>
  /// Every object in a case is created with new on each call, so two calls with the same id never
  /// share condition or outcome instances. Most cases pass a condition array and an outcome array
  /// of equal length. Case 1536 passes only one outcome, and the second skill in 1547 passes one
  /// condition and one outcome, to other GenericPS overloads.
  /// </summary>
  public static PassiveSkill2 SkillInit_PassiveSkill3(int id)
  {
    switch (id) {
      // An id outside 1535 to 1557, including zero and negatives, lands here and yields a new
      // EmptyPassiveSkill, so no id makes this method return null.
      default:
        return new EmptyPassiveSkill();

      // The three conditions are identical copies of one SC_Multi, one per outcome. Each joins an
      // element check on {1,4} and a race check on {10} with the flag true, so changing the team
      // rule means editing all three copies. The second outcome takes its amount from
      // FloatBaseOnMechSyncPercent, with values {1,2} set against {0,100}, instead of a fixed
      // number.
      case 1535:

        return new GenericPS(
          new SkillCondition[]
          {
              new SC_Multi(
                new SkillCondition[]{
                  new SC_TeamOnlyHaveElement(new int[]{1,4},true,false),
                  new SC_TeamOnlyHaveRaceElement(new int[]{10}, false, true)
                },
                true
                      ),

                      new SC_Multi(
                          new SkillCondition[]{
                            new SC_TeamOnlyHaveElement(new int[]{1,4},true,false),
                            new SC_TeamOnlyHaveRaceElement(new int[]{10}, false, true)
                      },
                      true
                      ),
                      new SC_Multi(
                        new SkillCondition[]{
                          new SC_TeamOnlyHaveElement(new int[]{1,4},true,false),
                            new SC_TeamOnlyHaveRaceElement(new int[]{10}, false, true)
                          },
                      true)
                      },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 5, 1,1.5f),
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 
                                  new FloatBaseOnMechSyncPercent( new float[]{1,2},new int[]{0,100},PlayerMonsterGetType.WHOLE_TEAM,null),
                                null),
                                new SO_PassiveSkill(new AddAttack_moveGemTime(1,1))
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );

      // Uses the GenericPS overload that takes one outcome and no condition argument, so this
      // skill is built without any SkillCondition.
      case 1536:

        return new GenericPS(
                  new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE,new int[]{3,8}, 4, 1,1),
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );


      // All three condition slots are null, one for each outcome. In the seven-entry array only
      // index 0 is -1 and indexes 1 to 6 are 3, in the order named by the inline labels.
      case 1537:
        return new GenericPS(
          new SkillCondition[]
          {
                    null, null, null
          },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE,new int[]{8}, 3.5f, 1,1.5f),
                                new SO_ChangeEatGemMinNum (-1,-1,-1 /*Health normal */,-1,-1,-1,new int[]{-1/*NO_ATTACK*/, 3 /*BLAST*/, 3 /*Critical*/, 3 /*Recover*/, 3 /*Special*/, 3 /*Dark*/, 3 /*TM recover*/},-1 /*SkyFall*/,false,false,false,true),
                                new SO_cannotChangeDropChane()
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );

      // Only the third of four condition slots holds a check, SC_NumGemAtePerCombo with 5, ids 1
      // to 6 and true. It sits at the same position as the third outcome, the extra 1.5 whole-team
      // increase, and the other slots are null.
      case 1538:
        return new GenericPS(
                  new SkillCondition[]{ 
                    null, null,
                    new SC_NumGemAtePerCombo(5,new int[]{1,2,3,4,5,6},true), null
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_ELEMENT_OR_RACE,new int[]{5,8}, 6, 1,1),
                                new SO_CasterIgnoreEnemeyDefence(),
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 1.5f, 1,1),
                                new SO_PassiveSkill(new AddAttack_moveGemTimeMandatory(1,2))
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );

      // Cases 1539 to 1543 are identical except for one number that appears in three places: the
      // SC_TeamOnlyHaveElement id, the index holding 1 in the seven-entry priority array, and the
      // fourth NewChangePuzzleElement_WithPriorityAS argument. For 1541 that number is 3: the
      // conditions use {3}, the array is {0,-1,-1,1,-1,-1,-1} with 1 at index 3, and the fourth
      // argument is 3. Keeping this pattern means changing all three places together.
      case 1539:
        return new GenericPS(
                  new SkillCondition[]{
                    new SC_TeamOnlyHaveElement(new int[]{1}),
                    new SC_TeamOnlyHaveElement(new int[]{1}),
                    new SC_TeamOnlyHaveElement(new int[]{1})
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 6, 1.2f,1.2f,null,-1,0,false,SO_IncreaseAbility.SpeicalCardIconEffect.NONE,SO_IncreaseAbility.SpecialHpBarEffect.NONE,false,2),
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null,
                                  new FloatBaseOnNumRaceGemEaten(null,new int[]{5},true,true,new float[]{1,1.5f},1,1,2f ),null
                                ), 
                                new SO_ActiveSkill( new NewChangePuzzleElement_WithPriorityAS(new int[]{0,1,-1,-1,-1,-1,-1},3,3,1,true),12,null,null)
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
      case 1540:
        return new GenericPS(
                  new SkillCondition[]{
                    new SC_TeamOnlyHaveElement(new int[]{2}),
                    new SC_TeamOnlyHaveElement(new int[]{2}),
                    new SC_TeamOnlyHaveElement(new int[]{2})
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 6, 1.2f,1.2f,null,-1,0,false,SO_IncreaseAbility.SpeicalCardIconEffect.NONE,SO_IncreaseAbility.SpecialHpBarEffect.NONE,false,2),
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null,
                                  new FloatBaseOnNumRaceGemEaten(null,new int[]{5},true,true,new float[]{1,1.5f},1,1,2f), null
                                ), 
                                new SO_ActiveSkill( new NewChangePuzzleElement_WithPriorityAS(new int[]{0,-1,1,-1,-1,-1,-1},3,3,2,true),12,null,null)
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
      case 1541:
        return new GenericPS(
                  new SkillCondition[]{
                    new SC_TeamOnlyHaveElement(new int[]{3}),
                    new SC_TeamOnlyHaveElement(new int[]{3}),
                    new SC_TeamOnlyHaveElement(new int[]{3})
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 6, 1.2f,1.2f,null,-1,0,false,SO_IncreaseAbility.SpeicalCardIconEffect.NONE,SO_IncreaseAbility.SpecialHpBarEffect.NONE,false,2),
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null,
                                  new FloatBaseOnNumRaceGemEaten(null,new int[]{5},true,true,new float[]{1,1.5f},1,1,2f ),null
                                ), 
                                new SO_ActiveSkill( new NewChangePuzzleElement_WithPriorityAS(new int[]{0,-1,-1,1,-1,-1,-1},3,3,3,true),12,null,null)
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
      case 1542:
        return new GenericPS(
                  new SkillCondition[]{
                    new SC_TeamOnlyHaveElement(new int[]{4}),
                    new SC_TeamOnlyHaveElement(new int[]{4}),
                    new SC_TeamOnlyHaveElement(new int[]{4})
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 6, 1.2f,1.2f,null,-1,0,false,SO_IncreaseAbility.SpeicalCardIconEffect.NONE,SO_IncreaseAbility.SpecialHpBarEffect.NONE,false,2),
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null,
                                  new FloatBaseOnNumRaceGemEaten(null,new int[]{5},true,true,new float[]{1,1.5f},1,1,2f ),null
                                ), 
                                new SO_ActiveSkill( new NewChangePuzzleElement_WithPriorityAS(new int[]{0,-1,-1,-1,1,-1,-1},3,3,4,true),12,null,null)
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
      // Last of the run that starts at 1539, using 5 in each of the three places.
      case 1543:
        return new GenericPS(
                  new SkillCondition[]{
                    new SC_TeamOnlyHaveElement(new int[]{5}),
                    new SC_TeamOnlyHaveElement(new int[]{5}),
                    new SC_TeamOnlyHaveElement(new int[]{5})
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 6, 1.2f,1.2f,null,-1,0,false,SO_IncreaseAbility.SpeicalCardIconEffect.NONE,SO_IncreaseAbility.SpecialHpBarEffect.NONE,false,2),
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null,
                                  new FloatBaseOnNumRaceGemEaten(null,new int[]{5},true,true,new float[]{1,1.5f},1,1,2f ),null
                                ), 
                                new SO_ActiveSkill( new NewChangePuzzleElement_WithPriorityAS(new int[]{0,-1,-1,-1,-1,1,-1},3,3,5,true),12,null,null)
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
      // Four conditions for four outcomes, and the first two are the bare race check on {10,1}.
      // The third wraps that same check in SC_Multi together with SC_ActualErasedElement on {1},
      // passing a single true flag. The fourth joins it to a whole-team
      // SC_AllMechSyncPercentAboveValue at 100 and passes a second true flag, the same form case
      // 1557 uses.
      case 1544:
        return new GenericPS(
                  new SkillCondition[]{ 
                    new SC_TeamOnlyHaveRaceElement(new int[]{10,1},false,false),
                    new SC_TeamOnlyHaveRaceElement(new int[]{10,1},false,false),
                    
                    new SC_Multi(
                      new SkillCondition[]{  
                        new SC_ActualErasedElement(new int[]{1},true),
                        new SC_TeamOnlyHaveRaceElement(new int[]{10,1},false,false),
                      },
                      true
                    ),

                    new SC_Multi(
                      new SkillCondition[]{  
                        new SC_AllMechSyncPercentAboveValue(PlayerMonsterGetType.WHOLE_TEAM,null,100,true),
                        new SC_TeamOnlyHaveRaceElement(new int[]{10,1},false,false),
                      },
                      true,true
                    )
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 4.5f, 1,1),
                                new SO_PlayerDamageTakenRate(0.6f,true),
                                new SO_IncreaseMechSyncValueDuringCombo(5,1,true,true),
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 1.5f, 1,1)
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
      // The trailing comma after the third outcome is legal in a C# array initializer and adds no
      // element, so there are three outcomes for the three identical conditions.
      // SO_Element1AlsoActAsElement2 is called here with array arguments ({6}, {1,2,3,4,5}, rate
      // 0.5) rather than the single-int form used in 1552 to 1556.
      case 1545:
        return new GenericPS(
                  new SkillCondition[]{ 
                    new SC_TeamOnlyHaveRaceElement(new int[]{10},false,true),
                    new SC_TeamOnlyHaveRaceElement(new int[]{10},false,true),
                    new SC_TeamOnlyHaveRaceElement(new int[]{10},false,true)
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 2, 2,2,null,-1,0,false,SO_IncreaseAbility.SpeicalCardIconEffect.NONE,SO_IncreaseAbility.SpecialHpBarEffect.NONE,false,2),
                                new SO_Element1AlsoActAsElement2(new int[]{6},new int[]{1,2,3,4,5} ,0.5f),
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 
                                  new FloatBaseOnNoOfElementEaten(new float[]{1,1,1,3},true,true,true),null
                                ), 
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
      // Four identical conditions for four outcomes. SO_ReduceCD passes its last two settings by
      // name. It carries its own nested condition list, an SC_EraseColumn with 4 and
      // isAtLeastErased true, apart from the GenericPS condition slots.
      case 1546:
        return new GenericPS(
                  new SkillCondition[]{ 
                    new SC_TeamOnlyHaveRaceElement(new int[]{10},false,true),
                    new SC_TeamOnlyHaveRaceElement(new int[]{10},false,true),
                    new SC_TeamOnlyHaveRaceElement(new int[]{10},false,true),
                    new SC_TeamOnlyHaveRaceElement(new int[]{10},false,true)
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 5, 1,1),
                                
                                new SO_SacrificeBaseValueToOther(2,0,PlayerMonsterGetType.SELF,null,PlayerMonsterGetType.WHOLE_TEAM_EXCEPT_LEADER_OR_HELPER_IS_IDS,new int[]{2014,2015}),
                                new SO_ReduceCD (1, PlayerMonsterGetType.LEFT_AND_RIGHT,createAsConditionNeedSatisfy:true,
                                  conditionsWhenGetReduceCDIndex: new SkillCondition[]{new SC_EraseColumn(null,null, 4,isAtLeastErased: true)}),
                                new SO_PassiveSkill(new AddAttack_moveGemTimeMandatory(1,1))
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
      // Returns a MultiPassiveSkill holding two GenericPS objects instead of one. The second
      // repeats the first's SC_NumOfElement(null, 3, false, false) check and adds SC_HP(0.3f,
      // false, true) through SC_Multi. It is the only skill in this method built with
      // GroupId.ElementGemExtraPercent, and its new bool[1] holds a single false entry.
      case 1547:
        return new MultiPassiveSkill( new PassiveSkill2[]{
                new GenericPS(
                          new SkillCondition[]{
                            new SC_NumOfElement(null,3,false,false)
                          },
                                      new SkillOutcome[]
                                        {
                                        new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 3, 3,1,null,-1,0,false,SO_IncreaseAbility.SpeicalCardIconEffect.NONE,SO_IncreaseAbility.SpecialHpBarEffect.NONE,false,2)
                                        },
                                      PassiveSkill2.Type.Default,
                                      PassiveSkill2.GroupId.Default
                    ) , 
                    new GenericPS(
                          new SC_Multi(
                            new SkillCondition[]{
                              new SC_NumOfElement(null,3,false,false),
                              new SC_HP(0.3f,false,true)
                            },
                          true),
                                      new SO_ElmentGemExtraPercent(new int[]{6}, 2f),
                                      PassiveSkill2.Type.Default,
                                      PassiveSkill2.GroupId.ElementGemExtraPercent
                                      ,new bool[1]
                    )

        });
      // Same condition and first outcome as the first skill of 1547, with the condition repeated
      // once per outcome. The puzzle-change active skill differs from the 1539 run in its priority
      // array {0,1,1,1,1,1,2}, its 2, 2, 6, false arguments and 18 in place of 12.
      case 1548:
        return new GenericPS(
          new SkillCondition[]{
            new SC_NumOfElement(null,3,false,false),
            new SC_NumOfElement(null,3,false,false)
          },
                                      new SkillOutcome[]
                                        {
                                        new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 3, 3,1,null,-1,0,false,SO_IncreaseAbility.SpeicalCardIconEffect.NONE,SO_IncreaseAbility.SpecialHpBarEffect.NONE,false,2),
                                        new SO_ActiveSkill( new NewChangePuzzleElement_WithPriorityAS(new int[]{0,1,1,1,1,1,2},2,2,6,false),18,null,null),
                                        
                                        },
                                      PassiveSkill2.Type.Default,
                                      PassiveSkill2.GroupId.Default
            );
      // Differs from the first skill of 1547 only in raising the first two numeric
      // SO_IncreaseAbility arguments from 3 to 3.5.
      case 1549:
        return new GenericPS(
          new SkillCondition[]{
            new SC_NumOfElement(null,3,false,false)
          },
                                      new SkillOutcome[]
                                        {
                                        new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 3.5f, 3.5f,1,null,-1,0,false,SO_IncreaseAbility.SpeicalCardIconEffect.NONE,SO_IncreaseAbility.SpecialHpBarEffect.NONE,false,2)
                                        },
                                      PassiveSkill2.Type.Default,
                                      PassiveSkill2.GroupId.Default
            );
      // Two null condition slots, one per outcome, with Default type and group like most cases
      // here.
      case 1550:
        return new GenericPS(
           new SkillCondition[]{
           null,null
         },
                                      new SkillOutcome[]
                                        {
                                        new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 5, 1,1),
                                        new SO_IgnoreElementCalcuation(),
                                        },
                                      PassiveSkill2.Type.Default,
                                      PassiveSkill2.GroupId.Default
            );
      // The only case that passes the three trailing GenericPS arguments (null, false, 0)
      // explicitly. Its second condition repeats the first race check on {5} and adds
      // SC_NumOfElement(null, 5, false, false) through SC_Multi.
      case 1551:
        return new GenericPS(
                   new SkillCondition[]{
                     new SC_TeamOnlyHaveRaceElement(new int[]{5},true,true),
                     new SC_Multi(
                     new SkillCondition[]{
                           new SC_TeamOnlyHaveRaceElement(new int[]{5},true,true),
                           new SC_NumOfElement(null,5,false,false)
                     },true)
                  },
                                      new SkillOutcome[]
                                        {
                                        new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 5, 1,1),
                                        new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 2, 2,1,null,-1,0,false,SO_IncreaseAbility.SpeicalCardIconEffect.NONE,SO_IncreaseAbility.SpecialHpBarEffect.NONE,false,2),
                                        },
                                      PassiveSkill2.Type.Default,
                                      PassiveSkill2.GroupId.Default,
                                      null,
                                      false,
                                      0
            );
      // Cases 1552 to 1556 differ only in the first argument to SO_Element1AlsoActAsElement2,
      // which runs in step with the case id (1552 uses 1, 1556 uses 5). The target 6 and rate 0.25
      // stay fixed.
      case 1552:
        return new GenericPS(
                  new SkillCondition[]{ 
                    null,null
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE,new int[]{1}, 3.5f, 1,1),
                                new SO_Element1AlsoActAsElement2(1,6,0.25f) //1 as 6
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
      case 1553:
        return new GenericPS(
                  new SkillCondition[]{ 
                    null,null
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE,new int[]{1}, 3.5f, 1,1),
                                new SO_Element1AlsoActAsElement2(2,6,0.25f) //2 as 6
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
      case 1554:
        return new GenericPS(
                  new SkillCondition[]{ 
                    null,null
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE,new int[]{1}, 3.5f, 1,1),
                                new SO_Element1AlsoActAsElement2(3,6,0.25f) //3 as 6
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
      case 1555:
        return new GenericPS(
                  new SkillCondition[]{ 
                    null,null
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE,new int[]{1}, 3.5f, 1,1),
                                new SO_Element1AlsoActAsElement2(4,6,0.25f) //4 as 6
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
      case 1556:
        return new GenericPS(
                  new SkillCondition[]{ 
                    null,null
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE,new int[]{1}, 3.5f, 1,1),
                                new SO_Element1AlsoActAsElement2(5,6,0.25f) //5 as 6
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
      // SC_TeamHaveRaceElement takes race {10}, ids {1,2,3,4,5} and 3. The second condition joins
      // that same check to a whole-team SC_AllMechSyncPercentAboveValue at 100 with two true
      // flags, as the fourth condition of 1544 does.
      case 1557:
        return new GenericPS(
                  new SkillCondition[]{ 
                    new SC_TeamHaveRaceElement(new int[]{10}, new int[]{1,2,3,4,5},3),
                    new SC_Multi(
                      new SkillCondition[]{
                        new SC_TeamHaveRaceElement(new int[]{10}, new int[]{1,2,3,4,5},3),
                        new SC_AllMechSyncPercentAboveValue(PlayerMonsterGetType.WHOLE_TEAM,null,100,true)
                      }
                    ,true,true)
                  },
                               new SkillOutcome[]
                                {
                                new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM,null, 3.5f, 1,1),
                                new SO_IncreaseAbility (PlayerMonsterGetType.BASE_ON_RACE,new int[]{10}, 1.5f, 1,1)
                                },
                              PassiveSkill2.Type.Default,
                              PassiveSkill2.GroupId.Default
            );
    }
  }

  /// <summary>
  /// Every member up to DropGemOnSelfColunmForEveryXComboPS has an explicit value, 0 through 37
  /// with no gaps, so reordering lines does not change the numbers. End takes the next value, 38.
  /// </summary>
  public enum GroupId
  {
    /// <summary>
    /// ConflictHandler only runs its skip-completely check when the leader's group is not Default.
    /// </summary>
    Default = 0,

    IncreaseConstantHpAttackOnRace = 1,
    IncreaseConstantHpAttackOnRaceDragon = 2,
    IncreaseConstantAttackByTypeAndAttackOnRace = 3,
    AddDropSpecificElementChanceAndAttack = 4,
    Element1AlsoActAsElement2 = 5,
    NoAttackAddDamage = 6,
    PowerUpIfHadnotAttack = 7,
    AddMoveGemTimeAndAttack = 8,
    RecoverHpByDamageRace = 9,
    AddElementAttackBaseOnNumGemAte_PS = 10,
    SunMoonWolf = 11,
    SunMoonWolfV2 = 12,
    MoveGem2Time = 13,
    twoGemCanComboThreePiece = 14,
    twoGemCanComboOnePiece = 15,
    CriticalHitByAteElementGem = 16,
    AddSpecificDamageByGemCount = 17,
    RecoverByGem = 18,
    StoreAttackByAteGem = 19,
    ElementGemExtraPercent = 20,
    IncreaseAttackByNoOfElementEaten = 21,
    LowHpIncreaseHumanRecover = 22,
    IncreaseAttackIfLeaderNoAttack = 23,
    EraseLinearAmendDropGemPS = 24,
    EraseElementAmendCurrentGemPS = 25,
    MoreErasedGemNumMoreAttackPS = 26,
    EraseHeartBuffAttack = 27,
    BuffAttackIfWholeTeamAttack = 28,
    CriticalHitByAteElementGem2 = 29,
    DiffGemElementCountDiffPlayerDamageTakenRate = 30,
    EraseGemAfterDropGemStopPS = 31,
    SelectGemRowToEraseAfterDropGemStopPS = 32,
    ReduceCd = 33,
    RecoverToAttack = 34,
    AddExtraCombo_PS = 35,
    ModifyAbility_V2 = 36,
    DropGemOnSelfColunmForEveryXComboPS = 37,
    End,
  }
  /// <summary>
  /// Members get the implicit values 0, 1 and 2. AddElementAttackBaseOnNumGemAte_PS shares its name
  /// with a GroupId member but is 2 here and 10 there, so casting one enum to the other maps by
  /// number, not by name.
  /// </summary>
  public enum Type
  {
    Default,
    Count_Round,
    AddElementAttackBaseOnNumGemAte_PS

  }
  /// <summary>
  /// Decides, for one leader and one helper passive skill, whether either is dropped because of
  /// their GroupId values, and in which order the rest are activated. All the work is done by
  /// static members; an instance holds no state.
  /// </summary>
  public class ConflictHandler
  {//for PassiveSkill only
    /// <summary>
    /// Each pair names two groups of which only one may activate. ActivatePassiveSkill checks the
    /// leader-then-helper order first and drops the helper on a match, then checks the reverse
    /// order and drops the leader. For leader twoGemCanComboThreePiece and helper
    /// AddSpecificDamageByGemCount, the third pair matches in the first check and the helper is
    /// dropped.
    /// </summary>
    static Pairs<GroupId> canOnlyActivateFirstPriority = new Pairs<GroupId>(new Pair<GroupId>[]{
                      new Pair<GroupId>(GroupId.twoGemCanComboThreePiece,GroupId.twoGemCanComboOnePiece),
                      new Pair<GroupId>(GroupId.twoGemCanComboOnePiece,GroupId.AddSpecificDamageByGemCount),
                      new Pair<GroupId>(GroupId.twoGemCanComboThreePiece,GroupId.AddSpecificDamageByGemCount),
    });
    /// <summary>
    /// A group listed here drops the helper when leader and helper share that group. With only
    /// twoGemCanComboThreePiece listed, two such skills activate just the leader's.
    /// </summary>
    static GroupId [] idToBeSkippedCompletely = new GroupId[]{GroupId.twoGemCanComboThreePiece};

    /// <summary>
    /// Construction does nothing; callers use the static ActivatePassiveSkill.
    /// </summary>
    public ConflictHandler()
    {
    }

    /// <summary>
    /// Either argument may be null: a null skill is not activated, and when both are null nothing
    /// runs. Dropping a skill only sets the local parameter to null, so the caller's references are
    /// left as they were.
    /// </summary>
    public static void ActivatePassiveSkill(PassiveSkill2 leaderPassiveSkill, PassiveSkill2 helperPassiveSkill, PlayerMonsterInstance playerLeader, PlayerMonsterInstance playerHelper)
    {
      if (leaderPassiveSkill != null && helperPassiveSkill != null)
      {
        // The skip list is tested first, and when both skills share a listed group the leader is
        // kept. Pairs that match no rule keep both skills.
        if (leaderPassiveSkill.groupId != GroupId.Default && IsIDToBeSkippedCompletely(leaderPassiveSkill.groupId) && leaderPassiveSkill.groupId == helperPassiveSkill.groupId)
        {//can only activate 1
          helperPassiveSkill = null;
        }
        else if (canOnlyActivateFirstPriority.Contains(leaderPassiveSkill.groupId, helperPassiveSkill.groupId))
        {//can only activate 1
          helperPassiveSkill = null;
        }
        else if (canOnlyActivateFirstPriority.Contains(helperPassiveSkill.groupId, leaderPassiveSkill.groupId))
        {
          // Reached only when the leader-then-helper check failed, so for any pair where both
          // orders would match, the leader is the one kept.
          leaderPassiveSkill = null;
        }
        else
        {
        }
      }

      if (leaderPassiveSkill != null && helperPassiveSkill != null)
      {
        // The higher activatePSPriority activates first, and on equal priority the leader goes
        // first. With leader 1 and helper 3, the helper's Activate runs before the leader's.
        if (leaderPassiveSkill.activatePSPriority >= helperPassiveSkill.activatePSPriority)
        {
          leaderPassiveSkill.Activate(playerLeader);helperPassiveSkill.Activate(playerHelper);
        }
        else
        {
          helperPassiveSkill.Activate(playerHelper); leaderPassiveSkill.Activate(playerLeader);
        }
      }
      else if (leaderPassiveSkill != null) { leaderPassiveSkill.Activate(playerLeader); }
      else if (helperPassiveSkill != null) { helperPassiveSkill.Activate(playerHelper); }
    }
    /// <summary>
    /// Scans idToBeSkippedCompletely in order and returns true on the first equal entry. It returns
    /// false when there is no match or the list is empty.
    /// </summary>
    static bool IsIDToBeSkippedCompletely(GroupId id)
    {
      for (int i = 0; i < idToBeSkippedCompletely.Length; i++)
      {
        if (idToBeSkippedCompletely[i] == id)
        {
          return true;
        }
      }
      return false;
    }





  }
  /// <summary>
  /// A shared static array of 38 ints, all zero at start. Its length, 38, equals the number of
  /// GroupId members declared before End (0 through 37).
  /// </summary>
  public static int[] activeAndRepeat = new int[38];
  /// <summary>
  /// Static, so one count is shared by every PassiveSkill2, starting at zero.
  /// </summary>
  public static int deActivatePassiveSkillCounter=0;

  /// <summary>
  /// Widens the int argument to float and returns it unchanged, for example 7 gives 7.0.
  /// </summary>
  private static float dih(int x) { return x; }
  /// <summary>
  /// pow(1.5,(x+1))
  /// </summary>
  private static float dii(float x)
  {
    // Looks up (int)x in the array from GetAllRaceInIntArray(null, true) and raises 1.5 to one
    // more than that position, so the result follows x's position in the array, not x itself. A
    // value at index 0 gives 1.5, one at index 2 gives 1.5^3 = 3.375, and a value not in the array
    // gets index -1 and so 1.5^0 = 1. The cast truncates, so 3.9 is looked up as 3.
    return x = Mathf.Pow(1.5f, (float)(Array.IndexOf(GetAllRaceInIntArray(null, true), (int)x) + 1)
    );
  }
  /// <summary>
  /// Same as dih: returns the int as a float with no other change.
  /// </summary>
  private static float dij(int x) { return x; }
  /// <summary>
  /// pow(1.5,(x+1))
  /// </summary>
  private static float dik(float x)
  {
    // Same computation as the method above: 1.5 to the power of one more than the index of (int)x
    // in GetAllRaceInIntArray(null, true), giving 1 when x is absent.
    return x = Mathf.Pow(1.5f, (float)(Array.IndexOf(GetAllRaceInIntArray(null, true), (int)x) + 1));
  }


}
