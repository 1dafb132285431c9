// The start to the first view.
// The BootLoader scene's view system, built in code as the scene would hold it: the view controller with the
// title bar and menu button prefabs it copies, the menu layer with its header, footer, cameras and layers, and the
// first view's prefab ("Landing/Start_VP"). Art is blank: every reference the scene's objects hold is a blank
// placeholder of its type (see Placeholders). And it watches the views: each view shown is printed.
//
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class BootLoaderScene
{
	// The first view's prefab, as ViewController finds it for ViewIndex.LANDING_START.
	public const string FIRST_VIEW_PREFAB = "Landing/Start_VP";

	// The view system's objects, wired to the boot as the scene's inspector references would be. The boot's Start
	// (next frame) sets them up in order: menu layer, view controller, first view.
	public static void Build(BootLoader boot)
	{
		ViewPrefabs.Widgets();   // first: the library copies the sprite collections as it awakes
		BuildPrefabLibrary();
		boot.menuLayer = BuildMenuLayer();
		boot.viewController = BuildViewController();
		BuildFirstViewPrefab();
		ViewPrefabs.Build(boot.viewController);
	}

	// The scene's library of shared prefabs (dialogs, overlay, scroll bars ...): its Awake sets the screen ratio
	// (Common.SetRatio) that the menu layer's Start reads, so it is in the scene before the menus start. Each
	// prefab holds the component its users ask of it.
	static void BuildPrefabLibrary()
	{
		GameObject go = new GameObject("Boot_Prefab_Library");
		go.SetActive(false);
		Boot_Prefab_Library library = go.AddComponent<Boot_Prefab_Library>();
		library.p_OverlayObject = Prefab<OverlayObject>("p_OverlayObject");
		library.Dialog = DialogPrefab("Dialog");
		library.Dialog_Owl = DialogPrefab("Dialog_Owl");
		library.Dialog_AVG = DialogPrefab("Dialog_AVG");
		library.Dialog_Progress = Prefab<ProgressDialog>("Dialog_Progress");
		library.DialogTextMesh = Prefab<TextMesh>("DialogTextMesh");
		if (library.DialogTextMesh.GetComponent<TextContent>() == null) library.DialogTextMesh.AddComponent<TextContent>();   // the dialog sets its text through it
		if (library.DialogTextMesh.GetComponent<BoxCollider>() == null) library.DialogTextMesh.AddComponent<BoxCollider>();   // and places it by its collider
		library.ScrollBar = Prefab<ScrollBar>("ScrollBar");
		library.ScrollBarDialog = Prefab<ScrollBarDialog>("ScrollBarDialog");
		library.p_ProgressPart = Prefab<ProgressPart>("p_ProgressPart");
		library.p_InputBox = Prefab<InputBox>("p_InputBox");
		if (library.p_InputBox.GetComponent<BoxCollider>() == null) library.p_InputBox.AddComponent<BoxCollider>();   // a dialog places its input box by its collider
		library.p_NotificationBar = Prefab<NotificationBar>("p_NotificationBar");
		foreach (System.Reflection.FieldInfo field in typeof(Boot_Prefab_Library).GetFields())
		{
			if (field.FieldType == typeof(GameObject) && !field.IsStatic && (GameObject)field.GetValue(library) == null)
				field.SetValue(library, (GameObject)Resources.Load("BootLoader/" + field.Name, typeof(GameObject)));   // a blank prefab
		}
		if (library.p_LoadingImage.GetComponent<Renderer>() == null) library.p_LoadingImage.AddComponent<MeshRenderer>();   // the dialogs measure the loading image
		Placeholders.Fill(library, go.transform);   // the rest: empty asset lists
		// the sprite collections the library copies as it awakes (Boot_Prefab_Library.Awake)
		TextureCollectionController collections = Resources.Load<TextureCollectionController>("Prefabs/TextureCollectionController");
		Placeholders.Fill(collections, collections.transform);
		go.SetActive(true);
	}

	// The menu layer: its header, footer, shortcut menu, cameras, layers and buttons, all blank.
	static MenuLayer BuildMenuLayer()
	{
		GameObject go = new GameObject("MenuLayer");
		go.SetActive(false);   // as a scene loads: every reference is set before the objects awake
		MenuLayer menuLayer = go.AddComponent<MenuLayer>();
		Placeholders.Fill(menuLayer, go.transform);
		ShortcutButtons(menuLayer.menuLayerShortcutMenu);
		// the header in co-op mode (MenuLayerHeader.SetCoorp): the share button on the preference button, the header's
		// own sprite, and an atlas material of the normal and co-op collections
		MenuLayerHeader header = menuLayer.menuLayerHeader;
		Placeholders.Add(header.prefBtn.gameObject, typeof(Button));
		if (header.GetComponent<tk2dSprite>() == null) Placeholders.Add(header.gameObject, typeof(tk2dSprite));
		header.normal.materials = new[] { new Material((Shader)null) };
		header.multi.materials = new[] { new Material((Shader)null) };
		// the helper's card icon (MenuLayer.Start makes it in helperContainer_T): at the header's right, under its top
		// (the header walks in to y 1): screen point 540,900
		header.helperContainer_T.localPosition = new Vector3(540f - header.transform.localPosition.x, -61f, 0f);
		// the pop-up panels' container (the guild's options, the card options): at the screen's origin, in front of the
		// views (the panels come forward to z 2000 in it) and behind the dialogs (z -10000)
		menuLayer._menuContainer_T.localPosition = new Vector3(0f, 0f, -5000f);
		Placeholders.Add(header.sparkAnimation_Prefab, typeof(RuneIcon_s_SparkAnimation));   // the helper rune's spark, copied as a rune is set
		go.SetActive(true);
		return menuLayer;
	}

	// The shortcut menu's buttons: one per feature that ShortcutButton.Setup tells apart by its object's name
	// (ShortcutButton.cs:403), fifteen, as the menu's five rows of three hold: the menu lays button i out on row i / 3
	// by the count of the shortcuts Setup finds on that row (rowAvailable), so each row's three are the features
	// Setup counts on it, row 0 (the lowest) first.
	static readonly string[] SHORTCUTS = { "CheckInSprite", "GallerySprite", "PersonalMissionSprite",
		"AnnouncementSprite", "GiftPackSprite", "MerchantMarketSprite", "StageSellingLobbySprite", "GuildShowcaseSprite",
		"GuildWarfareSprite", "SinglePlayerPvESprite", "BlackholeSprite", "GuildPvESprite", "PartyModeSprite",
		"OfflineModeSprite", "ReturningUserSprite" };

	static void ShortcutButtons(MenuLayerShortcutMenu menu)
	{
		menu.shortcutButtons = new ShortcutButton[SHORTCUTS.Length];
		for (int i = 0; i < SHORTCUTS.Length; i++)
		{
			GameObject button = new GameObject(SHORTCUTS[i]);
			button.transform.parent = menu.OptionsPanel.transform;
			ShortcutButton shortcut = menu.shortcutButtons[i] = button.AddComponent<ShortcutButton>();
			// its Button (with the collider the menu turns on and off, and the sprite it fades) is on the shortcut's own
			// object, which holds its title: a tap finds it by the feature's name or its label
			shortcut.button = (Button)Placeholders.Add(button, typeof(Button));
			shortcut.boxCollider = button.GetComponent<BoxCollider>();
			shortcut.sprite = button.GetComponent<tk2dSprite>();
			Placeholders.Fill(shortcut, button.transform);
		}
		// the rows rise from the idle button's top, 70 apart (ShowSimpleButtonAnimation): on the screen, row 0 at
		// screen y 290, row 4 at 570
		menu.OptionsPanel.transform.position = new Vector3(menu.OptionsPanel.transform.position.x, -680f, 0f);
	}

	// The view controller, and the prefabs it copies in Setup (each holds the component that Setup asks of it).
	static ViewController BuildViewController()
	{
		GameObject go = new GameObject("ViewController");
		go.SetActive(false);
		ViewController viewController = go.AddComponent<ViewController>();
		viewController.menuTitleBar_Prefab = Prefab<MenuTitleBar>("menuTitleBar_Prefab");
		viewController.menuBackButton_Prefab = Prefab<MenuTitleBarBackButton>("menuBackButton_Prefab");
		viewController.menuInfoButton_Prefab = Prefab<MenuTitleBarInfoButton>("menuInfoButton_Prefab");
		viewController.menuBtn_Right_Prefab = Prefab<MenuButton_Prefab>("menuBtn_Right_Prefab");
		viewController.menuBtn_Left_Prefab = Prefab<MenuButton_Prefab>("menuBtn_Left_Prefab");
		viewController.standByViewsArea_T = Layer("StandByViewsArea", go.transform);
		viewController.overlayLayer_T = Layer("OverlayLayer", go.transform);
		viewController.currentViewLayer_T = Layer("CurrentViewLayer", go.transform);
		go.SetActive(true);
		return viewController;
	}

	static Transform Layer(string name, Transform parent)
	{
		GameObject layer = new GameObject(name);
		layer.transform.parent = parent;
		return layer.transform;
	}

	// A prefab (an asset, outside the scene) holding a T with blank art.
	static GameObject Prefab<T>(string name) where T : Component
	{
		GameObject prefab = (GameObject)Resources.Load("BootLoader/" + name, typeof(GameObject));
		if (prefab.GetComponent<T>() == null) Placeholders.Add(prefab, typeof(T));
		return prefab;
	}

	// A dialog prefab: its box (base_GO) is a sliced sprite drawn by a mesh renderer, which the dialog reads.
	static GameObject DialogPrefab(string name)
	{
		GameObject prefab = Prefab<PopUpDialog>(name);
		GameObject box = prefab.GetComponent<PopUpDialog>().base_GO;
		if (box.GetComponent<tk2dSlicedSprite>() == null) box.AddComponent<tk2dSlicedSprite>();
		if (box.GetComponent<MeshRenderer>() == null) box.AddComponent<MeshRenderer>();
		GameObject drag = prefab.GetComponent<PopUpDialog>().DragDetectionLayer;   // the scroll's touch area: a button over a collider
		if (drag.GetComponent<BoxCollider>() == null) drag.AddComponent<BoxCollider>();
		if (drag.GetComponent<Button>() == null) drag.AddComponent<Button>();
		foreach (TextMesh text in new[] { prefab.GetComponent<PopUpDialog>().message_TM, prefab.GetComponent<PopUpDialog>().subMessage_TM })
			if (text.GetComponent<BoxCollider>() == null) text.gameObject.AddComponent<BoxCollider>();   // the messages, placed by their colliders
		// the full-screen blocker, the dialog's first collider: a tap on it runs through its Button
		GameObject block = prefab.GetComponentInChildren<BoxCollider>(true).gameObject;
		if (block.GetComponent<Button>() == null) block.AddComponent<Button>();
		return prefab;
	}

	// The landing screen's prefab: a view numbered LANDING_START that shows no title bar, back button, header or
	// footer (the menus come after the landing), with no art to load.
	static void BuildFirstViewPrefab()
	{
		GameObject prefab = (GameObject)Resources.Load(FIRST_VIEW_PREFAB, typeof(GameObject));
		if (prefab.GetComponent<View>() != null) return;
		View view = prefab.AddComponent<View>();
		view.viewIdentifier = ViewIndex.LANDING_START;
		view.haveTitleBar = false;
		view.haveBackButton = false;
		view.isRequireUI = false;
		view.noFooter = true;
		view.loadableTextures = new View.LoadableTexture[0];
		view.liquidableAssets = new ResourcesManager.TextureLoader.LiquidableAssets[0];
		// "touch start": a button over the whole screen, which BootLoader takes the landing's tap from
		GameObject touchStart = new GameObject("TouchStart");
		touchStart.transform.parent = prefab.transform;
		touchStart.AddComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 1f);
		touchStart.GetComponent<BoxCollider>().center = new Vector3(Screen.width / 2, -Screen.height / 2, 0f);
		touchStart.AddComponent<Button>();
	}

	// Prints each view shown: a view counts as shown when the controller has entered it and stands by again.
	public class ViewWatch
	{
		View _shown;

		public void Check(int frame, Action<string> print)
		{
			if (!ViewController.isEnable()) return;
			View current = ViewController.currentView;
			if (current == null || ViewController.switchFlowStep != ViewController.SwitchFlowStep.STAND_BY) return;
			if (ReferenceEquals(current, _shown)) return;
			_shown = current;
			print("frame " + frame + ": view " + current.viewIdentifier + " shown");
		}
	}
}

// Blank placeholders for what the scene's objects reference (the scene file is not written): each reference left
// empty gets an object of its type, as the scene would have held one; art draws nothing.
public static class Placeholders
{
	// Fills target's serialized references (public fields, and [SerializeField] ones) that are empty: a game
	// object or transform is a child of holder; a component is on a child of its own (art with what it draws
	// through, see DrawnBy) and, if it is the game's own, filled in turn; a reference to a component of the game's
	// own type being filled further up (itself, its owner) is that component; an array or list is empty; a serialized
	// class is made and filled (once on a chain); a text is "", a curve is flat.
	public static void Fill(object target, Transform holder)
	{
		_filling.Add(target);
		foreach (FieldInfo field in SerializedFields(target.GetType()))
		{
			object value = field.GetValue(target);
			if (value is UnityEngine.Object ? (UnityEngine.Object)value != null : value != null) continue;
			object made = _filling.FindLast(o => o is Component && field.FieldType.Assembly == typeof(BootLoader).Assembly
					&& field.FieldType.IsInstanceOfType(o))
				?? Make(field.FieldType, field.Name, holder);
			if (made != null) field.SetValue(target, made);
		}
		_filling.RemoveAt(_filling.Count - 1);
	}

	// An inspector array of target that its code indexes: count placeholders of its element type.
	public static void FillArray(object target, string field, int count, Transform holder)
	{
		FieldInfo info = target.GetType().GetField(field);
		Type element = info.FieldType.IsArray ? info.FieldType.GetElementType() : info.FieldType.GetGenericArguments()[0];   // an array or a List
		Array array = Array.CreateInstance(element, count);
		for (int i = 0; i < count; i++) array.SetValue(Make(element, field + i, holder), i);
		info.SetValue(target, info.FieldType.IsArray ? array : Activator.CreateInstance(info.FieldType, array));
	}

	// The objects being filled, outermost first.
	static readonly List<object> _filling = new List<object>();

	static object Make(Type type, string name, Transform holder)
	{
		if (type == typeof(string)) return "";
		if (type == typeof(AnimationCurve)) return new AnimationCurve();
		if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
		if (type == typeof(GameObject) && name.IndexOf("dragDetection", StringComparison.OrdinalIgnoreCase) >= 0)
		{
			GameObject area = Child(name, holder, typeof(BoxCollider), typeof(Button));   // a scroll's touch area: a button over a collider,
			area.GetComponent<Button>().passThrough = true;   // which lets a tap through to the rows under it
			return area;
		}
		if (type == typeof(GameObject) && (name.EndsWith("Area", StringComparison.OrdinalIgnoreCase) || name.Contains("Detection")))
			return Child(name, holder, typeof(BoxCollider), typeof(MeshRenderer));   // an area (scroll, canvas, touch, block) is measured by its collider
		if (type == typeof(GameObject) && name.EndsWith("Button", StringComparison.OrdinalIgnoreCase))
			return Add(Child(name, holder), typeof(Button)).gameObject;   // a button, touched by its collider
		if (type == typeof(GameObject)) return Child(name, holder, typeof(MeshRenderer));   // a piece of art: its readers get its renderer
		if (type == typeof(Transform)) return Child(name, holder).transform;
		if (type == typeof(Renderer)) type = typeof(MeshRenderer);   // the art's renderer, a collider: their usual kinds
		if (type == typeof(Collider)) type = typeof(BoxCollider);
		if (typeof(Component).IsAssignableFrom(type))
		{
			// views are made by the view controller as it switches, not held by the scene
			if (type.IsAbstract || typeof(View).IsAssignableFrom(type)) return null;
			return Add(Child(name, holder), type);
		}
		if (type == typeof(Material)) return new Material((Shader)null);   // a blank material asset
		if (typeof(UnityEngine.Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)) return null;
		// a [Serializable] class or struct of the game's own (as MenuLayer.MenuButtons, an arena list's building places)
		if (!type.IsAbstract && (type.Attributes & TypeAttributes.Serializable) != 0 && type.Assembly == typeof(BootLoader).Assembly
			&& (type.IsValueType && !type.IsEnum || type.IsClass && type.GetConstructor(Type.EmptyTypes) != null) && !_filling.Exists(o => o.GetType() == type))
		{
			object made = Activator.CreateInstance(type);
			Fill(made, holder);
			return made;
		}
		return null;
	}

	// A component of type on go, with what draws it (DrawnBy), filled if it is the game's own.
	public static Component Add(GameObject go, Type type)
	{
		Component component = go.AddComponent(type);
		foreach (Type drawnBy in DrawnBy(type))
			if (go.GetComponent(drawnBy) == null) go.AddComponent(drawnBy);
		// art assets, blank: a text mesh's font and its material, a renderer's material
		foreach (TextMesh text in go.GetComponents<TextMesh>())
			if (text.font == null) text.font = new Font() { material = new Material((Shader)null) };
		if (component is Renderer && ((Renderer)component).sharedMaterial == null) ((Renderer)component).sharedMaterial = new Material((Shader)null);
		if (type.Assembly == typeof(BootLoader).Assembly) Fill(component, go.transform);
		ViewPrefabs.Arrays(component);
		foreach (FieldInfo field in SerializedFields(type))
			if (field.FieldType == typeof(Material) && field.GetValue(component) == null) field.SetValue(component, new Material((Shader)null));
		if (component is ScrollMessage && go.GetComponent<Button>() == null) Add(go, typeof(Button));   // a scroll message is dragged by its button
		return component;
	}

	// What the object of a piece of art also holds to draw it: a renderer (tk2d sprites and text meshes, text
	// meshes), the text mesh a TextContent lays out, the mesh filter and renderer of a monster icon (SpriteView);
	// and a button the collider iTouch finds it by.
	static Type[] DrawnBy(Type type)
	{
		if (typeof(TextContent).IsAssignableFrom(type)) return new[] { typeof(TextMesh) };
		if (typeof(Button).IsAssignableFrom(type)) return new[] { typeof(BoxCollider), typeof(tk2dSprite), typeof(MeshRenderer) };   // touched by its collider, drawn by its sprite
		if (typeof(RalteZa.SpriteView).IsAssignableFrom(type)) return new[] { typeof(MeshFilter), typeof(MeshRenderer) };
		if (typeof(TextMesh).IsAssignableFrom(type)) return new[] { typeof(MeshRenderer), typeof(TextContent) };   // a title's text is set through it
		if (typeof(tk2dBaseSprite).IsAssignableFrom(type) || typeof(tk2dTextMesh).IsAssignableFrom(type)) return new[] { typeof(MeshRenderer) };
		if (typeof(BallTankShaderControl).IsAssignableFrom(type)) return new[] { typeof(MeshRenderer) };   // the stamina tank: its shader's fill
		return Type.EmptyTypes;
	}

	// A child of holder, made under it before anything is added, so nothing awakes before the scene is wired; each
	// at its own place on the screen (a grid of 2-unit cells), so that no two buttons of the scene cover each other.
	static GameObject Child(string name, Transform holder, params Type[] components)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = holder;
		child.transform.position = new Vector3(1 + 2 * (_placed % 320), -1 - 2 * (_placed / 320 % 480), 0f);
		_placed++;
		foreach (Type type in components) Fill(child.AddComponent(type), child.transform);
		return child;
	}

	static int _placed, _aside = 320 * 90 + 50;

	// Made in cells of their own (from the grid's row 90 on, x 101): what make adds moves nothing made after it, so the screen
	// points that the README's lines take stay.
	public static void Aside(Action make)
	{
		int placed = _placed;
		_placed = _aside;
		make();
		_aside = _placed;
		_placed = placed;
	}

	static IEnumerable<FieldInfo> SerializedFields(Type type)
	{
		for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (field.IsInitOnly || (field.Attributes & FieldAttributes.NotSerialized) != 0) continue;
				if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
				yield return field;
			}
		}
	}
}
