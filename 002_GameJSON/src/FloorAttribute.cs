/*
 * Provides the base class for floor rules. A static table turns an attribute type index and its
 * int arguments into a concrete subclass, and each subclass implements Activate and a restore from
 * a shared save array. ForceGameOver adds a block object, clears status on the last thirty gems
 * and saves. In a coroutine it then blocks retry, applies a huge negative effect to the player,
 * and runs a particle effect along the HP bar; a per-frame subscription tracks that effect until
 * it ends. The nested ValueDisplay keeps a pool of eight icon, text and background lines: Create
 * builds them hidden, Display fades in the next free line, and UnDisplay fades them all out and
 * frees the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public abstract class FloorAttribute
{
	public static FloorAttribute[] currentFloorAttribute;
	private static bool _cannotRetry;

	private GameObject RoundLimitDeadEffect;

	public static int moveGemTimeLeft = -1;
	public static bool blockForceGameOver = false;
	public static bool blockForceGameOverForCutIn = false;

	public static ValueDisplay valueDisplayInstance;
	
	/// <summary>
	/// Indexed by floor attribute type; each entry reads only the argument slots it needs, so arg
	/// must hold at least that many values. Entries 0 and 3 return null, and entry 5 ignores its
	/// arguments.
	/// </summary>
	public static FloorAttributeDelegate[] initFloorAttribute = {

		(int[] arg)=>{return null;}	//0
		,(int[] arg)=>{ return new LimitedRoundFA(arg[0], arg[1]);}
		,(int[] arg)=>{ return new EnemyNotDisappearWhenDeadFA(arg[0]);}
		,(int[] arg)=>{ return null;}
		,(int[] arg)=>{ return new ChangeTeamMemberFA (arg[0]);}
		,(int[] arg)=>{ return new AutoMoveGem (true, true, 3);}	//5
		,(int[] arg)=>{ return new GameplayMultiPlayController ();}
		,(int[] arg)=>{ return new FreeRetry (arg[0]);}
		,(int[] arg)=>{ return new SpecialSkill_FloorAttribute ();}
		,(int[] arg)=>{ return new MiniGame_FloorAttribute (arg[0]);}
		,(int[] arg)=>{ return new FloorAttribute_TimedFloor(arg[0]);}
		,(int[] arg)=>{ return new FloorAttribute_GuildWar(arg[0]);}	//11
		,(int[] arg)=>{ return new FloorAttribute_OwlDialog(arg[0]);}	//12
	};

	/// <summary>
	/// The setter logs on every assignment, including when the value is unchanged.
	/// </summary>
	public static bool cannotRetry{
		get{
			return _cannotRetry;
		}
		set{
			Debug.Log("Update cannot retry logic :");
				_cannotRetry = value;
		}
	}
	
	public virtual void PreLoadResources(){
		
	}
	
	public abstract void Activate();
	/// <summary>
	/// The counter is passed by ref so that an implementation can advance it past the slots it
	/// reads; Save takes it the same way and by default writes nothing.
	/// </summary>
	public abstract void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter);
	public virtual void Save(int[] saveArray, ref int saveArrayCounter){}
	
	/// <summary>
	/// StartCoroutine runs ForceGameOver2 up to its first yield, so with waitTime &lt;= 0 the whole
	/// coroutine finishes before the gem loop and the save; with a positive wait, they run first.
	/// </summary>
	public void ForceGameOver(float waitTime = -1){
		SkillInstance.AddBlock().transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;
		CoroutineControl.instance.StartCoroutine(ForceGameOver2(waitTime));
		
		// Walks the thirty highest gem indices downward, e.g. 36 gems gives 35 down to 6, so at
		// least thirty gems must exist.
		int i = Puzzle.numOfPuzzleGem-1;
		for (int k=0;k<30;k++){
			Puzzle.protectedInstance.puzzleGems[i].RemoveAllStatus();
			i--;
		}
		RestoreGameplay.SaveGame(false);
	}
	
	IEnumerator ForceGameOver2(float waitTime){
		if (waitTime > 0){
			yield return new WaitForSeconds(waitTime);
		}
		
		cannotRetry = true;
		
		// Spawns the effect at the right edge of the loss bar, 12 units nearer on z, then parents
		// it to that bar.
		RoundLimitDeadEffect = Object.Instantiate(Resources.Load ("RoundLimitDeadEffect"), new Vector3(Labyrinth.newHPBar.loss_9SpriteR.transform.position.x  
		                + Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x, Labyrinth.newHPBar.loss_9SpriteR.transform.position.y, Labyrinth.newHPBar.loss_9SpriteR.transform.position.z  - 12), Quaternion.Euler (0,90,270)) as GameObject;
		RoundLimitDeadEffect.transform.parent = Labyrinth.newHPBar.loss_9SpriteR.transform;
		UpdateControl.myEvent += RoundLimitDeadEffectUpdate;
		
		// The value is large enough that the HP bar runs to its end, which the update handler
		// waits for.
		Labyrinth.instance.ApplyEffectToPlayer(-100000000f, false);
		
		// Once Unity destroys the object after four seconds, the field compares equal to null and
		// the update handler unsubscribes itself.
		Object.Destroy(RoundLimitDeadEffect, 4);
	}
	
	/// <summary>
	/// Runs every frame while subscribed, keeping the effect 0.13 to the left of the loss bar's
	/// left edge (position minus width) and 0.05 lower.
	/// </summary>
	void RoundLimitDeadEffectUpdate(){
		if (RoundLimitDeadEffect == null){
			UpdateControl.myEvent -= RoundLimitDeadEffectUpdate;
			return;
		}
		RoundLimitDeadEffect.transform.position = Labyrinth.newHPBar.loss_9SpriteR.transform.position - new Vector3 (Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x + 0.13f, 0.05f, 12);
		
		// Stops only once the loss bar is as wide as the HP bar and the effect has come within 0.2
		// of the HP bar's x; it then lets particles fade for two seconds before destroying.
		if (Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x == Labyrinth.newHPBar.hp_9SprtieR.bounds.size.x){
			if (Labyrinth.newHPBar.hp_9SprtieR.transform.position.x + 0.2f >= RoundLimitDeadEffect.transform.position.x){
				RoundLimitDeadEffect.GetComponent<ParticleSystem>().Stop();
				UpdateControl.myEvent -= RoundLimitDeadEffectUpdate;
				Object.Destroy(RoundLimitDeadEffect, 2);
				RoundLimitDeadEffect = null;
			}
		}
	}
	
	/// <summary>
	/// The instance is created lazily, but Create runs on every call, so each call instantiates a
	/// fresh set of eight lines into it.
	/// </summary>
	public static void ValueDisplayInit(){
		if (valueDisplayInstance==null){
			valueDisplayInstance = new ValueDisplay();
		}
		valueDisplayInstance.Create();
	}

	/// <summary>
	/// Line i of each array belongs together; displayedIndex is the next free line, and it is reset
	/// only by UnDisplay.
	/// </summary>
	public class ValueDisplay{
		tk2dSprite[] iconSprite = new tk2dSprite[8];
		MeshFilter[] iconMeshFilter = new MeshFilter[8];
		Renderer[] spriteR = new Renderer[8];
		Transform[] iconT = new Transform[8];

		Renderer[] textR = new Renderer[8];
		tk2dTextMesh[] text = new tk2dTextMesh[8];
		Transform[] textT = new Transform[8];

		TexObj[] texObj = new TexObj[8];
		Renderer[] backgroundR = new Renderer[8];
		Transform[] backgroundT = new Transform[8];

		tk2dSprite[] backgroundSpite = new tk2dSprite[8];

		Material texObjMat;

		int displayedIndex;
		float _initPos;

		/// <summary>
		/// Overwritten by SetTotalLine, which Create calls with 8.
		/// </summary>
		float lineSpaceY = 0.35f;
		public void Create(){
			Object valueObj = Resources.Load("miniGame/paleGoldenComboText");
			Object bgObj = Resources.Load("miniGame/skillValueBackground");

			for (int i=0;i<iconSprite.Length;i++){
				iconT[i] = Object.Instantiate(AssetBank.refineSkillIconT);
				spriteR[i] = iconT[i].GetComponent<Renderer>();
				iconSprite[i] = iconT[i].gameObject.GetComponent<tk2dSprite>();
				iconSprite[i].scale = new Vector3(0.005f, 0.005f, 1);
				iconT[i].parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
				spriteR[i].enabled = false;

				iconMeshFilter[i] = iconT[i].gameObject.GetComponent<MeshFilter>();

				GameObject go = (GameObject)Object.Instantiate(valueObj);
				textR[i] = go.GetComponent<Renderer>();
				text[i] = go.GetComponent<tk2dTextMesh>();
				textT[i] = go.transform;	
				textT[i].parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;

				go = new GameObject();
				texObj[i] = go.AddComponent<TexObj>();
				texObj[i].ReInit(131072, 1, null);
				texObj[i].isAnchorByWidth = false;
				texObj[i].height = 0.3f;
				texObj[i].myR.enabled = false;
				
				// All eight TexObj renderers share the first one's material.
				if (i==0){
					texObjMat = texObj[i].myR.sharedMaterial;
				}else{
					texObj[i].myR.sharedMaterial = texObjMat;
				}
								
				texObj[i].myT.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
				
				go = (GameObject)Object.Instantiate(bgObj);
				backgroundR[i] = go.GetComponent<Renderer>();
				backgroundT[i] = go.transform;
				backgroundT[i].parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;

				backgroundSpite[i] = go.GetComponent<tk2dSprite>();
				backgroundSpite[i].scale = new Vector3(0.3f, 0.3f, 1);
				ModifyMesh.ChangePivotPoint(go.GetComponent<MeshFilter>().sharedMesh, TextAnchor.MiddleCenter);
				
				backgroundR[i].enabled = false;
				
			}
			
			newLinePrefab = (GameObject)Resources.Load("MiniGame/chargePlayerPS");

			// With 8 lines the spacing is 0.35 + 0.35*(7-8)/7 = 0.30.
			SetTotalLine(8);
		}

		public void Display(string iconID, string valStr, Vector3 effectTargetPos){
			_DisplayOneLine(iconID, valStr, effectTargetPos);
		}

		/// <summary>
		/// Has no bounds check, so more than eight calls between resets would index past the
		/// arrays.
		/// </summary>
		void _DisplayOneLine(string iconID, string valStr, Vector3 effectTargetPos){
			// Copied to a local so the animation closures keep this line's index after
			// displayedIndex is incremented below.
			int currentDisplayedIndex = displayedIndex;
			float yPos = _initPos-currentDisplayedIndex*lineSpaceY;
			
			// With a null iconID the icon stays hidden and keeps its old position, which the ball
			// effect below still starts from.
			if (iconID!=null){
				iconSprite[currentDisplayedIndex].SetSprite(iconID);
				ModifyMesh.ChangePivotPoint(iconMeshFilter[currentDisplayedIndex].sharedMesh, TextAnchor.MiddleCenter);
				
				spriteR[currentDisplayedIndex].enabled = true;
				iconT[currentDisplayedIndex].position = new Vector3(0.3f, yPos, GUILib.getLayerZPos(GUIDepthLayer.tutorialPic));
			}
			
			textR[currentDisplayedIndex].enabled = true;
			text[currentDisplayedIndex].text = valStr;
			text[currentDisplayedIndex].Commit();
			textT[currentDisplayedIndex].position = new Vector3(0.5f, yPos, GUILib.getLayerZPos(GUIDepthLayer.tutorialPic));
			
			backgroundR[currentDisplayedIndex].enabled = true;
			backgroundT[currentDisplayedIndex].position = new Vector3(1.4f, yPos, GUILib.getLayerZPos(GUIDepthLayer.tutorialPic)+0.1f);
			
			// Everything starts transparent so nothing flashes at full alpha before the curve's
			// first step.
			text[currentDisplayedIndex].color = ColorLib.transparent;
			text[currentDisplayedIndex].Commit();
			iconSprite[currentDisplayedIndex].color = ColorLib.transparent;
			backgroundSpite[currentDisplayedIndex].color = ColorLib.transparent;
			texObj[currentDisplayedIndex].myR.material.color = ColorLib.transparent;
			
			Vector3 textPos = textT[currentDisplayedIndex].position;
			Vector3 texObjPos = texObj[currentDisplayedIndex].myT.position;
			Vector3 iconPos = iconT[currentDisplayedIndex].position;
			// v runs from 0 to 1 over 0.25. Background alpha is min(2v, 1), and its x goes from
			// -1.9 to 0.7 by v = 0.5. After that, text, icon and TexObj fade in and slide from
			// up-right into place, e.g. at v = 0.75 they have alpha 0.5 and an offset of (0.067,
			// 0.033).
			AniLib.Self_AniCurve(delegate(float v, ref bool isEnd){
				if (v>0.5f){
					float v2 = (v-0.5f)*2.0f;
					Color c = new Color(1,1,1, v2);
					texObj[currentDisplayedIndex].myR.material.color = c;
					text[currentDisplayedIndex].color = c;
					text[currentDisplayedIndex].Commit();
					iconSprite[currentDisplayedIndex].color = c;
					v2 = 1.0f-v2;
					v2 /=15;
					texObj[currentDisplayedIndex].myT.position = texObjPos + new Vector3(v2*2, v2, 0);
					textT[currentDisplayedIndex].position = textPos + new Vector3(v2*2, v2, 0);
					iconT[currentDisplayedIndex].position = iconPos + new Vector3(v2*2, v2, 0);
				}
				v *= 2.0f;
				if (v>1) v = 1;
				backgroundSpite[currentDisplayedIndex].color = new Color(1,1,1, v);
				backgroundT[currentDisplayedIndex].position = new Vector3(-1.9f+2.6f*v, backgroundT[currentDisplayedIndex].position.y, backgroundT[currentDisplayedIndex].position.z);
			},new Keyframe(0,0), new Keyframe(0.25f,1));
			
			// A zero target means no trail, so Vector3.zero itself can't be used as a target.
			if (effectTargetPos != Vector3.zero){
				CoroutineControl.instance.StartCoroutine(CreateBallEffect(iconT[currentDisplayedIndex].position, effectTargetPos));
			}
			
			displayedIndex++;
		}

		/// <summary>
		/// After half a second, flies the particle prefab from the icon to the target on x and y
		/// over 0.3, holding z, then stops it and destroys it 0.5 seconds later.
		/// </summary>
		IEnumerator CreateBallEffect(Vector3 oriPos, Vector3 finalPos){
			yield return new WaitForSeconds(0.5f);

			GameObject go = GameObject.Instantiate(newLinePrefab, oriPos, Quaternion.identity) as GameObject;
			Transform t = go.transform;
			AniLib.Self_AniCurve(delegate(Vector3 v, ref bool isEnd){t.position = v;}, new Keyframe[]{new Keyframe(0,oriPos.x), new Keyframe(0.3f,finalPos.x, -10f, 0f)}, new Keyframe[]{new Keyframe(0,oriPos.y), new Keyframe(0.3f,finalPos.y, 5, 0f)}
					, new Keyframe[]{new Keyframe(0,oriPos.z), new Keyframe(0.3f,oriPos.z)}).CreateEnd(AniEndAction.DestroyAni, delegate(Transform tt){
						go.GetComponent<ParticleSystem>().Stop();
						GameObject.Destroy(go, 0.5f);
					});

		}
		
		GameObject newLinePrefab;

		public void UnDisplay(){
			// Snapshots the shown count and positions, so lines added during the fade are not
			// animated or hidden.
			int count = displayedIndex;
			Vector3[] textPos = new Vector3[count];
			Vector3[] texObjPos = new Vector3[count];
			Vector3[] iconPos = new Vector3[count];
			for (int i=0;i<count;i++){
				textPos[i] = textT[i].position;
				texObjPos[i] = texObj[i].myT.position;
				iconPos[i] = iconT[i].position;
			}
			
			// Reverses the fade-in over 0.2: alpha goes from 1 to 0, the background slides from
			// 0.7 back to -1.9, and the other parts drift up-right by up to 1/15.
			AniLib.Self_AniCurve(delegate(float v, ref bool isEnd){
				Color c = new Color(1,1,1, v);
				float v2  = 1.0f-v;
				v2/=15;
				for (int i=0;i<count;i++){
					texObj[i].myR.material.color = c;
					text[i].color = c;
					text[i].Commit();
					iconSprite[i].color = c;
					backgroundSpite[i].color = c;
					backgroundT[i].position = new Vector3(0.7f-2.6f*(1-v), backgroundT[i].position.y, backgroundT[i].position.z);
					
					texObj[i].myT.position = texObjPos[i] + new Vector3(v2, v2, 0);
					textT[i].position = textPos[i] + new Vector3(v2, v2, 0);
					iconT[i].position = iconPos[i] + new Vector3(v2, v2, 0);
				}
			},new Keyframe(0,1), new Keyframe(0.2f,0)).CreateEnd(AniEndAction.DestroyAni, delegate(Transform t){
				for (int i=0;i<count;i++){
					textR[i].enabled = false;
					spriteR[i].enabled = false;
					texObj[i].myR.enabled = false;
					backgroundR[i].enabled = false;
				}
				
				// Resets only if Display was not called during the fade; otherwise the index is
				// left as it is.
				if (displayedIndex == count){
					displayedIndex = 0;
				}
				
			});
		}

		public void SetTotalLine(int numLine){
			// Fewer lines get wider spacing, e.g. 1 line gives 0.35 + 0.35*6/7 = 0.65, and 7 lines
			// give 0.35; only 7 lines also raise the start to -0.48 of the screen height.
			lineSpaceY = 0.35f+0.35f*(7.0f-(float)numLine)/7.0f;
			_initPos = -0.5f * GUILibObject.height;
			if(numLine == 7){
				_initPos = -0.48f * GUILibObject.height;
			}
		}


	}

}
