/*
 * Plays the revive, tip, share and analytics paths from start to finish. Each test seeds a save
 * through Player.At, or through HardStage when it also needs a stage's fail count. It then runs
 * one command script built from the shared scripts below and reads Answers by index along with the
 * save JSON the game wrote. Answers holds one status per command, so an index counts commands from
 * the start of the script, and commands appended with Then are numbered after the shared part. The
 * analytics test also starts a separate server process and reads the uploads it logs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    public class RewardTests
    {
        // Stage index 5 or 6 (4 knives): the last knife, a quarter second after the third, sticks touching it. Answers[9]: after the fail.
        static readonly string[] LastKnifeTouches = { "click tapPanel", "wait 3", "click tapArea", "wait 0.5", "click tapArea", "wait 0.5",
            "click tapArea", "wait 0.25", "click tapArea", "wait 1" };
        // Stage index 9 cleared (8 knives): stage index 10 shows the tip. Answers[18]: the tip.
        static readonly string[] ClearNine = new[] { "click tapPanel", "wait 3.5" }
            .Concat(Enumerable.Repeat(new[] { "click tapArea", "wait 0.25" }, 8).SelectMany(c => c)).Append("wait 2").ToArray();
        // Stage index 8 cleared (5 knives). Answers[12]: after the clear.
        static readonly string[] ClearEight = new[] { "click tapPanel", "wait 3" }
            .Concat(Enumerable.Repeat(new[] { "click tapArea", "wait 0.3" }, 5).SelectMany(c => c)).Append("wait 5").ToArray();

        /// <summary>
        /// Appends commands after a shared script, and the shared script's answer indices stay the
        /// same; after LastKnifeTouches' ten commands, the first added command answers at
        /// Answers[10].
        /// </summary>
        static string[] Then(string[] first, params string[] more) => first.Concat(more).ToArray();

        /// <summary>
        /// At runs first, because it writes the save when the data folder has none; this method
        /// then writes failCount into that stage's entry of stageDataList.
        /// </summary>
        static Player HardStage(int stageOrder, int failCount)
        {
            var p = new Player().At(stageOrder);
            JsonNode save = p.Save;
            save["stageDataList"][stageOrder]["failCount"] = failCount;
            p.Save = save;
            return p;
        }

        [Fact]
        public void J7_ReviveYesPlaysTheVideoAndTheStageGoesOnWithOneKnife()
        {
            // At(6) shows stage 7. The added commands answer at 10 (yes), 11 (wait 1), 12 (tap)
            // and 13 (wait 2), so Answers[11] is the stage just after the video.
            var p = new Player().At(6).Play(Then(LastKnifeTouches, "click yesBtnObj", "wait 1", "click tapArea", "wait 2"));
            Assert.True(p.Answers[9].IsOpen("revive") && p.Answers[9].IsOpen("fail"));
            Assert.True(p.Printed("Ad: video played"));
            Status revived = p.Answers[11];
            Assert.Equal((7, 1), (revived.Stage, revived.Knives));
            Assert.False(revived.IsOpen("revive") || revived.IsOpen("fail") || revived.Locked);
            Assert.Equal(8, p.Last.Stage);   // the one knife clears the stage
            Assert.True((bool)p.Save["reviveSessionList"][0]["isRevive"]);
        }

        [Fact]
        public void J7_UnansweredReviveEndsWithTheCountdown()
        {
            // The 10 second wait outlasts the revive offer, so Answers[10] shows only the fail
            // panel; the tap then restarts stage 7 with its full 4 knives.
            var p = new Player().At(6).Play(Then(LastKnifeTouches, "wait 10", "click tapArea", "wait 3"));
            Assert.True(p.Answers[9].IsOpen("revive"));
            Assert.True(p.Answers[10].IsOpen("fail") && !p.Answers[10].IsOpen("revive"));
            Assert.False(p.Printed("Ad: video played"));
            Assert.Equal((7, 4), (p.Last.Stage, p.Last.Knives));   // a tap retries the stage
        }

        [Fact]
        public void Revive_NotOfferedAtStageIndexFive()
        {
            // At(5) shows stage 6 and uses the same knife timing that fails the stage, yet no
            // answer shows a revive panel.
            var p = new Player().At(5).Play(LastKnifeTouches);
            Assert.True(p.Answers[9].IsOpen("fail"));
            Assert.DoesNotContain(p.Answers, a => a.IsOpen("revive"));
        }

        [Fact]
        public void J8_TipAtStageTenPaysItsCoinsAndATapContinues()
        {
            // ClearNine's 19 commands end at Answers[18]. The three coin clicks answer at 19 to 21
            // and the wait at 22, so Answers[22] shows the 3 coins before tipGroupTrans closes the
            // tip.
            var p = new Player().At(9).Play(Then(ClearNine, "click Coin Btn(Clone)", "click Coin Btn(Clone)", "click Coin Btn(Clone)", "wait 1",
                "click tipGroupTrans", "wait 3"));
            Assert.True(p.Answers[18].IsOpen("tip"));
            Assert.Equal((11, 0), (p.Answers[18].Stage, p.Answers[18].Coins));
            Assert.Equal(3, p.Answers[22].Coins);
            Assert.True(p.Answers[22].IsOpen("tip"));
            Assert.False(p.Last.IsOpen("tip"));
            Assert.Equal((11, 6), (p.Last.Stage, p.Last.Knives));
            Assert.Equal(7, (int)p.Save["tipCoinLeftList"][0]);
        }

        [Fact]
        public void Tip_CoinsStopWhenNoneAreLeft()
        {
            // Setting the first tip's coin count to 1 lets only the first coin click pay; after
            // that the button is hidden and later clicks are refused.
            var p = new Player().At(9);
            JsonNode save = p.Save;
            save["tipCoinLeftList"][0] = 1;
            p.Save = save;
            p.Play(Then(ClearNine, "click Coin Btn(Clone)", "wait 1", "click Coin Btn(Clone)", "wait 1", "click Coin Btn(Clone)"));
            Assert.Equal(1, p.Last.Coins);
            Assert.True(p.Printed("refused: Coin Btn(Clone) is not shown"));   // the empty button hides
            Assert.Equal(0, (int)p.Save["tipCoinLeftList"][0]);
        }

        [Fact]
        public void J9_ShareAfterAHardStageWritesThePhotoOpensTheSheetAndPays()
        {
            // A failCount of 11 at stage index 8 brings the share offer. ClearEight's 13 commands
            // put the offer at Answers[12], and shareBtnObj then writes Screenshot.png into the
            // data folder.
            var p = HardStage(8, 11).Play(Then(ClearEight, "click shareBtnObj", "wait 5"));
            Status offer = p.Answers[12];
            Assert.True(offer.IsOpen("share") && !offer.Locked);
            Assert.Equal((10, 0), (offer.Stage, offer.Coins));
            string png = Path.Combine(p.DataDir, "Screenshot.png");
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, File.ReadAllBytes(png).Take(8));
            Assert.True(p.Printed("Share sheet:") && p.Printed("Screenshot.png ("));   // printed with the image's size: it exists
            Assert.False(p.Last.IsOpen("share"));
            Assert.True(p.Last.Coins > 0);
        }

        [Fact]
        public void J9_CancelClosesThePhotoWithoutSharing()
        {
            // Cancelling writes no screenshot and prints no share sheet, and the coins stay at 0.
            var p = HardStage(8, 11).Play(Then(ClearEight, "click cancelBtnImg", "wait 2"));
            Assert.True(p.Answers[12].IsOpen("share"));
            Assert.False(p.Last.IsOpen("share") || p.Last.Locked);
            Assert.Equal((10, 0), (p.Last.Stage, p.Last.Coins));
            Assert.False(p.Printed("Share sheet:") || File.Exists(Path.Combine(p.DataDir, "Screenshot.png")));
        }

        [Fact]
        public void Share_NotOfferedAtTheThresholdNorAtStageIndexSix()
        {
            // A failCount of 10 sits exactly at the threshold and gets no offer, unlike the 11
            // used in the tests above.
            var atThreshold = HardStage(8, 10).Play(ClearEight);
            Assert.Equal(10, atThreshold.Last.Stage);
            Assert.DoesNotContain(atThreshold.Answers, a => a.IsOpen("share"));

            // Keeps LastKnifeTouches' tapPanel and wait 3 but spaces all four knives half a second
            // apart, so stage index 6 clears and stage 8 shows even with failCount 11.
            var stageSix = HardStage(6, 11).Play(Then(LastKnifeTouches.Take(2).ToArray(),
                "click tapArea", "wait 0.5", "click tapArea", "wait 0.5", "click tapArea", "wait 0.5", "click tapArea", "wait 3"));
            Assert.Equal(8, stageSix.Last.Stage);
            Assert.DoesNotContain(stageSix.Answers, a => a.IsOpen("share"));
        }

        [Fact]
        public void J13_UploadsOnStageChangeAndMenuCloseReachTheServer()
        {
            // Binding to port 0 lets the system pick a free port; the test reads that port and
            // releases it for the server process to take.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string url = "http://127.0.0.1:" + port + "/";
            var p = new Player().At(8);
            string log = Path.Combine(p.DataDir, "uploads.jsonl");
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "AnalyticsServer.dll") + "\" " + port)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
            };
            start.Environment["ANALYTICS_LOG"] = log;
            using var server = Process.Start(start);
            // The empty handlers together with the Begin…ReadLine calls keep draining the server's
            // redirected output and error, so the server does not block on a full pipe.
            server.OutputDataReceived += (s, e) => { };
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            try
            {
                using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
                bool up = false;
                // Polls the root URL up to 50 times, sleeping 200 ms after each request that
                // throws, until the server answers with a success status.
                for (int i = 0; i < 50 && !up; i++)
                    try { up = http.Send(new HttpRequestMessage(HttpMethod.Get, url)).IsSuccessStatusCode; } catch { Thread.Sleep(200); }
                Assert.True(up, "the analytics server did not start");

                // Uploads alternate with saves: boot, menu close (save), stage clear (upload), menu close (save), menu close (upload).
                string[] menu = { "click menuBtn", "wait 1", "click cancelPanel", "wait 1" };
                // Play applies Env after its own settings, so this URL replaces the unreachable
                // default analytics address.
                p.Env["ANALYTICS_SERVER_URL"] = url;
                // ClearEight.Skip(2) drops its tapPanel and wait 3, because those already ran
                // before the first menu visit.
                p.Play(new[] { "click tapPanel", "wait 3" }.Concat(menu).Concat(ClearEight.Skip(2)).Concat(menu).Concat(menu).Append("wait 20").ToArray());
                Assert.Equal(10, p.Last.Stage);

                string[] uploads = { };
                // Rereads the upload log every 100 ms, up to 50 times, until it holds two lines.
                for (int i = 0; i < 50 && uploads.Length < 2; i++, Thread.Sleep(100))
                    uploads = File.Exists(log) ? File.ReadAllLines(log) : uploads;
                Assert.Equal(2, uploads.Length);
                JsonNode onClear = JsonNode.Parse(uploads[0]), onMenu = JsonNode.Parse(uploads[1]);
                Assert.Equal(8, (int)onClear["auto"]["highestStageOrderPassed"]);   // 7 before the clear
                Assert.True((int)onClear["custom"]["stageDataList"][8]["stageTimer"] > 0);
                // A menuShowCount of 1 at the clear and 3 at the last menu close match the
                // script's first and third menu visits.
                Assert.Equal(1, (int)onClear["custom"]["menuShowCount"]);
                Assert.Equal(3, (int)onMenu["custom"]["menuShowCount"]);
                Assert.Equal(9, (int)onMenu["custom"]["highestStageOrderStay"]);
            }
            finally
            {
                // Kills the server even when an assert fails, then waits up to 5 seconds for it to
                // exit.
                server.Kill();
                server.WaitForExit(5000);
            }
        }
    }
}
