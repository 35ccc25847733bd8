/*
 * Drives the game with text commands to check the pause menu, stage stepping, option buttons,
 * credits, the return home and the developer canvas. MenuTests give each scenario to a Player,
 * which keeps a Status per command in Answers and every printed line in Lines; Said and Text split
 * those lines up by command. MenuInProcessTests run the game inside this process instead. They
 * swap the data folder, analytics address, console output and dev mode, then restore them
 * afterwards, so they can inspect live objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        // The lines command i printed before its status line.
        static List<string> Said(Player p, int i)
        {
            // A line starting with "stage " is a command's status line and closes that command's
            // output. For lines a, stage, b, c, stage and i = 1, the first status line clears [a]
            // and the second returns [b, c]. With fewer status lines than i + 1, the lines after
            // the last one come back.
            var said = new List<string>();
            int n = 0;
            foreach (string l in p.Lines)
                if (!l.StartsWith("stage ")) said.Add(l);
                else if (n++ == i) return said;
                else said.Clear();
            return said;
        }

        // What the text NAME showed in the screen of command i, or null.
        static string Text(Player p, int i, string name) =>
            Said(p, i).Where(l => l.StartsWith("text " + name + ": ")).Select(l => l.Substring(7 + name.Length)).FirstOrDefault();

        /// <summary>
        /// Reads the player's save and sets highestStageOrderStay, plus one more field when field
        /// is given, then assigns the edited save back through Save.
        /// </summary>
        static Player At(int stageOrder, int highest, string field = null, int value = 0)
        {
            var p = new Player().At(stageOrder);
            var save = p.Save;
            save["highestStageOrderStay"] = highest;
            if (field != null) save[field] = value;
            p.Save = save;
            return p;
        }

        [Fact]
        public void J10_MenuOpensPausesPlayAndCloses()
        {
            // Stage 63 runs a clock: it stops while the menu is open.
            var p = new Player().At(62).Play("click tapPanel", "wait 4", "click menuBtn", "wait 1", "screen", "wait 3", "screen",
                "click menuBtn", "wait 2", "screen", "click tapArea",                      // 7-10
                "click menuBtn", "wait 1", "click tapArea", "wait 1", "click stageLeftBtn", "click cancelPanel", "wait 1", "click tapArea"); // 11-18
            // Indices count commands from 0. Screens 4 and 6, three seconds apart with the menu
            // open, show the same clock. After menuBtn closes the menu, the clock at screen 9 has
            // moved and the tap at 10 throws one knife.
            Assert.True(p.Answers[4].IsOpen("menu") && !p.Answers[4].Locked);
            Assert.Equal("63", Text(p, 4, "stageNumberObj"));
            string clock = Text(p, 4, "timerText");
            Assert.NotNull(clock);
            Assert.Equal(clock, Text(p, 6, "timerText"));
            Assert.False(p.Answers[9].IsOpen("menu"));
            Assert.NotEqual(clock, Text(p, 9, "timerText"));
            Assert.Equal(p.Answers[9].Knives - 1, p.Answers[10].Knives);
            // A tap while it is open slides it away instead of throwing; the cancel panel closes it and play resumes.
            Assert.Equal(p.Answers[12].Knives, p.Answers[13].Knives);
            // The stageLeftBtn click at 15 is refused. The cancelPanel click at 16 closes the
            // menu, so the tap at 18 throws a knife again.
            Assert.Contains("refused: stageLeftBtn is not shown", Said(p, 15));
            Assert.False(p.Answers[17].IsOpen("menu"));
            Assert.Equal(p.Answers[17].Knives - 1, p.Answers[18].Knives);
        }

        [Fact]
        public void J10_StageBackAndForwardWithinReachedAndHeldRepeat()
        {
            var p = At(5, 6).Play("click tapPanel", "wait 4", "click menuBtn", "wait 1", "click stageRightBtn", "screen",
                "click stageLeftBtn", "down stageLeftBtn", "wait 0.6", "up stageLeftBtn", "wait 1", "screen");
            // The player starts at label 6 with label 7 as the highest reached. stageRightBtn
            // reaches 7, then the click and the press of stageLeftBtn each step once (6, then 5).
            // The 0.6 s hold repeats the step down to somewhere from 4 to 2, and that stage stays
            // after the release.
            Assert.Equal(7, p.Answers[4].Stage);
            Assert.Equal("7", Text(p, 5, "stageNumberObj"));
            Assert.Equal(6, p.Answers[6].Stage);
            Assert.Equal(5, p.Answers[7].Stage);
            Assert.InRange(p.Answers[9].Stage, 2, 4);
            Assert.Equal(p.Answers[9].Stage, p.Last.Stage);
            Assert.Equal(p.Last.Stage.ToString(), Text(p, 11, "stageNumberObj"));
        }

        [Fact]
        public void J10_LinkOpensOnReleaseAndCountsAndCreditsScrollAndClose()
        {
            var p = new Player().At(3).Play("click tapPanel", "wait 4", "click menuBtn", "wait 1",
                "down optionBtnList 4", "up optionBtnList 4", "click optionBtnList 4",
                "click optionBtnList 5", "screen", "scroll creditsPanel 0.9", "click creditsPanel", "click creditsCloseBtn", "scroll creditsPanel 0.5");
            const string url = "OpenURL https://www.facebook.com/SampleGamePage/";
            // The link line is printed on the release and on the click but not on the press, and
            // fbBtnTapCount counts those two openings.
            Assert.DoesNotContain(url, Said(p, 4));
            Assert.Contains(url, Said(p, 5));
            Assert.Contains(url, Said(p, 6));
            Assert.Equal(2, (int)p.Save["fbBtnTapCount"]);
            Assert.True(p.Answers[7].IsOpen("credits"));
            // While the credits show, only their panel and close button are controls. After the
            // close the menu is back, and scrolling the credits is refused.
            Assert.Contains("controls: creditsPanel, creditsCloseBtn", Said(p, 8));
            Assert.DoesNotContain(Said(p, 9), l => l.StartsWith("refused"));
            Assert.False(p.Answers[11].IsOpen("credits"));
            Assert.True(p.Answers[11].IsOpen("menu"));
            Assert.Contains("refused: creditsPanel is not shown", Said(p, 12));
        }

        [Fact]
        public void J10_HomeFromMenuShowsHomeThatWaitsForATap()
        {
            // After more than three launches home starts the stage by itself, but not when the menu opened it.
            var p = At(3, 3, "appOpenCount", 5).Play("wait 5", "click menuBtn", "wait 1", "click optionBtnList 0", "wait 5", "screen",
                "click tapPanel", "wait 4", "click tapArea");
            // With appOpenCount 5, home starts the stage by itself, so it is already gone by
            // command 0. Opened from the menu (command 3), it still waits, unlocked, after 5 s,
            // until tapPanel starts play and the tap at 8 throws a knife.
            Assert.False(p.Answers[0].IsOpen("home"));
            Assert.True(p.Answers[4].IsOpen("home") && !p.Answers[4].IsOpen("menu") && !p.Answers[4].Locked);
            Assert.Contains("text tapHint: Tap to play", Said(p, 5));
            Assert.False(p.Answers[7].IsOpen("home"));
            Assert.Equal(p.Answers[7].Knives - 1, p.Last.Knives);
        }

        [Fact]
        public void Menu_StageStepsStopAtHighestReachedAndAtStageOne()
        {
            var p = At(4, 8).Play("click tapPanel", "wait 4", "click menuBtn", "wait 1",
                "down stageRightBtn", "wait 1", "up stageRightBtn", "click stageRightBtn",   // 4-7
                "down stageLeftBtn", "wait 2", "up stageLeftBtn", "click stageLeftBtn", "screen");  // 8-12
            // The player starts at label 5 with label 9 as the highest. A 1 s hold of
            // stageRightBtn stops at 9 and a 2 s hold of stageLeftBtn runs down to 1. Further
            // clicks stay put, and the saved highest is unchanged.
            Assert.Equal(9, p.Answers[6].Stage);
            Assert.Equal(9, p.Answers[7].Stage);
            Assert.Equal(1, p.Answers[10].Stage);
            Assert.Equal(1, p.Answers[11].Stage);
            Assert.Equal("1", Text(p, 12, "stageNumberObj"));
            Assert.Equal(8, (int)p.Save["highestStageOrderStay"]);
        }

        [Fact]
        public void J15_ShippedGameRemovesTheDeveloperCanvas()
        {
            var p = new Player().At(2, 10).Play("click tapPanel", "wait 4", "click devConsoleBtn", "click devTestBtn", "click devClearBtn", "wait 2");
            // Outside dev mode no developer button exists, so each click is refused and the stage
            // and coins stay as they were.
            foreach (int i in new[] { 2, 3, 4 })
                Assert.Contains(Said(p, i), l => l.StartsWith("refused: no object named"));
            Assert.Equal(3, p.Last.Stage);
            Assert.Equal(10, p.Last.Coins);
        }
    }

    /// <summary>The game in this process (the Host's own Player), for what a player can't switch or see.</summary>
    [Collection("InProcess")]
    public class MenuInProcessTests
    {
        /// <summary>
        /// Holds the console output of the current run. Game clears it first, then fails on any
        /// "[Exception]" or any line starting "refused:"; the "\n" put in front lets the very first
        /// line match too.
        /// </summary>
        static readonly StringWriter log = new StringWriter();

        /// <summary>
        /// Runs play on a fresh game: an empty data folder of its own under the temp path,
        /// analytics at a local address, captured console output and the given dev mode, with
        /// Engine.Reset before Player.Start. The finally block restores all of these even when an
        /// assertion throws.
        /// </summary>
        static void Game(bool devMode, Action play)
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            string oldDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR"), oldUrl = Environment.GetEnvironmentVariable("ANALYTICS_SERVER_URL");
            TextWriter oldOut = Console.Out;
            bool oldDev = OGKey.IsDevMode;
            try
            {
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
                Environment.SetEnvironmentVariable("ANALYTICS_SERVER_URL", "http://127.0.0.1:9/");
                log.GetStringBuilder().Clear();
                Console.SetOut(TextWriter.Synchronized(log));
                OGKey.IsDevMode = devMode;
                Engine.Reset();
                global::Player.Start();
                play();
                Assert.DoesNotContain("[Exception]", log.ToString());
                Assert.DoesNotContain("\nrefused:", "\n" + log.ToString());
            }
            finally
            {
                OGKey.IsDevMode = oldDev;
                Engine.Reset();
                Console.SetOut(oldOut);
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDir);
                Environment.SetEnvironmentVariable("ANALYTICS_SERVER_URL", oldUrl);
            }
        }

        static Status Do(params string[] commands)
        {
            foreach (string c in commands) global::Player.Command(c);
            return Status.Parse(global::Player.Status());
        }

        [Fact]
        public void J15_DevModeCanvasStaysAndItsButtonsWork()
        {
            Game(true, () =>
            {
                // Each devConsoleBtn click adds 150 coins and toggles the console text. devTestBtn
                // then moves to label 2 with no coins, and devClearBtn moves on to 3.
                Do("click tapPanel", "wait 4");
                GameObject console = UnityEngine.Object.FindObjectOfType<DevCanvas>().consoleText.gameObject;
                Assert.Equal(150, Do("click devConsoleBtn").Coins);
                Assert.True(console.activeSelf);
                Assert.Equal(300, Do("click devConsoleBtn").Coins);
                Assert.False(console.activeSelf);
                Status next = Do("click devTestBtn", "wait 4");
                Assert.Equal(2, next.Stage);
                Assert.Equal(0, next.Coins);
                Assert.Equal(3, Do("click devClearBtn", "wait 3").Stage);
                // In dev mode the menu steps past the highest stage reached.
                Assert.Equal(4, Do("click menuBtn", "wait 1", "click stageRightBtn").Stage);
            });
        }

        [Fact]
        public void J10_MusicAndSoundsToggleAndCreditsScrollUntilTouched()
        {
            Game(false, () =>
            {
                Do("click tapPanel", "wait 4", "click menuBtn", "wait 1");
                Menu menu = Menu.instance;
                AudioSource[] audio = Singleton<GameMgr>.Instance.gameObject.GetComponents<AudioSource>(); // music, sounds
                // One click each on options 1 and 2 mutes both AudioSources and swaps their icons;
                // a second click restores volumes 0.6 and 1.
                Do("click optionBtnList 1", "click optionBtnList 2");
                Assert.Equal(new[] { 0f, 0f }, audio.Select(a => a.volume));
                Assert.True(!menu.bgmImg0.activeSelf && menu.bgmImg1.activeSelf && !menu.sfxImg0.activeSelf && menu.sfxImg1.activeSelf);
                Do("click optionBtnList 1", "click optionBtnList 2");
                Assert.Equal(new[] { 0.6f, 1f }, audio.Select(a => a.volume));
                Assert.True(menu.bgmImg0.activeSelf && !menu.bgmImg1.activeSelf && menu.sfxImg0.activeSelf && !menu.sfxImg1.activeSelf);
                // Credits scroll down by themselves from 0.66; a touch stops that and the player scrolls.
                ScrollRect credits = GameScene.view.creditsPanel.GetComponent<ScrollRect>();
                Do("click optionBtnList 5", "wait 2");
                // After 2 s of drifting, the position lies between 0.3 and 0.65. After the touch,
                // it holds the scrolled 0.9 over 2 s.
                Assert.InRange(credits.verticalNormalizedPosition, 0.3f, 0.65f);
                Do("click creditsPanel", "scroll creditsPanel 0.9", "wait 2");
                Assert.Equal(0.9f, credits.verticalNormalizedPosition, 3);
                Status closed = Do("click creditsCloseBtn");
                Assert.True(closed.IsOpen("menu") && !closed.IsOpen("credits"));
            });
        }
    }
}
