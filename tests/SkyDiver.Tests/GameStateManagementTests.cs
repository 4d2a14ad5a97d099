/*
 * Checks MenuScreen inside a harness game: entry layout, tap selection, and where the text is
 * drawn. The drawing check renders into a 480x800 target and sorts the yellow pixels by which
 * entry's rectangle holds them. Bounds builds the hit rectangle exactly as HandleInput does, so a
 * tap at the centre of QUIT's rectangle exercises the same geometry.
 */
using System;
using System.Collections.Generic;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace SkyDiver.Tests
{
    public class GameStateManagementTests
    {
        static Rectangle Bounds(MenuScreen menu, MenuEntry entry)
        {
            int height = entry.GetHeight(menu);
            return new Rectangle((int)entry.Position.X, (int)entry.Position.Y - height / 2, entry.GetWidth(menu), height);
        }

        [Fact]
        public void AMenuSelectsTheTappedEntryAndDrawsEachWhereItStands()
        {
            using (GameHarness harness = new GameHarness())
            {
                MenuScreen menu = new MenuScreen();
                MenuEntry play = new MenuEntry("PLAY");
                MenuEntry quit = new MenuEntry("QUIT");
                List<string> selected = new List<string>();
                play.Selected += (sender, e) => selected.Add("PLAY " + e.PlayerIndex);
                quit.Selected += (sender, e) => selected.Add("QUIT " + e.PlayerIndex);
                menu.MenuEntries.Add(play);
                menu.MenuEntries.Add(quit);
                harness.Manager.AddScreen(menu, null);
                // One frame lets Update place the entries, which have no assigned Position before
                // it.
                harness.Frames(1);

                Rectangle playBounds = Bounds(menu, play);
                Rectangle quitBounds = Bounds(menu, quit);
                // The two entries stack with no gap and no overlap.
                Assert.Equal(playBounds.Bottom, quitBounds.Top);
                // The entries are centred on the 480-wide viewport, allowing one pixel of integer
                // rounding.
                Assert.InRange(playBounds.Center.X, 239, 241);

                InputState input = new InputState();
                input.Gestures.Add(new GestureSample(GestureType.Tap, TimeSpan.Zero, quitBounds.Center.ToVector2(), Vector2.Zero, Vector2.Zero, Vector2.Zero));
                menu.HandleInput(input);
                // Only QUIT fires, and it reports player one.
                Assert.Equal(new[] { "QUIT One" }, selected);

                // Yellow text stands inside the entries' bounds and nowhere else.
                GraphicsDevice device = harness.Game.GraphicsDevice;
                using (RenderTarget2D target = new RenderTarget2D(device, 480, 800))
                {
                    device.SetRenderTarget(target);
                    device.Clear(Color.Transparent);
                    // menu.Draw opens its own sprite batch, so no batch is begun here.
                    menu.Draw(new GameTime());
                    device.SetRenderTarget(null);
                    Color[] pixels = new Color[480 * 800];
                    target.GetData(pixels);
                    int inPlay = 0, inQuit = 0, elsewhere = 0;
                    for (int i = 0; i < pixels.Length; i++)
                    {
                        // Yellow here means high red and green with little blue; edge pixels
                        // outside these limits are not counted.
                        if (pixels[i].R > 200 && pixels[i].G > 200 && pixels[i].B < 50)
                        {
                            // The pixel index is converted to a point row by row, with a width of
                            // 480.
                            Point point = new Point(i % 480, i / 480);
                            if (playBounds.Contains(point)) inPlay++;
                            else if (quitBounds.Contains(point)) inQuit++;
                            else elsewhere++;
                        }
                    }
                    Assert.True(inPlay > 0 && inQuit > 0);
                    Assert.Equal(0, elsewhere);

                    // A selected entry fades in to its pulse and is drawn in white.
                    play.Update(menu, true, new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5)));
                    // Half a second with the selected flag brings the fade to 1.
                    Assert.Equal(1f, GameHarness.Field<float>(play, "selectionFade"));
                    device.SetRenderTarget(target);
                    device.Clear(Color.Transparent);
                    // Drawing a single entry directly needs the batch opened here, unlike
                    // menu.Draw.
                    harness.Manager.SpriteBatch.Begin();
                    play.Draw(menu, true, new GameTime());
                    harness.Manager.SpriteBatch.End();
                    device.SetRenderTarget(null);
                    target.GetData(pixels);
                    Assert.Contains(pixels, pixel => pixel.R > 200 && pixel.G > 200 && pixel.B > 200);
                    // With the entry drawn as selected, no yellow pixel remains anywhere.
                    Assert.DoesNotContain(pixels, pixel => pixel.R > 200 && pixel.G > 200 && pixel.B < 50);
                }
            }
        }
    }
}
