// Stand-in for the Unity player on the phone: loads the first scene, runs the frames and takes the player's touches as typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Commands, one a line: click|down|up NAME, drag X Y, wait SECONDS, alert N, scroll NAME Y, screen, quit.
/// Each is answered with its own lines, then one status line (Status). NAME is an object's name; when several
/// objects share it, the first active one in hierarchy order is meant.
/// </summary>
public static class Player
{
	class Control { public Action down, up, drag; }

	static readonly Dictionary<string, Control> controls = new Dictionary<string, Control>();
	static GameObject pressed;

	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Start();
		string line;
		while ((line = input.ReadLine()) != null)
			if (line.Trim().Length > 0 && !Command(line))
				return 0;
		Quit();
		return 0;
	}

	/// <summary>
	/// Loads the game and lets it run till its first screen settles: two seconds, and on while the screen is locked (at most ten).
	/// </summary>
	public static void Start()
	{
		pressed = null;
		Bindings();
		ProjectAssets.Boot();
		Engine.Run(2f);
		for (int i = 0; i < 480 && Locked; i++)
			Engine.Step();
	}

	/// <summary>
	/// Runs one command and prints its lines and the status line; false after quit.
	/// </summary>
	public static bool Command(string line)
	{
		string[] w = line.Trim().Split(' ', 2);
		string arg = w.Length > 1 ? w[1].Trim() : "";
		bool go = true;
		try
		{
			switch (w[0])
			{
				case "click": Press(arg, true, true); break;
				case "down": Press(arg, true, false); break;
				case "up": Press(arg, false, true); break;
				case "drag": Drag(arg); break;
				case "wait": if (Number(arg, out float s)) Engine.Run(s); break;
				case "alert": Alert(arg); break;
				case "scroll": Scroll(arg); break;
				case "screen": Screen(); break;
				case "quit": Quit(); go = false; break;
				default: Console.WriteLine("error: unknown command '" + w[0] + "'"); break;
			}
		}
		catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		Console.WriteLine(Status());
		return go;
	}

	static bool Number(string s, out float v)
	{
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return true;
		Console.WriteLine("error: '" + s + "' is not a number");
		return false;
	}

	#region Controls
	static void Bind(string name, Action down, Action up = null, Action drag = null)
	{
		controls[name] = new Control { down = down, up = up, drag = drag };
	}

	// The scene's pointer handlers; buttons that scripts wire at run time (store frames, the tip's coin button) answer through Button.onClick.
	static void Bindings()
	{
		HomeScene home() => Object.FindObjectOfType<HomeScene>();
		DevCanvas dev() => Object.FindObjectOfType<DevCanvas>();
		Bind("tapPanel", () => home().OnPointDown(), () => home().OnPointerUp(), () => home().OnPointerDrag());
		Bind("tapArea", () => GameScene.ctrl.TapScreen());
		Bind("okButton", () => GameScene.ctrl.OnIntroOkBtnDown());
		Bind("revivePanel", () => GameScene.ctrl.OnReviveAnimationPointerDown());
		Bind("yesBtnObj", () => GameScene.ctrl.OnReviveYesBtnDown());
		Bind("noBtnObj", () => GameScene.ctrl.OnReviveNoBtnDown());
		Bind("shareBtnObj", () => GameScene.ctrl.OnShareConfirmBtnDown());
		Bind("cancelBtnImg", () => GameScene.ctrl.OnShareCancelBtnDown());
		Bind("tipGroupTrans", () => GameScene.ctrl.OnTipPointerDown());
		Bind("yesBtn", () => GameScene.ctrl.OnWormYesBtnDown());
		Bind("noBtn", () => GameScene.ctrl.OnWormNoBtnDown());
		Bind("menuBtn", () => Menu.instance.OnMenuBtnDown());
		Bind("cancelPanel", () => Menu.instance.OnCancel());
		Bind("stageLeftBtn", () => Menu.instance.OnStageBtnDown(false), () => Menu.instance.OnStageBtnUp(false));
		Bind("stageRightBtn", () => Menu.instance.OnStageBtnDown(true), () => Menu.instance.OnStageBtnUp(true));
		for (int i = 0; i < 6; i++)
		{
			int order = i;
			Bind("optionBtnList " + i, () => Menu.instance.OnOptionBtnDown(order), () => Menu.instance.OnOptionBtnUp(order));
		}
		Bind("creditsPanel", () => Menu.instance.OnCreditsPanelDown());
		Bind("creditsCloseBtn", null, () => Menu.instance.OnCreditsBtnClick());
		Bind("Enter Button", () => GameScene.storeCtrl.OnEnterBtnDown());
		for (int i = 0; i < 3; i++)
		{
			int order = i;
			Bind("storeTab " + i, () => GameScene.storeCtrl.OnTabBtnDown(order));
		}
		Bind("BuyBtnGroupObj", () => GameScene.storeCtrl.OnBuyBtnDown());
		Bind("SelectBtnGroupObj", () => GameScene.storeCtrl.OnSelectBtnDown());
		Bind("exitBtn", () => GameScene.storeCtrl.OnExitBtnDown());
		Bind("wormFreeCoinBtn", () => GameScene.storeCtrl.OnWormFreeCoinBtnDown());
		Bind("devConsoleBtn", () => dev().OnBtnDown());
		Bind("devTestBtn", () => dev().OnTestBtnDown());
		Bind("devClearBtn", () => dev().OnClearBtnDown());
	}

	static bool IsControl(GameObject go) { return controls.ContainsKey(go.name) || go.GetComponent<Button>() != null; }

	// Live objects in hierarchy order.
	static IEnumerable<GameObject> All()
	{
		foreach (GameObject r in Engine.Roots.ToList())
			foreach (GameObject go in Tree(r))
				yield return go;
	}

	static IEnumerable<GameObject> Tree(GameObject go)
	{
		yield return go;
		foreach (Transform c in go.transform.Cast<Transform>().ToList())
			foreach (GameObject g in Tree(c.gameObject))
				yield return g;
	}

	static GameObject Find(string name)
	{
		GameObject first = null;
		foreach (GameObject go in All())
			if (go.name == name)
			{
				if (go.activeInHierarchy) return go;
				first ??= go;
			}
		return first;
	}

	// Full-screen panels that take every touch while they show; only their own controls can be pressed.
	static IEnumerable<GameObject> Overlays()
	{
		GameView v = GameScene.view;
		StoreView s = GameScene.storeView;
		HomeScene home = Object.FindObjectOfType<HomeScene>();
		if (home != null) yield return home.gameObject;
		if (v == null) yield break;
		foreach (GameObject g in new[] { v.revivePanel.self, v.shareGroup.panel, v.introGroup.self, v.tipGroupTrans.gameObject, v.wormDialogPanel.self,
			v.videoCoinPanel.self, v.creditsPanel, s != null ? s.newItemAnime.groupObj : null })
			if (g != null && g.activeInHierarchy) yield return g;
	}

	static bool Inside(GameObject go, GameObject area)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.gameObject == area) return true;
		return false;
	}

	// Active, of some size, its centre on the 12.8 x 22.72 world units the camera sees (a scroll view's content can be scrolled there).
	// A parent's rect moves its children when its pivot leaves the centre.
	static bool Shown(GameObject go)
	{
		if (!go.activeInHierarchy) return false;
		Vector3 s = go.transform.lossyScale;
		Transform at = go.GetComponentInParent<ScrollRect>()?.transform ?? go.transform;
		Vector3 p = at.position;
		for (Transform t = at.parent; t != null; t = t.parent)
			if (t is RectTransform r)
				p -= Vector3.Scale(new Vector3((r.pivot.x - 0.5f) * r.sizeDelta.x, (r.pivot.y - 0.5f) * r.sizeDelta.y, 0f), r.lossyScale);
		return s.x != 0f && s.y != 0f && Mathf.Abs(p.x) <= 6.4f && Mathf.Abs(p.y) <= 11.36f;
	}

	static bool Locked => Scenes.instance != null && Scenes.instance.screenLockImg.raycastTarget;

	// Why the screen would not let this object be touched now, or null.
	static string Refusal(GameObject go, string name)
	{
		if (go == null) return "no object named '" + name + "'";
		if (!Shown(go)) return name + " is not shown";
		if (TechMgr.NativeHelper.IsAlertOpen) return "an alert is open (\"" + TechMgr.NativeHelper.AlertTitle + "\")";
		if (Locked) return "the screen is locked";
		List<GameObject> over = Overlays().ToList();
		if (over.Count > 0 && !over.Any(o => Inside(go, o))) return name + " is covered by " + over.Last().name;
		return null;
	}

	static void Call(Action a)
	{
		try { a?.Invoke(); }
		catch (Exception e) { Debug.LogException(e); }
	}

	// Pointer down and/or up on NAME, then Button.onClick when both reached it, then one frame.
	// A release always reaches the object the pointer went down on, even if the screen locked meanwhile.
	static void Press(string name, bool down, bool up)
	{
		GameObject go = Find(name);
		string why = down || go == null || go != pressed ? Refusal(go, name) : null;
		if (why == null && !IsControl(go)) why = name + " takes no touch";
		if (why != null)
		{
			Console.WriteLine("refused: " + why);
			return;
		}
		controls.TryGetValue(go.name, out Control c);
		if (down)
		{
			pressed = go;
			Call(c?.down);
		}
		if (up)
		{
			Call(c?.up);
			Button b = go.GetComponent<Button>();
			if (b != null && b.interactable && pressed == go && go.activeInHierarchy) Call(b.onClick.Invoke);
			pressed = null;
		}
		Engine.Step();
	}

	// The pointer moves to screen X,Y; the object it went down on hears the drag.
	static void Drag(string arg)
	{
		string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (xy.Length != 2 || !Number(xy[0], out float x) || !Number(xy[1], out float y))
		{
			if (xy.Length != 2) Console.WriteLine("error: drag X Y");
			return;
		}
		Engine.mousePosition = new Vector3(x, y, 0f);
		if (pressed != null && controls.TryGetValue(pressed.name, out Control c)) Call(c.drag);
		Engine.Step();
	}

	static void Alert(string arg)
	{
		if (!int.TryParse(arg, out int n)) Console.WriteLine("error: alert N");
		else if (!TechMgr.NativeHelper.IsAlertOpen) Console.WriteLine("refused: no alert is open");
		else if (!TechMgr.NativeHelper.Answer(n)) Console.WriteLine("refused: the alert has no button " + n);
		else Engine.Step();
	}

	static void Scroll(string arg)
	{
		int cut = arg.LastIndexOf(' ');
		if (cut < 0) { Console.WriteLine("error: scroll NAME Y"); return; }
		string name = arg.Substring(0, cut).Trim();
		if (!Number(arg.Substring(cut + 1), out float y)) return;
		GameObject go = Find(name);
		string why = Refusal(go, name) ?? (go.GetComponent<ScrollRect>() == null ? name + " does not scroll" : null);
		if (why != null) { Console.WriteLine("refused: " + why); return; }
		ScrollRect sr = go.GetComponent<ScrollRect>();
		Call(() => sr.verticalNormalizedPosition = Mathf.Clamp01(y)); // the scroll view tells its onValueChanged listeners
		Engine.Step();
	}

	// Every text shown, then every control that can be pressed now.
	static void Screen()
	{
		var names = new List<string>();
		foreach (GameObject go in All())
		{
			if (!Shown(go)) continue;
			Text t = go.GetComponent<Text>();
			if (t != null && t.text.Length > 0) Console.WriteLine("text " + go.name + ": " + t.text.Replace("\n", "\\n"));
			if (IsControl(go) && Refusal(go, go.name) == null && !names.Contains(go.name)) names.Add(go.name);
		}
		Console.WriteLine("controls: " + (names.Count > 0 ? string.Join(", ", names) : "-"));
	}

	// The player quits: Unity tells every behaviour.
	static void Quit()
	{
		foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
		{
			var m = b.GetType().GetMethod("OnApplicationQuit", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			if (m != null) Call(() => m.Invoke(b, null));
		}
		// An upload still on its way is let finish before the program ends.
		TechMgr.AnalyticsServer.lastUpload.Wait(5000);
	}
	#endregion

	#region Status
	/// <summary>
	/// stage S | knives K | coins C | open: A, B | screen locked|unlocked
	/// </summary>
	public static string Status()
	{
		GameDb db = TechMgr.Datastore.GameDb;
		List<string> open = Open().ToList();
		return "stage " + (db != null ? db.nowStageOrder + 1 : 0) + " | knives " + GameStatus.nowKnifeLeft + " | coins " + (db != null ? db.coinHoldCount : 0)
			+ " | open: " + (open.Count > 0 ? string.Join(", ", open) : "-") + " | screen " + (Locked ? "locked" : "unlocked");
	}

	// The panels showing, in a fixed order.
	static IEnumerable<string> Open()
	{
		GameView v = GameScene.view;
		StoreView s = GameScene.storeView;
		bool On(GameObject g) => g != null && g.activeInHierarchy;
		if (Object.FindObjectOfType<HomeScene>() != null) yield return "home";
		if (Menu.instance != null && On(Menu.instance.cancelPanel)) yield return "menu";
		if (s != null && On(s.topGroup)) yield return "store";
		if (v != null)
		{
			if (On(v.creditsPanel)) yield return "credits";
			if (On(v.revivePanel.self)) yield return "revive";
			if (On(v.tipGroupTrans.gameObject)) yield return "tip";
			if (On(v.shareGroup.panel)) yield return "share";
			if (On(v.introGroup.self)) yield return "intro";
		}
		if (s != null && On(s.newItemAnime.groupObj)) yield return "newitem";
		if (v != null)
		{
			if (On(v.wormDialogPanel.self)) yield return "worm";
			if (On(v.videoCoinPanel.self)) yield return "videocoin";
		}
		if (TechMgr.NativeHelper.IsAlertOpen) yield return "alert \"" + TechMgr.NativeHelper.AlertTitle + "\"";
		if (v != null && GameStatus.isFail) yield return "fail";
	}
	#endregion
}
