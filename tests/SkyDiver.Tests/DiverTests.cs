/*
 * Drives a Diver, a Shark and a Button directly through their public calls and fields, without the
 * gameplay screen, and checks their state after fixed 33 ms frames. NewDiver gives every diver
 * test the same start: on a plane at (200, 120) flying right with no wind, updated once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace SkyDiver.Tests
{
    /// <summary>
    /// The rules the jumps rest on: the diver's taps and contacts, the shark, a hidden button.
    /// </summary>
    public class DiverTests
    {
        /// <summary>
        /// 33 ms is about one frame at 30 per second, and the shark distances asserted below follow
        /// from it.
        /// </summary>
        static readonly GameTime Frame = new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromMilliseconds(33));

        static Diver NewDiver(GameHarness harness)
        {
            Texture2D square = harness.Game.Content.Load<Texture2D>("Textures/cuadradoBlanco");
            // The same white square is passed for all three textures, because only positions and
            // bounding boxes are checked.
            Diver diver = new Diver(harness.Game, harness.Manager.SpriteBatch, square, square, square);
            diver.planePosition = new Vector2(200, 120);
            diver.planeDirection = 1;
            diver.wind = 0;
            diver.Update(Frame);
            return diver;
        }

        [Fact]
        public void TapsJumpOpenAndCutTheRopesOnce()
        {
            using (GameHarness harness = new GameHarness())
            {
                Diver diver = NewDiver(harness);
                // A cut before jumping and a cut during free fall both leave the diver falling
                // normally, with the canopy's box parked far above the screen.
                diver.cutRopes();
                diver.Tap();
                diver.cutRopes();
                for (int i = 0; i < 10; i++)
                {
                    diver.Update(Frame);
                }
                Assert.True(diver.position.X > 200 && diver.position.Y > 120);
                // A closed canopy shows as a box whose bottom lies above y -1000.
                Assert.True(diver.bbParachute.Max.Y < -1000);

                float opening = diver.position.Y;
                diver.Tap();
                diver.Update(Frame);
                // The opening height is the diver's y when the tap came, before the following
                // update moved the diver.
                Assert.Equal(opening, diver.heightOpening);
                // An open canopy sits just above the diver, with its bottom less than 20 pixels
                // above the diver's top.
                Assert.True(diver.bbParachute.Max.Y < diver.bbDiver.Min.Y && diver.bbParachute.Max.Y > diver.bbDiver.Min.Y - 20);

                // The third tap cuts the ropes and the fourth does nothing more: the canopy is
                // gone and the diver is neither dead nor saved.
                diver.Tap();
                diver.Tap();
                diver.Update(Frame);
                Assert.True(diver.bbParachute.Max.Y < -1000);
                Assert.False(diver.isDead() || diver.isSaved());
            }
        }

        [Fact]
        public void AContactEndsTheJumpOnceAndItsCauseIsKept()
        {
            using (GameHarness harness = new GameHarness())
            {
                // Under the canopy the descent is slow enough to land; spikes after that do nothing.
                Diver diver = NewDiver(harness);
                diver.Tap();
                diver.Tap();
                for (int i = 0; i < 20; i++)
                {
                    diver.Update(Frame);
                }
                // The safe floor contact saves the diver first, so the spiked contact after it is
                // ignored.
                diver.FloorContact(false);
                diver.FloorContact(true);
                Assert.True(diver.isSaved());
                Assert.False(diver.isSpiked);

                // A free fall crushes; the water after that changes nothing.
                diver.Tap();
                Assert.False(diver.isSaved());
                diver.Tap();
                // 60 frames of free fall, about two seconds, build enough speed that a floor
                // contact crushes the diver.
                for (int i = 0; i < 60; i++)
                {
                    diver.Update(Frame);
                }
                diver.FloorContact(false);
                diver.WaterContact();
                Assert.True(diver.isDead() && diver.isSpatted);
                Assert.False(diver.isDrowned);
                float y = diver.position.Y;
                diver.Update(Frame);
                // A dead diver no longer moves under Update.
                Assert.Equal(y, diver.position.Y);

                // Lethal contact kills even under the canopy; a tap brings the diver back on board.
                diver.Tap();
                // These three taps go back on board, jump and open the canopy, so the spiked
                // contact below comes under an open canopy.
                diver.Tap();
                diver.Tap();
                diver.FloorContact(true);
                Assert.True(diver.isDead() && diver.isSpiked && !diver.isSpatted);
                diver.Tap();
                Assert.False(diver.isDead() || diver.isSpiked);
                // Back on board means exactly the plane's position, which is unchanged since
                // NewDiver.
                Assert.Equal(new Vector2(200, 120), diver.position);
            }
        }

        [Fact]
        public void TheSharkBitesWhereTheDiverFellAndForgetsTheBiteForTheNext()
        {
            using (GameHarness harness = new GameHarness())
            {
                Shark shark = new Shark(harness.Game, harness.Manager.SpriteBatch, harness.Game.Content.Load<Texture2D>("Textures/tiburon"));
                // x 100 is left of 240, so the shark comes in from the left.
                shark.diverInWater(100);
                int frames = 0;
                while (!shark.DiverBite && frames < 100)
                {
                    shark.Update(Frame);
                    frames++;
                }
                // In from off the left edge (its middle at x -32) to x 100, at 6.6 pixels a frame.
                Assert.InRange(frames, 20, 21);
                shark.diverInWater(400);
                // A new diverInWater clears the earlier bite immediately.
                Assert.False(shark.DiverBite);
            }
        }

        [Fact]
        public void AHiddenButtonCannotBePressed()
        {
            using (GameHarness harness = new GameHarness())
            {
                Button button = new Button(harness.Game, harness.Manager.SpriteBatch,
                                           harness.Game.Content.Load<Texture2D>("Textures/buttonBorder"),
                                           harness.Manager.Font, 0, Color.Orange, new Vector2(0, 400));
                // (479, 479) lies inside the button placed at (0, 400), while y 481 falls below
                // it.
                Assert.True(button.CheckBounds(new Vector2(479, 479)));
                Assert.False(button.CheckBounds(new Vector2(240, 481)));
                button.Visible = false;
                // The point that hit before no longer hits once the button is hidden.
                Assert.False(button.CheckBounds(new Vector2(240, 440)));
            }
        }
    }
}
