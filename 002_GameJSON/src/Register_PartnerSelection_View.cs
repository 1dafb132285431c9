/*
 * Offers three partner choices, each a prefab instance stacked under container_T, plus a back
 * button. Tapping a choice writes its element to Game.runtimeData.selectedPartner and opens the
 * confirm view. WillEnter builds the UI, and OnEnter clears the choice and staggers the entry
 * animations.
 */
using UnityEngine;
using GameJSON;
using TOS;

public class Register_PartnerSelection_View : View
{
	public ContainerObject onlyTitleBar;
	public TextMesh onlyTitle_TM;
	public GameObject p_Selection;
	public Transform container_T;
	public GameObject p_Button;
	/// <summary>
	/// Filled by WillEnter. Index 0 is WATER, 1 is FIRE and 2 is GRASS, and OnEnter and OnExit
	/// address the entries by these indices.
	/// </summary>
	public Register_ParnterSelection_Prefab[] btn_Selections = new Register_ParnterSelection_Prefab[3];
	private SingleButton onlyBackBtn;

	public override void WillEnter ()
	{
		// Each row is 225 units below the one before, so the rows sit at y = -100, -325 and -550.
		int posY = -100;
		GameObject go;
		// 生成三個 monster 層
		for (int index = 0; index < 3; index++) {
			go = Instantiate(p_Selection) as GameObject;
			go.transform.parent = container_T;
			go.transform.localPosition = new Vector3(0f,posY,0f);
			btn_Selections[index] = go.GetComponent<Register_ParnterSelection_Prefab>();
			posY -= 225;
		}
		// 添加按鈕 Events

		btn_Selections[0].SetUp (Locale.t("MONSTER_1"), Element.ID.WATER);
		// Each handler stores its element before switching, because the confirm view reads
		// selectedPartner when it enters.
		btn_Selections[0].onTap += delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			Game.runtimeData.selectedPartner = Element.ID.WATER;
			ViewController.SwitchView(ViewIndex.REGISTER_PARTNERCONFIRM);
		};

		btn_Selections[1].SetUp (Locale.t("MONSTER_5"), Element.ID.FIRE);
		btn_Selections[1].onTap += delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			Game.runtimeData.selectedPartner = Element.ID.FIRE;
			ViewController.SwitchView(ViewIndex.REGISTER_PARTNERCONFIRM);
		};

		btn_Selections[2].SetUp (Locale.t("MONSTER_9"), Element.ID.GRASS);		
		btn_Selections[2].onTap += delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			Game.runtimeData.selectedPartner = Element.ID.GRASS;
			ViewController.SwitchView(ViewIndex.REGISTER_PARTNERCONFIRM);
		};

		// onlyBackBtn


		go = Instantiate (p_Button) as GameObject;
		go.transform.parent = this.transform;
		go.transform.localPosition = new Vector3 (0f, -880f, 0f);
		onlyBackBtn = go.GetComponent<SingleButton> ();
		onlyBackBtn.ORIGIN_X = 960;
		onlyBackBtn.TARGET_X = 320;
		onlyBackBtn.SetUp (Locale.t ("LABEL_BACK"));
		onlyBackBtn.onTap += delegate {
			BackPressed ();
		};

		base.WillEnter ();
	}
	
	public override float OnEnter ()
	{
		// Clearing the choice on every entry means only a tap here sets it, and a choice made on
		// an earlier visit does not carry over.
		Game.runtimeData.selectedPartner = Element.ID.NONE;
		onlyTitleBar.OnEnter(null);
		// The rows and the back button enter with delays of 0.025, 0.05, 0.075 and 0.1, and OnExit
		// uses the same order.
		btn_Selections[0].gameObject.GetComponent<ContainerObject>().OnEnter (0.025f, 0f, 0f, 0f, null);
		btn_Selections[1].gameObject.GetComponent<ContainerObject>().OnEnter (0.05f, 0f, 0f, 0f, null);
		btn_Selections[2].gameObject.GetComponent<ContainerObject>().OnEnter (0.075f, 0f, 0f, 0f, null);
		onlyBackBtn.OnEnter (0.1f, 0f, 0f);
		return 0.375f;
	}
	public override float OnExit ()
	{
		onlyTitleBar.OnExit(null);
		btn_Selections[0].gameObject.GetComponent<ContainerObject>().OnExit (0.025f, 0.0f, 0.0f, 0f, null);
		btn_Selections[1].gameObject.GetComponent<ContainerObject>().OnExit (0.05f, 0.0f, 0.0f, 0f, null);
		btn_Selections[2].gameObject.GetComponent<ContainerObject>().OnExit (0.075f, 0.0f, 0.0f, 0f, null);
		onlyBackBtn.OnExit(0.1f, 0.0f, 0.0f);
		return 0.375f;
	}
	public override void BackPressed ()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		// Back returns to name input.
		ViewController.SwitchView (ViewIndex.REGISTER_NAMEINPUT);
	}
}
