/*
 * Drives a flying enemy that waits at one screen edge, chases horizontally once the diver nears
 * its height, and plays a bite animation when close. Its state moves IDLE → HUNGRY → BITING →
 * HUNGRY. The owner writes diverPos and reads bbPteron, which Update rebuilds after every move.
 * reset chooses the starting side from wind, so the constructor sets wind before calling it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Advertising.Mobile.Xna;

using Animaciones;

namespace SkyDiver
{
    enum pteronState {IDLE,HUNGRY, BITING };
    class Pteron : DrawableGameComponent
    {
        float speed;
        int direction;

        public Vector2 position;
        pteronState state;
        public Vector2 diverPos;
        SpriteBatch spriteBatch;

        Animacion pteron;

        public float wind;

        public bool DiverBite;

        public BoundingBox bbPteron;

        public Pteron(Game game, SpriteBatch SpriteBatch, Texture2D texture,int altura, float Wind):base(game)
        {
            wind = Wind;
            spriteBatch = SpriteBatch;
            pteron = new Animacion(texture, "Pteron", 0.3f, true, 48, 48);
            reset();

        }

        public void reset()
        {
            // Positive wind starts the pteron at the left edge heading right, while zero or
            // negative wind starts it at x 432 heading left, both at y 370.
            if (wind > 0)
            {
                position = new Vector2(0, 370);
                direction = 1;
            }
            else
            {
                position = new Vector2(432, 370);
                direction = -1;
            }
            DiverBite = false;
            speed = 0.05f;
            state = pteronState.IDLE;
            diverPos = Vector2.Zero;
        }

        public override void Update(GameTime gameTime)
        {
            
            switch (state)
            {
                case pteronState.IDLE:
                    // Screen Y grows downward, so this fires once the diver is less than 50 pixels
                    // above the pteron. With the pteron at y 370, the diver must pass y 320.
                    if (diverPos.Y > position.Y - 50)
                    {
                        state = pteronState.HUNGRY;
                    }
                    break;
                case pteronState.HUNGRY:
                    pteron.SetTiempoFrame(0.1f);
                    
                    // 7 * 0.05 gives 0.35 pixels per millisecond, about 5.6 pixels in a 16 ms
                    // frame.
                    position.X += direction * 7 * speed * gameTime.ElapsedGameTime.Milliseconds;
                    // dist is positive when the pteron is right of the diver. The bite starts only
                    // when the diver is 50 to 100 pixels ahead in the direction of travel: heading
                    // left at x 300 with the diver at x 220 gives dist 80.
                    float dist = position.X-diverPos.X;
                    if (dist > 50 && dist < 100 && direction == -1)
                    {
                        pteron.SetAnimacion(1, false);
                        pteron.Play();
                        state = pteronState.BITING;
                    }
                    else if (dist < -50 && dist > -100 && direction == 1)
                    {
                        pteron.SetAnimacion(1, false);
                        pteron.Play();
                        state = pteronState.BITING;
                    }
                    break;
                case pteronState.BITING:
                    pteron.SetTiempoFrame(0.1f);
                    position.X += direction * 7 * speed * gameTime.ElapsedGameTime.Milliseconds;
                    
                    // Animation 1 was started without looping, so once it stops the pteron returns
                    // to the looping flight animation at the slower 0.3 frame time and keeps
                    // chasing.
                    if (!(pteron.EstaIniciada()))
                    {
                        state = pteronState.HUNGRY;
                        pteron.SetAnimacion(0, true);
                        pteron.SetTiempoFrame(0.3f);
                        pteron.Play();
                    }
                    break;
            }


            updateBoundingBox();

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // The sprite faces right, so it is mirrored when the pteron flies left.
            if (direction == 1)
            {
                pteron.Draw(gameTime, spriteBatch, position, Color.Crimson, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            }
            else
            {
                pteron.Draw(gameTime, spriteBatch, position, Color.Crimson, 0, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 1); 
            }




            base.Draw(gameTime);
        }


        private void updateBoundingBox()
        {
            // Builds a 37 by 36 pixel box starting 2 pixels above position. The Z range of 0 to 1
            // only gives the 3D box depth, while X and Y carry the hitbox.
            bbPteron = new BoundingBox(new Vector3(position.X, position.Y - 2, 0), new Vector3(position.X + 37, position.Y + 34, 1));
        }
    }
}
