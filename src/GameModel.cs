/*
 * Runs the stage loop of a knife-throwing game. It builds each stage's target, static knives,
 * coins and shadows from OGTuner.stageParam, then runs the success, fail, revive, tip, intro,
 * share and coin-reward sequences as Unity coroutines animated with LeanTween. Init hooks the
 * TechMgr.Ad video events and starts StageChangeIE(false) and the per-second TimerPerSecond loop.
 * Success ends by starting StageChangeIE(true), and Fail can chain into ShowRevivePanel, which a
 * rewarded video interrupts through OnVideoRewarded. Coroutines are started and stopped by string
 * name, so those strings must match the method names. Progress, coins, per-stage fail counts and
 * session logs live in TechMgr.Datastore.GameDb, while shared flags live in the static GameStatus
 * and GameScene, which also supplies the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameModel : MonoBehaviour
{
    /// <summary>
    /// The two knives in a losing collision. Fail tints both with failGrayMaterial, and
    /// VideoRewarded_Revive destroys whichever has the higher knifePokeOrder. Both slots must be
    /// filled before Fail runs, because it indexes 0 and 1 directly.
    /// </summary>
    public GameObject[] touchPlayer = new GameObject[2];
    /// <summary>
    /// Upward distance, in local units, that the target group moves during the fail zoom. It is
    /// static, so every instance shares one value.
    /// </summary>
    public static int fixFailY = 200;

    /// <summary>
    /// Static knives spawned for the current stage by SetStageStaticObj. StageChangeIE clears the
    /// list, but the GameObjects themselves are removed by the sweep over rotateTransform's
    /// children, not through this list.
    /// </summary>
    public List<GameObject> newKnife = new List<GameObject>();
    /// <summary>
    /// The last badge number shown on the store notice. The coinHoldCount setter animates and
    /// rewrites the badge text only when the newly computed count differs from it. TimerPerSecond
    /// also uses it to pick a noticeTimer bucket.
    /// </summary>
    private int noticeCount;
    /// <summary>
    /// Static latch that ShowTip waits on. It is reset to false before and after the wait, so an
    /// earlier true cannot skip the next tip.
    /// </summary>
    public static bool isSkipTip;
    /// <summary>
    /// Set by DirectSetFruit when the fruit order really changes. StageChangeIE runs SwitchFruit
    /// while it is true, and SwitchFruit clears it as its first step.
    /// </summary>
    public static bool isFruitChange;
    /// <summary>
    /// Count of risky throws in a row, shown by ShowRiskyText as "Risky x N!". Fail and the video
    /// revive both zero it.
    /// </summary>
    public int riskyCount;
    /// <summary>
    /// Coins spawned for the current stage, in creation order. CoinScale walks them in this order,
    /// so index 0 is the first coin to fly back and its scale sets the size for all of them.
    /// </summary>
    private List<Coin> newCoin = new List<Coin>();
    /// <summary>
    /// Offsets from a static knife to its coin stack. One is used for stages below
    /// globalParam.coinHardStartStage and the other from that stage on. SetStageStaticObj shows how
    /// each y value is applied.
    /// </summary>
    private Vector2 coinEasyPos = new Vector2(100, -170), coinHardPos = new Vector2(56, -40);
    /// <summary>
    /// Pairs a spawned coin with its cached Transform. During CoinScale, _position holds the local
    /// position the coin must return to.
    /// </summary>
    private class Coin
    {
        public GameObject obj;
        public Transform _transform;
        public Vector3 _position;
    }
    private GameObject mask;
    /// <summary>
    /// Alternates the save and upload work in StageChangeIE. From -1, the first stage change with
    /// no menu open only moves it to 0. The next one saves GameDb to disk and moves it to 1, and
    /// the one after posts analytics and resets it to 0, so saves and uploads take turns from then
    /// on.
    /// </summary>
    public int canSaveDB = -1;
    /// <summary>
    /// Slot count around the target, floor(targetSize * 18): 9 at size 0.5, 18 at size 1 and 36 at
    /// size 2.
    /// </summary>
    private int maxPlayer;
    /// <summary>
    /// Start pose of the "Risky" popup, also restored as its hidden pose on each stage change and
    /// by Init.
    /// </summary>
    private Vector2 closeObjVector3 = new Vector3(0, 300, 0);
    /// <summary>
    /// Start and peak scales for the share button pop in TakePhoto and AskForShare.
    /// </summary>
    private Vector3 zeroDotZeroOneV3 = new Vector3(0.01f, 0.01f, 1f), oneDotTwoV3 = new Vector3(1.2f, 1.2f, 1f);
    private Vector2 targetGroupVector2 = new Vector2(1.2f, 1.2f);
    /// <summary>
    /// Timing and layout values for the ten-bar success sweep in Success. Bars grow upward from
    /// pivot (0.1, 0) at y 320 and rise to 370. They then switch to pivot (0.5, 1), shift 50 up,
    /// and shrink to zero while moving to 420.
    /// </summary>
    private float effectTime = 0.1f;
    private Vector2 effectInVector2_0 = new Vector2(0.1f, 0f), effectInVector2_1 = new Vector2(0f, 320f), effectInVector2_2 = new Vector2(0.5f, 1f);
    /// <summary>
    /// True while the risky popup is on screen. A new risky hit during that time starts from a
    /// smaller, closer pose instead of from closeObjVector3, and the fade's completion clears the
    /// flag.
    /// </summary>
    public bool isTextShowing;
    public GameObject lastUsedKnife;
    /// <summary>
    /// Shadow clones made by SetKnifeShadow for the current stage. StageChangeIE replaces it with a
    /// new list on each build.
    /// </summary>
    public List<GameObject> newShadow;
    /// <summary>
    /// Index of the next static knife in newKnife. SetStageStaticObj uses it to place coins beside
    /// the knife it just spawned and to finish that knife, then increments it. StageChangeIE zeroes
    /// it with each build so it keeps matching the list index. It is static and shared by all
    /// instances.
    /// </summary>
    public static int newKnifeCounter;
    /// <summary>
    /// Coins spawned so far in this stage build. SetStageStaticObj stops spawning once it reaches
    /// the stage's saved coinLeft, so coins already collected are not spawned again.
    /// </summary>
    private int newCoinCounter;
    /// <summary>
    /// Which fail sticker (0 to 3) is in play. Fail picks it at random, StickerEnter animates it
    /// and InitSticker resets whichever one was last picked.
    /// </summary>
    private int nowStickerNumber = 1;
    /// <summary>
    /// Stage text colour saved by ShowWarning, so the text can be set to alpha 0 while the warning
    /// shows.
    /// </summary>
    private Color stageTextColor;
    /// <summary>
    /// Set true by ScreenShotAndShare once the share call has been made. AskForShare waits on it
    /// and sets it back to false after closing the panel.
    /// </summary>
    public bool canCloseSharePanel;
    /// <summary>
    /// Copy of the target group shown on the share photo. TakePhoto creates it and AskForShare
    /// destroys it.
    /// </summary>
    private GameObject fruitCloneObj;
    /// <summary>
    /// Ends the wait in ShowRevivePanel. RevivePanel_EatFruitAnimation sets it when its countdown
    /// finishes, and ShowRevivePanel resets it.
    /// </summary>
    public bool canRevivePass;
    /// <summary>
    /// Step counter for the revive countdown. Each delayed call bumps it, and the coroutine waits
    /// for it to pass the next step. ShowRevivePanel reads it to learn how many masks were already
    /// reached.
    /// </summary>
    public int reviveAnimationOrder;
    /// <summary>
    /// True while GetCoin is draining the queue. VideoRewarded_Coin checks it so a second GetCoin
    /// is not started from its several fade callbacks.
    /// </summary>
    public bool isGettingCoin;
    /// <summary>
    /// Coins waiting to be credited. GetCoin takes one per tick until the count reaches zero.
    /// ScreenShotAndShare adds to it, while VideoRewarded_Coin replaces it.
    /// </summary>
    public int getCoinWaitCount;
    #region View
    /// <summary>
    /// Store badge sizes and pop scales. The badge is 114 wide for a one-digit count and 214 wide
    /// from 10 up, and its shadow pops slightly less than the badge.
    /// </summary>
    private Vector2 _noticeSize1 = new Vector2(114, 114), _noticeSize2 = new Vector2(214, 114);
    private Vector3 _noticeScale = new Vector3(1.2f, 1.2f, 1), _noticeShadowScale = new Vector3(1.1f, 1.1f, 1);
    /// <summary>
    /// Routes through the static GameScene.view, so every GameModel reads and writes the same view
    /// object.
    /// </summary>
    private GameView view { get { return GameScene.view; } set { GameScene.view = value; } }
    /// <summary>
    /// Reading returns the stored coin count. Writing also refreshes the coin label and the store
    /// notice badge, then stores the value. The store must come last, because the increase check
    /// inside compares the still-old stored count with the new value, so the badge pops only when
    /// coins grow.
    /// </summary>
    public int coinHoldCount
    {
        get { return TechMgr.Datastore.GameDb.coinHoldCount; }
        set
        {
            view.coinText.text = value.ToString();
            // Number of locked items the new total could buy one after another in list order; see
            // NoticeCount.
            int counter = NoticeCount(value);
            // The badge shows when at least one item is affordable, unless all three collections
            // are complete: 14 or more fruits, 30 or more knives and 15 or more walls held.
            if (counter >= 1 && !(TechMgr.Datastore.GameDb.holdFruitCount >= 14 && TechMgr.Datastore.GameDb.holdKnifeCount >= 30 && TechMgr.Datastore.GameDb.holdWallCount >= 15))
            {
                GameScene.storeView.noticeObj.SetActive(true);
                GameScene.storeView.noticeShadowObj.SetActive(true);
                // A one-digit count fits the square badge, and from 10 up the wider size is used.
                // The shadow then copies whichever size was chosen.
                if (counter < 10)
                {
                    GameScene.storeView.noticeRT.sizeDelta = _noticeSize1;
                }
                else
                {
                    GameScene.storeView.noticeRT.sizeDelta = _noticeSize2;
                }
                GameScene.storeView.noticeShadowRT.sizeDelta = GameScene.storeView.noticeRT.sizeDelta;
                // Skips the pop and the text update when the affordable count is unchanged, for
                // example a coin gain that still buys the same number of items.
                if (noticeCount != counter)
                {
                    noticeCount = counter;
                    // Pops only on a gain, because the stored count still holds the old value
                    // here. The badge and its shadow move up and to the right by 50 and 25 units
                    // and grow. They hold for 0.6 s, then slide back and shrink to 0.7.
                    if (TechMgr.Datastore.GameDb.coinHoldCount < value)
                    {
                        LeanTween.moveLocal(GameScene.storeView.noticeObj, new Vector3(GameScene.storeView.noticeLPos.x + 50, GameScene.storeView.noticeLPos.y + 50, 0), 0.2f).setEase(LeanTweenType.easeOutSine);
                        LeanTween.moveLocal(GameScene.storeView.noticeShadowObj, new Vector3(GameScene.storeView.noticeShadowLPos.x + 25, GameScene.storeView.noticeShadowLPos.y + 25, 0), 0.2f).setEase(LeanTweenType.easeOutSine);
                        LeanTween.scale(GameScene.storeView.noticeObj, _noticeScale, 0.2f).setEase(LeanTweenType.easeOutSine);
                        LeanTween.scale(GameScene.storeView.noticeShadowObj, _noticeShadowScale, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
                        {
                            LeanTween.delayedCall(GameScene.storeView.noticeRT.gameObject, 0.6f, () =>
                            {
                                LeanTween.moveLocal(GameScene.storeView.noticeObj, GameScene.storeView.noticeLPos, 0.2f).setEase(LeanTweenType.easeInSine);
                                LeanTween.moveLocal(GameScene.storeView.noticeShadowObj, GameScene.storeView.noticeShadowLPos, 0.2f).setEase(LeanTweenType.easeInSine);
                                LeanTween.scale(GameScene.storeView.noticeObj, new Vector3(0.7f, 0.7f, 1f), 0.2f).setEase(LeanTweenType.easeInSine);
                                LeanTween.scale(GameScene.storeView.noticeShadowObj, new Vector3(0.7f, 0.7f, 1f), 0.2f).setEase(LeanTweenType.easeInSine);
                            });
                        });
                        // canOpenStore stays false for the 0.2 s of the pop, and a delayed call
                        // turns it back on.
                        GameScene.storeModel.canOpenStore = false;
                        LeanTween.delayedCall(0.2f, () =>
                        {
                            GameScene.storeModel.canOpenStore = true;
                        });
                    }
                    GameScene.storeView.noticeText.text = noticeCount.ToString();
                }
            }
            else
            {
                GameScene.storeView.noticeObj.SetActive(false);
                GameScene.storeView.noticeShadowObj.SetActive(false);
            }
            TechMgr.Datastore.GameDb.coinHoldCount = value;
        }
    }
    /// <summary>
    /// Walks lockedItemPriceList from the start, subtracting each price while the remaining coins
    /// strictly exceed it, and stops at the first price it cannot beat. Example: 250 coins with
    /// prices 100, 100, 200 gives 250→150→50, then 50 is not above 200, so the result is 2. A total
    /// exactly equal to a price does not count: 100 coins against a first price of 100 gives 0. An
    /// empty list gives 0.
    /// </summary>
    private int NoticeCount(int value)
    {
        int counter = 0;
        for (int i = 0; i < GameScene.storeModel.lockedItemPriceList.Count; i++)
        {
            if (value > GameScene.storeModel.lockedItemPriceList[i])
            {
                value -= GameScene.storeModel.lockedItemPriceList[i];
                counter++;
            }
            else
            {
                break;
            }
        }
        return counter;
    }
    private List<StageData> stageDataList
    {
        get { return TechMgr.Datastore.GameDb.stageDataList; }
        set { TechMgr.Datastore.GameDb.stageDataList = value; }
    }
    private GameView.TargetGroup targetGroup
    {
        get { return view.targetGroup; }
        set { view.targetGroup = value; }
    }
    private List<GameView.KnifeSet> knifeSetList
    {
        get { return view.knifeSetList; }
        set { view.knifeSetList = value; }
    }
    /// <summary>
    /// Zero-based stage index stored in GameDb. The label shows it plus one, so index 0 reads "1".
    /// Raising it past highestStageOrderStay moves that mark up too, while lowering it leaves the
    /// mark alone.
    /// </summary>
    public int nowStageOrder
    {
        get { return TechMgr.Datastore.GameDb.nowStageOrder; }
        set
        {
            TechMgr.Datastore.GameDb.nowStageOrder = value;
            view.stageNumberText.text = (value + 1).ToString();
            if (value > TechMgr.Datastore.GameDb.highestStageOrderStay)
            {
                TechMgr.Datastore.GameDb.highestStageOrderStay = value;
            }
        }
    }
    private GameView.ClockGroup clockGroup
    {
        get { return view.clockGroup; }
        set { view.clockGroup = value; }
    }
    /// <summary>
    /// Per-stage fail counter in GameDb, looked up by nowStageOrder at the moment of reading. After
    /// StageChangeIE advances the stage, it refers to the new stage.
    /// </summary>
    private int failCount
    {
        get { return TechMgr.Datastore.GameDb.stageDataList[nowStageOrder].failCount; }
        set { TechMgr.Datastore.GameDb.stageDataList[nowStageOrder].failCount = value; }
    }
    #endregion       
    #region Scene
    /// <summary>
    /// Sets up play once the view exists. It hooks the ad events, restores the stage index, fills
    /// missing coin and tip data, then starts StageChangeIE(false) and the per-second timer.
    /// </summary>
    public void Init()
    {
        // Removing each handler before adding it keeps a single subscription even if Init runs
        // more than once.
        TechMgr.Ad.OnVideoClosed -= GameScene.model.OnVideoClosed;
        TechMgr.Ad.OnVideoClosed += GameScene.model.OnVideoClosed;
        TechMgr.Ad.OnVideoRewarded -= GameScene.model.OnVideoRewarded;
        TechMgr.Ad.OnVideoRewarded += GameScene.model.OnVideoRewarded;
        // A saved index of 0 resumes at the highest stage reached, and any other saved index
        // resumes where it was.
        if (TechMgr.Datastore.GameDb.nowStageOrder == 0)
        {
            nowStageOrder = TechMgr.Datastore.GameDb.highestStageOrderStay;
        }
        else
        {
            nowStageOrder = TechMgr.Datastore.GameDb.nowStageOrder;
        }
        // Must run before StageChangeIE, which reads coinLeft while spawning coins.
        InitCoinLeft();
        view.closeObj.transform.localPosition = closeObjVector3;
        view.closeObj.transform.localScale = Vector3.zero;
        GameStatus.nowBgColorOrder = TechMgr.Datastore.GameDb.nowBgColorOrder;
        // Init reveals the store and coin label once highestStageOrderStay is at least 1. For a
        // new player, StageChangeIE reveals them after the first clear.
        if (TechMgr.Datastore.GameDb.highestStageOrderStay >= 1)
        {
            GameScene.instance.StoreCanvas.gameObject.SetActive(true);
            view.coinTextGroup.SetActive(true);
            GameScene.storeView.InitStore();
        }
        // Started by name so it can be stopped by name. On this non-clearing path it builds the
        // stage before its first yield, so the stage objects exist when StartCoroutine returns.
        StartCoroutine("StageChangeIE", false);

        view.coinText.text = coinHoldCount.ToString();

        // First run only: one tip-coin counter per tip, 41 entries, each seeded with
        // globalParam.tipCoin. ShowTip indexes this list with stage / 10 - 1.
        if (TechMgr.Datastore.GameDb.tipCoinLeftList == null)
        {
            TechMgr.Datastore.GameDb.tipCoinLeftList = new List<int>();
            for (int i = 0; i < 41; i++)
            {
                TechMgr.Datastore.GameDb.tipCoinLeftList.Add(OGTuner.globalParam.tipCoin);
            }
        }
        // Loops without end, counting seconds of play and of open tips.
        StartCoroutine("TimerPerSecond");

        // A new player on stage 0 gets the tap tutorial 0.5 s later. It loops until Success stops
        // it.
        if (nowStageOrder <= 0 && TechMgr.Datastore.GameDb.highestStageOrderStay <= 0)
        {
            LeanTween.delayedCall(0.5f, () => StartCoroutine("Tutorial"));
        }
    }
    #endregion  
    #region Set
    /// <summary>
    /// Stores a new fruit order and flags the change so the next StageChangeIE runs SwitchFruit.
    /// Setting the order it already has changes nothing and plays no swap.
    /// </summary>
    public void DirectSetFruit(int newOrder)
    {
        if (TechMgr.Datastore.GameDb.nowFruitOrder != newOrder)
        {
            TechMgr.Datastore.GameDb.nowFruitOrder = newOrder;
            isFruitChange = true;
        }
    }
    /// <summary>
    /// Stores newOrder, then hides every knife set and shows the one picked by
    /// GameStatus.nowKnifeType and nowKnifeColor, making it the player knife. The knife sits at y =
    /// -500 - targetSize * 100 and its shadow 10 lower. With targetSize 1 that is -600 and -610, so
    /// a bigger target pushes the knife further down.
    /// </summary>
    public void DirectSetKnife(int newOrder)
    {
        TechMgr.Datastore.GameDb.nowKnifeOrder = newOrder;


        foreach (var s in knifeSetList)
        {
            foreach (var obj in s.color)
            {
                obj.SetActive(false);
            }
            s.group.SetActive(false);
        }
        knifeSetList[GameStatus.nowKnifeType].group.SetActive(true);
        knifeSetList[GameStatus.nowKnifeType].color[GameStatus.nowKnifeColor].SetActive(true);
        view.playerKnife = knifeSetList[GameStatus.nowKnifeType].color[GameStatus.nowKnifeColor];
        view.playerKnifeStaticShadow = knifeSetList[GameStatus.nowKnifeType].shadow;
        view.playerKnife.transform.localPosition = new Vector2(view.playerKnife.transform.localPosition.x, -500f - OGTuner.stageParam[nowStageOrder].targetSize * 100);
        view.playerKnifeStaticShadow.transform.localPosition = new Vector3(view.playerKnifeStaticShadow.transform.localPosition.x, -510f - OGTuner.stageParam[nowStageOrder].targetSize * 100, 1);
    }
    /// <summary>
    /// Shows one wall and picks the UI text colour from the matching wall item's isLight flag:
    /// black on light walls, white otherwise. The item list is read at newOrder + 1, one ahead of
    /// the wallObj index.
    /// </summary>
    public void DirectSetWall(int newOrder)
    {
        foreach (var o in view.wallObj)
        {
            o.SetActive(false);
        }
        if (OGTuner.globalParam.wallItemList[newOrder + 1].isLight)
        {
            view.UITextColor = Color.black;
        }
        else
        {
            view.UITextColor = Color.white;
        }
        view.wallObj[newOrder].SetActive(true);
        TechMgr.Datastore.GameDb.nowWallOrder = newOrder;
    }
    /// <summary>
    /// Clones the player's static shadow, gives it the knife's rotation and a world offset of +0.08
    /// x and -0.1 y, then moves it under shadowImgGroup; SetParent keeps its world pose.
    /// Instantiate names a copy of an object called "Knife Shadow" "Knife Shadow(Clone)". That is
    /// the name StageChangeIE matches when it clears shadows.
    /// </summary>
    public void SetKnifeShadow(GameObject knife)
    {
        newShadow.Add(Instantiate(view.playerKnifeStaticShadow, view.playerKnifeStaticShadow.transform.parent));
        newShadow[newShadow.Count - 1].transform.rotation = knife.transform.rotation;
        newShadow[newShadow.Count - 1].transform.position = new Vector3(knife.transform.position.x + 0.08f, knife.transform.position.y - 0.1f, 0);
        newShadow[newShadow.Count - 1].transform.SetParent(view.targetGroup.shadowImgGroup.transform);
    }
    /// <summary>
    /// Moves the sticker group off screen to x -800 and returns the sticker last picked to its
    /// starting state, cancelling its looping tweens. StickerEnter animates from this state, so
    /// this must run before the next StickerEnter.
    /// </summary>
    public void InitSticker()
    {
        view.stickerGroup.transform.localPosition = new Vector3(-800, view.stickerGroup.transform.localPosition.y, 0);
        view.stickerArray[1].Item[1].SetActive(false);
        view.stickerArray[1].Item[2].SetActive(false);
        view.stickerArray[1].Item[3].SetActive(false);
        foreach (var s in view.stickerArray)
        {
            s.objGroup.SetActive(false);
        }
        // Cancels the slide-in and every delayed call StickerEnter tied to the group, including
        // its endless loops.
        LeanTween.cancel(view.stickerGroup);

        switch (nowStickerNumber)
        {
            case 1:
                view.stickerArray[nowStickerNumber].objGroup.transform.rotation = Quaternion.Euler(0, 0, 90);
                break;
            case 0:
                view.stickerArray[nowStickerNumber].Item[1].SetActive(false);
                view.stickerArray[nowStickerNumber].Item[2].SetActive(false);
                view.stickerArray[nowStickerNumber].Item[3].SetActive(false);
                LeanTween.cancel(view.stickerArray[nowStickerNumber].Item[0]);
                view.stickerArray[nowStickerNumber].Item[0].transform.rotation = new Quaternion(0, 0, 0, 0);
                view.stickerArray[nowStickerNumber].Item[1].transform.localPosition = Vector3.zero;
                view.stickerArray[nowStickerNumber].Item[2].transform.localPosition = Vector3.zero;
                view.stickerArray[nowStickerNumber].Item[3].transform.localPosition = Vector3.zero;
                break;
            case 2:
                view.stickerArray[nowStickerNumber].Item[0].SetActive(true);
                view.stickerArray[nowStickerNumber].Item[1].SetActive(false);
                view.stickerArray[nowStickerNumber].Item[2].SetActive(true);
                view.stickerArray[nowStickerNumber].Item[3].SetActive(false);
                view.stickerArray[nowStickerNumber].Item[4].SetActive(false);
                view.stickerArray[nowStickerNumber].Item[1].transform.localScale = Vector3.one;
                LeanTween.cancel(view.stickerArray[nowStickerNumber].Item[4]);
                view.stickerArray[nowStickerNumber].Item[4].transform.localScale = Vector3.one;
                break;
            case 3:
                view.stickerArray[nowStickerNumber].Item[0].SetActive(true);
                view.stickerArray[nowStickerNumber].Item[1].SetActive(false);
                view.stickerArray[nowStickerNumber].Item[2].SetActive(false);
                view.stickerArray[nowStickerNumber].Item[3].SetActive(false);
                LeanTween.cancel(view.stickerArray[nowStickerNumber].Item[3]);
                view.stickerArray[nowStickerNumber].Item[3].transform.localScale = Vector3.one;
                break;
        }
    }
    #endregion
    #region Init
    /// <summary>
    /// Fills coinLeft = coinPlace * coinStack for stages still holding the -1 marker, in two
    /// blocks: 0-99 when stage 0 is unset and 100-999 when stage 100 is unset. Each block is judged
    /// by its first entry alone, so stageDataList and stageParam must hold at least 1000 entries.
    /// Example: coinPlace 2 and coinStack 3 gives 6 coins left.
    /// </summary>
    private void InitCoinLeft()
    {
        if (stageDataList[0].coinLeft == -1)
        {
            for (int i = 0; i < 100; i++)
            {
                stageDataList[i].coinLeft = OGTuner.stageParam[i].coinPlace * OGTuner.stageParam[i].coinStack;
            }
        }
        if (stageDataList[100].coinLeft == -1)
        {
            for (int i = 100; i < 1000; i++)
            {
                stageDataList[i].coinLeft = OGTuner.stageParam[i].coinPlace * OGTuner.stageParam[i].coinStack;
            }
        }
    }
    /// <summary>
    /// Spawns max static knives around the target for the current stage, each with up to coinStack
    /// coins. For each knife it turns the target to slot i's angle, loads the prefab for the
    /// current knife type and colour, then places coins and the knife. Both are reparented under
    /// rotateTransform so they turn with the target. StageChangeIE clears newKnife and zeroes
    /// newKnifeCounter first, which keeps the counter equal to the list index.
    /// </summary>
    private void SetStageStaticObj(int max)
    {
        for (int i = 0; i < max; i++)
        {
            // The prefab path uses a two-digit type followed by the colour: type 3, colour 1 loads
            // "Knife Static 031".
            newKnife.Add(Instantiate(Resources.Load("Prefabs/Knife Static/Knife Static " + GameStatus.nowKnifeType.ToString("00") + GameStatus.nowKnifeColor.ToString()) as GameObject, targetGroup.self.transform));
            // Gap stages spread knives over all maxPlayer slots; other stages spread them over
            // staticKnifeCount slots. Integer division truncates: with 27 slots (targetSize 1.5),
            // slot 1 sits at 13 degrees rather than 13.33.
            if (OGTuner.stageParam[nowStageOrder].space > 0)
            {
                targetGroup.target.transform.rotation = Quaternion.Euler(0, 0, (i * 360) / maxPlayer);
            }
            else if (OGTuner.stageParam[nowStageOrder].staticKnifeCount > 0)
            {
                targetGroup.target.transform.rotation = Quaternion.Euler(0, 0, (i * 360) / OGTuner.stageParam[nowStageOrder].staticKnifeCount);
            }
            // Stops adding coins once newCoinCounter reaches coinLeft. The count runs across all
            // knives, so the stage shows only its unclaimed coins.
            for (int j = 0; j < OGTuner.stageParam[nowStageOrder].coinStack; j++)
            {
                if (newCoinCounter < stageDataList[nowStageOrder].coinLeft)
                {
                    newCoinCounter++;
                    newCoin.Add(new Coin() { obj = Instantiate(Resources.Load("Prefabs/Coin") as GameObject, targetGroup.self.transform) });
                    newCoin[newCoin.Count - 1]._transform = newCoin[newCoin.Count - 1].obj.transform;
                    // Easy layout: x = knife x + 100 and y = knife y - (-170 + targetSize*180 +
                    // j*30). With targetSize 1, the stack goes to knife y -10, -40, -70. Hard
                    // layout: x + 56 and y = knife y - (-40 + targetSize*180) + j*30, giving -140,
                    // -110, -80, with a larger 2.1 box collider.
                    if (nowStageOrder < OGTuner.globalParam.coinHardStartStage)
                    {
                        newCoin[newCoin.Count - 1]._transform.localPosition = new Vector3(newKnife[newKnifeCounter].transform.localPosition.x + coinEasyPos.x, newKnife[newKnifeCounter].transform.localPosition.y - (coinEasyPos.y + OGTuner.stageParam[nowStageOrder].targetSize * 180 + j * 30), 0);
                    }
                    else
                    {
                        newCoin[newCoin.Count - 1]._transform.localPosition = new Vector3(newKnife[newKnifeCounter].transform.localPosition.x + coinHardPos.x, newKnife[newKnifeCounter].transform.localPosition.y - (coinHardPos.y + OGTuner.stageParam[nowStageOrder].targetSize * 180) + j * 30, 0);
                        newCoin[newCoin.Count - 1].obj.GetComponent<BoxCollider2D>().size = new Vector2(2.1f, 2.1f);
                    }
                    // SetParent keeps the world position, so the coin keeps its place relative to
                    // the target's current angle as it joins the rotating group.
                    newCoin[newCoin.Count - 1]._transform.SetParent(targetGroup.rotateTransform);
                    // With the coin intro on, coins start hidden, and CoinScale reveals them and
                    // flies them into place.
                    if (GameStatus.canShowCoinEnterAnimation)
                    {
                        newCoin[newCoin.Count - 1].obj.SetActive(false);
                    }
                }
                else
                {
                    break;
                }
            }
            // The knife sits straight below the target centre at y -178 - 173*targetSize, which is
            // -351 at size 1. It is then moved under the rotating group and made its first child.
            newKnife[newKnifeCounter].transform.localPosition = new Vector2(0, -178 - 173 * OGTuner.stageParam[nowStageOrder].targetSize);
            newKnife[newKnifeCounter].SetActive(true);
            newKnife[newKnifeCounter].transform.SetParent(targetGroup.rotateTransform);
            newKnife[newKnifeCounter].transform.SetSiblingIndex(0);
            // Copies the target's current angle to the shadow group so the new shadow lines up
            // with its knife.
            targetGroup.shadowImgGroup.transform.rotation = targetGroup.target.transform.rotation;
            SetKnifeShadow(newKnife[newKnifeCounter]);
            newKnifeCounter++;
        }
    }
    /// <summary>
    /// Cancels tweens on every child of tempGroup and destroys it. Destroy takes effect at the end
    /// of the frame, so childCount and GetChild(i) stay stable while the loop runs.
    /// </summary>
    private void ClearTmp()
    {
        for (int i = 0; i < view.tempGroup.childCount; i++)
        {
            LeanTween.cancel(view.tempGroup.GetChild(i).gameObject);
            Destroy(view.tempGroup.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// Same sweep as ClearTmp, for the coin temp group.
    /// </summary>
    private void ClearCoinTmp()
    {
        for (int i = 0; i < view.coinTempGroup.childCount; i++)
        {
            LeanTween.cancel(view.coinTempGroup.GetChild(i).gameObject);
            Destroy(view.coinTempGroup.GetChild(i).gameObject);
        }
    }
    #endregion
    #region Coroutine
    /// <summary>
    /// Tears down the current stage and builds the next one (isClearStage true), or rebuilds the
    /// same one at start or after a fail (false). It locks the screen, resets GameStatus flags,
    /// runs any share, tip, fruit-swap or intro sequence in turn, spawns knives and coins, then
    /// shows warnings and unlocks. Each sub-sequence is awaited with yield, so it finishes before
    /// the stage becomes playable.
    /// </summary>
    private IEnumerator StageChangeIE(bool isClearStage)
    {
        Scenes.ScreenLock(true);
        //Stop prev stage
        LeanTween.cancel(clockGroup.rotateObj);
        LeanTween.cancel(clockGroup.speedObj);
        // Play stays paused from here until near the end, where isPause is cleared unless the home
        // screen is showing.
        GameStatus.isPause = true;
        GameStatus.isFail = false;
        GameStatus.canJudge = false;
        GameStatus.nowKnifePoked = 0;
        ClearCoinTmp();
        ClearTmp();
        // Undoes Fail's material changes: the gray material's _GrayLevel goes back to 1 (Fail sets
        // 0) and the player knife gets its default material.
        view.grayMaterial.SetFloat("_GrayLevel", 1f);
        view.playerKnifeSpriteRenderer.material = view.defaultMaterial;
        targetGroup.self.transform.localScale = Vector2.one;
        clockGroup.rotateImg.fillAmount = 0;
        clockGroup.speedImg.fillAmount = 0;
        view.closeObj.transform.localPosition = closeObjVector3;
        view.closeObj.transform.localScale = Vector3.zero;
        TechMgr.Datastore.GameDb.nowBgColorOrder = GameStatus.nowBgColorOrder;
        view.blackBg.SetActive(false);
        clockGroup.rotateObj.SetActive(false);
        clockGroup.speedObj.SetActive(false);
        clockGroup.speedObj2.SetActive(false);
        clockGroup.fastTextObj.SetActive(false);
        clockGroup.leftTextObj.SetActive(false);
        clockGroup.rightTextObj.SetActive(false);
        // Preloads a rewarded video when no menu is open, the device has a network connection and
        // no video is ready yet.
        if (!GameStatus.isMenuShowing && Application.internetReachability != NetworkReachability.NotReachable && !TechMgr.Ad.HasVideo())
        {
            TechMgr.Ad.LoadVideo();
        }
        // canRevive is set again for each stage build, and Fail clears it when it opens the revive
        // offer.
        GameStatus.canRevive = true;
        if (isClearStage)
        {
            // After the last entry of stageParam, play wraps back to stage 0.
            if (nowStageOrder < OGTuner.stageParam.Count - 1)
            {
                nowStageOrder++;
            }
            else
            {
                nowStageOrder = 0;//循環到第一條
            }
            // Screen.width / (Screen.height / 2272) turns the screen width into canvas units for a
            // 2272-high reference. On 1080x1920 that is 1080 / 0.845 ≈ 1278. The stage label,
            // knife, shadow and counter start one screen to the right and slide in over 0.3 s
            // while the old target slides out to the left.
            view.stageTextObj.transform.localPosition = new Vector2(Screen.width / (Screen.height / 2272f), view.stageTextObj.transform.localPosition.y);
            LeanTween.moveLocalX(view.stageTextObj, 0, 0.3f).setEase(LeanTweenType.easeInOutSine);
            LeanTween.moveLocalX(targetGroup.self, targetGroup.self.transform.localPosition.x - Screen.width / (Screen.height / 2272f), 0.3f).setEase(LeanTweenType.easeInSine);
            view.playerKnife.transform.localPosition = new Vector2(view.playerKnife.transform.localPosition.x + Screen.width / (Screen.height / 2272f), view.playerKnife.transform.localPosition.y);
            LeanTween.moveLocalX(view.playerKnife, view.playerKnife.transform.localPosition.x - Screen.width / (Screen.height / 2272f), 0.3f).setEase(LeanTweenType.easeInOutSine);
            view.playerKnifeStaticShadow.transform.localPosition = new Vector3(view.playerKnifeStaticShadow.transform.localPosition.x + Screen.width / (Screen.height / 2272f), view.playerKnifeStaticShadow.transform.localPosition.y, 1);
            LeanTween.moveLocalX(view.playerKnifeStaticShadow, view.playerKnifeStaticShadow.transform.localPosition.x - Screen.width / (Screen.height / 2272f), 0.3f).setEase(LeanTweenType.easeInOutSine);
            view.leftCount.transform.localPosition = new Vector2(Screen.width / (Screen.height / 2272f), view.leftCount.transform.localPosition.y);
            LeanTween.moveLocalX(view.leftCount.gameObject, 0, 0.3f).setEase(LeanTweenType.easeInOutSine);
            yield return new WaitForSeconds(0.3f);
        }else
        {
            // Start or retry: put the fail sticker back off screen.
            InitSticker();
        }
        if (isClearStage)
        {
            // If Success took a photo, the share prompt runs to completion before anything else.
            // Without a photo, stages past 5 call ShowViralSurvey instead.
            if (GameStatus.isSharePhotoShowing)
            {
                GameStatus.isPause = false;
                GameStatus.canRotate = false;
                GameStatus.canTiming = false;
                yield return StartCoroutine("AskForShare");
            }
            else if (nowStageOrder > 5)
            {
                TechMgr.NativeHelper.ShowViralSurvey();
            }
            // Tips play when clearing into stages 10, 20 … 90. Excluding 0 and everything from 100
            // up keeps ShowTip's index stage / 10 - 1 within 0 to 8.
            if (nowStageOrder % 10 == 0 && nowStageOrder != 0 && nowStageOrder < 100)
            {
                GameStatus.isPause = false;
                GameStatus.canRotate = false;
                GameStatus.canTiming = false;
                yield return StartCoroutine("ShowTip");
            }
            // The first clear for a new player reveals the store and the coin label, then waits a
            // frame after InitStore.
            if (!GameScene.instance.StoreCanvas.gameObject.activeSelf)
            {
                GameScene.instance.StoreCanvas.gameObject.SetActive(true);
                view.coinTextGroup.SetActive(true);
                GameScene.storeView.InitStore();
                yield return WaitFor.EndOfFrame;
            }
        }
        view.playerKnife.SetActive(true);
        targetGroup.self.SetActive(true);
        view.playerKnifeStaticShadow.SetActive(true);
        view.stageTextObj.SetActive(true);
        view.stageNumber.SetActive(true);
        view.leftCount.SetActive(true);
        // A shotTimeLength of 0 in the stage data falls back to 0.2 s.
        GameStatus.nowShotTime = OGTuner.stageParam[nowStageOrder].shotTimeLength != 0 ? OGTuner.stageParam[nowStageOrder].shotTimeLength : 0.2f;
        targetGroup.self.transform.SetSiblingIndex(6);
        // A new list for each build; the old coin objects are destroyed below along with
        // rotateTransform's children.
        newCoin = new List<Coin>();
        // During the coin intro the knife and counter stay hidden until CoinScale shows them. If
        // no coins spawn, they are shown right after spawning instead.
        if (GameStatus.canShowCoinEnterAnimation)
        {
            view.leftCountText.gameObject.SetActive(false);
            view.playerKnife.transform.parent.gameObject.SetActive(false);
        }
        // Gap stages edit the tuning data in place: static knives are turned off and knifeLeft is
        // capped at space, so space 4 with knifeLeft 6 becomes 4. Later builds of the same stage
        // read the edited values.
        if (OGTuner.stageParam[nowStageOrder].space != 0)
        {
            OGTuner.stageParam[nowStageOrder].staticKnifeCount = 0;
            if (OGTuner.stageParam[nowStageOrder].knifeLeft > OGTuner.stageParam[nowStageOrder].space)
            {
                OGTuner.stageParam[nowStageOrder].knifeLeft = OGTuner.stageParam[nowStageOrder].space;
            }
        }
        GameStatus.nowKnifeLeft = OGTuner.stageParam[nowStageOrder].knifeLeft;
        // Clamps targetSize to 0.5-2 and raises a negative reverseTime to 0, both in the tuning
        // data. The size-based positions and the slot count below rely on this range.
        if (OGTuner.stageParam[nowStageOrder].targetSize > 2f)
        {
            OGTuner.stageParam[nowStageOrder].targetSize = 2f;
        }
        else if (OGTuner.stageParam[nowStageOrder].targetSize < 0.5f)
        {
            OGTuner.stageParam[nowStageOrder].targetSize = 0.5f;
        }
        if (OGTuner.stageParam[nowStageOrder].reverseTime < 0f)
        {
            OGTuner.stageParam[nowStageOrder].reverseTime = 0f;
        }
        // Destroys the previous stage's knives and coins under rotateTransform, the spawned
        // effects, and the knife shadow clones. Shadows are matched by name, so the fruit shadow
        // sprites that share shadowImgGroup stay.
        for (int i = 0; i < targetGroup.rotateTransform.childCount; i++)
        {
            Destroy(targetGroup.rotateTransform.GetChild(i).gameObject);
        }
        for (int i = 0; i < view.effectTmp.transform.childCount; i++)
        {
            Destroy(view.effectTmp.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < view.targetGroup.shadowImgGroup.transform.childCount; i++)
        {
            GameObject o = view.targetGroup.shadowImgGroup.transform.GetChild(i).gameObject;
            if (o.name == "Knife Shadow(Clone)")
            {
                Destroy(o);
            }
        }
        // Same knife and shadow placement as DirectSetKnife, now using the clamped targetSize.
        view.playerKnife.transform.localPosition = new Vector2(view.playerKnife.transform.localPosition.x, -500f - OGTuner.stageParam[nowStageOrder].targetSize * 100);
        view.playerKnifeStaticShadow.transform.localPosition = new Vector3(view.playerKnifeStaticShadow.transform.localPosition.x, -510f - OGTuner.stageParam[nowStageOrder].targetSize * 100, 1);
        // The target and its shadow group scale to targetSize, and the slot count follows from it:
        // floor(1.5 * 18) = 27.
        targetGroup.target.transform.localScale = new Vector2(OGTuner.stageParam[nowStageOrder].targetSize, OGTuner.stageParam[nowStageOrder].targetSize);
        targetGroup.shadowImgGroup.transform.localScale = new Vector2(OGTuner.stageParam[nowStageOrder].targetSize, OGTuner.stageParam[nowStageOrder].targetSize);
        newKnife.Clear();
        newKnifeCounter = 0;
        newCoinCounter = 0;
        maxPlayer = (int)Math.Floor(OGTuner.stageParam[nowStageOrder].targetSize * 18);
        newShadow = new List<GameObject>();
        // Gap stages fill every slot except space free ones: 18 slots with space 4 spawns 14
        // static knives. Other stages spawn staticKnifeCount knives, and with neither the target
        // starts empty.
        if (OGTuner.stageParam[nowStageOrder].space > 0)
        {
            SetStageStaticObj(maxPlayer - OGTuner.stageParam[nowStageOrder].space);
        }
        else if (OGTuner.stageParam[nowStageOrder].staticKnifeCount > 0)
        {
            SetStageStaticObj(OGTuner.stageParam[nowStageOrder].staticKnifeCount);
        }
        // With no coins spawned (none left or none configured), the knife and counter are shown
        // now, since CoinScale will not run.
        if (newCoin.Count <= 0)
        {
            view.leftCountText.gameObject.SetActive(true);
            view.playerKnife.transform.parent.gameObject.SetActive(true);
        }
        if (TechMgr.Datastore.GameDb.selectedFruitFrame == 0)
        {
            DirectSetFruit(-1);
        }
        if (TechMgr.Datastore.GameDb.selectedKnifeFrame == 0)
        {
            DirectSetKnife(-1);
        }
        if (TechMgr.Datastore.GameDb.selectedWallFrame == 0)
        {
            DirectSetWall(-1);
        }
        // Without the coin intro, the target starts at a random multiple of 60 degrees.
        // Random.Range(0, 5) yields 0 to 4, so the angle is 0 to 240. With the intro on, the angle
        // left by SetStageStaticObj stays.
        if (!GameStatus.canShowCoinEnterAnimation)
        {
            targetGroup.target.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 5) * 60);
            targetGroup.shadowImgGroup.transform.rotation = targetGroup.target.transform.rotation;
        }
        if (nowStageOrder <= 1)
        {
            TechMgr.Backdoor.EnableKnob();
        }
        else
        {
            TechMgr.Backdoor.DisableKnob();
        }
        // Counts one more cleared stage for each selected fruit, knife and wall frame.
        if (isClearStage)
        {
            TechMgr.Datastore.GameDb.fruitFrameDataList[TechMgr.Datastore.GameDb.selectedFruitFrame].itemUsageNumOfStages++;
            TechMgr.Datastore.GameDb.knifeFrameDataList[TechMgr.Datastore.GameDb.selectedKnifeFrame].itemUsageNumOfStages++;
            TechMgr.Datastore.GameDb.wallFrameDataList[TechMgr.Datastore.GameDb.selectedWallFrame].itemUsageNumOfStages++;
        }
        GameStatus.canShot = true;
        // Skipped while a menu is open; see canSaveDB for how saving and uploading alternate.
        if (!GameStatus.isMenuShowing)
        {
            if (canSaveDB == 1)
            {
                canSaveDB = 0;
                TechMgr.AnalyticsServer.PostDataToServer();
            }
            else
            {
                if (canSaveDB == 0)
                {
                    TechMgr.Datastore.SaveGameDbToDisk();
                }
                canSaveDB++;
            }
        }
        // A pending fruit swap replaces the slide-in. Otherwise a clear brings the new target in
        // from two screen widths to the right over 0.25 s.
        if (isFruitChange)//If Collections.Change
        {
            GameStatus.isPause = true;
            yield return StartCoroutine("SwitchFruit");
        }
        else if (isClearStage)
        {
            targetGroup.self.transform.localPosition = new Vector2(targetGroup.self.transform.localPosition.x + Screen.width / (Screen.height / 2272f) * 2, targetGroup.self.transform.localPosition.y);
            LeanTween.moveLocalX(targetGroup.self, 0, 0.25f).setEase(LeanTweenType.easeOutCubic);
            yield return new WaitForSeconds(0.1f);
            // Mechanic intros 0 to 3 play after clearing into stages 4, 7, 61 and 95, and each is
            // awaited before play resumes.
            switch (nowStageOrder)
            {
                case 4:
                    yield return StartCoroutine("ShowIntro", 0);
                    break;
                case 7:
                    yield return StartCoroutine("ShowIntro", 1);
                    break;
                case 61:
                    yield return StartCoroutine("ShowIntro", 2);
                    break;
                case 95:
                    yield return StartCoroutine("ShowIntro", 3);
                    break;
            }
            yield return new WaitForSeconds(0.15f);
        }

        // The target settles at y 300 before GameScene.main.Init starts the stage logic.
        targetGroup.self.transform.localPosition = new Vector3(targetGroup.self.transform.localPosition.x, 300, 0);
        GameScene.main.Init();
        // On a build without a clear, the screen is unlocked while the menu is up, and the rest of
        // the build waits until the menu closes.
        if (!isClearStage)
        {
            Scenes.ScreenLock(false);
            yield return new WaitUntil(() => !GameStatus.isMenuShowing);
            Scenes.ScreenLock(true);
        }
        GameStatus.isPause = true;
        // Menu-button hint, shown at most 3 times. It appears after clearing into stage 2 or later
        // when the stage just cleared still has coins left. The button pulses every 1.2 s until
        // the dialog fades out, 10 s after it has faded in, and the pulse is then cancelled.
        if (isClearStage && nowStageOrder > 1 && TechMgr.Datastore.GameDb.menuBtnDialogShowCount < 3 && TechMgr.Datastore.GameDb.stageDataList[nowStageOrder - 1].coinLeft > 0)
        {
            view.menuBtnDialog.SetActive(true);
            LeanTween.delayedCall(view.menuBtn, 1.2f, () =>
            {
                LeanTween.scale(view.menuBtn, new Vector3(1.2f, 1.8f, 1), 0.24f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setOnComplete(() =>
                {
                    LeanTween.scale(view.menuBtn, new Vector3(1.1f, 1.4f, 1), 0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
                });
            }).setLoopPingPong(-1);
            LeanTween.alpha(view.menuBtnDialog.GetComponent<RectTransform>(), 0.5f, 0.5f);
            LeanTween.textAlpha(view.menuBtnDialogText.GetComponent<RectTransform>(), 1f, 0.5f).setOnComplete(() =>
            {
                LeanTween.delayedCall(10f, () =>
                {
                    LeanTween.alpha(view.menuBtnDialog.GetComponent<RectTransform>(), 0f, 0.5f);
                    LeanTween.textAlpha(view.menuBtnDialogText.GetComponent<RectTransform>(), 0, 0.5f).setOnComplete(() =>
                    {
                        LeanTween.cancel(view.menuBtn);
                        view.menuBtn.transform.localScale = new Vector3(1, 1, 1);
                        view.menuBtnDialog.SetActive(false);
                    });
                });
            });
            TechMgr.Datastore.GameDb.menuBtnDialogShowCount++;
        }
        if (!isClearStage)
        {
            // Every tenth fail on this stage shows an "Nth attempt" banner (for example "20th
            // attempt") that fades in, holds and fades out after 6 s. This local shadows the
            // failCount property but reads the same stored value.
            int failCount = TechMgr.Datastore.GameDb.stageDataList[nowStageOrder].failCount;
            if (failCount > 0 && failCount % 10 == 0)
            {
                view.attemptGroup.SetActive(true);
                view.attemptCountNumber.GetComponent<Text>().text = failCount + "th attempt";
                LeanTween.alpha(view.attemptCountPanelRT, 0.5f, 1);
                LeanTween.textAlpha(view.attemptCountNumber.GetComponent<RectTransform>(), 0.5f, 1);
                LeanTween.delayedCall(6f, () =>
                {
                    LeanTween.alpha(view.attemptCountPanelRT, 0f, 1);
                    LeanTween.textAlpha(view.attemptCountNumber.GetComponent<RectTransform>(), 0f, 1).setOnComplete(() =>
                    {
                        view.attemptGroup.SetActive(false);
                    });
                });
            }
        }
        if (GameStatus.canShowCoinEnterAnimation)
        {
            if (newCoin.Count > 0)
            {
                TechMgr.Datastore.GameDb.coinShowCount++;
                GameStatus.isPause = true;
                // Passes newCoin[0]'s scale as the size every coin shrinks back to.
                yield return StartCoroutine("CoinScale", newCoin[0]._transform.localScale.x);
            }
        }
        //ShowWarning
        if (nowStageOrder < 100)
        {
            // Difficulty label from the stage's average fail count: above 43 gives Insane, above
            // 21 Very Hard, above 14 Hard, and otherwise none. Stages 0-99 use their own entry.
            // From 100 on, each block of 100 maps through its stageRandomList, so stage 250 reads
            // the entry at stageRandomList300[50].
            if (OGTuner.globalParam.stageAvgFailCountList[nowStageOrder] > 43)
            {
                ShowWarning(2);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[nowStageOrder] > 21)
            {
                ShowWarning(1);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[nowStageOrder] > 14)
            {
                ShowWarning(0);
            }
        }
        else if (nowStageOrder < 200)
        {
            if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList200[nowStageOrder - 100]] > 43)
            {
                ShowWarning(2);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList200[nowStageOrder - 100]] > 21)
            {
                ShowWarning(1);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList200[nowStageOrder - 100]] > 14)
            {
                ShowWarning(0);
            }
        }
        else if (nowStageOrder < 300)
        {
            if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList300[nowStageOrder - 200]] > 43)
            {
                ShowWarning(2);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList300[nowStageOrder - 200]] > 21)
            {
                ShowWarning(1);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList300[nowStageOrder - 200]] > 14)
            {
                ShowWarning(0);
            }
        }
        else if (nowStageOrder < 400)
        {
            if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList400[nowStageOrder - 300]] > 43)
            {
                ShowWarning(2);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList400[nowStageOrder - 300]] > 21)
            {
                ShowWarning(1);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList400[nowStageOrder - 300]] > 14)
            {
                ShowWarning(0);
            }
        }
        else if (nowStageOrder < 500)
        {
            if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList500[nowStageOrder - 400]] > 43)
            {
                ShowWarning(2);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList500[nowStageOrder - 400]] > 21)
            {
                ShowWarning(1);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList500[nowStageOrder - 400]] > 14)
            {
                ShowWarning(0);
            }
        }
        else if (nowStageOrder < 600)
        {
            if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList600[nowStageOrder - 500]] > 43)
            {
                ShowWarning(2);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList600[nowStageOrder - 500]] > 21)
            {
                ShowWarning(1);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList600[nowStageOrder - 500]] > 14)
            {
                ShowWarning(0);
            }
        }
        else if (nowStageOrder < 700)
        {
            if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList700[nowStageOrder - 600]] > 43)
            {
                ShowWarning(2);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList700[nowStageOrder - 600]] > 21)
            {
                ShowWarning(1);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList700[nowStageOrder - 600]] > 14)
            {
                ShowWarning(0);
            }
        }
        else if (nowStageOrder < 800)
        {
            if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList800[nowStageOrder - 700]] > 43)
            {
                ShowWarning(2);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList800[nowStageOrder - 700]] > 21)
            {
                ShowWarning(1);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList800[nowStageOrder - 700]] > 14)
            {
                ShowWarning(0);
            }
        }
        else if (nowStageOrder < 900)
        {
            if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList900[nowStageOrder - 800]] > 43)
            {
                ShowWarning(2);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList900[nowStageOrder - 800]] > 21)
            {
                ShowWarning(1);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList900[nowStageOrder - 800]] > 14)
            {
                ShowWarning(0);
            }
        }
        else
        {
            // Stages from 900 on index stageRandomList1000 with nowStageOrder - 900, so that list
            // must be long enough for the highest stage index.
            if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList1000[nowStageOrder - 900]] > 43)
            {
                ShowWarning(2);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList1000[nowStageOrder - 900]] > 21)
            {
                ShowWarning(1);
            }
            else if (OGTuner.globalParam.stageAvgFailCountList[OGTuner.globalParam.stageRandomList1000[nowStageOrder - 900]] > 14)
            {
                ShowWarning(0);
            }
        }
        // Unpauses unless the home screen is up. The screen unlocks a frame later, and stages with
        // a timer start it.
        if (!GameStatus.isHomeShowing)
        {
            GameStatus.isPause = false;
        }
        yield return WaitFor.EndOfFrame;
        Scenes.ScreenLock(false);
        if (OGTuner.stageParam[nowStageOrder].timer != 0)
        {
            GameStatus.canTiming = true;
        }
    }
    /// <summary>
    /// Slides in an intro card for mechanic 0 to 3, starts a looping demo and waits until
    /// canSkipIntro is set. It then slides the card out, cancels the loops and hides that demo's
    /// parts. The screen stays locked for the 0.3 s slide plus 1 s.
    /// </summary>
    private IEnumerator ShowIntro(int order)
    {
        Scenes.ScreenLock(true);
        view.introGroup.self.SetActive(true);
        GameStatus.isIntroShowing = true;
        view.introGroup.self.transform.localPosition = new Vector3(1280, 160, 0);
        LeanTween.moveLocalX(view.introGroup.self, 0, 0.3f).setEase(LeanTweenType.easeOutCubic);
        view.introGroup.tag.transform.localScale = Vector2.zero;
        yield return new WaitForSeconds(0.3f);
        LeanTween.scale(view.introGroup.tag, new Vector3(1.2f, 1.2f, 1), 0.3f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(view.introGroup.tag, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutSine);
        });
        switch (order)
        {
            case 0:
                // Demo 0: the target spins one way while the clock fill drains, then the arrow
                // flips and it spins back while the fill refills. A ping-pong delayed call repeats
                // the run every 2 s.
                view.introGroup.reverseGroup.SetActive(true);
                view.introGroup.titleObj.GetComponent<Text>().text = "Changing\nDirection";
                view.introGroup.arrowCW.SetActive(true);
                view.introGroup.arrowAW.SetActive(false);
                LeanTween.value(view.introGroup.clockReverse, (value) => view.introGroup.clockReverse.GetComponent<Image>().fillAmount = value, 1, 0, 1);
                view.introGroup.targetObj.transform.eulerAngles = Vector2.zero;
                LeanTween.rotateZ(view.introGroup.targetObj, -179, 0.5f).setOnComplete(() =>
                {
                    LeanTween.rotateZ(view.introGroup.targetObj, -358, 0.5f).setOnComplete(() =>
                    {
                        view.introGroup.arrowCW.SetActive(false);
                        view.introGroup.arrowAW.SetActive(true);
                        LeanTween.value(view.introGroup.clockReverse, (value) => view.introGroup.clockReverse.GetComponent<Image>().fillAmount = value, 0, 1, 1);
                        LeanTween.rotateZ(view.introGroup.targetObj, -179, 0.5f).setOnComplete(() =>
                        {
                            LeanTween.rotateZ(view.introGroup.targetObj, 0, 0.5f);
                        });
                    });
                });
                // Tied to introGroup.self, so the LeanTween.cancel on self at the end stops the
                // repeat.
                LeanTween.delayedCall(view.introGroup.self, 2f, () =>
                {
                    view.introGroup.arrowCW.SetActive(true);
                    view.introGroup.arrowAW.SetActive(false);
                    LeanTween.value(view.introGroup.clockReverse, (value) => view.introGroup.clockReverse.GetComponent<Image>().fillAmount = value, 1, 0, 1);
                    view.introGroup.targetObj.transform.eulerAngles = Vector2.zero;
                    LeanTween.rotateZ(view.introGroup.targetObj, -179, 0.5f).setOnComplete(() =>
                    {
                        LeanTween.rotateZ(view.introGroup.targetObj, -358, 0.5f).setOnComplete(() =>
                        {
                            view.introGroup.arrowCW.SetActive(false);
                            view.introGroup.arrowAW.SetActive(true);
                            LeanTween.value(view.introGroup.clockReverse, (value) => view.introGroup.clockReverse.GetComponent<Image>().fillAmount = value, 0, 1, 1);
                            LeanTween.rotateZ(view.introGroup.targetObj, -179, 0.5f).setOnComplete(() =>
                            {
                                LeanTween.rotateZ(view.introGroup.targetObj, 0, 0.5f);
                            });
                        });
                    });
                }).setLoopPingPong(-1);
                break;
            case 1:
                // Demo 1: three fast 120-degree turns of 0.25 s each while the fast line shows,
                // then slow 1 s turns once the line hides. The run repeats every 3 s.
                view.introGroup.speedGroup.SetActive(true);
                view.introGroup.titleObj.GetComponent<Text>().text = "Changing\nSpeed";
                view.introGroup.fastLine.SetActive(true);
                LeanTween.value(view.introGroup.clockSpeed, (value) => view.introGroup.clockSpeed.GetComponent<Image>().fillAmount = value, 1, 0, 1);
                view.introGroup.targetObj.transform.eulerAngles = Vector2.zero;
                LeanTween.rotateZ(view.introGroup.targetObj, 120, 0.25f).setOnComplete(() =>
                {
                    LeanTween.rotateZ(view.introGroup.targetObj, 240, 0.25f).setOnComplete(() =>
                    {
                        LeanTween.rotateZ(view.introGroup.targetObj, 360, 0.25f).setOnComplete(() =>
                        {
                            LeanTween.rotateZ(view.introGroup.targetObj, 120, 0.25f).setOnComplete(() =>
                            {
                                view.introGroup.fastLine.SetActive(false);
                                view.introGroup.clockSpeed.GetComponent<Image>().fillAmount = 0;
                                LeanTween.rotateZ(view.introGroup.targetObj, 240, 1).setOnComplete(() =>
                                {
                                    LeanTween.rotateZ(view.introGroup.targetObj, 360, 1);
                                });
                            });
                        });
                    });
                });
                LeanTween.delayedCall(view.introGroup.self, 3f, () =>
                {
                    view.introGroup.fastLine.SetActive(true);
                    LeanTween.value(view.introGroup.clockSpeed, (value) => view.introGroup.clockSpeed.GetComponent<Image>().fillAmount = value, 1, 0, 1);
                    view.introGroup.targetObj.transform.eulerAngles = Vector2.zero;
                    LeanTween.rotateZ(view.introGroup.targetObj, 120, 0.25f).setOnComplete(() =>
                    {
                        LeanTween.rotateZ(view.introGroup.targetObj, 240, 0.25f).setOnComplete(() =>
                        {
                            LeanTween.rotateZ(view.introGroup.targetObj, 360, 0.25f).setOnComplete(() =>
                            {
                                LeanTween.rotateZ(view.introGroup.targetObj, 120, 0.25f).setOnComplete(() =>
                                {
                                    view.introGroup.fastLine.SetActive(false);
                                    view.introGroup.clockSpeed.GetComponent<Image>().fillAmount = 0;
                                    LeanTween.rotateZ(view.introGroup.targetObj, 240, 1).setOnComplete(() =>
                                    {
                                        LeanTween.rotateZ(view.introGroup.targetObj, 360, 1);
                                    });
                                });
                            });
                        });
                    });
                }).setLoopPingPong(-1);
                break;
            case 2:
                // Demo 2: the timer label counts 3, 2, 1, 0 at one-second steps while the target
                // turns. At 0 the target hides and a game-over card shakes, and the run repeats
                // every 5 s with the label reset to white.
                view.introGroup.titleObj.GetComponent<Text>().text = "Time Limit";
                view.introGroup.timerObj.SetActive(true);
                LeanTween.delayedCall(view.introGroup.self, 1f, () =>
                {
                    view.introGroup.gameOverObj.SetActive(false);
                    view.introGroup.targetObj.SetActive(true);
                    view.introGroup.timerText.text = "Time : 3";
                    view.introGroup.targetObj.transform.eulerAngles = Vector2.zero;
                    LeanTween.rotateZ(view.introGroup.targetObj, 179, 1.5f).setOnComplete(() =>
                    {
                        LeanTween.rotateZ(view.introGroup.targetObj, 358, 1.5f);
                    });
                });
                LeanTween.delayedCall(view.introGroup.self, 2f, () =>
                {
                    view.introGroup.timerText.text = "Time : 2";
                });
                LeanTween.delayedCall(view.introGroup.self, 3f, () =>
                {
                    view.introGroup.timerText.text = "Time : 1";
                });
                LeanTween.delayedCall(view.introGroup.self, 4f, () =>
                {
                    view.introGroup.timerText.text = "Time : 0";
                    view.introGroup.targetObj.SetActive(false);
                    view.introGroup.gameOverObj.SetActive(true);
                    LeanTween.moveLocalY(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.y - 12, 0.04f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                    {
                        LeanTween.moveLocalY(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.y + 12, 0.04f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                        {
                            LeanTween.moveLocalY(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.y - 6, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                            {
                                LeanTween.moveLocalY(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.y + 6, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
                            });
                        });
                    });
                    LeanTween.moveLocalX(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.x - 12, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                    {
                        LeanTween.moveLocalX(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.x + 12, 0.04f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                        {
                            LeanTween.moveLocalX(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.x - 6, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                            {
                                LeanTween.moveLocalX(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.x + 6, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
                            });
                        });
                    });
                });
                LeanTween.delayedCall(view.introGroup.self, 5f, () =>
                {
                    view.introGroup.timerObj.SetActive(true);
                    LeanTween.delayedCall(view.introGroup.self, 1f, () =>
                    {
                        view.introGroup.gameOverObj.SetActive(false);
                        view.introGroup.targetObj.SetActive(true);
                        view.introGroup.timerText.text = "Time : 3";
                        view.introGroup.timerText.color = Color.white;
                        view.introGroup.targetObj.transform.eulerAngles = Vector2.zero;
                        LeanTween.rotateZ(view.introGroup.targetObj, 179, 1.5f).setOnComplete(() =>
                        {
                            LeanTween.rotateZ(view.introGroup.targetObj, 358, 1.5f);
                        });
                    });
                    LeanTween.delayedCall(view.introGroup.self, 2f, () =>
                    {
                        view.introGroup.timerText.text = "Time : 2";
                    });
                    LeanTween.delayedCall(view.introGroup.self, 3f, () =>
                    {
                        view.introGroup.timerText.text = "Time : 1";
                    });
                    LeanTween.delayedCall(view.introGroup.self, 4f, () =>
                    {
                        view.introGroup.timerText.text = "Time : 0";
                        view.introGroup.targetObj.SetActive(false);
                        view.introGroup.gameOverObj.SetActive(true);
                        LeanTween.moveLocalY(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.y - 12, 0.04f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                        {
                            LeanTween.moveLocalY(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.y + 12, 0.04f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                            {
                                LeanTween.moveLocalY(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.y - 6, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                                {
                                    LeanTween.moveLocalY(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.y + 6, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
                                });
                            });
                        });
                        LeanTween.moveLocalX(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.x - 12, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                        {
                            LeanTween.moveLocalX(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.x + 12, 0.04f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                            {
                                LeanTween.moveLocalX(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.x - 6, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                                {
                                    LeanTween.moveLocalX(view.introGroup.gameOverObj, view.introGroup.gameOverObj.transform.localPosition.x + 6, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
                                });
                            });
                        });
                    });
                }).setLoopPingPong(-1);
                break;
            case 3:
                // Demo 3: the knife starts under the card at y -450 and flies up to stick in the
                // turning target by being parented to it. The first hit lands at y -340 and each
                // repeat, every 4 s, at -280.
                view.introGroup.knifeObj.SetActive(true);
                view.introGroup.staticKnifeObj.SetActive(true);
                view.introGroup.titleObj.GetComponent<Text>().text = "Changing\nOn Tap";
                view.introGroup.knifeObj.transform.SetParent(view.introGroup.self.transform);
                view.introGroup.knifeObj.transform.SetSiblingIndex(5);
                view.introGroup.knifeObj.transform.localPosition = new Vector2(0, -450);
                view.introGroup.knifeObj.transform.eulerAngles = new Vector3(0, 0, 90);
                view.introGroup.targetObj.transform.eulerAngles = Vector2.zero;
                LeanTween.rotateZ(view.introGroup.targetObj, 179, 1).setOnComplete(() =>
                {
                    LeanTween.rotateZ(view.introGroup.targetObj, 358, 1);
                    LeanTween.delayedCall(view.introGroup.targetObj, 0.8f, () =>
                    {
                        LeanTween.rotateZ(view.introGroup.knifeObj, 0, 0.2f);
                        LeanTween.moveLocalY(view.introGroup.knifeObj, -340, 0.2f).setOnComplete(() =>
                        {
                            view.introGroup.knifeObj.transform.SetParent(view.introGroup.targetObj.transform);
                            view.introGroup.knifeEffectObj.SetActive(true);
                            LeanTween.delayedCall(0.1f, () =>
                            {
                                view.introGroup.knifeEffectObj.SetActive(false);
                            });
                            LeanTween.rotateZ(view.introGroup.targetObj, 179, 1).setOnComplete(() =>
                            {
                                LeanTween.rotateZ(view.introGroup.targetObj, 0, 1);
                            });
                        });
                    });
                });
                LeanTween.delayedCall(view.introGroup.self, 4f, () =>
                {
                    view.introGroup.knifeObj.transform.SetParent(view.introGroup.self.transform);
                    view.introGroup.knifeObj.transform.SetSiblingIndex(5);
                    view.introGroup.knifeObj.transform.localPosition = new Vector2(0, -450);
                    view.introGroup.knifeObj.transform.eulerAngles = new Vector3(0, 0, 90);
                    view.introGroup.targetObj.transform.eulerAngles = Vector2.zero;
                    LeanTween.rotateZ(view.introGroup.targetObj, 179, 1).setOnComplete(() =>
                    {
                        LeanTween.rotateZ(view.introGroup.targetObj, 358, 1);
                        LeanTween.delayedCall(view.introGroup.targetObj, 0.8f, () =>
                        {
                            LeanTween.rotateZ(view.introGroup.knifeObj, 0, 0.2f);
                            LeanTween.moveLocalY(view.introGroup.knifeObj, -280, 0.2f).setOnComplete(() =>
                            {
                                view.introGroup.knifeObj.transform.SetParent(view.introGroup.targetObj.transform);
                                view.introGroup.knifeEffectObj.SetActive(true);
                                LeanTween.delayedCall(0.1f, () =>
                                {
                                    view.introGroup.knifeEffectObj.SetActive(false);
                                });
                                LeanTween.rotateZ(view.introGroup.targetObj, 179, 1).setOnComplete(() =>
                                {
                                    LeanTween.rotateZ(view.introGroup.targetObj, 0, 1);
                                });
                            });
                        });
                    });
                }).setLoopPingPong(-1);
                break;
        }
        yield return new WaitForSeconds(1f);
        Scenes.ScreenLock(false);
        // canSkipIntro is cleared after the exit so the next intro waits again from the start.
        yield return new WaitUntil(() => GameStatus.canSkipIntro);
        LeanTween.moveLocalX(view.introGroup.self, -1440, 0.3f).setEase(LeanTweenType.easeInCubic);
        yield return new WaitForSeconds(0.3f);
        GameStatus.isIntroShowing = false;
        GameStatus.canSkipIntro = false;
        // Cancelling self stops the repeating demo calls, and cancelling targetObj stops its
        // rotations and the knife calls tied to it.
        LeanTween.cancel(view.introGroup.self);
        LeanTween.cancel(view.introGroup.targetObj);
        view.introGroup.targetObj.transform.eulerAngles = Vector3.zero;
        // Undoes the changes each demo made, including returning the knife from the target to self
        // in demo 3, so the next run starts from the same parent.
        switch (order)
        {
            case 0:
                view.introGroup.reverseGroup.SetActive(false);
                break;
            case 1:
                view.introGroup.speedGroup.SetActive(false);
                break;
            case 2:
                view.introGroup.timerObj.SetActive(false);
                view.introGroup.gameOverObj.SetActive(false);
                view.introGroup.targetObj.SetActive(true);
                break;
            case 3:
                view.introGroup.knifeObj.SetActive(false);
                view.introGroup.staticKnifeObj.SetActive(false);
                view.introGroup.knifeObj.transform.SetParent(view.introGroup.self.transform);
                view.introGroup.knifeObj.transform.SetSiblingIndex(5);
                break;
        }
        view.introGroup.self.SetActive(false);
        yield return WaitFor.EndOfFrame;
    }
    /// <summary>
    /// Shows the tip card for the stage just reached, with a tip-coin button while that tip still
    /// has coins, and waits until isSkipTip is set. A TipSession logged at the start gets one
    /// second of stayTime added each second by TimerPerSecond while activeTipTimer is true.
    /// </summary>
    private IEnumerator ShowTip()
    {
        yield return null;
        view.tipGroupTrans.gameObject.SetActive(true);
        GameScene.storeView.enterBtn.SetActive(false);
        isSkipTip = false;
        // Stage 10 gives tip 0 and stage 90 gives tip 8.
        GameStatus.nowTipOrder = nowStageOrder / 10 - 1;
        view.stageTextObj.SetActive(false);
        view.leftCount.SetActive(false);
        TechMgr.Datastore.GameDb.tipSessionList.Add(new TipSession() { stageOrder = nowStageOrder, coinHoldBefore = coinHoldCount, appTime = TechMgr.Stats.AccumAppTimeInSeconds });
        GameStatus.activeTipTimer = true;
        if (TechMgr.Datastore.GameDb.tipCoinLeftList[GameStatus.nowTipOrder] > 0)
        {
            UnityEngine.Object prefab = Resources.Load("Prefabs/Coin Btn");
            GameView.tipCoinBtnObj = Instantiate(prefab, view.tipGroupTrans) as GameObject;
            GameView.tipCoinBtnObj.GetComponent<Button>().onClick.AddListener(GameScene.ctrl.OnTipCoinPointerDown);
        }
        view.TipTextStr = OGTuner.globalParam.tipStrList[nowStageOrder / 10 - 1];
        LeanTween.moveLocalX(view.tipGroupRT.gameObject, 0, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            if (TechMgr.Datastore.GameDb.tipCoinLeftList[GameStatus.nowTipOrder] > 0)
            {
                LeanTween.rotateZ(GameView.tipCoinBtnObj, 15, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
            }
        });
        // Tapping to continue is allowed after 2 s, when the "tap to continue" label starts
        // pulsing between alpha 1 and 0.5.
        LeanTween.delayedCall(view.tipGroupRT.gameObject, 2f, () =>
        {
            GameStatus.canSkipTip = true;
            LeanTween.value(view.tipTapContinueRT.gameObject, (value) => view.tipTapContinueRT.GetComponent<Text>().color = new Color(1, 1, 1, value), 0, 1, 0.5f).setOnComplete(() =>
            {
                LeanTween.value(view.tipTapContinueRT.gameObject, (value) => view.tipTapContinueRT.GetComponent<Text>().color = new Color(1, 1, 1, value), 1, 0.5f, 0.5f).setLoopPingPong(-1);
            });
        });
        yield return new WaitForSeconds(0.5f);
        Scenes.ScreenLock(false);
        // isSkipTip is reset right after the wait so the flag does not carry over to the next tip.
        yield return new WaitUntil(() => isSkipTip);
        isSkipTip = false;
        GameStatus.activeTipTimer = false;
        GameStatus.canSkipTip = false;
        LeanTween.textAlpha(view.tipTapContinueRT, 0, 0.1f);
        Scenes.ScreenLock(true);
        LeanTween.cancel(view.tipGroupRT.gameObject);
        LeanTween.cancel(view.tipTapContinueRT.gameObject);
        view.tipTapContinueRT.GetComponent<Text>().color = new Color(1, 1, 1, 0);
        // Slides the card one screen width to the left in canvas units, then shows the stage label
        // and counter again.
        LeanTween.moveLocalX(view.tipGroupRT.gameObject, -Screen.width / (Screen.height / 2272f), 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            view.stageTextObj.SetActive(true);
            view.leftCount.SetActive(true);
        });
        if (GameView.tipCoinBtnObj != null)
        {
            Destroy(GameView.tipCoinBtnObj);
        }
        yield return new WaitForSeconds(0.25f);
        GameScene.storeView.enterBtn.SetActive(true);
        view.tipGroupTrans.gameObject.SetActive(false);
    }
    /// <summary>
    /// Swaps the target to the fruit at nowFruitOrder. It hides every fruit and shadow except the
    /// chosen ones, makes the stuck knives and coins transparent, and raises the target and the
    /// hand group together to y 300. The hand then splits, its halves fly apart while it rises off
    /// screen, and when that finishes the hand parts are reset and the knives and coins fade back
    /// in. The fixed 1.6 s wait covers the two 0.75 s legs.
    /// </summary>
    private IEnumerator SwitchFruit()
    {
        isFruitChange = false;
        foreach (var s in view.targetSetList)
        {
            s.mainObj.SetActive(false);
        }
        view.targetSetList[TechMgr.Datastore.GameDb.nowFruitOrder].mainObj.SetActive(true);
        // This also hides any knife shadow clones under the group, leaving only the chosen fruit's
        // shadow active.
        foreach (Transform t in view.targetGroup.shadowImgGroup.transform)
        {
            t.gameObject.SetActive(false);
        }
        // Fruit shadows are found by child index, so the first children of shadowImgGroup must be
        // one shadow per fruit in fruit order.
        view.targetGroup.shadowImgGroup.transform.GetChild(TechMgr.Datastore.GameDb.nowFruitOrder).gameObject.SetActive(true);
        for (int i = 0; i < targetGroup.rotateTransform.childCount; i++)
        {
            // Every child under rotateTransform needs a SpriteRenderer for this fade to work.
            targetGroup.rotateTransform.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        }
        targetGroup.self.transform.position = view.handGroup.transform.position;
        LeanTween.moveLocalY(targetGroup.self, 300, 0.75f).setEase(LeanTweenType.easeOutCubic);
        view.handGroup.SetActive(true);
        LeanTween.moveLocalY(view.handGroup, 300, 0.75f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
        {
            view.handGroup.transform.GetChild(2).gameObject.SetActive(true);
            view.handGroup.transform.GetChild(1).gameObject.SetActive(true);
            view.handGroup.transform.GetChild(0).gameObject.SetActive(false);
            LeanTween.moveLocalY(view.handGroup, 1500, 0.75f).setEase(LeanTweenType.easeInCubic);
            LeanTween.moveLocalX(view.handGroup.transform.GetChild(2).gameObject, 500, 0.75f).setEase(LeanTweenType.easeInCubic);
            LeanTween.moveLocalX(view.handGroup.transform.GetChild(1).gameObject, -500, 0.75f).setEase(LeanTweenType.easeInCubic);
            LeanTween.alpha(view.handGroup.transform.GetChild(2).GetComponent<RectTransform>(), 0.5f, 0.75f).setEase(LeanTweenType.easeInQuint);
            LeanTween.alpha(view.handGroup.transform.GetChild(1).GetComponent<RectTransform>(), 0.5f, 0.75f).setEase(LeanTweenType.easeInQuint).setOnComplete(() =>
            {
                view.handGroup.transform.GetChild(1).GetComponent<Image>().color = Color.white;
                view.handGroup.transform.GetChild(2).GetComponent<Image>().color = Color.white;
                view.handGroup.transform.GetChild(1).gameObject.SetActive(false);
                view.handGroup.transform.GetChild(2).gameObject.SetActive(false);
                view.handGroup.transform.GetChild(0).gameObject.SetActive(true);
                view.handGroup.transform.GetChild(2).transform.localPosition = new Vector3(225, 0, 0);
                view.handGroup.transform.GetChild(1).transform.localPosition = new Vector3(-225, 0, 0);
                view.handGroup.SetActive(false);
                for (int i = 0; i < targetGroup.rotateTransform.childCount; i++)
                {
                    LeanTween.alpha(targetGroup.rotateTransform.GetChild(i).gameObject, 1, 0.5f).setEase(LeanTweenType.easeInCubic);
                }
            });
        });
        yield return new WaitForSeconds(1.6f);
    }
    /// <summary>
    /// Ticks once a second without end. While the target rotates, it adds a second to the stage's
    /// stageTimer and to a noticeTimer bucket chosen by the badge count: 0 to 3, with bucket 4 for
    /// four or more. While a tip is open, it adds a second to the latest TipSession.
    /// </summary>
    private IEnumerator TimerPerSecond()
    {
        while (true)
        {
            yield return WaitFor.s1;
            if (GameStatus.canRotate)
            {
                stageDataList[nowStageOrder].stageTimer++;
                // A missing or short noticeTimer list is replaced with five zeros before indexing,
                // which discards its shorter stored values.
                if (TechMgr.Datastore.GameDb.noticeTimer.Count < 5)
                {
                    TechMgr.Datastore.GameDb.noticeTimer = new List<int>() { 0, 0, 0, 0, 0 };
                }
                if (noticeCount < 4)
                {
                    TechMgr.Datastore.GameDb.noticeTimer[noticeCount]++;
                }
                else
                {
                    TechMgr.Datastore.GameDb.noticeTimer[4]++;
                }
            }
            if (GameStatus.activeTipTimer)
            {
                TechMgr.Datastore.GameDb.tipSessionList[TechMgr.Datastore.GameDb.tipSessionList.Count - 1].stayTime++;
            }
        }
    }
    /// <summary>
    /// Shows a difficulty label (0 Hard, 1 Very Hard, 2 Insane) in the UI text colour in place of
    /// the stage text, which is set transparent. After 5 s the label fades out, and 0.75 s later it
    /// hides while the stage text fades back in. Tweens on both objects are cancelled first, so a
    /// newer call replaces an older one.
    /// </summary>
    private void ShowWarning(int hardLevel)
    {
        LeanTween.cancel(view.warningTextObj);
        LeanTween.cancel(view.stageTextObj);
        switch (hardLevel)
        {
            case 0:
                view.warningText.text = "Difficulty: Hard";
                break;
            case 1:
                view.warningText.text = "Difficulty: Very Hard";
                break;
            case 2:
                view.warningText.text = "Difficulty: Insane";
                break;
        }
        view.warningTextObj.SetActive(true);
        stageTextColor = view.stageText.color;
        view.warningText.color = view.UITextColor;
        view.stageText.color = new Color(stageTextColor.r, stageTextColor.g, stageTextColor.b, 0);
        LeanTween.delayedCall(view.warningTextObj, 5f, () =>
        {
            LeanTween.textAlpha(view.warningTextObj.GetComponent<RectTransform>(), 0, 0.5f).setEase(LeanTweenType.easeInSine);
            LeanTween.delayedCall(view.stageTextObj, 0.75f, () =>
            {
                view.warningTextObj.SetActive(false);
                LeanTween.textAlpha(view.stageTextObj.GetComponent<RectTransform>(), 1f, 0.5f).setEase(LeanTweenType.easeOutSine);
            });
        });
    }
    /// <summary>
    /// Coin intro. Each coin records its local spot and jumps to a world-space column at x 0,
    /// starting at y -5 and stepping down 2.2, so three coins sit at -5, -7.2 and -9.4, at five
    /// times coinSize. Then every 0.2 s one coin flies back and shrinks to coinSize over 0.6 s, and
    /// after the last one the knife and then the counter reappear.
    /// </summary>
    private IEnumerator CoinScale(float coinSize)
    {
        float newY = -5;
        foreach (var c in newCoin)
        {
            c.obj.SetActive(true);
            c._position = c._transform.localPosition;
            c._transform.position = new Vector3(0, newY, 0);
            c._transform.localScale = new Vector3(coinSize * 5, coinSize * 5, 0.5f);
            c._transform.eulerAngles = Vector3.zero;
            newY -= 2.2f;
        }
        foreach (var c in newCoin)
        {
            yield return new WaitForSeconds(0.2f);
            LeanTween.moveLocal(c.obj, c._position, 0.6f).setEase(LeanTweenType.easeInOutQuad);
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.CoinSet);
            LeanTween.scale(c.obj, new Vector3(coinSize, coinSize, 1), 0.6f).setEase(LeanTweenType.easeInCubic);
        }
        yield return new WaitForSeconds(0.5f);
        view.playerKnife.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        view.leftCountText.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
    }
    /// <summary>
    /// After 0.1 s, unless the throw has turned into a fail, bumps riskyCount and pops "Risky!", or
    /// "Risky x N!" from N = 2 on. The popup holds for a second and then shrinks and fades, and
    /// isTextShowing clears when the fade ends.
    /// </summary>
    private IEnumerator ShowRiskyText()
    {
        yield return WaitFor.s0_1;
        if (!GameStatus.isFail)
        {
            riskyCount++;
            view.closeText.text = "Risky";
            if (riskyCount > 1)
            {
                view.closeText.text += " x " + riskyCount;
            }
            LeanTween.cancel(view.closeObj);
            view.closeText.text += "!";
            view.closeChildText.text = view.closeText.text;
            if (!isTextShowing)
            {
                isTextShowing = true;
                view.closeObj.transform.localPosition = closeObjVector3;
                view.closeObj.transform.localScale = Vector3.zero;
            }
            else
            {
                view.closeObj.transform.localPosition = new Vector3(0, 70, 0);
                view.closeObj.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            }
            LeanTween.moveLocalY(view.closeObj, -160, 0.1f);
            LeanTween.scale(view.closeObj, new Vector3(0.8f, 0.8f, 0.8f), 0.1f);
            yield return WaitFor.s1;
            LeanTween.scale(view.closeObj, Vector3.zero, 0.2f);
            LeanTween.alpha(view.closeObj, 0f, 0.2f).setOnComplete(() =>
            {
                isTextShowing = false;
            });
        }
    }
    /// <summary>
    /// Loops a tap hint without end. The hand moves onto its shadow and both shrink to 0.75 in 0.4
    /// s, a tap effect flashes for 0.2 s, then the hand lifts to 10 left and 40 up of the shadow
    /// over 1.2 s. Init starts it by name, which lets Success stop it with
    /// StopCoroutine("Tutorial").
    /// </summary>
    private IEnumerator Tutorial()
    {
        view.tutorialGroup.self.SetActive(true);
        LeanTween.alpha(view.tutorialGroup.handRectT, 1, 0.5f);
        LeanTween.alpha(view.tutorialGroup.shadowRectT, 1, 0.5f);
        LeanTween.alpha(view.tutorialGroup.effectRectT, 1, 0.5f);
        while (true)
        {
            LeanTween.moveLocal(view.tutorialGroup.handObj, view.tutorialGroup.shadowObj.transform.localPosition, 0.4f).setEase(LeanTweenType.easeInOutSine);
            LeanTween.scale(view.tutorialGroup.handObj, new Vector3(0.75f, 0.75f, 1), 0.4f).setEase(LeanTweenType.easeInOutSine);
            LeanTween.scale(view.tutorialGroup.shadowObj, new Vector3(0.75f, 0.75f, 1), 0.4f).setEase(LeanTweenType.easeInOutSine);
            yield return new WaitForSeconds(0.4f);
            if (view.tutorialGroup.effectObj != null)
            {
                view.tutorialGroup.effectObj.SetActive(true);
            }
            yield return WaitFor.s0_2;
            if (view.tutorialGroup.effectObj != null)
            {
                view.tutorialGroup.effectObj.SetActive(false);
            }
            LeanTween.moveLocal(view.tutorialGroup.handObj, view.tutorialGroup.shadowObj.transform.localPosition - new Vector3(10, -40, 0), 1.2f).setEase(LeanTweenType.easeInOutSine);
            LeanTween.scale(view.tutorialGroup.handObj, Vector3.one, 1.2f).setEase(LeanTweenType.easeInOutSine);
            LeanTween.scale(view.tutorialGroup.shadowObj, Vector3.one, 1.2f).setEase(LeanTweenType.easeInOutSine);
            yield return new WaitForSeconds(1.2f);
        }
    }
    /// <summary>
    /// Clear sequence. After 0.1 s, unless a fail has landed in the meantime, it stops rotation,
    /// plays the burst and bar-sweep effects, records fail high-water marks, may take the share
    /// photo, then starts StageChangeIE(true). The screen is locked here and stays locked until
    /// StageChangeIE unlocks it.
    /// </summary>
    private IEnumerator Success()
    {
        yield return WaitFor.s0_1;
        if (!GameStatus.isFail)
        {
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Success);
            Scenes.ScreenLock(true);
            // On the default wall, the background colour follows the stage just cleared, since the
            // stored order is not yet advanced. Stage 5 gives 1, 10 gives 2, 15 gives 3, 20 gives
            // 4 and 30 gives 5; any other stage gets a random 0-7 from Random.Range(0, 8).
            if (TechMgr.Datastore.GameDb.nowWallOrder == 0)
            {
                switch (TechMgr.Datastore.GameDb.nowStageOrder)
                {
                    case 5:
                        GameStatus.nowBgColorOrder = 1;
                        break;
                    case 10:
                        GameStatus.nowBgColorOrder = 2;
                        break;
                    case 15:
                        GameStatus.nowBgColorOrder = 3;
                        break;
                    case 20:
                        GameStatus.nowBgColorOrder = 4;
                        break;
                    case 30:
                        GameStatus.nowBgColorOrder = 5;
                        break;
                    default:
                        GameStatus.nowBgColorOrder = UnityEngine.Random.Range(0, 8);
                        break;
                }
            }
            view.successBgGroup.obj0.SetActive(true);
            view.successBgGroup.obj1.SetActive(TechMgr.Datastore.GameDb.nowWallOrder == 0);
            view.successBgGroup.img1.color = Scenes.NewColor.Bg[GameStatus.nowBgColorOrder];
            GameScene.main.StopCoroutine("RotateReverse");
            GameScene.main.StopCoroutine("RotateSpeedSwitch");
            GameStatus.canRotate = false;
            // While highestStageOrderStay is 0, the tutorial hint is stopped and faded out over
            // 0.5 s, and its group is destroyed.
            if (TechMgr.Datastore.GameDb.highestStageOrderStay < 1)
            {
                StopCoroutine("Tutorial");
                LeanTween.alpha(view.tutorialGroup.handRectT, 0, 0.5f);
                LeanTween.alpha(view.tutorialGroup.shadowRectT, 0, 0.5f);
                LeanTween.alpha(view.tutorialGroup.effectRectT, 0, 0.5f).setOnComplete(() =>
                {
                    Destroy(view.tutorialGroup.self);
                });
            }
            LeanTween.scale(targetGroup.self, targetGroupVector2, 0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
            LeanTween.scale(view.successBgGroup.obj0, new Vector3(1.5f, 1.5f, 1), 0.6f).setEase(LeanTweenType.easeInOutSine);
            yield return WaitFor.s0_05;
            clockGroup.rotateObj.SetActive(false);
            view.leftCount.SetActive(false);
            // Both branches run the same cleanup after 0.6 s; on the default wall the coloured
            // layer also grows first.
            if (TechMgr.Datastore.GameDb.nowWallOrder == 0)
            {
                LeanTween.scale(view.successBgGroup.obj1, Vector3.one, 0.6f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                {
                    view.stageTextObj.SetActive(false);
                    view.stageNumber.SetActive(false);
                    view.successBgGroup.transform0.localScale = Vector2.zero;
                    view.wallObj[0].GetComponent<Image>().color = Scenes.NewColor.Bg[GameStatus.nowBgColorOrder];
                    view.successBgGroup.obj0.SetActive(false);
                    view.successBgGroup.obj1.SetActive(false);
                });
            }
            else
            {
                LeanTween.delayedCall(view.successBgGroup.obj1, 0.6f, () =>
                {
                    view.stageTextObj.SetActive(false);
                    view.stageNumber.SetActive(false);
                    view.successBgGroup.transform0.localScale = Vector2.zero;
                    view.wallObj[0].GetComponent<Image>().color = Scenes.NewColor.Bg[GameStatus.nowBgColorOrder];
                    view.successBgGroup.obj0.SetActive(false);
                    view.successBgGroup.obj1.SetActive(false);
                });
            }
            yield return WaitFor.s0_2;
            view.successEffectGroup.SetActive(true);
            // Ten pre-made bars in effectInClone play the sweep, so that array needs at least 10
            // entries.
            for (int i = 0; i < 10; i++)
            {
                GameView.effectInClone[i]._rectTransform.pivot = effectInVector2_0;
                GameView.effectInClone[i]._transform.localPosition = effectInVector2_1;
                GameView.effectInClone[i]._transform.localScale = Vector2.right;
                LeanTween.scaleY(GameView.effectInClone[i].obj, 1f, effectTime).setEase(LeanTweenType.easeInSine);
            }
            yield return WaitFor.s0_1;
            for (int i = 0; i < 10; i++)
            {
                LeanTween.moveLocalY(GameView.effectInClone[i].obj, 370f, effectTime);
            }
            yield return WaitFor.s0_1;
            for (int i = 0; i < 10; i++)
            {
                GameView.effectInClone[i]._rectTransform.pivot = effectInVector2_2;
                GameView.effectInClone[i]._transform.localPosition = new Vector2(0, GameView.effectInClone[i]._transform.localPosition.y + 50f);
                LeanTween.scaleY(GameView.effectInClone[i].obj, 0f, effectTime).setEase(LeanTweenType.easeOutSine);
                LeanTween.moveLocalY(GameView.effectInClone[i].obj, 420f, effectTime).setOnComplete(() =>
                {
                    view.successEffectGroup.SetActive(false);
                });
            }
            yield return WaitFor.s0_3;
            // At stage index 999 the game saves, posts analytics after a frame and shows the
            // completion alert.
            if (TechMgr.Datastore.GameDb.nowStageOrder >= 999)
            {
                TechMgr.Datastore.SaveGameDbToDisk();
                TechMgr.AnalyticsServer.m_autoDb.highestStageOrderPassed = 100;
                TechMgr.NativeHelper.ShowAlert("Congrats, Knife Master!", "You finished all 1000 levels! BRAVO!\nWe’re updating soon, stay tuned!", "Okay");
                yield return WaitFor.EndOfFrame;
                TechMgr.AnalyticsServer.PostDataToServer();
            }
            if (TechMgr.Datastore.GameDb.highestFail < failCount)
            {
                TechMgr.Datastore.GameDb.highestFail = failCount;
            }
            // A share photo is taken after stage 6 when this stage needed more fails than
            // shareFailCount and the 300 s cooldown is not running. Each photo raises
            // shareFailCount by 3, so the next photo needs three more fails.
            if (nowStageOrder > 6 && failCount > TechMgr.Datastore.GameDb.shareFailCount && GameStatus.canShare)
            {
                yield return StartCoroutine("TakePhoto");
                TechMgr.Datastore.GameDb.shareFailCount += 3;
                StartCoroutine("ShareTimer");
            }
            view.successBgGroup.obj0.SetActive(false);
            StartCoroutine("StageChangeIE", true);
        }
    }
    private IEnumerator ShareTimer()
    {
        // Blocks share photos for 300 s of scaled game time.
        GameStatus.canShare = false;
        yield return new WaitForSeconds(300f);
        GameStatus.canShare = true;
    }
    private GameView.ShareGroup sg
    {
        get { return view.shareGroup; }
        set { view.shareGroup = value; }
    }
    /// <summary>
    /// Builds the share card. It clones the live target group into the photo slot, removes the
    /// PolygonCollider2D components from the clone's stuck pieces so the copy has no physics
    /// shapes, and hides the real target, timer, menu and store buttons. It then fills the card
    /// with the stage number, fail count and UI colour, and sets isSharePhotoShowing, which
    /// StageChangeIE checks before running AskForShare.
    /// </summary>
    private IEnumerator TakePhoto()
    {
        GameStatus.isSharePhotoShowing = true;
        sg.panel.SetActive(true);
        Scenes.ScreenLock(true);
        fruitCloneObj = Instantiate(view.targetGroup.self, sg.photo.transform);
        // The clone's child 1, then its child 0, must hold the stuck pieces, and a piece with more
        // than one child keeps a second collider on child 1.
        foreach (Transform t in fruitCloneObj.transform.GetChild(1).GetChild(0))
        {
            Destroy(t.GetComponent<PolygonCollider2D>());
        }
        foreach (Transform t in fruitCloneObj.transform.GetChild(1).GetChild(0))
        {
            if (t.childCount > 1)
            {
                Destroy(t.GetChild(1).GetComponent<PolygonCollider2D>());
            }
        }
        view.timerText.gameObject.SetActive(false);
        view.targetGroup.self.SetActive(false);
        view.menuBtn.SetActive(false);
        if (nowStageOrder > 0)
        {
            GameScene.storeView.enterBtn.SetActive(false);
        }
        fruitCloneObj.transform.SetSiblingIndex(0);
        fruitCloneObj.transform.localPosition = new Vector2(0, 180);
        fruitCloneObj.transform.GetChild(0).localScale = new Vector3(0.9f, 0.9f, 1f);
        fruitCloneObj.transform.GetChild(1).localScale = new Vector3(0.9f, 0.9f, 1f);
        sg.cancelBtnImg.color = view.UITextColor;
        sg.stageNumberText.color = view.UITextColor;
        sg.stageText.color = view.UITextColor;
        sg.shareBtnText.color = view.UITextColor;
        sg.exitBtnText.color = view.UITextColor;
        sg.shareBtnImg.color = view.UITextColor;
        sg.stageNumberText.text = view.stageNumberText.text;
        sg.attemptCountText.text = failCount.ToString();
        sg.attemptCountShadowText.text = sg.attemptCountText.text;
        sg.shareBtnObj.transform.localScale = zeroDotZeroOneV3;
        print(0);
        Scenes.ScreenFlash();
        yield return WaitFor.EndOfFrame;
    }
    /// <summary>
    /// Runs the share prompt on the card TakePhoto built. It resets the four bonus coins, swings
    /// the photo in, pops the share button, reveals the coins 0.25 s apart and unlocks the screen.
    /// It then logs a ShareSession and waits for canCloseSharePanel; closing slides the panel out,
    /// destroys the clone and restores what TakePhoto hid.
    /// </summary>
    private IEnumerator AskForShare()
    {
        for (int i = 0; i < 4; i++)
        {
            view.shareGroup.coinList[i].transform.localPosition = view.shareGroup.coinV3List[i];
            view.shareGroup.coinList[i].GetComponent<SpriteRenderer>().color = Color.white;
            view.shareGroup.coinList[i].SetActive(false);
        }
        sg.photo.transform.localScale = new Vector3(0.9f, 0.9f, 0f);
        sg.photo.transform.eulerAngles = new Vector3(0, 0, 0);
        sg.photoGroup.transform.eulerAngles = new Vector3(0, 0, -45);
        yield return new WaitForSeconds(0.5f);
        LeanTween.rotateLocal(sg.photoGroup, new Vector3(0, 0, 0), 0.25f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
        {
            LeanTween.rotate(sg.photo, new Vector3(0, 0, -3), 1).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
            LeanTween.scale(sg.shareBtnObj, oneDotTwoV3, 0.4f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.delayedCall(1f, () =>
                {
                    view.shareGroup.coinList[0].SetActive(true);
                });
                LeanTween.delayedCall(1.25f, () =>
                {
                    view.shareGroup.coinList[1].SetActive(true);
                });
                LeanTween.delayedCall(1.5f, () =>
                {
                    view.shareGroup.coinList[2].SetActive(true);
                });
                LeanTween.delayedCall(1.75f, () =>
                {
                    view.shareGroup.coinList[3].SetActive(true);
                });
                LeanTween.scale(sg.shareBtnObj, Vector3.one, 0.2f).setEase(LeanTweenType.easeInOutSine);
                Scenes.ScreenLock(false);
            });
        });
        // StageChangeIE has already advanced the stage, so the session records the stage just
        // cleared: nowStageOrder - 1, or 99 when the order is 0.
        TechMgr.Datastore.GameDb.shareSessionList.Add(new ShareSession() { stageOrder = nowStageOrder == 0 ? 99 : nowStageOrder - 1, failCount = TechMgr.Datastore.GameDb.stageDataList[nowStageOrder == 0 ? 99 : nowStageOrder - 1].failCount });
        yield return new WaitUntil(() => canCloseSharePanel);
        Scenes.ScreenLock(true);
        LeanTween.moveLocalX(sg.panel, -1440f, 0.33f).setEase(LeanTweenType.easeInSine);
        yield return new WaitForSeconds(0.33f);
        sg.panel.transform.localPosition = Vector2.zero;
        LeanTween.cancel(sg.photoGroup);
        sg.photoGroup.transform.rotation = new Quaternion(0, 0, 0, 0);
        canCloseSharePanel = false;
        Destroy(fruitCloneObj);
        sg.panel.SetActive(false);
        view.targetGroup.self.SetActive(true);
        view.menuBtn.SetActive(true);
        if (nowStageOrder > 0)
        {
            GameScene.storeView.enterBtn.SetActive(true);
        }
        GameStatus.isSharePhotoShowing = false;
        yield return WaitFor.EndOfFrame;
    }
    /// <summary>
    /// Captures a region of the screen to PNG and flies the four coins to the coin icon while
    /// videoFreeCoin coins are queued for GetCoin. It then opens the native share sheet with the
    /// saved file, marks the last ShareSession as answered and finally lets AskForShare close.
    /// </summary>
    private IEnumerator ScreenShotAndShare()
    {
        Scenes.ScreenLock(true);
        LeanTween.cancel(sg.photo);
        sg.photo.transform.eulerAngles = Vector3.zero;
        sg.photo.transform.localScale = Vector3.one;
        float width = 1024f;
        float height = 1280f;
        // The capture is 1024x1280 reference units scaled by Screen.height / 2272. On a 1080x2272
        // screen the scale is 1 and heightWidthRatio is 1080. That gives x = (1080 - 1071 + 50) /
        // 1080 / 2 * 1080 = 29.5 and y = 1260 - 640 = 620.
        float sizeFix = Screen.height / 2272f;
        Texture2D screenShot = new Texture2D((int)(width * sizeFix), (int)(height * sizeFix));
        // ReadPixels reads the finished frame, so the capture waits for the end of frame first.
        yield return WaitFor.EndOfFrame;
        float heightWidthRatio = Screen.width * (2272f / Screen.height);
        screenShot.ReadPixels(new Rect((heightWidthRatio - 1071f + 50f) / heightWidthRatio / 2 * Screen.width, sizeFix * (1260 - height / 2), width * sizeFix, height * sizeFix), 0, 0);
        screenShot.Apply();
        byte[] bytes = screenShot.EncodeToPNG();
        Destroy(screenShot);
        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/Screenshot.png", bytes);
        yield return WaitFor.EndOfFrame;

        for (int i = 0; i < 4; i++)
        {
            view.shareGroup.coinList[i].SetActive(true);
            LeanTween.move(view.shareGroup.coinList[i], view.coinImgTrans.position, 1f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.alpha(view.shareGroup.coinList[i], 0, 1f).setEase(LeanTweenType.easeInSine);
        }
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < 4; i++)
        {
            view.shareGroup.coinList[i].SetActive(false);
        }
        // Adds to any coins already queued instead of replacing them.
        getCoinWaitCount += OGTuner.globalParam.videoFreeCoin;
        StartCoroutine("GetCoin");
        yield return new WaitForSeconds(1f);
        TechMgr.NativeHelper.ShareCustomImage("I just passed the riskiest level in #KnifeIt!\nTry beat me now!", "http://share.example/knifeit", Application.persistentDataPath + "/Screenshot.png");
        TechMgr.Datastore.GameDb.shareSessionList[TechMgr.Datastore.GameDb.shareSessionList.Count - 1].response = true;
        yield return WaitFor.EndOfFrame;
        canCloseSharePanel = true;
    }
    /// <summary>
    /// Loss sequence. It stops the running stage coroutines on GameScene.main, counts a fail, grays
    /// the target pieces and the knife, zooms and shakes the target, flashes the two colliding
    /// knives red and may open the revive offer. Time-up fails skip the sticker, the zoom and the
    /// flash.
    /// </summary>
    private IEnumerator Fail()
    {
        GameStatus.isFail = true;
        GameStatus.canRotate = false;
        GameStatus.nowKnifeLeft = 0;
        riskyCount = 0;
        GameScene.instance.StoreCanvas.gameObject.SetActive(false);
        view.coinTextGroup.SetActive(false);
        GameScene.main.StopCoroutine("Timer");
        GameScene.main.StopCoroutine("RotateReverse");
        GameScene.main.StopCoroutine("RotateSpeedSwitch");
        GameScene.main.StopCoroutine("Shot");
        view.attemptGroup.SetActive(false);
        Scenes.ScreenLock(true);

        view.leftCount.SetActive(false);
        // Counted before ShowRevivePanel logs its session, so that session includes this fail.
        failCount++;
        // Resets any altered time scale to 1 before the timed waits below.
        if (Time.timeScale != 1)
        {
            Time.timeScale = 1f;
        }
        view.playerKnife.SetActive(false);
        view.playerKnifeStaticShadow.SetActive(false);
        // Integer Random.Range excludes the maximum, so the sticker is 0-3 for other fruits and
        // 1-3 for fruit 0.
        nowStickerNumber = TechMgr.Datastore.GameDb.nowFruitOrder != 0 ? UnityEngine.Random.Range(0, 4) : UnityEngine.Random.Range(1, 4);
        if (!GameStatus.isTimeUp)
        {
            StartCoroutine("StickerEnter");
        }
        clockGroup.rotateObj.SetActive(false);
        clockGroup.speedObj.SetActive(false);
        clockGroup.speedObj2.SetActive(false);
        for (int i = 0; i < targetGroup.rotateTransform.childCount; i++)
        {
            targetGroup.rotateTransform.GetChild(i).GetComponent<SpriteRenderer>().material = view.grayMaterial;
        }
        view.playerKnifeSpriteRenderer.material = view.grayMaterial;
        view.grayMaterial.SetFloat("_GrayLevel", 0f);
        view.blackBg.SetActive(true);
        if (!GameStatus.isTimeUp)
        {
            LeanTween.scale(targetGroup.self, new Vector2(2, 2), 0.2f).setEase(LeanTweenType.easeInOutSine);
            LeanTween.moveLocalY(targetGroup.self, targetGroup.self.transform.localPosition.y + fixFailY, 0.2f).setEase(LeanTweenType.easeInOutSine);
        }
        ClearTmp();
        yield return WaitFor.s0_2;

        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Fail);
        Shake(targetGroup.self, 0.1f, 0.5f, false);
        if (!GameStatus.isTimeUp)
        {
            view.timerText.gameObject.SetActive(false);
            touchPlayer[0].GetComponent<SpriteRenderer>().material = view.failGrayMaterial;
            touchPlayer[1].GetComponent<SpriteRenderer>().material = view.failGrayMaterial;
            touchPlayer[0].GetComponent<SpriteRenderer>().sortingOrder = touchPlayer[1].GetComponent<SpriteRenderer>().sortingOrder - 1;
            // Tints the shared failGrayMaterial from (1,0,0) to white, down to (1,0.25,0.25), back
            // to white and down again, 0.15 s per leg. Both colliding knives use that material.
            LeanTween.value(touchPlayer[0], (value) => view.failGrayMaterial.SetColor("_Color", new Color(1, value, value, 1)), 0f, 1f, 0.15f);
            yield return WaitFor.s0_15;
            LeanTween.value(touchPlayer[0], (value) => view.failGrayMaterial.SetColor("_Color", new Color(1, value, value, 1)), 1f, 0.25f, 0.15f);
            yield return WaitFor.s0_15;
            LeanTween.value(touchPlayer[0], (value) => view.failGrayMaterial.SetColor("_Color", new Color(1, value, value, 1)), 0.25f, 1f, 0.15f);
            yield return WaitFor.s0_15;
            LeanTween.value(touchPlayer[0], (value) => view.failGrayMaterial.SetColor("_Color", new Color(1, value, value, 1)), 1f, 0.25f, 0.15f);
        }
        yield return WaitFor.s0_15;
        Scenes.ScreenLock(false);
        // The revive offer needs all of these: not a time-up, nowKnifePoked equal to the stage's
        // knifeLeft, a stage above 5, and canRevive still set. Clearing canRevive here limits it
        // to one offer per stage build.
        if (!GameStatus.isTimeUp && GameStatus.nowKnifePoked == OGTuner.stageParam[nowStageOrder].knifeLeft)
        {
            if (nowStageOrder > 5)
            {
                if (GameStatus.canRevive)
                {
                    GameStatus.canRevive = false;
                    yield return StartCoroutine("ShowRevivePanel");
                }
            }
        }
    }
    /// <summary>
    /// Countdown for the revive offer. The fruit steps through masks 0 to 8, each step with a clock
    /// shake and an eat sound, and the no button appears at the fourth step. Each step waits on a
    /// delayed call that bumps reviveAnimationOrder; the delays sum to 7.6 s (1, 0.4, 0.4, 1, 0.6,
    /// 0.6, 1, 0.8, 0.8, 1). At the end canRevivePass lets ShowRevivePanel finish.
    /// </summary>
    private IEnumerator RevivePanel_EatFruitAnimation()
    {
        var tmpV3 = view.revivePanel.clock.transform.localPosition;
        reviveAnimationOrder = 0;
        LeanTween.delayedCall(view.revivePanel.clock, 1f, () =>
        {
            reviveAnimationOrder++;
        });
        yield return new WaitUntil(() => reviveAnimationOrder > 0);
        // Cancelling the clock's tweens ends the previous shake, and later steps put the clock
        // back at tmpV3 because Shake without screen lock does not restore the position.
        LeanTween.cancel(view.revivePanel.clock);
        view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[0].transform);
        Shake(view.revivePanel.clock, 8f, 0.2f, false);
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
        LeanTween.delayedCall(view.revivePanel.clock, 0.4f, () =>
        {
            reviveAnimationOrder++;
        });
        yield return new WaitUntil(() => reviveAnimationOrder > 1);
        LeanTween.cancel(view.revivePanel.clock);
        view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[1].transform);
        view.revivePanel.clock.transform.localPosition = tmpV3;
        Shake(view.revivePanel.clock, 8f, 0.2f, false);
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
        LeanTween.delayedCall(view.revivePanel.clock, 0.4f, () =>
        {
            reviveAnimationOrder++;
        });
        yield return new WaitUntil(() => reviveAnimationOrder > 2);
        LeanTween.cancel(view.revivePanel.clock);
        view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[2].transform);
        view.revivePanel.clock.transform.localPosition = tmpV3;
        Shake(view.revivePanel.clock, 10f, 0.2f, false);
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
        LeanTween.delayedCall(view.revivePanel.clock, 1f, () =>
        {
            reviveAnimationOrder++;
        });
        yield return new WaitUntil(() => reviveAnimationOrder > 3);
        LeanTween.cancel(view.revivePanel.clock);
        view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[3].transform);
        view.revivePanel.clock.transform.localPosition = tmpV3;
        Shake(view.revivePanel.clock, 8f, 0.2f, false);
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
        view.revivePanel.noBtnObj.SetActive(true);
        LeanTween.delayedCall(view.revivePanel.clock, 0.6f, () =>
        {
            reviveAnimationOrder++;
        });
        yield return new WaitUntil(() => reviveAnimationOrder > 4);
        LeanTween.cancel(view.revivePanel.clock);
        view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[4].transform);
        view.revivePanel.clock.transform.localPosition = tmpV3;
        Shake(view.revivePanel.clock, 8f, 0.2f, false);
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
        LeanTween.delayedCall(view.revivePanel.clock, 0.6f, () =>
        {
            reviveAnimationOrder++;
        });
        yield return new WaitUntil(() => reviveAnimationOrder > 5);
        LeanTween.cancel(view.revivePanel.clock);
        view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[5].transform);
        view.revivePanel.clock.transform.localPosition = tmpV3;
        Shake(view.revivePanel.clock, 10f, 0.2f, false);
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
        LeanTween.delayedCall(view.revivePanel.clock, 1f, () =>
        {
            reviveAnimationOrder++;
        });
        yield return new WaitUntil(() => reviveAnimationOrder > 6);
        LeanTween.cancel(view.revivePanel.clock);
        view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[6].transform);
        view.revivePanel.clock.transform.localPosition = tmpV3;
        Shake(view.revivePanel.clock, 10f, 0.2f, false);
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
        LeanTween.delayedCall(view.revivePanel.clock, 0.8f, () =>
        {
            reviveAnimationOrder++;
        });
        yield return new WaitUntil(() => reviveAnimationOrder > 7);
        LeanTween.cancel(view.revivePanel.clock);
        view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[7].transform);
        view.revivePanel.clock.transform.localPosition = tmpV3;
        Shake(view.revivePanel.clock, 10f, 0.2f, false);
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
        LeanTween.delayedCall(view.revivePanel.clock, 0.8f, () =>
        {
            reviveAnimationOrder++;
        });
        yield return new WaitUntil(() => reviveAnimationOrder > 8);
        LeanTween.cancel(view.revivePanel.clock);
        view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[8].transform);
        view.revivePanel.clock.transform.localPosition = tmpV3;
        Shake(view.revivePanel.clock, 10f, 0.2f, false);
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
        LeanTween.delayedCall(view.revivePanel.clock, 1f, () =>
        {
            reviveAnimationOrder++;
        });
        yield return new WaitUntil(() => reviveAnimationOrder > 9);
        view.revivePanel.clock.transform.localPosition = tmpV3;
        LeanTween.cancel(view.revivePanel.clock);
        canRevivePass = true;
    }
    /// <summary>
    /// Shows the revive offer and waits until the countdown ends. A rewarded video stops this
    /// coroutine from VideoRewarded_Revive.
    /// </summary>
    private IEnumerator ShowRevivePanel()
    {
        // Resets the panel: the yes button shows, the no button waits for the countdown, and the
        // fruit image copies the current fruit's sprite.
        view.revivePanel.self.SetActive(true);
        view.revivePanel.fruit.SetActive(true);
        view.revivePanel.yesBtnObj.SetActive(true);
        view.revivePanel.noBtnObj.SetActive(false);
        view.revivePanel.fruit.GetComponent<Image>().sprite = view.targetSetList[TechMgr.Datastore.GameDb.nowFruitOrder].mainObj.GetComponent<SpriteRenderer>().sprite;
        if (!TechMgr.Ad.HasVideo())
        {
            TechMgr.Ad.LoadVideo();
        }
        StartCoroutine("RevivePanel_EatFruitAnimation");
        // Logs the offer with app time, stage time, stage index and its fail count.
        TechMgr.Datastore.GameDb.reviveSessionList.Add(new ReviveSession() { onAppTime = TechMgr.Stats.AccumAppTimeInSeconds, onStageTime = TechMgr.Datastore.GameDb.stageDataList[nowStageOrder].stageTimer, onStageOrder = nowStageOrder, failCount = TechMgr.Datastore.GameDb.stageDataList[nowStageOrder].failCount });
        yield return new WaitUntil(() => canRevivePass);
        view.revivePanel.yesBtnObj.SetActive(false);
        view.revivePanel.noBtnObj.SetActive(false);
        Scenes.ScreenLock(true);
        canRevivePass = false;
        LeanTween.cancel(view.revivePanel.clock);
        // If canRevivePass arrives before the countdown reached the end, the masks not yet reached
        // are stepped through 0.1 s apart. A stop at order 4 plays masks 4 to 8, while after the
        // full countdown (order 10) none play.
        for (int i = 2; i < 9; i++)
        {
            if (reviveAnimationOrder < i + 1)
            {
                view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[i].transform);
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
                yield return new WaitForSeconds(0.1f);
            }
        }
        view.revivePanel.fruit.transform.SetParent(view.revivePanel.clock.transform);
        view.revivePanel.fruit.SetActive(false);
        yield return new WaitForSeconds(1f);
        LeanTween.cancel(view.revivePanel.clock);
        view.revivePanel.self.SetActive(false);
        Scenes.ScreenLock(false);
    }
    /// <summary>
    /// Shakes obj with four chained Y legs (+value, -value, +value/2, -value/2) and a parallel X
    /// chain, each leg going out and back. Legs last second/8 or second/16, so with second 0.5 they
    /// take 0.0625 s and 0.03125 s. Each leg reads the current position when it starts. The start
    /// position is restored, along with the unlock, only when isScreenLock is true.
    /// </summary>
    public void Shake(GameObject obj, float value, float second, bool isScreenLock)
    {
        if (isScreenLock)
        {
            Scenes.ScreenLock(true);
        }
        Vector3 tmpV3 = obj.transform.localPosition;
        LeanTween.moveLocalY(obj, obj.transform.localPosition.y + value, second / 8).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
        {
            LeanTween.moveLocalY(obj, obj.transform.localPosition.y - value, second / 8).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
            {
                LeanTween.moveLocalY(obj, obj.transform.localPosition.y + value / 2, second / 16).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                {
                    LeanTween.moveLocalY(obj, obj.transform.localPosition.y - value / 2, second / 16).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                    {
                        if (isScreenLock)
                        {
                            Scenes.ScreenLock(false);
                            obj.transform.localPosition = tmpV3;
                        }
                    });
                });
            });
        });
        LeanTween.moveLocalX(obj, obj.transform.localPosition.x + value, second / 16).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
        {
            LeanTween.moveLocalX(obj, obj.transform.localPosition.x - value, second / 8).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
            {
                LeanTween.moveLocalX(obj, obj.transform.localPosition.x + value / 2, second / 16).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                {
                    LeanTween.moveLocalX(obj, obj.transform.localPosition.x - value / 2, second / 16).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
                });
            });
        });
    }
    /// <summary>
    /// Lighter two-step shake: Y goes out and back by value with legs of second/4, and X by value
    /// with legs of second/6 then second/4. The position is not restored afterwards.
    /// </summary>
    public void ShakeOnce(GameObject obj, float value, float second)
    {
        LeanTween.moveLocalY(obj, obj.transform.localPosition.y + value, second / 4).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
        {
            LeanTween.moveLocalY(obj, obj.transform.localPosition.y - value, second / 4).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
        });
        LeanTween.moveLocalX(obj, obj.transform.localPosition.x + value, second / 6).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
        {
            LeanTween.moveLocalX(obj, obj.transform.localPosition.x - value, second / 4).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
        });
    }
    /// <summary>
    /// Slides the sticker group to x -250 and animates sticker nowStickerNumber. Each timed step is
    /// tied to stickerGroup, so InitSticker's cancel on the group stops the endless loops.
    /// </summary>
    private IEnumerator StickerEnter()
    {
        LeanTween.moveLocalX(view.stickerGroup, -250, 0.4f).setEase(LeanTweenType.easeOutSine);
        view.stickerArray[nowStickerNumber].objGroup.SetActive(true);
        switch (nowStickerNumber)
        {
            case 1:
                view.stickerArray[1].Item[4].SetActive(false);
                for (int i = 0; i < view.stickerArray[1].Item.Length; i++)
                {
                    // Shows the frame for the fail count, capped at 3: one fail shows item 1 and
                    // five fails show item 3. Item 4 is hidden by this loop and shown after the
                    // tilt finishes.
                    view.stickerArray[1].Item[i].SetActive(i == (failCount > 3 ? 3 : failCount));
                }
                LeanTween.rotateZ(view.stickerArray[1].objGroup, -30, 0.4f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
                {
                    view.stickerArray[1].Item[4].SetActive(true);
                });
                break;
            case 0:
                //スタンプ登場
                LeanTween.delayedCall(view.stickerGroup, 0.4f, () =>
                {
                    view.stickerArray[0].Item[1].SetActive(true);
                    LeanTween.delayedCall(view.stickerGroup, 0.8f, () =>
                    {
                        LeanTween.moveLocalY(view.stickerArray[0].Item[1], 10, 0.1f).setLoopPingPong(1);
                    }).setLoopPingPong(-1);
                });
                LeanTween.delayedCall(view.stickerGroup, 0.5f, () =>
                {
                    view.stickerArray[0].Item[2].SetActive(true);
                    LeanTween.delayedCall(view.stickerGroup, 0.8f, () =>
                    {
                        LeanTween.moveLocalY(view.stickerArray[0].Item[2], 10, 0.1f).setLoopPingPong(1);
                    }).setLoopPingPong(-1);
                });
                LeanTween.delayedCall(view.stickerGroup, 0.6f, () =>
                {
                    view.stickerArray[0].Item[3].SetActive(true);
                    LeanTween.delayedCall(view.stickerGroup, 0.8f, () =>
                    {
                        LeanTween.moveLocalY(view.stickerArray[0].Item[3], 10, 0.1f).setLoopPingPong(1);
                    }).setLoopPingPong(-1);
                });
                //ハートグルグルを回す
                LeanTween.delayedCall(view.stickerGroup, 0.4f, () =>
                {
                    LeanTween.rotateZ(view.stickerArray[0].Item[0], 15, 0.5f).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong(-1);
                });
                break;
            case 2:
                LeanTween.delayedCall(view.stickerGroup, 0.5f, () =>
                {
                    view.stickerArray[2].Item[0].SetActive(false);
                    view.stickerArray[2].Item[1].SetActive(true);
                    LeanTween.delayedCall(view.stickerGroup, 0.25f, () =>
                    {
                        view.stickerArray[2].Item[2].SetActive(!view.stickerArray[2].Item[2].activeSelf);
                        view.stickerArray[2].Item[3].SetActive(!view.stickerArray[2].Item[3].activeSelf);
                    }).setLoopPingPong(-1);
                    LeanTween.delayedCall(view.stickerGroup, 0.25f, () =>
                    {
                        view.stickerArray[2].Item[4].SetActive(true);
                        LeanTween.scale(view.stickerArray[2].Item[4], new Vector3(1.1f, 1.1f, 1), 0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
                    });
                    LeanTween.delayedCall(view.stickerGroup, 0.8f, () =>
                    {
                        LeanTween.scaleY(view.stickerArray[2].Item[1], 0.8f, 0.1f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setOnComplete(() =>
                        {
                            LeanTween.scaleY(view.stickerArray[2].Item[1], 0.9f, 0.1f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
                        });
                    }).setLoopPingPong(-1);
                });
                break;
            case 3:
                LeanTween.delayedCall(view.stickerGroup, 0.5f, () =>
                {
                    view.stickerArray[3].Item[0].SetActive(false);
                    view.stickerArray[3].Item[1].SetActive(true);
                    LeanTween.delayedCall(view.stickerGroup, 0.2f, () =>
                    {
                        view.stickerArray[3].Item[1].SetActive(false);
                        view.stickerArray[3].Item[2].SetActive(true);
                        LeanTween.delayedCall(view.stickerGroup, 0.2f, () =>
                        {
                            view.stickerArray[3].Item[3].SetActive(true);
                            LeanTween.scale(view.stickerArray[3].Item[3], new Vector3(1.1f, 1.1f, 1), 0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
                        });
                    });
                });
                break;
        }
        yield return null;
    }
    /// <summary>
    /// Drains getCoinWaitCount one coin at a time into coinHoldCount, which updates the label and
    /// the badge, and into the current stage's earned and coinLeft stats. The tick shrinks as the
    /// queue grows: 50 coins give 0.05 - 0.02 = 0.03 s, with 0.072 s between coins. From 63 coins
    /// the tick is under 0.025, and sound and bounce play on every other coin.
    /// </summary>
    private IEnumerator GetCoin()
    {
        isGettingCoin = true;
        float time = 0.05f - (getCoinWaitCount * 0.0004f);
        bool canPlaySfx = true;
        while (getCoinWaitCount > 0)
        {
            coinHoldCount++;
            TechMgr.Datastore.GameDb.coinEarnedCount++;
            // Each credited coin lowers the current stage's coinLeft, which SetStageStaticObj
            // reads when deciding how many coins to spawn.
            TechMgr.Datastore.GameDb.stageDataList[TechMgr.Datastore.GameDb.nowStageOrder].coinLeft--;
            TechMgr.Datastore.GameDb.stageDataList[TechMgr.Datastore.GameDb.nowStageOrder].coinEarned++;
            getCoinWaitCount--;
            if (canPlaySfx)
            {
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.CoinGet);
                LeanTween.moveLocalY(view.coinImgObj, view.coinImgObj.transform.localPosition.y + 20f, time).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
                LeanTween.scale(view.coinImgObj, new Vector3(0.9f, 1.1f, 1f), time).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
            }
            if (time < 0.025)
            {
                canPlaySfx = !canPlaySfx;
            }
            yield return new WaitForSeconds(time * 2.4f);
        }
        // Puts the icon back after the bounces, since each ping-pong started from wherever the
        // icon was at that moment.
        view.coinImgObj.transform.position = view.coinImgPos;
        view.coinImgObj.transform.localScale = Vector3.one;
        isGettingCoin = false;
    }
    #endregion      
    #region Event
    /// <summary>
    /// Preloads the next rewarded video after one closes, if none is ready.
    /// </summary>
    public void OnVideoClosed()
    {
        if (!TechMgr.Ad.HasVideo())
        {
            TechMgr.Ad.LoadVideo();
        }
    }
    /// <summary>
    /// Dispatches on GameStatus.videoRewardType and ignores the ad's own type and amount. Any value
    /// other than "Revive" or "Coin" grants nothing.
    /// </summary>
    public void OnVideoRewarded(string type, double amount)
    {
        switch (GameStatus.videoRewardType)
        {
            case "Revive":
                StartCoroutine("VideoRewarded_Revive");
                break;
            case "Coin":
                StartCoroutine("VideoRewarded_Coin");
                break;
        }
    }
    /// <summary>
    /// Revives the failed attempt. It stops the revive panel and countdown by name, undoes the fail
    /// visuals, and restores one knife by setting knifeLeft to 1 and taking back the last poke. It
    /// then restarts the stage's reverse, speed and timer coroutines as the stage data asks and
    /// destroys one of the two colliding knives. isRevive stays true until the screen unlocks.
    /// </summary>
    private IEnumerator VideoRewarded_Revive()
    {
        Scenes.ScreenLock(true);
        GameStatus.isRevive = true;
        StopCoroutine("ShowRevivePanel");
        StopCoroutine("RevivePanel_EatFruitAnimation");
        LeanTween.cancel(view.revivePanel.clock);
        // The fruit goes back under the clock, as at the end of ShowRevivePanel, so the next offer
        // starts from the same parent.
        view.revivePanel.fruit.transform.SetParent(view.revivePanel.clock.transform);
        view.revivePanel.self.SetActive(false);
        InitSticker();
        yield return new WaitForSeconds(0.5f);
        if (TechMgr.Datastore.GameDb.highestStageOrderStay > 0)
        {
            GameScene.instance.StoreCanvas.gameObject.SetActive(true);
            view.coinTextGroup.SetActive(true);
        }
        GameStatus.isFail = false;
        GameStatus.canRotate = true;
        GameStatus.nowKnifeLeft = 1;
        GameStatus.nowKnifePoked--;
        riskyCount = 0;
        GameScene.instance.StoreCanvas.gameObject.SetActive(true);
        if (OGTuner.stageParam[nowStageOrder].reverseTime != 0)
        {
            clockGroup.rotateObj.SetActive(true);
            // The clock fill direction is the opposite of startInCW.
            clockGroup.rotateImg.fillClockwise = !OGTuner.stageParam[nowStageOrder].startInCW;
            GameScene.main.StartCoroutine("RotateReverse");
        }
        if (OGTuner.stageParam[nowStageOrder].speedSwitchTime != 0)
        {
            // The speed clocks are shown only when there is no reverse clock, but the speed
            // coroutine runs either way.
            if (OGTuner.stageParam[nowStageOrder].reverseTime == 0)
            {
                clockGroup.speedObj.SetActive(true);
                clockGroup.speedObj2.SetActive(true);
                clockGroup.speedImg.fillClockwise = !OGTuner.stageParam[nowStageOrder].startInCW;
                clockGroup.speedImg2.fillClockwise = !OGTuner.stageParam[nowStageOrder].startInCW;
            }
            GameScene.main.StartCoroutine("RotateSpeedSwitch");
        }
        if (OGTuner.stageParam[nowStageOrder].timer != 0)
        {
            view.timerText.gameObject.SetActive(true);
            GameScene.main.StartCoroutine("Timer");
        }
        else
        {
            view.timerText.gameObject.SetActive(false);
        }
        view.attemptGroup.SetActive(true);
        view.leftCount.SetActive(true);
        view.playerKnife.SetActive(true);
        view.playerKnifeStaticShadow.SetActive(true);
        for (int i = 0; i < targetGroup.rotateTransform.childCount; i++)
        {
            targetGroup.rotateTransform.GetChild(i).GetComponent<SpriteRenderer>().material = view.defaultMaterial;
        }
        view.playerKnifeSpriteRenderer.material = view.defaultMaterial;
        view.grayMaterial.SetFloat("_GrayLevel", 1f);
        view.blackBg.SetActive(false);
        touchPlayer[0].GetComponent<SpriteRenderer>().material = view.defaultMaterial;
        touchPlayer[1].GetComponent<SpriteRenderer>().material = view.defaultMaterial;
        touchPlayer[0].GetComponent<SpriteRenderer>().sortingOrder = touchPlayer[0].GetComponent<SpriteRenderer>().sortingOrder + 1;
        // The knife with the higher knifePokeOrder is destroyed and the other stays stuck.
        if (touchPlayer[0].GetComponent<Knife>().knifePokeOrder > touchPlayer[1].GetComponent<Knife>().knifePokeOrder)
        {
            Destroy(touchPlayer[0]);
        }
        else
        {
            Destroy(touchPlayer[1]);
        }
        view.targetGroup.self.transform.localScale = Vector2.one;
        targetGroup.self.transform.localPosition = new Vector3(targetGroup.self.transform.localPosition.x, 300, 0);
        Scenes.ScreenFlash(1f, false, false);
        Scenes.ScreenLock(false);
        GameStatus.isRevive = false;

        // A "second chance" label fades in over 2 s and out over 1.5 s while the knife counter is
        // transparent, then the counter fades back in.
        view.secondChanceObj.SetActive(true);
        view.leftCountText.color = new Color(view.leftCountText.color.r, view.leftCountText.color.g, view.leftCountText.color.b, 0);
        LeanTween.textAlpha(view.secondChanceObj.GetComponent<RectTransform>(), 1, 2f).setOnComplete(() =>
        {
            LeanTween.textAlpha(view.secondChanceObj.GetComponent<RectTransform>(), 0, 1.5f).setOnComplete(() =>
            {
                view.secondChanceObj.SetActive(false);
                LeanTween.textAlpha(view.leftCountText.GetComponent<RectTransform>(), 1, 0.5f);
            });
        });
    }
    /// <summary>
    /// Coin reward panel. It pops VideoRewardCoin coin images 0.05 s apart, shows the videoFreeCoin
    /// amount, then flies the images to the coin icon while GetCoin credits the amount. Afterwards
    /// it closes the worm dialog if open, or otherwise marks the latest not-enough-coin session as
    /// rewarded. coinList and coinPosList need at least VideoRewardCoin entries.
    /// </summary>
    private IEnumerator VideoRewarded_Coin()
    {
        Scenes.ScreenLock(true);
        view.videoCoinPanel.self.SetActive(true);
        view.videoCoinPanel.textObj.transform.localScale = Vector3.zero;
        for (int i = 0; i < OGTuner.globalParam.VideoRewardCoin; i++)
        {
            view.videoCoinPanel.coinList[i].GetComponent<Image>().color = Color.white;
            view.videoCoinPanel.coinList[i].transform.position = view.videoCoinPanel.coinPosList[i];
            view.videoCoinPanel.coinList[i].transform.localScale = Vector3.zero;
        }
        int animationOrder = 0;
        for (int i = 0; i < OGTuner.globalParam.VideoRewardCoin; i++)
        {
            LeanTween.scale(view.videoCoinPanel.coinList[i], new Vector3(0.6f, 0.6f, 1), 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                // animationOrder is shared by every completion callback and advances once per
                // call. Each finished pop therefore shrinks the next coin in completion order,
                // which matches start order because all pops last 0.2 s.
                LeanTween.scale(view.videoCoinPanel.coinList[animationOrder++], new Vector3(0.4f, 0.4f, 1), 0.1f).setEase(LeanTweenType.easeInSine);
            });
            yield return new WaitForSeconds(0.05f);
        }
        // Replaces any queued count with the reward amount.
        getCoinWaitCount = OGTuner.globalParam.videoFreeCoin;
        view.videoCoinPanel.textObj.GetComponent<Text>().text = getCoinWaitCount.ToString();
        LeanTween.scale(view.videoCoinPanel.textObj, new Vector3(1.5f, 1.5f, 1), 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(view.videoCoinPanel.textObj, Vector3.one, 0.1f).setEase(LeanTweenType.easeInSine);
        });
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < OGTuner.globalParam.VideoRewardCoin; i++)
        {
            LeanTween.move(view.videoCoinPanel.coinList[i], view.coinImgTrans.position, 0.4f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.scale(view.videoCoinPanel.coinList[i], new Vector3(0.2f, 0.2f, 1), 0.4f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.alpha(view.videoCoinPanel.coinList[i].GetComponent<RectTransform>(), 0, 0.4f).setEase(LeanTweenType.easeInExpo).setOnComplete(() =>
            {
                // The first fade to finish starts GetCoin, and later ones see isGettingCoin and
                // skip.
                if (!isGettingCoin)
                {
                    StartCoroutine("GetCoin");
                }
            });
            yield return new WaitForSeconds(0.01f);
        }
        yield return new WaitForSeconds(1f);
        if (view.wormDialogPanel.self.activeSelf)
        {
            GameStatus.canEndWormAnimation = true;
            GameStatus.canShowWorm = false;
            view.wormDialogPanel.self.SetActive(false);
            GameScene.storeView.wormFreeCoinBtn.SetActive(true);
        }
        else
        {
            // Without the worm dialog, notEnoughCoinSessionList must hold at least one entry.
            TechMgr.Datastore.GameDb.notEnoughCoinSessionList[TechMgr.Datastore.GameDb.notEnoughCoinSessionList.Count - 1].isGotReward = true;
        }
        view.videoCoinPanel.self.SetActive(false);
        Scenes.ScreenLock(false);
    }
    #endregion
}
