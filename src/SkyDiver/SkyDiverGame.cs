using System;
using GameStateManagement;
using Microsoft.Advertising.Mobile.Xna;
using Microsoft.Xna.Framework;

namespace SkyDiver
{
    /// <summary>
    /// The game: a 480x800 portrait screen at 30 frames a second, run by a ScreenManager that
    /// starts on the splash screen.
    /// </summary>
    class SkyDiverGame : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public DrawableAd bannerAd;

        public SkyDiverGame()
        {
            this.graphics = new GraphicsDeviceManager(this);
            this.graphics.PreferredBackBufferWidth = 480;
            this.graphics.PreferredBackBufferHeight = 800;
            Content.RootDirectory = "Content";
            // The game's timings count 33 ms frames.
            TargetElapsedTime = TimeSpan.FromTicks(333333);
            IsMouseVisible = true;

            this.bannerAd = new DrawableAd();

            this.screenManager = new ScreenManager(this);
            Components.Add(this.screenManager);
            this.screenManager.AddScreen(new SplashScreen(), null);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.White);
            base.Draw(gameTime);
        }

        /// <summary>
        /// Closing the game saves an unfinished run, as the phone does when the app closes.
        /// </summary>
        protected override void OnExiting(object sender, EventArgs args)
        {
            this.screenManager.SerializeState();
            base.OnExiting(sender, args);
        }

        static void Main()
        {
            using (SkyDiverGame game = new SkyDiverGame())
            {
                game.Run();
            }
        }
    }
}
