/*
 * Runs a furnace screen where three runes or three rune essences are placed in slots, previewed
 * through the server and merged into a new rune or essence. Setup builds the icons and wires the
 * taps, and OnEnter slides the stage and the material panel in. A slot tap leads through a chooser
 * panel to a multi-select view, and the choice comes back through Game.runtimeData as material
 * type, id list, output type and target rare. _SetIconsAndTextures turns that id list into slot
 * icons and orbiting objects and counts the matches, and that count gates both the report and the
 * merge. A successful Game.MergeCraft starts a chain of iTween callbacks that ends in a result
 * pop-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Runes_Furnace_New_View : View
{
		/// <summary>
		/// Read once in Setup from the shared target rare. UpdateOrbitialRadius switches on this
		/// copy, not on the live runtime value.
		/// </summary>
		private RunesFurnaceViewTargetProduct targetProduct;
		/// <summary>
		/// Starting orbit radius given to each material object. MaterialTextureSlotRise tweens it
		/// down to materialOrbitRadiusAfterRise, so from 150 to 30 with these defaults.
		/// </summary>
		public int materialOrbitRadius = 150;
		public int materialOrbitRadiusAfterRise = 30;
		/// <summary>
		/// Given to each material object at setup. MaterialAcceleration tweens it to
		/// materialOrbitAcceleratedRevolution (30 to 2 with these defaults) over
		/// materialRiseDuration.
		/// </summary>
		public int materialOrbitRevolution = 30;
		public int materialOrbitAcceleratedRevolution = 2;
		public float materialScaleForIllusion = 0.2f;
		public GameObject stage;
		public tk2dSprite stageSprite;
		public iMonoBehaviour popUpCard_GO;
		public GameObject materialTextureSlotContainer;
		public Vector3 materialTextureSlotContainerRuneNormalPosition;
		public Vector3 materialTextureSlotContainerRuneEssenceNormalPosition;
		public GameObject[] materialTextureSlotGOArray;
		/// <summary>
		/// Keyed by slot index and filled by _SetIconsAndTextures. The fade, orbit, merge and split
		/// steps all read objects from here by slot.
		/// </summary>
		public Dictionary<int, CardView_RuneObject> dictOfMaterialRuneCardViewObject;
		public Dictionary<int, CardView_RuneEssenceObject> dictOfMaterialRuneEssenceCardViewObject;
		public Vector3 materialTextureSlotContainerFusionPosition;
		public Renderer lightOverlay_R;
		public GameObject lightBeam_GO;
		public Renderer bottomLight_R;
		public Renderer bottomLightBack_R;
		public ParticleSystem lightGlowEffect_PS;
		/// <summary>
		/// Indexed by slot. The two-material list gives the start angles when there are two
		/// materials, and the three-material list gives them otherwise.
		/// </summary>
		public List<int> twoMaterialInitialLocalAngularPosition;
		public List<int> threeMaterialInitialLocalAngularPosition;
		public GameObject runeOrRuneEssenceSelectionPanel;
		public TextContent title_runeOrRuneEssencePanel_TC;
		public Vector3 runeOrRuneEssenceSelectionPanelInitialPosition;
		public Vector3 runeOrRuneEssenceSelectionPanelOnStagePosition;
		private MenuIcon useRuneAsMaterial_MenuIcon;
		private MenuIcon useRuneEssenceAsMaterial_MenuIcon;
		public Transform useRuneAsMaterial_MenuIcon_Container;
		public Transform useRuneEssenceAsMaterial_MenuIcon_Container;
		public SingleButton buttonBackOnRuneOrRuneEssenceSelectionPanel;
		public GameObject runeOrRuneEssenceSelectionPanel2;
		public TextContent title_runeOrRuneEssencePanel2_TC;
		public TextContent title_runeOrRuneEssencePanel2_TC2;
		public Vector3 runeOrRuneEssenceSelectionPanel2InitialPosition;
		public Vector3 runeOrRuneEssenceSelectionPanel2OnStagePosition;
		public Transform rareArrow;
		private MenuIcon useRuneAsMaterial_MenuIcon2;
		private MenuIcon useRuneEssenceAsMaterial_MenuIcon2;
		public Transform useRuneAsMaterial_MenuIcon_Container2;
		public Transform useRuneEssenceAsMaterial_MenuIcon_Container2;
		private MenuIcon rare1_MenuIcon;
		private MenuIcon rare2_MenuIcon;
		private MenuIcon rare3_MenuIcon;
		public Transform rare1_MenuIcon_Container;
		public Transform rare2_MenuIcon_Container;
		public Transform rare3_MenuIcon_Container;
		public SingleButton buttonBackOnRuneOrRuneEssenceSelectionPanel2;
		public GameObject materialSelectionPanel;
		public GameObject materialSelectionMainDialog;
		public tk2dSlicedSprite panelBound;
		public float panelInitialHeight;
		public float panelExpandedHeight;
		public Transform blackBG;
		public float panelMaskInitialYScale;
		public float panelMaskExpandedYScale;
		public Vector3 materialSelectionPanelInitialPosition;
		public Vector3 materialSelectionPanelOnStagePosition;
		public Vector3 materialSelectionPanelExpandedPosition;
		public TextContent materialSelectionPanelTitle_TC;
		public TextContent materialSelectionPanelInstruction_TC;
		public Transform[] materialSlot_Icon_Containers;
		private GridViewDataCardIcon[] materialSlots_Icon;
		public tk2dSprite runeSoul;
		public tk2dSprite colorArrow;
		public SingleButton buttonBack;
		public SingleButton buttonConfirm;
		public SingleButton buttonReport;
		public SingleButton buttonRuneSwitch;
		public SingleButton buttonEssenceSwitch;
		/// <summary>
		/// True while the panel sits expanded with a report showing. _isShowingReport is a separate
		/// flag that is true only while a preview request is pending, and it stops repeated taps
		/// from sending more requests.
		/// </summary>
		private bool isReportShown;
		public GameObject runeReport;
		public Transform runeIconContainer;
		public Transform runeStarContainer;
		private RareStarIcon[] runeStar = new RareStarIcon[3];
		public TextContent runeMainRareTxt;
		public TextContent runeOtherRareLbl;
		public TextContent runeOtherRareTxt;
		public tk2dSprite[] runePatternIcon;
		public TextContent[] runePatternLbl;
		public TextContent[] runePatternTxt;
		public TextContent runePatternOtherLbl;
		public TextContent runePatternOtherTxt;
		public GameObject essenceReport;
		public Transform essenceIconContainer;
		public Transform essenceStarContainer;
		private RareStarIcon[] essenceStar = new RareStarIcon[3];
		public tk2dSprite[] essenceSkillIcon;
		public TextContent[] essenceSkillLbl;
		public TextContent[] essenceSkillTxt;
		public Material text_mat;
		public RuneReportScrollArea scrollArea;
		private bool _isShowingReport;
		/// <summary>
		/// Number of slot ids that matched an inventory entry in the last _SetIconsAndTextures
		/// pass. prefusionValidation requires exactly 3.
		/// </summary>
		private int _setMaterialCount;
		public bool byPassOnExitAnimation;
		public float fadeInDuration = 1f;
		public float fadeOutDuration = 0.4f;
		public float materialRiseDuration = 2f;
		public float splitAnimationDuration = 2f;
		public float splitDelayTime = 2.5f;
		public float scaleDuration = 0.3f;
		public iTween.EaseType easeType = iTween.EaseType.easeInBounce;
		public GameObject toNewRuneEffect_GO;
		public AnimationCurve curveScale;
		/// <summary>
		/// Stays -1 until a merge succeeds. OnLightOverlayComplete reads type 0 as a rune, 1 as an
		/// essence and any other value as no result.
		/// </summary>
		private int _targetId = -1;
		private int _targetType = -1;

		/// <summary>
		/// The order of these calls matters. ResetStage makes the dictionaries and CreateUIIcon
		/// makes the slot icons, and ResetMaterialSelection then reads both. The chooser panels
		/// also need their MenuIcons to exist before they can wire taps.
		/// </summary>
		public override void Setup(View.ViewData data = null)
		{
			base.Setup(data);
			this.targetProduct = Game.runtimeData.targetRuneFuranceRare;
			this.ResetStage();
			this.ResetAllPanelPosition();
			this.ResetAnimation();
			this.CreateUIIcon();
			this.SetupRuneOrRuneEssenceSelectionPanel();
			this.SetupRuneOrRuneEssenceSelectionPanel2();
			this.ResetMaterialSelection();
			this.SetupMaterialSelectionPanel();
		}

		private void ResetStage()
		{
			// The stage and the bottom lights start fully transparent, and FadeInStage and
			// UpdateBottomGlow raise the alpha later. The bottom lights use sharedMaterial, so the
			// alpha change reaches every renderer that shares those materials.
			this.stageSprite.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
			this.bottomLight_R.sharedMaterial.color = new Color(1f, 1f, 1f, 0f);
			this.bottomLightBack_R.sharedMaterial.color = new Color(1f, 1f, 1f, 0f);
			this.materialTextureSlotContainer.transform.localPosition = this.materialTextureSlotContainerRuneNormalPosition;
			// New dictionaries drop the references to material objects from an earlier visit, so
			// _SetIconsAndTextures creates new objects for the slots.
			this.dictOfMaterialRuneCardViewObject = new Dictionary<int, CardView_RuneObject>();
			this.dictOfMaterialRuneEssenceCardViewObject = new Dictionary<int, CardView_RuneEssenceObject>();
		}

		private void ResetAllPanelPosition()
		{
			this.runeOrRuneEssenceSelectionPanel.transform.localPosition = this.runeOrRuneEssenceSelectionPanelInitialPosition;
			this.materialSelectionPanel.transform.localPosition = this.materialSelectionPanelInitialPosition;
			this.runeOrRuneEssenceSelectionPanel2.transform.localPosition = this.runeOrRuneEssenceSelectionPanel2InitialPosition;
		}

		private void ResetAnimation()
		{
			// The overlay is made transparent and the beam is set to zero scale, so the fusion
			// finale starts from nothing.
			this.lightOverlay_R.material.color = new Color(1f, 1f, 1f, 0f);
			this.lightBeam_GO.transform.localScale = Vector3.zero;
		}

		private void CreateUIIcon()
		{
			this.useRuneAsMaterial_MenuIcon = MenuIcon.Create(MenuIcon.IconType.RUNE_BASE_MIX, this.useRuneAsMaterial_MenuIcon_Container, false);
			this.useRuneEssenceAsMaterial_MenuIcon = MenuIcon.Create(MenuIcon.IconType.ESSENCE_MIX, this.useRuneEssenceAsMaterial_MenuIcon_Container, false);
			this.useRuneAsMaterial_MenuIcon.transform.localPosition = new Vector3(-50f, 0f, 0f);
			this.useRuneEssenceAsMaterial_MenuIcon.transform.localPosition = new Vector3(-50f, 0f, 0f);
			this.useRuneAsMaterial_MenuIcon2 = MenuIcon.Create(MenuIcon.IconType.RUNE_BASE_MIX, this.useRuneAsMaterial_MenuIcon_Container2, false);
			this.useRuneEssenceAsMaterial_MenuIcon2 = MenuIcon.Create(MenuIcon.IconType.ESSENCE_MIX, this.useRuneEssenceAsMaterial_MenuIcon_Container2, false);
			this.useRuneAsMaterial_MenuIcon2.transform.localPosition = new Vector3(-50f, 0f, 0f);
			this.useRuneEssenceAsMaterial_MenuIcon2.transform.localPosition = new Vector3(-50f, 0f, 0f);
			this.rare1_MenuIcon = MenuIcon.Create(MenuIcon.IconType.RUNE_ESSENCE_1, this.rare1_MenuIcon_Container, false);
			this.rare2_MenuIcon = MenuIcon.Create(MenuIcon.IconType.RUNE_ESSENCE_2, this.rare2_MenuIcon_Container, false);
			this.rare3_MenuIcon = MenuIcon.Create(MenuIcon.IconType.RUNE_ESSENCE_3, this.rare3_MenuIcon_Container, false);
			this.rare1_MenuIcon.transform.localPosition = new Vector3(-50f, 0f, 0f);
			this.rare2_MenuIcon.transform.localPosition = new Vector3(-50f, 0f, 0f);
			this.rare3_MenuIcon.transform.localPosition = new Vector3(-50f, 0f, 0f);
			// Each report header gets its own icon at the container origin. The reference is not
			// kept after this.
			MenuIcon menuIcon = MenuIcon.Create(MenuIcon.IconType.RUNE_BASE_MIX, this.runeIconContainer, false);
			menuIcon.transform.localPosition = new Vector3(0f, 0f, 0f);
			menuIcon = MenuIcon.Create(MenuIcon.IconType.ESSENCE_MIX, this.essenceIconContainer, false);
			menuIcon.transform.localPosition = new Vector3(0f, 0f, 0f);
			// One GridViewDataCardIcon is made per container.
			// SetMaterialSlotIconsForMaterialSelection wires indices 0, 1 and 2, so at least three
			// containers must be assigned.
			this.materialSlots_Icon = new GridViewDataCardIcon[this.materialSlot_Icon_Containers.Length];
			for (int i = 0; i < this.materialSlots_Icon.Length; i++)
			{
				this.materialSlots_Icon[i] = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
				this.materialSlots_Icon[i].transform.parent = this.materialSlot_Icon_Containers[i];
				this.materialSlots_Icon[i].transform.localPosition = new Vector3(-50f, 0f, 0f);
			}
			// A star is created only when its array entry is empty, so repeated Setup calls reuse
			// the stars, but each pass still resets the delays and shows three lit stars. Stars
			// sit 30 units apart (0, 30, 60). Their particle delays step by 0.15 s, giving 1.0,
			// 1.15 and 1.3 seconds.
			for (int j = 0; j < 3; j++)
			{
				if (this.runeStar[j] == null)
				{
					this.runeStar[j] = ResourcesManager.PrefabLoader.Load<RareStarIcon>(ResourcesManager.PrefabLoader.ID.CardViewRareStar_Prefab);
					this.runeStar[j].transform.parent = this.runeStarContainer;
					this.runeStar[j].transform.localPosition = new Vector3((float)j * 30f, 0f, 0f);
					this.runeStar[j].transform.localScale = new Vector3(1f, 1f, 1f);
				}
				this.runeStar[j].effectFlash_PS.startDelay = 1f + (float)j * 0.15f;
				this.runeStar[j].effectBright_PS.startDelay = 1f + (float)j * 0.15f;
				this.runeStar[j].SetRare(3);
				tk2dSprite component = this.runeStar[j].GetComponent<tk2dSprite>();
				if (null != component)
				{
					component.color = new Color(1f, 1f, 1f, 1f);
				}
				if (this.essenceStar[j] == null)
				{
					this.essenceStar[j] = ResourcesManager.PrefabLoader.Load<RareStarIcon>(ResourcesManager.PrefabLoader.ID.CardViewRareStar_Prefab);
					this.essenceStar[j].transform.parent = this.essenceStarContainer;
					this.essenceStar[j].transform.localPosition = new Vector3((float)j * 30f, 0f, 0f);
					this.essenceStar[j].transform.localScale = new Vector3(1f, 1f, 1f);
				}
				this.essenceStar[j].effectFlash_PS.startDelay = 1f + (float)j * 0.15f;
				this.essenceStar[j].effectBright_PS.startDelay = 1f + (float)j * 0.15f;
				this.essenceStar[j].SetRare(3);
				component = this.essenceStar[j].GetComponent<tk2dSprite>();
				if (null != component)
				{
					component.color = new Color(1f, 1f, 1f, 1f);
				}
			}
		}

		private void SetupRuneOrRuneEssenceSelectionPanel()
		{
			// Tapping either icon records the chosen material kind and opens the matching
			// multi-select view. Back slides the panel away and makes the material panel tappable
			// again.
			this.title_runeOrRuneEssencePanel_TC.Text = Locale.t("LABEL_1006");
			this.useRuneAsMaterial_MenuIcon.enable = true;
			this.useRuneAsMaterial_MenuIcon.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				this.OnRuneOrRuneEssenceSelected(RunesFurnaceViewMaterialType.RUNE);
			};
			this.useRuneEssenceAsMaterial_MenuIcon.enable = true;
			this.useRuneEssenceAsMaterial_MenuIcon.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				this.OnRuneOrRuneEssenceSelected(RunesFurnaceViewMaterialType.RUNE_ESSENCE);
			};
			this.buttonBackOnRuneOrRuneEssenceSelectionPanel.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
				this.FadeOutRuneOrRuneEssenceSelectionPanel(string.Empty);
				this.BlockPanel_MaterialSelection(false);
			};
		}

		/// <summary>
		/// Runs at Setup and again each time a slot is tapped in essence-output mode. onTap is
		/// assigned with =, so running this again replaces the handlers rather than stacking them.
		/// The ChangeEssenseRare call near the end moves the arrow to the rare already stored in
		/// runtime data.
		/// </summary>
		private void SetupRuneOrRuneEssenceSelectionPanel2()
		{
			this.title_runeOrRuneEssencePanel2_TC.Text = Locale.t("LABEL_1351");
			this.title_runeOrRuneEssencePanel2_TC2.Text = Locale.t("LABEL_1033");
			this.useRuneAsMaterial_MenuIcon2.enable = true;
			this.useRuneAsMaterial_MenuIcon2.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				this.OnRuneOrRuneEssenceSelected(RunesFurnaceViewMaterialType.RUNE);
			};
			this.useRuneEssenceAsMaterial_MenuIcon2.enable = true;
			this.useRuneEssenceAsMaterial_MenuIcon2.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				this.OnRuneOrRuneEssenceSelected(RunesFurnaceViewMaterialType.RUNE_ESSENCE);
			};
			this.rare1_MenuIcon.enable = true;
			this.rare1_MenuIcon.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				this.ChangeEssenseRare(RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_1);
			};
			this.rare2_MenuIcon.enable = true;
			this.rare2_MenuIcon.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				this.ChangeEssenseRare(RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_2);
			};
			this.rare3_MenuIcon.enable = true;
			this.rare3_MenuIcon.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				this.ChangeEssenseRare(RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_3);
			};
			this.ChangeEssenseRare(Game.runtimeData.targetRuneFuranceRare);
			this.buttonBackOnRuneOrRuneEssenceSelectionPanel2.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
				this.FadeOutRuneOrRuneEssenceSelectionPanel2(string.Empty);
				this.BlockPanel_MaterialSelection(false);
			};
		}

		private void SetupMaterialSelectionPanel()
		{
			// Called from Setup and again from FadeInMaterialSelectionPanel on every entry. Each
			// call resets the panel to its collapsed state (initial height, initial mask scale,
			// reports hidden, purple arrow) and rewires Confirm and Report from the current
			// validation result.
			this.materialSelectionPanelInstruction_TC.Text = Locale.t("LABEL_1346");
			this.SetMaterialSlotIconsForMaterialSelection();
			this.materialSelectionMainDialog.transform.localPosition = Vector3.zero;
			this.panelBound.dimensions = new Vector2(this.panelBound.dimensions.x, this.panelInitialHeight);
			this.blackBG.localScale = new Vector3(this.blackBG.localScale.x, this.panelMaskInitialYScale, 1f);
			this.runeReport.gameObject.SetActive(false);
			this.essenceReport.gameObject.SetActive(false);
			this.runeSoul.SetSprite("purpleArrow");
			this.colorArrow.gameObject.SetActive(false);
			this.buttonReport.gameObject.SetActive(true);
			this.buttonBack.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
				this.BlockPanel_MaterialSelection(true);
				this.BackPressed();
			};
			// With three matched materials, Confirm opens the merge dialog and Report requests a
			// preview. Otherwise Confirm only plays the blocked sound, and Report shows an
			// explanatory dialog.
			if (this.prefusionValidation())
			{
				this.buttonConfirm.IsBlocked = false;
				this.buttonConfirm.onTap = delegate
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					this.OnPlayerConfrimFusion();
				};
				this.buttonReport.onTap = delegate
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					if (!this._isShowingReport)
					{
						this.ShowReport();
					}
				};
			}
			else
			{
				this.buttonConfirm.IsBlocked = true;
				this.buttonConfirm.onTap = delegate
				{
					AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
				};
				this.buttonReport.onTap = delegate
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					DialogBuilder dialogBuilder = new DialogBuilder();
					dialogBuilder.SetTitle(Locale.t("LABEL_1347"), 0f, 0f);
					dialogBuilder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
					dialogBuilder.Show(false, null, false, false, null);
				};
			}
			// The title, and which switch button shows, follow the current output type. An output
			// type that is neither of these two leaves both as they were.
			if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE_ESSENCE)
			{
				this.materialSelectionPanelTitle_TC.Text = Locale.t("LABEL_1345");
				this.buttonRuneSwitch.gameObject.SetActive(false);
				this.buttonEssenceSwitch.gameObject.SetActive(true);
			}
			else if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE)
			{
				this.materialSelectionPanelTitle_TC.Text = Locale.t("LABEL_1344");
				this.buttonRuneSwitch.gameObject.SetActive(true);
				this.buttonEssenceSwitch.gameObject.SetActive(false);
			}
			// When materials are already chosen, switching first asks for confirmation, because
			// SwitchOutputType clears the selection. With no materials chosen it switches at once.
			this.buttonRuneSwitch.onTap = delegate
			{
				if (Game.runtimeData.numberOfRuneFurnaceMaterials > 0)
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					DialogBuilder dialogBuilder = new DialogBuilder();
					dialogBuilder.SetTitle(Locale.t("LABEL_1360"), 0f, 0f);
					dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
					{
						this.SwitchOutputType();
					}, false, true, 500f, false, 0, false, false, string.Empty);
					dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f, false, 0, false, false, string.Empty);
					dialogBuilder.Show(false, null, false, false, null);
				}
				else
				{
					this.SwitchOutputType();
				}
			};
			this.buttonEssenceSwitch.onTap = delegate
			{
				if (Game.runtimeData.numberOfRuneFurnaceMaterials > 0)
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					DialogBuilder dialogBuilder = new DialogBuilder();
					dialogBuilder.SetTitle(Locale.t("LABEL_1360"), 0f, 0f);
					dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
					{
						this.SwitchOutputType();
					}, false, true, 500f, false, 0, false, false, string.Empty);
					dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f, false, 0, false, false, string.Empty);
					dialogBuilder.Show(false, null, false, false, null);
				}
				else
				{
					this.SwitchOutputType();
				}
			};
		}

		private void SetMaterialSlotIconsForMaterialSelection()
		{
			// All three slots share one behaviour, and any slot opens the chooser for the whole
			// set. In rune-output mode the first chooser opens. In essence mode an undefined
			// target rare is set to rare 1 before panel 2 is rebuilt, so its arrow has a position.
			this.materialSlots_Icon[0].onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE)
				{
					this.FadeInRuneOrRuneEssenceSelectionPanel();
				}
				else if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE_ESSENCE)
				{
					if (Game.runtimeData.targetRuneFuranceRare == RunesFurnaceViewTargetProduct.RUNES_FURNACE_VIEW_TARGET_PRODUCT_UNDEFINED)
					{
						Game.runtimeData.targetRuneFuranceRare = RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_1;
					}
					this.SetupRuneOrRuneEssenceSelectionPanel2();
					this.FadeInRuneOrRuneEssenceSelectionPanel2();
				}
			};
			this.materialSlots_Icon[1].onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE)
				{
					this.FadeInRuneOrRuneEssenceSelectionPanel();
				}
				else if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE_ESSENCE)
				{
					if (Game.runtimeData.targetRuneFuranceRare == RunesFurnaceViewTargetProduct.RUNES_FURNACE_VIEW_TARGET_PRODUCT_UNDEFINED)
					{
						Game.runtimeData.targetRuneFuranceRare = RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_1;
					}
					this.SetupRuneOrRuneEssenceSelectionPanel2();
					this.FadeInRuneOrRuneEssenceSelectionPanel2();
				}
			};
			this.materialSlots_Icon[2].onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE)
				{
					this.FadeInRuneOrRuneEssenceSelectionPanel();
				}
				else if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE_ESSENCE)
				{
					if (Game.runtimeData.targetRuneFuranceRare == RunesFurnaceViewTargetProduct.RUNES_FURNACE_VIEW_TARGET_PRODUCT_UNDEFINED)
					{
						Game.runtimeData.targetRuneFuranceRare = RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_1;
					}
					this.SetupRuneOrRuneEssenceSelectionPanel2();
					this.FadeInRuneOrRuneEssenceSelectionPanel2();
				}
			};
		}

		public override void WillEnter()
		{
			// Textures load before the base class goes on with entry. _UnloadAssets releases the
			// same list when this object is destroyed.
			this._CheckAssets();
			base.WillEnter();
		}

		public override float OnEnter()
		{
			// Touch stays off during the entry transition and is turned back on in
			// OnEnterDidFinish. The stage and the panel start sliding in only when
			// MenuLayer.WalkOutUI invokes its callback. The returned duration is at least 1.3
			// seconds.
			iTouch.enable = false;
			MenuLayer.WalkOutUI(delegate
			{
				this.FadeInStage();
				this.FadeInMaterialSelectionPanel();
			});
			return Mathf.Max(1.3f, base.OnEnter());
		}

		private void UpdateStageAlpha(float value)
		{
			// Called on every frame of the stage fade with the tweened alpha, and the material
			// objects fade along with it. Only slot indices below the icon count are visited, so
			// an object keyed outside that range keeps its alpha.
			this.stageSprite.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, value);
			for (int i = 0; i < this.materialSlots_Icon.Length; i++)
			{
				if (this.dictOfMaterialRuneCardViewObject.ContainsKey(i) && this.dictOfMaterialRuneCardViewObject[i] != null)
				{
					this.dictOfMaterialRuneCardViewObject[i].ChangeAlpha(value);
				}
				if (this.dictOfMaterialRuneEssenceCardViewObject.ContainsKey(i) && this.dictOfMaterialRuneEssenceCardViewObject[i] != null)
				{
					this.dictOfMaterialRuneEssenceCardViewObject[i].ChangeAlpha(value);
				}
			}
		}

		public override void OnEnterDidFinish()
		{
			iTouch.enable = true;
			base.OnEnterDidFinish();
		}

		public override float OnExit()
		{
			// Leaving clears the shared material type and id list, so the slots are empty on the
			// next visit unless another view fills the list again.
			Game.runtimeData.runeFuranceMaterialType = RunesFurnaceViewMaterialType.UNDEFINED;
			Game.runtimeData.idForRuneFurnaceMaterials.Clear();
			this.FadeOutStage();
			this.FadeOutRuneOrRuneEssenceSelectionPanel(string.Empty);
			this.FadeOutRuneOrRuneEssenceSelectionPanel2(string.Empty);
			this.FadeOutMaterialSelectionPanel(string.Empty);
			return Mathf.Max(0.4f, base.OnEnter());
		}

		public override void OnExitDidFinish()
		{
			base.OnExitDidFinish();
		}

		public override void BackPressed()
		{
			// Goes back to the view held in fgf.backViewIndex when one is set, and to the furnace
			// menu otherwise.
			if (this.fgf.backViewIndex != ViewIndex.UNDEFINED)
			{
				ViewController.SwitchView(this.fgf.backViewIndex, null, null);
			}
			else
			{
				ViewController.SwitchView(ViewIndex.RUNES_FURNACE_MENU, null, null);
			}
			base.BackPressed();
		}

		private void OnDestroy()
		{
			this._UnloadAssets();
		}

		private void FadeInStage()
		{
			// The tween runs on the stage object, but onupdatetarget sends each value to
			// UpdateStageAlpha on this component. The value goes from 0 to 1 over fadeInDuration.
			iTween.ValueTo(this.stage, iTween.Hash(new object[]
			{
				"from",
				0f,
				"to",
				1f,
				"time",
				this.fadeInDuration,
				"onupdatetarget",
				base.gameObject,
				"onupdate",
				"UpdateStageAlpha"
			}));
		}

		private void FadeOutStage()
		{
			// Mirrors the fade-in, going from 1 to 0 over fadeOutDuration, which is 0.4 s by
			// default.
			iTween.ValueTo(this.stage, iTween.Hash(new object[]
			{
				"from",
				1f,
				"to",
				0f,
				"time",
				this.fadeOutDuration,
				"onupdatetarget",
				base.gameObject,
				"onupdate",
				"UpdateStageAlpha"
			}));
		}

		private void OnRuneOrRuneEssenceSelected(RunesFurnaceViewMaterialType type)
		{
			// Picking a kind that differs from the stored one clears the current ids and slots, so
			// the list never mixes rune and essence ids. Picking the same kind keeps them for
			// editing in the next view.
			if (Game.runtimeData.runeFuranceMaterialType != type)
			{
				this.ResetMaterial();
			}
			Game.runtimeData.runeFuranceMaterialType = type;
			this.FadeOutRuneOrRuneEssenceSelectionPanel(string.Empty);
			this.SwitchViewForMaterialSelection();
		}

		private void FadeInRuneOrRuneEssenceSelectionPanel()
		{
			this.BlockPanel_MaterialSelection(true);
			// The target y is in world space, the safe-area centre minus the on-stage offset,
			// because this MoveTo has no islocal flag. The fade-out moves back in local space to
			// the stored initial position.
			iTween.MoveTo(this.runeOrRuneEssenceSelectionPanel, iTween.Hash(new object[]
			{
				"position",
				new Vector3(this.runeOrRuneEssenceSelectionPanel.transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y - this.runeOrRuneEssenceSelectionPanelOnStagePosition.y, this.runeOrRuneEssenceSelectionPanel.transform.position.z),
				"easetype",
				"easeInCubic",
				"time",
				this.fadeInDuration
			}));
		}

		private void FadeOutRuneOrRuneEssenceSelectionPanel(string onCompleteFunctionName = "")
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("position", this.runeOrRuneEssenceSelectionPanelInitialPosition);
			hashtable.Add("easetype", "easeInCubic");
			hashtable.Add("islocal", true);
			hashtable.Add("time", this.fadeOutDuration);
			// With no callback name the tween gets no oncomplete. Every call in this class passes
			// the empty string.
			if (onCompleteFunctionName != string.Empty)
			{
				hashtable.Add("oncompletetarget", base.gameObject);
				hashtable.Add("oncomplete", onCompleteFunctionName);
			}
			iTween.MoveTo(this.runeOrRuneEssenceSelectionPanel, hashtable);
		}

		private void SetupRuneAsMaterialTexture(int slotId, Rune rune, int startingAngularPosition)
		{
			// Each rune becomes a loaded prefab that orbits the slot container at
			// materialOrbitRadius, starting from the given angle. It starts at alpha 0 so the
			// stage fade reveals it. It also gets a Runes_Furnace_MeltDowner, which SplitRune
			// configures later.
			CardView_RuneObject cardView_RuneObject = ResourcesManager.PrefabLoader.Load<CardView_RuneObject>(ResourcesManager.PrefabLoader.ID.CardView_RuneObject_Prefab);
			cardView_RuneObject.Setup(rune, this.materialOrbitRadius, startingAngularPosition, (float)this.materialOrbitRevolution, this.materialScaleForIllusion, true);
			cardView_RuneObject.ChangeAlpha(0f);
			cardView_RuneObject.HideShadow();
			GameObject gameObject = null;
			gameObject = cardView_RuneObject.gameObject;
			gameObject.transform.parent = this.materialTextureSlotContainer.transform;
			gameObject.transform.localPosition = Vector3.zero;
			cardView_RuneObject.SetupLocalScale(new Vector3(0.5f, 0.5f, 1f));
			gameObject.SetActive(true);
			gameObject.gameObject.AddComponent<Runes_Furnace_MeltDowner>();
			// CoroutineControl is added only when CoroutineControl.instance is null. UpdateControl
			// is added to every material object.
			if (CoroutineControl.instance == null)
			{
				gameObject.gameObject.AddComponent<CoroutineControl>();
			}
			gameObject.gameObject.AddComponent<UpdateControl>();
			// Overwrites the slot's entry when one exists and adds one otherwise, so each slot key
			// maps to one object.
			if (this.dictOfMaterialRuneCardViewObject.ContainsKey(slotId))
			{
				this.dictOfMaterialRuneCardViewObject[slotId] = cardView_RuneObject;
			}
			else
			{
				this.dictOfMaterialRuneCardViewObject.Add(slotId, cardView_RuneObject);
			}
		}

		private void SetupRuneEssenceAsMaterialTexture(int slotId, RuneEssence runeEssence, int startingAngularPosition)
		{
			CardView_RuneEssenceObject cardView_RuneEssenceObject = ResourcesManager.PrefabLoader.Load<CardView_RuneEssenceObject>(ResourcesManager.PrefabLoader.ID.CardView_RuneEssenceObject_Prefab);
			// Follows the same steps as the rune version, but it does not hide a shadow or call
			// the local-scale setup. The object keeps its loaded local position and gets unit
			// scale.
			cardView_RuneEssenceObject.Setup(runeEssence, this.materialOrbitRadius, startingAngularPosition, (float)this.materialOrbitRevolution, this.materialScaleForIllusion);
			cardView_RuneEssenceObject.ChangeAlpha(0f);
			GameObject gameObject = null;
			gameObject = cardView_RuneEssenceObject.gameObject;
			gameObject.transform.parent = this.materialTextureSlotContainer.transform;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject.SetActive(true);
			gameObject.gameObject.AddComponent<Runes_Furnace_MeltDowner>();
			if (CoroutineControl.instance == null)
			{
				gameObject.gameObject.AddComponent<CoroutineControl>();
			}
			gameObject.gameObject.AddComponent<UpdateControl>();
			if (this.dictOfMaterialRuneEssenceCardViewObject.ContainsKey(slotId))
			{
				this.dictOfMaterialRuneEssenceCardViewObject[slotId] = cardView_RuneEssenceObject;
			}
			else
			{
				this.dictOfMaterialRuneEssenceCardViewObject.Add(slotId, cardView_RuneEssenceObject);
			}
		}

		private void OnRuneOrRuneEssenceSelected2(RunesFurnaceViewMaterialType type)
		{
			if (Game.runtimeData.runeFuranceMaterialType != type)
			{
				this.ResetMaterial();
			}
			Game.runtimeData.runeFuranceMaterialType = type;
			this.FadeOutRuneOrRuneEssenceSelectionPanel2(string.Empty);
			this.SwitchViewForMaterialSelection();
		}

		/// <summary>
		/// The target is found by first snapping the panel to the safe-area centre in world space,
		/// reading the local position that gives, and subtracting the on-stage offset from it. The
		/// panel is then put back at its initial local position and tweened locally to that target.
		/// </summary>
		private void FadeInRuneOrRuneEssenceSelectionPanel2()
		{
			this.BlockPanel_MaterialSelection(true);
			this.runeOrRuneEssenceSelectionPanel2.transform.position = new Vector3(this.runeOrRuneEssenceSelectionPanel2.transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, this.runeOrRuneEssenceSelectionPanel2.transform.position.z);
			Vector3 localPosition = new Vector3(this.runeOrRuneEssenceSelectionPanel2.transform.localPosition.x, this.runeOrRuneEssenceSelectionPanel2.transform.localPosition.y - this.runeOrRuneEssenceSelectionPanel2OnStagePosition.y, this.runeOrRuneEssenceSelectionPanel2.transform.localPosition.z);
			this.runeOrRuneEssenceSelectionPanel2.transform.localPosition = this.runeOrRuneEssenceSelectionPanel2InitialPosition;
			iTween.MoveTo(this.runeOrRuneEssenceSelectionPanel2, iTween.Hash(new object[]
			{
				"position",
				localPosition,
				"easetype",
				"easeInCubic",
				"islocal",
				true,
				"time",
				this.fadeInDuration
			}));
		}

		private void FadeOutRuneOrRuneEssenceSelectionPanel2(string onCompleteFunctionName = "")
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("position", this.runeOrRuneEssenceSelectionPanel2InitialPosition);
			hashtable.Add("easetype", "easeInCubic");
			hashtable.Add("islocal", true);
			hashtable.Add("time", this.fadeOutDuration);
			if (onCompleteFunctionName != string.Empty)
			{
				hashtable.Add("oncompletetarget", base.gameObject);
				hashtable.Add("oncomplete", onCompleteFunctionName);
			}
			iTween.MoveTo(this.runeOrRuneEssenceSelectionPanel2, hashtable);
		}

		/// <summary>
		/// Stores the rare in shared runtime data and moves the arrow to the matching icon's x. A
		/// value outside the three essence rares is still stored, but the arrow stays where it was.
		/// </summary>
		private void ChangeEssenseRare(RunesFurnaceViewTargetProduct rare)
		{
			Game.runtimeData.targetRuneFuranceRare = rare;
			if (rare == RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_1)
			{
				this.rareArrow.transform.localPosition = new Vector3(this.rare1_MenuIcon_Container.localPosition.x, this.rareArrow.transform.localPosition.y, this.rareArrow.transform.localPosition.z);
			}
			else if (rare == RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_2)
			{
				this.rareArrow.transform.localPosition = new Vector3(this.rare2_MenuIcon_Container.localPosition.x, this.rareArrow.transform.localPosition.y, this.rareArrow.transform.localPosition.z);
			}
			else if (rare == RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_3)
			{
				this.rareArrow.transform.localPosition = new Vector3(this.rare3_MenuIcon_Container.localPosition.x, this.rareArrow.transform.localPosition.y, this.rareArrow.transform.localPosition.z);
			}
		}

		/// <summary>
		/// Materials are cleared and any open report collapses before the output flips. Rune and
		/// essence swap with each other, and any other stored value becomes rune without touching
		/// the title or the buttons.
		/// </summary>
		private void SwitchOutputType()
		{
			this.ResetMaterial();
			if (this.isReportShown)
			{
				this.FadeOutReport();
			}
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE_ESSENCE)
			{
				Game.runtimeData.outputFuranceType = RunesFurnaceViewMaterialType.RUNE;
				this.materialSelectionPanelTitle_TC.Text = Locale.t("LABEL_1344");
				this.buttonRuneSwitch.gameObject.SetActive(true);
				this.buttonEssenceSwitch.gameObject.SetActive(false);
			}
			else if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE)
			{
				Game.runtimeData.outputFuranceType = RunesFurnaceViewMaterialType.RUNE_ESSENCE;
				this.materialSelectionPanelTitle_TC.Text = Locale.t("LABEL_1345");
				this.buttonRuneSwitch.gameObject.SetActive(false);
				this.buttonEssenceSwitch.gameObject.SetActive(true);
			}
			else
			{
				Game.runtimeData.outputFuranceType = RunesFurnaceViewMaterialType.RUNE;
			}
		}
		/// <summary>
		/// Rebuilds the slot icons and textures from the shared id list and destroys the old
		/// texture objects.
		/// </summary>
		private void ResetMaterialSelection()
		{
			this._SetIconsAndTextures(true);
		}

		private void ResetMaterial()
		{
			// Clears the shared selection, empties the slots and blocks Confirm again. Report then
			// only shows the explanatory dialog, and unlike the handler wired in
			// SetupMaterialSelectionPanel it plays no click sound.
			Game.runtimeData.runeFuranceMaterialType = RunesFurnaceViewMaterialType.UNDEFINED;
			Game.runtimeData.idForRuneFurnaceMaterials.Clear();
			this._SetIconsAndTextures(true);
			this.buttonConfirm.IsBlocked = true;
			this.buttonConfirm.onTap = delegate
			{
				AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
			};
			this.buttonReport.onTap = delegate
			{
				DialogBuilder dialogBuilder = new DialogBuilder();
				dialogBuilder.SetTitle(Locale.t("LABEL_1347"), 0f, 0f);
				dialogBuilder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
				dialogBuilder.Show(false, null, false, false, null);
			};
		}

		/// <summary>
		/// Works in two passes. First, every slot shows the empty add icon and, when allowed, its
		/// old texture objects are destroyed. Then each id, in list order, is matched against the
		/// sorted inventory to fill slot j and count a match. Destroyed objects keep their
		/// dictionary keys, and a texture is created only for a slot with no key. When the flag is
		/// false, as after a failed merge, the icons refresh while the orbiting objects stay.
		/// </summary>
		private void _SetIconsAndTextures(bool allowDestroyTextureObject = true)
		{
			for (int i = 0; i < this.materialSlots_Icon.Length; i++)
			{
				DataCardIcon data = new DataCardIcon(DataCardIcon.Type.INVENTORY_RUNES_ADD, 0, null);
				this.materialSlots_Icon[i].Init(data);
				if (this.dictOfMaterialRuneCardViewObject.ContainsKey(i) && allowDestroyTextureObject && this.dictOfMaterialRuneCardViewObject[i] != null)
				{
					UnityEngine.Object.Destroy(this.dictOfMaterialRuneCardViewObject[i].gameObject);
				}
				if (this.dictOfMaterialRuneEssenceCardViewObject.ContainsKey(i) && allowDestroyTextureObject && this.dictOfMaterialRuneEssenceCardViewObject[i] != null)
				{
					UnityEngine.Object.Destroy(this.dictOfMaterialRuneEssenceCardViewObject[i].gameObject);
				}
			}
			this._setMaterialCount = 0;
			for (int j = 0; j < this.materialSlots_Icon.Length; j++)
			{
				// Having fewer ids than slots ends the pass early. For example, two ids fill slots
				// 0 and 1, the count stays at 2, and prefusionValidation fails.
				if (Game.runtimeData.idForRuneFurnaceMaterials.Count <= j)
				{
					break;
				}
				int runeId = Game.runtimeData.idForRuneFurnaceMaterials[j];
				if (Game.runtimeData.runeFuranceMaterialType == RunesFurnaceViewMaterialType.RUNE)
				{
					this.materialTextureSlotContainer.transform.localPosition = this.materialTextureSlotContainerRuneNormalPosition;
					// Every inventory entry carrying this id is counted, so an id that appears
					// twice in the inventory raises the count more than once.
					foreach (Rune current in Game.runtimeData.sortedRuneInventory)
					{
						if (runeId == current.runeId)
						{
							this._setMaterialCount++;
							DataCardIcon data2 = new DataCardIcon(current);
							data2.SetInitAction(delegate(DataCardIcon data, GridViewDataCardIcon prefab)
							{
								prefab.addOn.upgradeBonus_GO.SetActive(false);
								prefab.addOn.myFav.gameObject.SetActive(false);
							});
							this.materialSlots_Icon[j].Init(data2);
							if (!this.dictOfMaterialRuneCardViewObject.ContainsKey(j))
							{
								// The start angle comes from the two-material list when
								// numberOfRuneFurnaceMaterials is 2, and from the three-material
								// list otherwise. Both lists are indexed by slot.
								this.SetupRuneAsMaterialTexture(j, current, (Game.runtimeData.numberOfRuneFurnaceMaterials != 2) ? this.threeMaterialInitialLocalAngularPosition[j] : this.twoMaterialInitialLocalAngularPosition[j]);
							}
						}
					}
				}
				else if (Game.runtimeData.runeFuranceMaterialType == RunesFurnaceViewMaterialType.RUNE_ESSENCE)
				{
					this.materialTextureSlotContainer.transform.localPosition = this.materialTextureSlotContainerRuneEssenceNormalPosition;
					foreach (RuneEssence current2 in Game.runtimeData.sortedRuneEssenceInventory)
					{
						if (runeId == current2.runeEssenceId)
						{
							Debug.Log(this._setMaterialCount);
							this._setMaterialCount++;
							DataCardIcon data3 = new DataCardIcon(current2);
							data3.SetInitAction(delegate(DataCardIcon data, GridViewDataCardIcon prefab)
							{
								prefab.addOn.upgradeBonus_GO.SetActive(false);
								prefab.addOn.myFav.gameObject.SetActive(false);
							});
							this.materialSlots_Icon[j].Init(data3);
							if (!this.dictOfMaterialRuneEssenceCardViewObject.ContainsKey(j))
							{
								// The essence branch chooses the list by the id list's count
								// instead: 2 ids use the two-material list, and any other count
								// uses the three-material list.
								this.SetupRuneEssenceAsMaterialTexture(j, current2, (Game.runtimeData.idForRuneFurnaceMaterials.Count != 2) ? this.threeMaterialInitialLocalAngularPosition[j] : this.twoMaterialInitialLocalAngularPosition[j]);
							}
						}
					}
				}
			}
		}

		private void SwitchViewForMaterialSelection()
		{
			// UNDEFINED falls through to the rune selection view. The current fgf is passed on to
			// whichever view opens.
			switch (Game.runtimeData.runeFuranceMaterialType)
			{
			case RunesFurnaceViewMaterialType.UNDEFINED:
			case RunesFurnaceViewMaterialType.RUNE:
				ViewController.SwitchView(ViewIndex.RUNES_UPGRADE_SELECTION_MULTI_VIEW, null, this.fgf);
				break;
			case RunesFurnaceViewMaterialType.RUNE_ESSENCE:
				ViewController.SwitchView(ViewIndex.RUNES_ESSENCE_UPGRADE_SELECTION_MULTI_VIEW, null, this.fgf);
				break;
			}
		}

		/// <summary>
		/// Running SetupMaterialSelectionPanel again here makes the buttons reflect any selection
		/// made while away. The slots are then unblocked before the panel slides in.
		/// </summary>
		private void FadeInMaterialSelectionPanel()
		{
			this.SetupMaterialSelectionPanel();
			this.BlockPanel_MaterialSelection(false);
			iTween.MoveTo(this.materialSelectionPanel, iTween.Hash(new object[]
			{
				"position",
				new Vector3(this.materialSelectionPanel.transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y - this.materialSelectionPanelOnStagePosition.y, this.materialSelectionPanel.transform.position.z),
				"easetype",
				"easeInCubic",
				"time",
				this.fadeInDuration
			}));
		}

		private void FadeOutMaterialSelectionPanel(string onCompleteFunctionName = "")
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("position", this.materialSelectionPanelInitialPosition);
			hashtable.Add("easetype", "easeInCubic");
			hashtable.Add("islocal", true);
			hashtable.Add("time", this.fadeOutDuration);
			if (onCompleteFunctionName != string.Empty)
			{
				hashtable.Add("oncompletetarget", base.gameObject);
				hashtable.Add("oncomplete", onCompleteFunctionName);
			}
			iTween.MoveTo(this.materialSelectionPanel, hashtable);
		}

		private void ShowReport()
		{
			// Returns unless three materials matched. sourceIds reads list positions 0 to 2, so
			// the list must hold at least three ids.
			if (!this.prefusionValidation())
			{
				return;
			}
			this._isShowingReport = true;
			// The network wait indicator shows before the request goes out. The success callback
			// opens the report; the failure callback clears the pending flag and shows an error
			// dialog.
			Game.NetworkWaiting(null);
			int[] sourceTypes = new int[3];
			// sourceTypes holds one entry per slot, 0 for rune materials and 1 for essence. Any
			// other material type leaves all three entries at 0.
			if (Game.runtimeData.runeFuranceMaterialType == RunesFurnaceViewMaterialType.RUNE)
			{
				sourceTypes[0] = 0;
				sourceTypes[1] = 0;
				sourceTypes[2] = 0;
			}
			else if (Game.runtimeData.runeFuranceMaterialType == RunesFurnaceViewMaterialType.RUNE_ESSENCE)
			{
				sourceTypes[0] = 1;
				sourceTypes[1] = 1;
				sourceTypes[2] = 1;
			}
			int[] sourceIds = new int[3];
			sourceIds[0] = Game.runtimeData.idForRuneFurnaceMaterials[0];
			sourceIds[1] = Game.runtimeData.idForRuneFurnaceMaterials[1];
			sourceIds[2] = Game.runtimeData.idForRuneFurnaceMaterials[2];
			if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE)
			{
				// The output argument is the output enum's integer value minus one, and the target
				// rare is passed as its enum integer.
				Game.RequestCraftPreview((int)Game.runtimeData.outputFuranceType - 1, (int)Game.runtimeData.targetRuneFuranceRare, sourceTypes, sourceIds, delegate
				{
					this.FadeInReport(RunesFurnaceViewMaterialType.RUNE);
				}, delegate
				{
					this._isShowingReport = false;
					DialogBuilder dialogBuilder = new DialogBuilder();
					dialogBuilder.SetTitle(Locale.t("LABEL_1352"), 0f, 0f);
					dialogBuilder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
					dialogBuilder.Show(false, null, false, false, null);
				});
			}
			else if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE_ESSENCE)
			{
				Game.RequestEssencePreview((int)Game.runtimeData.outputFuranceType - 1, (int)Game.runtimeData.targetRuneFuranceRare, sourceTypes, sourceIds, delegate
				{
					this.FadeInReport(RunesFurnaceViewMaterialType.RUNE_ESSENCE);
				}, delegate
				{
					this._isShowingReport = false;
					DialogBuilder dialogBuilder = new DialogBuilder();
					dialogBuilder.SetTitle(Locale.t("LABEL_1352"), 0f, 0f);
					dialogBuilder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
					dialogBuilder.Show(false, null, false, false, null);
				});
			}
		}

		private void FadeInReport(RunesFurnaceViewMaterialType type)
		{
			// Marks the report as open, swaps the arrow to green and hides the Report button.
			// Three tweens then run over fadeInDuration: one moves the dialog to its expanded
			// position, one grows the mask, and one stretches the panel height. The report content
			// is filled only in the height tween's oncomplete, once the panel is at full size.
			this.isReportShown = true;
			this._isShowingReport = false;
			this.runeSoul.SetSprite("greenArrow");
			this.colorArrow.gameObject.SetActive(true);
			this.buttonReport.gameObject.SetActive(false);
			iTween.MoveTo(this.materialSelectionMainDialog, iTween.Hash(new object[]
			{
				"position",
				this.materialSelectionPanelExpandedPosition,
				"easetype",
				"easeInOutCubic",
				"islocal",
				true,
				"time",
				this.fadeInDuration
			}));
			iTween.ScaleTo(this.blackBG.gameObject, iTween.Hash(new object[]
			{
				"scale",
				new Vector3(this.blackBG.localScale.x, this.panelMaskExpandedYScale, 1f),
				"easetype",
				"easeInOutCubic",
				"time",
				this.fadeInDuration
			}));
			// The height tween starts from the current height rather than from panelInitialHeight,
			// so a report opened during a collapse grows from wherever the panel is.
			float y = this.panelBound.dimensions.y;
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				y,
				"to",
				this.panelExpandedHeight,
				"time",
				this.fadeInDuration,
				"easetype",
				"easeInOutCubic",
				"onupdate",
				new System.Action<object>(delegate(object newVal)
				{
					this.panelBound.dimensions = new Vector2(this.panelBound.dimensions.x, (float)newVal);
				}),
				"oncomplete",
				new System.Action<object>(delegate(object newVal)
				{
					if (type == RunesFurnaceViewMaterialType.RUNE)
					{
						this.SetupRuneReport();
					}
					else if (type == RunesFurnaceViewMaterialType.RUNE_ESSENCE)
					{
						this.SetupEssenceReport();
					}
				})
			}));
		}

		private void FadeOutReport()
		{
			// The reports hide at once, then the dialog, the mask and the height tween back to
			// their initial values. The purple arrow and the Report button come back only when the
			// height tween ends.
			this.isReportShown = false;
			this.runeReport.gameObject.SetActive(false);
			this.essenceReport.gameObject.SetActive(false);
			iTween.MoveTo(this.materialSelectionMainDialog, iTween.Hash(new object[]
			{
				"position",
				Vector3.zero,
				"easetype",
				"easeInOutCubic",
				"islocal",
				true,
				"time",
				this.fadeInDuration
			}));
			iTween.ScaleTo(this.blackBG.gameObject, iTween.Hash(new object[]
			{
				"scale",
				new Vector3(this.blackBG.localScale.x, this.panelMaskInitialYScale, 1f),
				"easetype",
				"easeInOutCubic",
				"time",
				this.fadeInDuration
			}));
			float y = this.panelBound.dimensions.y;
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				y,
				"to",
				this.panelInitialHeight,
				"time",
				this.fadeInDuration,
				"easetype",
				"easeInOutCubic",
				"onupdate",
				new System.Action<object>(delegate(object newVal)
				{
					this.panelBound.dimensions = new Vector2(this.panelBound.dimensions.x, (float)newVal);
				}),
				"oncomplete",
				new System.Action<object>(delegate(object newVal)
				{
					this.runeSoul.SetSprite("purpleArrow");
					this.colorArrow.gameObject.SetActive(false);
					this.buttonReport.gameObject.SetActive(true);
				})
			}));
		}

		private void SetupRuneReport()
		{
			// Reads the preview that the request left in runtime data. When the report is missing,
			// this logs a message and leaves the panel without content.
			Runes_Furnace_Craft_Report craftReport = Game.runtimeData.craftReport;
			if (craftReport == null)
			{
				Debug.Log("No such Report");
				return;
			}
			this.runeReport.gameObject.SetActive(true);
			// Stars below highestRare are lit, and the rest are dimmed to 15 % grey. For example,
			// highestRare 2 lights stars 0 and 1 and dims star 2.
			for (int i = 0; i < this.runeStar.Length; i++)
			{
				this.runeStar[i].SetRare(craftReport.highestRare);
				tk2dSprite component = this.runeStar[i].GetComponent<tk2dSprite>();
				if (null != component)
				{
					if (i < craftReport.highestRare)
					{
						component.color = new Color(1f, 1f, 1f, 1f);
					}
					else
					{
						component.color = new Color(0.15f, 0.15f, 0.15f, 1f);
					}
				}
			}
			this.runeMainRareTxt.Text = craftReport.highestRarePercent + " %";
			if (craftReport.otherRarePercent > 0f)
			{
				this.runeOtherRareLbl.gameObject.SetActive(true);
				this.runeOtherRareTxt.gameObject.SetActive(true);
				this.runeOtherRareTxt.Text = craftReport.otherRarePercent + " %";
			}
			else
			{
				this.runeOtherRareLbl.gameObject.SetActive(false);
				this.runeOtherRareTxt.gameObject.SetActive(false);
			}
			// Each pattern type gets one row. The row right after them holds the "other" share
			// without an icon, and the remaining rows up to index 3 are hidden. So the runePattern
			// arrays need four entries, and typeId can hold at most three types. For example, with
			// two types, rows 0 and 1 are filled, row 2 shows the other percentage if it is above
			// zero, and row 3 is hidden.
			for (int j = 0; j < craftReport.typeId.Length; j++)
			{
				this.runePatternIcon[j].gameObject.SetActive(true);
				this.runePatternLbl[j].gameObject.SetActive(true);
				this.runePatternTxt[j].gameObject.SetActive(true);
				this.runePatternIcon[j].SetSprite("icon_rune0" + craftReport.typeId[j]);
				this.runePatternLbl[j].Text = Locale.t("RUNE_MODE_" + craftReport.typeId[j]);
				this.runePatternTxt[j].Text = craftReport.typePercent[j] + " %";
			}
			this.runePatternIcon[craftReport.typeId.Length].gameObject.SetActive(false);
			if (craftReport.otherTypePercent > 0f)
			{
				this.runePatternLbl[craftReport.typeId.Length].gameObject.SetActive(true);
				this.runePatternTxt[craftReport.typeId.Length].gameObject.SetActive(true);
				this.runePatternLbl[craftReport.typeId.Length].Text = Locale.t("LABEL_1376");
				this.runePatternTxt[craftReport.typeId.Length].Text = craftReport.otherTypePercent + " %";
				for (int k = craftReport.typeId.Length + 1; k < 4; k++)
				{
					this.runePatternIcon[k].gameObject.SetActive(false);
					this.runePatternLbl[k].gameObject.SetActive(false);
					this.runePatternTxt[k].gameObject.SetActive(false);
				}
			}
			else
			{
				this.runePatternLbl[craftReport.typeId.Length].gameObject.SetActive(false);
				this.runePatternTxt[craftReport.typeId.Length].gameObject.SetActive(false);
				for (int l = craftReport.typeId.Length; l < 4; l++)
				{
					this.runePatternIcon[l].gameObject.SetActive(false);
					this.runePatternLbl[l].gameObject.SetActive(false);
					this.runePatternTxt[l].gameObject.SetActive(false);
				}
			}
		}

		private void SetupEssenceReport()
		{
			Runes_Furnace_Essence_Report essenceReport = Game.runtimeData.essenceReport;
			if (essenceReport == null)
			{
				Debug.Log("No such Report");
				return;
			}
			this.essenceReport.gameObject.SetActive(true);
			// Uses the same lit-or-dimmed star rule as the rune report, driven by starNum.
			for (int i = 0; i < this.essenceStar.Length; i++)
			{
				this.essenceStar[i].SetRare(essenceReport.starNum);
				tk2dSprite component = this.essenceStar[i].GetComponent<tk2dSprite>();
				if (null != component)
				{
					if (i < essenceReport.starNum)
					{
						component.color = new Color(1f, 1f, 1f, 1f);
					}
					else
					{
						component.color = new Color(0.15f, 0.15f, 0.15f, 1f);
					}
				}
			}
			// For each skill row, the fever skill type is looked up to pick the icon. An unknown
			// id stays NONE, which gives an empty sprite name. The row's description comes from
			// the id and value, and its text shows the percentage.
			for (int j = 0; j < essenceReport.typeId.Length; j++)
			{
				this.essenceSkillIcon[j].gameObject.SetActive(true);
				this.essenceSkillLbl[j].gameObject.SetActive(true);
				this.essenceSkillTxt[j].gameObject.SetActive(true);
				FeverSkillObject.FeverSkillType spriteType = FeverSkillObject.FeverSkillType.NONE;
				int key = essenceReport.typeId[j];
				Game.database.feverskillTypes.TryGetValue(key, out spriteType);
				this.essenceSkillIcon[j].SetSprite(this._GetSkillTypeSpriteName(spriteType));
				this.essenceSkillLbl[j].Text = Common.GetRuneSkillDesc(essenceReport.typeId[j], essenceReport.typeValue[j]);
				this.essenceSkillTxt[j].Text = essenceReport.typePercent[j] + " %";
				// Each label and each value gets its own copy of text_mat carrying its font's
				// texture, and Commit then applies the text. The text_mat asset itself is not
				// changed.
				Material material = UnityEngine.Object.Instantiate<Material>(this.text_mat);
				material.mainTexture = this.essenceSkillLbl[j].GetComponent<TextMesh>().font.material.mainTexture;
				this.essenceSkillLbl[j].GetComponent<MeshRenderer>().material = material;
				material = UnityEngine.Object.Instantiate<Material>(this.text_mat);
				material.mainTexture = this.essenceSkillTxt[j].GetComponent<TextMesh>().font.material.mainTexture;
				this.essenceSkillTxt[j].GetComponent<MeshRenderer>().material = material;
				this.essenceSkillLbl[j].Commit();
				this.essenceSkillTxt[j].Commit();
			}
			// The report can show up to six rows. The "other" row follows the typed rows, and the
			// rows after it are hidden. scrollArea is told how many rows are visible; for example,
			// four types plus the other row gives 5.
			if (essenceReport.otherTypePercent > 0f)
			{
				this.essenceSkillIcon[essenceReport.typeId.Length].gameObject.SetActive(false);
				this.essenceSkillLbl[essenceReport.typeId.Length].gameObject.SetActive(true);
				this.essenceSkillTxt[essenceReport.typeId.Length].gameObject.SetActive(true);
				this.essenceSkillTxt[essenceReport.typeId.Length].Text = essenceReport.otherTypePercent + " %";
				this.essenceSkillLbl[essenceReport.typeId.Length].Text = Locale.t("LABEL_1359");
				Material material = UnityEngine.Object.Instantiate<Material>(this.text_mat);
				material.mainTexture = this.essenceSkillLbl[essenceReport.typeId.Length].GetComponent<TextMesh>().font.material.mainTexture;
				this.essenceSkillLbl[essenceReport.typeId.Length].GetComponent<MeshRenderer>().material = material;
				material = UnityEngine.Object.Instantiate<Material>(this.text_mat);
				material.mainTexture = this.essenceSkillTxt[essenceReport.typeId.Length].GetComponent<TextMesh>().font.material.mainTexture;
				this.essenceSkillTxt[essenceReport.typeId.Length].GetComponent<MeshRenderer>().material = material;
				this.essenceSkillLbl[essenceReport.typeId.Length].Commit();
				this.essenceSkillTxt[essenceReport.typeId.Length].Commit();
				for (int k = essenceReport.typeId.Length + 1; k < 6; k++)
				{
					this.essenceSkillIcon[k].gameObject.SetActive(false);
					this.essenceSkillLbl[k].gameObject.SetActive(false);
					this.essenceSkillTxt[k].gameObject.SetActive(false);
				}
				this.scrollArea.Setup(essenceReport.typeId.Length + 1, true);
			}
			else
			{
				for (int l = essenceReport.typeId.Length; l < 6; l++)
				{
					this.essenceSkillIcon[l].gameObject.SetActive(false);
					this.essenceSkillLbl[l].gameObject.SetActive(false);
					this.essenceSkillTxt[l].gameObject.SetActive(false);
				}
				this.scrollArea.Setup(essenceReport.typeId.Length, true);
			}
		}

		public void OnPlayerConfrimFusion()
		{
			// Checks again for three matched materials. The merge itself runs only after OK is
			// pressed in the dialog.
			if (!this.prefusionValidation())
			{
				return;
			}
			this.DisplayConfirmProceedFusionDialog();
		}

		private bool prefusionValidation()
		{
			// True only when the last _SetIconsAndTextures pass matched exactly three materials.
			// The logged list count plays no part in the test.
			Debug.Log("idForRuneFurnaceMaterials.Count: " + Game.runtimeData.idForRuneFurnaceMaterials.Count);
			return this._setMaterialCount == 3;
		}

		private void DisplayConfirmProceedFusionDialog()
		{
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetTitle(Locale.t("DIALOG_438"), 0f, 0f);
			dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
			{
				// One source type is made per id: 0 for runes, 1 for essence, and 0 when the
				// material type is undefined.
				int[] sourceTypes;
				if (Game.runtimeData.runeFuranceMaterialType == RunesFurnaceViewMaterialType.RUNE)
				{
					sourceTypes = new int[Game.runtimeData.idForRuneFurnaceMaterials.Count];
					for (int i = 0; i < Game.runtimeData.idForRuneFurnaceMaterials.Count; i++)
					{
						sourceTypes[i] = 0;
					}
				}
				else if (Game.runtimeData.runeFuranceMaterialType == RunesFurnaceViewMaterialType.RUNE_ESSENCE)
				{
					sourceTypes = new int[Game.runtimeData.idForRuneFurnaceMaterials.Count];
					for (int j = 0; j < Game.runtimeData.idForRuneFurnaceMaterials.Count; j++)
					{
						sourceTypes[j] = 1;
					}
				}
				else
				{
					sourceTypes = new int[Game.runtimeData.idForRuneFurnaceMaterials.Count];
					for (int k = 0; k < Game.runtimeData.idForRuneFurnaceMaterials.Count; k++)
					{
						sourceTypes[k] = 0;
					}
				}
				// The output is 0 for rune, 1 for essence, and 0 for any other value.
				int outputType = 0;
				if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE)
				{
					outputType = 0;
				}
				else if (Game.runtimeData.outputFuranceType == RunesFurnaceViewMaterialType.RUNE_ESSENCE)
				{
					outputType = 1;
				}
				// The panel slides away and its buttons stay blocked while the request is in
				// flight.
				this.FadeOutMaterialSelectionPanel(string.Empty);
				this.BlockPanel_MaterialSelection(true);
				Game.MergeCraft(outputType, (int)Game.runtimeData.targetRuneFuranceRare, sourceTypes, Game.runtimeData.idForRuneFurnaceMaterials.ToArray(), delegate(int returnId, int outputTargetTypeId)
				{
					// The result id and type are kept for OnLightOverlayComplete. It runs directly
					// when the config skips the animation, and at the end of the animation chain
					// otherwise.
					this._targetId = returnId;
					this._targetType = outputTargetTypeId;
					Watchdog.Log("Merge Complete with no error");
					Watchdog.Log("merge result = " + returnId);
					DialogBuilder.Hide();
					if (Game.Config.shouldShowRuneCombineAnimation)
					{
						this.StartRuneFusionAnimation();
					}
					else
					{
						this.OnLightOverlayComplete();
					}
				}, delegate
				{
					// On failure the panel buttons are unblocked and the slots rewired. The icons
					// are refreshed without destroying the orbiting objects.
					this.BlockPanel_MaterialSelection(false);
					this.SetMaterialSlotIconsForMaterialSelection();
					this._SetIconsAndTextures(false);
					Watchdog.Log("Merge Failed");
				});
			}, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), delegate
			{
				DialogBuilder.Hide();
			}, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder.ShowWithOverlay();
		}

		private void BlockPanel_MaterialSelection(bool isBlock = true)
		{
			Debug.Log("MaterialPanel isBlock: " + isBlock);
			// When unblocking, Confirm still stays blocked unless three materials matched.
			// Blocking clears the tap events from each slot icon and from its rune or essence
			// sub-icon, and unblocking adds them back through
			// SetMaterialSlotIconsForMaterialSelection.
			this.buttonConfirm.IsBlocked = (isBlock || !this.prefusionValidation());
			this.buttonBack.IsBlocked = isBlock;
			this.buttonReport.IsBlocked = isBlock;
			this.buttonRuneSwitch.IsBlocked = isBlock;
			this.buttonEssenceSwitch.IsBlocked = isBlock;
			if (isBlock)
			{
				for (int i = 0; i < this.materialSlots_Icon.Length; i++)
				{
					if (this.materialSlots_Icon[i] != null)
					{
						this.materialSlots_Icon[i].CleanEvents();
						if (this.materialSlots_Icon[i].runeIcon != null)
						{
							this.materialSlots_Icon[i].runeIcon.CleanEvents();
						}
						if (this.materialSlots_Icon[i].essenceIcon != null)
						{
							this.materialSlots_Icon[i].essenceIcon.CleanEvents();
						}
					}
				}
			}
			else
			{
				this.SetMaterialSlotIconsForMaterialSelection();
			}
		}

		private void StartRuneFusionAnimation()
		{
			// Starts the fusion animation chain. The steps are acceleration, then the rise (during
			// which each slot is scaled down), then the light beam with a half-duration wait, then
			// the overlay flash, and finally OnLightOverlayComplete.
			this.MaterialAcceleration();
			AudioController.sfx.Play(TOS.SfxId.MONSTER_EVOLVE_05);
		}

		private void MaterialAcceleration()
		{
			// The string callbacks are called on this game object. Each update passes the
			// revolution to the material objects, and on completion the rise begins.
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				this.materialOrbitRevolution,
				"to",
				this.materialOrbitAcceleratedRevolution,
				"time",
				this.materialRiseDuration,
				"onupdate",
				"UpdateMaterialAcceleration",
				"oncomplete",
				"MaterialTextureSlotRise"
			}));
		}

		private void UpdateMaterialAcceleration(int revolution)
		{
			// Only the dictionary for the current material type is driven. Entries are read by
			// index from 0 to Count-1, so the keys must run over that range.
			RunesFurnaceViewMaterialType runeFuranceMaterialType = Game.runtimeData.runeFuranceMaterialType;
			if (runeFuranceMaterialType != RunesFurnaceViewMaterialType.RUNE)
			{
				if (runeFuranceMaterialType == RunesFurnaceViewMaterialType.RUNE_ESSENCE)
				{
					for (int i = 0; i < this.dictOfMaterialRuneEssenceCardViewObject.Count; i++)
					{
						this.dictOfMaterialRuneEssenceCardViewObject[i].SetRevolution(revolution);
					}
				}
			}
			else
			{
				for (int j = 0; j < this.dictOfMaterialRuneCardViewObject.Count; j++)
				{
					this.dictOfMaterialRuneCardViewObject[j].SetRevolution(revolution);
				}
			}
		}

		private void MaterialTextureSlotRise()
		{
			// Three effects run side by side over materialRiseDuration: the container moves to its
			// fusion position, the orbit radius shrinks, and the bottom glow goes from alpha 0 to
			// 0.22. A fourth tween with an empty update acts as a timer. After two thirds of the
			// rise, about 1.33 s with the 2 s default, it starts the scale-down of every slot.
			iTween.MoveTo(this.materialTextureSlotContainer, iTween.Hash(new object[]
			{
				"position",
				this.materialTextureSlotContainerFusionPosition,
				"islocal",
				true,
				"easetype",
				"linear",
				"time",
				this.materialRiseDuration,
				"oncompletetarget",
				base.gameObject,
				"oncomplete",
				"MaterialTextureSlotRiseComplete"
			}));
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				this.materialOrbitRadius,
				"to",
				this.materialOrbitRadiusAfterRise,
				"time",
				this.materialRiseDuration,
				"onupdate",
				"UpdateOrbitialRadius"
			}));
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				0,
				"to",
				0.22f,
				"time",
				this.materialRiseDuration,
				"onupdate",
				"UpdateBottomGlow"
			}));
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				1f,
				"to",
				0f,
				"time",
				this.materialRiseDuration * 2f / 3f,
				"onupdate",
				new System.Action<object>(delegate(object newVal)
				{
				}),
				"oncomplete",
				new System.Action<object>(delegate(object newVal)
				{
					// toNewRuneEffect_GO is activated on each pass of the loop, and MergeRune is
					// called for each slot index.
					for (int i = 0; i < this.materialSlots_Icon.Length; i++)
					{
						this.toNewRuneEffect_GO.SetActive(true);
						this.MergeRune(i);
					}
				})
			}));
		}

		private void UpdateOrbitialRadius(int value)
		{
			// Chooses the dictionary by the target product read in Setup rather than by the
			// material type. RUNE_BASE drives the rune objects, and any essence rare drives the
			// essence objects.
			switch (this.targetProduct)
			{
			case RunesFurnaceViewTargetProduct.RUNE_BASE:
				for (int i = 0; i < this.dictOfMaterialRuneCardViewObject.Count; i++)
				{
					this.dictOfMaterialRuneCardViewObject[i].SetOrbitalRadius(value);
				}
				break;
			case RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_1:
			case RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_2:
			case RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_3:
				for (int j = 0; j < this.dictOfMaterialRuneEssenceCardViewObject.Count; j++)
				{
					this.dictOfMaterialRuneEssenceCardViewObject[j].SetOrbitalRadius(value);
				}
				break;
			}
		}

		private void UpdateBottomGlow(float v)
		{
			// Because sharedMaterial is used, the glow change applies to every renderer that uses
			// those materials.
			this.bottomLight_R.sharedMaterial.color = new Color(1f, 1f, 1f, v);
			this.bottomLightBack_R.sharedMaterial.color = new Color(1f, 1f, 1f, v);
		}

		private void MaterialTextureSlotRiseComplete()
		{
			// The light beam grows over splitAnimationDuration while the coroutine waits half that
			// time before the overlay flash. With the 2 s default the flash starts after 1 s.
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				0,
				"to",
				1,
				"time",
				this.splitAnimationDuration,
				"onupdate",
				"UpdateLightBeam"
			}));
			base.StartCoroutine(this.WaitSplitAnimation(this.splitAnimationDuration / 2f));
		}

		private void MergeRune(int slot)
		{
			switch (Game.runtimeData.runeFuranceMaterialType)
			{
			case RunesFurnaceViewMaterialType.RUNE:
				// Shrinks the object from its current furnace scale toward 0.3 over scaleDuration,
				// then hides it.
				this._ScaleAnimationForRune(this.dictOfMaterialRuneCardViewObject[slot], this.dictOfMaterialRuneCardViewObject[slot].furnaceAnimationScale, 0.3f, this.scaleDuration);
				return;
			case RunesFurnaceViewMaterialType.RUNE_ESSENCE:
				this._ScaleAnimationForEssence(this.dictOfMaterialRuneEssenceCardViewObject[slot], this.dictOfMaterialRuneEssenceCardViewObject[slot].furnaceAnimationScale, 0.3f, this.scaleDuration);
				return;
			default:
				return;
			}
		}

		private void _ScaleAnimationForRune(CardView_RuneObject runeObj, float from, float to, float duration)
		{
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				from,
				"to",
				to,
				"time",
				duration,
				"easetype",
				this.easeType,
				"onupdate",
				new System.Action<object>(delegate(object newVal)
				{
					// The tweened value is passed through curveScale, so the applied scale follows
					// the curve, not a straight line from 'from' to 'to'.
					runeObj.furnaceAnimationScale = this.curveScale.Evaluate((float)newVal);
				}),
				"oncomplete",
				new System.Action<object>(delegate(object newVal)
				{
					runeObj.gameObject.SetActive(false);
				})
			}));
		}

		private void _ScaleAnimationForEssence(CardView_RuneEssenceObject essenceObj, float from, float to, float duration)
		{
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				from,
				"to",
				to,
				"time",
				duration,
				"easetype",
				this.easeType,
				"onupdate",
				new System.Action<object>(delegate(object newVal)
				{
					essenceObj.furnaceAnimationScale = this.curveScale.Evaluate((float)newVal);
				}),
				"oncomplete",
				new System.Action<object>(delegate(object newVal)
				{
					essenceObj.gameObject.SetActive(false);
				})
			}));
		}

		private void SplitRune(int slot)
		{
			// Points the melt-down component at the object's texture and then starts the split
			// over splitAnimationDuration. For an unknown material type the method returns without
			// splitting.
			Runes_Furnace_MeltDowner component;
			switch (Game.runtimeData.runeFuranceMaterialType)
			{
			case RunesFurnaceViewMaterialType.RUNE:
				component = this.dictOfMaterialRuneCardViewObject[slot].gameObject.GetComponent<Runes_Furnace_MeltDowner>();
				component.meshToMeltDowner_GO = this.dictOfMaterialRuneCardViewObject[slot].texture_GO;
				break;
			case RunesFurnaceViewMaterialType.RUNE_ESSENCE:
				component = this.dictOfMaterialRuneEssenceCardViewObject[slot].gameObject.GetComponent<Runes_Furnace_MeltDowner>();
				component.meshToMeltDowner_GO = this.dictOfMaterialRuneEssenceCardViewObject[slot].texture_GO;
				break;
			default:
				return;
			}
			component.initSplitEffect();
			component.Split(this.splitAnimationDuration);
		}

		private IEnumerator WaitSplitAnimation(float animationDuration)
		{
			yield return new WaitForSeconds(animationDuration);
			this.AfterSplitRune();
			yield return null;
		}

		private void UpdateLightBeam(float c)
		{
			// The beam grows thin and tall: at c = 0.5 the scale is (7.5, 960, 1), and at c = 1 it
			// is (15, 1920, 1).
			this.lightBeam_GO.transform.localScale = new Vector3(c * 15f, c * 1920f, 1f);
		}

		private void AfterSplitRune()
		{
			// The overlay brightens from black to white over 0.4 s, and the result is shown after
			// that.
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				0,
				"to",
				1,
				"time",
				0.4f,
				"onupdate",
				"UpdateLightOverlayColor",
				"oncomplete",
				"OnLightOverlayComplete"
			}));
		}

		private void UpdateLightOverlayColor(float c)
		{
			this.lightOverlay_R.material.color = new Color(c, c, c, 1f);
		}

		private void OnLightOverlayComplete()
		{
			// A rune result pops up the rune card, and an essence result pops up the essence card.
			// Closing the card clears the selection and reloads this same view. Any other type,
			// including the -1 left when no merge succeeded, goes to the world map.
			if (this._targetType == 0)
			{
				Rune rune = Game.runtimeData.user.runesInventory.GetRune(this._targetId);
				CardViewController_Rune.PopUp(rune, this.popUpCard_GO, delegate
				{
				}, delegate
				{
				}, delegate
				{
					this.ResetMaterial();
					ViewController.SwitchView(ViewIndex.RUNE_FURNACE_NEW, null, null);
				}, null);
			}
			else if (this._targetType == 1)
			{
				RuneEssence essence = Game.runtimeData.user.runesEssenceInventory.GetEssence(this._targetId);
				CardViewController_RuneEssence.PopUp(essence, this.popUpCard_GO, delegate
				{
				}, delegate
				{
				}, delegate
				{
					this.ResetMaterial();
					ViewController.SwitchView(ViewIndex.RUNE_FURNACE_NEW, null, null);
				}, null);
			}
			else
			{
				ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null, null);
			}
		}

		private string _GetSkillTypeSpriteName(FeverSkillObject.FeverSkillType feverSkillType)
		{
			// Any unmatched type, NONE included, gives an empty sprite name.
			string result = string.Empty;
			switch (feverSkillType)
			{
			case FeverSkillObject.FeverSkillType.ATTACK:
				result = "RUNE_ATTACK";
				break;
			case FeverSkillObject.FeverSkillType.CHANGE:
				result = "RUNE_CHANGE";
				break;
			case FeverSkillObject.FeverSkillType.DEFEND:
				result = "RUNE_DEFEND";
				break;
			case FeverSkillObject.FeverSkillType.SPECIAL:
				result = "RUNE_SPECIAL";
				break;
			}
			return result;
		}

		private void _CheckAssets()
		{
			ResourcesManager.TextureLoader.LoadUIMaterialsTextures(this.liquidableAssets, false);
		}

		private void _UnloadAssets()
		{
			ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(this.liquidableAssets, true);
		}
}
