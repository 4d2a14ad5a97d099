#region Using Statements
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Keeps the stack of screens: loads them, hands input to the top one, and updates and draws
    /// them all, bottom up.
    /// </summary>
    class ScreenManager : DrawableGameComponent
    {
        #region Fields

        List<GameScreen> screens = new List<GameScreen>();

        InputState input = new InputState();

        SpriteBatch spriteBatch;
        SpriteFont font;

        /// <summary>
        /// True once the graphics device exists, so screens added from then on load at once.
        /// </summary>
        bool isInitialized;

        #endregion

        #region Properties

        /// <summary>
        /// The SpriteBatch every screen draws with.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        /// <summary>
        /// The game's font, which MenuEntry measures and draws with.
        /// </summary>
        public SpriteFont Font
        {
            get { return font; }
        }

        #endregion

        #region Initialization

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>("Fonts/arcade");

            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            input.Update();

            // Screens add and remove screens while they update, so walk a copy.
            List<GameScreen> screensToUpdate = new List<GameScreen>(screens);
            bool otherScreenHasFocus = false;

            for (int i = screensToUpdate.Count - 1; i >= 0; i--)
            {
                GameScreen screen = screensToUpdate[i];
                screen.Update(gameTime, otherScreenHasFocus, otherScreenHasFocus);
                if (!otherScreenHasFocus)
                {
                    screen.HandleInput(input);
                    otherScreenHasFocus = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens)
            {
                screen.Draw(gameTime);
            }
        }

        #endregion

        #region Public Methods

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ScreenManager = this;
            if (isInitialized)
            {
                screen.LoadContent();
            }
            screens.Add(screen);
            TouchPanel.EnabledGestures = screen.EnabledGestures;
        }

        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
            {
                screen.UnloadContent();
            }
            screens.Remove(screen);
        }

        /// <summary>
        /// Lets every screen save itself; the game calls it when it closes. Screens keep what they
        /// save themselves, so the stream holds nothing.
        /// </summary>
        public void SerializeState()
        {
            foreach (GameScreen screen in screens)
            {
                screen.Serialize(Stream.Null);
            }
        }

        #endregion
    }
}
