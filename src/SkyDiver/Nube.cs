using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SkyDiver
{
    /// <summary>
    /// A cloud that drifts with the wind and comes back in on the other side of the span clouds
    /// are placed in (x -500 to 900).
    /// </summary>
    class Nube : DrawableGameComponent
    {
        public Color color;
        public float wind;

        Vector2 position;
        float transparency;
        SpriteBatch spriteBatch;
        Texture2D texture;

        public Nube(Game game, SpriteBatch spriteBatch, Texture2D texture, Vector2 position, Color color, float wind, float transparency) : base(game)
        {
            this.spriteBatch = spriteBatch;
            this.texture = texture;
            this.position = position;
            this.color = color;
            this.wind = wind;
            this.transparency = transparency;
        }

        public override void Update(GameTime gameTime)
        {
            // Clouds drift at half the wind, in pixels per millisecond.
            this.position.X += this.wind * 0.5f * gameTime.ElapsedGameTime.Milliseconds;
            if (this.position.X > 900)
            {
                this.position.X = -500;
            }
            else if (this.position.X < -500)
            {
                this.position.X = 900;
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            this.spriteBatch.Draw(this.texture, this.position, this.color * this.transparency);
            base.Draw(gameTime);
        }
    }
}
