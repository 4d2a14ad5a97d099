/*
 * Plays the whole game through the harness as a player would, tapping screen points and advancing
 * frames. It reads GameplayScreen's private fields, and its state by name, to check menus, jumps,
 * scoring, level and world progress, saving and the Back button. The harness's two optional
 * strings seed saved files, and the second is a saved run: one test feeds back ReadFile("state")
 * there. Jump and Dismiss give every test the same cycle: wait for the plane's position, tap to
 * jump, optionally tap to open, wait for the result, then tap it away.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Xunit;

namespace SkyDiver.Tests
{
    /// <summary>
    /// The game as a player plays it: taps on the menus' buttons and on the screen, through
    /// GameplayScreen in the real game.
    /// </summary>
    public class GameplayTests
    {
        // Where the menus' buttons stand (each 480x80, the icons 57x57).
        static readonly Vector2 NewGame = new Vector2(240, 440);
        /// <summary>
        /// CONTINUE GAME on the main menu and CHANGE WORLD on the new-game screen share this point,
        /// so which one a tap hits depends on the current state.
        /// </summary>
        static readonly Vector2 ContinueGame = new Vector2(240, 540);
        static readonly Vector2 Info = new Vector2(240, 640);
        static readonly Vector2 ChangeWorld = new Vector2(240, 540);

        static string State(GameplayScreen screen)
        {
            // States are compared as their names, so renaming a state breaks these strings.
            return GameHarness.Field<object>(screen, "state").ToString();
        }

        static Diver Diver(GameplayScreen screen)
        {
            return GameHarness.Field<Diver>(screen, "diver");
        }

        static void Tap(GameHarness harness, Vector2 point)
        {
            harness.Tap(point.X, point.Y);
        }

        /// <summary>
        /// Waits for the plane to carry the diver to [from, to] flying in the direction given (0 for
        /// either), taps to jump, opens the parachute below openAt (never when null) and waits for
        /// the end of the jump.
        /// </summary>
        static void Jump(GameHarness harness, GameplayScreen screen, float from, float to, int direction, float? openAt)
        {
            Diver diver = Diver(screen);
            Assert.Equal("ON_PLANE", State(screen));
            // RunUntil returns false after its frame limit, which fails the test instead of
            // letting it hang.
            Assert.True(harness.RunUntil(() => diver.position.X >= from && diver.position.X <= to
                                               && (direction == 0 || diver.planeDirection == direction), 400));
            // The same point is used for every in-game tap.
            Tap(harness, new Vector2(240, 400));
            Assert.Equal("JUMPING", State(screen));
            if (openAt.HasValue)
            {
                // The diver gets up to 100 frames to fall below openAt before the tap that opens
                // the canopy.
                Assert.True(harness.RunUntil(() => diver.position.Y > openAt.Value, 100));
                Tap(harness, new Vector2(240, 400));
            }
            Assert.True(harness.RunUntil(() => State(screen) != "JUMPING", 400));
        }

        /// <summary>
        /// Lets the result show for its second, then taps it away.
        /// </summary>
        static void Dismiss(GameHarness harness)
        {
            harness.Frames(35);
            Tap(harness, new Vector2(240, 400));
        }

        [Fact]
        public void NewGameOnAFirstRunShowsTheInstructionsThenThePlane()
        {
            using (GameHarness harness = new GameHarness())
            {
                GameplayScreen screen = harness.SkipSplash();
                Assert.Equal("MENU", State(screen));
                // CONTINUE GAME is hidden: there is no run to resume, so it cannot be pressed.
                Tap(harness, ContinueGame);
                Assert.Equal("MENU", State(screen));
                Tap(harness, NewGame);
                Assert.Equal("INSTRUCTIONS", State(screen));
                // The banner ad is hidden while the instructions show.
                Assert.False(harness.Game.bannerAd.Visible);
                Tap(harness, new Vector2(240, 400));
                Assert.Equal("ON_PLANE", State(screen));
            }
        }

        [Fact]
        public void LandingsScoreAndThreeRaiseTheLevel()
        {
            using (GameHarness harness = new GameHarness())
            {
                GameplayScreen screen = harness.SkipSplash();
                Tap(harness, NewGame);
                Tap(harness, new Vector2(240, 400));
                for (int landing = 1; landing <= 3; landing++)
                {
                    float before = GameHarness.Field<float>(screen, "score");
                    // Every landing uses the same window and opening height, so heightPoints is
                    // the same 20 each time.
                    Jump(harness, screen, 190, 210, 0, 300);
                    Assert.Equal("SAVED", State(screen));
                    int points = GameHarness.Field<int>(screen, "centerPoints") + GameHarness.Field<int>(screen, "heightPoints");
                    // The multiplier counts landings in a row, 1, 2 then 3, and scales both kinds
                    // of points: with 25 + 20 points, the third landing adds 45 × 3 = 135.
                    Assert.Equal(landing, GameHarness.Field<int>(screen, "multiplier"));
                    Assert.Equal(before + points * landing * 1, GameHarness.Field<float>(screen, "score"));
                    Assert.Equal(20, GameHarness.Field<int>(screen, "heightPoints"));
                    Dismiss(harness);
                }
                // Dismissing the third landing raises the level to 2 and returns to the plane, now
                // with a floor of size 4.
                Assert.Equal("ON_PLANE", State(screen));
                Assert.Equal(2, GameHarness.Field<int>(screen, "level"));
                Assert.Equal(4, GameHarness.Field<int>(screen, "floorSize"));
            }
        }

        [Fact]
        public void FallingWithoutAParachuteOnTheLastLifeIsGameOverAndARecord()
        {
            // A run at level 6 (world 2) with 500 points and no life to spare.
            using (GameHarness harness = new GameHarness(null, "6\n500\n0\n0\n0\n"))
            {
                GameplayScreen screen = harness.SkipSplash();
                Tap(harness, ContinueGame);
                Jump(harness, screen, 150, 250, 0, null);
                Assert.True(Diver(screen).isSpatted);
                Assert.Equal("GAME_OVER", State(screen));
                // The record holds three entries, and here the first two match the seeded 500
                // points and world 2.
                Assert.Equal(new[] { "500", "2", "1" }, GameHarness.ReadFile("record").Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
                // A real tap keeps the finger down for several frames; where it lifts, on NEW
                // GAME's place, the menu that GAME OVER gives way to stays.
                harness.Frames(35);
                harness.Tap(NewGame.X, NewGame.Y, 4);
                Assert.Equal("MENU", State(screen));
            }
        }

        [Fact]
        public void MissingTheIslandDrownsAndTheSharkBites()
        {
            // Level 4: an island of two tiles, x 144 to 336.
            using (GameHarness harness = new GameHarness(null, "4\n0\n3\n0\n0\n"))
            {
                GameplayScreen screen = harness.SkipSplash();
                Tap(harness, ContinueGame);
                Assert.Equal(2, GameHarness.Field<int>(screen, "floorSize"));
                // Leaving while flying right, at x 250 to 300, with no canopy carries the diver
                // past the island's right end into the water.
                Jump(harness, screen, 250, 300, 1, null);
                Diver diver = Diver(screen);
                Assert.Equal("DEAD", State(screen));
                Assert.True(diver.isDrowned);
                // Drowning costs one of the three seeded lives.
                Assert.Equal(2, GameHarness.Field<int>(screen, "lives"));
                // The diver disappears within 60 frames once the shark has bitten.
                Assert.True(harness.RunUntil(() => !diver.visible, 60));
            }
        }

        [Fact]
        public void ARunSavedOnClosingComesBackThroughContinueGame()
        {
            float score;
            using (GameHarness harness = new GameHarness("0\n2\n1\n", null))
            {
                GameplayScreen screen = harness.SkipSplash();
                Tap(harness, NewGame);
                Assert.Equal("NEW_GAME", State(screen));
                // One CHANGE WORLD tap picks world 2, whose first level is 6. The next two taps
                // start it and pass the instructions.
                Tap(harness, ChangeWorld);
                Tap(harness, new Vector2(240, 440));
                Tap(harness, new Vector2(240, 400));
                Assert.Equal(6, GameHarness.Field<int>(screen, "level"));
                // Opening below the pteranodons' row keeps the canopy out of their way.
                Jump(harness, screen, 190, 210, 0, 480);
                Assert.Equal("SAVED", State(screen));
                Dismiss(harness);
                // A jump without a canopy dies, leaving a run with points to save.
                Jump(harness, screen, 150, 250, 0, null);
                Assert.Equal("DEAD", State(screen));
                score = GameHarness.Field<float>(screen, "score");
                Assert.True(score > 0);
                // SerializeState writes the state file as closing would, and the second harness
                // starts from that file.
                harness.Manager.SerializeState();
            }
            using (GameHarness harness = new GameHarness("0\n2\n1\n", GameHarness.ReadFile("state")))
            {
                GameplayScreen screen = harness.SkipSplash();
                Tap(harness, ContinueGame);
                Assert.Equal("ON_PLANE", State(screen));
                Assert.Equal(6, GameHarness.Field<int>(screen, "level"));
                Assert.Equal(score, GameHarness.Field<float>(screen, "score"));
                // The death cost one of three lives, and the restored run keeps that count.
                Assert.Equal(2, GameHarness.Field<int>(screen, "lives"));
            }
        }

        [Fact]
        public void ChangeWorldCyclesTheUnlockedWorlds()
        {
            using (GameHarness harness = new GameHarness("0\n3\n1\n", null))
            {
                GameplayScreen screen = harness.SkipSplash();
                Tap(harness, NewGame);
                List<int> worlds = new List<int>();
                for (int i = 0; i < 3; i++)
                {
                    Tap(harness, ChangeWorld);
                    worlds.Add(GameHarness.Field<int>(screen, "world"));
                }
                // Each tap moves to the next unlocked world and wraps from the last, 3, back to 1.
                Assert.Equal(new[] { 2, 3, 1 }, worlds);
            }
        }

        /// <summary>
        /// The phone's Back button pressed on this frame, handed to the top screen as the manager
        /// hands its input, and one frame more.
        /// </summary>
        static void Back(GameHarness harness)
        {
            InputState input = new InputState();
            // Only BackPressed is set, so no gesture arrives with it.
            input.BackPressed = true;
            harness.Top.HandleInput(input);
            harness.Frames(1);
        }

        [Fact]
        public void BackLeavesARunForTheMenuAndStepsBackFromCredits()
        {
            using (GameHarness harness = new GameHarness())
            {
                GameplayScreen screen = harness.SkipSplash();
                Tap(harness, NewGame);
                Tap(harness, new Vector2(240, 400));
                harness.Frames(10);
                // This tap comes ten frames into the plane ride and makes the diver jump.
                Tap(harness, new Vector2(240, 400));
                Assert.Equal("JUMPING", State(screen));
                Back(harness);
                Assert.Equal("MENU", State(screen));
                // CONTINUE GAME, the second menu button, shows now that there is a run to resume.
                Assert.True(GameHarness.Field<List<Button>>(screen, "buttonListMenu")[1].Visible);
                string[] saved = GameHarness.ReadFile("state").Split('\n');
                // Leaving with Back saves the run: entry 0 is level 1 and entry 2 the current
                // lives.
                Assert.Equal("1", saved[0].Trim());
                Assert.Equal(GameHarness.Field<int>(screen, "lives").ToString(), saved[2].Trim());
                // The jump that was left is not yet one in a row.
                Assert.Equal("0", saved[4].Trim());

                Tap(harness, Info);
                // On the info screen, (240, 90) opens the credits.
                Tap(harness, new Vector2(240, 90));
                Assert.Equal("CREDITS", State(screen));
                Back(harness);
                Assert.Equal("INFO", State(screen));
                Back(harness);
                Assert.Equal("MENU", State(screen));
                // Two more frames show that Back from INFO did not also leave the game: the
                // gameplay screen stays alone on the stack.
                harness.Frames(2);
                Assert.Equal("MENU", State(screen));
                Assert.Same(screen, Assert.Single(harness.Screens));
                Tap(harness, ContinueGame);
                // Continuing the run that was left restarts the multiplier at 1.
                Assert.Equal(1, GameHarness.Field<int>(screen, "multiplier"));
            }
        }

        [Fact]
        public void FinishingTheLastLevelUnlocksEveryWorld()
        {
            // Level 45 with its three landings made, left while the last result showed.
            using (GameHarness harness = new GameHarness(null, "45\n0\n3\n3\n1\n"))
            {
                GameplayScreen screen = harness.SkipSplash();
                Tap(harness, ContinueGame);
                // Continuing a run at level 45 with three landings recorded finishes the game.
                Assert.True(GameHarness.Field<bool>(screen, "gameFinished"));
                // The record's second entry becomes 10.
                Assert.Equal("10", GameHarness.ReadFile("record").Split('\n')[1].Trim());
                Back(harness);
                Tap(harness, NewGame);
                // NEW GAME now opens the world choice instead of the instructions shown on a first
                // run.
                Assert.Equal("NEW_GAME", State(screen));
            }
        }

        [Fact]
        public void InfoButtonsCallThePhoneTasks()
        {
            using (GameHarness harness = new GameHarness())
            {
                GameplayScreen screen = harness.SkipSplash();
                Tap(harness, Info);
                Assert.Equal("INFO", State(screen));
                // The tasks are written to the console, so it is captured here, and the original
                // writer is restored in finally even if a tap throws.
                TextWriter console = Console.Out;
                StringWriter output = new StringWriter();
                Console.SetOut(output);
                try
                {
                    Tap(harness, new Vector2(240, 190));
                    Tap(harness, new Vector2(240, 290));
                    Tap(harness, new Vector2(92, 668));
                    Tap(harness, new Vector2(240, 668));
                }
                finally
                {
                    Console.SetOut(console);
                }
                // There is one output line per tap, in tap order.
                string[] lines = output.ToString().Split('\n');
                Assert.Equal("MarketplaceReviewTask", lines[0]);
                Assert.Equal("MarketplaceSearchTask SearchTerms=Pixel Series", lines[1]);
                Assert.Equal("WebBrowserTask URL=http://www.bluefinstudio.example", lines[2]);
                // The email line carries more after the subject, so only its start is compared.
                Assert.StartsWith("EmailComposeTask To=contact@bluefinstudio.example Subject=Related to Sky Diver Classic", lines[3]);
            }
        }

        [Fact]
        public void TheSecondPteranodonIsBackAtItsStartForTheNextJump()
        {
            // Level 11 is world 3, where the second pteranodon flies.
            using (GameHarness harness = new GameHarness(null, "11\n0\n3\n0\n0\n"))
            {
                GameplayScreen screen = harness.SkipSplash();
                Tap(harness, ContinueGame);
                Pteron2 pteron2 = GameHarness.Field<Pteron2>(screen, "pteron2");
                Jump(harness, screen, 150, 250, 0, null);
                Assert.Equal("DEAD", State(screen));
                harness.Frames(35);
                // A second after the death, the second pteranodon is mid-flight at neither of its
                // start x values.
                Assert.NotEqual(0, pteron2.position.X);
                Assert.NotEqual(432, pteron2.position.X);
                Tap(harness, new Vector2(240, 400));
                Assert.Equal("ON_PLANE", State(screen));
                // Starting the next jump returns it to one of its two start points, 0 or 432.
                Assert.Contains(pteron2.position.X, new float[] { 0, 432 });
            }
        }
    }
}
