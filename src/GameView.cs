/*
 * Sets up the in-game view: it holds the scene's UI and sprite references, and Init builds the
 * runtime objects from them. Init caches component lookups. It clones one target and shadow per
 * fruit set, one wall per wall sprite and a ring of ten intro effects, and shows only the fruit,
 * wall and knife chosen by the saved indices in Datastore.GameDb and GameStatus. It also tints the
 * base wall, restarts the BGM and places the tip group from the screen's aspect. Several members,
 * such as stageNumberText, leftCountText and the nested Image and Transform caches, stay null
 * until Init runs, so other code must call Init first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.Profiling;
using TechMgr;

public class GameView : MonoBehaviour
{
    public Transform wallCanvasTransform;
    public Material defaultMaterial;
    public Material grayMaterial;
    public Material failGrayMaterial;
    public GameObject effectGroup;
    public GameObject successEffectGroup;

    Color _uiTextColor;
    /// <summary>
    /// The setter pushes one color to every HUD text and to both menu button images. It reads
    /// stageNumberText and leftCountText, which Init fills, so assign this only after Init.
    /// </summary>
    public Color UITextColor
    {
        get { return _uiTextColor; }
        set
        {
            _uiTextColor = value;
            timerText.color = value;
            tipText.color = value;
            coinText.color = value;
            leftCountText.color = value;
            stageTextObj.GetComponent<Text>().color = value;
            stageNumberText.color = value;
            clockGroup.fastTextObj.GetComponent<Text>().color = value;
            clockGroup.leftTextObj.GetComponent<Text>().color = value;
            clockGroup.rightTextObj.GetComponent<Text>().color = value;
            menuBtnEnterImg.color = value;
            menuBtnCloseImg.color = value;
            secondChanceObj.GetComponent<Text>().color = value;
        }
    }

    #region GameObject
    public Text timerText;

    [HideInInspector] public GameObject playerKnife;
    [HideInInspector] public SpriteRenderer playerKnifeSpriteRenderer;
    [HideInInspector] public GameObject playerKnifeStaticShadow;

    public GameObject blackBg;

    /// <summary>
    /// Inspector-wired clock widgets; Init fills the three Image fields from speedObj, speedObj2
    /// and rotateObj.
    /// </summary>
    [System.Serializable]
    public class ClockGroup
    {
        public GameObject speedObj;
        public GameObject speedObj2;
        public GameObject fastTextObj;
        public GameObject rotateObj;
        public GameObject leftTextObj;
        public GameObject rightTextObj;
        [HideInInspector] public Image speedImg;
        [HideInInspector] public Image speedImg2;
        [HideInInspector] public Image rotateImg;
    }
    public ClockGroup clockGroup;
    #region 
    [Space]
    public GameObject stageTextObj;
    [HideInInspector] public Text stageText;
    public GameObject warningTextObj;
    [HideInInspector] public Text warningText;
    public GameObject stageNumber;
    [HideInInspector] public Text stageNumberText;
    public GameObject leftCount;
    [HideInInspector] public Text leftCountText;

    public GameObject handGroup;

    #endregion

    /// <summary>
    /// Init caches rotateTransform and imgGroupTransform from rotate and imgGroup; the fruit clones
    /// are parented under imgGroupTransform.
    /// </summary>
    [System.Serializable]
    public class TargetGroup
    {
        public GameObject self;
        public GameObject shadowImgGroup;
        public GameObject target;
        public GameObject rotate;
        public GameObject imgGroup;
        [HideInInspector] public Transform rotateTransform;
        [HideInInspector] public Transform imgGroupTransform;
    }
    public TargetGroup targetGroup;

    public GameObject playerGroup;
    public GameObject playerGroup_HandShadow;
    public GameObject playerGroup_Hand0;
    public GameObject playerGroup_Hand1;
    #endregion

    [Header("Sets")]
    public GameObject targetDefaultObj;
    public GameObject shadowDefaultObj;
    public GameObject wallDefaultObj;

    /// <summary>
    /// group is not wired in the inspector; Init sets it to the parent of color[0], so color must
    /// hold at least one entry.
    /// </summary>
    [System.Serializable]
    public class KnifeSet
    {
        public GameObject shadow;
        public GameObject[] color;
        [HideInInspector] public GameObject group;
    }
    /// <summary>
    /// mainObj and shadowObj are created by Init from targetDefaultObj and shadowDefaultObj and
    /// carry these sprites.
    /// </summary>
    [System.Serializable]
    public class TargetSet
    {
        public Sprite mainSprite;
        public Sprite shadowSprite;
        [HideInInspector] public GameObject mainObj;
        [HideInInspector] public GameObject shadowObj;
    }
    /// <summary>
    /// One entry per fruit; an entry's index is compared with Datastore.GameDb.nowFruitOrder to
    /// decide which clone is active.
    /// </summary>
    public List<TargetSet> targetSetList;
    /// <summary>
    /// Indexed first by GameStatus.nowKnifeType and then by GameStatus.nowKnifeColor within that
    /// set's color array.
    /// </summary>
    public List<KnifeSet> knifeSetList;
    /// <summary>
    /// Entry 0 is never instantiated: wallObj[0] is the canvas's existing first child, and only
    /// entries from 1 upward get clones.
    /// </summary>
    public List<Sprite> wallSetList;
    /// <summary>
    /// Built by Init so that wallObj[a] pairs with wallSetList[a].
    /// </summary>
    [HideInInspector] public List<GameObject> wallObj;

    #region Tips
    [Header("Tip")]
    public Transform tipGroupTrans;
    public RectTransform tipGroupRT;
    public Text tipText;    
    public Text tipShadowText;
    /// <summary>
    /// Static, so one value is shared by every GameView.
    /// </summary>
    public static GameObject tipCoinBtnObj;
    public RectTransform tipTapContinueRT;
    /// <summary>
    /// The setter writes both the text and its shadow so they stay identical; the getter reads only
    /// tipText.
    /// </summary>
    public string TipTextStr
    {
        get { return tipText.text; }
        set { tipText.text = value; tipShadowText.text = value; }
    }
    #endregion

    #region Share Objects
    [System.Serializable]
    public class ShareGroup
    {
        public GameObject panel;
        public GameObject photoGroup;
        public GameObject photo;
        public Text stageText;
        public Text stageNumberText;
        public Text attemptCountText;
        public Text attemptCountShadowText;
        public GameObject shareBtnObj;
        public Image shareBtnImg;
        public Text shareBtnText;
        public Image cancelBtnImg;
        public Text exitBtnText;
        public List<GameObject> coinList;
        /// <summary>
        /// Filled by Init with each coin's starting local position, in the same order as coinList.
        /// Entries are appended, not replaced.
        /// </summary>
        [HideInInspector] public List<Vector3> coinV3List;
    }
    public ShareGroup shareGroup;
    #endregion

    public GameObject attemptGroup;
    public RectTransform attemptCountPanelRT;
    public GameObject attemptCountNumber;

    [System.Serializable]
    public class IntroGroup
    {
        public GameObject self;
        public GameObject tag;
        public GameObject titleObj;
        public GameObject targetObj;
        public GameObject knifeObj;
        public GameObject staticKnifeObj;
        public GameObject knifeEffectObj;
        public GameObject reverseGroup;
        public GameObject arrowCW;
        public GameObject arrowAW;
        public GameObject clockReverse;
        public GameObject speedGroup;
        public GameObject fastLine;
        public GameObject clockSpeed;
        public GameObject gameOverObj;
        public GameObject timerObj;
        public Text timerText;

        public GameObject okButton;
    }
    public IntroGroup introGroup;

    #region Tutorial
    #endregion
    #region Sticker

    /// <summary>
    /// Init caches img0, img1 and transform0 from obj0 and obj1.
    /// </summary>
    [System.Serializable]
    public class SuccessEffectGroup
    {
        public GameObject obj0;
        public GameObject obj1;
        [HideInInspector] public Image img0;
        [HideInInspector] public Image img1;
        [HideInInspector] public Transform transform0;
    }
    [Header("Main")]
    public SuccessEffectGroup successBgGroup;


    /// <summary>
    /// Init caches the three RectTransforms. The whole group is destroyed in Init once the player
    /// has reached stage 1 or higher.
    /// </summary>
    [System.Serializable]
    public class TutorialGroup
    {
        public GameObject self;
        public GameObject shadowObj;
        public GameObject handObj;
        public GameObject effectObj;
        [HideInInspector] public RectTransform shadowRectT;
        [HideInInspector] public RectTransform handRectT;
        [HideInInspector] public RectTransform effectRectT;
    }
    [Space]
    public TutorialGroup tutorialGroup;

    [Space]
    public GameObject effectTmp;

    [Header("Stickers")]
    public GameObject stickerGroup;
    [System.Serializable]
    public class Sticker
    {
        public GameObject objGroup;
        public GameObject[] Item;
    }
    public Sticker[] stickerArray;
    #endregion
    #region EffectIn
    [Space]
    public GameObject effectIn;
    /// <summary>
    /// Not serializable. Init creates ten of these, each wrapping a clone of effectIn with its
    /// Transform and RectTransform cached.
    /// </summary>
    public class EffectIn
    {
        public GameObject obj;
        public Transform _transform;
        public RectTransform _rectTransform;
    }
    /// <summary>
    /// Static and replaced by each Init call; slot a holds the effect placed at a*36 degrees.
    /// </summary>
    public static EffectIn[] effectInClone;
    #endregion
    #region Play Next 

    public GameObject closeObj;
    [HideInInspector] public Text closeText;
    public Text closeChildText;

    public Transform tempGroup;
    public Transform coinTempGroup;

    public GameObject coinTextGroup;
    public GameObject coinImgObj;
    /// <summary>
    /// World position of the coin icon, captured once in Init.
    /// </summary>
    [HideInInspector] public Vector3 coinImgPos;
    [HideInInspector] public Transform coinImgTrans;
    public Text coinText;

    public GameObject menuBtn;
    public Image menuBtnEnterImg;
    public Image menuBtnCloseImg;
    public GameObject menuBtnDialog;
    public GameObject menuBtnDialogText;

    [System.Serializable]
    public class RevivePanel
    {
        public GameObject self;
        public GameObject clock;
        public GameObject fruit;
        public GameObject[] mask;
        public GameObject yesBtnObj;
        public GameObject noBtnObj;
    }
    public RevivePanel revivePanel;

    [System.Serializable]
    public class VideoCoinPanel
    {
        public GameObject self;
        public GameObject textObj;
        public List<GameObject> coinList;
        /// <summary>
        /// World positions, index-aligned with coinList. Init allocates a new list each time, so
        /// earlier entries are dropped.
        /// </summary>
        [HideInInspector] public List<Vector3> coinPosList;
    }
    public VideoCoinPanel videoCoinPanel;

    [System.Serializable]
    public class WormDialogPanel
    {
        public GameObject self;
        public GameObject window;
        public Text dialogText;
        public Text coinText;

        public GameObject worm;
        public GameObject worm_Face0;
        public GameObject worm_Face1;
        public GameObject worm_Eye0;
        public GameObject worm_Eye1;
        public GameObject heart;

        public GameObject yesBtn;
        public Text yesBtnText;
        public GameObject noBtn;
        public Text noBtnText;
    }
    public WormDialogPanel wormDialogPanel;

    #endregion

    public GameObject creditsPanel;
    public GameObject secondChanceObj;


    #region Define
    /// <summary>
    /// Must run before any member that depends on the cached components. The selection indices it
    /// reads from Datastore.GameDb and GameStatus must be within the bounds of the matching lists.
    /// </summary>
    public void Init()
    {
        // Shows the home canvas when the view is set up.
        GameScene.instance.HomeCanvas.gameObject.SetActive(true);

        // Caches the Image components once so later code skips repeated GetComponent calls.
        clockGroup.speedImg = clockGroup.speedObj.GetComponent<Image>();
        clockGroup.speedImg2 = clockGroup.speedObj2.GetComponent<Image>();
        clockGroup.rotateImg = clockGroup.rotateObj.GetComponent<Image>();

        stageText = stageTextObj.GetComponent<Text>();
        warningText = warningTextObj.GetComponent<Text>();

        stageNumberText = stageNumber.GetComponent<Text>();

        leftCountText = leftCount.GetComponent<Text>();

        // Records starting local positions for the share screen coins.
        for (int a = 0; a < shareGroup.coinList.Count; a++) {
            shareGroup.coinV3List.Add(shareGroup.coinList[a].transform.localPosition);
        }

        foreach (KnifeSet KS in knifeSetList)
        {
            // Each knife set's group is found from its first color object's parent, not from a
            // separate reference.
            KS.group = KS.color[0].transform.parent.gameObject;
        }
        targetGroup.rotateTransform = targetGroup.rotate.transform;
        targetGroup.imgGroupTransform = targetGroup.imgGroup.transform;

        //mage range variables: Fruit
        for (int a = 0; a < targetSetList.Count; a++)
        {
            // Each fruit gets a clone named after its sprite, and only the one at nowFruitOrder
            // starts active. For example, with three sets and nowFruitOrder 1, only clone 1 and
            // its shadow are shown.
            targetSetList[a].mainObj = Instantiate(targetDefaultObj, targetGroup.imgGroupTransform).gameObject;
            targetSetList[a].mainObj.GetComponent<SpriteRenderer>().sprite = targetSetList[a].mainSprite;
            targetSetList[a].mainObj.name = targetSetList[a].mainSprite.name;
            targetSetList[a].mainObj.SetActive(a == Datastore.GameDb.nowFruitOrder);

            targetSetList[a].shadowObj = Instantiate(shadowDefaultObj, targetGroup.shadowImgGroup.transform).gameObject;
            // A missing shadow sprite keeps whatever sprite shadowDefaultObj already carries.
            if (targetSetList[a].shadowSprite != null)
            {
                targetSetList[a].shadowObj.GetComponent<SpriteRenderer>().sprite = targetSetList[a].shadowSprite;
            }
            // The shadow name comes from the main clone's name, that is the sprite name plus "
            // Shadow".
            targetSetList[a].shadowObj.name = targetSetList[a].mainObj.name + " Shadow";
            targetSetList[a].shadowObj.SetActive(a == Datastore.GameDb.nowFruitOrder);
        }

        //mage range variables: Knife
        knifeSetList[GameStatus.nowKnifeType].group.SetActive(true);
        // Only the chosen type's group and the chosen color inside it are switched on. playerKnife
        // and its renderer point at that object.
        knifeSetList[GameStatus.nowKnifeType].color[GameStatus.nowKnifeColor].SetActive(true);
        playerKnife = knifeSetList[GameStatus.nowKnifeType].color[GameStatus.nowKnifeColor];
        playerKnifeStaticShadow = knifeSetList[GameStatus.nowKnifeType].shadow;
        playerKnifeSpriteRenderer = playerKnife.GetComponent<SpriteRenderer>();


        //개별 배경 SET
        wallObj = new List<GameObject> { wallCanvasTransform.GetChild(0).gameObject };
        // Starts at 1 because slot 0 is the existing child. Clones are appended after the canvas's
        // current children, and only the one at nowWallOrder is activated; wallObj[0] is left as
        // it was.
        for (int a = 1; a < wallSetList.Count; a++)
        {
            wallObj.Add(Instantiate(wallDefaultObj, wallCanvasTransform).gameObject);
            wallObj[a].GetComponent<Image>().sprite = wallSetList[a];
            wallObj[a].name = wallSetList[a].name;
            wallObj[a].SetActive(a == Datastore.GameDb.nowWallOrder);
        }
        // Moves the canvas's original second child to the end. Later UI siblings draw on top, so
        // it renders over every cloned wall.
        wallCanvasTransform.GetChild(1).SetSiblingIndex(wallCanvasTransform.childCount - 1);



        //효과들 차례대로 시계방향
        GameObject[] groupArray = new GameObject[10];
        // Ten empty wrappers, filled by the loop below.
        effectInClone = new EffectIn[] {
            new EffectIn(),
            new EffectIn(),
            new EffectIn(),
            new EffectIn(),
            new EffectIn(),
            new EffectIn(),
            new EffectIn(),
            new EffectIn(),
            new EffectIn(),
            new EffectIn() };
        // Each pass clones effectIn's parent group next to the original, then clones effectIn into
        // that copy.
        for (int a = 0; a < 10; a++)
        {
            groupArray[a] = Instantiate(effectIn.transform.parent.gameObject, effectIn.transform.parent.parent);
            effectInClone[a].obj = Instantiate(effectIn, groupArray[a].transform);
            effectInClone[a]._transform = effectInClone[a].obj.transform;
            effectInClone[a]._rectTransform = effectInClone[a].obj.GetComponent<RectTransform>();
            // The angle is a*360*0.1 = a*36 degrees, so the ten groups sit at 0, 36, ..., 324
            // degrees around the center.
            groupArray[a].transform.localRotation = Quaternion.Euler(0, 0, a * 360 * 0.1f);
        }
        // Removes the effectIn template once the ten clones exist. Unity carries out Destroy at
        // the end of the frame.
        Destroy(effectIn);


        successBgGroup.transform0 = successBgGroup.obj0.GetComponent<Transform>();

        #region 새 코드 (배경 색과 타겟 색을 기믹과 보상에 따라 참조하도록)
        // Tints the base wall with the background color selected by GameStatus.nowBgColorOrder.
        wallObj[0].GetComponent<Image>().color = Scenes.NewColor.Bg[GameStatus.nowBgColorOrder];
        // Stops the current BGM first so that PlayBgm starts the track fresh.
        Singleton<GameMgr>.Instance.Audios.StopBgm();
        Singleton<GameMgr>.Instance.Audios.PlayBgm(Singleton<GameMgr>.Instance.Audios.BGM, true);
        #endregion
        successBgGroup.img0 = successBgGroup.obj0.GetComponent<Image>();
        successBgGroup.img1 = successBgGroup.obj1.GetComponent<Image>();

        tutorialGroup.shadowRectT = tutorialGroup.shadowObj.GetComponent<RectTransform>();
        tutorialGroup.handRectT = tutorialGroup.handObj.GetComponent<RectTransform>();
        tutorialGroup.effectRectT = tutorialGroup.effectObj.GetComponent<RectTransform>();

        closeText = closeObj.GetComponent<Text>();
        coinImgTrans = coinImgObj.GetComponent<Transform>();

        // The two 1280 factors cancel, so x = Screen.width * 2272 / Screen.height. On a 1080x1920
        // screen that gives 1080 * 2272 / 1920 = 1278.
        tipGroupTrans.localPosition = new Vector3(1280f * (Screen.width / (Screen.height / 2272f)) / 1280f, 0, 0);

        //하이라이트
        if (Datastore.GameDb.highestStageOrderStay >= 1)
        {
            // Once highestStageOrderStay is 1 or more, the tutorial group referenced through
            // GameScene.view is destroyed rather than hidden.
            Destroy(GameScene.view.tutorialGroup.self);
        }
        // Stored as a world position, unlike the local positions kept for the share coins.
        coinImgPos = coinImgObj.transform.position;

        // Records each video reward coin's world position in coinList order.
        videoCoinPanel.coinPosList = new List<Vector3>();
        foreach (GameObject go in videoCoinPanel.coinList)
        {
            videoCoinPanel.coinPosList.Add(go.transform.position);
        }

    }
    #endregion
}
