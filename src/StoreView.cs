/*
 * Builds and lays out the store's three item grids (fruit, knife, wall) and keeps them in step
 * with the store model and saved game data. InitStore is the entry point. It caches transforms and
 * then switches nowTag to each category in turn, so that nowPanelTransform, nowItemList and the
 * saved-state properties refer to that category. For each category it creates one frame per item
 * and finally calls ResortItem. ResortItem reorders the frames on screen, assigns tiered prices
 * from a persisted step value, and fills the model's totals and locked-price list. Each frame's
 * button forwards clicks to the controller by its index.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class StoreView : MonoBehaviour
{
    /// <summary>
    /// Model and Ctrl read and write the static store model and controller on GameScene, so every
    /// StoreView shares the same instances.
    /// </summary>
    StoreModel Model { get { return GameScene.storeModel; } set { GameScene.storeModel = value; } }
    StoreController Ctrl { get { return GameScene.storeCtrl; } set { GameScene.storeCtrl = value; } }

    /// <summary>
    /// One entry per frame per category. Index 0 is a placeholder that InitStore adds but never
    /// fills, so item n sits at index n.
    /// </summary>
    public List<FrameList> fruitFrameList = new List<FrameList>();
    public List<FrameList> knifeFrameList = new List<FrameList>();
    public List<FrameList> wallFrameList = new List<FrameList>();

    /// <summary>
    /// LockItemMaterial goes on the main image of unsold fruit and knife items, and
    /// LockItemWallMaterial on unsold wall items (see SetSold).
    /// </summary>
    public Material LockItemMaterial;
    public Material LockItemWallMaterial;

    [Serializable]
    public class Reminder
    {
        /// <summary>
        /// Inspector-assigned reminder widgets. bannerRT is cached in InitStore, and the banner's
        /// starting x is stored in the model.
        /// </summary>
        public GameObject groupObj;
        public RectTransform shadowRT;
        public GameObject bannerObj;
        [HideInInspector]
        public RectTransform bannerRT;
        public Transform lightTransform;
        public GameObject itemBoxObj;
    }
    public Reminder reminder;

    [Header("Panel")]
    public GameObject panel;
    public StoreTab[] storeTab;
    public GameObject newTag;
    [Serializable]
    public class StoreTab
    {
        /// <summary>
        /// tabTransform is filled from tabObj in InitStore.
        /// </summary>
        public GameObject tabObj;
        [HideInInspector]
        public Transform tabTransform;
        public GameObject baseObj;
        public Text tagText;
    }
    public Color selectTabColor;

    [Header("-ScrollView")]
    public ScrollRect scrollView;

    public GameObject fruitPanel;
    [HideInInspector]
    public Transform fruitPanelTransform;
    [HideInInspector]
    public RectTransform fruitPanelRT;
    public GameObject knifePanel;
    [HideInInspector]
    public Transform knifePanelTransform;
    [HideInInspector]
    public RectTransform knifePanelRT;
    public GameObject wallPanel;
    [HideInInspector]
    public Transform wallPanelTransform;
    [HideInInspector]
    public RectTransform wallPanelRT;
    /// <summary>
    /// Panel of the category being built. SetFrame01 and SetNewFrameBox act on its children.
    /// </summary>
    private Transform nowPanelTransform;

    public GameObject selectFrameObj;
    public Transform selectFrameTransform;
    public RectTransform selectFrameRectTransform;
    public GameObject selectBase;

    public class FrameList
    {
        /// <summary>
        /// Runtime data for one frame: its scene objects, plus the sku, price, sold flag and tag
        /// string copied from the configured item list. order is the frame's index at build time.
        /// </summary>
        public GameObject self;
        public GameObject itemObj;
        public Text priceText;
        public bool isLight;

        public int order;
        public string sku;
        public int price;
        public bool isSold;
        public string tag;
    }
    /// <summary>
    /// Configured item list for the current category, set by the nowTag setter and read by
    /// SetFrame01 by frame index.
    /// </summary>
    private List<FrameList> nowItemList;
    [Serializable]
    public class FrameTag
    {
        /// <summary>
        /// One badge object per tag kind. SetFrameTag moves the object itself under a frame, so at
        /// most one frame per category shows each badge.
        /// </summary>
        public GameObject no1;
        public GameObject no2;
        public GameObject no3;
        public GameObject hot;
    }
    public FrameTag fruitFrameTag;
    public FrameTag knifeFrameTag;
    public FrameTag wallFrameTag;
    
    [Space]
    public GameObject enterBtn;

    public GameObject noticeObj;
    [HideInInspector]
    public RectTransform noticeRT;
    [HideInInspector]
    public Vector3 noticeLPos;
    public GameObject noticeShadowObj;
    [HideInInspector]
    public RectTransform noticeShadowRT;
    [HideInInspector]
    public Vector3 noticeShadowLPos;

    public Text noticeText;

    [Serializable]
    public class NewItemAnime
    {
        public GameObject groupObj;
        public GameObject lightObj;
        public Text bannerText;
    }
    public NewItemAnime newItemAnime;

    public GameObject itemNameLineObj;
    public Text itemNameText;

    public GameObject SelectBtnGroupObj;
    public GameObject BuyBtnGroupObj;

    public GameObject dialogBox;
    public GameObject dialogText;
    public GameObject tick;

    [Header("TopGroup")]
    public GameObject topGroup;
    public GameObject coinBase;

    [Header("Resources")]
    public List<Sprite> wallItemSetList;
    public GameObject frameBoxDefaultObj;
    public GameObject fruitItemDefaultObj;
    public GameObject knifeItemDefaultObj;
    public GameObject wallItemDefaultObj;

    public GameObject reminderItem;

    public GameObject wormFreeCoinBtn;
    public List<GameObject> wormList;

    /* MemberVar */
    private NowStoreTag nowTag
    {
        // Setting nowTag stores it in the model and also retargets nowPanelTransform and
        // nowItemList, keeping panel and item list in step. A value other than the three
        // categories changes only the model.
        get { return Model.nowTag; }
        set
        {
            Model.nowTag = value;

            switch (Model.nowTag)
            {
                case NowStoreTag.Fruit:
                    nowPanelTransform = fruitPanelTransform;
                    nowItemList = OGTuner.globalParam.fruitItemList;
                    break;
                case NowStoreTag.Knife:
                    nowPanelTransform = knifePanelTransform;
                    nowItemList = OGTuner.globalParam.knifeItemList;
                    break;
                case NowStoreTag.Wall:
                    nowPanelTransform = wallPanelTransform;
                    nowItemList = OGTuner.globalParam.wallItemList;
                    break;
            }
        }
    }

    /// <summary>
    /// Selects the saved GameDb sold list for Model.nowTag. Reads fall back to the wall list for
    /// any other tag, while writes for any other tag are dropped; the two properties below follow
    /// the same rule.
    /// </summary>
    private List<bool> isSoldNowFrame
    {
        get
        {
            switch (Model.nowTag)
            {
                case NowStoreTag.Fruit:
                    return TechMgr.Datastore.GameDb.isSoldFruitFrame;
                case NowStoreTag.Knife:
                    return TechMgr.Datastore.GameDb.isSoldKnifeFrame;
                default:
                    return TechMgr.Datastore.GameDb.isSoldWallFrame;
            }
        }
        set
        {
            switch (Model.nowTag)
            {
                case NowStoreTag.Fruit:
                    TechMgr.Datastore.GameDb.isSoldFruitFrame = value;
                    break;
                case NowStoreTag.Knife:
                    TechMgr.Datastore.GameDb.isSoldKnifeFrame = value;
                    break;
                case NowStoreTag.Wall:
                    TechMgr.Datastore.GameDb.isSoldWallFrame = value;
                    break;
            }
        }
    }

    /// <summary>
    /// Unlocked indices live on the model rather than in saved data. SetSold adds to the list
    /// returned here.
    /// </summary>
    private List<int> unlockedNowFrameIndex
    {
        get
        {
            switch (Model.nowTag)
            {
                case NowStoreTag.Fruit:
                    return Model.unlockedFruitFrameIndex;
                case NowStoreTag.Knife:
                    return Model.unlockedKnifeFrameIndex;
                default:
                    return Model.unlockedWallFrameIndex;
            }
        }
        set
        {
            switch (Model.nowTag)
            {
                case NowStoreTag.Fruit:
                    Model.unlockedFruitFrameIndex = value;
                    break;
                case NowStoreTag.Knife:
                    Model.unlockedKnifeFrameIndex = value;
                    break;
                case NowStoreTag.Wall:
                    Model.unlockedWallFrameIndex = value;
                    break;
            }
        }
    }
    private int holdNowItemCount
    {
        get
        {
            switch (Model.nowTag)
            {
                case NowStoreTag.Fruit:
                    return TechMgr.Datastore.GameDb.holdFruitCount;
                case NowStoreTag.Knife:
                    return TechMgr.Datastore.GameDb.holdKnifeCount;
                default:
                    return TechMgr.Datastore.GameDb.holdWallCount;
            }

        }
        set
        {
            switch (Model.nowTag)
            {
                case NowStoreTag.Fruit:
                    TechMgr.Datastore.GameDb.holdFruitCount = value;
                    break;
                case NowStoreTag.Knife:
                    TechMgr.Datastore.GameDb.holdKnifeCount = value;
                    break;
                case NowStoreTag.Wall:
                    TechMgr.Datastore.GameDb.holdWallCount = value;
                    break;
            }
        }
    }
    /* Method */
    public void InitStore()
    {
        panel.SetActive(true);
        fruitPanel.SetActive(true);
        knifePanel.SetActive(true);
        wallPanel.SetActive(true);

        fruitPanelTransform = fruitPanel.transform;
        knifePanelTransform = knifePanel.transform;
        wallPanelTransform = wallPanel.transform;

        fruitPanelRT = fruitPanel.GetComponent<RectTransform>();
        knifePanelRT = knifePanel.GetComponent<RectTransform>();
        wallPanelRT = wallPanel.GetComponent<RectTransform>();

        selectFrameTransform = selectFrameObj.transform;
        selectFrameRectTransform = selectFrameObj.GetComponent<RectTransform>();

        noticeRT = noticeObj.GetComponent<RectTransform>();
        noticeShadowRT = noticeShadowObj.GetComponent<RectTransform>();

        noticeLPos = noticeRT.localPosition;
        noticeShadowLPos = noticeShadowRT.localPosition;

        for (int i = 0; i < storeTab.Length; i++)
        {
            storeTab[i].tabTransform = storeTab[i].tabObj.transform;
        }

        Model.Init();

        // The UI text colour follows the current wall. The index is offset by one because entry 0
        // is the placeholder, so with nowWallOrder 0 the check reads wallItemList[1].
        if (OGTuner.globalParam.wallItemList[TechMgr.Datastore.GameDb.nowWallOrder + 1].isLight)
            GameScene.view.UITextColor = Color.black;
        else
            GameScene.view.UITextColor = Color.white;


        #region FruitFrame

        // nowTag is set before each loop so SetFrame01, SetNewFrameBox and SetSold read and write
        // this category's panel, item list and saved sold flags.
        nowTag = NowStoreTag.Fruit;

        // Count + 1 iterations: index 0 is the placeholder, and frames 1..Count map to
        // targetSetList[i - 1].
        for (int i = 0; i < GameScene.view.targetSetList.Count + 1; i++)
        {
            fruitFrameList.Add(new FrameList());

            // Only indices above 2 get a new frame box. SetFrame01 reads GetChild(1) and
            // GetChild(2) directly, so the panel must already hold at least three children.
            if (i > 2)
                SetNewFrameBox(i);

            if (i != 0)
            {
                SetFrame01(i);

                // The item prefab goes under the frame and moves to sibling 0, so it draws behind
                // the frame's other children. The price text was cached earlier in SetFrame01.
                fruitFrameList[i].itemObj = Instantiate(fruitItemDefaultObj, fruitFrameList[i].self.transform).gameObject;
                // Child 1 of the item prefab is the main image and child 0 the shadow. The shadow
                // keeps the prefab's sprite when the set has none.
                fruitFrameList[i].itemObj.transform.GetChild(1).GetComponent<Image>().sprite = GameScene.view.targetSetList[i - 1].mainSprite;
                fruitFrameList[i].itemObj.transform.GetChild(1).name = GameScene.view.targetSetList[i - 1].mainSprite.name;
                fruitFrameList[i].itemObj.transform.SetSiblingIndex(0);
                fruitFrameList[i].itemObj.name = fruitFrameList[i].sku;
                fruitFrameList[i].order = i;

                if (GameScene.view.targetSetList[i - 1].shadowSprite != null)
                {
                    fruitFrameList[i].itemObj.transform.GetChild(0).GetComponent<Image>().sprite = GameScene.view.targetSetList[i - 1].shadowSprite;
                }

                SetSold(i);

                // Unsold fruit items are renamed "Mysterious", replacing the sku name.
                if (!fruitFrameList[i].isSold)
                {
                    fruitFrameList[i].itemObj.name = "Mysterious";
                }
            }

            SetFrameTag(fruitFrameList[i], fruitFrameTag);
        }

        #endregion FruitFrame

        #region KnifeFrame

        nowTag = NowStoreTag.Knife;
        // colorCount picks the knife set and subIndex one of its three colours, so each set yields
        // three frames. Example: i = 1, 2, 3 use set 0 colours 0, 1, 2; subIndex then wraps, and i
        // = 4 uses set 1 colour 0.
        int colorCount = 0;
        int subIndex = 0;

        for (int i = 0; i < GameScene.view.knifeSetList.Count * 3 + 1; i++)
        {
            knifeFrameList.Add(new FrameList());

            if (i > 2)
                SetNewFrameBox(i);

            if (i != 0)
            {
                SetFrame01(i);

                knifeFrameList[i].itemObj
                    = Instantiate(knifeItemDefaultObj, knifeFrameList[i].self.transform).gameObject;
                knifeFrameList[i].itemObj.transform.GetChild(1).GetComponent<Image>().sprite
                    = GameScene.view.knifeSetList[colorCount].color[subIndex].GetComponent<SpriteRenderer>().sprite;
                knifeFrameList[i].itemObj.transform.GetChild(1).name
                    = knifeFrameList[i].sku;
                knifeFrameList[i].itemObj.transform.SetSiblingIndex(0);
                knifeFrameList[i].itemObj.name = knifeFrameList[i].sku;
                knifeFrameList[i].order = i;

                // All three colour frames of one set share that set's shadow sprite.
                if (GameScene.view.knifeSetList[colorCount].shadow.GetComponent<SpriteRenderer>().sprite != null)
                {
                    knifeFrameList[i].itemObj.transform.GetChild(0).GetComponent<Image>().sprite = GameScene.view.knifeSetList[colorCount].shadow.GetComponent<SpriteRenderer>().sprite;
                }

                SetSold(i);

                subIndex++;

                if (subIndex > 2)
                {
                    subIndex = 0;
                    colorCount++;
                }
            }

            SetFrameTag(knifeFrameList[i], knifeFrameTag);
        }

        #endregion KnifeFrame

        #region WallFrame

        nowTag = NowStoreTag.Wall;

        for (int i = 0; i < GameScene.view.wallSetList.Count + 1; i++)
        {
            wallFrameList.Add(new FrameList());

            if (i > 2)
                SetNewFrameBox(i);

            if (i != 0)
            {
                SetFrame01(i);

                wallFrameList[i].itemObj = Instantiate(wallItemDefaultObj, wallFrameList[i].self.transform).gameObject;
                wallFrameList[i].itemObj.GetComponent<Image>().sprite = wallItemSetList[i - 1];
                // This sprite-based name is overwritten by the sku two lines below.
                wallFrameList[i].itemObj.name = wallItemSetList[i - 1].name;
                wallFrameList[i].itemObj.transform.SetSiblingIndex(0);
                wallFrameList[i].itemObj.name = wallFrameList[i].sku;
                wallFrameList[i].order = i;

                SetSold(i);
            }
            SetFrameTag(wallFrameList[i], wallFrameTag);
        }
        #endregion WallFrame

        nowTag = NowStoreTag.Fruit;

        fruitPanel.SetActive(true);
        knifePanel.SetActive(false);
        wallPanel.SetActive(false);

        scrollView.content = fruitPanelRT;

        reminder.bannerRT = reminder.bannerObj.GetComponent<RectTransform>();
        Model.bannerObjX = reminder.bannerRT.localPosition.x;

        // Cell size scales with aspect ratio. Screen width is converted to a 2272-unit-high
        // reference, divided by 1280, then multiplied by 316. Example: 1125 x 2436 gives 1125 /
        // (2436 / 2272) ≈ 1049, then / 1280 ≈ 0.82, then × 316 ≈ 259.
        float tmpMaxSize = (Screen.width / (Screen.height / 2272f)) / 1280f;

        tmpMaxSize = tmpMaxSize * 316;
        fruitPanel.GetComponent<GridLayoutGroup>().cellSize = new Vector2(tmpMaxSize, tmpMaxSize);
        knifePanel.GetComponent<GridLayoutGroup>().cellSize = new Vector2(tmpMaxSize, tmpMaxSize);
        wallPanel.GetComponent<GridLayoutGroup>().cellSize = new Vector2(tmpMaxSize, tmpMaxSize);


        // Each panel's bottom edge is pushed down by rows of (cell + 60) to set the scroll content
        // height: five rows for fruit and wall, ten for knife. With a 316 cell, fruit gets 376 × 5
        // = 1880 units.
        fruitPanel.GetComponent<RectTransform>().offsetMin
            = new Vector2(0, -((tmpMaxSize + 60f) * 5));
        knifePanel.GetComponent<RectTransform>().offsetMin
            = new Vector2(0, -((tmpMaxSize + 60f) * 10));
        wallPanel.GetComponent<RectTransform>().offsetMin
            = new Vector2(0, -((tmpMaxSize + 60f) * 5));

        // ResortItem must follow frame creation, because it indexes the frame lists and overwrites
        // the prices set in SetFrame01.
        ResortItem();

        // Sorted ascending only after ResortItem has added every unsold price.
        Model.lockedItemPriceList.Sort();
        GameScene.model.coinHoldCount = TechMgr.Datastore.GameDb.coinHoldCount;
    }

    private void ResortItem()
    {
        #region ABTest_ItemPrice
        // The price step is drawn once from five values and stored in saved data. Any stored value
        // of 5 or more is kept, so later runs reuse it.
        if (TechMgr.Datastore.GameDb.ABTest_ItemPrice < 5)
        {
            switch (UnityEngine.Random.Range(0, 5))
            {
                case 0: TechMgr.Datastore.GameDb.ABTest_ItemPrice = 5; break;
                case 1: TechMgr.Datastore.GameDb.ABTest_ItemPrice = 25; break;
                case 2: TechMgr.Datastore.GameDb.ABTest_ItemPrice = 50; break;
                case 3: TechMgr.Datastore.GameDb.ABTest_ItemPrice = 75; break;
                case 4: TechMgr.Datastore.GameDb.ABTest_ItemPrice = 100; break;
            }
        }
        #endregion

        // Reset per category so that pricing restarts at the lowest tier for each grid.
        itemPriceAreaCount = 0;

        #region FruitSort
        // Each call moves that frame to the end of its panel, so the call order becomes the
        // on-screen order. The indices require at least 14 fruit, 30 knife and 15 wall frames.
        ResetItemOrder(fruitFrameList, 1);
        ResetItemOrder(fruitFrameList, 7);
        ResetItemOrder(fruitFrameList, 10);
        ResetItemOrder(fruitFrameList, 12);
        ResetItemOrder(fruitFrameList, 9);
        ResetItemOrder(fruitFrameList, 4);
        ResetItemOrder(fruitFrameList, 5);
        ResetItemOrder(fruitFrameList, 13);
        ResetItemOrder(fruitFrameList, 8);
        ResetItemOrder(fruitFrameList, 6);
        ResetItemOrder(fruitFrameList, 3);
        ResetItemOrder(fruitFrameList, 2);
        ResetItemOrder(fruitFrameList, 14);
        ResetItemOrder(fruitFrameList, 11);
        #endregion FruitSort

        itemPriceAreaCount = 0;

        #region KnifeSort
        // Knife frames are placed in triples, keeping one set's three colours together: frames 1-3
        // are set 0, 7-9 are set 2, and so on.
        ResetItemOrder(knifeFrameList, 1);
        ResetItemOrder(knifeFrameList, 2);
        ResetItemOrder(knifeFrameList, 3);
        ResetItemOrder(knifeFrameList, 7);
        ResetItemOrder(knifeFrameList, 8);
        ResetItemOrder(knifeFrameList, 9);
        ResetItemOrder(knifeFrameList, 10);
        ResetItemOrder(knifeFrameList, 11);
        ResetItemOrder(knifeFrameList, 12);
        ResetItemOrder(knifeFrameList, 19);
        ResetItemOrder(knifeFrameList, 20);
        ResetItemOrder(knifeFrameList, 21);
        ResetItemOrder(knifeFrameList, 25);
        ResetItemOrder(knifeFrameList, 26);
        ResetItemOrder(knifeFrameList, 27);
        ResetItemOrder(knifeFrameList, 4);
        ResetItemOrder(knifeFrameList, 5);
        ResetItemOrder(knifeFrameList, 6);
        ResetItemOrder(knifeFrameList, 22);
        ResetItemOrder(knifeFrameList, 23);
        ResetItemOrder(knifeFrameList, 24);
        ResetItemOrder(knifeFrameList, 16);
        ResetItemOrder(knifeFrameList, 17);
        ResetItemOrder(knifeFrameList, 18);
        ResetItemOrder(knifeFrameList, 13);
        ResetItemOrder(knifeFrameList, 14);
        ResetItemOrder(knifeFrameList, 15);
        ResetItemOrder(knifeFrameList, 28);
        ResetItemOrder(knifeFrameList, 29);
        ResetItemOrder(knifeFrameList, 30);
        #endregion KnifeSort

        itemPriceAreaCount = 0;

        #region WallSort
        ResetItemOrder(wallFrameList, 1);
        ResetItemOrder(wallFrameList, 6);
        ResetItemOrder(wallFrameList, 8);
        ResetItemOrder(wallFrameList, 11);
        ResetItemOrder(wallFrameList, 7);
        ResetItemOrder(wallFrameList, 3);
        ResetItemOrder(wallFrameList, 9);
        ResetItemOrder(wallFrameList, 13);
        ResetItemOrder(wallFrameList, 15);
        ResetItemOrder(wallFrameList, 5);
        ResetItemOrder(wallFrameList, 12);
        ResetItemOrder(wallFrameList, 2);
        ResetItemOrder(wallFrameList, 10);
        ResetItemOrder(wallFrameList, 4);
        ResetItemOrder(wallFrameList, 14);
        #endregion WallSort
        GameScene.view.wormDialogPanel.coinText.text = OGTuner.globalParam.videoFreeCoin.ToString();
    }

    int itemPriceAreaCount;
    /// <summary>
    /// Price = 20 + floor(position / 3) × step, so every three frames share a tier. Example with a
    /// step of 25: positions 0-2 cost 20, 3-5 cost 45, and position 6 costs 70. Each price also
    /// adds to the model totals, and unsold ones go to lockedItemPriceList.
    /// </summary>
    private void ResetItemOrder(List<FrameList> frameList, int oldOrder)
    {
        frameList[oldOrder].self.transform.SetSiblingIndex(frameList[oldOrder].self.transform.parent.childCount - 1);
        frameList[oldOrder].price = (int)(20 + Math.Floor(itemPriceAreaCount / 3f) * TechMgr.Datastore.GameDb.ABTest_ItemPrice);
        itemPriceAreaCount++;
        frameList[oldOrder].priceText.text = frameList[oldOrder].price.ToString();
        Model.totalItemPrice += frameList[oldOrder].price;
        Model.totalItemCount++;

        if (!frameList[oldOrder].isSold)
            Model.lockedItemPriceList.Add(frameList[oldOrder].price);
    }

    private void SetFrame01(int i)
    {
        // The lambda captures the parameter i, so each button keeps its own frame index for
        // Ctrl.OnFrameDown.
        nowPanelTransform.GetChild(i).GetComponent<Button>().onClick.AddListener(() => Ctrl.OnFrameDown(i));

        Model.nowFrameList[i].self = nowPanelTransform.GetChild(i).gameObject;
        Model.nowFrameList[i].sku = nowItemList[i].sku;
        Model.nowFrameList[i].price = nowItemList[i].price;
        // The sold flag comes from saved data, while sku, price and tag come from the configured
        // list.
        Model.nowFrameList[i].isSold = isSoldNowFrame[i];
        Model.nowFrameList[i].tag = nowItemList[i].tag;

        if (i != 0)
        {
            // Child 1 of the frame box holds the price text.
            Model.nowFrameList[i].priceText = nowPanelTransform.GetChild(i).GetChild(1).GetComponent<Text>();
        }
    }

    private void SetNewFrameBox(int i)
    {
        if (i != 0)
        {
            // Appended as the panel's last child. Because frames are added in index order, it
            // becomes child i for SetFrame01.
            GameObject newFrameBoxObj = Instantiate(frameBoxDefaultObj, nowPanelTransform).gameObject;
            newFrameBoxObj.name = "Frame " + i.ToString();

        }
    }

    private void SetSold(int i)
    {
        // Sold items go to Model.SetSoldFrame and their index is recorded as unlocked. Unsold
        // items get a lock material: on child 1 when the item object has more than one child
        // (fruit and knife items), otherwise on the item object's own Image.
        if (Model.nowFrameList[i].isSold)
        {
            Model.SetSoldFrame(Model.nowFrameList[i]);

            unlockedNowFrameIndex.Add(i);
        }
        else if (Model.nowFrameList[i].itemObj.transform.childCount > 1)
        {
            Model.nowFrameList[i].itemObj.transform.GetChild(1).GetComponent<Image>().material = LockItemMaterial;

        }
        else
        {
            Model.nowFrameList[i].itemObj.GetComponent<Image>().material = LockItemWallMaterial;
        }

    }

    private void SetNull(int i)
    {
        // Turns a frame into an empty slot: sku "Null", price 99999, unsold, with its price text
        // hidden. priceText must already be set.
        Model.nowFrameList[i].sku = "Null";
        Model.nowFrameList[i].price = 99999;
        Model.nowFrameList[i].isSold = false;
        Model.nowFrameList[i].priceText.gameObject.SetActive(false);
    }

    private void SetFrameTag(FrameList frameList, FrameTag frameTag)
    {
        // Moves the matching badge under the frame and zeroes its offsets, fitting it to its
        // anchors within the frame. A null or unknown tag, as on placeholder entries, moves
        // nothing. A later frame with the same tag takes the badge from an earlier one.
        RectTransform targetRT = null;

        switch (frameList.tag)
        {
            case "hot":
                frameTag.hot.transform.SetParent(frameList.self.transform);
                targetRT = frameTag.hot.GetComponent<RectTransform>();
                break;
            case "1":
                frameTag.no1.transform.SetParent(frameList.self.transform);
                targetRT = frameTag.no1.GetComponent<RectTransform>();
                break;
            case "2":
                frameTag.no2.transform.SetParent(frameList.self.transform);
                targetRT = frameTag.no2.GetComponent<RectTransform>();
                break;
            case "3":
                frameTag.no3.transform.SetParent(frameList.self.transform);
                targetRT = frameTag.no3.GetComponent<RectTransform>();
                break;
        }

        if (targetRT != null)
        {
            targetRT.offsetMax = new Vector2(0, 0);
            targetRT.offsetMin = new Vector2(0, 0);
        }
    }
}
