using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Fields are public so the whole object can be serialized as save data; renaming a field changes
/// its stored name.
/// </summary>
public class GameDb
{
    /// Current version for GameDb schema.
    [XmlIgnore]
    public static readonly int LatestGameDbSchemaVersion = 1;

    /// <summary>
    /// Also feeds the analytics highestStageOrderPassed, which is derived as this value minus one.
    /// </summary>
    public int highestStageOrderStay; //highest Stage that player stayed
    public int coinHoldCount; //amount of coin that player is holding
    public int nowBgColorOrder; //current bgColor order that player selected
    public int reminderCount;
    public int coinShowCount; // the count for show coin button
    public int menuBtnDialogShowCount; // show option menu dialog count
    /// <summary>
    /// These three lists have no initializer and are null on a fresh GameDb until something assigns
    /// them.
    /// </summary>
    public List<bool> isSoldFruitFrame; //check all the Frame sold or not
    public List<bool> isSoldKnifeFrame;
    public List<bool> isSoldWallFrame;
    public int nowFruitOrder; //current Fruit order that player selected
    public int nowKnifeOrder;
    public int nowWallOrder;
    public int highestFail; //how many times fail stage order
    public int nowStageOrder; //current stage that player stands
    public int appOpenCount;
    public List<int> tipCoinLeftList; // total coins left

    public int coinEarnedCount; //total coins earned
    public int fruitUnlockCount; //unlock count for fruits
    public int knifeUnlockCount; //unlock count for knifes
    public int wallUnlockCount; // unlock count for walls
    /// <summary>
    /// Has no initializer, so it can be null; AnalyticsDB then uploads null for stageDataList.
    /// </summary>
    public List<StageData> stageDataList; // stage level data
    public List<FrameData> fruitFrameDataList;
    public List<FrameData> knifeFrameDataList;
    public List<FrameData> wallFrameDataList;

    public int ABTest_ItemPrice; // AB testing for item price

    public int menuShowCount;
    public int fbBtnTapCount; // facebook login record

    //Save
    public bool[] isStoreTagActived = new bool[2];
    /// <summary>
    /// Hold counts and selected frames start at 1, so a new player begins holding one item of each
    /// kind.
    /// </summary>
    public int holdFruitCount = 1; //total fruits that have
    public int holdKnifeCount = 1;
    public int holdWallCount = 1;
    public int selectedFruitFrame = 1; // selected Frame
    public int selectedKnifeFrame = 1;
    public int selectedWallFrame = 1;
    public int shareFailCount = 10;

    public List<bool> reminderSelectedList = new List<bool>();
    public List<StoreSession> storeSessionList = new List<StoreSession>();
    public List<TipSession> tipSessionList = new List<TipSession>();
    public List<ItemAnalytics> itemAnalyticsList = new List<ItemAnalytics>();
    public List<ShareSession> shareSessionList = new List<ShareSession>();
    public List<int> noticeTimer = new List<int>();

    public List<WormSession> wormSession = new List<WormSession>();
    public List<ReviveSession> reviveSessionList = new List<ReviveSession>();
    public List<NotEnoughCoinSession> notEnoughCoinSessionList = new List<NotEnoughCoinSession>();


    /// <summary>
    /// A db with no stored value reads 0 here, which is below LatestGameDbSchemaVersion of 1.
    /// </summary>
    public int gameDbSchemaVersion;


    // Flag to indicate whether this is a virgin GameDb and requires initialization.
    public bool isVirginDb = true;
}
