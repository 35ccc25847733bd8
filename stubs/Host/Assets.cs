// Stand-in for the project's Unity assets: the first scene and the Resources prefabs, built as engine templates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds what the Unity project holds as assets. One generic pass fills every serialized field of the
/// game's scripts (an object named after the field, with the field's component); the tables and the
/// per-prefab methods below state only what the scripts need beyond that.
/// </summary>
public static class ProjectAssets
{
	// Layers: 0 the fruit, 9 a knife in hand or flying, 11 a coin, 12 a flying knife's CloseColider (touches nothing).
	// Target moves a stuck knife to 10 and its CloseColider to 8.
	public const int LayerKnife = 9, LayerCoin = 11, LayerIdle = 12, LayerStuck = 10, LayerClose = 8;

	// List sizes the scene gives ("Declaring.field").
	static readonly Dictionary<string, int> Sizes = new Dictionary<string, int> {
		["GameView.targetSetList"] = 14, ["GameView.knifeSetList"] = 10, ["KnifeSet.color"] = 3, ["GameView.wallSetList"] = 15,
		["StoreView.wallItemSetList"] = 15, ["GameView.stickerArray"] = 4, ["Sticker.Item"] = 5, ["RevivePanel.mask"] = 9,
		["ShareGroup.coinList"] = 4, ["VideoCoinPanel.coinList"] = 10, ["StoreView.storeTab"] = 3, ["StoreView.wormList"] = 6,
		["Menu.menuImg"] = 2, ["Menu.optionBtnList"] = 6, ["Knife.effect"] = 4 };

	// Components the scripts fetch from a field's object.
	static readonly Dictionary<string, Type[]> Comps = new Dictionary<string, Type[]>();
	// Where a field's object sits (a parent's name; "Type" alone: the default for that script's fields).
	static readonly Dictionary<string, string> Homes = new Dictionary<string, string>();
	// Fields that hold the object another field holds ("." the group's own object).
	static readonly Dictionary<string, string> Alias = new Dictionary<string, string>();
	// Names the scripts compare or look up.
	static readonly Dictionary<string, string> Names = new Dictionary<string, string> {
		["StoreView.panel"] = "Panel", ["StoreView.enterBtn"] = "Enter Button", ["StoreView.newTag"] = "New Tag",
		["StoreView.reminder"] = "Reminder Group", ["StoreView.newItemAnime"] = "New Item Anime",
		["GameView.coinTextGroup"] = "Coin Group", ["KnifeSet.shadow"] = "Knife Shadow" };
	// Serialized fields the scripts fill while running.
	static readonly HashSet<string> Skip = new HashSet<string> { "GameModel.lastUsedKnife",
		"StoreModel.selectedItem", "StoreView.reminderItem" };
	// A group's own object.
	static readonly string[] Holders = { "self", "panel", "groupObj", "objGroup" };
	// Shown only when the scripts show them.
	static readonly string[] Hidden = ("blackBg obj0 obj1 successEffectGroup introGroup revivePanel shareGroup tipGroupTrans videoCoinPanel " +
		"wormDialogPanel creditsPanel attemptGroup secondChanceObj menuBtnDialog cancelPanel menuBtnCloseImg leftImg1 rightImg1 bgmImg1 sfxImg1 " +
		"tutorialGroup handGroup playerGroup_HandShadow warningTextObj consoleText Sets reverseGroup speedGroup timerObj gameOverObj knifeObj " +
		"staticKnifeObj knifeEffectObj fastLine screenFlashObj wormFreeCoinBtn").Split(' ');

	static GameObject root; // the asset being built

	static ProjectAssets()
	{
		Add(Comps, typeof(Image), "ClockGroup.speedObj ClockGroup.speedObj2 ClockGroup.rotateObj GameView.menuBtnDialog GameView.attemptCountPanelRT " +
			"GameView.wallDefaultObj IntroGroup.clockReverse IntroGroup.clockSpeed SuccessEffectGroup.obj0 SuccessEffectGroup.obj1 TutorialGroup.shadowObj " +
			"TutorialGroup.handObj TutorialGroup.effectObj RevivePanel.fruit VideoCoinPanel.coinList WormDialogPanel.heart Reminder.shadowRT " +
			"StoreView.dialogBox HomeScene.tapPanel HomeScene.title1 HomeScene.title2 HomeScene.melon HomeScene.melonChildTransform Scenes.screenFlashObj");
		Add(Comps, typeof(Text), "ClockGroup.fastTextObj ClockGroup.leftTextObj ClockGroup.rightTextObj GameView.stageTextObj GameView.warningTextObj " +
			"GameView.stageNumber GameView.leftCount GameView.attemptCountNumber GameView.secondChanceObj GameView.menuBtnDialogText GameView.closeObj " +
			"IntroGroup.titleObj VideoCoinPanel.textObj GameView.tipTapContinueRT StoreView.dialogText HomeScene.tapHint");
		Add(Comps, typeof(SpriteRenderer), "GameView.targetDefaultObj GameView.shadowDefaultObj KnifeSet.shadow ShareGroup.coinList");
		Add(Comps, typeof(GridLayoutGroup), "StoreView.fruitPanel StoreView.knifePanel StoreView.wallPanel");
		Comps["TargetGroup.target"] = new[] { typeof(Target), typeof(CircleCollider2D) };
		foreach (string pair in ("GameView=MainCanvas;GameView.effectGroup=RotateCanvas;GameView.targetGroup=RotateCanvas;GameView.playerGroup=RotateCanvas;" +
			"GameView.effectTmp=RotateCanvas;GameView.stickerGroup=RotateCanvas;GameView.tempGroup=RotateCanvas;GameView.coinTempGroup=RotateCanvas;" +
			"GameView.playerGroup_HandShadow=playerGroup;GameView.playerGroup_Hand0=playerGroup;GameView.playerGroup_Hand1=playerGroup;" +
			"GameView.knifeSetList=playerGroup;TargetGroup.rotate=target;TargetGroup.imgGroup=target;GameView.successBgGroup=wallCanvas;" +
			"GameView.effectIn=effectInGroup;GameView.wormDialogPanel=HomeCanvas;GameView.videoCoinPanel=HomeCanvas;GameView.coinTextGroup=StoreCanvas;" +
			"GameView.coinImgObj=Coin Group;GameView.coinText=Coin Group;GameView.targetDefaultObj=Sets;GameView.shadowDefaultObj=Sets;" +
			"GameView.wallDefaultObj=Sets;GameView.menuBtnEnterImg=menuBtn;GameView.menuBtnCloseImg=menuBtn;GameView.menuBtnDialogText=menuBtnDialog;" +
			"GameView.closeChildText=closeObj;GameView.tipText=tipGroupTrans;GameView.tipShadowText=tipGroupTrans;GameView.tipTapContinueRT=tipGroupTrans;" +
			"GameView.attemptCountPanelRT=attemptGroup;GameView.attemptCountNumber=attemptGroup;ShareGroup.photo=photoGroup;" +
			"ShareGroup.shareBtnText=shareBtnObj;ShareGroup.exitBtnText=cancelBtnImg;WormDialogPanel.yesBtnText=yesBtn;WormDialogPanel.noBtnText=noBtn;" +
			"RevivePanel.fruit=clock;IntroGroup.timerText=timerObj;StoreView=Panel;StoreView.reminder=StoreCanvas;StoreView.newTag=StoreCanvas;" +
			"StoreView.topGroup=StoreCanvas;StoreView.BuyBtnGroupObj=bottomBar;StoreView.SelectBtnGroupObj=bottomBar;StoreView.wormFreeCoinBtn=topGroup;StoreView.coinBase=topGroup;StoreView.noticeObj=Enter Button;StoreView.noticeShadowObj=Enter Button;" +
			"StoreView.noticeText=noticeObj;StoreView.itemNameText=itemNameLineObj;StoreView.dialogText=dialogBox;StoreView.selectFrameObj=scrollView;" +
			"StoreView.selectBase=scrollView;StoreView.tick=scrollView;StoreView.wormList=wormFreeCoinBtn;StoreView.frameBoxDefaultObj=Sets;" +
			"StoreView.fruitItemDefaultObj=Sets;StoreView.knifeItemDefaultObj=Sets;StoreView.wallItemDefaultObj=Sets;Menu.leftImg1=stageLeftBtn;" +
			"Menu.rightImg1=stageRightBtn;Menu.bgmImg0=optionBtnList 1;Menu.bgmImg1=optionBtnList 1;Menu.sfxImg0=optionBtnList 2;" +
			"Menu.sfxImg1=optionBtnList 2;Menu.cancelPanel=MainCanvas;HomeScene=HomeSceneCanvas;HomeScene.melonChildTransform=melon;Scenes=ScreenCanvas").Split(';'))
			Homes[pair.Split('=')[0]] = pair.Split('=')[1];
		foreach (string pair in ("GameView.wallCanvasTransform=wallCanvas;GameView.tipGroupRT=tipGroupTrans;ShareGroup.shareBtnImg=shareBtnObj;" +
			"StoreView.selectFrameTransform=selectFrameObj;StoreView.selectFrameRectTransform=selectFrameObj;StoreTab.tabObj=.;Menu.menuRect=Menu;" +
			"Menu.menuImg 0=menuBtnEnterImg;Menu.menuImg 1=menuBtnCloseImg;Scenes.screenFlashRectTransform=screenFlashObj;" +
			"Scenes.screenFlashImg=screenFlashObj").Split(';'))
			Alias[pair.Split('=')[0]] = pair.Split('=')[1];
	}

	static void Add(Dictionary<string, Type[]> d, Type t, string keys) { foreach (string k in keys.Split(' ')) d[k] = new[] { t }; }

	/// <summary>
	/// Registers the prefabs, lays the layers, then loads the first scene (its GameMgr boots the game).
	/// </summary>
	public static void Boot()
	{
		Engine.BuildingTemplates = true;
		Resources.Register("Prefabs/Scenes/GameScene", GameScenePrefab());
		Resources.Register("Prefabs/Scenes/HomeScene", HomeScenePrefab());
		for (int t = 0; t < 10; t++)
			for (int c = 0; c < 3; c++)
				Resources.Register("Prefabs/Knife Static/Knife Static " + t.ToString("00") + c, KnifeStatic(t, c));
		Resources.Register("Prefabs/Coin", CoinPrefab());
		Resources.Register("Prefabs/Coin Btn", CoinBtnPrefab());
		GameObject[] scene = FirstScene();
		Engine.BuildingTemplates = false;
		Layers();
		foreach (GameObject go in scene)
			Object.Instantiate(go).name = go.name;
	}

	/// <summary>
	/// A thrown knife (9) meets the fruit (0), stuck knives (10), coins (11) and stuck CloseColiders (8); no other pair of these layers touches.
	/// </summary>
	static void Layers()
	{
		int[] used = { 0, LayerClose, LayerKnife, LayerStuck, LayerCoin, LayerIdle };
		foreach (int a in used)
			foreach (int b in used)
				Physics2D.IgnoreLayerCollision(a, b, !((a == LayerKnife) != (b == LayerKnife) && a != LayerIdle && b != LayerIdle));
	}

	#region Generic filler
	static void FillAll()
	{
		foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>(true))
			if (b.GetType().Assembly == typeof(GameScene).Assembly)
				Fill(b, b.transform, false);
		foreach (string n in Hidden)
			Find(root.transform, n)?.SetActive(false);
	}

	static bool Serialized(Type t)
	{
		return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
	}

	static void Fill(object o, Transform at, bool nested, string prefix = null)
	{
		string type = o.GetType().Name;
		foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		{
			string key = type + "." + f.Name;
			if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)))
				continue;
			Type t = f.FieldType;
			Type e = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			if (e != null && !Serialized(e))
				continue; // a list Unity does not keep
			// Fields the scripts fill themselves keep their value; a serialized list is never null.
			bool runtime = f.IsDefined(typeof(HideInInspector)) || Skip.Contains(key);
			if (e == null)
			{
				object v = runtime ? null : Make(t, f.Name, key, key, at, nested, prefix);
				if (v != null) f.SetValue(o, v);
			}
			else if (!runtime && Sizes.TryGetValue(key, out int n))
			{
				IList list = t.IsArray ? Array.CreateInstance(e, n) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < n; i++)
				{
					object v = Make(e, f.Name + " " + i, key, key + " " + i, at, nested, prefix);
					if (t.IsArray) list[i] = v; else list.Add(v);
				}
				f.SetValue(o, list);
			}
			else if (f.GetValue(o) == null)
				f.SetValue(o, t.IsArray ? Array.CreateInstance(e, 0) : Activator.CreateInstance(t));
		}
	}

	// The value of one field (or list entry): a blank asset, an object, a component on an object, or a group filled in turn.
	static object Make(Type t, string name, string key, string akey, Transform at, bool nested, string prefix)
	{
		if (t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Material))
			return Blank(t, prefix != null ? prefix + " " + name : name);
		bool obj = t == typeof(GameObject), comp = typeof(Component).IsAssignableFrom(t);
		bool group = !obj && !comp && t.IsClass && Serialized(t) && !typeof(Object).IsAssignableFrom(t) && t != typeof(string);
		if (!obj && !comp && !group)
			return null;
		if (group)
		{
			// A group of objects gets an object of its own; a group of art only names it.
			object g = Activator.CreateInstance(t);
			bool objects = t.GetFields().Any(f => !f.IsDefined(typeof(HideInInspector)) && ((f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType) == typeof(GameObject)
				|| typeof(Component).IsAssignableFrom(f.FieldType)));
			Fill(g, objects ? Obj(name, key, akey, at, nested).transform : at, true, name);
			return g;
		}
		GameObject go = Obj(name, key, akey, at, nested);
		if (obj) return go;
		if (t == typeof(Transform)) return go.transform;
		return go.GetComponent(t) ?? go.AddComponent(t);
	}

	static GameObject Obj(string name, string key, string akey, Transform at, bool nested)
	{
		if (Alias.TryGetValue(akey, out string same) || Alias.TryGetValue(key, out same))
			return same == "." ? at.gameObject : Find(root.transform, same);
		if (nested && Holders.Contains(name))
			return at.gameObject;
		if (Names.TryGetValue(key, out string n)) name = n;
		if (!Homes.TryGetValue(key, out string h) && !nested)
			Homes.TryGetValue(key.Split('.')[0], out h);
		Transform home = h != null ? Find(root.transform, h).transform : at;
		GameObject go = Find(at, name) ?? Find(home, name) ?? New(name, home);
		if (Comps.TryGetValue(key, out Type[] cs))
			foreach (Type c in cs)
				if (go.GetComponent(c) == null) go.AddComponent(c);
		return go;
	}

	static Object Blank(Type t, string name)
	{
		Object a = t == typeof(Material) ? new Material(Shader.Find("Sprites/Default")) : (Object)Activator.CreateInstance(t);
		a.name = name;
		return a;
	}

	// Depth first, the object itself left out.
	static GameObject Find(Transform t, string name)
	{
		foreach (Transform c in t)
		{
			if (c.name == name) return c.gameObject;
			GameObject g = Find(c, name);
			if (g != null) return g;
		}
		return null;
	}

	// A new object; under a RectTransform (a canvas) it gets one too.
	static GameObject New(string name, Transform parent, params Type[] comps)
	{
		GameObject go = new GameObject(name);
		if (parent is RectTransform || comps.Contains(typeof(Canvas)) || comps.Contains(typeof(RectTransform)))
			go.AddComponent<RectTransform>();
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (Type c in comps)
			if (c != typeof(RectTransform)) go.AddComponent(c);
		if (comps.Contains(typeof(Canvas))) go.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		return go;
	}

	static GameObject At(this GameObject go, float x, float y)
	{
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}
	#endregion

	#region Knives and coins
	static Vector2[] Box(float w, float bottom, float top)
	{
		return new[] { new Vector2(-w / 2, bottom), new Vector2(w / 2, bottom), new Vector2(w / 2, top), new Vector2(-w / 2, top) };
	}

	/// <summary>
	/// A knife pointing up, 370 canvas units long, tip 190 above its centre: child 0 its hit effects, child 1 the CloseColider (a wider trigger).
	/// </summary>
	static void MakeKnife(GameObject k, int layer, int closeLayer, string sprite)
	{
		k.tag = "Player";
		k.layer = layer;
		k.AddComponent<SpriteRenderer>().sprite = (Sprite)Blank(typeof(Sprite), sprite);
		k.AddComponent<Rigidbody2D>();
		PolygonCollider2D body = k.AddComponent<PolygonCollider2D>();
		body.points = Box(36, -180, 190);
		body.isTrigger = layer == LayerStuck;
		GameObject fx = New("effectGroup", k.transform);
		for (int i = 0; i < 4; i++)
			New("effect " + i, fx.transform, typeof(SpriteRenderer)).transform.localScale = new Vector3(1f, 0f, 1f);
		GameObject close = New("CloseColider", k.transform);
		close.layer = closeLayer;
		PolygonCollider2D near = close.AddComponent<PolygonCollider2D>();
		near.points = Box(90, -180, 190);
		near.isTrigger = true;
		Fill(k.AddComponent<Knife>(), k.transform, false);
	}

	// Placed by GameModel at the rim; coins are laid out from the knife's spot as made (0, -170), so they sit just outside the rim.
	static GameObject KnifeStatic(int type, int color)
	{
		GameObject k = root = New("Knife Static " + type.ToString("00") + color, null).At(0, -170);
		MakeKnife(k, LayerStuck, LayerClose, "knife " + type.ToString("00") + color);
		return k;
	}

	static GameObject CoinPrefab()
	{
		GameObject c = New("Coin", null, typeof(SpriteRenderer), typeof(BoxCollider2D));
		c.tag = "Coin";
		c.layer = LayerCoin;
		c.transform.localScale = new Vector3(50f, 50f, 1f);
		BoxCollider2D box = c.GetComponent<BoxCollider2D>();
		box.size = new Vector2(1.6f, 1.6f);
		box.isTrigger = true;
		c.GetComponent<SpriteRenderer>().sprite = (Sprite)Blank(typeof(Sprite), "coin");
		return c;
	}

	// The tip's coin button: its children are the coins it pays, one a tap (the tip's 10).
	static GameObject CoinBtnPrefab()
	{
		GameObject b = New("Coin Btn", null, typeof(RectTransform), typeof(Button));
		for (int i = 0; i < 10; i++)
			New("coin " + i, b.transform, typeof(Image)).SetActive(false);
		return b;
	}
	#endregion

	#region First scene
	static GameObject[] FirstScene()
	{
		GameObject cam = New("Main Camera", null, typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3(0f, 0f, -10f);
		cam.GetComponent<Camera>().orthographic = true;
		cam.GetComponent<Camera>().orthographicSize = 11.36f;
		// GameMgr first: its Awake loads the save before Scenes.Awake counts the launch.
		GameObject mgr = root = New("GameMgr", null, typeof(GameMgr), typeof(Audios), typeof(Scenes));
		New("ScreenCanvas", mgr.transform, typeof(Canvas));
		FillAll();
		mgr.GetComponent<Scenes>().screenLockImg.raycastTarget = false;
		return new[] { cam, mgr };
	}
	#endregion

	#region Home scene
	static GameObject HomeScenePrefab()
	{
		GameObject home = root = New("HomeScene", null, typeof(HomeScene));
		GameObject canvas = New("HomeSceneCanvas", home.transform, typeof(Canvas));
		New("tapPanel", canvas.transform);
		New("melon", canvas.transform).At(0, 300);
		FillAll();
		home.GetComponent<HomeScene>().tapHint.GetComponent<Text>().text = "Tap to play";
		return home;
	}
	#endregion

	#region Game scene
	static GameObject GameScenePrefab()
	{
		GameObject scene = root = New("GameScene", null, typeof(GameScene), typeof(GameView), typeof(GameModel), typeof(GameController), typeof(MainGame));
		foreach (string c in new[] { "wallCanvas", "RotateCanvas", "MainCanvas", "StoreCanvas", "HomeCanvas" })
			New(c, scene.transform, typeof(Canvas));
		New("Sets", scene.transform, typeof(RectTransform));
		WallAndEffects();
		MainCanvas();
		StoreCanvas();
		DevCanvas();
		FillAll();
		GameView v = scene.GetComponent<GameView>();
		v.targetGroup.self.At(0, 300);
		v.targetGroup.target.GetComponent<CircleCollider2D>().radius = 173f;
		v.stickerGroup.At(-800, 0);
		v.stageTextObj.GetComponent<Text>().text = "Stage";
		foreach (GameView.Sticker s in v.stickerArray)
			s.objGroup.SetActive(false);
		PlayerKnives(v);
		ItemTemplates(scene.GetComponentInChildren<StoreView>(true));
		StoreClosed();
		return scene;
	}

	// wallCanvas: child 0 the base wall (GameView.Init colours it), child 1 the success background; the success effect ring.
	static void WallAndEffects()
	{
		New("Wall", Find(root.transform, "wallCanvas").transform, typeof(Image));
		GameObject fx = New("successEffectGroup", Find(root.transform, "RotateCanvas").transform);
		New("effectInGroup", fx.transform).At(0, 300);
		GameObject hands = New("handGroup", Find(root.transform, "HomeCanvas").transform);
		for (int i = 0; i < 3; i++)
			New("hand " + i, hands.transform, typeof(Image)).SetActive(i == 0);
	}

	// The tap area behind everything, the menu with its stage and option buttons, the credits.
	static void MainCanvas()
	{
		Transform main = Find(root.transform, "MainCanvas").transform;
		New("tapArea", main);
		// The menu slides between x 0 (open) and 550 (closed, as OnCancel leaves it); its buttons sit 400 right of it, off screen when closed.
		GameObject menu = New("Menu", main, typeof(Menu)).At(550, 0);
		New("stageLeftBtn", menu.transform).At(250, 400);
		New("stageRightBtn", menu.transform).At(550, 400);
		New("stageNumberObj", menu.transform, typeof(Text)).At(400, 400);
		GameObject options = New("optionPanel", menu.transform).At(200, 0);
		for (int i = 0; i < 6; i++)
			New("optionBtnList " + i, options.transform).At(400, 200 - 150 * i);
		GameObject credits = New("creditsPanel", main, typeof(ScrollRect));
		GameObject content = New("Content", New("Viewport", credits.transform).transform, typeof(Image)); // child 0 of child 0: Menu turns its raycasts
		New("creditsText", content.transform, typeof(Text)).GetComponent<Text>().text = "Credits";
		New("creditsCloseBtn", credits.transform);
	}

	// StoreCanvas: child 1 is the Panel (the Enter Button and the store itself), then the coin counter; three grids of three frames each.
	static void StoreCanvas()
	{
		GameObject store = Find(root.transform, "StoreCanvas");
		store.AddComponent<StoreView>();
		store.AddComponent<StoreModel>();
		store.AddComponent<StoreController>();
		New("Coin Count Img", store.transform, typeof(Image)).SetActive(false);
		// The Panel fills the screen; pivot 1.5 (as CloseStore leaves it) puts its rect, and what sits in it, one screen width to the left.
		// The Enter Button sits one width right of the rest, so it shows exactly while the store is closed.
		GameObject panel = New("Panel", store.transform);
		RectTransform rt = (RectTransform)panel.transform;
		rt.sizeDelta = new Vector2(1280f, 2272f);
		rt.pivot = new Vector2(1.5f, 0.5f);
		New("Enter Button", panel.transform).At(1780, -900);
		GameObject scroll = New("scrollView", panel.transform, typeof(ScrollRect));
		foreach (string p in new[] { "fruitPanel", "knifePanel", "wallPanel" })
		{
			GameObject grid = New(p, scroll.transform, typeof(GridLayoutGroup));
			for (int i = 0; i < 3; i++)
				Frame("Frame " + i, grid.transform).SetActive(i > 0); // frame 0 holds no item
		}
		New("exitBtn", panel.transform);
		New("bottomBar", panel.transform).At(0, -700); // the buy and select buttons show at y -95 in it and hide at -545, below the screen
		Frame("frameBoxDefaultObj", Find(root.transform, "Sets").transform);
	}

	// A frame box: a Button, child 1 its price.
	static GameObject Frame(string name, Transform parent)
	{
		GameObject f = New(name, parent, typeof(Button));
		New("frameImg", f.transform);
		New("priceText", f.transform, typeof(Text));
		return f;
	}

	static void DevCanvas()
	{
		GameObject dev = New("DevCanvas", root.transform, typeof(Canvas), typeof(global::DevCanvas));
		foreach (string b in new[] { "devConsoleBtn", "devTestBtn", "devClearBtn" })
			New(b, dev.transform);
	}

	// Ten knife sets of three colours under the player group; the chosen one is shown by GameView.Init.
	static void PlayerKnives(GameView v)
	{
		for (int t = 0; t < v.knifeSetList.Count; t++)
		{
			GameView.KnifeSet set = v.knifeSetList[t];
			set.shadow.GetComponent<SpriteRenderer>().sprite = (Sprite)Blank(typeof(Sprite), "knife shadow " + t);
			set.shadow.At(0, -610).SetActive(false);
			for (int c = 0; c < 3; c++)
			{
				MakeKnife(set.color[c].At(0, -600), LayerKnife, LayerIdle, "knife " + t.ToString("00") + c);
				set.color[c].SetActive(false);
			}
			set.color[0].transform.parent.gameObject.SetActive(false);
		}
	}

	// The store's item templates: fruit and knife items show child 0 (shadow) and child 1 (the item); a wall item is one image.
	static void ItemTemplates(StoreView s)
	{
		foreach (GameObject item in new[] { s.fruitItemDefaultObj, s.knifeItemDefaultObj })
		{
			New("shadow", item.transform, typeof(Image));
			New("item", item.transform, typeof(Image));
		}
		s.wallItemDefaultObj.AddComponent<Image>();
		s.BuyBtnGroupObj.transform.localScale = s.SelectBtnGroupObj.transform.localScale = new Vector3(0f, 0.65f, 1f);
	}

	// As CloseStore leaves it: of the store canvas only the Panel's Enter Button and the coin group show.
	static void StoreClosed()
	{
		Transform store = Find(root.transform, "StoreCanvas").transform;
		foreach (Transform t in store.GetChild(1))
			t.gameObject.SetActive(t.name == "Enter Button");
		foreach (Transform t in store)
			t.gameObject.SetActive(t.name == "Panel" || t.name == "Coin Group");
	}
	#endregion
}
