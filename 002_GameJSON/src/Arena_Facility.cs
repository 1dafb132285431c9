/*
 * Fills one arena floor card from an ArenaFloorBasic. It shows the master's class icon and name,
 * then either the player's ranking or, in defense mode, the combat points collected so far. It
 * also adds an HP bar and a score-bonus badge, which sums the defense monsters' buffs. Setup does
 * all the work in one pass, and TotalSeconds feeds CombatPointCollected to turn the floor's expiry
 * timestamp into the displayed points.
 */
using UnityEngine;
using GameJSON;
using System;

public class Arena_Facility : iMonoBehaviour {

	public tk2dSpriteCollectionData combatPointCollection;
	public tk2dSprite rankIcon;
	public tk2dSprite rankLblIcon;
	public TextContent masterName;
	public TextContent masterRank;
	public Transform HpBarContainer;
	public GameObject BarPrefab;
	public ProgressBar HpBar;

	public ArenaFloorBasic floor;

	public tk2dSprite ScoreBonus_Sprite;
	public TextContent ScoreBonus_TC;

	public void Setup( ArenaFloorBasic floor, bool defense = false )
	{
		this.floor = floor;

		rankIcon.SetSprite( ArenaManager.GetInstance().GetClassSpriteName( ArenaManager.GetInstance().GetClassByRank( floor.masterRank, true ) ) );
		// With no master name only the class icon is set; the name, rank text, HP bar and bonus
		// badge keep whatever the prefab has.
		if ( floor.masterName == null )
			return;
		
		// 名称
		masterName.Text = floor.masterName;
		masterRank.Text = string.Empty;
		
		// 排名 or 获得积分
		if (defense)
		{
			rankLblIcon.Collection = combatPointCollection;
			rankLblIcon.SetSprite("pvp_coins");
			rankLblIcon.scale = Vector3.one/4f ;
			masterRank.Text = CombatPointCollected(TotalSeconds(floor.expiry)).ToString();
		}
		else
		{
			// Rank 0 shows dashes and ranks above 100 show "100+". Other ranks are zero-padded to
			// five digits, e.g. 42 becomes "00042"; the text was emptied above, so the append
			// yields just this string.
			string str = (floor.playerRank == 0)? "-----" : (floor.playerRank > 100)? "100+" : (floor.playerRank).ToString("D5");
			masterRank.Text += str;
		}

		// HP
		HpBar = Instantiate( BarPrefab ).GetComponent<ProgressBar>( );
		HpBar.Setup( HpBarContainer, new Rect( 24.0f, 10.0f, 500.0f, 22.0f ), new Vector2( 550f, 42f ));
		HpBar.transform.localScale = Vector3.one / 2f;
		// Health as a percentage, e.g. hp 300 of maxHp 1200 gives 25.
		HpBar.ChangeTo( floor.hp * 100f / floor.maxHp, false, 0.4f );

		float bonusRate = 0;
		if( floor.defenseMonsters!= null)
		{
			for( int i= 0 ; i < floor.defenseMonsters.Length; i++ )
			{
				ArenaManager.ArenaMonsterBuff buff = ArenaManager.GetInstance().GetDefenseMonsterBuff( floor.defenseMonsters[i] );
				if( buff != null  ) bonusRate += buff.defenseBuff;
			}
		}

		// The badge appears only above master rank 6 with a nonzero total, e.g. buffs 5 and 10
		// read "Score 15% ↑".
		if( floor.masterRank > 6)
		{
			if ( bonusRate == 0 )
			{
				ScoreBonus_Sprite.gameObject.SetActive(false);
			}
			else
			{
				ScoreBonus_Sprite.gameObject.SetActive(true);
				ScoreBonus_TC.Text = "Score " + bonusRate +"% ↑";
				ScoreBonus_TC.Commit();
			}
		}
		else
		{
			ScoreBonus_Sprite.gameObject.SetActive(false);
		}
	}

	public static int TotalSeconds( int expiryTimeStamp )
	{
		TimeSpan timeSpan = Common.timeDifference( Watchdog.GetDateTime( expiryTimeStamp ), Common.UtcNow );
		// Truncates to whole seconds from Common.timeDifference and floors at zero, so an expiry
		// already past counts as 0. The TimeSpan round trip returns the same integer.
		int totalSeconds = (int)timeSpan.TotalSeconds;
		totalSeconds = Mathf.Max(totalSeconds, 0 );
		
		return (int) TimeSpan.FromSeconds( totalSeconds ).TotalSeconds;
	}

    public int CombatPointCollected(int remainSec)
	{
		Debug.Log( "remaining Seconds: " + remainSec );
        int _totalTimeSec = ArenaManager.GetInstance().limitations.maxDefenseTime;
		int gotPointSec = _totalTimeSec - remainSec;
		Debug.Log( "Period: " + ArenaManager.GetInstance().limitations.floorOccupiedPointPeriod );
		Debug.Log( "RegenCoin: " + ArenaManager.GetInstance().limitations.floorOccupiedPoint );
        // Integer division counts only whole periods of elapsed defense time. E.g. max 3600 and
        // remaining 1500 give 2100 elapsed; with period 600, 10 points and base 5 that is 2100/600
        // = 3, then 3*10+5 = 35.
        int resultCombatPoint = gotPointSec/ArenaManager.GetInstance().limitations.floorOccupiedPointPeriod*ArenaManager.GetInstance().limitations.floorOccupiedPoint+ArenaManager.GetInstance().limitations.floorOccupiedPointBase;
        return resultCombatPoint;
    }
}
