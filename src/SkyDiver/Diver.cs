using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SkyDiver
{
    enum diverState { ON_PLANE, FALLING, PARACHUTE, ROPES_CUT, DEAD, SAVED };
    /// <summary>
    /// The player: rides the plane, jumps on a tap, opens the parachute on the next and cuts its
    /// ropes on the third. The owner pushes in the plane and the wind every frame and reports the
    /// island and the water through FloorContact and WaterContact.
    /// </summary>
    class Diver : DrawableGameComponent
    {
        // Speeds are in pixels per millisecond; y grows downward.
        const float gravity = 0.0006f;
        const float freeFallSpeed = 0.5f;
        const float parachuteSpeed = 0.1f;
        const float parachuteBrake = 0.002f;
        /// <summary>
        /// The fastest fall that still lands; only an open parachute, or ropes cut just above the
        /// island, is this slow.
        /// </summary>
        const float safeLandingSpeed = 0.2f;
        /// <summary>
        /// Share of the wind that pushes the diver sideways.
        /// </summary>
        const float windPush = 0.25f;

        public Vector2 planePosition;
        public int planeDirection;
        public float wind;

        public Vector2 position;
        Vector2 speed;
        diverState state;

        public BoundingBox bbFeet;
        public BoundingBox bbDiver;
        public BoundingBox bbParachute;

        public bool visible;
        public float heightOpening;

        public bool isSpatted;
        public bool isSpiked;
        public bool isDrowned;
        public bool isEated;
        public bool isOutOfBounds;

        SpriteBatch spriteBatch;
        Texture2D diverTexture;
        Texture2D parachuteTexture;
        Texture2D cuadradoBlanco;

        public Diver(Game game, SpriteBatch spriteBatch, Texture2D diverTexture, Texture2D parachuteTexture, Texture2D cuadradoBlanco) : base(game)
        {
            this.spriteBatch = spriteBatch;
            this.diverTexture = diverTexture;
            this.parachuteTexture = parachuteTexture;
            this.cuadradoBlanco = cuadradoBlanco;
            this.planeDirection = 1;
            Reset();
        }

        /// <summary>
        /// Back on the plane with every flag cleared.
        /// </summary>
        public void Reset()
        {
            this.state = diverState.ON_PLANE;
            this.position = this.planePosition;
            this.speed = Vector2.Zero;
            this.visible = true;
            this.heightOpening = 0;
            this.isSpatted = false;
            this.isSpiked = false;
            this.isDrowned = false;
            this.isEated = false;
            this.isOutOfBounds = false;
            updateBoundingBoxes();
        }

        public void Tap()
        {
            switch (this.state)
            {
                case diverState.ON_PLANE:
                    // The jump keeps the plane's sideways speed.
                    this.state = diverState.FALLING;
                    this.speed = new Vector2(this.planeDirection * 0.09f, 0);
                    break;
                case diverState.FALLING:
                    this.state = diverState.PARACHUTE;
                    this.heightOpening = this.position.Y;
                    break;
                case diverState.PARACHUTE:
                    this.cutRopes();
                    break;
                case diverState.DEAD:
                case diverState.SAVED:
                    Reset();
                    break;
            }
        }

        public void cutRopes()
        {
            if (this.state == diverState.PARACHUTE)
            {
                this.state = diverState.ROPES_CUT;
            }
        }

        public void FloorContact(bool lethal)
        {
            if (this.state == diverState.DEAD || this.state == diverState.SAVED)
            {
                return;
            }
            if (lethal)
            {
                this.state = diverState.DEAD;
                this.isSpiked = true;
            }
            else if (this.speed.Y > safeLandingSpeed)
            {
                this.state = diverState.DEAD;
                this.isSpatted = true;
            }
            else
            {
                this.state = diverState.SAVED;
            }
        }

        public void WaterContact()
        {
            if (this.state != diverState.DEAD)
            {
                this.state = diverState.DEAD;
                this.isDrowned = true;
            }
        }

        public bool isDead()
        {
            return this.state == diverState.DEAD;
        }

        public bool isSaved()
        {
            return this.state == diverState.SAVED;
        }

        public override void Update(GameTime gameTime)
        {
            int elapsed = gameTime.ElapsedGameTime.Milliseconds;
            switch (this.state)
            {
                case diverState.ON_PLANE:
                    this.position = this.planePosition;
                    break;
                case diverState.FALLING:
                case diverState.ROPES_CUT:
                    this.speed.Y = Math.Min(this.speed.Y + gravity * elapsed, freeFallSpeed);
                    move(elapsed);
                    break;
                case diverState.PARACHUTE:
                    // The canopy brakes the fall and, little by little, the jump's sideways speed.
                    this.speed.Y = Math.Max(this.speed.Y - parachuteBrake * elapsed, parachuteSpeed);
                    this.speed.X -= this.speed.X * Math.Min(1, parachuteBrake * elapsed);
                    move(elapsed);
                    break;
            }
            updateBoundingBoxes();
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (!this.visible)
            {
                return;
            }
            // Frame 0 of the sheet falls, frame 1 hangs from the canopy or stands.
            int frame = 0;
            if (this.state == diverState.PARACHUTE || this.state == diverState.SAVED)
            {
                frame = 1;
            }
            if (this.state == diverState.PARACHUTE)
            {
                Vector2 canopy = new Vector2(this.position.X - 12, this.position.Y - 40);
                this.spriteBatch.Draw(this.parachuteTexture, canopy, Color.White);
                drawLine(new Vector2(canopy.X + 2, canopy.Y + 32), new Vector2(this.position.X + 4, this.position.Y + 4));
                drawLine(new Vector2(canopy.X + 46, canopy.Y + 32), new Vector2(this.position.X + 20, this.position.Y + 4));
            }
            this.spriteBatch.Draw(this.diverTexture, this.position, new Rectangle(frame * 24, 0, 24, 24), Color.White);
            base.Draw(gameTime);
        }

        private void move(int elapsed)
        {
            this.position.X += (this.speed.X + this.wind * windPush) * elapsed;
            this.position.Y += this.speed.Y * elapsed;
        }

        private void drawLine(Vector2 from, Vector2 to)
        {
            Vector2 line = to - from;
            float angle = (float)Math.Atan2(line.Y, line.X);
            Vector2 scale = new Vector2(line.Length() / this.cuadradoBlanco.Width, 1f / this.cuadradoBlanco.Height);
            this.spriteBatch.Draw(this.cuadradoBlanco, from, null, Color.White, angle, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        private void updateBoundingBoxes()
        {
            // The feet box hangs 16 pixels under the 24-pixel body: it meets the island's box (top
            // at y 720) with the diver standing at y 680, and the water (y 800) with the body
            // floating at y 765.
            this.bbFeet = new BoundingBox(new Vector3(this.position.X + 6, this.position.Y + 24, 0),
                                          new Vector3(this.position.X + 18, this.position.Y + 40, 1));
            this.bbDiver = new BoundingBox(new Vector3(this.position.X, this.position.Y, 0),
                                           new Vector3(this.position.X + 24, this.position.Y + 24, 1));
            if (this.state == diverState.PARACHUTE)
            {
                this.bbParachute = new BoundingBox(new Vector3(this.position.X - 12, this.position.Y - 40, 0),
                                                   new Vector3(this.position.X + 36, this.position.Y - 8, 1));
            }
            else
            {
                this.bbParachute = new BoundingBox(new Vector3(-10000, -10000, 0), new Vector3(-9999, -9999, 1));
            }
        }
    }
}
