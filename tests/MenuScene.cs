using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The "main" scene as the engine would load it: the dialog anchors, MojoHelper, the MenuManager and
// its bottom bar (one ButtonGoToScene per menu). Each menu scene, when its additive load completes,
// adds its content root (tagged "Content Root", a GenericContentRootChecker, a "Scene Root" child);
// fillMenu adds what that menu's Scene Root holds; `menus`, if given, replaces the default menu list.
public class MenuScene {
	public static readonly string[] Menus = { "titleMenu", "stageMenu", "albumMenu" };
	public readonly MenuManager manager;
	public readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
	public readonly Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();
	public readonly Animator dimmer;

	public MenuScene(Action<string, GameObject> fillMenu = null, params string[] menus) {
		string[] list = menus.Length > 0 ? menus : Menus;
		GameObject dialogRoot = new GameObject("DialogRoot") { tag = "Dialog Root" };
		dialogRoot.AddComponent<CanvasGroup>();
		new GameObject("UIRoot") { tag = "UI Root" }.AddComponent<CanvasGroup>();
		dimmer = new GameObject("DialogDimmer") { tag = "DialogDimmer" }.AddComponent<Animator>();
		new GameObject("MojoHelper").AddComponent<MojoHelper>();
		new GameObject("UI Camera").AddComponent<AudioListener>();

		GameObject bar = new GameObject("BottomBar");
		MenuNode[] nodes = new MenuNode[list.Length];
		for (int i = 0; i < list.Length; i++) {
			GameObject b = new GameObject(list[i].Replace("Menu", "Btn"));
			b.transform.SetParent(bar.transform, false);
			b.AddComponent<RectTransform>();
			Button button = b.AddComponent<Button>();
			b.AddComponent<ButtonGoToScene>().goToScene = list[i];
			button.onClick.AddPersistentListener(b.GetComponent<ButtonGoToScene>(), "OnClick");
			buttons[list[i]] = button;
			nodes[i] = new MenuNode { sceneName = list[i], sceneButton = button };
		}

		manager = new GameObject("MenuManager").AddComponent<MenuManager>();
		manager.bottomUIPanel = bar;
		manager.menuList = nodes;
		manager.defaultStartingScene = "titleMenu";
		manager.defaultStartingMenuButton = buttons["titleMenu"];

		Engine.SceneLoaded += (name, additive) => {
			GameObject root = new GameObject(name + "ContentRoot") { tag = "Content Root" };
			root.AddComponent<GenericContentRootChecker>();
			GameObject sceneRoot = new GameObject("Scene Root");
			sceneRoot.transform.SetParent(root.transform, false);
			roots[name] = root;
			if (fillMenu != null) fillMenu(name, sceneRoot);
		};
	}

	// Frames until every menu has loaded and the starting one is shown.
	public void Load() {
		for (int i = 0; i < 20 && PlayerDataManager.Instance.tempCurrentAccessedAppArea != AppAccessArea.MENU; i++) Engine.RunFrame();
	}

	public string Current { get { return manager.getCurrentMenuContentRootName(); } }
}

// Records the menu messages a Scene Root receives.
public class MenuMessages : MonoBehaviour {
	public readonly List<string> got = new List<string>();
	void MenuActive() { got.Add("MenuActive"); }
	void MenuHide() { got.Add("MenuHide"); }
}
