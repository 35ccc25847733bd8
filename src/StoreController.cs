using UnityEngine;

public enum NowStoreTag { Fruit, Knife, Wall }

/// <summary>
/// The store's controls, on the store canvas beside StoreView and StoreModel. Frame numbers are
/// the store's (1 and up), one more than the game's fruit, knife and wall orders.
/// </summary>
public class StoreController : MonoBehaviour
{
	StoreModel Model { get { return GameScene.storeModel; } }
	StoreView View { get { return GameScene.storeView; } }
	StoreView.FrameList ClickedFrame { get { return Model.nowFrameList[Model.clickedNowFrameOrder]; } }
	StoreSession Session { get { return TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count - 1]; } }

	public void OnEnterBtnDown()
	{
		if (Model.canOpenStore) {
			Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
			// OpenStore releases the lock when its slide ends.
			Scenes.ScreenLock(true);
			Model.OpenStore(0);
		}
	}

	/// <summary>
	/// order: 0 fruit, 1 knife, 2 wall. The new tag leaves the tab it marks once that tab is seen.
	/// </summary>
	public void OnTabBtnDown(int order)
	{
		if (Model.nowTag == (NowStoreTag)order)
			return;
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
		Model.nowTag = (NowStoreTag)order;
		View.fruitPanel.SetActive(order == 0);
		View.knifePanel.SetActive(order == 1);
		View.wallPanel.SetActive(order == 2);
		View.scrollView.content = order == 0 ? View.fruitPanelRT : order == 1 ? View.knifePanelRT : View.wallPanelRT;
		for (int i = 0; i < View.storeTab.Length; i++) {
			View.storeTab[i].baseObj.SetActive(i == order);
			View.storeTab[i].tagText.color = i == order ? View.selectTabColor : Color.white;
		}
		if (order > 0 && !Model.isStoreTagActived[order - 1]) {
			if (View.newTag != null && (order == 1 || Model.isStoreTagActived[0]))
				View.newTag.SetActive(false);
			Model.isStoreTagActived[order - 1] = true;
		}
		Session.isChangedTag = true;
		// The tab opens on its selected frame, where SwitchTick needs the select frame to be.
		Model.clickedNowFrameOrder = Model.selectedNowFrame;
		Model.SelectFrameSwitch(ClickedFrame.self.transform);
		Model.SelectAnimation(ClickedFrame.self.transform);
		Model.SwitchTick();
		Model.HideBtn();
	}

	public void OnFrameDown(int order)
	{
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
		Model.clickedNowFrameOrder = order;
		Model.SelectFrameSwitch(ClickedFrame.self.transform);
		Model.SelectAnimation(ClickedFrame.self.transform);
		ShowFrameBtn();
	}

	/// <summary>
	/// A locked frame offers buy, an owned one select, the selected one nothing.
	/// </summary>
	void ShowFrameBtn()
	{
		if (!ClickedFrame.isSold)
			Model.ShowBuyBtn();
		else if (Model.clickedNowFrameOrder != Model.selectedNowFrame)
			Model.ShowSelectBtn();
		else
			Model.HideBtn();
	}

	/// <summary>
	/// With too few coins the phone offers a video; its Yes (button 1) pays VideoRewarded_Coin.
	/// </summary>
	public void OnBuyBtnDown()
	{
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
		GameDb db = TechMgr.Datastore.GameDb;
		StoreView.FrameList frame = ClickedFrame;
		int order = Model.clickedNowFrameOrder;
		if (frame.isSold)
			return;
		if (db.coinHoldCount >= frame.price) {
			db.itemAnalyticsList.Add(new ItemAnalytics {
				itemType = Model.nowTag.ToString(),
				sku = frame.sku,
				price = frame.price,
				unlockOnAppTime = TechMgr.Stats.AccumAppTimeInSeconds,
				unlockOnStageOrder = db.nowStageOrder,
				unlockOnCoinBalanceBefore = db.coinHoldCount,
				unlockOnStoreSessionNum = db.storeSessionList.Count
			});
			// The price leaves the locked list first, so the badge counts what is still locked.
			Model.lockedItemPriceList.Remove(frame.price);
			GameScene.model.coinHoldCount -= frame.price;
			frame.isSold = true;
			switch (Model.nowTag) {
				case NowStoreTag.Fruit:
					db.isSoldFruitFrame[order] = true;
					db.holdFruitCount++;
					db.fruitUnlockCount++;
					db.fruitFrameDataList[order].itemAnalyticsOrder = db.itemAnalyticsList.Count - 1;
					Model.unlockedFruitFrameIndex.Add(order);
					Session.fruitFrame_BuyOrderList.Add(order);
					Session.fruitFrame_BuySkuList.Add(frame.sku);
					frame.itemObj.name = frame.sku;
					View.itemNameText.text = frame.sku;
					break;
				case NowStoreTag.Knife:
					db.isSoldKnifeFrame[order] = true;
					db.holdKnifeCount++;
					db.knifeUnlockCount++;
					db.knifeFrameDataList[order].itemAnalyticsOrder = db.itemAnalyticsList.Count - 1;
					Model.unlockedKnifeFrameIndex.Add(order);
					Session.knifeFrame_BuyOrderList.Add(order);
					Session.knifeFrame_BuySkuList.Add(frame.sku);
					break;
				case NowStoreTag.Wall:
					db.isSoldWallFrame[order] = true;
					db.holdWallCount++;
					db.wallUnlockCount++;
					db.wallFrameDataList[order].itemAnalyticsOrder = db.itemAnalyticsList.Count - 1;
					Model.unlockedWallFrameIndex.Add(order);
					Session.wallFrame_BuyOrderList.Add(order);
					Session.wallFrame_BuySkuList.Add(frame.sku);
					break;
			}
			Model.SetSoldFrame(frame);
			Model.HideBtn();
			Model.StartCoroutine("ShowNewItem", frame);
		} else {
			db.notEnoughCoinSessionList.Add(new NotEnoughCoinSession {
				onAppTime = TechMgr.Stats.AccumAppTimeInSeconds,
				onStageTime = db.stageDataList[db.nowStageOrder].stageTimer,
				onStageOrder = db.nowStageOrder
			});
			GameStatus.videoRewardType = "Coin";
			TechMgr.NativeHelper.ShowAlert("Not enough coins", "Watch a video to get " + OGTuner.globalParam.videoFreeCoin + " free coins?", "No", "Yes", (int buttonIndex) => {
				db.notEnoughCoinSessionList[db.notEnoughCoinSessionList.Count - 1].isSelectYes = buttonIndex == 1;
				Model.OnAlertDismissedDelegate(buttonIndex);
			});
		}
	}

	public void OnSelectBtnDown()
	{
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
		int order = Model.clickedNowFrameOrder;
		if (!ClickedFrame.isSold)
			return;
		Model.selectedNowFrame = order;
		Model.SwitchTick();
		Model.HideBtn();
		switch (Model.nowTag) {
			case NowStoreTag.Fruit:
				Session.fruitFrame_ChangeOrder = order;
				Session.fruitFrame_ChangeSku = ClickedFrame.sku;
				break;
			case NowStoreTag.Knife:
				Session.knifeFrame_ChangeOrder = order;
				Session.knifeFrame_ChangeSku = ClickedFrame.sku;
				break;
			case NowStoreTag.Wall:
				Session.wallFrame_ChangeOrder = order;
				Session.wallFrame_ChangeSku = ClickedFrame.sku;
				break;
		}
	}

	/// <summary>
	/// CloseStore hands the selected fruit, knife and wall to the game.
	/// </summary>
	public void OnExitBtnDown()
	{
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
		Model.StartCoroutine("CloseStore");
	}

	/// <summary>
	/// The worm's dialog; GameController's worm Yes and No answer it and bring the button back.
	/// </summary>
	public void OnWormFreeCoinBtnDown()
	{
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
		GameView.WormDialogPanel worm = GameScene.view.wormDialogPanel;
		View.wormFreeCoinBtn.SetActive(false);
		worm.self.SetActive(true);
		worm.worm_Face0.SetActive(true);
		worm.worm_Face1.SetActive(false);
		LeanTween.rotateZ(worm.worm, 10f, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
		TechMgr.Datastore.GameDb.wormSession.Add(new WormSession {
			showOnAppTime = TechMgr.Stats.AccumAppTimeInSeconds,
			showOnStoreSession = TechMgr.Datastore.GameDb.storeSessionList.Count,
			isTapped = true
		});
	}

	/// <summary>
	/// Only added while three items or fewer are held: the first scroll hides the store's hint.
	/// </summary>
	public void OnScrollValueChange(Vector2 value)
	{
		if (!Model.isDialogBoxHiding) {
			Model.isDialogBoxHiding = true;
			LeanTween.alpha(View.dialogBox.GetComponent<RectTransform>(), 0f, 0.1f);
			LeanTween.textAlpha(View.dialogText.GetComponent<RectTransform>(), 0f, 0.1f);
		}
	}
}
