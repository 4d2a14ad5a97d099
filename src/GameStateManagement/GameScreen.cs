#region Using Statements
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// A layer of the game, such as the splash or the gameplay. The ScreenManager loads, updates,
    /// draws and removes it; each screen draws inside its own SpriteBatch.Begin/End.
    /// </summary>
    abstract class GameScreen
    {
        #region Properties

        /// <summary>
        /// The manager this screen belongs to, set by AddScreen.
        /// </summary>
        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// The gestures this screen reads; the manager hands them to TouchPanel when the screen is
        /// added on top.
        /// </summary>
        public GestureType EnabledGestures { get; protected set; }

        /// <summary>
        /// Screens do not fade in or out, so this is 1 while the screen is shown.
        /// </summary>
        public float TransitionAlpha
        {
            get { return 1f; }
        }

        #endregion

        #region Initialization

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        #endregion

        #region Update and Draw

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) { }

        /// <summary>
        /// Called only on the top screen, once a frame.
        /// </summary>
        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Called when the game closes, so a screen can save what it needs.
        /// </summary>
        public virtual void Serialize(Stream stream) { }

        /// <summary>
        /// Removes this screen from its manager.
        /// </summary>
        public void ExitScreen()
        {
            ScreenManager.RemoveScreen(this);
        }

        /// <summary>
        /// Loads an asset through the game's ContentManager.
        /// </summary>
        public T Load<T>(string assetName)
        {
            return ScreenManager.Game.Content.Load<T>(assetName);
        }

        #endregion
    }
}
