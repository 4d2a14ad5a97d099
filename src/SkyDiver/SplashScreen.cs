/*
 * Shows two logo images for about two seconds, or until any touch gesture, and then replaces
 * itself with the gameplay screen. Update counts the timeout down and sets loadNext. On the
 * following Update it adds a GameplayScreen and exits, which leaves a Draw in between to show the
 * centered LOADING... text. The screen creates its own ContentManager and unloads it in
 * UnloadContent.
 */
using Microsoft.Xna.Framework.Input.Touch;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SkyDiver
{
    class SplashScreen : GameScreen
    {
        ContentManager content;

        Texture2D backgroundTexture;
        Texture2D seriesTexture;
        SpriteFont font;

        int timeout;

        bool loadNext;

        public SplashScreen()
        {
            // Enabling these gestures makes taps, holds and drags show up in input.Gestures, so
            // HandleInput can skip the wait.
            EnabledGestures = GestureType.Tap | GestureType.Hold | GestureType.HorizontalDrag | GestureType.VerticalDrag | GestureType.DragComplete;
            timeout = 2000;
            loadNext = false;
        }

        public override void LoadContent()
        {
            if (content == null)
              content = new ContentManager(ScreenManager.Game.Services, "Content");

            font = Load<SpriteFont>("Fonts/arcade");
            backgroundTexture = content.Load<Texture2D>("Textures/LogoJoin2");
            seriesTexture = content.Load<Texture2D>("Textures/pixelSeries");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // loadNext is checked before the countdown, so the switch happens one Update after the
            // flag is set rather than in the same frame.
            if (loadNext)
            {
                ScreenManager.AddScreen(new GameplayScreen(), null);
                ExitScreen();
            }
            else
            {
                timeout -= gameTime.ElapsedGameTime.Milliseconds;
                if (timeout < 0) loadNext = true;
            }
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            // Any gesture of an enabled type skips the splash, and its kind is not checked.
            foreach (GestureSample gesture in input.Gestures)
            {
                
                    loadNext = true;
            }
            base.HandleInput(input);
        }


        public override void Draw(GameTime gameTime)
        {

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(backgroundTexture, new Vector2(50, 200), Color.White);

            ScreenManager.SpriteBatch.Draw(seriesTexture, new Vector2(50, 400), Color.White);
            if (loadNext)
            {
                // Subtracting half the measured width centers the text on x 240.
                int x = (int)(font.MeasureString("LOADING...").X / 2);
                Vector2 position = new Vector2(240, 500);
                position.X -= x;
                ScreenManager.SpriteBatch.DrawString(font, "LOADING...", position, Color.Black);
            }
            ScreenManager.SpriteBatch.End();
           
        }


    }
}
