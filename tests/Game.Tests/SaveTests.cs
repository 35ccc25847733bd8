using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The saved game (J12) and OGIap (J14). These run the game in this test process (the Host's own Player), to read
    /// the save while the game still runs, to end it without quitting, and to make calls no control makes.
    /// They share the engine's static state with the other in-process tests, hence the collection; each puts back what it changed.
    /// </summary>
    [Collection("InProcess")]
    public class SaveTests
    {
        internal sealed class Game : IDisposable
        {
            readonly StringWriter log = new StringWriter();
            readonly TextWriter oldOut = Console.Out;
            readonly string oldDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR"), oldUrl = Environment.GetEnvironmentVariable("ANALYTICS_SERVER_URL");

            public Game(string dataDir)
            {
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
                Environment.SetEnvironmentVariable("ANALYTICS_SERVER_URL", "http://127.0.0.1:9/");
                Console.SetOut(TextWriter.Synchronized(log));
                Launch();
            }

            /// <summary>A fresh start of the app, as after the phone ended it: nothing is saved on the way out.</summary>
            public void Launch()
            {
                Engine.Reset();
                global::Player.Start();
            }

            public Status Do(params string[] commands)
            {
                foreach (string c in commands) global::Player.Command(c);
                Assert.DoesNotContain("[Exception]", log.ToString());
                return Status.Parse(global::Player.Status());
            }

            public string Log => log.ToString();

            public void Dispose()
            {
                TechMgr.AnalyticsServer.lastUpload.Wait(5000); // its log line lands here, not in the next test's
                Engine.Reset();
                Console.SetOut(oldOut);
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDir);
                Environment.SetEnvironmentVariable("ANALYTICS_SERVER_URL", oldUrl);
            }
        }

        [Fact]
        public void J12_SavedWhenTheGameSaves_ComesBackOnTheNextStart()
        {
            var p = new Player().Play(); // launch 1 (its own process) wrote a new save
            JsonNode save = p.Save;
            save["coinHoldCount"] = 100;
            p.Save = save;
            using var game = new Game(p.DataDir);
            // Stage 1 cleared: the next stage's build saves.
            game.Do("click tapPanel", "wait 4", "click tapArea", "wait 0.6", "click tapArea", "wait 0.6", "click tapArea", "wait 0.6",
                "click tapArea", "wait 0.6", "click tapArea", "wait 5");
            JsonNode saved = p.Save;
            Assert.Equal(1, (int)saved["nowStageOrder"]);
            Assert.Equal(1, (int)saved["highestStageOrderStay"]);
            Assert.Equal(2, (int)saved["appOpenCount"]);
            // A purchase, then the menu twice: its first close uploads analytics, the second saves.
            Status bought = game.Do("click Enter Button", "wait 2", "click Frame 7", "wait 1", "click BuyBtnGroupObj", "wait 4", "click exitBtn", "wait 2");
            Assert.Equal(80, bought.Coins);
            game.Do("click menuBtn", "wait 1", "click cancelPanel", "wait 1");
            Assert.Equal(100, (int)p.Save["coinHoldCount"]);
            game.Do("click menuBtn", "wait 1", "click cancelPanel", "wait 1");
            saved = p.Save;
            Assert.Equal(80, (int)saved["coinHoldCount"]);
            Assert.True((bool)saved["isSoldFruitFrame"][7]);
            Assert.Equal(2, (int)saved["menuShowCount"]);

            game.Launch();
            Status back = game.Do("wait 1");
            Assert.Equal(2, back.Stage);
            Assert.Equal(80, back.Coins);
            GameDb db = TechMgr.Datastore.GameDb;
            Assert.Equal(3, db.appOpenCount);
            Assert.True(db.isSoldFruitFrame[7]);
            Assert.Equal(2, db.holdFruitCount);
            Assert.Equal(1, db.highestStageOrderStay);
            Assert.Equal(2, db.menuShowCount);
        }

        [Fact]
        public void J14_OGIapIsCreatedAndInitialised_WithIapOffPurchaseAndRestoreLogAndReturn()
        {
            string dir = new Player().DataDir;
            using var game = new Game(dir);
            OGIap iap = UnityEngine.Object.FindObjectOfType<OGIap>();
            Assert.NotNull(iap);
            Assert.NotNull(iap.transform.parent.GetComponent<GameMgr>());
            Assert.NotNull(iap.ProductDataList); // Init loaded its saved products
            Assert.False(OGKey.EnableOGIap);
            Assert.DoesNotContain(TechMgr.Backdoor.rows, r => (r.title ?? "").Contains("OGIap"));

            bool answered = false;
            iap.OnPurchaseProductComplete = iap.OnRestoreProductComplete = (id, ok) => answered = true;
            iap.PurchaseProduct("coin_pack_1", true);
            iap.RestoreProduct("remove_ad", false);
            Assert.Contains("[OGIap] PurchaseProduct :: EnableAllTech or EnableOGIap false", game.Log);
            Assert.Contains("[OGIap] RestoreProduct :: EnableAllTech or EnableOGIap false", game.Log);
            game.Do("wait 1");
            Assert.False(answered);
            Assert.False(File.Exists(Path.Combine(dir, "OGIapDb.json")));
        }
    }
}
