/*
 * Moves a shark that appears only after diverInWater is called. It swims along a fixed water line
 * at 0.2 pixels per millisecond toward the given x, raises DiverBite once its middle reaches that
 * x, and keeps swimming until it is fully past either edge of the 480-wide area. Callers poll
 * DiverBite, which stays true until the next diverInWater clears it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SkyDiver
{
    /// <summary>
    /// Waits out of sight until a diver falls in the water, then swims along the water line to
    /// him, bites, and swims on out of sight.
    /// </summary>
    class Shark : DrawableGameComponent
    {
        const float speed = 0.2f;
        const float waterLine = 765;

        /// <summary>
        /// Update sets this once the shark's middle passes the target and never clears it.
        /// </summary>
        public bool DiverBite;

        Vector2 position;
        int direction;
        int target;
        bool swimming;

        SpriteBatch spriteBatch;
        Texture2D texture;

        public Shark(Game game, SpriteBatch spriteBatch, Texture2D texture) : base(game)
        {
            this.spriteBatch = spriteBatch;
            this.texture = texture;
            this.DiverBite = false;
            this.swimming = false;
        }

        /// <summary>
        /// Sends the shark in from the nearer side toward x.
        /// </summary>
        public void diverInWater(int x)
        {
            this.DiverBite = false;
            this.target = x;
            this.swimming = true;
            // The shark starts from the nearer edge. For x 100 it starts just off the left edge
            // heading right; for x 400 it starts at 480 heading left. x 240 counts as the right
            // side.
            if (x < 240)
            {
                this.direction = 1;
                this.position = new Vector2(-this.texture.Width, waterLine);
            }
            else
            {
                this.direction = -1;
                this.position = new Vector2(480, waterLine);
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (this.swimming)
            {
                // Movement scales with the elapsed milliseconds, so a 33 ms frame moves 6.6
                // pixels.
                this.position.X += this.direction * speed * gameTime.ElapsedGameTime.Milliseconds;
                // position is the sprite's left edge, so adding half the width gives the point
                // tested against the target.
                float mouth = this.position.X + this.texture.Width / 2;
                if ((this.direction == 1 && mouth >= this.target) || (this.direction == -1 && mouth <= this.target))
                {
                    this.DiverBite = true;
                }
                // Swimming stops only off-screen, so the bite does not halt the shark. A start at
                // 480 is not above 480, and a start at -width is not below -width, so neither
                // start ends the swim on the first Update.
                if (this.position.X > 480 || this.position.X < -this.texture.Width)
                {
                    this.swimming = false;
                }
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (this.swimming)
            {
                // The sprite is drawn unflipped when heading right and flipped when heading left.
                SpriteEffects effects = this.direction == 1 ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
                this.spriteBatch.Draw(this.texture, this.position, null, Color.White, 0, Vector2.Zero, 1, effects, 0);
            }
            base.Draw(gameTime);
        }
    }
}
