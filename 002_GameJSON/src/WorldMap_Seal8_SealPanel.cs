/*
 * A world-map panel for a sealed gate shows which of five story items (71 to 75) the player holds.
 * Tapping it either plays a gate-opening animation and enters zone 15, or shows a hint dialog.
 * WillEnter loads textures, offsets the panel, wires the tap handler, builds the sprite list that
 * the fade tweens iterate, and toggles the item icons. Tapped sets ViewController.block, and each
 * of its branches clears it, either in the animation callback or after the dialog is shown.
 * OnDestroy unloads the textures and releases the block.
 */
using System.Collections.Generic;
using UnityEngine;
using TOS;

public class WorldMap_Seal8_SealPanel : View {
	#region Prefab Objects

	public Button panelButton;

	public GameObject panel_GO;
	public GameObject panel_L_GO;
	public GameObject panel_R_GO;
	public tk2dSprite panelBase_Sprite;
	
	public tk2dSprite[] panel_Sprites;

	public tk2dSprite[] item_Sprites;
	
	#endregion

	#region Private Variables

	/// <summary>
	/// Filled in WillEnter from the panel and item sprites; _FadeIn and _FadeOut iterate it, so
	/// they rely on WillEnter having run first.
	/// </summary>
	private List<tk2dSprite> _allSprites;

	/// <summary>
	/// Set when the gate animation starts and cleared in its completion callback, so repeated taps
	/// cannot restart it.
	/// </summary>
	private bool _onOpenGateAnimation;

	#endregion

	#region Material Override

	public ResourcesManager.TextureLoader.LiquidableAssets[] liquidableAssets;

	#endregion

	#region View Implementation
	
	public override void Setup(ViewData data){
		base.Setup(data);

		this.data = data;
	}
	
	public override void WillEnter(){

		//먼저 어셋을 로드해준다.
		this._CheckAssets();

		panelButton.GetComponent<BoxCollider>().size = new Vector3(420f, 500f, 0f);

		//Common.WORLDMAP_SEAL8_PANEL_Y만큼 y축 이동.
		this.panel_GO.transform.localPosition = new Vector3(
			this.panel_GO.transform.localPosition.x,
			this.panel_GO.transform.localPosition.y + Common.WORLDMAP_SEAL8_PANEL_Y,
			this.panel_GO.transform.localPosition.z
		);
		panelButton.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, 0f);

		this.panelButton.onTap = () => {
			this.Tapped();
		};

		// Recreated on each entry so the list never holds the same sprite twice.
		this._allSprites = new List<tk2dSprite>();
		foreach(tk2dSprite s in this.panel_Sprites){
			this._allSprites.Add(s);
		}
		foreach(tk2dSprite s in this.item_Sprites){
			this._allSprites.Add(s);
		}

		// Hidden here and shown only when _OpenGateAnimation starts.
		this.panelBase_Sprite.GetComponent<Renderer>().enabled = false;
		
		// Icon i shows item 71+i, so item_Sprites needs at least five entries.
		this.item_Sprites[0].GetComponent<Renderer>().enabled = this._HasItem(71);
		this.item_Sprites[1].GetComponent<Renderer>().enabled = this._HasItem(72);
		this.item_Sprites[2].GetComponent<Renderer>().enabled = this._HasItem(73);
		this.item_Sprites[3].GetComponent<Renderer>().enabled = this._HasItem(74);
		this.item_Sprites[4].GetComponent<Renderer>().enabled = this._HasItem(75);

		base.WillEnter();
	}

	public override bool ShouldEnterScene(){
		this._titleName = Locale.t("ZONE_15");

		return base.ShouldEnterScene();
	}
	
	/// <summary>
	/// Zones of type NONE are ignored with no sound; story zones open the story list, and other
	/// zones open the stage view.
	/// </summary>
	private void ToZone(int zoneId){
		Zone zone = Game.database.zones[zoneId];
		
		if(zone.type == Zone.Type.NONE){
			return;
		}
		
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		
		Game.SetCurrentZone(zone.zoneId, false);
		if(zone.type == Zone.Type.STORY){
			ViewController.SwitchView(ViewIndex.WORLDMAP_STORYLIST);
		}
		else{
			ViewController.SwitchView(ViewIndex.WORLDMAP_STAGE);
		}
	}

	private void ToStage(Floor floor){
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		
		// Zone is set before stage, then the floor view opens.
		Game.SetCurrentZone(floor.stage.zone.zoneId, false);
		Game.SetCurrentStage(floor.stage, false);
		ViewController.SwitchView(ViewIndex.WORLDMAP_FLOOR);
	}
	
	public void Tapped(){

		// While a dialog exists or the gate is opening, the tap is dropped before the block is
		// set, so nothing has to be released.
		if(Owl.instance != null)
			return;
		if(this._onOpenGateAnimation)
			return;

		ViewController.block = true;

		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

		// Press feedback: shrinks to 0.98 over 0.05s, then springs back.
		this.ScaleDown( () => {
			this.ScaleUp();
		});


		// All five items held opens the gate; fewer shows a hint instead.
		if(this._GetCollectedItemCount() >= 5){

			this._onOpenGateAnimation = true;
			this._OpenGateAnimation( () => {
				this.ToZone(15);
				this._onOpenGateAnimation = false;
				ViewController.block = false;
			});
		}
		else{
			string floorName = string.Empty;
			string itemName = string.Empty;

			Floor floor = null;
			// A missing hint floor falls through to the generic LABEL_820 dialog.
			Game.database.floors.TryGetValue(Game.runtimeData.zone8DisplayHintId, out floor);
			if(floor != null){
				floorName = floor.name;
				// Zones 10 to 14 map to items 71 to 75; any other zone leaves itemName empty in
				// the hint text.
				switch(floor.stage.zone.zoneId){
				case 10:
					itemName = Locale.t("ITEM_71");
					break;
				case 11:
					itemName = Locale.t("ITEM_72");
					break;
				case 12:
					itemName = Locale.t("ITEM_73");
					break;
				case 13:
					itemName = Locale.t("ITEM_74");
					break;
				case 14:
					itemName = Locale.t("ITEM_75");
					break;
				}

				DialogBuilder builder = new DialogBuilder();
				Owl.Create();
				// An already star-cleared floor gets only an OK button; otherwise the hint names
				// floor and item and offers a button that jumps to that floor.
				if(floor.isStarsCleared == true){
					builder.SetTitle(Locale.t("LABEL_820"), 0, 0);
					builder.AddButton(
						Locale.t("LABEL_OK"), 
						() => {
							Owl.instance.Kill();
						}
					);
				}
				else{
					builder.SetTitle(Locale.t("LABEL_814", "@floor", floorName, "@item", itemName), 0, 0);
					builder.AddButton(
						Locale.t("LABEL_OK"), 
						() => {
							Owl.instance.Kill();
						}
					);
					builder.AddButton(
						Locale.t("LABEL_809"), 
						() => {
							Owl.instance.Kill();
							if(floor != null){
								this.ToStage(floor);
							}
						}
					);
				}

				builder.Show();
			}
			else{
				DialogBuilder builder = new DialogBuilder();
				Owl.Create();
				
				builder.SetTitle(Locale.t("LABEL_820"), 0, 0);
				
				builder.AddButton(
					Locale.t("LABEL_OK"), 
					() => {
						Owl.instance.Kill();
					}
				);
				
				builder.Show();
			}
			// Released at once because the open dialog is tracked by Owl.instance, which the guard
			// at the top of Tapped checks.
			ViewController.block = false;
		}
	}

	/// <summary>
	/// For example, holding 71, 73 and 75 gives 3, which is short of the 5 needed.
	/// </summary>
	private int _GetCollectedItemCount(){
		int tcount = 0;
		tcount += this._HasItem(71) ? 1 : 0;
		tcount += this._HasItem(72) ? 1 : 0;
		tcount += this._HasItem(73) ? 1 : 0;
		tcount += this._HasItem(74) ? 1 : 0;
		tcount += this._HasItem(75) ? 1 : 0;
		return tcount;
	}
	
	/// <summary>
	/// The hash form is used only when a callback must be attached; it sets x and y alone, leaving
	/// z scale unchanged.
	/// </summary>
	public void ScaleDown(System.Action onComplete = null){
		if(onComplete == null){
			iTween.ScaleTo(this.panel_GO, new Vector3(0.98f, 0.98f, 1.0f), 0.05f);
		}
		else{
			iTween.ScaleTo(this.panel_GO, iTween.Hash(
				"x", 0.98f,
				"y", 0.98f,
				"time", 0.05f,
				"oncomplete", (System.Action<object>)((object newVal) => {
					onComplete();
				})
			));
		}
	}
	
	public void ScaleUp(){
		iTween.ScaleTo(this.panel_GO.gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.05f);
	}
	
	public override float OnEnter(){
		this._FadeIn();
		return base.OnEnter();
	}
	
	public override float OnExit(){
		this._FadeOut();
		return base.OnExit();
	}
	
	public override void OnEnterDidFinish(){
		base.OnEnterDidFinish();
	}
	
	public override void OnExitDidFinish(){
		base.OnExitDidFinish();
	}
	
	public override void BackPressed(){
		AudioController.sfx.Play(SfxId.BACK_PRESS);

		// Uses the back target passed in through Setup, falling back to the world map when it is
		// NONE.
		if(this.data.backViewIndex != ViewIndex.NONE){
			ViewController.SwitchView(this.data.backViewIndex);
		}
		else{
			ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
		}

		base.BackPressed();
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Tweens 0 to 130 over 0.7s with easeOutSine, moving the halves apart symmetrically at z 50;
	/// at half time the value is about 130·sin(π/4) ≈ 92.
	/// </summary>
	private void _OpenGateAnimation(System.Action onComplete){

		this.panelBase_Sprite.GetComponent<Renderer>().enabled = true;

		float posX = 0;
		iTween.ValueTo(
			this.gameObject,
			iTween.Hash(
				"time", 0.7f,
				"from", 0f, "to", 130f,
				"easetype", iTween.EaseType.easeOutSine,
				"onupdate", (System.Action<object>)((newVal) => {
					posX = (float)newVal;
					this.panel_L_GO.transform.localPosition = new Vector3(posX * -1.0f, 0, 50);
					this.panel_R_GO.transform.localPosition = new Vector3(posX, 0, 50);
				}),
				"oncomplete", (System.Action<object>)((newVal) => {
					if(onComplete != null){
						onComplete();
					}
				})	
			)
		);
	}

	private void _FadeIn(){

		// Alpha is forced to 0 first so the 0.25s tween starts from fully transparent.
		foreach(tk2dSprite s in this._allSprites){
			s.color = new Color(1f, 1f, 1f, 0.0f);
		}

		iTween.ValueTo(
			this.gameObject,
			iTween.Hash(
				"time", 0.25f,
				"from", 0f, "to", 1f,
				"onupdate", (System.Action<object>)((newVal) => {

					foreach(tk2dSprite s in this._allSprites){
						s.color = new Color(1f, 1f, 1f, (float)newVal);
					}

				})
			)
		);
	}

	private void _FadeOut(){
		
		// Alpha is forced to 1 so the fade-out starts from fully opaque even if a fade-in was cut
		// short.
		foreach(tk2dSprite s in this._allSprites){
			s.color = new Color(1f, 1f, 1f, 1.0f);
		}
		
		iTween.ValueTo(
			this.gameObject,
			iTween.Hash(
				"time", 0.25f,
				"from", 1f, "to", 0f,
				"onupdate", (System.Action<object>)((newVal) => {
					
					foreach(tk2dSprite s in this._allSprites){
						s.color = new Color(1f, 1f, 1f, (float)newVal);
					}
					
				})
			)
		);
	}
	
	private bool _HasItem(int id){
		return Common.HasStoryItem(id);
	}

	#endregion

	#region Unity Event

	private void OnDestroy(){
		this._UnloadAssets();

		// Cleared here too, in case the view is destroyed before a gate-animation callback has
		// run.
		ViewController.block = false;
	}

	#endregion

	#region Material Override
	/// <summary>
	/// Pairs with _UnloadAssets in OnDestroy for the same liquidableAssets.
	/// </summary>
	private void _CheckAssets(){
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(
			this.liquidableAssets);
	}
	
	private void _UnloadAssets(){
		ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(
			this.liquidableAssets,
			true
		);
	}
	#endregion
}
