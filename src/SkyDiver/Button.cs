/*
 * Touch tests and drawing share one rectangle: the border texture's size placed at position, so a
 * larger background draws beyond the area a touch can hit. A caller tests a point with CheckBounds
 * and then calls FingerDown or FingerUp.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SkyDiver
{
    /// <summary>
    /// A touch button of the menus: a border tinted by color, with Text centred in it and an
    /// optional background under it. A hidden button is neither drawn nor pressed.
    /// </summary>
    class Button : DrawableGameComponent
    {
        public Color color;
        public Texture2D backGroundTexture;

        SpriteBatch spriteBatch;
        Texture2D border;
        SpriteFont font;
        Vector2 position;
        int levelNumber;

        public string Text { get; set; }

        public int LevelNumber
        {
            get { return this.levelNumber; }
        }

        /// <summary>
        /// Set only by FingerDown and FingerUp, so hiding the button does not clear it.
        /// </summary>
        public bool IsPressed { get; private set; }

        public Button(SkyDiverGame game, SpriteBatch spriteBatch, Texture2D border, SpriteFont font, int levelNumber, Color color, Vector2 position) : base(game)
        {
            this.spriteBatch = spriteBatch;
            this.border = border;
            this.font = font;
            this.levelNumber = levelNumber;
            this.color = color;
            this.position = position;
            this.Text = "";
        }

        public void FingerDown()
        {
            this.IsPressed = true;
        }

        public void FingerUp()
        {
            this.IsPressed = false;
        }

        public bool CheckBounds(Vector2 point)
        {
            // Position is truncated to whole pixels, so a button at (10.7, 20) is hit from x 10.
            Rectangle bounds = new Rectangle((int)this.position.X, (int)this.position.Y, this.border.Width, this.border.Height);
            return this.Visible && bounds.Contains(point);
        }

        public override void Draw(GameTime gameTime)
        {
            if (!this.Visible)
            {
                return;
            }
            if (this.backGroundTexture != null)
            {
                // Drawn first and untinted, so the tinted border lies over it.
                this.spriteBatch.Draw(this.backGroundTexture, this.position, Color.White);
            }
            this.spriteBatch.Draw(this.border, this.position, this.color);
            // Centred in the border, with the HUD's black shadow 2 pixels down and right.
            Vector2 size = this.font.MeasureString(this.Text);
            // Half the leftover room on each side: a 200x60 border with text measuring 100x20 puts
            // the text 50 right and 20 down from position.
            Vector2 textPosition = this.position + (new Vector2(this.border.Width, this.border.Height) - size) / 2;
            this.spriteBatch.DrawString(this.font, this.Text, textPosition + new Vector2(2, 2), Color.Black);
            this.spriteBatch.DrawString(this.font, this.Text, textPosition, this.color);
            base.Draw(gameTime);
        }
    }
}
