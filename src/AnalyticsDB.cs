/*
 * Serializable analytics record that mirrors player progress, store, tip, item and session
 * history. Its one method pulls each value from TechMgr.Datastore.GameDb into the matching field
 * and also adjusts the analytics server's auto DB. It must therefore run after GameDb is loaded
 * and before this object is serialized for upload. Fields it does not refresh keep their last
 * values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnalyticsDB
{
    public int highestStageOrderStay;
    public List<int> tipCoinLeft;
    public int coinEarnedCount;
    public List<FrameData> fruitFrameDataList;
    public List<FrameData> knifeFrameDataList;
    public List<FrameData> wallFrameDataList;
    public int fruitUnlockCount;
    public int knifeUnlockCount;
    public int wallUnlockCount;
    public int ABTest_ItemPrice;
    public int menuShowCount;
    public int fbBtnTapCount;

    /// <summary>
    /// These empty-list initializers only cover an instance that has not been refreshed yet. After
    /// the update, each list field refers to whatever GameDb holds, which can be null for GameDb
    /// lists that have no initializer, such as stageDataList or tipCoinLeftList.
    /// </summary>
    public List<StageData> stageDataList = new List<StageData>();
    public List<StoreSession> storeSessionList = new List<StoreSession>();
    public List<TipSession> tipSessionList = new List<TipSession>();
    public List<bool> reminderSelectedList = new List<bool>();
    public List<ItemAnalytics> itemAnalyticsList = new List<ItemAnalytics>();
    public List<ShareSession> shareSessionList = new List<ShareSession>();
    public List<int> noticeTimer = new List<int>();

    public List<WormSession> wormSession = new List<WormSession>();
    public List<ReviveSession> reviveSessionList = new List<ReviveSession>();
    public List<NotEnoughCoinSession> notEnoughCoinSessionList = new List<NotEnoughCoinSession>();

    /// <summary>
    /// Updates custom fields from the game data before the DB is uploaded.
    /// </summary>
    public void __UpdateCustomFieldsBeforeUploading ()
    {
        highestStageOrderStay = TechMgr.Datastore.GameDb.highestStageOrderStay;
        tipCoinLeft = TechMgr.Datastore.GameDb.tipCoinLeftList;

        // Lists are reference types, so these assignments share GameDb's list objects rather than
        // copying them, and later changes to those GameDb lists show up here too.
        stageDataList = TechMgr.Datastore.GameDb.stageDataList;
        coinEarnedCount = TechMgr.Datastore.GameDb.coinEarnedCount;
        fruitFrameDataList = TechMgr.Datastore.GameDb.fruitFrameDataList;
        knifeFrameDataList = TechMgr.Datastore.GameDb.knifeFrameDataList;
        wallFrameDataList = TechMgr.Datastore.GameDb.wallFrameDataList;
        fruitUnlockCount = TechMgr.Datastore.GameDb.fruitUnlockCount;
        knifeUnlockCount = TechMgr.Datastore.GameDb.knifeUnlockCount;
        wallUnlockCount = TechMgr.Datastore.GameDb.wallUnlockCount;

        storeSessionList = TechMgr.Datastore.GameDb.storeSessionList;
        tipSessionList = TechMgr.Datastore.GameDb.tipSessionList;
        reminderSelectedList = TechMgr.Datastore.GameDb.reminderSelectedList;
        itemAnalyticsList = TechMgr.Datastore.GameDb.itemAnalyticsList;
        shareSessionList = TechMgr.Datastore.GameDb.shareSessionList;


        // A highestStageOrderPassed of exactly 1000 is left as is. Any other value is overwritten
        // with one less than the highest stage stayed on, e.g. a stay of 7 gives 6.
        if (TechMgr.AnalyticsServer.m_autoDb.highestStageOrderPassed != 1000) {
            TechMgr.AnalyticsServer.m_autoDb.highestStageOrderPassed = TechMgr.Datastore.GameDb.highestStageOrderStay - 1;
        }

        ABTest_ItemPrice = TechMgr.Datastore.GameDb.ABTest_ItemPrice;

        noticeTimer = TechMgr.Datastore.GameDb.noticeTimer;

        wormSession = TechMgr.Datastore.GameDb.wormSession;

        menuShowCount = TechMgr.Datastore.GameDb.menuShowCount;
        fbBtnTapCount = TechMgr.Datastore.GameDb.fbBtnTapCount;
        reviveSessionList = TechMgr.Datastore.GameDb.reviveSessionList;
        notEnoughCoinSessionList = TechMgr.Datastore.GameDb.notEnoughCoinSessionList;
    }
}
