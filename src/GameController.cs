/*
 * Handles UI input during play. A screen tap either closes the open menu, restarts a failed stage,
 * or fires the player's knife; the other handlers start reward videos, collect tip coins and play
 * short LeanTween feedback. State lives in static game-status flags and the shared game database,
 * so each handler reads and changes values that other scripts also use.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    private float firstY = 0f, lastY = 0f;
    private bool robotChecked;

    public void TapScreen()
    {
        // The analytics confirmation is sent only on the first tap this component receives.
        if (!robotChecked)
        {
            TechMgr.AnalyticsServer.ConfirmImNotRobot ();
            robotChecked = true;
        }
        
        // menuImg[1] active means the menu is open, so the tap closes it, with input locked until
        // the slide finishes.
        if (Menu.instance.menuImg[1].activeSelf)
        {
            Scenes.ScreenLock(true);
            // While menuImg[1] is active, the target depends on menuImg[0]: 450 when it is
            // inactive, 0 when both are active.
            LeanTween.moveX(Menu.instance.menuRect, Menu.instance.menuImg[0].activeSelf ? 0f : 450f, 0.5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(()=> Scenes.ScreenLock(false));
            Menu.instance.menuImg[0].SetActive(true);
            Menu.instance.menuImg[1].SetActive(false);
        }
        else
        {
            if (GameStatus.isFail)
            {
                // Store and coin display are shown only when highestStageOrderStay is above zero.
                if (TechMgr.Datastore.GameDb.highestStageOrderStay > 0) 
                { 
                    GameScene.instance.StoreCanvas.gameObject.SetActive (true); 
                    GameScene.view.coinTextGroup.SetActive (true); 
                }
                // Resets the target's scale to one and lowers it by fixFailY before restarting the
                // stage with false.
                GameScene.view.targetGroup.self.transform.localScale = Vector2.one;
                GameScene.view.targetGroup.self.transform.localPosition = new Vector2(GameScene.view.targetGroup.self.transform.localPosition.x, GameScene.view.targetGroup.self.transform.localPosition.y - GameModel.fixFailY);
                GameScene.model.StartCoroutine ("StageChangeIE", false);
            }
            else
            {
                // With no knives left the tap does nothing.
                if (GameStatus.nowKnifeLeft > 0)
                {
                    GameStatus.canJudge = true;
                    GameScene.view.playerKnife.SetActive(true);
                    GameScene.view.playerKnifeStaticShadow.SetActive(true);
                    // canShot is cleared first, so later taps cannot restart Shot until something
                    // sets it again. Shot is stopped before starting so only one instance runs.
                    if (GameStatus.canShot)
                    {
                        GameStatus.canShot = false;
                        GameScene.main.StopCoroutine ("Shot");
                        GameScene.main.StartCoroutine ("Shot");
                    }
                }
            }
        }
        
    }

    public void OnReviveYesBtnDown()
    {
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
        GameStatus.videoRewardType = "Revive";
        // In the editor the reward handler is called at once with an empty string and zero instead
        // of showing a video.
        if (OGPlatform.IsEditor)
            GameScene.model.OnVideoRewarded (string.Empty, 0);
        else
        {
            if (TechMgr.Ad.HasVideo())
                TechMgr.Ad.ShowVideo();
            else
            {
                TechMgr.NativeHelper.ShowAlert("Failed to load video", "Failed to load video.\nPlease check your network coonection.", "Okay", null);
            }
        }
        // Marked even when no video could be shown. The list must hold at least one session, or
        // the Count - 1 index throws.
        TechMgr.Datastore.GameDb.reviveSessionList[TechMgr.Datastore.GameDb.reviveSessionList.Count - 1].isRevive = true;
    }

    public void OnReviveNoBtnDown()
    {
        
    }

    public void OnIntroOkBtnDown()
    {
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
        // Dips the button 20 units and back once within 0.1 seconds as press feedback.
        LeanTween.moveLocalY(GameScene.view.introGroup.okButton, GameScene.view.introGroup.okButton.transform.localPosition.y - 20f, 0.1f).setLoopPingPong(1);
        GameStatus.canSkipIntro = true;
        
    }

    public void OnShareConfirmBtnDown()
    {
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
        GameScene.model.StartCoroutine("ScreenShotAndShare");
    }

    public void OnShareCancelBtnDown()
    {
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
        GameScene.model.canCloseSharePanel = true;
    }

    public void OnTipPointerDown()
    {
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
        if (GameStatus.canSkipTip)
            GameModel.isSkipTip = true;
    }

    public void OnTipCoinPointerDown()
    {
        // On the last remaining coin (count exactly 1), the button's running tweens are cancelled
        // before the coin is spent.
        if (TechMgr.Datastore.GameDb.tipCoinLeftList[GameStatus.nowTipOrder] == 1) 
            LeanTween.cancel(GameView.tipCoinBtnObj);

        if (TechMgr.Datastore.GameDb.tipCoinLeftList[GameStatus.nowTipOrder] > 0)
        {
            // Example: 3 coins left becomes 2, and the latest tip session's coinEarn rises by one.
            TechMgr.Datastore.GameDb.tipCoinLeftList[GameStatus.nowTipOrder]--;
            TechMgr.Datastore.GameDb.tipSessionList[TechMgr.Datastore.GameDb.tipSessionList.Count - 1].coinEarn++;
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.CoinGet);
            GameObject coinObj = GameView.tipCoinBtnObj.transform.GetChild(0).gameObject;
            coinObj.SetActive(true);
            // Reparented out of the button so the coin flies on its own, and the button's next
            // child becomes GetChild(0) on the next tap.
            coinObj.transform.SetParent(GameScene.view.tempGroup.transform);

            LeanTween.moveY(GameView.tipCoinBtnObj, GameView.tipCoinBtnObj.transform.position.y - 0.1f, 0.05f).setLoopPingPong(1);
            LeanTween.scale(GameView.tipCoinBtnObj, new Vector3(0.9f, 0.9f, 1f), 0.05f).setLoopPingPong(1);

            LeanTween.move(coinObj, GameScene.view.coinImgTrans.position, 0.5f).setEase(LeanTweenType.easeOutExpo);
            // Both axes use the x scale, so the coin shrinks uniformly to 40% of its width.
            LeanTween.scale(coinObj, new Vector3(coinObj.transform.localScale.x * 0.4f, coinObj.transform.localScale.x * 0.4f, 1f), 0.4f).setEase(LeanTweenType.easeOutExpo);
            // The hold and earned counters rise only when the 0.5 second fade ends, not at the
            // tap.
            LeanTween.alpha(coinObj.GetComponent<RectTransform>(), 0f, 0.5f).setEase(LeanTweenType.easeInSine).setOnComplete(() => 
            {
                coinObj.SetActive(false);
                GameScene.model.coinHoldCount++;
                TechMgr.Datastore.GameDb.coinEarnedCount++;
            });
        }
        else
        {
            // With no coins left, the button is disabled and hidden.
            GameView.tipCoinBtnObj.GetComponent<Button>().interactable = false;
            GameView.tipCoinBtnObj.SetActive(false);
        }
    }

    public void OnReviveAnimationPointerDown()
    {
        // Each tap advances the revive animation one step.
        GameScene.model.reviveAnimationOrder++;
    }

    public void OnWormYesBtnDown()
    {
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
        Scenes.ScreenLock(true);
        LeanTween.cancel(GameScene.view.wormDialogPanel.worm);
        GameScene.view.wormDialogPanel.worm_Face0.SetActive(false);
        GameScene.view.wormDialogPanel.worm_Face1.SetActive(true);
        // Saved so the heart can be put back after the animation.
        Vector3 tmpV3 = GameScene.view.wormDialogPanel.heart.transform.position;
        GameScene.view.wormDialogPanel.heart.GetComponent<Image>().color = Color.white;
        // Timeline: move 0.25 s, wait 0.25 s, then fade 1.25 s, ending at 1.75 s, which the
        // delayedCall below matches. Scaling to one runs for 1.5 s alongside.
        LeanTween.move(GameScene.view.wormDialogPanel.heart, new Vector3(0f,2f,0f), 0.25f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.delayedCall(0.25f, () =>
            {
                LeanTween.alpha(GameScene.view.wormDialogPanel.heart.GetComponent<RectTransform>(), 0f, 1.25f);
            });   
        });
        LeanTween.scale(GameScene.view.wormDialogPanel.heart, Vector3.one, 1.5f).setEase(LeanTweenType.easeOutQuad);
        // Input stays locked until the ad is requested. The heart is then hidden by zero scale and
        // returned to its saved position for reuse.
        LeanTween.delayedCall(1.75f, () =>
        {
            GameStatus.videoRewardType = "Coin";
            Scenes.ScreenLock(false);
            GameScene.storeModel.ShowAdVideo();
            GameScene.view.wormDialogPanel.heart.transform.localScale = Vector3.zero;
            GameScene.view.wormDialogPanel.heart.transform.position = tmpV3;
        });
    }

    public void OnWormNoBtnDown()
    {
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
        GameScene.view.wormDialogPanel.self.SetActive(false);
        // Declining leaves the free-coin offer available from the store view.
        GameScene.storeView.wormFreeCoinBtn.SetActive(true);
        LeanTween.cancel(GameScene.view.wormDialogPanel.worm);
    }
}
