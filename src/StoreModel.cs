/*
 * Drives a store screen with three item tabs (fruit, knife, wall). Transient UI state lives here,
 * while saved selections, ownership lists, session records and counters live in
 * TechMgr.Datastore.GameDb, and the view and controller are reached through GameScene statics.
 * nowTag routes the per-tab properties to the matching fields, so it decides what later calls
 * touch. Init must run before OpenStore, which appends a StoreSession and starts a timer that
 * increments the last one. CloseStore stops that timer and starts a usage timer, which the next
 * OpenStore stops. Reminders, a new-item popup and a worm animation run as LeanTween-driven
 * coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StoreModel : MonoBehaviour
{
	#region Params
	public int totalItemCount;
	public int totalItemPrice;
	public List<int> unlockedFruitFrameIndex = new List<int> { 0 };
	public List<int> unlockedKnifeFrameIndex = new List<int> { 0 };
	public List<int> unlockedWallFrameIndex = new List<int> { 0 };
	public bool canOpenStore = true;
	/// <summary>
	/// Gate awaited by ShowNewItem: it is cleared when the popup opens and set by a 3 s delayed
	/// call; being public, it can also be set from outside to dismiss sooner.
	/// </summary>
	public bool canHideNewItem;
	/// <summary>
	/// Set by ShowReminderTimer just before a reminder shows and cleared by HideReminder; while it
	/// is true, timer ticks show nothing and do not advance the count.
	/// </summary>
	public bool isReminderShowing;
	/// <summary>
	/// Resting local X of the reminder banner; ShowReminder slides it to this plus 1000 and
	/// HideReminder returns it here.
	/// </summary>
	public float bannerObjX;
	/// <summary>
	/// Item whose selection tween is running; its rotation and scale are saved below so
	/// SelectFrameSwitch can undo a looping tween left mid-way.
	/// </summary>
	public GameObject selectedItem;
	Quaternion selectedItemQ;
	Vector3 selectedItemScale;
	/// <summary>
	/// ShowBuyBtn and ShowSelectBtn each set one of these flags and clear the other, so at most one
	/// button group counts as shown; HideBtn clears both.
	/// </summary>
	bool isSelectBtnShowing;
	bool isBuyBtnShowing;
	/// <summary>
	/// Per-tab clicked orders, reached through clickedNowFrameOrder; OpenStore resets them to the
	/// saved selections.
	/// </summary>
	int _clickedFruitFrameOrder;
	int _clickedKnifeFrameOrder;
	int _clickedWallFrameOrder;
	NowStoreTag _nowTag;
	/// <summary>
	/// Rest positions captured in Init before any tween moves the objects, used as anchors for the
	/// slide-in offsets.
	/// </summary>
	Vector3 itemNameLineLPos;
	Vector3 itemBoxObjLPos;
	public bool isDialogBoxHiding;
	public List<int> lockedItemPriceList = new List<int>();
	/// <summary>
	/// Flips after each name-text swap so the slide direction alternates.
	/// </summary>
	bool textMoveRight = true;
	public Vector3 newTagPos;
	float xTmp;
	/// <summary>
	/// Seconds before the next reminder; grows by 120 after each one shown, so the waits run 180,
	/// 300, 420 and 540.
	/// </summary>
	float reminderWaitTimer = 180.0f;
	#endregion
	#region Core
	
	/// <summary>
	/// Forwards to the static GameScene.storeView rather than holding a reference here.
	/// </summary>
	StoreView View
	{
		get { return GameScene.storeView; } set { GameScene.storeView = value; }
	}

	StoreController Ctrl
	{
		get { return GameScene.storeCtrl; } set { GameScene.storeCtrl = value; }
	}

	/// <summary>
	/// Saved selected frame for the current tab; an unmatched tag reads as 0, and writes to it are
	/// dropped.
	/// </summary>
	public int selectedNowFrame
	{
		get
		{
			switch (nowTag) {
				case NowStoreTag.Fruit: return TechMgr.Datastore.GameDb.selectedFruitFrame;
				case NowStoreTag.Knife: return TechMgr.Datastore.GameDb.selectedKnifeFrame;
				case NowStoreTag.Wall: return TechMgr.Datastore.GameDb.selectedWallFrame;
				default: return 0;
			}
		}
		set
		{
			switch (nowTag) {
				case NowStoreTag.Fruit: TechMgr.Datastore.GameDb.selectedFruitFrame = value; break;
				case NowStoreTag.Knife: TechMgr.Datastore.GameDb.selectedKnifeFrame = value; break;
				case NowStoreTag.Wall: TechMgr.Datastore.GameDb.selectedWallFrame = value; break;
			}
		}
	}

	public int clickedNowFrameOrder
	{
		get
		{
			switch (nowTag) {
				case NowStoreTag.Fruit: return _clickedFruitFrameOrder;
				case NowStoreTag.Knife: return _clickedKnifeFrameOrder;
				case NowStoreTag.Wall: return _clickedWallFrameOrder;
				default: return 0;
			}
		}
		set
		{
			switch (nowTag) {
				case NowStoreTag.Fruit: _clickedFruitFrameOrder = value; break;
				case NowStoreTag.Knife: _clickedKnifeFrameOrder = value; break;
				case NowStoreTag.Wall: _clickedWallFrameOrder = value; break;
			}
		}
	}

	/// <summary>
	/// Any tag other than Fruit or Knife reads the wall list, but the setter only writes for the
	/// three named tags.
	/// </summary>
	public List<StoreView.FrameList> nowFrameList
	{
		get
		{
			switch (nowTag) {
				case NowStoreTag.Fruit: return View.fruitFrameList;
				case NowStoreTag.Knife: return View.knifeFrameList;
				default: return View.wallFrameList;
			}
		}
		set
		{
			switch (nowTag) {
				case NowStoreTag.Fruit: View.fruitFrameList = value; break;
				case NowStoreTag.Knife: View.knifeFrameList = value; break;
				case NowStoreTag.Wall: View.wallFrameList = value; break;
			}
		}
	}

	public NowStoreTag nowTag
	{
		get { return _nowTag; }
		// Runs even when given the current value, which OpenStore uses to restart the tab
		// animations.
		set
		{
			_nowTag = value;
			//stop all tab scale animation
			LeanTween.cancel(View.storeTab[0].tabObj);
			View.storeTab[0].tabTransform.localScale = Vector3.one;
			LeanTween.cancel(View.storeTab[1].tabObj);
			View.storeTab[1].tabTransform.localScale = Vector3.one;
			LeanTween.cancel(View.storeTab[2].tabObj);
			View.storeTab[2].tabTransform.localScale = Vector3.one;
			// Each delayed call repeats forever through setLoopPingPong(-1): a scaleY bounce to
			// 1.2 and back, then to 1.1 and back. The 11, 10 and 9 s delays stagger the tabs.
			LeanTween.delayedCall(View.storeTab[0].tabObj, 11f, () => { LeanTween.scaleY(View.storeTab[0].tabObj, 1.2f, 0.24f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setOnComplete(() => { LeanTween.scaleY(View.storeTab[0].tabObj, 1.1f, 0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1); }); }).setLoopPingPong(-1);
			LeanTween.delayedCall(View.storeTab[1].tabObj, 10f, () => { LeanTween.scaleY(View.storeTab[1].tabObj, 1.2f, 0.24f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setOnComplete(() => { LeanTween.scaleY(View.storeTab[1].tabObj, 1.1f, 0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1); }); }).setLoopPingPong(-1);
			LeanTween.delayedCall(View.storeTab[2].tabObj, 9f, () => { LeanTween.scaleY(View.storeTab[2].tabObj, 1.2f, 0.24f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setOnComplete(() => { LeanTween.scaleY(View.storeTab[2].tabObj, 1.1f, 0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1); }); }).setLoopPingPong(-1);
			// Cancels the chosen tab's loop again, so only the other two tabs bounce; tab 0 is
			// Fruit, 1 is Knife and 2 is Wall.
			switch (value) 
			{
				case NowStoreTag.Fruit: 
					LeanTween.cancel(View.storeTab[0].tabObj);
					View.storeTab[0].tabTransform.localScale = Vector3.one;
					break;
				case NowStoreTag.Knife: 
					LeanTween.cancel(View.storeTab[1].tabObj);
					View.storeTab[1].tabTransform.localScale = Vector3.one;
					break;
				case NowStoreTag.Wall: 
					LeanTween.cancel(View.storeTab[2].tabObj);
					View.storeTab[2].tabTransform.localScale = Vector3.one;
					break;
			}
		}
	}

	/// <summary>
	/// Saved flags per tab; OpenStore reads entries 0 and 1 to decide where the new tag goes.
	/// </summary>
	public bool[] isStoreTagActived
	{
		get { return TechMgr.Datastore.GameDb.isStoreTagActived; }
		set { TechMgr.Datastore.GameDb.isStoreTagActived = value; }
	}
	#endregion
	#region Init
	public void Init()
	{
		// Reminders exist only for counts 0 to 3, so the timer starts only while one is still due.
		if (TechMgr.Datastore.GameDb.reminderCount <= 3)
			StartCoroutine("ShowReminderTimer");
		//store init
		itemBoxObjLPos = View.reminder.itemBoxObj.transform.localPosition;
		itemNameLineLPos = View.itemNameLineObj.transform.localPosition;
		newTagPos = View.newTag.transform.position;
		InitNoData();
		// The scroll listener is added only while the player holds three or fewer items in total;
		// CloseStore uses the same test to fade the dialog box.
		if (TechMgr.Datastore.GameDb.holdFruitCount + TechMgr.Datastore.GameDb.holdKnifeCount + TechMgr.Datastore.GameDb.holdWallCount <= 3)
			View.scrollView.onValueChanged.AddListener((Vector2 v2) => { Ctrl.OnScrollValueChange(v2); });
		// Saved frame indices sit one above the game model's indices, hence the minus one, as in
		// CloseStore.
		GameScene.model.DirectSetWall(TechMgr.Datastore.GameDb.selectedWallFrame - 1);
	}
	/// <summary>
	/// Builds default save data when it is missing.
	/// </summary>
	void InitNoData()
	{
		// Only the fruit list is checked, but all three sold lists are rebuilt together. Each
		// starts with entries 0 (false) and 1 (true), then adds one false per set, or three per
		// set for knives. With 10 target sets the fruit list gets 12 entries, with only index 1
		// sold.
		if (TechMgr.Datastore.GameDb.isSoldFruitFrame == null ||
		    TechMgr.Datastore.GameDb.isSoldFruitFrame.Count == 0) {
			TechMgr.Datastore.GameDb.isSoldFruitFrame = new List<bool> { false, true };
			TechMgr.Datastore.GameDb.isSoldKnifeFrame = new List<bool> { false, true };
			TechMgr.Datastore.GameDb.isSoldWallFrame = new List<bool> { false, true };
			for (int i = 1; i <= GameScene.view.targetSetList.Count; i++)
				TechMgr.Datastore.GameDb.isSoldFruitFrame.Add(false);
			for (int i = 1; i <= GameScene.view.knifeSetList.Count * 3; i++)
				TechMgr.Datastore.GameDb.isSoldKnifeFrame.Add(false);
			for (int i = 1; i <= GameScene.view.wallSetList.Count; i++)
				TechMgr.Datastore.GameDb.isSoldWallFrame.Add(false);
		}
		// The fruit list's null check governs all three lists. Each loop runs from 0 to Count
		// inclusive, making Count + 1 entries (3 × Count + 1 for knives). Each entry reads the
		// global item list at the same index, so those lists need at least that many items.
		if (TechMgr.Datastore.GameDb.fruitFrameDataList == null) {
			TechMgr.Datastore.GameDb.fruitFrameDataList = new List<FrameData>();
			for (int i = 0; i <= GameScene.view.targetSetList.Count; i++) {
				TechMgr.Datastore.GameDb.fruitFrameDataList.Add(new FrameData { 
					sku = OGTuner.globalParam.fruitItemList[i].sku,
					itemAnalyticsOrder = -1
				});
			}
			TechMgr.Datastore.GameDb.knifeFrameDataList = new List<FrameData>();
			for (int i = 0; i <= GameScene.view.knifeSetList.Count * 3; i++) {
				TechMgr.Datastore.GameDb.knifeFrameDataList.Add(new FrameData { 
					sku = OGTuner.globalParam.knifeItemList[i].sku,
					itemAnalyticsOrder = -1
				});
			}
			TechMgr.Datastore.GameDb.wallFrameDataList = new List<FrameData>();
			for (int i = 0; i <= GameScene.view.wallSetList.Count; i++) {
				TechMgr.Datastore.GameDb.wallFrameDataList.Add(new FrameData { 
					sku = OGTuner.globalParam.wallItemList[i].sku,
					itemAnalyticsOrder = -1
				});
			}
		}
	}
	#endregion
	
	#region Public
	/// <summary>
	/// Moves the selection visuals into the clicked cell and makes that cell's item the selected
	/// one.
	/// </summary>
	public void SelectFrameSwitch(Transform parent)
	{
		View.selectBase.transform.SetParent(parent);
		// Index 0 keeps the base behind the cell's other children.
		View.selectBase.transform.SetSiblingIndex(0);
		View.selectFrameTransform.SetParent(parent);
		// Places the frame below the top children. With 5 children it lands at index 3, one from
		// the top; with 6 it also lands at index 3, two from the top.
		if (View.selectFrameTransform.parent.childCount > 5)
			View.selectFrameTransform.SetSiblingIndex(View.selectFrameTransform.parent.childCount - 3);
		else
			View.selectFrameTransform.SetSiblingIndex(View.selectFrameTransform.parent.childCount - 2);
		// Zero offsets make both rects fill their anchor area in the new parent.
		View.selectBase.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
		View.selectBase.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
		View.selectFrameRectTransform.offsetMin = new Vector2(0, 0);
		View.selectFrameRectTransform.offsetMax = new Vector2(0, 0);
		// Stops the previous item's looping SelectAnimation tween and restores the saved pose;
		// otherwise it would stay rotated or scaled mid-loop.
		if (selectedItem != null) {
			LeanTween.cancel(selectedItem);
			selectedItem.transform.rotation = selectedItemQ;
			selectedItem.transform.localScale = selectedItemScale;
		}
		// Child 1 of a cell is taken as its item, the same index ShowNewItem restores.
		selectedItem = parent.GetChild(1).gameObject;
		selectedItemScale = selectedItem.transform.localScale;
		selectedItemQ = selectedItem.transform.rotation;
		//text animation
		LeanTween.moveX(View.itemNameText.gameObject, textMoveRight ? -10 : 10, 0.2f).setEase(LeanTweenType.easeInSine).setOnComplete(() =>
			{
				View.itemNameText.text = selectedItem.name;
				View.itemNameText.transform.position = new Vector3(textMoveRight ? 10 : -10, View.itemNameText.transform.position.y, 0);
				LeanTween.moveX(View.itemNameText.gameObject, 0, 0.2f).setEase(LeanTweenType.easeOutSine);
				textMoveRight = !textMoveRight;
			});
	}
	#endregion
	#region Private
	/// <summary>
	/// Does nothing if already shown. After 0.1 s it resets the group to local y -95, which undoes
	/// HideBtn's move, squashes it to (0, 0.65) and grows it to 1.3. The select group, if shown,
	/// shrinks away.
	/// </summary>
	public void ShowBuyBtn()
	{
		if (!isBuyBtnShowing) {
			isBuyBtnShowing = true;
			LeanTween.delayedCall(0.1f, () =>
				{
					View.BuyBtnGroupObj.transform.localPosition = new Vector3(View.BuyBtnGroupObj.transform.localPosition.x, -95, 0);
					View.BuyBtnGroupObj.transform.localScale = new Vector3(0, 0.65f, 1);
					LeanTween.scale(View.BuyBtnGroupObj, new Vector3(1.3f, 1.3f, 1f), 0.2f).setEase(LeanTweenType.easeInSine);
				});
			if (isSelectBtnShowing) {
				LeanTween.scale(View.SelectBtnGroupObj, new Vector3(0, 0.65f, 1), 0.2f).setEase(LeanTweenType.easeInSine);
				isSelectBtnShowing = false;
			}
		}
	}

	public void ShowSelectBtn()
	{
		if (!isSelectBtnShowing) {
			isSelectBtnShowing = true;
			LeanTween.delayedCall(0.1f, () =>
				{
					View.SelectBtnGroupObj.transform.localPosition = new Vector3(View.SelectBtnGroupObj.transform.localPosition.x, -95, 0);
					View.SelectBtnGroupObj.transform.localScale = new Vector3(0, 0.65f, 1);
					LeanTween.scale(View.SelectBtnGroupObj, new Vector3(1.3f, 1.3f, 1f), 0.2f).setEase(LeanTweenType.easeInSine);
				});
			if (isBuyBtnShowing) {
				LeanTween.scale(View.BuyBtnGroupObj, new Vector3(0, 0.65f, 1), 0.2f).setEase(LeanTweenType.easeInSine);
				isBuyBtnShowing = false;
			}
		}
	}

	/// <summary>
	/// Slides any shown group down to local y -545; the Show methods put it back at -95 before
	/// growing it.
	/// </summary>
	public void HideBtn()
	{
		if (isBuyBtnShowing) {
			LeanTween.moveLocalY(View.BuyBtnGroupObj, -545, 0.3f).setEase(LeanTweenType.easeInSine);
			isBuyBtnShowing = false;
		}
		if (isSelectBtnShowing) {
			LeanTween.moveLocalY(View.SelectBtnGroupObj, -545, 0.3f).setEase(LeanTweenType.easeInSine);
			isSelectBtnShowing = false;
		}
	}

	/// <summary>
	/// Parents the tick to the saved selected cell and offsets it from the select frame, so
	/// SelectFrameSwitch must place the frame first. The unit is width / (height / 2272) / 1280: 1
	/// at 1280×2272, about 0.998 at 1080×1920. Knives get the tick down-left; fruit and wall get it
	/// down-right.
	/// </summary>
	public void SwitchTick()
	{
		View.tick.transform.SetParent(nowFrameList[selectedNowFrame].self.transform);
		switch (nowTag) {
			case NowStoreTag.Knife: 
				View.tick.transform.position = new Vector3(View.selectFrameTransform.position.x - 1f * (Screen.width / ((float)Screen.height / 2272) / 1280), View.selectFrameTransform.position.y - 1f * (Screen.width / ((float)Screen.height / 2272) / 1280), 0); 
				break;
			case NowStoreTag.Fruit: 
			case NowStoreTag.Wall: 
				View.tick.transform.position = new Vector3(View.selectFrameTransform.position.x + 1f * (Screen.width / ((float)Screen.height / 2272) / 1280), View.selectFrameTransform.position.y - 1f * (Screen.width / ((float)Screen.height / 2272) / 1280), 0); 
				break;
		}
	}

	/// <summary>
	/// _entry is stored as the session's entryButton.
	/// </summary>
	public void OpenStore(int _entry)
	{
		View.topGroup.SetActive(true);
		// Re-assigns the tag only to re-run the setter and restart the tab animations.
		nowTag = _nowTag;
		GameStatus.isPause = true;
		// Each tab reopens on its saved selection, not on what was last clicked.
		_clickedFruitFrameOrder = TechMgr.Datastore.GameDb.selectedFruitFrame;
		_clickedKnifeFrameOrder = TechMgr.Datastore.GameDb.selectedKnifeFrame;
		_clickedWallFrameOrder = TechMgr.Datastore.GameDb.selectedWallFrame;
		foreach (Transform item in GameScene.instance.StoreCanvas.transform.GetChild(1))
			if (item.name != "Enter Button" && item.name != "New Item Anime")
				item.gameObject.SetActive(true);
		foreach (Transform item in GameScene.instance.StoreCanvas.transform)
			if (item.name != "View.panel" && item.name != "Coin Count Img")
				item.gameObject.SetActive(true);
		//open store session add
		TechMgr.Datastore.GameDb.stageDataList[TechMgr.Datastore.GameDb.nowStageOrder].storeEnterCount++;
		//start view animation
		View.panel.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
		// Starts 1500 below rest; after the panel arrives it overshoots to +50, then settles back.
		View.itemNameLineObj.transform.localPosition = new Vector3(0, itemNameLineLPos.y - 1500, 1);
		LeanTween.moveLocalX(View.panel, 0, 0.4f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
			{
				GameScene.view.coinText.color = Color.white;
				// Tweens the top group's offsetMax y from 360 to 0, sliding it into view.
				LeanTween.value(View.topGroup, value => 
					{ 
						View.topGroup.GetComponent<RectTransform>().offsetMax = new Vector2(0, value); 
					}, 360, 0, 0.2f).setEase(LeanTweenType.easeOutCubic);
				LeanTween.moveLocalY(View.itemNameLineObj, itemNameLineLPos.y + 50, 0.3f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
					{
						// The game canvases are hidden only once the store covers the screen.
						Scenes.ScreenLock(false);
						GameScene.instance.MainCanvas.gameObject.SetActive(false);
						GameScene.instance.RotateCanvas.gameObject.SetActive(false);
						GameScene.instance.wallCanvas.gameObject.SetActive(false);
						LeanTween.moveLocalY(View.itemNameLineObj, itemNameLineLPos.y, 0.1f).setEase(LeanTweenType.easeInOutSine);
						// With tabs 0 and 1 both active the tag is destroyed, which is why later
						// code checks View.newTag against null. With only tab 0 active it is
						// placed 3.5 screen units right; otherwise it is placed at x 0.
						if (isStoreTagActived[0]) {
							if (isStoreTagActived[1]) 
								Destroy(View.newTag);
							else {
								View.newTag.transform.position = new Vector3(3.5f * (Screen.width / ((float)Screen.height / 2272)) / 1280.0f, newTagPos.y, 0);
								View.newTag.SetActive(true);
							}
						} else {
							View.newTag.transform.position = new Vector3(0, newTagPos.y, 0);
							View.newTag.SetActive(true);
						}
						// The session for this open is added before this callback runs, so a count
						// of 3 means the third open, which always shows the worm. Later opens show
						// it one time in four, since Random.Range(0, 4) yields 0 to 3.
						if (TechMgr.Datastore.GameDb.storeSessionList.Count == 3)
							GameStatus.canShowWorm = true;
						else if (TechMgr.Datastore.GameDb.storeSessionList.Count > 3)
							GameStatus.canShowWorm = UnityEngine.Random.Range(0, 4) == 0;
						if (GameStatus.canShowWorm)
							StartCoroutine("WormAnimation");
					});
			});
		// Must be added before StoreSessionTimer starts, since the timer increments the last
		// entry.
		TechMgr.Datastore.GameDb.storeSessionList.Add(new StoreSession {
			openOnStageNum = TechMgr.Datastore.GameDb.nowStageOrder,
			entryButton = _entry,
			isChangedTag = false,
			fruitFrame_BuyOrderList = new List<int>(),
			fruitFrame_BuySkuList = new List<string>(),
			knifeFrame_BuyOrderList = new List<int>(),
			knifeFrame_BuySkuList = new List<string>(),
			wallFrame_BuyOrderList = new List<int>(),
			wallFrame_BuySkuList = new List<string>(),
			fruitFrame_ChangeOrder = -1,
			fruitFrame_ChangeSku = string.Empty,
			knifeFrame_ChangeOrder = -1,
			knifeFrame_ChangeSku = string.Empty,
			wallFrame_ChangeOrder = -1,
			wallFrame_ChangeSku = string.Empty,
			sessionDuration = 0
		});
		StartCoroutine("StoreSessionTimer");
		// Usage time from the previous CloseStore counts only while the store is closed.
		StopCoroutine("FrameUsedTimer");
		SelectFrameSwitch(nowFrameList[selectedNowFrame].self.transform);
		if (View.newTag != null) {
			// Bounces the new tag every 2 s, on a loop tied to the tag so CloseStore can cancel
			// it.
			LeanTween.delayedCall(View.newTag, 2f, () => 
				{
					LeanTween.moveY(View.newTag, newTagPos.y + 0.8f, 0.18f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setOnComplete(() =>
						{
							LeanTween.moveY(View.newTag, newTagPos.y + 0.4f, 0.16f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
						});
				}).setLoopPingPong(-1);
		}
		SwitchTick();
	}

	/// <summary>
	/// Works on selectedItem, so SelectFrameSwitch must run first. Knives rock about z; fruit and
	/// wall pulse to 1.2 scale. Both loop until cancelled.
	/// </summary>
	public void SelectAnimation(Transform parent)
	{
		switch (nowTag) {
			case NowStoreTag.Knife://rotate
				LeanTween.rotateZ(selectedItem, selectedItemQ.z + 15, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
				break;
			case NowStoreTag.Fruit://scale
			case NowStoreTag.Wall:
				LeanTween.scale(selectedItem, selectedItem.transform.localScale * 1.2f, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
				break;
		}
	}

	/// <summary>
	/// Hides the price and clears the item image's material (on the item itself or its child 1),
	/// which makes the Image fall back to Unity's default UI material.
	/// </summary>
	public void SetSoldFrame(StoreView.FrameList frameList)
	{
		frameList.priceText.gameObject.SetActive(false);
		if (frameList.itemObj.GetComponent<Image>() != null)
			frameList.itemObj.GetComponent<Image>().material = null;
		else
			frameList.itemObj.transform.GetChild(1).GetComponent<Image>().material = null;
	}

	/// <summary>
	/// knifeOrder indexes View.knifeFrameList. Old copies in the item box are destroyed before a
	/// new clone is added.
	/// </summary>
	void ShowReminder(int knifeOrder)
	{
		View.reminder.groupObj.SetActive(true);
		if (View.reminder.itemBoxObj.transform.childCount != 0)
			foreach (Transform t in View.reminder.itemBoxObj.transform)
				Destroy(t.gameObject);
		View.reminderItem = Instantiate(View.knifeFrameList[knifeOrder].itemObj, View.reminder.itemBoxObj.transform).gameObject;
		View.reminderItem.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
		View.reminderItem.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
		View.reminderItem.transform.GetChild(1).GetComponent<Image>().material = GameScene.view.defaultMaterial;
		LeanTween.cancel(View.reminderItem);
		LeanTween.rotateZ(View.reminderItem, View.reminderItem.transform.rotation.z + 15, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
		//bannel left move
		LeanTween.moveLocalX(View.reminder.bannerObj, bannerObjX + 1000, 0.8f).setEase(LeanTweenType.easeOutSine);
		// Resets the box before sliding it, so repeated reminders start from the same place. After
		// 0.4 s it overshoots to +1220, settles at +1120 and hides itself 7 s later.
		View.reminder.itemBoxObj.transform.localPosition = itemBoxObjLPos;
		LeanTween.delayedCall(0.4f, () =>
			{
				LeanTween.moveLocalX(View.reminder.itemBoxObj, itemBoxObjLPos.x + 1220, 0.3f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
					{
						LeanTween.moveLocalX(View.reminder.itemBoxObj, itemBoxObjLPos.x + 1120, 0.2f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
							{
								LeanTween.delayedCall(7f, HideReminder);
							});
					});
			});
		//shadow appear
		LeanTween.alpha(View.reminder.shadowRT, 1f, 1.0f);
		StartCoroutine("LightRotate", View.reminder.lightTransform);
	}

	/// <summary>
	/// Each call appends false to reminderSelectedList.
	/// </summary>
	public void HideReminder()
	{
		isReminderShowing = false;
		TechMgr.Datastore.GameDb.reminderSelectedList.Add(false);
		LeanTween.cancel(View.reminderItem);
		// Nudges the banner 40 to the right, then slides it home and deactivates the group when
		// done.
		xTmp = View.reminder.bannerObj.transform.localPosition.x + 40;
		LeanTween.moveLocalX(View.reminder.bannerObj, xTmp, 0.15f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
			{
				LeanTween.moveLocalX(View.reminder.bannerObj, bannerObjX, 0.4f).setEase(LeanTweenType.easeInSine).setOnComplete(() =>
					View.reminder.groupObj.SetActive(false));
			});
		//shadow dismiss
		LeanTween.alpha(View.reminder.shadowRT, 0, 1.0f);
		// StopCoroutine by name stops every LightRotate started by name on this component,
		// including the new-item light.
		StopCoroutine("LightRotate");
	}

	/// <summary>
	/// Adds one to the item's usage seconds every second until stopped by name.
	/// </summary>
	IEnumerator FrameUsedTimer(FrameData frameData)
	{
		while (true) {
			yield return WaitFor.s1;
			frameData.itemUsageDuration++;
		}
	}

	/// <summary>
	/// Relies on OpenStore having appended the current session.
	/// </summary>
	IEnumerator StoreSessionTimer()
	{
		while (true) {
			yield return WaitFor.s1;
			TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count - 1].sessionDuration++;
		}
	}

	/// <summary>
	/// Counts 0 to 3 show knife orders 30, 6, 18 and 13, after waits of 180, 300, 420 and 540 s.
	/// After the fourth reminder, one more wait runs; the count is then 4, so nothing is shown and
	/// the loop exits. If a reminder is still up when a wait ends, the same wait repeats with no
	/// count change.
	/// </summary>
	IEnumerator ShowReminderTimer()
	{
		while (true) {
			yield return new WaitForSeconds(reminderWaitTimer);
			//reminder
			if (!isReminderShowing) {
				isReminderShowing = true;
				switch (TechMgr.Datastore.GameDb.reminderCount)
				{
					case 0: ShowReminder(30); break;
					case 1: ShowReminder(6); break;
					case 2: ShowReminder(18); break;
					case 3: ShowReminder(13); break;
				}
				if (TechMgr.Datastore.GameDb.reminderCount < 4)
				{
					TechMgr.Datastore.GameDb.reminderCount++;
					reminderWaitTimer += 120;
				}
				else
					break;
			}
		}
	}
	/// <summary>
	/// Lifts the item into an overlay at fixed enlarged offsets, saving its own offsets to restore
	/// later. It waits for canHideNewItem, then tweens the offsets back over 0.25 s and returns the
	/// item to its cell.
	/// </summary>
	IEnumerator ShowNewItem(StoreView.FrameList obj)
	{
		Scenes.ScreenLock(true);
		View.scrollView.StopMovement();
		View.newItemAnime.groupObj.SetActive(true);
		foreach (Transform t in View.newItemAnime.groupObj.transform)
			t.gameObject.SetActive(true);
		StartCoroutine("LightRotate", View.newItemAnime.lightObj.transform);
		Transform parentTmp = obj.itemObj.transform.parent;
		obj.itemObj.transform.SetParent(View.newItemAnime.groupObj.transform);
		RectTransform objRectTransform = obj.itemObj.GetComponent<RectTransform>();
		Vector2 minV = objRectTransform.offsetMin;
		Vector2 maxV = objRectTransform.offsetMax;
		float minXTmp = minV.x;
		float minYTmp = minV.y;
		float maxXTmp = maxV.x;
		float maxYTmp = maxV.y;
		objRectTransform.offsetMin = new Vector2(300, 600);
		objRectTransform.offsetMax = new Vector2(-300, -510);
		View.newItemAnime.bannerText.text = obj.itemObj.name;
		// Input is locked only during the opening and closing 0.5 s transitions.
		yield return new WaitForSeconds(0.5f);
		Scenes.ScreenLock(false);
		canHideNewItem = false;
		LeanTween.delayedCall(3f, () => { canHideNewItem = true; });
		yield return new WaitUntil(() => canHideNewItem);
		Scenes.ScreenLock(true);
		LeanTween.value(obj.itemObj, value => { objRectTransform.offsetMin = new Vector2(value, objRectTransform.offsetMin.y); }, 300, minXTmp, 0.25f);
		LeanTween.value(obj.itemObj, value => { objRectTransform.offsetMax = new Vector2(value, objRectTransform.offsetMax.y); }, -300, maxXTmp, 0.25f);
		LeanTween.value(obj.itemObj, value => { objRectTransform.offsetMin = new Vector2(objRectTransform.offsetMin.x, value); }, 600, minYTmp, 0.25f);
		LeanTween.value(obj.itemObj, value => { objRectTransform.offsetMax = new Vector2(objRectTransform.offsetMax.x, value); }, -510, maxYTmp, 0.25f);
		StopCoroutine("LightRotate");
		// Only the item stays visible while it shrinks back.
		foreach (Transform t in View.newItemAnime.groupObj.transform)
			if (t.gameObject != obj.itemObj)
				t.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		Scenes.ScreenLock(false);
		obj.itemObj.transform.SetParent(parentTmp);
		// Sibling 1 puts the item back over the select base that SelectFrameSwitch keeps at 0,
		// and behind the frame.
		obj.itemObj.transform.SetSiblingIndex(1);
		View.newItemAnime.groupObj.SetActive(false);
		// Ends on the selection animation and the select button, as for any owned item.
		SelectAnimation(obj.self.transform);
		ShowSelectBtn();
	}

	/// <summary>
	/// Spins the transform 100 degrees per second about z, one step per frame.
	/// </summary>
	IEnumerator LightRotate(Transform objTransform)
	{
		while (true) {
			objTransform.Rotate(0, 0, Time.deltaTime * 100);
			yield return null;
		}
	}

	/// <summary>
	/// Order matters: canvases come back and the saved selections go to the game model first. After
	/// 0.1 s the session timer stops and usage timing starts.
	/// </summary>
	IEnumerator CloseStore()
	{
		Scenes.ScreenLock(true);
		GameScene.instance.MainCanvas.gameObject.SetActive(true);
		GameScene.instance.RotateCanvas.gameObject.SetActive(true);
		GameScene.instance.wallCanvas.gameObject.SetActive(true);
		LeanTween.cancel(View.itemNameText.gameObject);
		HideBtn();
		GameScene.model.DirectSetFruit(TechMgr.Datastore.GameDb.selectedFruitFrame - 1);
		GameScene.model.DirectSetKnife(TechMgr.Datastore.GameDb.selectedKnifeFrame - 1);
		GameScene.model.DirectSetWall(TechMgr.Datastore.GameDb.selectedWallFrame - 1);
		//item usage time add
		yield return WaitFor.s0_1;
		StopCoroutine("StoreSessionTimer");
		switch (nowTag) {
			// Only the current tab's clicked frame gets usage time.
			case NowStoreTag.Fruit: StartCoroutine("FrameUsedTimer", TechMgr.Datastore.GameDb.fruitFrameDataList[clickedNowFrameOrder]); break;
			case NowStoreTag.Knife: StartCoroutine("FrameUsedTimer", TechMgr.Datastore.GameDb.knifeFrameDataList[clickedNowFrameOrder]); break;
			case NowStoreTag.Wall: StartCoroutine("FrameUsedTimer", TechMgr.Datastore.GameDb.wallFrameDataList[clickedNowFrameOrder]); break;
		}
		View.panel.GetComponent<RectTransform>().pivot = new Vector2(1.5f, 0.5f);
		// With a fruit change pending, the stage change takes over and nothing here unlocks the
		// screen or unpauses. Otherwise the screen unlocks once the panel is away, and the game
		// unpauses 0.5 s later.
		if (GameModel.isFruitChange) {
			GameScene.model.StartCoroutine("StageChangeIE", false);
			LeanTween.moveLocalX(View.panel, 0, 0.5f).setEase(LeanTweenType.easeInOutCubic);
		} else {
			if (GameScene.model.isTextShowing)
				GameScene.model.riskyCount--;
			LeanTween.moveLocalX(View.panel, 0, 0.5f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() =>
				{
					Scenes.ScreenLock(false);
					if (!GameStatus.isFail) {
						// A failed run keeps rotation and timing off.
						GameStatus.canRotate = true;
						GameStatus.canTiming = true;
					}
					foreach (Transform item in GameScene.instance.StoreCanvas.transform.GetChild(1))
						if (item.name != "Enter Button" && item.name != "New Item Anime")
							item.gameObject.SetActive(false);
					foreach (Transform item in GameScene.instance.StoreCanvas.transform)
						if (item.name != "Panel" && item.name != "Coin Group" 
							&& item.name != "Reminder Group" && item.name != "New Tag")
							item.gameObject.SetActive(false);
				});
			LeanTween.delayedCall(0.5f, () => { GameStatus.isPause = false; });
		}
		// Reverses OpenStore's slide, from 0 to 360.
		LeanTween.value(View.topGroup, value => 
			{ 
				View.topGroup.GetComponent<RectTransform>().offsetMax = new Vector2(0, value); 
			}, 0, 360, 0.5f).setEase(LeanTweenType.easeOutCubic);
		yield return new WaitForSeconds(0.25f);
		View.topGroup.SetActive(false);
		GameScene.view.coinText.color = GameScene.view.UITextColor;
		if (View.newTag != null) {
			LeanTween.cancel(View.newTag);
			View.newTag.transform.position = new Vector3(View.newTag.transform.position.x, newTagPos.y,0);
			View.newTag.SetActive(false);
		}
		//stop all tab scale animation
		LeanTween.cancel(View.storeTab[0].tabObj);
		View.storeTab[0].tabTransform.localScale = Vector3.one;
		LeanTween.cancel(View.storeTab[1].tabObj);
		View.storeTab[1].tabTransform.localScale = Vector3.one;
		LeanTween.cancel(View.storeTab[2].tabObj);
		View.storeTab[2].tabTransform.localScale = Vector3.one;
		// Same three-item test as Init, which also adds the scroll listener.
		if (TechMgr.Datastore.GameDb.holdFruitCount + TechMgr.Datastore.GameDb.holdKnifeCount + TechMgr.Datastore.GameDb.holdWallCount <= 3) {
			LeanTween.alpha(View.dialogBox.GetComponent<RectTransform>(), 0f, 0.1f);
			LeanTween.textAlpha(View.dialogText.GetComponent<RectTransform>(), 0f, 0.1f);
		}
		// Every worm delayed call is tied to wormFreeCoinBtn, so this one cancel stops them all.
		StopCoroutine("WormAnimation");
		LeanTween.cancel(View.wormFreeCoinBtn);
		for (int i = 0;i < View.wormList.Count; i++)
			View.wormList[i].SetActive(false);
	}
	/// <summary>
	/// Only button index 1 leads on to the video.
	/// </summary>
	public void OnAlertDismissedDelegate(int buttonIndex)
	{
		if (buttonIndex == 1) 
			ShowAdVideo();
	}
	public void ShowAdVideo()
	{
		// In the editor the reward is granted straight away, with an empty string and 0.
		if (OGPlatform.IsEditor)
			GameScene.model.OnVideoRewarded(string.Empty, 0);
		else {
			if (TechMgr.Ad.HasVideo()) 
				TechMgr.Ad.ShowVideo();
			else 
				TechMgr.NativeHelper.ShowAlert("Failed to load video", "Failed to load video.\nPlease check your network coonection.", "Okay", null);
		}
	}
	/// <summary>
	/// Needs at least six worm frames (indices 0 to 5).
	/// </summary>
	IEnumerator WormAnimation()
	{
		View.wormFreeCoinBtn.SetActive(true);
		View.wormList[0].SetActive(true);
		for (int i = 1; i < View.wormList.Count; i++)
			View.wormList[i].SetActive(false);
		// Frames 0, 1, 2 and 3 follow after 0.1, 0.1 and 0.2 s. Three seconds after the first step
		// a loop begins: 4, then 5 after 0.1 s, 4 after 1 s and 3 after 0.1 s, repeating.
		LeanTween.delayedCall(View.wormFreeCoinBtn, 0.1f, () => {
			View.wormList[0].SetActive(false);
			View.wormList[1].SetActive(true);
			LeanTween.delayedCall(View.wormFreeCoinBtn, 0.1f, () => {
				View.wormList[1].SetActive(false);
				View.wormList[2].SetActive(true);
				LeanTween.delayedCall(View.wormFreeCoinBtn, 0.2f, () => { 
					View.wormList[2].SetActive(false);
					View.wormList[3].SetActive(true);
				});
			});
			LeanTween.delayedCall(View.wormFreeCoinBtn, 3f, () => {
				View.wormList[3].SetActive(false);
				View.wormList[4].SetActive(true);
				LeanTween.delayedCall(View.wormFreeCoinBtn, 0.1f, () => {
					View.wormList[4].SetActive(false);
					View.wormList[5].SetActive(true);
					LeanTween.delayedCall(View.wormFreeCoinBtn, 1f, () => {
						View.wormList[5].SetActive(false);
						View.wormList[4].SetActive(true);
						LeanTween.delayedCall(View.wormFreeCoinBtn, 0.1f, () => {
							View.wormList[4].SetActive(false);
							View.wormList[3].SetActive(true);
						});
					});
				});
			}).setLoopPingPong(-1);
		});
		// Waits for an outside signal, resetting the flag so the next run waits again. Then it
		// plays frames 1 and 0 in reverse and hides the button, keeping the screen locked until
		// the end.
		yield return new WaitUntil(() => GameStatus.canEndWormAnimation);
		Scenes.ScreenLock(true);
		GameStatus.canEndWormAnimation = false;
		LeanTween.cancel(View.wormFreeCoinBtn);
		for (int i = 0;i < View.wormList.Count; i++)
			View.wormList[i].SetActive(false);
		View.wormList[1].SetActive(true);
		LeanTween.delayedCall(View.wormFreeCoinBtn, 0.5f, () => {
			View.wormList[1].SetActive(false);
			View.wormList[0].SetActive(true);
			LeanTween.delayedCall(View.wormFreeCoinBtn, 0.25f, () => { 
				View.wormList[0].SetActive(false);
				View.wormFreeCoinBtn.SetActive(false);
				Scenes.ScreenLock(false);
			});
		});
	}
	#endregion
}
