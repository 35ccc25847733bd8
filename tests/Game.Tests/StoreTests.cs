using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        // Price tier 25: fruit frames 7 and 10 and knife frames 2 and 3 cost 20; the video pays 33 (total price / items / 3).
        const int VideoCoins = 33;
        /// <summary>
        /// Opening the store takes four commands, so a test's first command answers at index 4.
        /// </summary>
        static readonly string[] Enter = { "click tapPanel", "wait 4", "click Enter Button", "wait 2" };

        // Stage 1 cleared, these coins, prices of tier 25.
        static Player Cleared(int coins)
        {
            // At(1, coins) starts at stage index 1 with these coins, and ABTest_ItemPrice then
            // sets the price tier.
            var p = new Player().At(1, coins);
            JsonNode save = p.Save;
            save["ABTest_ItemPrice"] = 25;
            p.Save = save;
            return p;
        }

        // The store opened, then the commands (their answers from index 4).
        static Player InStore(int coins, params string[] commands) => Cleared(coins).Play(Enter.Concat(commands).ToArray());

        // What command i printed before its status line.
        static List<string> Out(Player p, int i)
        {
            // Block 0 holds everything printed before the first status line, and each status line
            // starts a new block, so block i is the output printed before status i.
            var blocks = new List<List<string>> { new List<string>() };
            foreach (string l in p.Lines)
                if (l.StartsWith("stage ")) blocks.Add(new List<string>());
                else blocks[blocks.Count - 1].Add(l);
            return blocks[i];
        }

        /// <summary>
        /// Single fails the test when the block holds no controls line or more than one;
        /// Substring(10) drops the prefix.
        /// </summary>
        static string[] Controls(Player p, int i) => Out(p, i).Single(l => l.StartsWith("controls: ")).Substring(10).Split(", ");

        /// <summary>
        /// Takes the last entry of storeSessionList, which the assertions treat as the visit the
        /// test made.
        /// </summary>
        static JsonNode Session(JsonNode save) => save["storeSessionList"].AsArray().Last();

        [Fact]
        public void J11_OpenSwitchToKnivesBuyNewItemSelectCloseAndTheGameTakesTheKnife()
        {
            // Answers: tab 4, screen 5, frame 6, wait 7, buy 8, screen 9, wait 5 at 10, screen 11.
            // The 25 coins less the price of 20 leave 5 at Answers[8].
            var p = InStore(25, "click storeTab 1", "screen", "click Frame 2", "wait 0.5", "click BuyBtnGroupObj", "screen",
                "wait 5", "screen", "click SelectBtnGroupObj", "click exitBtn", "wait 1");
            Assert.True(p.Answers[3].IsOpen("store") && !p.Answers[3].Locked);
            Assert.Contains("Frame 30", Controls(p, 5));                  // the knife grid: 10 sets of 3
            Assert.Equal(5, p.Answers[8].Coins);
            Assert.True(p.Answers[8].IsOpen("newitem"));
            Assert.Contains("text bannerText: Blue Knife", Out(p, 9));
            Assert.False(p.Answers[10].IsOpen("newitem"));               // it closes by itself
            Assert.Contains("SelectBtnGroupObj", Controls(p, 11));
            Assert.False(p.Last.IsOpen("store") || p.Last.Locked);
            JsonNode s = p.Save;
            Assert.True((bool)s["isSoldKnifeFrame"][2]);
            Assert.Equal((2, 1, 2, 1), ((int)s["holdKnifeCount"], (int)s["knifeUnlockCount"], (int)s["selectedKnifeFrame"], (int)s["nowKnifeOrder"]));
            JsonNode item = s["itemAnalyticsList"].AsArray().Single();
            Assert.Equal(("Knife", "Blue Knife", 20, 25), ((string)item["itemType"], (string)item["sku"], (int)item["price"], (int)item["unlockOnCoinBalanceBefore"]));
            Assert.Equal(0, (int)s["knifeFrameDataList"][2]["itemAnalyticsOrder"]);
            Assert.True((bool)s["isStoreTagActived"][0]);
            JsonNode session = Session(s);
            Assert.True((bool)session["isChangedTag"]);
            Assert.Equal("[2]", session["knifeFrame_BuyOrderList"].ToJsonString());
            Assert.Equal((2, "Blue Knife"), ((int)session["knifeFrame_ChangeOrder"], (string)session["knifeFrame_ChangeSku"]));
        }

        [Fact]
        public void J11_OneCoinShortOffersAVideo_NoJustCloses_YesPaysTheVideoCoins()
        {
            // Starts with 19 coins, one short of the price of 20. The buy at 6 raises the alert,
            // alert 0 at 7 answers No, the buy at 8 raises it again, and alert 1 at 9 answers Yes,
            // which pays 19 + 33 = 52.
            var p = InStore(19, "click Frame 7", "wait 0.5", "click BuyBtnGroupObj", "alert 0", "click BuyBtnGroupObj", "alert 1", "wait 8");
            Assert.True(p.Answers[6].IsOpen("alert \"Not enough coins\""));
            Assert.Contains(Out(p, 6), l => l.Contains("Watch a video to get " + VideoCoins + " free coins?") && l.Contains("[0] No [1] Yes"));
            Assert.Equal(19, p.Answers[6].Coins);
            Assert.False(p.Answers[7].IsOpen("alert") || p.Answers[7].IsOpen("videocoin"));
            Assert.Equal(19, p.Answers[7].Coins);
            Assert.DoesNotContain("Ad: video played", Out(p, 7));
            Assert.True(p.Answers[8].IsOpen("alert"));
            Assert.Contains("Ad: video played", Out(p, 9));
            Assert.True(p.Answers[9].IsOpen("videocoin"));
            Assert.Equal(19 + VideoCoins, p.Last.Coins);
            Assert.True(p.Last.IsOpen("store") && !p.Last.IsOpen("videocoin") && !p.Last.Locked);
            JsonNode s = p.Save;
            Assert.False((bool)s["isSoldFruitFrame"][7]);
            Assert.Equal("False/False True/True", string.Join(" ", s["notEnoughCoinSessionList"].AsArray().Select(n => (bool)n["isSelectYes"] + "/" + (bool)n["isGotReward"])));
        }

        [Fact]
        public void J11_ReminderShowsAFeaturedKnifeAfterItsWaitAndHidesItself()
        {
            var p = new Player().At(1, 0);
            p.Play("wait 183");                       // the first wait is 180 s: shown, still up
            // Save reads the file after the process has exited, so it holds what the game wrote
            // before quitting.
            Assert.Equal(1, (int)p.Save["reminderCount"]);
            Assert.Empty(p.Save["reminderSelectedList"].AsArray());
            p.Play("wait 190");                       // the next launch: the next knife, gone 7 s after it settles
            Assert.Equal(2, (int)p.Save["reminderCount"]);
            Assert.Equal("[false]", p.Save["reminderSelectedList"].ToJsonString());
        }

        [Fact]
        public void J11_ThirdStoreVisitShowsTheWorm_NoClosesItsDialog_YesPaysTheVideoCoins()
        {
            // Starting at 0 coins, each exitBtn and Enter Button pair makes another visit. The
            // screens at answers 8 and 13 are the second and third visits; the worm clicks answer
            // at 14 and 16, No at 15 and Yes at 17, and the last screen at 19.
            var p = InStore(0, "click exitBtn", "wait 1", "click Enter Button", "wait 2", "screen", "click exitBtn", "wait 1",
                "click Enter Button", "wait 2", "screen", "click wormFreeCoinBtn", "click noBtn", "click wormFreeCoinBtn", "click yesBtn", "wait 8", "screen");
            Assert.DoesNotContain("wormFreeCoinBtn", Controls(p, 8));    // second visit
            Assert.Contains("wormFreeCoinBtn", Controls(p, 13));         // third visit
            Assert.True(p.Answers[14].IsOpen("worm"));
            Assert.False(p.Answers[15].IsOpen("worm"));
            Assert.Equal(0, p.Answers[15].Coins);
            Assert.True(p.Answers[16].IsOpen("worm"));
            Assert.Contains("Ad: video played", Out(p, 18));
            Assert.Equal(VideoCoins, p.Last.Coins);
            Assert.False(p.Last.IsOpen("worm") || p.Last.Locked);
            Assert.DoesNotContain("wormFreeCoinBtn", Controls(p, 19));   // the worm leaves once it paid
        }

        [Fact]
        public void Buy_ExactPriceIsEnough_FruitShowsItsName_SelectedFrameOffersNoButton_CloseBringsTheFruit()
        {
            // The 20 coins match the price exactly. Answers: frame 4, screen 6 before buying, buy
            // 7, screen 8 after it, select 10, frame 7 again at 11, screen 13 on the now selected
            // frame, exit 14.
            var p = InStore(20, "click Frame 7", "wait 0.5", "screen", "click BuyBtnGroupObj", "screen", "wait 5", "click SelectBtnGroupObj",
                "click Frame 7", "wait 0.5", "screen", "click exitBtn", "wait 5");
            Assert.Contains("text itemNameText: Mysterious", Out(p, 6));  // a locked fruit hides its name
            Assert.Contains("BuyBtnGroupObj", Controls(p, 6));
            Assert.Equal(0, p.Answers[7].Coins);
            Assert.True(p.Answers[7].IsOpen("newitem"));
            Assert.Contains("text itemNameText: Lemon", Out(p, 8));
            string[] selected = Controls(p, 13);
            Assert.DoesNotContain("BuyBtnGroupObj", selected);
            Assert.DoesNotContain("SelectBtnGroupObj", selected);
            Assert.False(p.Last.IsOpen("store") || p.Last.Locked);        // the new fruit's stage change ends unlocked
            JsonNode s = p.Save;
            Assert.Equal((true, 2, 7, 6), ((bool)s["isSoldFruitFrame"][7], (int)s["holdFruitCount"], (int)s["selectedFruitFrame"], (int)s["nowFruitOrder"]));
            Assert.Equal(("[7]", 7), (Session(s)["fruitFrame_BuyOrderList"].ToJsonString(), (int)Session(s)["fruitFrame_ChangeOrder"]));
        }

        [Fact]
        public void Buy_ThePriceLeavesTheBadgeCount_AndASoldItemCannotBeBoughtAgain()
        {
            // With coins for everything the badge counts every locked item: 13 fruits, 29 knives, 14 walls.
            var p = Cleared(99999).Play("click tapPanel", "wait 4", "screen", "click Enter Button", "wait 2", "click Frame 7", "wait 0.5",
                "click BuyBtnGroupObj", "wait 5", "click Frame 7", "wait 0.5", "screen", "click BuyBtnGroupObj", "click exitBtn", "wait 1", "screen");
            // The screen at answer 2 comes before entering the store; answer 15 comes after
            // closing it and shows one item fewer, at 55.
            Assert.Contains("text noticeText: 56", Out(p, 2));
            // 99999 less the price of 20.
            Assert.Equal(99979, p.Answers[7].Coins);
            Assert.Contains("SelectBtnGroupObj", Controls(p, 11));
            Assert.DoesNotContain("BuyBtnGroupObj", Controls(p, 11));
            // The second buy click, at answer 12, is refused because the button is gone, and the
            // coins stay the same.
            Assert.Contains("refused: BuyBtnGroupObj is not shown", Out(p, 12));
            Assert.Equal(99979, p.Last.Coins);
            Assert.Contains("text noticeText: 55", Out(p, 15));
            JsonNode s = p.Save;
            Assert.Equal(2, (int)s["holdFruitCount"]);
            Assert.Single(s["itemAnalyticsList"].AsArray());
        }
    }

    /// <summary>The store's cells as drawn, read in this process (see SaveTests).</summary>
    [Collection("InProcess")]
    public class StoreCellTests
    {
        /// <summary>
        /// Runs in this process through SaveTests.Game, so the store view's objects can be
        /// inspected after fruit frame 7 is bought.
        /// </summary>
        [Fact]
        public void NewItem_GoesBackOverTheSelectBase()
        {
            var p = new Player().At(1, 20);
            using var game = new SaveTests.Game(p.DataDir);
            game.Do("click tapPanel", "wait 4", "click Enter Button", "wait 2", "click Frame 7", "wait 0.5", "click BuyBtnGroupObj", "wait 5");
            StoreView view = Object.FindObjectOfType<StoreView>();
            Transform cell = view.fruitFrameList[7].self.transform;
            // The cell's first child must be selectBase and its second the item object, so the
            // item sits after the base in the cell's child order.
            Assert.Equal((view.selectBase, view.fruitFrameList[7].itemObj), (cell.GetChild(0).gameObject, cell.GetChild(1).gameObject));
        }
    }
}
