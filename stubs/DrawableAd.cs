// Stand-in for the phone's ad banner (Microsoft.Advertising.Mobile.Xna.DrawableAd). It keeps the two
// values the game sets and serves no ads.
using Microsoft.Xna.Framework;

namespace Microsoft.Advertising.Mobile.Xna
{
    public class DrawableAd
    {
        public bool Visible { get; set; }

        public Color BorderColor { get; set; }
    }
}
