/*
 * Checks the home screen on new saves, with each test in its own data folder.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void J1_NewSaveShowsHomeAndTapStartsStageOne()
        {
            // Answers come from wait 2, screen, tap, wait 4 and screen in that order, so
            // Answers[3] is four seconds after the tap.
            var p = new Player().Play("wait 2", "screen", "click tapPanel", "wait 4", "screen");
            Assert.True(p.Answers[0].IsOpen("home"));
            Assert.True(p.Printed("tapHint: Tap to play"));
            Assert.True(p.Answers[3].Locked == false && !p.Answers[3].IsOpen("home"));
            Assert.Equal(1, p.Last.Stage);
            Assert.Equal(5, p.Last.Knives);
            Assert.True(p.Printed("leftCount: 5"));
        }

        [Fact]
        public void J1_AfterThreeLaunchesHomeStartsTheStageByItself()
        {
            var p = new Player();
            // Each of the first three launches stays on home; the fourth launch starts the stage
            // without a tap.
            for (int i = 0; i < 3; i++)
                Assert.True(p.Play("wait 2").Last.IsOpen("home"));
            p.Play("wait 5");
            Assert.False(p.Last.IsOpen("home"));
            Assert.False(p.Last.Locked);
        }
    }
}
