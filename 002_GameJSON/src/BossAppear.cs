/*
 * Plays a boss entrance. StartEffect picks and starts the background music, plays the appear
 * sound, turns every face material black and enables Update. Update scrolls each material's
 * texture offset and brightens its colour during the last fifth of aimAppearLong. Once that time
 * has passed, it restores white and a zero offset and destroys the component. Materials must be
 * added after Awake, which replaces the list; with an empty list the loop never runs and the
 * component stays enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossAppear : MonoBehaviour
{
	Matrix4x4 theMatrix;

	public List<Material> enmeyFace_Mat;

	public float aimScale = 2;
	public float aimAppearLong = 0.3f;
	public float aimDarkScale = 0;

	Color _mColor;
	Material _mMaterial;

	float _proccessedAppear = 0;
	float _processRatio;
	void Awake()
	{
		enabled = false;
		enmeyFace_Mat = new List<Material>();
	}

	void Update()
	{
		_proccessedAppear += Time.deltaTime;
		
		_processRatio = _proccessedAppear / aimAppearLong;

		if( _processRatio < 0.1f )
		{
			aimDarkScale = 0;
		}

		// Offset y falls from 2 at the start to 1 when the ratio reaches 1.
		aimScale = 2f - 1f*_processRatio;


		if( _processRatio > 0.8f )
		{
			// Maps ratio 0.8 to 1 onto 0 to 1. For example, at 0.9 this gives 0.5, so each colour
			// channel becomes 0.51.
			aimDarkScale = (_processRatio - 0.8f)* 5f;
			CountTheColor();
		}
		
		for(int i = 0; i < enmeyFace_Mat.Count; i++)
		{
			changeOffeset( i );
			AssignMaterial( i );

			if( _proccessedAppear > aimAppearLong )
			{
				enmeyFace_Mat[i].color = new Color( 1,1,1, 1);
				enmeyFace_Mat[i].SetTextureOffset("_MainTex", new Vector2(0 ,0) );

				if( i == enmeyFace_Mat.Count -1 )
				{
					enmeyFace_Mat.Clear();
					Destroy( this );
				}
			}
		}
	}

	void changeOffeset( int i )
	{
		enmeyFace_Mat[i].SetTextureOffset("_MainTex", new Vector2(0 , aimScale) );
	}

	void CountTheColor()
	{
		_mColor.r = aimDarkScale * 0.98f + 0.02f;
		_mColor.g = aimDarkScale * 0.98f + 0.02f;
		_mColor.b = aimDarkScale * 0.98f + 0.02f;
		_mColor.a = aimDarkScale * 0.98f + 0.02f;
	}

	void AssignMaterial( int i )
	{
		enmeyFace_Mat[i].color = _mColor;
	}

	public void StartEffect()
	{
		if(GuildWarfareManager.GetInstance().isGuildWarfareGamePlay && Labyrinth.instance.CheckEnemyMonsterBGM() != Sound1.EnemyMonsterBGM.None )
		{
			AudioController.bgm.Play( Labyrinth.instance.CheckEnemyMonsterBGM() );
			Labyrinth.instance._isPlayingSpecialBGM = true;
		}
		else
		{
			AudioController.bgm.Play( Game.runtimeData.currentFloor.bossMusic );
			Labyrinth.instance._isPlayingSpecialBGM = false;
		}

		AudioController.sfx.Play( Sound1.instance.LoadSound1( Sound1.Sound1AudioClip.bossAppear ) );

		_mColor = Color.black;

		for(int i = 0; i < enmeyFace_Mat.Count ; i++)
		{
			AssignMaterial( i );
		}

		enabled = true;
	}
}
