using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable lets these session objects be stored inside the lists of GameDb and AnalyticsDB
/// that hold them.
/// </summary>
[Serializable]
public class ReviveSession
{
    public int onAppTime;
    public int onStageTime;
    public int onStageOrder;
    public int failCount;
    public bool isRevive;
}

[Serializable]
public class NotEnoughCoinSession
{
    public int onAppTime;
    public int onStageTime;
    public int onStageOrder;
    public bool isSelectYes;
    public bool isGotReward;
}

[Serializable]
public class WormSession
{
    public int showOnAppTime;
    public int showOnStoreSession;
    public bool isTapped;
    public bool tappedBtn;
    public bool gotRewarded;
}


/// <summary>
/// One entry per stage; GameDb.stageDataList holds these, and AnalyticsDB uploads that same list.
/// </summary>
[Serializable]
public class StageData
{
    public int stageTimer; // player spend time in on stage, from start to die
    public int failCount;
    public int coinEarned;
    /// <summary>
    /// Starts at -1 rather than 0, so an entry whose balance was never set differs from one that
    /// ended with zero coins.
    /// </summary>
    public int coinLeft = -1;
    public int storeEnterCount; // player enter into store
}

[Serializable]
public class ShareSession
{
    public bool response;
    public int stageOrder;
    public int failCount;
}

[Serializable]
public class TipSession
{
    public int stageOrder;//stage that player is in stage
    public int coinHoldBefore;//coins that player is holding before playing

    public int appTime; // app open session counter
    public int stayTime; // player spend time in on stage, from start to die
    public int coinEarn; // coins that player earn in a stage 
}

/// <summary>
/// The buy lists have no initializer and stay null until code assigns them. Check for null before
/// adding to them.
/// </summary>
[Serializable]
public class StoreSession
{
    public int openOnStageNum; // where is person on stage before enter store
    public int entryButton; // which entry give player in to store
    public int sessionDuration; // for how long is store open and close (using unix time now)

    public bool isChangedTag;

    public List<int> fruitFrame_BuyOrderList;
    public List<string> fruitFrame_BuySkuList;
    public List<int> knifeFrame_BuyOrderList;
    public List<string> knifeFrame_BuySkuList;
    public List<int> wallFrame_BuyOrderList;
    public List<string> wallFrame_BuySkuList;

    public int fruitFrame_ChangeOrder;
    public string fruitFrame_ChangeSku;
    public int knifeFrame_ChangeOrder;
    public string knifeFrame_ChangeSku;
    public int wallFrame_ChangeOrder;
    public string wallFrame_ChangeSku;
}

[Serializable]
public class ItemAnalytics
{
    public string itemType;
    public string sku;
    public int price;
    public int unlockOnAppTime;
    public int unlockOnStageOrder;
    public int unlockOnCoinBalanceBefore;
    public int unlockOnStoreSessionNum;
}

/// <summary>
/// Counters start at zero for a frame that has not been used yet.
/// </summary>
[Serializable]
public class FrameData // asset analytics for frame
{
    public string sku;
    public int itemAnalyticsOrder = 0;
    public int itemUsageDuration = 0;
    public int itemUsageNumOfStages = 0;
}
