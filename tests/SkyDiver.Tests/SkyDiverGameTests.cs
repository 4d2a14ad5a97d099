/*
 * Runs the game frame by frame until the splash screen is replaced, then checks that only the
 * gameplay screen is left and the banner ad is shown.
 */
using System.Diagnostics;
using GameStateManagement;
using Xunit;

namespace SkyDiver.Tests
{
    public class SkyDiverGameTests
    {
        [Fact]
        public void TheSplashHandsOverToTheGameplayScreen()
        {
            using (GameHarness harness = new GameHarness())
            {
                Assert.IsType<SplashScreen>(Assert.Single(harness.Screens));
                Stopwatch clock = Stopwatch.StartNew();
                // The 10-second wall-clock limit ends the loop if the splash never hands over.
                while (harness.Top is SplashScreen && clock.ElapsedMilliseconds < 10000)
                {
                    harness.Game.RunOneFrame();
                }
                Assert.IsType<GameplayScreen>(Assert.Single(harness.Screens));
                Assert.True(harness.Game.bannerAd.Visible);
            }
        }
    }
}
