using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SkyDiver
{
    /// <summary>
    /// The second pteranodon: the same flier as Pteron. GameplayScreen makes it hit the diver's
    /// body instead of the canopy.
    /// </summary>
    class Pteron2 : Pteron
    {
        public Pteron2(Game game, SpriteBatch spriteBatch, Texture2D texture, int altura, float wind)
            : base(game, spriteBatch, texture, altura, wind)
        {
        }
    }
}
