/*
 * Rewrites the element, level and race of puzzle-board gems according to a numbered layout
 * pattern, as an active skill. CheckCanUse evaluates an optional SkillCondition and then a
 * per-pattern test of the current board. Activate either changes gems at once through
 * Puzzle.SkillChangeElement or queues index groups with AddParamToList into four parallel lists.
 * The loop at the end of Activate narrows those groups with GetPuzzleGemIndex, applies them, saves
 * the game and clears the lists. Patterns 26, 31 and 53 instead subscribe EndWholeRoundFunc to
 * SkillInstance.endWholeRoundEvent and change the board once a round ends after the player has
 * moved, while pattern 38 consumes columns that CheckCanUse chose, so CheckCanUse must run before
 * Activate. Positions are row-major, row * 6 + column over 30 cells, and some patterns shift them
 * for taller boards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 변경 패턴에 따라 변경합니다.
///
/// *********************************************************************
/// 신규 마름모꼴이나 패턴 변경은 주석의 번호 순을 유지해 추가해주세요.
/// *********************************************************************
/// </summary>
public class ChangeElementWithPatternAS : ChangeGemElementActiveSkillParent {
    /// <summary>
    /// Fixed at construction. Patterns that pass _isToLv2 to AddParamToList or SkillChangeElement
    /// use it as the Lv2 flag, while several patterns ignore it and pass true or false themselves.
    /// </summary>
    private readonly bool _isToLv2;

    /// <summary>
    /// True while pattern 26 or 31 waits for EndWholeRoundFunc. Save writes it and Load uses it to
    /// subscribe EndWholeRoundFunc again, so a waiting change survives a reload. The deferred
    /// handler sets it back to false once it has run.
    /// </summary>
    private bool _activating = false;
    /// <summary>
    /// Scratch array refilled by the patterns that look monsters up through
    /// SkillInstance.GetPlayerMonstersByType (33, 34, 44, 58). Only the contents from the current
    /// call matter.
    /// </summary>
    private PlayerMonsterInstance[] monsters;
    /// <summary>
    /// Optional status template. Patterns 44 and 45 add a MyClone copy of it to gems, so one
    /// template can be given to many gems. GemStatus.CanAddStatus guards most of those additions.
    /// </summary>
    private GemStatus _gemStatusToAdd;
    /// <summary>
    /// Optional gate that both CheckCanUse and Activate evaluate. When it is present and not valid,
    /// nothing changes.
    /// </summary>
    private SkillCondition _skillCondition;

    /// <summary>
    /// Backing stores for the _toElement, _toRaceSingle and _patternNo properties. The first
    /// constructor writes into these fresh objects through the properties. The second constructor
    /// replaces the element and pattern stores with the objects it is given.
    /// </summary>
    private OBDEZA.MIntParam _e_toElement = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_toRace = new OBDEZA.MIntParam();

    /// <summary>
    /// Selects the switch branch in CheckCanUse, Activate and EndWholeRoundFunc. It is 0 when the
    /// second constructor receives null.
    /// </summary>
    private OBDEZA.MIntParam _e_patternNo = new OBDEZA.MIntParam();

    /// <summary>
    /// Parallel queue filled only by AddParamToList. Entry i of _amendGemIndicesList, _toElements,
    /// _toLv2s and _toRace together describe one group of positions and the element, Lv2 flag and
    /// race to give them. The four lists must stay the same length, so every apply loop clears all
    /// four.
    /// </summary>
    private List<OBDEZA.MIntArray> _amendGemIndicesList = new List<OBDEZA.MIntArray>();
    private List<OBDEZA.MIntParam> _toElements = new List<OBDEZA.MIntParam>();
    private List<int> _toRace = new List<int>();
    private List<OBDEZA.MBoolParam> _toLv2s = new List<OBDEZA.MBoolParam>();

    /// <summary>
    /// Holds one list per element value 0 to 6, so an element number indexes its list directly.
    /// Pattern 53 records the positions of erasable element-2 and element-6 gems here, and
    /// EndWholeRoundFunc writes those elements back.
    /// </summary>
    private List<int>[] recordElementIndex = new List<int>[7];

    /// <summary>
    /// CheckCanUse fills this for pattern 38, and Activate reads it for the same pattern.
    /// CheckCanUse clears it on every call, so Activate sees the choice from the latest check.
    /// </summary>
    private List<int> eligibleColumn = new List<int>();

    /// <param name="toElement">바꿀 속성</param>
    /// <param name="patternNo">패턴. 패턴 번호는 위의 상단을 참조해주세요.</param>
    /// <param name="isToLv2">Lv2로 바꾸는 지</param>
    /// <param name="gemStatusToAdd">일시적인 속성변경을 추가하려면 삽입합니다.  - 가속의 마름모꼴 패턴에서 사용됨</param>
    /// <param name="toRace">변경할 대상 종족.</param>
    /// <param name="skillCondition">변경 조건</param>
    public ChangeElementWithPatternAS(int toElement, int patternNo = 0, bool isToLv2 = false, GemStatus gemStatusToAdd = null, int toRace = 0, SkillCondition skillCondition = null) {
        // Writes through the properties into the MIntParam objects created by the field
        // initialisers. A toElement of 0 is later replaced by the owner's element in
        // SetDefaultPMIEndCallback. toRace becomes the race for the patterns that pass
        // _toRaceSingle.
        _toElement = toElement;
        _patternNo = patternNo;
        _isToLv2 = isToLv2;
        _gemStatusToAdd = gemStatusToAdd;
        _toRaceSingle = toRace;
        _skillCondition = skillCondition;
    }

    public ChangeElementWithPatternAS(OBDEZA.MIntParam toElement, OBDEZA.MIntParam patternNo, bool isToLv2, GemStatus gemStatusToAdd = null, int toRace = 0, SkillCondition skillCondition = null) {
        // A null pattern object falls back to pattern 0. The element and pattern objects passed in
        // become the backing stores themselves, so the property accessors read and write those
        // objects.
        if (patternNo is null) {
            patternNo = new OBDEZA.MIntParam(0);
        }

        _e_toElement = toElement;
        _e_patternNo = patternNo;
        _isToLv2 = isToLv2;
        _gemStatusToAdd = gemStatusToAdd;
        _toRaceSingle = toRace;
        _skillCondition = skillCondition;
    }

    /// <summary>
    /// Every read and write of the target element, race and pattern in this class goes through
    /// these three properties. The wrapped MIntParam values are therefore the only place those
    /// numbers are kept.
    /// </summary>
    private int _toElement {
        get {
            return _e_toElement.Value;
        }

        set {
            _e_toElement.Value = value;
        }
    }

    private int _toRaceSingle {
        get {
            return _e_toRace.Value;
        }

        set {
            _e_toRace.Value = value;
        }
    }

    private int _patternNo {
        get {
            return _e_patternNo.Value;
        }

        set {
            _e_patternNo.Value = value;
        }
    }

    /// <summary>
    /// Fills in the owner monster's element when no target element was given (0). Patterns that use
    /// _toElement therefore aim at the owner's own element by default. Any non-zero value,
    /// including the -8 that pattern 38 treats specially, is kept.
    /// </summary>
    protected override void SetDefaultPMIEndCallback() {
        if (_defaultPlayerMonsterInstance != null && _toElement == 0) {
            _toElement = _defaultPlayerMonsterInstance.mData.mElement;
        }
    }

    /// <summary>
    /// 젬을 변경하는 메소드 상단에 모두 CheckCanUse 조건이 포함되어 있어 변경 시에 확인 바람.
    ///
    /// Jenny의 결혼식 스킬 (1877)
    /// 복수의 스킬 (1873)
    /// 블레이오틱의 가르침 (1871)
    /// 슬라임 소환 (1869)
    /// 마법사 소환(2001) 552
    /// 방어의 춤 (2000)
    /// 에덴이 통채로 (1999)
    /// 마지막불꽃큐 (1993)
    /// 사랑의 마법진 (1991)
    /// 라군의 가호 (1990) 545, 541
    /// 팅커벨 (1988) 538, 540
    /// 시크릿 가든(1972) 535
    /// 메비우스의 링 (1951) 525
    /// 하급 개조 (1943) 513, 352
    /// 꽃의 정령 소환(1942) 512
    /// 만두 소환 (1936) 506
    /// 신앙의 개안 상급 (1932) 500
    /// 폰의 오류 판정 (1929) 497
    /// 트윈스펠 (1927) 493
    /// 실버라이닝 (1923) 489
    /// 자연의 순리 (1920) 487
    /// 엘리멘탈 파워 칩 : 물 (1919)
    /// 엘리멘탈 파워 칩 : 불,빛,어둠 (1920)
    /// 1858 타락의 음양의 변화 (452,459)
    /// 1802 기묘한 다면체 (417)
    /// 마군의 다면체 (403)
    /// 1792 길고 흰 장갑 (424, 413, 409, 412, 416)
    /// 1791 자이언트 장갑 (418, 423, 411, 420, 414)
    /// 크리스타 장갑 (407, 415, 421, 380, 381, 400, 401, 419)
    /// 1763 해남의 요리레시피 (392)
    /// 1764 명일의 요리 레시피 (391)
    /// 도베르만의 표지 Lv2 (378)
    /// 바보 울파인 자기 구현
    /// 초보 울파인 자기 구현
    /// 도베르만의 제압 (376)
    /// 울파인의 예지력 Lv2 (380)
    /// 울파의 추격 Lv1 (371)
    /// 울파인의 시야 확보 (378)
    /// 스킬 젬 파워 스킬 (344)
    /// 버그 체이서 파워 (341)
    /// 캔디볼 (1748 ~ 1750)
    /// 시계 자정 (1739)
    /// 단백질 프로틴
    /// 마계의 떡잎들 (1731)
    /// 성지의 떡잎들
    /// 지옥의 떡잎들
    /// 시드 자기 자신 변경
    /// 파뇸의 유혹 (1716)
    /// 파뇸의 위엄 (1711)
    /// 에고의 희망 (1704)
    /// 에고의 절망
    /// 버블의 거품
    /// 버블의 청명
    /// 세레스의 건망
    /// 세레스의 기원
    /// 마에스트로의 지휘
    /// 마에스트로의 진곡 (721)
    /// 눈금 세공 (1684)
    /// 크로노스의 시계 스톱 Lv2 (291)
    /// 샤샤의 메달 시도 (1688)
    /// 단가시설치(727)
    /// 앤드류오부장의 지령 (1641, 1642, 1643, 1644, 1645, 1646, 1647,  1648,1635, 1636, 1637, 1638, 1639, 1640)
    /// 맛나게 사랑해줘 (1631)
    /// 우렁이껍질 (1616)
    /// 아버지의 직감 (1615)
    /// 기록 속공 (1607)
    /// 애플리가의 불가침 (1588)
    /// 다운시간 수집 시 (1586)
    /// 녹신한 자 버프 (1585)
    /// 신드롬 전체 치환 (1581)
    /// 전체 치환(다른 종족에게 영향받지 않는) (1567)
    /// 성스러운 마법사 Lv2 (1553)
    /// 회복의 무녀 1턴 (1535)
    /// 분과 K (1519)
    /// 제단의 흙 (1516)
    /// 제값 영양제 (1506)
    /// 백야공주 & 흑야공주의 날개 (1495)
    /// 슈퍼 엑스데이 활성화 (1490)
    /// 공생의 시스템 (1479)
    /// 악당의 지팡이 Lv2 (603)
    /// 제작 우클릭 숙련도 상승 (1476)
    /// 조각조각 (1466)
    /// 성검 프로토타입의 수호 (1465)
    /// 유피테르-타이탄의 특사 (1463)
    /// 유피테르-타이탄의 추종자 (1464)
    /// 예비 구조 (1459)
    /// 예비 구조 (1460)
    /// 디겜사마 (1456, 1457)
    /// 전체 치환(두반이) (1434)
    /// 노르겐의 성체험 (1422)
    /// 기수의 심판 (1415)
    /// 히드라 이단자의 거문고 (566)
    /// 12진 연성술 (1404)
    /// 미노타우로스의 고뇌 (1401)
    /// 별을 따라 (1399)
    /// 신드롬 (1396)
    /// 리버시 신님 (384)
    /// 신의 가호
    /// 세이브해줘 설정 패턴 (1389)
    /// 쿰몬또 드라마 (1386)
    /// 남은 돈 4000W 이하 (1383)
    /// 남은 돈 4000W ~ 7000W (1373)
    /// 편향된 가르침 고교(1463), 고정(1464)
    /// 검이빛을 (1431)
    /// SBS 스페셜 4888 (1361)
    /// 네자크 - 파괴 무기 (1355)
    /// 비비타 - 죽음의 잠 (1352)
    /// 로레인 - 필드 저항 (1348)
    /// 샬라샬라 - 썰단검 (1346)
    /// 맥퍼슨 - 라이너 모드
    /// 개방의 무대(280)
    ///
    ///  *** 1위트 개편 마름모꼴(젬 변경) 패턴 ***
    /// </summary>
    /// <returns> 변경 가능 여부 </returns>
    public override bool CheckCanUse() {
        // The condition is activated against the stored owner before its validity is read. If it
        // fails, no pattern test runs.
        if (_skillCondition != null) {
            _skillCondition.Activate(_defaultPlayerMonsterInstance);

            if (!_skillCondition.IsValid()) {
                return false;
            }
        }

        // Each case decides whether the skill would change anything on the current board. Many
        // cases pass a per-gem predicate to the inherited _CheckCanUse, while others scan the
        // board directly and return their own result. Patterns without a case here, such as 1, 2,
        // 5 and 7, reach the default, whose predicate accepts every gem.
        switch (_patternNo) {
            /*
               S
              S S
               S
             */
            case 0: // 플렌의 의무 (318)
            case 8: // 셰린의 특기 (318)
            case 28: // 사냥의령_천배신공 (1703)
                // Patterns 0, 8 and 28 count a gem only when it does not already hold the target
                // element.
                return _CheckCanUse(delegate (PuzzleGem gem) {
                    return !(gem.element == _toElement);
                });

            /*
                L2 L2 L2
                L2 L2 L2
                L2 L2 L2
                L2 L2 L2
                L2 L2 L2
            */
            case 3: // 제지의 연금 (323)
                // Pattern 3 writes only columns 0 to 2 in Activate, so only gems in those columns
                // are tested.
                return _CheckCanUse(delegate (PuzzleGem gem) {
                    return (gem.colIndex >= 0 && gem.colIndex <= 2);
                });

            /*
                L2 L2 L2
                L2 L2 L2
                L2 L2 L2
                L2 L2 L2
                L2 L2 L2
             */
            case 4: // 제지의 연금2 (323)
                // Tests columns 3 to 5, matching the fixed positions that pattern 4 writes in
                // Activate.
                return _CheckCanUse(delegate (PuzzleGem gem) {
                    return (gem.colIndex >= 3 && gem.colIndex <= 5);
                });

            /*
                L L2 L L
                L L2 L L
                L L2 L L
                L L2 L L
                L L2 L L
             */
            case 6: // 클라잉의 심술 Lv2 (340)
                // A gem counts when it lies in the owner's column (_team) and either differs from
                // the target element or, with Lv2 requested, is still level 1. Without an owner
                // monster, no gem qualifies.
                return _CheckCanUse(delegate (PuzzleGem gem) {
                    if (_defaultPlayerMonsterInstance != null) {
                        return gem.colIndex == _defaultPlayerMonsterInstance._team && (gem.element != _toElement || (_isToLv2 && gem.gemLv == 1));
                    }

                    return false;
                });

            case 38: // 데이지의 기지갈량 (1580)
                // Pattern 38 both tests and chooses: it fills eligibleColumn here for Activate to
                // consume.
                eligibleColumn.Clear();

                List<int> anotherEligible = new List<int>();

                // For every race-10 monster, its column becomes a candidate as soon as one of its
                // five gems can change. The gem must not be locked by cannotBeChangedBySkill.
                // Because && binds tighter than ||, the gem must then either be below Lv2 when
                // _toElement is 0 or less, or, when _toElement is positive, be below Lv2 or hold
                // another element. Example with _toElement 3: a Lv2 gem of element 3 does not
                // qualify, while a Lv2 gem of element 4 does.
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i].mData.race == 10) {
                        int teamIndex = Labyrinth.LevelPlayerMonster[i]._team;
                        for (int j = 0; j < 5; j++) {
                            // Row j of column teamIndex, in row-major order. Example: team 2 gives
                            // 2, 8, 14, 20, 26.
                            PuzzleGem gem = Puzzle.protectedInstance.puzzleGems[j * 6 + teamIndex];

                            if (gem.cannotBeChangedBySkill.isFalse) {
                                if (gem.gemLv != 2 && _toElement <= 0 || (_toElement > 0 && (gem.gemLv != 2 || gem.element != _toElement))) {    // 목표 젬이 속성을 지니며 Lv2일 경우 변경 시도 시 규칙 위반.
                                    anotherEligible.Add(teamIndex);
                                    // One qualifying gem is enough, so the inner scan stops and
                                    // the column is added once.
                                    break;
                                }
                            }
                        }
                    }
                }

                if (anotherEligible.Count > 0) {
                    // RandLib.Rand2Num returns positions into anotherEligible. Each position is
                    // turned back into a column number, so eligibleColumn holds the chosen
                    // columns, not the raw draws.
                    int[] anotherEligibleRandom = RandLib.Rand2Num(0, anotherEligible.Count, 4);

                    for (int i = 0; i < anotherEligibleRandom.Length; i++) {
                        eligibleColumn.Add(anotherEligible[anotherEligibleRandom[i]]);
                    }
                }

                // If no race-10 column has a usable gem, eligibleColumn stays empty and the skill
                // is unusable.
                return eligibleColumn.Count > 0;

            case 39: // 코스모스를 소망하는 그대에게 (1588)
                // Pattern 39 needs at least one race-10 monster and at least one level-1 gem in
                // that monster's column (i % 6 gives the column). Activate then raises those
                // columns to Lv2.
                List<int> alandvalReferee = new List<int>();

                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i].mData.race == 10) {
                        alandvalReferee.Add(Labyrinth.LevelPlayerMonster[i]._team);
                    }
                }

                if (alandvalReferee.Count == 0) {
                    return false;
                }

                List<int> remainLv2column = new List<int>();

                for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {
                    if (alandvalReferee.Contains(i % 6) && Puzzle.protectedInstance.puzzleGems[i].gemLv == 1) {
                        remainLv2column.Add(i);
                    }
                }

                return remainLv2column.Count > 0;

            case 40: // 배드 유머 조크 (1585) - 녹신한 자.
                // Mirrors Activate's pattern 40. Column 0 always targets element 2 and column 5
                // element 6. Columns 2 and 4 (element 2) and columns 1 and 3 (element 6) join only
                // when PlayerData.mCurrentHP is exactly 1. A gem counts if it lacks the target
                // element or is still level 1.
                List<int> badHumoreExp = new List<int>();
                List<int> badHumoreFog = new List<int>();

                for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {
                    switch (Puzzle.protectedInstance.puzzleGems[i].colIndex) {
                        case 2:
                        case 4:
                            if (PlayerData.mCurrentHP == 1) {
                                if (Puzzle.protectedInstance.puzzleGems[i].element != 2 || Puzzle.protectedInstance.puzzleGems[i].gemLv == 1) {
                                    badHumoreExp.Add(i);
                                }
                            }
                            break;

                        case 1:
                        case 3:
                            if (PlayerData.mCurrentHP == 1) {
                                if (Puzzle.protectedInstance.puzzleGems[i].element != 6 || Puzzle.protectedInstance.puzzleGems[i].gemLv == 1) {
                                    badHumoreFog.Add(i);
                                }
                            }
                            break;

                        case 0:
                            if (Puzzle.protectedInstance.puzzleGems[i].element != 2 || Puzzle.protectedInstance.puzzleGems[i].gemLv == 1) {
                                badHumoreExp.Add(i);
                            }
                            break;

                        case 5:
                            if (Puzzle.protectedInstance.puzzleGems[i].element != 6 || Puzzle.protectedInstance.puzzleGems[i].gemLv == 1) {
                                badHumoreFog.Add(i);
                            }
                            break;

                        default:
                            break;
                    }
                }

                return badHumoreExp.Count > 0 || badHumoreFog.Count > 0;

            case 45: // 컴플리트 히팅 (1631)
                // Needs at least two element-5 gems among the first 30 positions. The scan returns
                // as soon as it finds the second one.
                int gemWaterCountComplitHeating = 0;
                for (int i = 0; i < 30; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].element == 5) {
                        gemWaterCountComplitHeating++;

                        if (gemWaterCountComplitHeating >= 2) {
                            return true;
                        }
                    }
                }
                return false;

            case 47: // 이라짱 ~스-우츠우~ (1616)
                // Usable when the first 30 positions hold between 1 and 10 element-2 gems
                // inclusive. Zero, or 11 or more, blocks the skill.
                int collectExp = 0;

                for (int i = 0; i < 30; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].element == 2) {
                        collectExp++;
                    }
                }

                return collectExp <= 10 && collectExp > 0;

            case 48: // 엘리멘탈 수렴 (1615)
                // Usable when any monster in the level is race 1. Activate then works on up to
                // three such monsters' columns.
                int humanCount = 0;

                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i].mData.race == 1) {
                        humanCount++;
                    }
                }

                return humanCount > 0;

            case 51: // 애플리가의 불가침 (1588)
                // Column 0 is compared with the first monster's element and column 5 with the last
                // monster's element, rows 0 to 4 each. Any mismatch makes the skill usable.
                // LevelPlayerMonster must hold at least one monster for these lookups.
                bool isDiffrentElm51 = false;

                int[] standPos51 = {0, 6, 12, 18, 24};
                int[] gemPos51 = {5, 11, 17, 23, 29};

                for (int i = 0; i < standPos51.Length; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[standPos51[i]].element != Labyrinth.LevelPlayerMonster[0].mData.mElement) {
                        isDiffrentElm51 = true;
                    }
                    if (Puzzle.protectedInstance.puzzleGems[gemPos51[i]].element != Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1].mData.mElement) {
                        isDiffrentElm51 = true;
                    }
                }

                return isDiffrentElm51;

            /*
             *  데인의 조사(1586)
            */
            case 55:
                // Finds the column of the first monster whose monsterId is 1786. With no such
                // monster the column stays -1 and the skill is unusable. Otherwise a gem in that
                // column counts if it differs from the target or can still be raised to Lv2.
                int colIndex55 = -1;

                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId == 1786) {   // 데인 ID 1786
                        colIndex55 = Labyrinth.LevelPlayerMonster[i]._team;
                        break;
                    }
                }

                if (colIndex55 >= 0 && colIndex55 <= 6) {
                    return _CheckCanUse(delegate (PuzzleGem gem) {
                        return gem.colIndex == colIndex55 && (gem.element != _toElement || _isToLv2 && gem.gemLv == 1);
                    });
                }

                return false;

            /*
             *  셀레나의 경계(1593)
            */
            case 56:
                // Same test as pattern 55, keyed on monsterId 1795.
                int colIndex56 = -1;

                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId == 1795) {   // 셀레나 ID 1795
                        colIndex56 = Labyrinth.LevelPlayerMonster[i]._team;
                        break;
                    }
                }

                if (colIndex56 >= 0 && colIndex56 <= 6) {
                    return _CheckCanUse(delegate (PuzzleGem gem) {
                        return gem.colIndex == colIndex56 && (gem.element != _toElement || _isToLv2 && gem.gemLv == 1);
                    });
                }

                return false;

            case 65: // 카파도키아 진실공방 (1790) 475
                // When monster 1883 is on the team, the mirrored corner sets (29, 28, 23 and 24,
                // 25, 18) are added to the top-left ones. The skill is usable if any first-set
                // position is not element 2 at Lv2, or any second-set position is not element 6 at
                // Lv2, which matches what Activate writes.
                int[] ipsiCasamTruthPos65 = (SkillInstance.GetPlayerMonstersByType(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new int[] { 1883 }, null, GetPlayersOption.None, null).Length > 0) ? new int[] { 0, 1, 6, 29, 28, 23 } : new int[] { 0, 1, 6 };
                int[] ipsiCasamTruthGem65 = (SkillInstance.GetPlayerMonstersByType(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new int[] { 1883 }, null, GetPlayersOption.None, null).Length > 0) ? new int[] { 5, 4, 11, 24, 25, 18 } : new int[] { 5, 4, 11 };

                for (int i = 0; i < ipsiCasamTruthPos65.Length; i++) {
                    if (Puzzle.instance.puzzleGems[ipsiCasamTruthPos65[i]].element != 2 || Puzzle.instance.puzzleGems[ipsiCasamTruthPos65[i]].gemLv == 1) {
                        return true;
                    }
                }

                for (int i = 0; i < ipsiCasamTruthGem65.Length; i++) {
                    if (Puzzle.instance.puzzleGems[ipsiCasamTruthGem65[i]].element != 6 || Puzzle.instance.puzzleGems[ipsiCasamTruthGem65[i]].gemLv == 1) {
                        return true;
                    }
                }

                return false;

            case 69: // 실버라이닝 (1760) 7, 12, 18 추가, 변경 상관없이 사용가능
                // Usable when any cell of the left column, bottom row or right column is not
                // locked against skill changes. The element already in the cell does not matter.
                int[] indexArr69 = new int[] { 0, 6, 12, 18, 24, 25, 26, 27, 28, 29, 23, 17, 11, 5 };

                for (int i = 0; i < indexArr69.Length; i++) {
                    if (Puzzle.instance.puzzleGems[indexArr69[i]].cannotBeChangedBySkill.isFalse) {
                        return true;
                    }
                }
                return false;

            case 70: // 신앙의 개안 상급(1754) - lv2 강제 생성 기반 추가.
                // Patterns 70, 75 and 76 only require some gem that skills may change.
                return _CheckCanUse(delegate (PuzzleGem g) {
                    return g.cannotBeChangedBySkill.isFalse;
                });

            case 74: // 오류 판정 (1736) 전방 경비의 일환 변경
                // Builds the same arrow and column cells as Activate's pattern 74, so this test
                // matches what will be written. It needs an owner monster.
                int farPos74 = _defaultPlayerMonsterInstance._team;

                List<int> arrowPos74 = new List<int>(new int[] { farPos74 + 5, farPos74, farPos74 + 7, farPos74 + 12 + 5, farPos74 + 12, farPos74 + 12 + 7 });    // 화살표 모양과 같은 각진 모양, 대각형태를 포함한 2열 형태를 우선적으로 고려한다.
                List<int> colWithoutLv2Pos74 = new List<int>(new int[] { farPos74 + 6, farPos74 + 18, farPos74 + 24 });        // 2열 형태 윗줄과 아래줄 기둥열

                if (farPos74 == 0) {
                    arrowPos74.Remove(farPos74 + 5);

                    arrowPos74.Remove(farPos74 + 12 + 5);
                } else if (farPos74 == 5) {
                    arrowPos74.Remove(farPos74 + 7);

                    arrowPos74.Remove(farPos74 + 12 + 7);
                }

                return _CheckCanUse(g => (arrowPos74.Contains(g.pos) || colWithoutLv2Pos74.Contains(g.pos)) && g.cannotBeChangedBySkill.isFalse);

            case 75: // 트윈스펠 LV.2 (1723) - 스킬 후보는 총 10개 이기에 배열은 전부 가능, 복잡하니 셔플로 해보도록 한다.
                return _CheckCanUse(g => g.cannotBeChangedBySkill.isFalse);

            case 76: // 자연의 순리 (1735)
                return _CheckCanUse(g => g.cannotBeChangedBySkill.isFalse);

            default:
                return _CheckCanUse(delegate (PuzzleGem gem) {
                    return true;
                });
        }
    }

    /// <summary>
    /// Runs the condition against the given monster, plays the change sound, then executes the
    /// branch for _patternNo. Branches either change gems at once or queue groups for the shared
    /// apply loop after the switch, and deferred patterns only subscribe EndWholeRoundFunc. Every
    /// case ends with a break, so each activation that passes the condition reaches the save and
    /// the clearing of the queue.
    /// </summary>
    public override void Activate(PlayerMonsterInstance playerMonster) {
        if (_skillCondition != null) {
            _skillCondition.Activate(playerMonster);
        }

        // Activate evaluates the condition for the passed playerMonster, while CheckCanUse used
        // _defaultPlayerMonsterInstance. A failing condition here leaves the board untouched and
        // plays no sound.
        if (_skillCondition != null && !_skillCondition.IsValid()) {
            return;
        }

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true);

        // Shared scratch variables. indices usually holds the pool of still-free positions,
        // onceIndices the element values to hand out, and twiceIndices the positions drawn for the
        // current element. index holds a column number, where -1 means none was found.
        int[] indices = null;
        int[] onceIndices = null;
        int[] twiceIndices = null;
        List<int> toLv2Available = null;
        int index = -1;

        List<int> tmpIndicesToChange = new List<int>();

        switch (_patternNo) {   // !!! 매우 중**요 !!!

            case 0: // 플렌의 의무 (318)
                // Top-left corners of every 2x2 block, covering columns 0 to 4 of rows 0 to 3. One
                // corner is drawn and its block is queued; for example, corner 8 gives 8, 9, 14,
                // 15.
                indices = new int[] { 0, 1, 2, 3, 4, 6, 7, 8, 9, 10, 12, 13, 14, 15, 16, 18, 19, 20, 21, 22 };
                twiceIndices = new int[4];
                twiceIndices[0] = RandLib.Shuffle(indices, indices.Length, 1, 4)[0];
                twiceIndices[1] = twiceIndices[0] + 1;
                twiceIndices[2] = twiceIndices[0] + 6;
                twiceIndices[3] = twiceIndices[0] + 7;

                AddParamToList(twiceIndices, _toElement, _isToLv2);
                break;

            case 1: // "셰이프의 특기 (318)"
                // Three rounds draw 8 positions each for elements 1, 2 and 3. ArrayLib.Substract
                // removes each draw from the pool, so no position is reused. The 6 positions left
                // over become element 6 (8 + 8 + 8 + 6 = 30).
                onceIndices = new int[] { 1, 2, 3 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                for (int j = 0; j < onceIndices.Length; j++) {
                    twiceIndices = RandLib.Shuffle(indices, indices.Length, 8, 4);

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    AddParamToList(twiceIndices, onceIndices[j]);
                }

                AddParamToList(indices, 6);
                break;

            case 2: // 19번 유닛 리메이크 용 (23.08.25 수정)
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                // 15 random positions become element 4, and the other 15 become element 5.
                twiceIndices = RandLib.Shuffle(indices, indices.Length, 15, 4);

                indices = ArrayLib.Substract<int>(indices, twiceIndices);

                AddParamToList(twiceIndices, 4);

                AddParamToList(indices, 5);
                break;

            case 3: // 제지의 연금 (323)
                // Fixed layout covering every cell of columns 0 to 2, matching the CheckCanUse
                // test for pattern 3.
                AddParamToList(new int[] { 0, 2, 18, 24, 25 }, 3);
                AddParamToList(new int[] { 1, 6, 8, 12, 19, 26 }, 6);
                AddParamToList(new int[] { 7, 13, 14, 20 }, 2);
                break;

            case 4: // 제지의 연금2 (323)
                // The same idea on columns 3 to 5.
                AddParamToList(new int[] { 3, 5, 23, 28, 29 }, 1);
                AddParamToList(new int[] { 4, 9, 11, 17, 22, 27 }, 6);
                AddParamToList(new int[] { 10, 15, 16, 21 }, 2);
                break;

            case 5: // 플렌의 의무 Lv2 (318)
                // Union of patterns 3 and 4 over the whole board, with both element-6 groups
                // raised to Lv2.
                AddParamToList(new int[] { 0, 2, 18, 24, 25 }, 3);
                AddParamToList(new int[] { 1, 6, 8, 12, 19, 26 }, 6, true);
                AddParamToList(new int[] { 7, 13, 14, 20 }, 2);

                AddParamToList(new int[] { 3, 5, 23, 28, 29 }, 1);
                AddParamToList(new int[] { 4, 9, 11, 17, 22, 27 }, 6, true);
                AddParamToList(new int[] { 10, 15, 16, 21 }, 2);
                break;

            case 6: // 클라잉의 심술 (340)
                // Queues the owner's column. Nothing is queued when there is no owner or its _team
                // is outside 0 to 5. Example: _team 4 queues 4, 10, 16, 22, 28.
                if (_defaultPlayerMonsterInstance != null) {
                    index = _defaultPlayerMonsterInstance._team;
                }

                if (index > -1 && index < 6) {
                    AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);
                }
                break;

            case 7: // 지박령 (343)
                // Picks a random row and queues each of its six cells as its own group, so the
                // apply loop calls SkillChangeElement six times. Example: row 2 gives 12 to 17.
                int randVal = RandLib.Range(0, 5, 4);

                for (int i = 0; i < 6; i++) {
                    AddParamToList(new int[] { i + randVal * 6 }, _toElement, _isToLv2);
                }
                break;

            case 8: // 클라잉의 심술 리메이크 / 23.02.09 스킬 리메이크 (셰린특기)
                // Uses column 0 when there is no helper, otherwise column 0 or 5 at random.
                if (Labyrinth.playerHelper == null) {
                    index = 0;
                } else {
                    index = RandLib.Rand(new int[] { 0, 5 });
                }
                AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);
                break;

            case 9: // 예비 15번 - 젬 소환 (24.02.28)
                // Five rounds of 6 positions for elements 1 to 5 cover all 30 cells and leave the
                // pool empty.
                onceIndices = new int[] { 1, 2, 3, 4, 5 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                for (int j = 0; j < onceIndices.Length; j++) {
                    twiceIndices = RandLib.Shuffle(indices, indices.Length, 6, 4);

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    AddParamToList(twiceIndices, onceIndices[j], _isToLv2);
                }
                break;

            /*
              무작위 변경 스킬 리메이크 시 다른 종류의 도형 변경 스킬에서 이미 변경된 도형을 중첩 변경하지 않도록 리메이크 (23.01.27)
            */
            case 10: // 돌발 소동 & 법칙 무시 (345) 
                onceIndices = new int[] { 1, 2, 3, 4, 5, 6 };
                // The element order is shuffled, so the first batches do not always get the same
                // element. The pool is every gem not flagged cannotBeErased, taken over the whole
                // puzzleGems array.
                onceIndices = RandLib.Shuffle(onceIndices, onceIndices.Length, onceIndices.Length, 4);

                toLv2Available = new List<int>();

                for (int g = 0; g < Puzzle.protectedInstance.puzzleGems.Length; g++) {
                    if (Puzzle.protectedInstance.puzzleGems[g].cannotBeErased.isFalse) {
                        toLv2Available.Add(g);
                    }
                }

                for (int i = 0; i < onceIndices.Length; i++) {
                    if (toLv2Available.Count > 0) {
                        // Each element draws a batch of 3 from the pool, and those gems are
                        // removed from it. With 30 erasable gems, that changes 18, and the loop
                        // stops early only if the pool runs dry.
                        twiceIndices = RandLib.Shuffle(toLv2Available, 3, 4);

                        // 젬 인덱스 중첩 배제
                        for (int j = 0; j < twiceIndices.Length; j++) {
                            toLv2Available.Remove(twiceIndices[j]);
                        }

                        AddParamToList(twiceIndices, onceIndices[i], _isToLv2);
                    } else {
                        break;
                    }
                }

                // 남은 젬은 임의의 속성으로 변경
                if (toLv2Available.Count > 0) {
                    for (int h = 0; h < toLv2Available.Count; h++) {
                        // Each leftover erasable gem becomes its own group with a random element
                        // from onceIndices. Example: with 30 erasable gems, 12 gems end up here.
                        AddParamToList(new int[] { toLv2Available[h] }, RandLib.Rand(onceIndices), _isToLv2);
                    }

                    toLv2Available.Clear();
                }

                break;

            case 11: // 돌발 소동 & 법칙 무시 리메이크 / 21.04.15 (패턴 1 - 선의 의지와 법칙 무시)
                onceIndices = new int[] { 1, 2, 3, 4, 5 };
                // Works like pattern 10 with elements 1 to 5 and batches of 4, so up to 20 gems
                // change. Erasable gems left over keep their element, and the final Clear only
                // empties the local pool.
                onceIndices = RandLib.Shuffle(onceIndices, onceIndices.Length, onceIndices.Length, 4);

                toLv2Available = new List<int>();

                for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse) {
                        toLv2Available.Add(i);
                    }
                }

                for (int i = 0; i < onceIndices.Length; i++) {
                    if (toLv2Available.Count > 0) {
                        twiceIndices = RandLib.Shuffle(toLv2Available, 4, 4);

                        // 젬 인덱스 중첩 배제
                        for (int j = 0; j < twiceIndices.Length; j++) {
                            toLv2Available.Remove(twiceIndices[j]);
                        }

                        AddParamToList(twiceIndices, onceIndices[i], _isToLv2);
                    } else {
                        break;
                    }
                }

                // 남은 젬은 임의 위치 유지
                if (toLv2Available.Count > 0) {
                    toLv2Available.Clear();
                }

                break;

            case 12: // 연쇄 파괴 (348)
                // Splits erasable gems into those holding neither element 1 nor 6 and those
                // already holding one of them.
                onceIndices = new int[] { 1, 6 };
                List<int> notSamePos = new List<int>();
                List<int> sameElmPos = new List<int>();
                for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse) {
                        if (Array.IndexOf(onceIndices, Puzzle.protectedInstance.puzzleGems[i].element) == -1) {
                            notSamePos.Add(i);
                        } else {
                            sameElmPos.Add(i);
                        }
                    }
                }

                for (int i = 0; i < onceIndices.Length; i++) {
                    // Each element gets up to 5 gems. It draws first from the other-element pool
                    // and tops up from the same-element pool when that runs short. Example: with 7
                    // other-element gems, element 1 gets five of them, then element 6 gets the
                    // last 2 plus 3 from the same-element pool.
                    int twiceIndicesCount = 5;  // 짜여진 배열, 이름 참조 바람

                    if (notSamePos.Count > 0 || sameElmPos.Count > 0) {
                        if (notSamePos.Count > 0) {
                            twiceIndices = RandLib.Shuffle(notSamePos, notSamePos.Count < twiceIndicesCount ? notSamePos.Count : twiceIndicesCount, 4);

                            // 젬 인덱스 중첩 배제
                            for (int j = 0; j < twiceIndices.Length; j++) {
                                notSamePos.Remove(twiceIndices[j]);
                            }

                            AddParamToList(twiceIndices, onceIndices[i], _isToLv2);

                            twiceIndicesCount -= twiceIndices.Length;
                        }

                        if (twiceIndicesCount > 0 && sameElmPos.Count > 0) {
                            twiceIndices = RandLib.Shuffle(sameElmPos, sameElmPos.Count < twiceIndicesCount ? sameElmPos.Count : twiceIndicesCount, 4);

                            // 젬 인덱스 중첩 배제
                            for (int j = 0; j < twiceIndices.Length; j++) {
                                sameElmPos.Remove(twiceIndices[j]);
                            }

                            AddParamToList(twiceIndices, onceIndices[i], _isToLv2);
                        }
                    } else {
                        break;
                    }
                }

                if (notSamePos.Count > 0) {
                    notSamePos.Clear();
                }

                if (sameElmPos.Count > 0) {
                    sameElmPos.Clear();
                }
                break;

            case 13: // 연쇄 회복 (356)
                // Elements 1, 2, 3 and 6 in shuffled order each take 3 erasable gems. Element 2 is
                // always raised to Lv2, whatever _isToLv2 says.
                onceIndices = new int[] { 1, 2, 3, 6 };
                onceIndices = RandLib.Shuffle(onceIndices, onceIndices.Length, onceIndices.Length, 4);

                toLv2Available = new List<int>();

                for (int g = 0; g < Puzzle.protectedInstance.puzzleGems.Length; g++) {
                    if (Puzzle.protectedInstance.puzzleGems[g].cannotBeErased.isFalse) {
                        toLv2Available.Add(g);
                    }
                }

                for (int i = 0; i < onceIndices.Length; i++) {
                    if (toLv2Available.Count > 0) {
                        twiceIndices = RandLib.Shuffle(toLv2Available, 3, 4);

                        // 젬 인덱스 중첩 배제
                        for (int j = 0; j < twiceIndices.Length; j++) {
                            toLv2Available.Remove(twiceIndices[j]);
                        }

                        if (onceIndices[i] == 2) {
                            AddParamToList(twiceIndices, onceIndices[i], true);
                        } else {
                            AddParamToList(twiceIndices, onceIndices[i], _isToLv2);
                        }
                    } else {
                        break;
                    }
                }

                if (toLv2Available.Count > 0) {
                    // Weighted table for leftover gems: element 2 fills 6 of the 15 entries and
                    // elements 1, 3 and 6 fill 3 each. Each leftover gem becomes its own group; an
                    // element-2 result is always Lv2.
                    int[] onceIndicesPick13 = { 1, 1, 1, 2, 2, 2, 2, 2, 2, 3, 3, 3, 6, 6, 6 };

                    for (int g = 0; g < toLv2Available.Count; g++) {
                        int index2 = RandLib.Rand(onceIndicesPick13);

                        if (index2 == 2) {
                            AddParamToList(new int[] { toLv2Available[g] }, index2, true);
                        } else {
                            AddParamToList(new int[] { toLv2Available[g] }, index2, _isToLv2);
                        }
                    }

                    toLv2Available.Clear();
                }
                break;

            case 14: // 개화 / 월화수목금금금 (386, 380)
                // Two rounds of 15 give half the board to element 5 and the other half to element
                // 6.
                onceIndices = new int[] { 5, 6 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                for (int j = 0; j < onceIndices.Length; j++) {
                    twiceIndices = RandLib.Shuffle(indices, indices.Length, 15, 4);

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    AddParamToList(twiceIndices, onceIndices[j]);
                }
                break;

            case 15: // 수풀괴수 (394)
                // A single round sends 10 erasable gems to element 4 and removes them from the
                // pool.
                onceIndices = new int[] { 4 };
                onceIndices = RandLib.Shuffle(onceIndices, onceIndices.Length, onceIndices.Length, 4);

                for (int g = 0; g < Puzzle.protectedInstance.puzzleGems.Length; g++) {
                    if (Puzzle.protectedInstance.puzzleGems[g].cannotBeErased.isFalse) {
                        tmpIndicesToChange.Add(g);
                    }
                }

                for (int i = 0; i < onceIndices.Length; i++) {
                    if (tmpIndicesToChange.Count > 0) {
                        twiceIndices = RandLib.Shuffle(tmpIndicesToChange, 10, 4);

                        // 젬 인덱스 중첩 배제
                        for (int j = 0; j < twiceIndices.Length; j++) {
                            tmpIndicesToChange.Remove(twiceIndices[j]);
                        }

                        if (onceIndices[i] == 2) {
                            AddParamToList(twiceIndices, onceIndices[i], true);
                        } else {
                            AddParamToList(twiceIndices, onceIndices[i], _isToLv2);
                        }
                    } else {
                        break;
                    }
                }

                if (tmpIndicesToChange.Count > 0) {
                    // Each leftover erasable gem gets element 4 or 6 from a table holding five of
                    // each.
                    int[] onceIndicesPick15 = { 4, 4, 4, 4, 4, 6, 6, 6, 6, 6 };
                    for (int g = 0; g < tmpIndicesToChange.Count; g++) {
                        int index2 = RandLib.Rand(onceIndicesPick15);

                        if (index2 == 2) {
                            AddParamToList(new int[] { tmpIndicesToChange[g] }, index2, true);
                        } else {
                            AddParamToList(new int[] { tmpIndicesToChange[g] }, index2, _isToLv2);
                        }
                    }

                    tmpIndicesToChange.Clear();
                }
                break;

            case 16: // 오렌지의 변화 (412)
                // Counts team members per element in recorderStand. Each distinct element is kept
                // once in elementsInTeam, in first-seen order, and null slots in
                // LevelPlayerMonster are skipped.
                List<int> elementsInTeam = new List<int>();
                onceIndices = new int[] { };
                indices = new int[30];
                Dictionary<int, int> recorderStand = new Dictionary<int, int>();

                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i] != null) {
                        if (recorderStand.ContainsKey(Labyrinth.LevelPlayerMonster[i].mData.mElement)) {
                            recorderStand[Labyrinth.LevelPlayerMonster[i].mData.mElement] += 1;
                        } else {
                            recorderStand.Add(Labyrinth.LevelPlayerMonster[i].mData.mElement, 1);
                            elementsInTeam.Add(Labyrinth.LevelPlayerMonster[i].mData.mElement);
                        }
                    }
                }

                int alwaysChangeNum = 30;

                onceIndices = elementsInTeam.ToArray();

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                for (int j = 0; j < onceIndices.Length; j++) {
                    // Each element's share of the 30 cells is proportional to its monster count
                    // and truncated by the int cast. Example: elements 1, 2, 3, 3 give counts 1,
                    // 1, 2 of 4, so 7, 7 and 15 cells, 29 in all.
                    int twiceIndicesNum = (int)(30 * (((float)recorderStand[onceIndices[j]]) / ((float)recorderStand.Select(p => p.Value).Sum())));

                    twiceIndices = RandLib.Shuffle(indices, indices.Length, twiceIndicesNum, 4);

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    AddParamToList(twiceIndices, onceIndices[j], _isToLv2);
                    alwaysChangeNum -= twiceIndicesNum;
                }

                // 반올림 처리로 남는 젬의 랜덤한 지정변경.
                if (alwaysChangeNum > 0) {
                    // The cells lost to truncation (1 in the example) go to one element picked at
                    // random from elementsInTeam.
                    int twiceIndicesNum = alwaysChangeNum;

                    twiceIndices = RandLib.Shuffle(indices, indices.Length, twiceIndicesNum, 4);

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    AddParamToList(twiceIndices, onceIndices[RandLib.Range(0, onceIndices.Length, 4)], _isToLv2);
                }
                break;

            case 17: // 개화 리메이크 (386)
                // Three rounds of 10 for elements 1, 4 and 6 cover the whole board.
                onceIndices = new int[] { 1, 4, 6 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                for (int j = 0; j < onceIndices.Length; j++) {
                    twiceIndices = RandLib.Shuffle(indices, indices.Length, 10, 4);

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    AddParamToList(twiceIndices, onceIndices[j], _isToLv2);
                }
                break;

            case 18: // 마나의 균형 (418)
                // Patterns 18 to 20 shuffle all 30 positions, then move every gem that already
                // holds a favoured element to the back of the order (element 1 here, 2 in pattern
                // 19, 3 in pattern 20). The first three positions go to element 1, the next three
                // to 2 and the next three to 3. Gems of the favoured element are therefore picked
                // only when too few others exist, and the favoured element's group is made Lv2.
                onceIndices = new int[] { 1, 2, 3 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                indices = RandLib.Shuffle(indices, indices.Length, 30, 4);
                tmpIndicesToChange = indices.ToList();

                for (int i = 0; i < 30; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].element == 1) {
                        // Remove followed by Add moves the gem to the end of the list. Gems moved
                        // this way end up in ascending index order behind the shuffled rest.
                        tmpIndicesToChange.Remove(i);
                        tmpIndicesToChange.Add(i);
                    }
                }
                indices = tmpIndicesToChange.ToArray();

                for (int j = 0; j < onceIndices.Length; j++) {
                    AddParamToList(new int[] { indices[0], indices[1], indices[2] }, onceIndices[j], onceIndices[j] == 1);

                    // Removing the three used positions keeps indices[0] to indices[2] pointing at
                    // the next unused ones.
                    indices = ArrayLib.Substract<int>(indices, new int[] { indices[0], indices[1], indices[2] });
                }
                break;

            case 19: // 지식의 균형 (418)
                // Same as pattern 18, with element 2 favoured and made Lv2.
                onceIndices = new int[] { 1, 2, 3 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                indices = RandLib.Shuffle(indices, indices.Length, 30, 4);
                tmpIndicesToChange = indices.ToList();

                for (int i = 0; i < 30; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].element == 2) {
                        tmpIndicesToChange.Remove(i);
                        tmpIndicesToChange.Add(i);
                    }
                }
                indices = tmpIndicesToChange.ToArray();

                for (int j = 0; j < onceIndices.Length; j++) {
                    AddParamToList(new int[] { indices[0], indices[1], indices[2] }, onceIndices[j], onceIndices[j] == 2);

                    indices = ArrayLib.Substract<int>(indices, new int[] { indices[0], indices[1], indices[2] });
                }
                break;

            case 20: // 체력의 균형 (418)
                // Same as pattern 18, with element 3 favoured and made Lv2.
                onceIndices = new int[] { 1, 2, 3 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                indices = RandLib.Shuffle(indices, indices.Length, 30, 4);
                tmpIndicesToChange = indices.ToList();

                for (int i = 0; i < 30; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].element == 3) {
                        tmpIndicesToChange.Remove(i);
                        tmpIndicesToChange.Add(i);
                    }
                }
                indices = tmpIndicesToChange.ToArray();

                for (int j = 0; j < onceIndices.Length; j++) {
                    AddParamToList(new int[] { indices[0], indices[1], indices[2] }, onceIndices[j], onceIndices[j] == 3);

                    indices = ArrayLib.Substract<int>(indices, new int[] { indices[0], indices[1], indices[2] });
                }
                break;

            case 21: // 열쇠의 비밀 (431)
                // Patterns 21 to 23 first push element-6 gems to the back, then push gems of
                // elements 1, 2 and 3 behind them. Picks therefore come from other elements first,
                // then element 6, then elements 1 to 3.
                onceIndices = new int[] { 1, 2, 3 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                indices = RandLib.Shuffle(indices, indices.Length, 30, 4);
                tmpIndicesToChange = indices.ToList();

                for (int i = 0; i < 30; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].element == 6) {
                        tmpIndicesToChange.Remove(i);
                        tmpIndicesToChange.Add(i);
                    }
                }

                // The i-- re-reads the slot that a moved gem vacated, because the next entry
                // shifts into it. Once only element 1 to 3 gems remain from i onwards, moving them
                // would cycle endlessly, so countUnusual stops the moves after 31 and the loop
                // ends. The three groups then go to elements 1, 2 and 3; element 1's group is Lv2
                // here, element 2's in pattern 22 and element 3's in pattern 23.
                int countUnusual = 0;

                for (int i = 0; i < 30; i++) {
                    if (countUnusual <= 30) {
                        if (Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 1 || Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 2 || Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 3) {
                            int tmpIndices = tmpIndicesToChange[i];

                            tmpIndicesToChange.Remove(tmpIndices);
                            tmpIndicesToChange.Add(tmpIndices);
                            i--;
                            countUnusual++;
                        }
                    }
                }

                indices = tmpIndicesToChange.ToArray();

                for (int j = 0; j < onceIndices.Length; j++) {
                    AddParamToList(new int[] { indices[0], indices[1], indices[2] }, onceIndices[j], onceIndices[j] == 1);

                    indices = ArrayLib.Substract<int>(indices, new int[] { indices[0], indices[1], indices[2] });
                }
                break;

            case 22: // 무지의 지혜 (436)
                // Same ordering as pattern 21; the element-2 group is Lv2.
                onceIndices = new int[] { 1, 2, 3 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                indices = RandLib.Shuffle(indices, indices.Length, 30, 4);
                tmpIndicesToChange = indices.ToList();

                for (int i = 0; i < 30; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].element == 6) {
                        tmpIndicesToChange.Remove(i);
                        tmpIndicesToChange.Add(i);
                    }
                }

                int countUnusual2 = 0;

                for (int i = 0; i < 30; i++) {
                    if (countUnusual2 <= 30) {
                        if (Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 1 || Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 2 || Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 3) {
                            int tmpIndices = tmpIndicesToChange[i];

                            tmpIndicesToChange.Remove(tmpIndices);
                            tmpIndicesToChange.Add(tmpIndices);
                            i--;
                            countUnusual2++;
                        }
                    }
                }

                indices = tmpIndicesToChange.ToArray();

                for (int j = 0; j < onceIndices.Length; j++) {
                    AddParamToList(new int[] { indices[0], indices[1], indices[2] }, onceIndices[j], onceIndices[j] == 2);

                    indices = ArrayLib.Substract<int>(indices, new int[] { indices[0], indices[1], indices[2] });
                }
                break;

            case 23: // 격조의 예술 (439)
                // Same ordering as pattern 21; the element-3 group is Lv2.
                onceIndices = new int[] { 1, 2, 3 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                indices = RandLib.Shuffle(indices, indices.Length, 30, 4);
                tmpIndicesToChange = indices.ToList();

                for (int i = 0; i < 30; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].element == 6) {
                        tmpIndicesToChange.Remove(i);
                        tmpIndicesToChange.Add(i);
                    }
                }

                int countUnusual3 = 0;

                for (int i = 0; i < 30; i++) {
                    if (countUnusual3 <= 30) {
                        if (Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 1 || Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 2 || Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 3) {
                            int tmpIndices = tmpIndicesToChange[i];

                            tmpIndicesToChange.Remove(tmpIndices);
                            tmpIndicesToChange.Add(tmpIndices);
                            i--;
                            countUnusual3++;
                        }
                    }
                }

                indices = tmpIndicesToChange.ToArray();

                for (int j = 0; j < onceIndices.Length; j++) {
                    AddParamToList(new int[] { indices[0], indices[1], indices[2] }, onceIndices[j], onceIndices[j] == 3);

                    indices = ArrayLib.Substract<int>(indices, new int[] { indices[0], indices[1], indices[2] });
                }
                break;

            case 24: // 어둠의 대리석 (446, 451 변경시 Ako정보 뜨는 곳에도 수치 변경 필요)
                // Elements 1 to 5 take 3 random positions each, 15 in all. Each of the 15
                // remaining positions then gets a random element from 1 to 5 as its own group.
                // Every group carries _toRaceSingle as its race.
                onceIndices = new int[] { 1, 2, 3, 4, 5 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                for (int j = 0; j < onceIndices.Length; j++) {
                    twiceIndices = RandLib.Shuffle(indices, indices.Length, 3, 4);

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    AddParamToList(twiceIndices, onceIndices[j], _isToLv2, _toRaceSingle);
                }

                for (int i = 0; i < indices.Length; i++) {
                    AddParamToList(new int[] { indices[i] }, onceIndices[RandLib.Range(0, onceIndices.Length, 4)], _isToLv2, _toRaceSingle);
                }

                break;

            case 25: // "약자의 기도 (454)
                // Elements 2, 3 and 5 take 8 positions each and element 6 takes 6, 30 in all, and
                // every group is Lv2.
                onceIndices = new int[] { 2, 3, 5, 6 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                for (int j = 0; j < onceIndices.Length; j++) {
                    twiceIndices = RandLib.Shuffle(indices, indices.Length, (onceIndices[j] == 6 ? 6 : 8), 4);

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    AddParamToList(twiceIndices, onceIndices[j], true);
                }
                break;

            case 26: // 문에 걸린 암흑 (460)
                // Deferred: nothing changes now. EndWholeRoundFunc makes the change at the end of
                // a round in which the player moved, and _activating lets Save and Load keep the
                // subscription.
                _activating = true;
                SkillInstance.endWholeRoundEvent += new VoidDelegate(EndWholeRoundFunc);
                break;

            /**
              * 이능: 들불(동일한 색상의 횡으로 탐색 할 때)
              * 스킬지휘자 특기: 스킬로 속성(타입) 변경 시 변경 이후 주변 7칸 안의 불 젬 및 빛 젬을(밤의 연인, 루벤의 성부결 1회, 어둠의 미궁 3회) (460)
              * *** 리메이크 사항 ***
              * 1. 모두 스킬 종료 시 변경 (기믹 스킬은 스킬 종료 시점이 스킬 자체가 종료되는 시점이 아님)
              * 2. 셰린의 특기 적용 확인 
              * 두 번째 본진 몬스터 상단에 있는 몬스터, 본진 행과 붙어있는 몬스터까지 변경. ( A ▰ ) 
            */
            case 27:
                // Queues the owner's column. It then queues the columns of the monsters directly
                // after and before it in LevelPlayerMonster when their element is 1 or their race
                // is 3.
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i] == _defaultPlayerMonsterInstance) {
                        index = _defaultPlayerMonsterInstance._team;
                        AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);

                        if (i + 1 < Labyrinth.LevelPlayerMonster.Count && Labyrinth.LevelPlayerMonster[i + 1] != null) {
                            if (Labyrinth.LevelPlayerMonster[i + 1].mData.mElement == 1 || Labyrinth.LevelPlayerMonster[i + 1].mData.race == 3) {
                                index = Labyrinth.LevelPlayerMonster[i + 1]._team;

                                AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);
                            }
                        }

                        if (i - 1 >= 0 && Labyrinth.LevelPlayerMonster[i - 1] != null) {
                            if (Labyrinth.LevelPlayerMonster[i - 1].mData.mElement == 1 || Labyrinth.LevelPlayerMonster[i - 1].mData.race == 3) {
                                index = Labyrinth.LevelPlayerMonster[i - 1]._team;

                                AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);
                            }
                        }
                    }
                }

                if (_defaultPlayerMonsterInstance != null) {
                    index = _defaultPlayerMonsterInstance._team;
                }

                // The change sound plays here as well as at the start of Activate.
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true);

                // Applies the queue at once. Queued cells are narrowed by GetPuzzleGemIndex; cells
                // in rows 0, 2 and 4 become element 1 and cells in rows 1 and 3 become element 6,
                // keeping each group's Lv2 flag, while _toElements and _toRace go unused. Example:
                // column 2 gives 2, 14, 26 to element 1 and 8, 20 to element 6.
                for (int i = 0; i < _amendGemIndicesList.Count; i++) {
                    OBDEZA.MIntArray tmp = GetPuzzleGemIndex();

                    if (tmp != null && tmp.Length > 0) {
                        tmp = ArraySetLib.Intersection(tmp, _amendGemIndicesList[i]);
                    }

                    OBDEZA.MIntArray tmpToFire = new OBDEZA.MIntArray(tmp.ToIntArray().Where((int gemPos) => {
                        return (gemPos >= 0 && gemPos <= 5) || (gemPos >= 12 && gemPos <= 17) || (gemPos >= 24 && gemPos <= 29);
                    }).ToArray());     // 1 : 불

                    OBDEZA.MIntArray tmpToLight = new OBDEZA.MIntArray(tmp.ToIntArray().Where((int gemPos) => {
                        return (gemPos >= 6 && gemPos <= 11) || (gemPos >= 18 && gemPos <= 23);
                    }).ToArray());    // 6 : 빛

                    if (tmpToFire != null && tmpToFire.Length > 0) {
                        Puzzle.SkillChangeElement(tmpToFire, new OBDEZA.MIntParam(1), _toLv2s[i], tmpToFire.Length, 4);
                    }

                    if (tmpToLight != null && tmpToLight.Length > 0) {
                        Puzzle.SkillChangeElement(tmpToLight, new OBDEZA.MIntParam(6), _toLv2s[i], tmpToLight.Length, 4);
                    }
                }

                // The queue is cleared inside the case, so the shared apply loop after the switch
                // finds nothing and does not change these cells again.
                _amendGemIndicesList.Clear();
                _toElements.Clear();
                _toLv2s.Clear();
                _toRace.Clear();
                break;

            case 28: // 카인트 / 검은 새 (273)
                // Column 5 takes the helper's element and column 0 takes the leader's element.
                // Each column is skipped when that monster is absent.
                if (Labyrinth.playerHelper != null) {
                    index = 5;

                    AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, Labyrinth.playerHelper.mData.mElement, _isToLv2);
                }

                if (Labyrinth.playerLeader != null) {
                    index = 0;

                    AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, Labyrinth.playerLeader.mData.mElement, _isToLv2);
                }
                break;

            case 29: // 쿨발라 몬스터 배치 / 23.01.27 리메이크 (쿨발라)
                // Collects the columns of race-8 monsters; with none, the pattern changes nothing.
                List<int> stoneMonsterPos = new List<int>();

                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i].mData.race == 8) {
                        stoneMonsterPos.Add(Labyrinth.LevelPlayerMonster[i]._team);
                    }
                }

                if (stoneMonsterPos.Count == 0) {
                    break;
                }

                // Up to two columns are used as they are. With more, RandLib.Rand2Num picks which
                // entries of stoneMonsterPos are used.
                if (stoneMonsterPos.Count <= 2) {
                    for (int i = 0; i < stoneMonsterPos.Count; i++) {
                        index = stoneMonsterPos[i];

                        AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);
                    }
                } else {
                    int[] randStoneMonsterPos = RandLib.Rand2Num(0, stoneMonsterPos.Count, 4);

                    for (int i = 0; i < randStoneMonsterPos.Length; i++) {
                        index = stoneMonsterPos[randStoneMonsterPos[i]];

                        AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);
                    }
                }
                break;

            case 30: // 전수 및 꼬임 조정 (21.12.23 8차 픽스 리메이크) / 꼬인 실타래(127) 
                // For each monster whose element equals _toElement, every gem in its column that
                // is not element 6 is gathered. All of them are queued as one group.
                List<int> toLv2ListPick = new List<int>();

                for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++) {
                    if (Labyrinth.LevelPlayerMonster[j].mData.mElement == _toElement) {
                        for (int k = 0; k < 5; k++) {
                            if (Puzzle.protectedInstance.puzzleGems[k * 6 + Labyrinth.LevelPlayerMonster[j]._team].element != 6) {
                                toLv2ListPick.Add(k * 6 + Labyrinth.LevelPlayerMonster[j]._team);
                            }
                        }
                    }
                }

                // An empty pick queues nothing. A monster counted twice would add its cells twice
                // to the same group.
                if (toLv2ListPick.Count != 0) {
                    AddParamToList(toLv2ListPick.ToArray(), _toElement, _isToLv2);
                }
                
                break;

            case 31: // "슬라임의 성장 (317)"
                // Deferred like pattern 26. EndWholeRoundFunc later rewrites the last six gems.
                _activating = true;
                SkillInstance.endWholeRoundEvent += new VoidDelegate(EndWholeRoundFunc);
                break;

            case 32: // 코드 기타리스트: 타타치치치체루코 (390)
                onceIndices = new int[] { 4, 5 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                bool exist32 = false;

                // If any battle-zone enemy has mType 1, 2 or 5, both groups get race 8; otherwise
                // their race is 0. Both groups are 15 random positions, for elements 4 and 5, and
                // neither is Lv2.
                for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count(); i++) {
                    EnemyInstance ei = Labyrinth.BattleZoneEnemy[i];

                    if (ei.mData.mType == 1 || ei.mData.mType == 2 || ei.mData.mType == 5) {
                        exist32 = true;
                    }
                }

                for (int j = 0; j < onceIndices.Length; j++) {
                    twiceIndices = RandLib.Shuffle(indices, indices.Length, 15, 4);

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    AddParamToList(twiceIndices, onceIndices[j], false, exist32 ? 8 : 0);
                }
                break;

            case 33: // 특이점(392) - 기존 젬 확율 유지
                // Rebuilds the board from three elements: _toElement plus two others. The others
                // come first from team elements different from _toElement.
                monsters = SkillInstance.GetPlayerMonstersByType(PlayerMonsterGetType.WHOLE_TEAM);

                List<int> recordElement = new List<int>();

                for (int i = 0; i < monsters.Length; i++) {
                    if (monsters[i].mData.mElement != _toElement && !recordElement.Contains(monsters[i].mData.mElement)) {
                        recordElement.Add(monsters[i].mData.mElement);
                    }
                }

                // Missing elements are drawn from UnityEngine.Random.Range(1, 6). Its int overload
                // excludes the maximum, so draws run from 1 to 5.
                while (recordElement.Count < 2) {
                    int rndProbab = UnityEngine.Random.Range(1, 6);

                    if (rndProbab != _toElement && !recordElement.Contains(rndProbab)) {
                        recordElement.Add(rndProbab);
                    }
                }

                // Surplus elements are removed at a random index starting from 1, so the first
                // recorded element always stays.
                while (recordElement.Count > 2) {
                    int rndRemove = UnityEngine.Random.Range(1, recordElement.Count);

                    recordElement.RemoveAt(rndRemove);
                }

                onceIndices = new int[] { _toElement, recordElement[0], recordElement[1] };

                // Sets each of the 30 cells at once, with one SkillChangeElement call per cell, to
                // one of the three elements at random. These changes do not pass through the queue
                // or its GetPuzzleGemIndex filter.
                for (int i = 0; i < 30; i++) {
                    int automatic = onceIndices[UnityEngine.Random.Range(0, onceIndices.Length)];

                    Puzzle.SkillChangeElement(new int[] { i }, automatic, false, 1, 4);
                }
                break;

            case 34: // 마레 세타의 흐름(501) (저주받은 최후의 방) 추가
                // Packs the owner's element gems into the lowest positions, in row-major order, by
                // swapping. thetafloach is the next front slot; a matching gem at i swaps elements
                // with that slot, or simply claims it when it is already there. Example: matches
                // at 0, 4 and 9 leave 0 in place, swap 4 with 1 and 9 with 2.
                monsters = SkillInstance.GetPlayerMonstersByType(PlayerMonsterGetType.SELF, null, playerMonster, GetPlayersOption.None, null);

                int thetafloach = 0;

                for (int i = 0; i < 30; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].element == monsters[0].mData.mElement) {
                        if (thetafloach != i) {
                            // The swap writes the slot's old element into the gem first, then the
                            // owner's element into the slot. The slot was scanned earlier and did
                            // not match, so its old element is never the owner's.
                            Puzzle.SkillChangeElement(new int[]{i}, Puzzle.protectedInstance.puzzleGems[thetafloach].element, false, 1, 4);
                            Puzzle.SkillChangeElement(new int[]{thetafloach}, monsters[0].mData.mElement, false, 1, 4);

                            thetafloach++;
                        } else {
                            thetafloach++;
                        }
                    }
                }
                break;

            case 35: // 베르누이(470) (빛의 미궁) 추가
                // Elements 2, 3 and 5 each take three positions at Lv2. Gems holding none of these
                // elements are picked first; the ordering and the countUnusual cap work as in
                // pattern 21.
                onceIndices = new int[] { 2, 3, 5 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                indices = RandLib.Shuffle(indices, indices.Length, 30, 4);
                tmpIndicesToChange = indices.ToList();

                countUnusual = 0;

                for (int i = 0; i < 30; i++) {
                    if (countUnusual <= 30) {
                        if (Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 2 || Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 3 || Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 5) {
                            int tmpIndices = tmpIndicesToChange[i];

                            tmpIndicesToChange.Remove(tmpIndices);
                            tmpIndicesToChange.Add(tmpIndices);
                            i--;
                            countUnusual++;
                        }
                    }
                }

                indices = tmpIndicesToChange.ToArray();

                for (int j = 0; j < onceIndices.Length; j++) {
                    AddParamToList(new int[] { indices[0], indices[1], indices[2] }, onceIndices[j], true);

                    indices = ArrayLib.Substract<int>(indices, new int[] { indices[0], indices[1], indices[2] });
                }
                break;

            case 36: // 불의 가호 (태클) (495)
                onceIndices = new int[] { 1, 2, 3, 4, 5, 6 };
                // The element 1 to 6 counts 6, 3, 6, 6, 6, 3 add up to 30, so the whole board is
                // rewritten.
                int[] spaceDeficiency = { 6, 3, 6, 6, 6, 3 };

                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                for (int j = 0; j < onceIndices.Length; j++) {
                    twiceIndices = RandLib.Shuffle(indices, indices.Length, spaceDeficiency[j], 4);

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    AddParamToList(twiceIndices, onceIndices[j], _isToLv2);
                }
                break;

            case 37: // 운명의 개방 (467)
                // Raises the last 18 gems of puzzleGems straight to Lv2 and redraws them. Their
                // elements stay, nothing is queued and SkillChangeElement is not used. On a 30-gem
                // board this is positions 12 to 29.
                PuzzleGem[] curPuzzleGem = Puzzle.instance.puzzleGems;

                for (int i = curPuzzleGem.Length - 1; i >= curPuzzleGem.Length - 18; i--) {
                    curPuzzleGem[i].gemLv = 2;
                    curPuzzleGem[i].UpdateAppearance(4);
                }
                break;

            case 38: // 데이지의 기지갈량 (1580) - 직전 라운드 생성된 세라핌(죽)의 가호 Lv.2(48) 
                // Uses eligibleColumn as left by the latest CheckCanUse, so CheckCanUse must run
                // first for this pattern. A _toElement of -8 keeps each gem's current element
                // while raising it to Lv2. Each gem goes through the same eligibility test as in
                // CheckCanUse.
                for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {
                    if (eligibleColumn.Contains(i % 6)) {
                        PuzzleGem curGem = Puzzle.protectedInstance.puzzleGems[i];

                        int fixedElement = _toElement;

                        if (fixedElement == -8) {
                            fixedElement = Puzzle.protectedInstance.puzzleGems[i].element;
                        }

                        if (curGem.cannotBeChangedBySkill.isFalse) {
                            if (curGem.gemLv != 2 && _toElement <= 0 || (_toElement > 0 && (curGem.gemLv != 2 || curGem.element != _toElement))) {    // 목표 젬이 속성을 지니며 Lv2일 경우 변경 시도 시 규칙 위반.
                                Puzzle.SkillChangeElement(new int[] { i }, fixedElement, true);
                            }
                        }
                    }
                }

                break;

            case 39: // 코스모스를 소망하는 그대에게 (1588) - Lv2 생성
                List<int> alandvalReferee = new List<int>();

                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i].mData.race == 10) {
                        alandvalReferee.Add(Labyrinth.LevelPlayerMonster[i]._team);
                    }
                }

                if (alandvalReferee.Count == 0) {
                    break;
                }

                // Sets gemLv to 2 on every gem in a race-10 column, then applies its current
                // element again with the Lv2 flag.
                for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {
                    if (alandvalReferee.Contains(i % 6)) {
                        Puzzle.protectedInstance.puzzleGems[i].gemLv = 2;

                        Puzzle.SkillChangeElement(new int[]{i}, Puzzle.protectedInstance.puzzleGems[i].element, true);
                    }
                }

                break;

            case 40: // 배드 유머 조크 (1585) - 녹신한 자.
                List<int> badHumoreExp = new List<int>();
                List<int> badHumoreFog = new List<int>();

                // Uses the same column rules as the pattern 40 check, but every gem in the chosen
                // columns is queued. Each becomes element 2 or 6 at Lv2, whatever it already
                // holds.
                for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {
                    switch (Puzzle.protectedInstance.puzzleGems[i].colIndex) {
                        case 2:
                        case 4:
                            if (PlayerData.mCurrentHP == 1) {
                                badHumoreExp.Add(i);
                            }
                            break;

                        case 1:
                        case 3:
                            if (PlayerData.mCurrentHP == 1) {
                                badHumoreFog.Add(i);
                            }
                            break;

                        case 0:
                            badHumoreExp.Add(i);
                            break;

                        case 5:
                            badHumoreFog.Add(i);
                            break;

                        default:
                            break;
                    }
                }

                AddParamToList(badHumoreExp.ToArray(), 2, true);
                AddParamToList(badHumoreFog.ToArray(), 6, true);
                break;

            case 41: // 스킬 젬 파워 스킬 (344) - 시드의 자기 자신의 활성화 (24/07/02 리메이크) - 활성화 된 버그젬(최대 2개 허용)
                onceIndices = new int[] { 1, 2, 3 };
                // Three groups of 10 for elements 1 to 3 cover 30 positions. On a board longer
                // than 30, the pool shifts to 18 to 47, the 30 cells that start 18 positions in.
                spaceDeficiency = new int[] { 10, 10, 10 };

                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;

                    if (Puzzle.protectedInstance.puzzleGems.Length > 30) {
                        indices[i] = i + 18;
                    }
                }

                for (int j = 0; j < onceIndices.Length; j++) {
                    twiceIndices = RandLib.Shuffle(indices, indices.Length, spaceDeficiency[j], 4);

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    AddParamToList(twiceIndices, onceIndices[j], _isToLv2);
                }
                break;

            case 42: // 해님와 달님 / 메비우스의 링(1951)
                // Fixed split of all 30 cells. Element 2 gets column 0, cells 25 and 26, top-row
                // cells 3 to 5 and the rest of column 5 (14 cells). Element 1 gets 1, 7, 13, 19
                // and 9, 15, 21, 27, and element 3 gets 2, 8, 14, 20 and 10, 16, 22, 28.
                int[] equalPick = new int[] { 0, 6, 12, 18, 24, 25, 26, 3, 4, 5, 11, 17, 23, 29 };
                int[] overPick = new int[] { 1, 7, 13, 19, 9, 15, 21, 27 };
                int[] lowPick = new int[] { 2, 8, 14, 20, 10, 16, 22, 28 };
                AddParamToList(equalPick, 2, _isToLv2);
                AddParamToList(overPick, 1, _isToLv2);
                AddParamToList(lowPick, 3, _isToLv2);
                break;

            case 43: // 가속: 버그 체이서 파워 - 변경되는 속성 젬은 무작위
                // Works like pattern 11 with elements 1 to 6. Up to 24 gems change in batches of
                // 4, and gems left over keep their element.
                onceIndices = new int[] { 1, 2, 3, 4, 5, 6 };
                onceIndices = RandLib.Shuffle(onceIndices, onceIndices.Length, onceIndices.Length, 4);

                toLv2Available = new List<int>();

                for (int g = 0; g < Puzzle.protectedInstance.puzzleGems.Length; g++) {
                    if (Puzzle.protectedInstance.puzzleGems[g].cannotBeErased.isFalse) {
                        toLv2Available.Add(g);
                    }
                }

                for (int i = 0; i < onceIndices.Length; i++) {
                    if (toLv2Available.Count > 0) {
                        twiceIndices = RandLib.Shuffle(toLv2Available, 4, 4);

                        // 젬 인덱스 중첩 배제
                        for (int j = 0; j < twiceIndices.Length; j++) {
                            toLv2Available.Remove(twiceIndices[j]);
                        }

                        AddParamToList(twiceIndices, onceIndices[i], _isToLv2);
                    } else {
                        break;
                    }
                }

                // 남은 젬은 기존 배치 확률 유지
                if (toLv2Available.Count > 0) {
                    toLv2Available.Clear();
                }
                break;

            case 44: // 카인트 / 검은 새 / 복수 리메이크 / 2401 (1801) 방덱 추가 / GemStatus 속성변경으로 변경함.
                // Mirror of pattern 34: it packs the owner's element gems toward position 29,
                // scanning backwards. After each swap, the gem at i, which now holds the displaced
                // element, also gets a clone of _gemStatusToAdd when one is set and CanAddStatus
                // allows it.
                monsters = SkillInstance.GetPlayerMonstersByType(PlayerMonsterGetType.SELF, null, playerMonster, GetPlayersOption.None, null);

                int thetafloach3 = 29;

                for (int i = 29; i >= 0; i--) {
                    if (Puzzle.protectedInstance.puzzleGems[i].element == monsters[0].mData.mElement) {
                        if (thetafloach3 != i) {
                            Puzzle.SkillChangeElement(new int[]{i}, Puzzle.protectedInstance.puzzleGems[thetafloach3].element, false, 1, 4);
                            Puzzle.SkillChangeElement(new int[]{thetafloach3}, monsters[0].mData.mElement, false, 1, 4);

                            if (_gemStatusToAdd != null && GemStatus.CanAddStatus(Puzzle.protectedInstance.puzzleGems[i], _gemStatusToAdd)) {
                                GemStatus curGemStatus = _gemStatusToAdd.MyClone();

                                Puzzle.protectedInstance.puzzleGems[i].AddStatus(curGemStatus);
                            }

                            thetafloach3--;
                        } else {
                            thetafloach3--;
                        }
                    }
                }
                break;

            case 45: // 컴플리트 히팅 (1631)
                // Gathers every cell holding _toElement among the first 30. One is picked at
                // random as the anchor and is given a clone of _gemStatusToAdd, which must be set
                // for this pattern.
                List<int> recordSkillElement = new List<int>();

                for (int i = 0; i < 30; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].element == _toElement) {
                        recordSkillElement.Add(i);
                    }
                }

                int randIndex = RandLib.Shuffle(recordSkillElement, 1, 4)[0];

                recordSkillElement.Remove(randIndex);

                GemStatus curSkillSpark = _gemStatusToAdd.MyClone();    // 마비 상태 부여

                Puzzle.protectedInstance.puzzleGems[randIndex].AddStatus(curSkillSpark);

                // The anchor's column (0 to 5) and row (0 to 4) steer the shapes below.
                int randIndxPick = randIndex % 6; // x좌표.
                int randIndyPick = randIndex / 6; // y좌표.

                int[] recordAppear = null;

                // The shape size follows how many same-element gems remain besides the anchor.
                // With 5 remaining, the shape is five cells in a two-column block beside the
                // anchor, on its left side when the anchor is in column 5. Example: anchor 14 (row
                // 2, column 2) gives 8, 20, 21, 9, 15.
                switch (recordSkillElement.Count) {
                    case 0:
                        break;

                    case 5:
                        if (randIndyPick == 0) {
                            if (randIndxPick == 5) {
                                recordAppear = new int[] { randIndex + 6, randIndex + 12, (randIndex - 1) + 6, (randIndex - 1) + 12, randIndex - 1 };
                            } else {
                                recordAppear = new int[] { randIndex + 6, randIndex + 12, (randIndex + 1) + 6, (randIndex + 1) + 12, randIndex + 1 };
                            }
                        } else if (randIndyPick == 4) {
                            if (randIndxPick == 5) {
                                recordAppear = new int[] { randIndex - 6, randIndex - 12, (randIndex - 1) - 6, (randIndex - 1) - 12, randIndex - 1 };
                            } else {
                                recordAppear = new int[] { randIndex - 6, randIndex - 12, (randIndex + 1) - 6, (randIndex + 1) - 12, randIndex + 1 };
                            }
                        } else {
                            if (randIndxPick == 5) {
                                recordAppear = new int[] { randIndex - 6, randIndex + 6, (randIndex - 1) + 6, (randIndex - 1) - 6, randIndex - 1 };
                            } else {
                                recordAppear = new int[] { randIndex - 6, randIndex + 6, (randIndex + 1) + 6, (randIndex + 1) - 6, randIndex + 1 };
                            }
                        }
                        break;

                    case 6:
                        // With 6 remaining, the shape is the other four cells of the anchor's
                        // column (wrapping past 29 with % 30) plus two cells of its row. Example:
                        // anchor 3 gives 9, 15, 21, 27, 4 and 2.
                        List<int> tmpIndices = new List<int>();

                        for (int i = 1; i < 5; i++) {
                            tmpIndices.Add((randIndex + i * 6) % 30);
                        }

                        if (randIndxPick == 5) {
                            tmpIndices.Add(randIndex - 1);
                            tmpIndices.Add(randIndex - 2);
                        } else if (randIndxPick == 0) {
                            tmpIndices.Add(randIndex + 1);
                            tmpIndices.Add(randIndex + 2);
                        } else {
                            tmpIndices.Add(randIndex + 1);
                            tmpIndices.Add(randIndex - 1);
                        }

                        recordAppear = tmpIndices.ToArray();

                        break;

                    default:
                        // Otherwise cells are collected column by column, starting at the anchor's
                        // column and moving right, then the columns to its left. Each column is
                        // walked downward from the anchor's row and then upward, until the count
                        // equals the remaining gems. Example: anchor 14 with 3 remaining gives 20,
                        // 26, 8.
                        List<int> recordAppearFinal = new List<int>();

                        // 우측 상당 단측
                        for (int i = randIndxPick; i < 6; i++) {
                            if (recordSkillElement.Count == recordAppearFinal.Count) {
                                break;
                            }

                            for (int j = randIndyPick; j < 5; j++) {
                                if (recordSkillElement.Count == recordAppearFinal.Count) {
                                    break;
                                }

                                int tmpIndex = j * 6 + i;

                                if (tmpIndex != randIndex && !recordAppearFinal.Contains(tmpIndex)) {
                                    recordAppearFinal.Add(tmpIndex);
                                }
                            }

                            for (int j = randIndyPick; j >= 0; j--) {
                                if (recordSkillElement.Count == recordAppearFinal.Count) {
                                    break;
                                }

                                int tmpIndex = j * 6 + i;

                                if (tmpIndex != randIndex && !recordAppearFinal.Contains(tmpIndex)) {
                                    recordAppearFinal.Add(tmpIndex);
                                }
                            }
                        }

                        // 좌측 하단 단측
                        for (int i = randIndxPick - 1; i >= 0; i--) {
                            if (recordSkillElement.Count == recordAppearFinal.Count) {
                                break;
                            }

                            for (int j = randIndyPick; j < 5; j++) {
                                if (recordSkillElement.Count == recordAppearFinal.Count) {
                                    break;
                                }

                                int tmpIndex = j * 6 + i;

                                if (tmpIndex != randIndex && !recordAppearFinal.Contains(tmpIndex)) {
                                    recordAppearFinal.Add(tmpIndex);
                                }
                            }

                            for (int j = randIndyPick; j >= 0; j--) {
                                if (recordSkillElement.Count == recordAppearFinal.Count) {
                                    break;
                                }

                                int tmpIndex = j * 6 + i;

                                if (tmpIndex != randIndex && !recordAppearFinal.Contains(tmpIndex)) {
                                    recordAppearFinal.Add(tmpIndex);
                                }
                            }
                        }

                        recordAppear = recordAppearFinal.ToArray();

                        break;
                }

                List<int> recordRemain = new List<int>();

                // Shape cells that already hold the element only receive the status. They are
                // struck from both lists, so they take no part in any swap.
                for (int i = 0; i < recordAppear.Length; i++) {
                    int tmpA = recordAppear[i];

                    if (recordSkillElement.Contains(tmpA)) {
                        if (_gemStatusToAdd != null && GemStatus.CanAddStatus(Puzzle.protectedInstance.puzzleGems[tmpA], _gemStatusToAdd)) {
                            GemStatus curSkillSparkA = _gemStatusToAdd.MyClone();    // 마비 상태 부여

                            Puzzle.protectedInstance.puzzleGems[tmpA].AddStatus(curSkillSparkA);
                        }

                        recordSkillElement.Remove(tmpA);

                        recordAppear[i] = -1;
                    }
                }

                // Drops the cells marked -1, leaving only the shape cells that still need a swap.
                for (int i = 0; i < recordAppear.Length; i++) {
                    if (recordAppear[i] != -1) {
                        recordRemain.Add(recordAppear[i]);
                    }
                }

                recordAppear = recordRemain.ToArray();

                // Each remaining shape cell swaps with a remaining same-element gem: the gem takes
                // the cell's element, and the cell takes _toElement and the status. The loop
                // indexes recordSkillElement by the shape count, so the shape must not have more
                // unmatched cells than there are unmatched gems. The sweep branch builds exactly
                // as many cells as gems.
                for (int i = 0; i < recordAppear.Length; i++) {
                    int tmpRecordB = recordSkillElement[i];
                    int tmpRandIndex = recordAppear[i];

                    Puzzle.SkillChangeElement(new int[]{tmpRecordB}, Puzzle.protectedInstance.puzzleGems[tmpRandIndex].element, false, 1, 4);
                    Puzzle.SkillChangeElement(new int[]{tmpRandIndex}, _toElement, false, 1, 4);

                    if (_gemStatusToAdd != null && GemStatus.CanAddStatus(Puzzle.protectedInstance.puzzleGems[tmpRandIndex], _gemStatusToAdd)) {
                        GemStatus curSkillSpark2 = _gemStatusToAdd.MyClone();    // 마비 상태 부여

                        Puzzle.protectedInstance.puzzleGems[tmpRandIndex].AddStatus(curSkillSpark2);
                    }
                }

                break;

            case 46: // 운명의 갈래 / 운명의 뒤틀림 (1646)
                // The 18-cell outer ring: the full top and bottom rows plus both side columns of
                // rows 1 to 3.
                int[] fateFork46 = new int[] { 0, 1, 2, 3, 4, 5, 6, 11, 12, 17, 18, 23, 24, 25, 26, 27, 28, 29 };

                AddParamToList(fateFork46, _toElement, _isToLv2, _toRaceSingle);
                break;

            case 47: // 이라짱 ~스-우츠우~ (1616)
                List<int> elementExp = new List<int>();
                List<int> elementNotExp = new List<int>();

                // N, the number of element-2 gems, is held as two budgets. Up to N other gems may
                // become element 3 and up to N may become element 1.
                int recordExp47 = 0;
                int recordElseCount47 = 0;

                for (int i = 0; i < 30; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].element == 2) {
                        elementExp.Add(i);
                        recordExp47++;
                        recordElseCount47++;
                    } else {
                        elementNotExp.Add(i);
                    }
                }

                if (elementNotExp.Count > 0) {
                    List<int> twiceSpace = new List<int>();
                    List<int> onceSpace = new List<int>();

                    // Draws other gems at random until both budgets are spent or none remain. A
                    // draw goes to element 3 on a 50 percent roll while that budget lasts,
                    // otherwise to element 1 while its budget lasts, otherwise it keeps its
                    // element. Example: N = 2 changes at most four gems.
                    while((recordElseCount47 > 0 || recordExp47 > 0) && elementNotExp.Count > 0) {
                        int randMix = elementNotExp[UnityEngine.Random.Range(0, elementNotExp.Count)];

                        elementNotExp.Remove(randMix);

                        if (UnityEngine.Random.Range(0, 100) < 50 && recordExp47 > 0) {
                            twiceSpace.Add(randMix);
                            recordExp47--;
                        } else {
                            if (recordElseCount47 > 0) {
                                onceSpace.Add(randMix);
                                recordElseCount47--;
                            }
                        }
                    }

                    Puzzle.SkillChangeElement(twiceSpace.ToArray(), 3, false, twiceSpace.Count, 4);
                    Puzzle.SkillChangeElement(onceSpace.ToArray(), 1, false, onceSpace.Count, 4);
                    // After the other gems change, the element-2 gems themselves are raised to
                    // Lv2.
                    Puzzle.SkillChangeElement(elementExp.ToArray(), 2, true, elementExp.Count, 4); // Lv2 로 변경해줍니다.
                }

                break;

            /*
             *  엘리멘탈 수렴(1615), (1708)
            */
            case 48:
                List<int> elementHumanPos = new List<int>();

                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i].mData.race == 1) {
                        elementHumanPos.Add(Labyrinth.LevelPlayerMonster[i]._team);
                    }
                }

                // Keeps at most three race-1 columns, chosen by shuffle when there are more.
                if (elementHumanPos.Count > 3) {
                    elementHumanPos = RandLib.Shuffle(OBDEZA.MIntArray.ConvertFromIntArray(elementHumanPos.ToArray()), elementHumanPos.Count, 3, 4).ToIntArray().ToList();
                }

                for (int i = 0; i < elementHumanPos.Count; i++) {
                    // 최하단 1택 게임판의 중간 행렬.
                    int addNum = Puzzle.protectedInstance.puzzleGems.Length - 30;

                    // addNum is puzzleGems.Length - 30, so the column lies in the last 30 cells.
                    // Each column takes the element of the monster standing on it. Single requires
                    // exactly one monster with that _team.
                    int[] elementDice = {elementHumanPos[i] + addNum, elementHumanPos[i] + addNum + 6, elementHumanPos[i] + addNum + 12, elementHumanPos[i] + addNum + 18, elementHumanPos[i] + addNum + 24};

                    Puzzle.SkillChangeElement(elementDice, Labyrinth.LevelPlayerMonster.Single((PlayerMonsterInstance s) => s._team == elementHumanPos[i]).mData.mElement, false, 5);
                }

                break;

            /*
             *  폰의 오류 판정 (1729)
            */
            case 49:
                // Fixed layout: the top row becomes element 6, and column 5 of rows 1 to 4 becomes
                // element 1 with extra SkillChangeElement arguments.
                Puzzle.SkillChangeElement(new int[]{0, 1, 2, 3, 4, 5}, 6, false, 6);
                Puzzle.SkillChangeElement(new int[]{11, 17, 23, 29}, 1, false, 4, 4, false, true, 3);
                break;

            case 50: // 다이 (495)
                // Elements 1, 4 and 6 take three positions each at Lv2, picking gems of other
                // elements first. Unlike patterns 21 to 23, there is only one reorder pass.
                onceIndices = new int[] { 1, 4, 6 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                indices = RandLib.Shuffle(indices, indices.Length, 30, 4);
                tmpIndicesToChange = indices.ToList();

                countUnusual = 0;

                for (int i = 0; i < 30; i++) {
                    if (countUnusual <= 30) {
                        if (Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 1 || Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 4 || Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 6) {
                            int tmpIndices = tmpIndicesToChange[i];

                            tmpIndicesToChange.Remove(tmpIndices);
                            tmpIndicesToChange.Add(tmpIndices);
                            i--;
                            countUnusual++;
                        }
                    }
                }

                indices = tmpIndicesToChange.ToArray();

                for (int j = 0; j < onceIndices.Length; j++) {
                    AddParamToList(new int[] { indices[0], indices[1], indices[2] }, onceIndices[j], true);

                    indices = ArrayLib.Substract<int>(indices, new int[] { indices[0], indices[1], indices[2] });
                }
                break;

            case 51: // 애플리가의 불가침 (1588)
                // Column 0 takes the first monster's element and column 5 the last monster's
                // element, matching the pattern 51 check.
                Puzzle.SkillChangeElement(new int[] { 0, 6, 12, 18, 24 }, Labyrinth.LevelPlayerMonster[0].mData.mElement, false, 5, 4);
                Puzzle.SkillChangeElement(new int[] { 5, 11, 17, 23, 29 }, Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1].mData.mElement, false, 5, 4);
                break;

            case 52: // 바다의 기사 프레데릭 (1550)
                onceIndices = new int[] { 1, 4, 6 };
                // Works like pattern 10 with elements 1, 4 and 6 in batches of 3. Each leftover
                // erasable gem takes one of these three elements at random.
                onceIndices = RandLib.Shuffle(onceIndices, onceIndices.Length, onceIndices.Length, 4);

                toLv2Available = new List<int>();

                for (int g = 0; g < Puzzle.protectedInstance.puzzleGems.Length; g++) {
                    if (Puzzle.protectedInstance.puzzleGems[g].cannotBeErased.isFalse) {
                        toLv2Available.Add(g);
                    }
                }

                for (int i = 0; i < onceIndices.Length; i++) {
                    if (toLv2Available.Count > 0) {
                        twiceIndices = RandLib.Shuffle(toLv2Available, 3, 4);

                        // 젬 인덱스 중첩 배제
                        for (int j = 0; j < twiceIndices.Length; j++) {
                            toLv2Available.Remove(twiceIndices[j]);
                        }

                        AddParamToList(twiceIndices, onceIndices[i], _isToLv2);
                    } else {
                        break;
                    }
                }

                // 남은 젬은 임의의 속성으로 변경
                if (toLv2Available.Count > 0) {
                    int[] onceIndicesPick13 = onceIndices;

                    for (int g = 0; g < toLv2Available.Count; g++) {
                        int index2 = RandLib.Rand(onceIndicesPick13);

                        AddParamToList(new int[] { toLv2Available[g] }, index2, _isToLv2);
                    }

                    toLv2Available.Clear();
                }

                break;

            case 53: // 이함의 흩날림 (1553)
                // Records, per element, which erasable gems currently hold element 2 or 6. Nothing
                // changes now; EndWholeRoundFunc writes those elements back after the round.
                recordElementIndex = new List<int>[7];

                for (int i = 0; i < 7; i++) {
                    recordElementIndex[i] = new List<int>();
                }

                for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {
                    if (Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse) {
                        if (Puzzle.protectedInstance.puzzleGems[i].element == 2 || Puzzle.protectedInstance.puzzleGems[i].element == 6) {
                            recordElementIndex[Puzzle.protectedInstance.puzzleGems[i].element].Add(i);
                        }
                    }
                }

                SkillInstance.endWholeRoundEvent += new VoidDelegate(EndWholeRoundFunc);

                break;

            case 54: // 검이빛을 (1431) - 기능의 조각 변경햐주는 이벤트 스킬 추가 마비 / 조각 가능성 / 선망의 가능성 + 불 젬
                // Works per monster column. The acting monster's column becomes element 5 at Lv2,
                // and columns of monsters with element 2 and race 8 become element 2 at Lv2, both
                // with _toRaceSingle.
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    int[] indexColumn = {Labyrinth.LevelPlayerMonster[i]._team, Labyrinth.LevelPlayerMonster[i]._team + 6, Labyrinth.LevelPlayerMonster[i]._team + 12, Labyrinth.LevelPlayerMonster[i]._team + 18, Labyrinth.LevelPlayerMonster[i]._team + 24};

                    if (Labyrinth.LevelPlayerMonster[i] == playerMonster) {
                        Puzzle.SkillChangeElement(indexColumn, 5, true, indexColumn.Length, 4, true, true, _toRaceSingle);
                    } else if (Labyrinth.LevelPlayerMonster[i].mData.mElement == 2 && Labyrinth.LevelPlayerMonster[i].mData.race == 8) {
                        Puzzle.SkillChangeElement(indexColumn, 2, true, indexColumn.Length, 4, true, true, _toRaceSingle);
                    }
                }
                break;

            case 55: // 데인의 조사(1586)
                // Looks up the column of monsterId 1786. With no match, index stays -1 and nothing
                // is queued.
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId == 1786) {   // 데인 ID 1786
                        index = Labyrinth.LevelPlayerMonster[i]._team;

                        break;
                    }
                }

                if (index > -1 && index < 6) {
                    AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);
                }
                break;

            case 56: // 셀레나의 경계(1593)
                // Looks up the column of monsterId 1795; with no match, nothing is queued.
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId == 1795) {   // 셀레나 ID 1795
                        index = Labyrinth.LevelPlayerMonster[i]._team;

                        break;
                    }
                }

                if (index > -1 && index <= 5) {
                    AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);
                }

                break;

            /*
               캔디볼 (1751) - 1750은 Ve에 적용할 스킬, 1749의 mIndex 2는 +15% 옵션을 부여하는 것으로 변경.
            */
            case 57:
                // Same selection as pattern 50: elements 1, 4 and 6, three positions each at Lv2,
                // with other elements picked first.
                onceIndices = new int[] { 1, 4, 6 };
                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                indices = RandLib.Shuffle(indices, indices.Length, 30, 4);
                tmpIndicesToChange = indices.ToList();

                countUnusual = 0;

                for (int i = 0; i < 30; i++) {
                    if (countUnusual <= 30) {
                        if (Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 1 || Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 4 || Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 6) {
                            int tmpIndices = tmpIndicesToChange[i];

                            tmpIndicesToChange.Remove(tmpIndices);
                            tmpIndicesToChange.Add(tmpIndices);
                            i--;
                            countUnusual++;
                        }
                    }
                }

                indices = tmpIndicesToChange.ToArray();

                for (int j = 0; j < onceIndices.Length; j++) {
                    AddParamToList(new int[] { indices[0], indices[1], indices[2] }, onceIndices[j], true);

                    indices = ArrayLib.Substract<int>(indices, new int[] { indices[0], indices[1], indices[2] });
                }
                break;

            case 58: // 마레세타 복수 시 도형 변경/조각 불러오기(846) 추가
                // Works like pattern 34 but in column-major order. maretapic lists the slots
                // column by column and the scan walks the same way, so the owner's element gems
                // fill column 0 first, then column 1. Example: matches at 6 and 1 put the owner's
                // element on 0 and 6.
                monsters = SkillInstance.GetPlayerMonstersByType(PlayerMonsterGetType.SELF, null, playerMonster, GetPlayersOption.None, null);

                int[] maretapic = { 0, 6, 12, 18, 24, 1, 7, 13, 19, 25, 2, 8, 14, 20, 26, 3, 9, 15, 21, 27, 4, 10, 16, 22, 28, 5, 11, 17, 23, 29 };
                int floach = 0;

                for (int i = 0; i < 6; i++) {
                    for (int j = 0; j < 5; j++) {
                        if (Puzzle.protectedInstance.puzzleGems[i + j * 6].element == monsters[0].mData.mElement) {
                            if (maretapic[floach] != i + j * 6) {
                                Puzzle.SkillChangeElement(new int[]{i + j * 6}, Puzzle.protectedInstance.puzzleGems[maretapic[floach]].element, false, 1, 4);
                                Puzzle.SkillChangeElement(new int[]{maretapic[floach]}, monsters[0].mData.mElement, false, 1, 4);
                                
                                floach++;
                            } else {
                                floach++;
                            }
                        }
                    }
                }
                break;

            case 60: // 리버시 신님(384) 추가
                // Monsters of race 1, 3 or 8 turn their own column into their own element at Lv2.
                // On boards longer than 30, the column starts 18 positions later.
                int[] outAndBack = { 1, 3, 8 };

                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    int gemPosAddValue = Puzzle.protectedInstance.puzzleGems.Length > 30 ? 18 : 0;

                    int[] indexColumn = {Labyrinth.LevelPlayerMonster[i]._team + gemPosAddValue, Labyrinth.LevelPlayerMonster[i]._team + 6 + gemPosAddValue, Labyrinth.LevelPlayerMonster[i]._team + 12 + gemPosAddValue, Labyrinth.LevelPlayerMonster[i]._team + 18 + gemPosAddValue, Labyrinth.LevelPlayerMonster[i]._team + 24 + gemPosAddValue};

                    if (Array.IndexOf(outAndBack, Labyrinth.LevelPlayerMonster[i].mData.race) != -1) {
                        Puzzle.SkillChangeElement(new OBDEZA.MIntArray(indexColumn), new OBDEZA.MIntParam(Labyrinth.LevelPlayerMonster[i].mData.mElement), new OBDEZA.MBoolParam(true), indexColumn.Length, 4);
                    }
                }
                break;

            case 61: // 신의 가호 (1470) - GM 데이터 (100%)
                // Top-row cells 3 to 5 and column 5 of rows 1 to 4, seven cells in all, become
                // _toElement.
                int[] godBless = {3, 4, 5, 11, 17, 23, 29};

                Puzzle.SkillChangeElement(godBless, _toElement, _isToLv2, godBless.Length, 4, true, true, _toRaceSingle);
                break;

            case 62: // 신드롬 (1396) - GM 데이터 (90%)
                List<int> syndromeExp = new List<int>();
                List<int> syndromeFog = new List<int>();
                // Two fixed sets become element 2 and element 6. Every other gem holding element 2
                // becomes 1, and every other gem holding element 6 becomes 3. All sets are
                // collected before any change, so the fixed writes do not feed into the swaps.
                int[] syndromeFireEtcPos = {8, 9, 13, 16, 19, 22, 27, 26};
                int[] syndromeLightPos = {14, 15, 20, 21};

                for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {
                    if (Array.IndexOf(syndromeFireEtcPos, i) == -1 && Array.IndexOf(syndromeLightPos, i) == -1) {
                        switch (Puzzle.protectedInstance.puzzleGems[i].element) {
                            case 2:
                                syndromeExp.Add(i);
                                break;

                            case 6:
                                syndromeFog.Add(i);
                                break;

                            default:
                                break;
                        }
                    }
                }

                Puzzle.SkillChangeElement(syndromeExp.ToArray(), 1, _isToLv2, syndromeExp.Count, 4, true, true, _toRaceSingle);
                Puzzle.SkillChangeElement(syndromeFog.ToArray(), 3, _isToLv2, syndromeFog.Count, 4, true, true, _toRaceSingle);               
                Puzzle.SkillChangeElement(syndromeFireEtcPos, 2, _isToLv2, syndromeFireEtcPos.Length, 4, true, true, _toRaceSingle);
                Puzzle.SkillChangeElement(syndromeLightPos, 6, _isToLv2, syndromeLightPos.Length, 4, true, true, _toRaceSingle);
                break;

            case 63: // 회오리의 위력 / 쿰몬또 드라마 (1386) - GM 100%
                // Rows 0, 2 and 4 become element 2.
                int[] cumManTornPos = {0, 1, 2, 3, 4, 5, 12, 13, 14, 15, 16, 17, 24, 25, 26, 27, 28, 29};

                Puzzle.SkillChangeElement(cumManTornPos, 2, _isToLv2, cumManTornPos.Length, 4, true, true, _toRaceSingle);
                break;

            case 64:
                // Rows 0 and 4 become element 2.
                int[] sideRowsPos64 = {0, 1, 2, 3, 4, 5, 24, 25, 26, 27, 28, 29};

                Puzzle.SkillChangeElement(sideRowsPos64, 2, _isToLv2, sideRowsPos64.Length, 4, true, true, _toRaceSingle);
                break;

            case 65: // 카파도키아 진실공방 (1790)
                // Uses the same position sets as the pattern 65 check; the first set becomes
                // element 2 and the second becomes element 6.
                int[] ipsiCasamTruthPos65 = (SkillInstance.GetPlayerMonstersByType(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new int[] { 1883 }, null, GetPlayersOption.None, null).Length > 0) ? new int[] { 0, 1, 6, 29, 28, 23 } : new int[] { 0, 1, 6 };
                int[] ipsiCasamTruthGem65 = (SkillInstance.GetPlayerMonstersByType(PlayerMonsterGetType.SPECIFIC_MONSTER_IDS, new int[] { 1883 }, null, GetPlayersOption.None, null).Length > 0) ? new int[] { 5, 4, 11, 24, 25, 18 } : new int[] { 5, 4, 11 };

                Puzzle.SkillChangeElement(ipsiCasamTruthPos65, 2, _isToLv2, ipsiCasamTruthPos65.Length, 4, true, true, _toRaceSingle);
                Puzzle.SkillChangeElement(ipsiCasamTruthGem65, 6, _isToLv2, ipsiCasamTruthGem65.Length, 4, true, true, _toRaceSingle);
                break;

            case 66:
                // Elements 2 and 6 take three positions each at Lv2. Gems holding neither 2, 6 nor
                // any team element are picked first.
                onceIndices = new int[] { 2, 6 };
                List<int> teamElements66 = new List<int>();

                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i] != null) {
                        teamElements66.Add(Labyrinth.LevelPlayerMonster[i].mData.mElement);
                    }
                }

                indices = new int[30];

                for (int i = 0; i < indices.Length; i++) {
                    indices[i] = i;
                }

                indices = RandLib.Shuffle(indices, indices.Length, 30, UnityEngine.Random.Range(1, 6));
                tmpIndicesToChange = indices.ToList();

                countUnusual = 0;

                for (int i = 0; i < 30; i++) {
                    if (countUnusual <= 30) {
                        if (Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 2 || Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element == 6 || teamElements66.Contains(Puzzle.protectedInstance.puzzleGems[tmpIndicesToChange[i]].element)) {
                            int tmpIndices = tmpIndicesToChange[i];

                            tmpIndicesToChange.Remove(tmpIndices);
                            tmpIndicesToChange.Add(tmpIndices);
                            i--;
                            countUnusual++;
                        }
                    }
                }

                indices = tmpIndicesToChange.ToArray();

                for (int j = 0; j < onceIndices.Length; j++) {
                    AddParamToList(new int[] { indices[0], indices[1], indices[2] }, onceIndices[j], true);

                    indices = ArrayLib.Substract<int>(indices, new int[] { indices[0], indices[1], indices[2] });
                }
                break;

            case 67:
                // For 30 gems, lastRow67 is 31 / 6 - 1 = 4. Because Random.Range excludes its
                // maximum, the row is 0 to 3 and the column is 0 to 4.
                int lastRow67 = (Puzzle.instance.puzzleGems.Length + 1) / 6 - 1;
                int randRow67 = UnityEngine.Random.Range(lastRow67 - 4, lastRow67);
                int columnPos67 = UnityEngine.Random.Range(0, 5);

                if (Puzzle.instance.puzzleGems.Length > 30) {
                    columnPos67 += 18;
                }

                // The row's six cells and the column's cells down to the board end form a cross,
                // with the crossing cell listed twice. Example: row 2 and column 1 give 12 to 17
                // plus 1, 7, 13, 19, 25.
                List<int> crossPos67 = new List<int>();

                for (int i = 0; i <= 5; i++) {
                    crossPos67.Add(randRow67 * 6 + i);
                }

                for (; columnPos67 < Puzzle.instance.puzzleGems.Length; columnPos67 += 6) {
                    crossPos67.Add(columnPos67);
                }

                Puzzle.SkillChangeElement(crossPos67.ToArray(), _toElement, _isToLv2, crossPos67.Count, 4, true, true, _toRaceSingle);
                break;

            case 68:
                onceIndices = new int[] { 1, 2, 3, 4, 5 };
                indices = new int[30];

                // The pool is the last 30 cells of the board. Elements 1 to 5 first take 3 cells
                // each.
                for (int i = Puzzle.protectedInstance.puzzleGems.Length - 30; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {
                    indices[i - Puzzle.protectedInstance.puzzleGems.Length + 30] = i;
                }

                for (int j = 0; j < onceIndices.Length; j++) {
                    twiceIndices = RandLib.Shuffle(indices, indices.Length, 3, 4);

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    Puzzle.SkillChangeElement(twiceIndices, onceIndices[j], _isToLv2, twiceIndices.Length, 4, true, true, _toRaceSingle);
                }

                int randCounter68 = 0;

                // The remaining 15 cells are handed out in batches whose size comes from
                // Random.Range(0, 2), so each batch has 0 or 1 cells. The batches cycle through
                // the elements until the pool is empty, and a batch of 0 still advances the
                // element.
                while (indices.Length > 0) {
                    twiceIndices = RandLib.Shuffle(indices, indices.Length, UnityEngine.Random.Range(0, 2), UnityEngine.Random.Range(0, 6));

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    Puzzle.SkillChangeElement(twiceIndices, onceIndices[randCounter68], _isToLv2, twiceIndices.Length, 4, true, true, _toRaceSingle);

                    randCounter68 = ((randCounter68 + 1) >= onceIndices.Length) ? 0 : randCounter68 + 1;
                }
                break;

            case 69: // 실버라이닝 (1760)
                AddParamToList(new int[]{24, 25, 26}, 4);
                AddParamToList(new int[]{27, 28, 29}, 6);
                AddParamToList(new int[]{0, 5, 6, 11, 12, 17, 18, 23}, 5);
                break;

            case 70: // 신앙의 개안 상급(1754)
                // A random half of the 30 positions becomes element 4 and the other half element
                // 5. Both halves are Lv2 only when SC_CurrentWave reports an even wave.
                int[] randomOrder70 = Enumerable.Range(0, 30).OrderBy(x => UnityEngine.Random.value).ToArray();
                bool isEvenWave70 = new SC_CurrentWave(SC_CurrentWave.WaveCount.IS_EVEN, null, false).IsValid();

                AddParamToList(randomOrder70.Take(15).ToArray(), 4, isEvenWave70);
                AddParamToList(randomOrder70.Skip(15).ToArray(), 5, isEvenWave70);
                break;

            case 71: // 샹트로을 흔들어서 (1322) 리버시 신님 (384)
            case 72: // 코드 크리에이터: 로마 숫자 (384)
                // Patterns 71 and 72 differ only in the 12-cell shape that becomes element 4. Both
                // shapes are shifted into the last 30 cells, and the other 18 cells are handed out
                // one by one, cycling through elements 1, 2, 3 and 5 as in pattern 68.
                onceIndices = new int[] { 1, 2, 3, 5 };

                // 71, 72번 패턴 차이 (71 - 엘리멘탈 하트), (72 - 파나신의 은혜 (API에서 Altar로 호출))
                int[] heart = (_patternNo == 71) ? new int[] { 0, 2, 7, 9, 12, 14, 16, 19, 21, 23, 26, 28 } : new int[] { 3, 5, 8, 10, 13, 15, 17, 18, 20, 22, 25, 27 };

                List<int> notHeart = new List<int>();

                for (int i = 0; i < heart.Length; i++) {
                    heart[i] = Puzzle.protectedInstance.puzzleGems.Length - 30 + heart[i];
                }

                for (int i = Puzzle.protectedInstance.puzzleGems.Length - 30; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {
                    if (Array.IndexOf(heart, i) == -1) {
                        notHeart.Add(i);
                    }
                }

                Puzzle.SkillChangeElement(heart, 4, _isToLv2, heart.Length, 4, true, true, _toRaceSingle);

                indices = notHeart.ToArray();

                int randCounterOn = 0;

                while (indices.Length > 0) {
                    twiceIndices = RandLib.Shuffle(indices, indices.Length, UnityEngine.Random.Range(0, 2), UnityEngine.Random.Range(0, 6));

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    Puzzle.SkillChangeElement(twiceIndices, onceIndices[randCounterOn], _isToLv2, twiceIndices.Length, 4, true, true, _toRaceSingle);

                    randCounterOn = ((randCounterOn + 1) >= onceIndices.Length) ? 0 : randCounterOn + 1;
                }
                break;

            case 73: // 이리아시의 명령(1466) / 이리아시의 명령 LV2 (1466) - 패턴의 정보 (364)
                // Six fixed cells become element 6 and two become element 4, all shifted into the
                // last 30 cells. The other 22 cells cycle through elements 1, 2, 3 and 5.
                onceIndices = new int[] { 1, 2, 3, 5 };

                int[] iriarcheCodePos = { 0, 2, 3, 5, 24, 29 };
                int[] iriarcheCodeLv2 = { 13, 16 };
                List<int> emptySpaceDicer = new List<int>();

                for (int i = 0; i < iriarcheCodePos.Length; i++) {
                    iriarcheCodePos[i] = Puzzle.protectedInstance.puzzleGems.Length - 30 + iriarcheCodePos[i];
                }

                for (int i = 0; i < iriarcheCodeLv2.Length; i++) {
                    iriarcheCodeLv2[i] = Puzzle.protectedInstance.puzzleGems.Length - 30 + iriarcheCodeLv2[i];
                }

                for (int i = Puzzle.protectedInstance.puzzleGems.Length - 30; i < Puzzle.protectedInstance.puzzleGems.Length; i++) {
                    if (Array.IndexOf(iriarcheCodePos, i) == -1 && Array.IndexOf(iriarcheCodeLv2, i) == -1) {
                        emptySpaceDicer.Add(i);
                    }
                }

                indices = emptySpaceDicer.ToArray();

                Puzzle.SkillChangeElement(iriarcheCodePos, 6, _isToLv2, iriarcheCodePos.Length, 4, true, true, _toRaceSingle);
                Puzzle.SkillChangeElement(iriarcheCodeLv2, 4, _isToLv2, iriarcheCodeLv2.Length, 4, true, true, _toRaceSingle);

                randCounterOn = 0;

                while (indices.Length > 0) {
                    twiceIndices = RandLib.Shuffle(indices, indices.Length, UnityEngine.Random.Range(0, 2), UnityEngine.Random.Range(0, 6));

                    indices = ArrayLib.Substract<int>(indices, twiceIndices);

                    Puzzle.SkillChangeElement(twiceIndices, onceIndices[randCounterOn], _isToLv2, twiceIndices.Length, 4, true, true, _toRaceSingle);

                    randCounterOn = ((randCounterOn + 1) >= onceIndices.Length) ? 0 : randCounterOn + 1;
                }
                break;

            case 74: // 오류 판정 (1736) 전방 경비의 일환 변경
                // Arrow cells are the owner's column in rows 0 and 2, plus the cells one row below
                // on either side (+5 is down-left, +7 is down-right). From column 0 or 5 those
                // cells would wrap to the opposite edge, so they are removed. Arrow cells become
                // element 5 at Lv2, and the column cells in rows 1, 3 and 4 become element 5
                // without Lv2. Example: column 2 gives 2, 7, 9, 14, 19, 21 and 8, 20, 26.
                int farPos74 = _defaultPlayerMonsterInstance._team;
                List<int> arrowPos74 = new List<int>(new int[] { farPos74 + 5, farPos74, farPos74 + 7, farPos74 + 12 + 5, farPos74 + 12, farPos74 + 12 + 7 });    // 화살표 모양과 같은 각진 모양, 대각형태를 포함한 2열 형태를 우선적으로 고려한다.
                List<int> colWithoutLv2Pos74 = new List<int>(new int[] { farPos74 + 6, farPos74 + 18, farPos74 + 24 });        // 2열 형태 윗줄과 아래줄 기둥열

                if (farPos74 == 0) {
                    arrowPos74.Remove(farPos74 + 5);

                    arrowPos74.Remove(farPos74 + 12 + 5);
                } else if (farPos74 == 5) {
                    arrowPos74.Remove(farPos74 + 7);

                    arrowPos74.Remove(farPos74 + 12 + 7);
                }

                AddParamToList(arrowPos74.ToArray(), 5, true);
                AddParamToList(colWithoutLv2Pos74.ToArray(), 5);
                break;

            case 75: // 트윈스펠 LV.2 (1723) - 스킬 후보는 총 11개
                // Fixed split of all 30 cells. Both side columns of rows 0 to 3 become element 1,
                // columns 1 to 4 of those rows become elements 2 to 5 in order, and the bottom row
                // becomes element 6.
                AddParamToList(new int[]{0, 6,12,18, 5,11,17,23}, 1);
                AddParamToList(new int[]{1, 7,13,19}, 2);
                AddParamToList(new int[]{2, 8,14,20}, 3);
                AddParamToList(new int[]{3, 9,15,21}, 4);
                AddParamToList(new int[]{4, 10,16,22}, 5);
                AddParamToList(new int[]{24,25,26,27,28,29}, 6);
                break;

            /*
              패턴 octagon 자기 자신 변경(23, 5, 0코디 23.12.04) 
              리버시 신님(384) - 중급법원 변경, 용종족의 분노(386) (23.12.14) 유염의 태도 X
            */
            case 77: 
                // Both side columns of rows 0 to 3 become _toElement.
                int[] reverseOmniscientLordAndDragonFuryPattern = new int[]{0, 6, 12, 18, 5, 11, 17, 23};

                Puzzle.SkillChangeElement(reverseOmniscientLordAndDragonFuryPattern, _toElement, _isToLv2, reverseOmniscientLordAndDragonFuryPattern.Length, 4, true, true, _toRaceSingle);
                break;

            case 78: // 소환 / 조로슈 소사 (1895)
                // Gems among the first 30 that hold the leader's element or element 6 all get the
                // leader's element. The element-6 gems convert, and gems already matching pick up
                // _isToLv2 and the race.
                List<int> summmonZoroushChange = new List<int>();
                
                for (int i = 0; i <= 29; i++) {
                    if (Puzzle.instance.puzzleGems[i].element == Labyrinth.LevelPlayerMonster[0].mData.mElement || Puzzle.instance.puzzleGems[i].element == 6) {
                       summmonZoroushChange.Add(i);
                    }
                }

                Puzzle.SkillChangeElement(summmonZoroushChange.ToArray(), Labyrinth.LevelPlayerMonster[0].mData.mElement, _isToLv2, summmonZoroushChange.Count, 4, true, true, _toRaceSingle);
                break;
            
            default:
                break;
        }

        // Shared apply loop. Each queued group is intersected with GetPuzzleGemIndex, and only the
        // surviving positions change, with that group's element, Lv2 flag and race. Groups are
        // applied in queue order.
        for (int i = 0; i < _amendGemIndicesList.Count; i++) {
            OBDEZA.MIntArray tmp = GetPuzzleGemIndex();

            if (tmp != null && tmp.Length > 0) {
                tmp = ArraySetLib.Intersection(tmp, _amendGemIndicesList[i]);
            }

            if (tmp != null && tmp.Length > 0) {
                Puzzle.SkillChangeElement(tmp, _toElements[i], _toLv2s[i], tmp.Length, 4, true, true, _toRace[i]);
            }
        }

        // Saves once every change of this activation is made, then empties all four lists together
        // so the next activation starts with an empty queue.
        RestoreGameplay.SaveGame(false);
        _amendGemIndicesList.Clear();
        _toElements.Clear();
        _toLv2s.Clear();
        _toRace.Clear();
    }

    /// <summary>
    /// Runs on every endWholeRoundEvent while subscribed. Until the player has moved in the round,
    /// it returns and stays subscribed, so the change waits for a round with a move. Each handled
    /// case applies its change and unsubscribes itself; cases 26, 27 and 31 also reset _activating
    /// and save.
    /// </summary>
    private void EndWholeRoundFunc() {
        if (!Puzzle.protectedData.haveMoved) {
            return;
        }

        int index = -1;

        switch (_patternNo) {
            case 26: // 문에 걸린 암흑 (460)
                // Pattern 26 queues the owner's column plus the columns of neighbouring monsters
                // whose element equals _toElement. When Puzzle.vertLineCount exceeds 5, each
                // column starts at 18 + team; for example, team 1 gives 19, 25, 31, 37, 43.
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i] == _defaultPlayerMonsterInstance) {
                        index = _defaultPlayerMonsterInstance._team;
                        if (Puzzle.vertLineCount > 5) {
                            AddParamToList(new int[] { 18 + index, 24 + index, 30 + index, 36 + index, 42 + index }, _toElement, _isToLv2);
                        } else {
                            AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);
                        }

                        if (i + 1 < Labyrinth.LevelPlayerMonster.Count && Labyrinth.LevelPlayerMonster[i + 1] != null && Labyrinth.LevelPlayerMonster[i + 1].mData.mElement == _toElement) {
                            index = Labyrinth.LevelPlayerMonster[i + 1]._team;

                            if (Puzzle.vertLineCount > 5) {
                                AddParamToList(new int[] { 18 + index, 24 + index, 30 + index, 36 + index, 42 + index }, _toElement, _isToLv2);
                            } else {
                                AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);
                            }
                        }

                        if (i - 1 >= 0 && Labyrinth.LevelPlayerMonster[i - 1] != null && Labyrinth.LevelPlayerMonster[i - 1].mData.mElement == _toElement) {
                            index = Labyrinth.LevelPlayerMonster[i - 1]._team;

                            if (Puzzle.vertLineCount > 5) {
                                AddParamToList(new int[] { 18 + index, 24 + index, 30 + index, 36 + index, 42 + index }, _toElement, _isToLv2);
                            } else {
                                AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);
                            }
                        }
                    }
                }

                if (_defaultPlayerMonsterInstance != null) {
                    index = _defaultPlayerMonsterInstance._team;
                }

                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true);

                // Applies the queue without the race argument. Groups whose intersection is empty
                // are skipped.
                for (int i = 0; i < _amendGemIndicesList.Count; i++) {
                    OBDEZA.MIntArray tmp = GetPuzzleGemIndex();

                    if (tmp != null && tmp.Length > 0) {
                        tmp = ArraySetLib.Intersection(tmp, _amendGemIndicesList[i]);
                    }

                    if (tmp != null && tmp.Length > 0) {
                        Puzzle.SkillChangeElement(tmp, _toElements[i], _toLv2s[i], tmp.Length, 4);
                    }
                }

                // Removing a new delegate works because C# delegates to the same method on the
                // same instance compare equal. After this, later round ends no longer reach this
                // handler.
                SkillInstance.endWholeRoundEvent -= new VoidDelegate(EndWholeRoundFunc);

                _activating = false;

                _amendGemIndicesList.Clear();
                _toElements.Clear();
                _toLv2s.Clear();
                _toRace.Clear();

                RestoreGameplay.SaveGame(false);
                break;

            /*
              패턴 morphological (26) 리메이크 (23년 2월 2일)
              두 번째 본진 몬스터 상단에 있는 몬스터, 본진 행과 붙어있는 몬스터까지 변경. ( A▰ ) [A]
             */
            case 27:
                // Repeats Activate's pattern 27 column rule, including the row split into elements
                // 1 and 6.
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                    if (Labyrinth.LevelPlayerMonster[i] == _defaultPlayerMonsterInstance) {
                        index = _defaultPlayerMonsterInstance._team;

                        AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);

                        if (i + 1 < Labyrinth.LevelPlayerMonster.Count && Labyrinth.LevelPlayerMonster[i + 1] != null) {
                            if (Labyrinth.LevelPlayerMonster[i + 1].mData.mElement == 1 || Labyrinth.LevelPlayerMonster[i + 1].mData.race == 3) {
                                index = Labyrinth.LevelPlayerMonster[i + 1]._team;

                                AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);
                            }
                        }

                        if (i - 1 >= 0 && Labyrinth.LevelPlayerMonster[i - 1] != null) {
                            if (Labyrinth.LevelPlayerMonster[i - 1].mData.mElement == 1 || Labyrinth.LevelPlayerMonster[i - 1].mData.race == 3) {
                                index = Labyrinth.LevelPlayerMonster[i - 1]._team;

                                AddParamToList(new int[] { index, 6 + index, 12 + index, 18 + index, 24 + index }, _toElement, _isToLv2);
                            }
                        }
                    }
                }

                if (_defaultPlayerMonsterInstance != null) {
                    index = _defaultPlayerMonsterInstance._team;
                }

                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true);

                for (int i = 0; i < _amendGemIndicesList.Count; i++) {
                    OBDEZA.MIntArray tmp = GetPuzzleGemIndex();

                    if (tmp != null && tmp.Length > 0) {
                        tmp = ArraySetLib.Intersection(tmp, _amendGemIndicesList[i]);
                    }

                    OBDEZA.MIntArray tmpToFire = new OBDEZA.MIntArray(tmp.ToIntArray().Where((int gemPos) => {
                        return (gemPos >= 0 && gemPos <= 5) || (gemPos >= 12 && gemPos <= 17) || (gemPos >= 24 && gemPos <= 29);
                    }).ToArray());     // 1 : 불

                    OBDEZA.MIntArray tmpToLight = new OBDEZA.MIntArray(tmp.ToIntArray().Where((int gemPos) => {
                        return (gemPos >= 6 && gemPos <= 11) || (gemPos >= 18 && gemPos <= 23);
                    }).ToArray());    // 6 : 빛

                    if (tmpToFire != null && tmpToFire.Length > 0) {
                        Puzzle.SkillChangeElement(tmpToFire, new OBDEZA.MIntParam(1), _toLv2s[i], tmpToFire.Length, 4);
                    }

                    if (tmpToLight != null && tmpToLight.Length > 0) {
                        Puzzle.SkillChangeElement(tmpToLight, new OBDEZA.MIntParam(6), _toLv2s[i], tmpToLight.Length, 4);
                    }
                }

                SkillInstance.endWholeRoundEvent -= new VoidDelegate(EndWholeRoundFunc);

                _activating = false;

                _amendGemIndicesList.Clear();
                _toElements.Clear();
                _toLv2s.Clear();
                _toRace.Clear();

                RestoreGameplay.SaveGame(false);
                break;

            case 31: // 슬라임의 성장 (317)
                PuzzleGem[] curPuzzleGem = Puzzle.instance.puzzleGems;

                // The last six entries of puzzleGems, collected from the end backwards, become
                // _toElement at Lv2 with race 5. On a 30-gem board this is 29 down to 24, the
                // bottom row.
                int[] indices = new int[6];

                for (int i = curPuzzleGem.Length - 1; i >= curPuzzleGem.Length - 6; i--) {
                    indices[(curPuzzleGem.Length - 1) - i] = i;
                }

                Puzzle.SkillChangeElement(indices, _toElement, true, indices.Length, 4, true, true, 5);

                SkillInstance.endWholeRoundEvent -= new VoidDelegate(EndWholeRoundFunc);

                _activating = false;

                RestoreGameplay.SaveGame(false);
                break;
            
            /*
             *  이함의 흩날림 (1592)
            */
            case 53:
                // Writes back the recorded element-2 and element-6 positions. On boards longer
                // than 30, each recorded position is first shifted by 18 in place.
                for (int i = 1; i < 7; i++) {
                    if (recordElementIndex[i] != null && recordElementIndex[i].Count > 0) {
                        if (Puzzle.protectedInstance.puzzleGems.Length > 30) {
                            for (int j = 0; j < recordElementIndex[i].Count; j++) {
                                recordElementIndex[i][j] += 18;
                            }
                        }

                        Puzzle.SkillChangeElement(new OBDEZA.MIntArray(recordElementIndex[i].ToArray()), new OBDEZA.MIntParam(i), new OBDEZA.MBoolParam(_isToLv2), recordElementIndex[i].Count, 4);
                    }
                }
                SkillInstance.endWholeRoundEvent -= new VoidDelegate(EndWholeRoundFunc);
                break;
        }
    }

    /// <summary>
    /// Uses exactly one slot and advances the shared counter, so Load must read one slot at the
    /// same point.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter) {
        saveArray[saveArrayCounter++] = _activating ? 1 : 0;
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter) {
        _activating = saveArray[saveArrayCounter++] == 1 ? true : false;

        // Subscribes again so that a change still waiting when the game was saved runs at the next
        // round end.
        if (_activating) {
            SkillInstance.endWholeRoundEvent += new VoidDelegate(EndWholeRoundFunc);
        }
    }

    /// <summary>
    /// Wraps plain ints into MIntArray, MIntParam and MBoolParam for the queue.
    /// </summary>
    private void AddParamToList(int[] gemIndices, int element, bool toLv2 = false, int toRace = 0) {
        AddParamToList(OBDEZA.MIntArray.ConvertFromIntArray(gemIndices), new OBDEZA.MIntParam(element), new OBDEZA.MBoolParam(toLv2), toRace);
    }

    private void AddParamToList(OBDEZA.MIntArray gemIndices, OBDEZA.MIntParam element, OBDEZA.MBoolParam toLv2, int toRace) {
        // Drops groups that are null, empty or aimed at an element outside 1 to 6, so values such
        // as 0 or -8 queue nothing. Accepted entries go into all four lists together, which keeps
        // their indexes aligned.
        if (gemIndices != null && gemIndices.Length > 0 && element.Value > 0 && element.Value < 7) {
            _amendGemIndicesList.Add(gemIndices);
            _toElements.Add(element);
            _toLv2s.Add(toLv2);
            _toRace.Add(toRace);
        }
    }
}
