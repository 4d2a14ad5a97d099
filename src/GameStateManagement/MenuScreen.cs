/*
 * Lays out menu entries as a centred column, selects entries whose rectangle a tap lands in, and
 * draws all entries in one sprite batch. Update must run before HandleInput, because Update is
 * what assigns each entry's Position. HandleInput rebuilds each entry's bounds from that Position
 * and from the entry's current width and height, so until the first Update the hit rectangles are
 * meaningless.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// A screen with a list of MenuEntry, stacked down the screen and centred; tapping an entry
    /// selects it.
    /// </summary>
    class MenuScreen : GameScreen
    {
        List<MenuEntry> menuEntries = new List<MenuEntry>();

        public IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        public MenuScreen()
        {
            // Only taps are requested, and HandleInput also skips any other gesture type it is
            // handed.
            EnabledGestures = GestureType.Tap;
        }

        public override void HandleInput(InputState input)
        {
            foreach (GestureSample gesture in input.Gestures)
            {
                if (gesture.GestureType != GestureType.Tap)
                {
                    continue;
                }
                foreach (MenuEntry entry in menuEntries)
                {
                    // Position is the left end of the entry, centred vertically on its line.
                    int height = entry.GetHeight(this);
                    // Position.Y is the centre of the entry's line, so the rectangle starts half a
                    // height above it: an entry at Y 175 with height 40 spans Y 155 to 194.
                    Rectangle bounds = new Rectangle((int)entry.Position.X, (int)entry.Position.Y - height / 2,
                                                     entry.GetWidth(this), height);
                    if (bounds.Contains(gesture.Position))
                    {
                        // Selection always reports PlayerIndex.One, and every entry whose
                        // rectangle holds the tap is selected, not just the first one found.
                        entry.OnSelectEntry(PlayerIndex.One);
                    }
                }
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The column starts at Y 175, and each following entry moves down by the height of the
            // one before it.
            Vector2 position = new Vector2(0f, 175f);
            foreach (MenuEntry entry in menuEntries)
            {
                // Each entry is centred on its own width: a 480-wide viewport and a 100-wide entry
                // give X = 240 - 50 = 190, with integer division.
                position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - entry.GetWidth(this) / 2;
                entry.Position = position;
                position.Y += entry.GetHeight(this);
                // The selected flag passed here is always false.
                entry.Update(this, false, gameTime);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // All entries are drawn inside this one Begin/End pair with the default sprite batch
            // states.
            ScreenManager.SpriteBatch.Begin();
            foreach (MenuEntry entry in menuEntries)
            {
                entry.Draw(this, false, gameTime);
            }
            ScreenManager.SpriteBatch.End();
        }
    }
}
