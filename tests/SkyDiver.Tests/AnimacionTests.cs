/*
 * Checks the sprite-sheet animation classes by drawing them into a one-pixel render target and
 * reading back which frame colour appears, and checks a pteranodon's flight and bite. Sheet builds
 * a 2x2 texture in which each pixel is one frame. Step builds a GameTime whose elapsed time is the
 * given seconds, and Shown renders one draw call into a fresh target and returns its single pixel.
 * The pteranodon's private state and animation are read by field name through GameHarness.Field.
 */
using System.Collections.Generic;
using Animaciones;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace SkyDiver.Tests
{
    public class AnimacionTests
    {
        /// <summary>
        /// A sheet of one-pixel frames: row 0 red then green, row 1 blue then white.
        /// </summary>
        static Texture2D Sheet(GraphicsDevice device)
        {
            Texture2D sheet = new Texture2D(device, 2, 2);
            // SetData fills left to right and then top to bottom, which places lime beside red in
            // the first row.
            sheet.SetData(new[] { Color.Red, Color.Lime, Color.Blue, Color.White });
            return sheet;
        }

        static GameTime Step(float seconds)
        {
            // Total time stays zero, and the tests drive the animations by elapsed time alone.
            return new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// Draws one step of the animation into a one-pixel target and reads the frame it showed.
        /// </summary>
        static Color Shown(GraphicsDevice device, System.Action<SpriteBatch> draw)
        {
            using (RenderTarget2D target = new RenderTarget2D(device, 1, 1))
            using (SpriteBatch spriteBatch = new SpriteBatch(device))
            {
                device.SetRenderTarget(target);
                // Clearing to transparent means a pixel that was not drawn reads back as
                // transparent, not as an earlier frame.
                device.Clear(Color.Transparent);
                // Opaque blending and point sampling make the pixel exactly one frame's colour,
                // with no mixing with the clear colour or filtering with a neighbouring frame.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.PointClamp);
                draw(spriteBatch);
                spriteBatch.End();
                // Unbinding the target leaves the device drawing to the back buffer again before
                // the pixel is read back.
                device.SetRenderTarget(null);
                Color[] pixel = new Color[1];
                target.GetData(pixel);
                return pixel[0];
            }
        }

        [Fact]
        public void TheChosenAnimationAdvancesWithTimeAndAnUnknownOneThrows()
        {
            using (GameHarness harness = new GameHarness())
            {
                GraphicsDevice device = harness.Game.GraphicsDevice;
                AnimacionHandler handler = new AnimacionHandler();
                handler.CargarAnimacion("volar", Sheet(device), 0.1f, true, 1, 1);
                handler.SetAnimacionActual("volar");
                List<Color> frames = new List<Color>();
                // A 0 s step keeps the first frame. Each 0.1 s step equals the frame time and
                // moves one frame on, and after lime the looping row wraps back to red.
                foreach (float seconds in new[] { 0f, 0.1f, 0.1f })
                {
                    frames.Add(Shown(device, spriteBatch => handler.Draw(Step(seconds), spriteBatch, Vector2.Zero, SpriteEffects.None)));
                }
                Assert.Equal(new[] { Color.Red, Color.Lime, Color.Red }, frames);
                // Choosing a name that was never loaded throws instead of keeping the current
                // animation.
                Assert.Throws<KeyNotFoundException>(() => handler.SetAnimacionActual("nadar"));
            }
        }

        [Fact]
        public void AOneShotRowStopsAfterItsLastFrameAndALoopGoesOn()
        {
            using (GameHarness harness = new GameHarness())
            {
                GraphicsDevice device = harness.Game.GraphicsDevice;
                Animacion animacion = new Animacion(Sheet(device), "morder", 0.1f, true, 1, 1);
                // Row 1 is blue then white, with looping off. The first 0.1 s draw already moves
                // to white, the row's last frame.
                animacion.SetAnimacion(1, false);
                animacion.Play();
                System.Action<SpriteBatch> draw = spriteBatch => animacion.Draw(Step(0.1f), spriteBatch, Vector2.Zero, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                Assert.Equal(Color.White, Shown(device, draw));
                Assert.True(animacion.EstaIniciada());
                // The last frame has had its time: the animation stops and still shows it.
                Assert.Equal(Color.White, Shown(device, draw));
                Assert.False(animacion.EstaIniciada());

                // With looping turned on, the same row is still running after five more frame
                // times.
                animacion.SetAnimacion(1, true);
                animacion.Play();
                for (int i = 0; i < 5; i++)
                {
                    Shown(device, draw);
                }
                Assert.True(animacion.EstaIniciada());
            }
        }

        [Fact]
        public void AWokenPteranodonFliesAcrossWithTheWindAndBitesOnce()
        {
            using (GameHarness harness = new GameHarness())
            {
                // A new Pteron is built for each wind, so the two runs share only the texture.
                Texture2D texture = harness.Game.Content.Load<Texture2D>("Textures/terodactilo");
                foreach (float wind in new[] { 0.05f, -0.05f })
                {
                    Pteron pteron = new Pteron(harness.Game, harness.Manager.SpriteBatch, texture, 370, wind);
                    float start = pteron.position.X;
                    GameTime frame = new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromMilliseconds(33));
                    // Before diverPos is set, an update leaves the pteranodon where it started.
                    pteron.Update(frame);
                    Assert.Equal(start, pteron.position.X);
                    // The diver comes down to its row, 200 pixels ahead of it.
                    pteron.diverPos = new Vector2(start + 200 * System.Math.Sign(wind), 400);
                    // The state is compared by its name as text, with at most ten frames allowed
                    // to reach BITING.
                    for (int i = 0; i < 10 && GameHarness.Field<object>(pteron, "state").ToString() != "BITING"; i++)
                    {
                        pteron.Update(frame);
                    }
                    Assert.Equal("BITING", GameHarness.Field<object>(pteron, "state").ToString());
                    // The pteranodon has moved the way the wind blows: right for 0.05 and left for
                    // -0.05.
                    Assert.Equal(System.Math.Sign(wind), System.Math.Sign(pteron.position.X - start));
                    // The bite plays as it is drawn and ends by itself.
                    for (int i = 0; i < 10; i++)
                    {
                        Shown(harness.Game.GraphicsDevice, spriteBatch =>
                        {
                            // The animation is drawn at the origin into the one-pixel target. Only
                            // its progress is used here, not the colour read back.
                            GameHarness.Field<Animacion>(pteron, "pteron").Draw(frame, spriteBatch, Vector2.Zero, SpriteEffects.None);
                        });
                        pteron.Update(frame);
                    }
                    // After ten drawn and updated frames it is HUNGRY again, so the bite ended
                    // without repeating.
                    Assert.Equal("HUNGRY", GameHarness.Field<object>(pteron, "state").ToString());
                }
            }
        }
    }
}
