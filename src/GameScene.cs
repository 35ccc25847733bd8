/*
 * Sets up the main game scene. Awake publishes this object's view, model, controller and main-game
 * components through static fields, points five canvases at the main camera, and fetches the store
 * components from the store canvas. The store canvas is shown only once the saved highest stage
 * order is at least 1. Start, which Unity runs after Awake, appends nine blocks of 100 stage
 * parameter entries copied from existing entries picked by index lists. It then pads the saved
 * per-stage records to 1000, initializes the view and then the model, and moves a schema version
 * of 0 to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using TechMgr;

/// <summary>
/// Awake fetches GameView, GameModel, GameController and MainGame with GetComponent on this same
/// GameObject, so they must be attached here; a missing one leaves its static field null.
/// </summary>
public class GameScene : BaseScene {

	/// <summary>
	/// Holds the most recent GameScene to run Awake; each new instance overwrites it.
	/// </summary>
	public static GameScene instance;
	/// <summary>
	/// These static references stay null until Awake assigns them, so code running before this
	/// scene's Awake cannot use them.
	/// </summary>
	public static GameView view;
	public static GameModel model;

	public static GameController ctrl;

	public static MainGame main;

	/// <summary>
	/// Assigned in the Unity Inspector; Awake reads all five, so leaving any unassigned makes Awake
	/// throw before the store setup runs.
	/// </summary>
	public Canvas wallCanvas;
	public Canvas RotateCanvas;
	public Canvas MainCanvas;
	public Canvas StoreCanvas;
	public Canvas HomeCanvas;

	/// <summary>
	/// The store components are taken from StoreCanvas's GameObject, not from this one.
	/// </summary>
	public static StoreView storeView;

	public static StoreModel storeModel;

	public static StoreController storeCtrl;

	/// <summary>
	/// Reads Datastore.GameDb on every access instead of caching it, so each use sees the object
	/// Datastore holds at that moment.
	/// </summary>
	static GameDb GameDb { get { return Datastore.GameDb; } }


	void Awake() {

		// Set first so the rest of Awake, and other scripts, can reach this scene through the
		// class.
		instance = this;

		view = GetComponent<GameView>();
		model = GetComponent<GameModel>();
		ctrl = GetComponent<GameController>();

		main = GetComponent<MainGame>();

		// If no camera is tagged MainCamera, Camera.main is null and these canvases get no world
		// camera.
		wallCanvas.worldCamera = Camera.main;
		RotateCanvas.worldCamera = Camera.main;
		MainCanvas.worldCamera = Camera.main;
		StoreCanvas.worldCamera = Camera.main;
		HomeCanvas.worldCamera = Camera.main;

		// Fetched before the canvas may be deactivated below, so the static store fields are
		// filled whether or not the store is shown.
		storeView = StoreCanvas.GetComponent<StoreView> ();

		storeModel = StoreCanvas.GetComponent<StoreModel> ();

		storeCtrl = StoreCanvas.GetComponent<StoreController> ();

		// The store canvas is active only when the saved highest stage order is 1 or more; a value
		// of 0 hides it, and 1 or 2 shows it.
		StoreCanvas.gameObject.SetActive (GameDb.highestStageOrderStay >= 1);
	}

	/// <summary>
	/// Awake has already run, so view and model are set by the time Init is called at the end.
	/// </summary>
	void Start() {
		// For i from 0 to 99, the entry at index stageRandomList200[i] is copied field by field
		// into a new entry appended to stageParam. coinPlace takes the source's staticKnifeCount.
		// coinStack is 3 below 4 knives, 2 for 4 to 6 and 1 for 7 or more; a source with 5 static
		// knives gives coinPlace 5 and coinStack 2. Each index list needs at least 100 entries.
		// Each index must also be below stageParam's count at that moment, or the indexer throws
		// ArgumentOutOfRangeException.
		for (int i = 0; i < 100; i++) {
			// The source index is looked up again for every field on the live list. An index may
			// therefore point at an entry already appended earlier in this method.
			OGTuner.stageParam.Add(new StageParameters() {        
				timer = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].timer,

				targetSize = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].targetSize,

				shotReverse = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].shotReverse,

				startInCW = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].startInCW,

				reverseTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].reverseTime,

				speedSwitchTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].speedSwitchTime,

				rotateSpeedMin = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].rotateSpeedMin,

				rotateSpeedMax = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].rotateSpeedMax,

				space = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].space,

				staticKnifeCount = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].staticKnifeCount,

				knifeLeft = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].knifeLeft,

				shotTimeLength = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].shotTimeLength,

				coinPlace = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].staticKnifeCount,

				coinStack = OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].staticKnifeCount < 4 ? 3 : OGTuner.stageParam[OGTuner.globalParam.stageRandomList200[i]].staticKnifeCount < 7 ? 2 : 1,
			});
		}
		// Same copy driven by stageRandomList300. If stageParam held N entries before Start, the
		// first block filled N to N+99 and this one fills N+100 to N+199. Its indices can already
		// reach the first block's entries.
		for (int i = 0; i < 100; i++) {
			OGTuner.stageParam.Add(new StageParameters() {        
				timer = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].timer,

				targetSize = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].targetSize,

				shotReverse = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].shotReverse,

				startInCW = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].startInCW,

				reverseTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].reverseTime,

				speedSwitchTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].speedSwitchTime,

				rotateSpeedMin = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].rotateSpeedMin,

				rotateSpeedMax = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].rotateSpeedMax,

				space = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].space,

				staticKnifeCount = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].staticKnifeCount,

				knifeLeft = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].knifeLeft,

				shotTimeLength = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].shotTimeLength,

				coinPlace = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].staticKnifeCount,

				coinStack = OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].staticKnifeCount < 4 ? 3 : OGTuner.stageParam[OGTuner.globalParam.stageRandomList300[i]].staticKnifeCount < 7 ? 2 : 1,
			});
		}
		// Same copy driven by stageRandomList400, appending entries N+200 to N+299.
		for (int i = 0; i < 100; i++) {
			OGTuner.stageParam.Add(new StageParameters() {        
				timer = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].timer,

				targetSize = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].targetSize,

				shotReverse = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].shotReverse,

				startInCW = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].startInCW,

				reverseTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].reverseTime,

				speedSwitchTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].speedSwitchTime,

				rotateSpeedMin = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].rotateSpeedMin,

				rotateSpeedMax = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].rotateSpeedMax,

				space = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].space,

				staticKnifeCount = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].staticKnifeCount,

				knifeLeft = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].knifeLeft,

				shotTimeLength = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].shotTimeLength,

				coinPlace = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].staticKnifeCount,

				coinStack = OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].staticKnifeCount < 4 ? 3 : OGTuner.stageParam[OGTuner.globalParam.stageRandomList400[i]].staticKnifeCount < 7 ? 2 : 1,
			});
		}
		// Same copy driven by stageRandomList500, appending entries N+300 to N+399.
		for (int i = 0; i < 100; i++) {
			OGTuner.stageParam.Add(new StageParameters() {        
				timer = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].timer,

				targetSize = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].targetSize,

				shotReverse = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].shotReverse,

				startInCW = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].startInCW,

				reverseTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].reverseTime,

				speedSwitchTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].speedSwitchTime,

				rotateSpeedMin = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].rotateSpeedMin,

				rotateSpeedMax = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].rotateSpeedMax,

				space = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].space,

				staticKnifeCount = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].staticKnifeCount,

				knifeLeft = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].knifeLeft,

				shotTimeLength = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].shotTimeLength,

				coinPlace = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].staticKnifeCount,

				coinStack = OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].staticKnifeCount < 4 ? 3 : OGTuner.stageParam[OGTuner.globalParam.stageRandomList500[i]].staticKnifeCount < 7 ? 2 : 1,
			});
		}
		// Same copy driven by stageRandomList600, appending entries N+400 to N+499.
		for (int i = 0; i < 100; i++) {
			OGTuner.stageParam.Add(new StageParameters() {        
				timer = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].timer,

				targetSize = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].targetSize,

				shotReverse = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].shotReverse,

				startInCW = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].startInCW,

				reverseTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].reverseTime,

				speedSwitchTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].speedSwitchTime,

				rotateSpeedMin = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].rotateSpeedMin,

				rotateSpeedMax = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].rotateSpeedMax,

				space = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].space,

				staticKnifeCount = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].staticKnifeCount,

				knifeLeft = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].knifeLeft,

				shotTimeLength = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].shotTimeLength,

				coinPlace = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].staticKnifeCount,

				coinStack = OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].staticKnifeCount < 4 ? 3 : OGTuner.stageParam[OGTuner.globalParam.stageRandomList600[i]].staticKnifeCount < 7 ? 2 : 1,
			});
		}

		// Same copy driven by stageRandomList700, appending entries N+500 to N+599.
		for (int i = 0; i < 100; i++) {
			OGTuner.stageParam.Add(new StageParameters() {        
				timer = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].timer,

				targetSize = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].targetSize,

				shotReverse = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].shotReverse,

				startInCW = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].startInCW,

				reverseTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].reverseTime,

				speedSwitchTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].speedSwitchTime,

				rotateSpeedMin = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].rotateSpeedMin,

				rotateSpeedMax = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].rotateSpeedMax,

				space = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].space,

				staticKnifeCount = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].staticKnifeCount,

				knifeLeft = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].knifeLeft,

				shotTimeLength = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].shotTimeLength,

				coinPlace = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].staticKnifeCount,

				coinStack = OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].staticKnifeCount < 4 ? 3 : OGTuner.stageParam[OGTuner.globalParam.stageRandomList700[i]].staticKnifeCount < 7 ? 2 : 1,
			});
		}
		// Same copy driven by stageRandomList800, appending entries N+600 to N+699.
		for (int i = 0; i < 100; i++) {
			OGTuner.stageParam.Add(new StageParameters() {        
				timer = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].timer,

				targetSize = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].targetSize,

				shotReverse = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].shotReverse,

				startInCW = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].startInCW,

				reverseTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].reverseTime,

				speedSwitchTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].speedSwitchTime,

				rotateSpeedMin = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].rotateSpeedMin,

				rotateSpeedMax = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].rotateSpeedMax,

				space = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].space,

				staticKnifeCount = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].staticKnifeCount,

				knifeLeft = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].knifeLeft,

				shotTimeLength = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].shotTimeLength,

				coinPlace = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].staticKnifeCount,

				coinStack = OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].staticKnifeCount < 4 ? 3 : OGTuner.stageParam[OGTuner.globalParam.stageRandomList800[i]].staticKnifeCount < 7 ? 2 : 1,
			});
		}
		// Same copy driven by stageRandomList900, appending entries N+700 to N+799.
		for (int i = 0; i < 100; i++) {
			OGTuner.stageParam.Add(new StageParameters() {        
				timer = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].timer,

				targetSize = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].targetSize,

				shotReverse = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].shotReverse,

				startInCW = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].startInCW,

				reverseTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].reverseTime,

				speedSwitchTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].speedSwitchTime,

				rotateSpeedMin = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].rotateSpeedMin,

				rotateSpeedMax = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].rotateSpeedMax,

				space = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].space,

				staticKnifeCount = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].staticKnifeCount,

				knifeLeft = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].knifeLeft,

				shotTimeLength = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].shotTimeLength,

				coinPlace = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].staticKnifeCount,

				coinStack = OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].staticKnifeCount < 4 ? 3 : OGTuner.stageParam[OGTuner.globalParam.stageRandomList900[i]].staticKnifeCount < 7 ? 2 : 1,
			});
		}
		// Last block, driven by stageRandomList1000, appending entries N+800 to N+899. After it,
		// stageParam holds 900 more entries than when Start began.
		for (int i = 0; i < 100; i++) {
			OGTuner.stageParam.Add(new StageParameters() {        
				timer = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].timer,

				targetSize = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].targetSize,

				shotReverse = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].shotReverse,

				startInCW = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].startInCW,

				reverseTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].reverseTime,

				speedSwitchTime = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].speedSwitchTime,

				rotateSpeedMin = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].rotateSpeedMin,

				rotateSpeedMax = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].rotateSpeedMax,

				space = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].space,

				staticKnifeCount = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].staticKnifeCount,

				knifeLeft = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].knifeLeft,

				shotTimeLength = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].shotTimeLength,

				coinPlace = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].staticKnifeCount,

				coinStack = OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].staticKnifeCount < 4 ? 3 : OGTuner.stageParam[OGTuner.globalParam.stageRandomList1000[i]].staticKnifeCount < 7 ? 2 : 1,
			});
		}

		// The saved per-stage records are brought up to at least 1000. Existing entries are kept
		// unchanged and new ones go on the end. A save with 600 records gets 400 defaults
		// appended; one with 1000 or more is left as it is.
		if (GameDb.stageDataList == null) {
			GameDb.stageDataList = new List<StageData> ();
			while (GameDb.stageDataList.Count < 1000) {
				// New records start with coinLeft at -1 and every other field at 0.
				GameDb.stageDataList.Add(new StageData() {
					stageTimer = 0,
					failCount = 0,
					coinLeft = -1,
					coinEarned = 0,
					storeEnterCount = 0
				});
			}
		} else if (GameDb.stageDataList.Count < 1000) {
			// Same padding for a loaded list shorter than 1000, so entries already saved keep
			// their positions.
			while (GameDb.stageDataList.Count < 1000) {
				GameDb.stageDataList.Add(new StageData() {
					stageTimer = 0,
					failCount = 0,
					coinLeft = -1,
					coinEarned = 0,

					storeEnterCount = 0
				});
			}
		}

		// The view and then the model are initialized only after stageParam and stageDataList have
		// reached their final sizes in this method.
		view.Init();
		model.Init();

		// A schema version of 0 is raised to 1, and any other value is left alone. This runs after
		// the Init calls, so on that first pass they still see 0.
		if (GameDb.gameDbSchemaVersion == 0) {
			GameDb.gameDbSchemaVersion = 1;		
		}
	}
}
