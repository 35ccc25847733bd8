using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Throwing, clearing and failing stages (J2-J6) and the rules of GameModel, MainGame, Knife and Target they rest on.
    /// The game runs in simulated time from a fixed random seed, so the same commands land the knives in the same places.
    /// </summary>
    public class PlayTests
    {
        const string Tap = "click tapArea";

        /// <summary>From the home screen into the saved stage, its knives and coins in, then these commands.</summary>
        static string[] Go(params string[] then) => new[] { "click tapPanel", "wait 5" }.Concat(then).ToArray();

        /// <summary>The seconds timerText showed at each `screen`, in order.</summary>
        static int[] Timer(Player p) =>
            p.Lines.Where(l => l.StartsWith("text timerText: Time : ")).Select(l => int.Parse(l.Substring(23))).ToArray();

        [Fact]
        public void J2_EachTapThrowsOneKnife_AllInClearsTheStage_TheIntroWaitsForOk()
        {
            // Stage label 4 (4 knives); its clear leads to label 5, whose intro (direction change) waits for OK.
            var p = new Player().At(3).Play(Go(Tap, "wait 0.6", Tap, "wait 0.6", Tap, "wait 0.6", Tap,
                "wait 3", "screen", Tap, "click okButton", "wait 4", Tap, "wait 1"));
            Assert.Equal(new[] { 4, 3, 2, 1, 0 }, new[] { 1, 2, 4, 6, 8 }.Select(i => p.Answers[i].Knives));
            Assert.All(p.Answers.Take(9), a => Assert.Equal(4, a.Stage));
            Status intro = p.Answers[10];
            Assert.Equal(5, intro.Stage);
            Assert.Equal(6, intro.Knives);
            Assert.True(intro.IsOpen("intro") && !intro.Locked);
            Assert.True(p.Printed("text titleObj: Changing\\nDirection"));
            Assert.True(p.Printed("refused: tapArea is covered"));
            Assert.Equal(6, p.Answers[11].Knives);
            Assert.False(p.Answers[13].IsOpen("intro"));
            Assert.Equal(5, p.Answers[14].Knives);
            Assert.Equal(4, (int)p.Save["nowStageOrder"]);
        }

        [Fact]
        public void J3_KnifeOnKnifeFails_TapRestarts_EveryTenthFailShowsTheAttemptBanner()
        {
            var p = new Player().Play();
            var save = p.Save;
            save["stageDataList"][0]["failCount"] = 8;
            p.Save = save;
            // Two knives 0.2 s apart on the first stage's slow fruit: the second hits the first.
            p.Play(Go(Tap, "wait 0.2", Tap, "wait 1", "screen", Tap, "wait 1", "screen",
                Tap, "wait 0.2", Tap, "wait 1", Tap, "wait 1", "screen"));
            Status failed = p.Answers[5];
            Assert.True(failed.IsOpen("fail"));
            Assert.Equal(0, failed.Knives);
            Assert.Equal(1, failed.Stage);
            Status retry = p.Answers[7];
            Assert.False(retry.IsOpen("fail"));
            Assert.Equal(5, retry.Knives);
            string[] screens = string.Join("\n", p.Lines).Split("controls:");
            Assert.DoesNotContain("leftCount", screens[0]);       // the fail hides the knife count
            Assert.DoesNotContain("attemptCountNumber", screens[1]); // 9th fail: no banner
            Assert.Contains("text attemptCountNumber: 10th attempt", screens[2]);
            Assert.True(p.Answers[13].IsOpen("fail"));
            Assert.Equal(10, (int)p.Save["stageDataList"][0]["failCount"]);
        }

        [Fact]
        public void J4_TimeLimitCountsDownAndEndsInAFail()
        {
            var p = new Player().At(61).Play(Go("screen", "wait 5", "screen", "wait 12", "screen"));
            int[] t = Timer(p);
            Assert.InRange(t[0], 12, 15);
            Assert.Equal(t[0] - 5, t[1]);
            Assert.Equal(0, t[2]);
            Assert.True(p.Last.IsOpen("fail"));
            Assert.Equal(1, (int)p.Save["stageDataList"][61]["failCount"]);
        }

        [Fact]
        public void Timer_StandsStillWhileTheMenuIsOpen()
        {
            var p = new Player().At(61).Play(Go("screen", "click menuBtn", "wait 5", "screen", "click cancelPanel", "wait 3", "screen"));
            int[] t = Timer(p);
            Assert.Equal(t[0], t[1]);
            Assert.InRange(t[2], t[1] - 3, t[1] - 2);
            Assert.False(p.Last.IsOpen("fail"));
        }

        /// <summary>
        /// The turn is seen where the knives land: a knife thrown when the fruit is back at the angle it had for an
        /// earlier knife lands on that knife and fails the stage; the knife thrown in between sticks.
        /// </summary>
        [Fact]
        public void J5_FruitTurnsAtTheStagesSpeed_ReverseSpeedSwitchAndChangeOnTapTurnItBack()
        {
            bool FailsOnThirdKnife(Player p, params string[] waits)
            {
                p.Play(Go(waits[0], Tap, waits[1], Tap, waits[2], Tap, "wait 1"));
                return !p.Answers[6].IsOpen("fail") && p.Answers[7].Knives == p.Answers[6].Knives - 1 && p.Answers[8].IsOpen("fail");
            }
            // Label 1 turns 60 degrees a second: one full turn in 6 s (a 3 s throw lands opposite).
            Assert.True(FailsOnThirdKnife(new Player(), "wait 0", "wait 3", "wait 3"));
            // Index 4 turns 65 deg/s and reverses every 3 s: back at the same angle every 6 s (without reversing, 390 degrees).
            Assert.True(FailsOnThirdKnife(new Player().At(4), "wait 0", "wait 3", "wait 3"));
            // Index 10 switches 45 / 105 deg/s every 2.4 s: 108 + 252 = 360 degrees in 4.8 s (at one speed 216 or 504).
            Assert.True(FailsOnThirdKnife(new Player().At(10), "wait 1", "wait 3", "wait 1.8"));
            // Index 95 (change on tap, 100 deg/s) reverses as each knife sticks: the third lands where the first did
            // (without reversing, 100 degrees from it).
            Assert.True(FailsOnThirdKnife(new Player().At(95), "wait 2", "wait 0.5", "wait 0.5"));
        }

        [Fact]
        public void J6_KnifeThroughCoinsCollectsThem_BadgeCountsWhatCoinsBuy_CollectedCoinsStayGone()
        {
            // Index 3 holds one place of 3 coins; every item costs 20 at first and the badge counts only when coins exceed a price.
            var p = new Player().At(3, 18);
            string[] play = Go("wait 2", "screen", Tap, "wait 1", "screen");
            p.Play(play);
            Assert.Equal(18, p.Answers[2].Coins);
            Assert.Equal(21, p.Answers[5].Coins);
            string[] screens = string.Join("\n", p.Lines).Split("controls:");
            Assert.DoesNotContain("noticeText", screens[0]);
            Assert.Contains("text noticeText: 1", screens[1]);
            Assert.Contains("text coinText: 21", screens[1]);
            var stage = p.Save["stageDataList"][3];
            Assert.Equal(0, (int)stage["coinLeft"]);
            Assert.Equal(3, (int)stage["coinEarned"]);
            Assert.Equal(3, (int)p.Save["coinEarnedCount"]);
            // Played again the same way, the stage has no coins left to place.
            p.Play(play);
            Assert.Equal(21, p.Last.Coins);
            Assert.Equal(0, (int)p.Save["stageDataList"][3]["coinLeft"]);
        }

        [Fact]
        public void Knife_OneKnifeInHandAtATime_AndCloseThrowsAreRisky()
        {
            var p = new Player().Play(Go(Tap, "wait 0.05", Tap, "wait 1.5", Tap, "wait 0.3", "screen",
                Tap, "wait 0.3", "screen", Tap, "wait 0.3", "screen"));
            // The second tap comes before the next knife is in hand (shot time 0.15 s): nothing is thrown.
            Assert.Equal(4, p.Answers[2].Knives);
            Assert.Equal(4, p.Answers[4].Knives);
            string[] screens = string.Join("\n", p.Lines).Split("controls:");
            Assert.DoesNotContain("Risky", screens[0]); // 90 degrees from the last knife
            Assert.Contains("text closeObj: Risky!", screens[1]);
            Assert.Contains("text closeObj: Risky x 2!", screens[2]);
            Assert.Equal(1, p.Last.Knives);
            Assert.False(p.Last.IsOpen("fail"));
        }

        [Fact]
        public void LastStages_998LeadsTo999_WhoseClearSavesCongratulatesAndWrapsToTheFirst()
        {
            // Knife timings that place every knife of index 998, then of index 999, in their free slots.
            string[] play = { "click tapPanel", "wait 6", "wait 2.7",
                Tap, "wait 0.3", Tap, "wait 0.3", Tap, "wait 0.3", Tap, "wait 1.3", Tap, "wait 0.55", Tap, "wait 0.5", Tap, "wait 0.3", Tap,
                "wait 5", "wait 0.25", "screen",
                Tap, "wait 0.4", Tap, "wait 0.4", Tap, "wait 1.45", Tap, "wait 3", "screen", "alert 0", "wait 4" };
            var p = new Player().At(998).Play(play);
            int first = System.Array.IndexOf(play, "screen"), second = System.Array.LastIndexOf(play, "screen");
            Status last = p.Answers[first];
            Assert.Equal(1000, last.Stage);
            Assert.Equal(4, last.Knives);
            Assert.True(p.Printed("text stageNumber: 1000"));
            Status wrapped = p.Answers[second];
            Assert.True(wrapped.IsOpen("alert"));
            Assert.True(p.Printed("Alert: Congrats, Knife Master!"));
            Assert.Equal(1, wrapped.Stage);
            Assert.Equal(5, wrapped.Knives);
            Assert.False(p.Last.IsOpen("alert"));
            Assert.Equal(0, (int)p.Save["nowStageOrder"]);
            Assert.Equal(999, (int)p.Save["highestStageOrderStay"]);
        }
    }
}
