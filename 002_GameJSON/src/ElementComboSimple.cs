/*
 * A boss attribute that counts combos of one element during a turn, shows them as ring stones
 * around a centre, and makes the enemy attack once more per counted combo. EatComboFunc lights one
 * stone per counted combo up to _goalCombo. When _countDropCombo is false it counts only before
 * new gems fall. FingerDownFunc zeroes the count at each new touch. PerformPlayerAttackFunc zeroes
 * the players' aim power if any combo was counted, and SeparateEnemyAttackFunc queues the extra
 * attacks. Three UpdateControl handlers form a cycle: appear until the ring is open, slow spin,
 * then disappear at round end.
 */
using UnityEngine; 
using System.Collections; 
using System.Collections.Generic;

public class ElementComboSimple : NewEnemyAttribute {

	int _goalCombo; 
	int _element; 
	bool _countDropCombo; 

	OBDEZA.MIntParam _e_comboCount = new OBDEZA.MIntParam(); 
	int _comboCount{
		get{
			return _e_comboCount.Value; 
		}
		set{
			_e_comboCount.Value = value; 
		}
	}

	/// <summary>
	/// Turned false when new gems start to drop and back to true on player attack, so skyfall
	/// combos are skipped unless _countDropCombo is set.
	/// </summary>
	bool duringFirstDetect = false; 

	Material ruinMaterial,ruinMaterial20; 

	Transform[] ruinStonesT; 
	GameObject[] ruinStonesGO; 
	Renderer[] ruinStonesR;
	Transform ruinStoneParent; 
	GameObject particleEffectGO; 

	float distanceFromCenter; 

	public ElementComboSimple(int goalCombo,int element,bool countDropCombo = false){
		_goalCombo = goalCombo; 
		_element = element; 
		_countDropCombo = countDropCombo; 
	}

	override protected void _Activate(){
		SkillInstance.eatComboEvent += EatComboFunc; 
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc; 
		SkillInstance.fingerDownEvent += FingerDownFunc; 
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
		SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc; 
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc; 

		particleEffectGO = Resources.Load("BossComboEffectFire") as GameObject; 

		ruinStoneParent = new GameObject().transform; 
		ruinStoneParent.position = new Vector3(GUILibObject.width/2,-0.93f,GUILib.getLayerZPos(GUIDepthLayer.background2));

		// One stone, renderer and particle object per goal combo, all parented to ruinStoneParent.
		ruinStonesT = new Transform[_goalCombo]; 
		ruinStonesGO = new GameObject[_goalCombo]; 
		ruinStonesR = new Renderer[_goalCombo]; 
		ruinMaterial = new Material(ShaderLib.normalShader);
		ruinMaterial.mainTexture = Resources.Load("comboBoss/"+3+"b_T64_RGBA4") as Texture; 
		ruinMaterial.color = new Color(Element.ELEMENTCOLOR[_element].r,Element.ELEMENTCOLOR[_element].g,Element.ELEMENTCOLOR[_element].b,0.6f);
		ruinMaterial20 = new Material(ShaderLib.normalShader);
		ruinMaterial20.mainTexture = ruinMaterial.mainTexture; 
		// The unlit material uses one third of the element colour; lit stones switch to
		// ruinMaterial at full colour.
		ruinMaterial20.color = new Color(Element.ELEMENTCOLOR[_element].r/3,Element.ELEMENTCOLOR[_element].g/3,Element.ELEMENTCOLOR[_element].b/3,0.6f);
		for(int i = 0;i<_goalCombo;i++){
			ruinStonesT[i] = GUILib.addPic(0,0,0.06f,ruinMaterial20,new Float4(0,0,1,1));
			GameObject go = GameObject.Instantiate(particleEffectGO) as GameObject;
			go.transform.parent = ruinStonesT[i]; 
			ruinStonesGO[i] = go; 
			ruinStonesR[i] = ruinStonesT[i].GetComponent<Renderer>(); 
			go.transform.localPosition = new Vector3(0,-0.1f,-0.2f);
			ruinStonesT[i].parent = ruinStoneParent; 
		}

		// Parenting under this transform ties the ring's lifetime to that shared effect root as
		// well as to _DeActivate.
		ruinStoneParent.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT; 

		for(int i = 0;i<_goalCombo;i++){
			ruinStonesGO[i].SetActive(false); 
		}

		UpdateControl.myEvent += UpdateAppear; 

		duringFirstDetect = true; 
	}

	override protected void _DeActivate(){
		SkillInstance.eatComboEvent -= EatComboFunc; 
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc; 
		SkillInstance.fingerDownEvent -= FingerDownFunc; 
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc; 
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc; 
		SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc; 
		UpdateControl.myEvent -= UpdateDisappear;
		UpdateControl.myEvent -= UpdateAppear;
		UpdateControl.myEvent -= MyUpdate;

		if(ruinStoneParent != null){
			GameObject.Destroy(ruinStoneParent.gameObject); 
		}
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, 
		Vector3 pos, PuzzleGem[] eatenGem,ref float percent, ref float additonalPercentToMagnitude){
		// Stone _comboCount-1 is lit after each increment, and the goal check keeps that index
		// inside the arrays.
		if(_countDropCombo){
			if(element == _element && _comboCount < _goalCombo){
				_comboCount += 1; 
				ruinStonesR[_comboCount-1].sharedMaterial = ruinMaterial; 
				ruinStonesGO[_comboCount-1].SetActive(true);
			}
		}else{
			if(duringFirstDetect){
				if(element == _element && _comboCount < _goalCombo){
					_comboCount += 1; 
					ruinStonesR[_comboCount-1].sharedMaterial = ruinMaterial; 
					ruinStonesGO[_comboCount-1].SetActive(true);
				}
			}
		}
	}

	void FirstGemMoveDownFunc(){
		duringFirstDetect = false; 
	}

	void PerformPlayerAttackFunc(){
		if(_comboCount > 0){
			foreach(PlayerMonsterInstance pmI in Labyrinth.LevelPlayerMonster){
				// Every player monster's aim power goes to 0 when at least one combo was counted.
				pmI.mData.mAimPower = 0; 
				pmI.JumpDigital();
			}
		
		}
		duringFirstDetect = true; 
	}

	void FingerDownFunc(int a,int b){
		// Each new touch starts the count from zero.
		_comboCount = 0; 
	}

	void EndWholeRoundFunc(){
		// All three animation handlers are removed before UpdateDisappear is added, so it is never
		// added twice and never runs alongside the others.
		UpdateControl.myEvent -= UpdateDisappear;
		UpdateControl.myEvent -= UpdateAppear;
		UpdateControl.myEvent -= MyUpdate;
		UpdateControl.myEvent += UpdateDisappear; 
	}

	void SeparateEnemyAttackFunc(EnemyInstance enemyInstance,ref bool enemyStillPerformAttack,ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		if(enemyInstance == _enemyInstance){
			if(_comboCount > 0){
				// With 3 combos, any extra time below 0.6 becomes 0.8, which leaves room for
				// attacks at 0.2, 0.4 and 0.6 seconds.
				if(additionalSeparateTime < 0.2f*_comboCount){
					additionalSeparateTime = 0.2f*(1+_comboCount); 
				}
				
				CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack(_comboCount));
			}
		}
	}

	IEnumerator StartAdditionalEnemyAttack(int comboDifference){
		for(int i = 0;i<comboDifference;i++){
			yield return new WaitForSeconds(0.2f); 
			// Each extra attack is skipped if the enemy has died, is dying or is hidden by then.
			if(!_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided){
				Labyrinth.instance.EnemyStartAttack(_enemyInstance); 
			}
		}
	}

	void MyUpdate(){
		// The ring turns at 30 degrees per second, and each stone's rotation is reset so it stays
		// upright.
		ruinStoneParent.Rotate(0,0,-30*Time.deltaTime);
		for(int i = 0;i<_goalCombo;i++){
			ruinStonesT[i].rotation = Quaternion.identity; 
		}
	}

	void UpdateAppear(){
		Debug.Log("UpdateAppear"); 
		// The radius grows 1 unit per second and stops at 0.75 after about 0.75 seconds, then
		// control passes to MyUpdate.
		distanceFromCenter += 1*Time.deltaTime; 
		if(distanceFromCenter > 0.75f){
			distanceFromCenter = 0.75f;
			UpdateControl.myEvent -= UpdateAppear;
			UpdateControl.myEvent += MyUpdate;
		}
		for(int i = 0;i<_goalCombo;i++){
			ruinStonesT[i].localPosition = new Vector3(0,distanceFromCenter,0); 
			// Each stone is placed straight up at the current radius, then rotated about the
			// centre by 360/_goalCombo times its index. With a goal of 4, that gives 0, 90, 180
			// and 270 degrees.
			ruinStonesT[i].RotateAround(ruinStoneParent.position,Vector3.back,360f/_goalCombo*i); 
		}
		ruinStoneParent.Rotate(0,0,-360*Time.deltaTime);
		for(int i = 0;i<_goalCombo;i++){
			ruinStonesT[i].rotation = Quaternion.identity; 
		}
	}

	void UpdateDisappear(){
		// Shrinks twice as fast as it grows. At zero every stone returns to the dim material with
		// its particles hidden, ready for the next appear pass.
		distanceFromCenter -= 2*Time.deltaTime; 
		Debug.Log("UpdateDisappear"); 
		if(distanceFromCenter < 0){
			distanceFromCenter = 0; 

			for(int i = 0;i<_goalCombo;i++){
				ruinStonesR[i].enabled = true; 
				ruinStonesR[i].sharedMaterial = ruinMaterial20; 
				ruinStonesGO[i].SetActive(false);
			}

			UpdateControl.myEvent += UpdateAppear;
			UpdateControl.myEvent -= UpdateDisappear;
		}
		for(int i = 0;i<_goalCombo;i++){
			ruinStonesT[i].localPosition = new Vector3(0,distanceFromCenter,0); 
			ruinStonesT[i].RotateAround(ruinStoneParent.position,Vector3.back,360f/_goalCombo*i); 
		}
		ruinStoneParent.Rotate(0,0,-360*Time.deltaTime);
		for(int i = 0;i<_goalCombo;i++){
			ruinStonesT[i].rotation = Quaternion.identity; 
		}
	}

}
