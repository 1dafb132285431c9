/*
 * Keeps one scene instance that builds and shows a vertical list of sort option buttons over a
 * dimming overlay. Setup destroys the old buttons, stacks new ones downward from Option entries,
 * widens them all to the widest label and hides them until Prompt runs. Prompt toggles, so a call
 * while the menu is shown dismisses it. Prompt and Dismiss play the container's enter and exit
 * animations, tween the overlay alpha between 0.7 and 0, and open or close the filter panel. A
 * button click runs its action, plays a sound and dismisses the menu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class SortingOptions : iMonoBehaviour {

	public class Option {
		public string title;
		public Action action;
		/// <summary>
		/// Extra space below this option, added to the item size and padding.
		/// </summary>
		public float marginBottom;

		public Option(string title, Action action, float marginBottom=0f) {
			this.title = title;
			this.action = action;
			this.marginBottom = marginBottom;
		}
	}


	/// <summary>
	/// Set in Awake. Prompt, Dismiss, DestoryList and isShown return early when no instance exists.
	/// </summary>
	public static SortingOptions _instance;

	private float defaultPadding = Common.SORTING_PADDING;
	private float itemSize = Common.SORTING_ITEM_SIZE;

	public ContainerObject optionsContainer_CO;
	public tk2dSprite sortingOverlay_Sprite;

	private bool _isShown;
	private List<SortingOptionButton> sortingOptionButtons; 
	public static bool isShown {
		get {
			if (_instance == null) {return false;}
			return _instance._isShown;
		}
	}

	public void Awake() {
		_instance = this;
		sortingOverlay_Sprite.gameObject.SetActive(false);
	}
	/// <summary>
	/// Needs Awake to have run, because _instance is used without a null check.
	/// </summary>
	public static void Setup(List<Option> options) {
		_instance._Setup(options);
	}

	private void _Setup(List<Option> options) {
		_instance.optionsContainer_CO.gameObject.SetActive(true);
		optionsContainer_CO.ForceOut( 0f );
		// Object.Destroy takes effect after the current update, so the deactivation loop at the
		// end also reaches these old children.
		foreach(Transform child in optionsContainer_CO.transform ) {
			Destroy(child.gameObject);
		}
		float nextPos = 0;
		float maxLength = 0;
		sortingOptionButtons = new List<SortingOptionButton>();

		foreach(var option in options ) {	
			SortingOptionButton button = ResourcesManager.PrefabLoader.Load<SortingOptionButton>(ResourcesManager.PrefabLoader.ID.SortingOptionButton_Prefab);
			button.transform.parent = optionsContainer_CO.transform;
			button.transform.localScale = new Vector3(1, 1, 1);
			button.transform.localPosition = new Vector3(0, nextPos, 0);
			// A per-iteration copy, so each click closure refers to its own option.
			var _option = option;
			// The float Init returns is passed through Mathf.Max, and the maximum over all buttons
			// is applied to every button by SetWidth.
			maxLength = Mathf.Max(maxLength, button.Init( option.title, delegate() {
				if(_option != null) {
					_option.action();
				}
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				Dismiss ();
			}));
			
			// Buttons stack downward. The third button sits at -2 × (itemSize + defaultPadding)
			// minus the first two options' margins.
			nextPos = nextPos - itemSize - defaultPadding - _option.marginBottom;
			sortingOptionButtons.Add(button);
		}
		sortingOptionButtons.ForEach(delegate(SortingOptionButton sortingOptionButton) {
			sortingOptionButton.SetWidth(maxLength);
		});
		// Buttons stay hidden until Prompt activates them.
		foreach(Transform child in _instance.optionsContainer_CO.transform ) {
			child.gameObject.SetActive(false);
		}
	}



	/// <summary>
	/// A call while the menu is shown dismisses it instead. onUpdateList is called only from the
	/// filter panel, so it must be set whenever showFilter is true.
	/// </summary>
	public static void Prompt(bool showFilter, Action onUpdateList = null, Action onComplete = null, FilterObject.Type type=FilterObject.Type.CARD) {

		if(_instance == null) {
			return;
		}

		_instance.sortingOverlay_Sprite.gameObject.SetActive(true);
		_instance.optionsContainer_CO.gameObject.SetActive(true);

		if( _instance._isShown == true ) {
			Dismiss(onComplete);
		} else {
			foreach(Transform child in _instance.optionsContainer_CO.transform ) {
				child.gameObject.SetActive(true);
			}
			_instance._isShown = true;
			_instance.optionsContainer_CO.OnEnter(onComplete);
			// The overlay fades from its current alpha to 0.7, so an interrupted fade continues
			// from where it stopped.
			_instance._SetOverlay(_instance.sortingOverlay_Sprite.color.a, 0.7f);

			if(showFilter) {
				// The filter's second callback closes this menu with the same onComplete.
				FilterObject.Show(delegate() {
					onUpdateList();
				}, delegate() {
					Dismiss(onComplete);
				}, type);
			}
		}
	}

	/// <summary>
	/// When the menu is not shown, onComplete runs at once. Otherwise it runs after the exit
	/// animation, once the buttons are hidden.
	/// </summary>
	public static void Dismiss(Action onComplete=null) {
		if(_instance == null) {
			return;
		}
		
		_instance.sortingOverlay_Sprite.gameObject.SetActive(false);
		if( _instance._isShown == true ) {
			_instance._isShown = false;
			FilterObject.Dismiss();
			_instance.optionsContainer_CO.OnExit(delegate() {
				foreach(Transform child in _instance.optionsContainer_CO.transform ) {
					child.gameObject.SetActive(false);
				}
				if(onComplete != null) {
					onComplete();
				}
			});
			_instance._SetOverlay(_instance.sortingOverlay_Sprite.color.a, 0f);
		} else {
			if(onComplete != null) {
				onComplete();
			}
		}
	}

	/// <summary>
	/// Destroys the buttons and hides the container, so Setup must run again before Prompt has
	/// anything to show.
	/// </summary>
	public static void DestoryList() {
		if(_instance == null) {
			return;
		}

		foreach(Transform child in _instance.optionsContainer_CO.transform ) {
			UnityEngine.Object.Destroy(child.gameObject);
		}
		 _instance.optionsContainer_CO.gameObject.SetActive(false);
	}

	/// <summary>
	/// Stops any running overlay tween first so two fades do not overlap. Reaching alpha 0 also
	/// disables the renderer and deactivates the overlay.
	/// </summary>
	private void _SetOverlay(float floatAlpha, float toAlpha) {
		
		iTween.Stop (sortingOverlay_Sprite.gameObject);
		sortingOverlay_Sprite.GetComponent<Renderer>().enabled = true;
		
		Hashtable args = iTween.Hash(
			"from", floatAlpha, 
			"to", toAlpha, 
			"time",  0.25f,
			"onupdate", (Action<object>)( (newVal) => {
				sortingOverlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			}),
			"oncomplete", (Action<object>)((newVal) => {				
				if(toAlpha == 0f) {
					sortingOverlay_Sprite.GetComponent<Renderer>().enabled = false;
					sortingOverlay_Sprite.gameObject.SetActive(false);
				}
			}));
		
		iTween.ValueTo (sortingOverlay_Sprite.gameObject, args);
	}





}
