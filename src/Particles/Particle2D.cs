/*
 * Simulates one sprite particle that moves, scales, changes color and spins over a lifetime
 * measured in milliseconds, then marks itself dead. A new particle stays dead until Initialize
 * sets its motion and appearance values and restarts its clock. Update then advances it by the
 * frame's elapsed milliseconds, and Draw renders it centered on the texture. Draw only calls
 * spriteBatch.Draw, so Begin and End on the shared SpriteBatch are the caller's job.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Particles
{
    class Particle2D : DrawableGameComponent
    {
        Vector2 position;
        Vector2 speed;
        Vector2 acceleration;

        float atraction;
        Vector2 objective;

        float scale;
        float scale1;
        float scale2;

        Color color;
        Color color1;
        Color color2;

        float rotation;
        float rotationSpeed;

        int timeout;
        int actualTime;

        public bool IsDead { get; private set; }

        float waveAmplitude;
        float waveFrequency;

        float phase;

        Texture2D texture;
        SpriteBatch spriteBatch;
        Particle2DType type;

        public Particle2D(Game game, SpriteBatch screenSpriteBatch, Texture2D particleTexture) : base(game)
        {
            spriteBatch = screenSpriteBatch;
            texture = particleTexture;

            actualTime = 0;
            IsDead = true;
            type = Particle2DType.Gravity;
        }


        /// <summary>
        /// Speeds and accelerations are per millisecond, because Update multiplies them by elapsed
        /// milliseconds. The lifetime is in milliseconds, frequency works out to radians per second
        /// once divided by 1000, and phase is in radians.
        /// </summary>
        public void Initialize(Particle2DType particleType, Vector2 initPosition, Vector2 initSpeed, Vector2 screenObjective, float atractionMagnitude, Vector2 initAcceleration, float initScale, float endScale, Color initColor, Color endColor, float initRotation, float initRotationSpeed, int lifetime,float amplitude, float frequency, float initialphase)
        {
            type = particleType;
            position = initPosition;
            speed = initSpeed;
            acceleration = initAcceleration;
            objective = screenObjective;
            atraction = atractionMagnitude;

            scale1 = scale = initScale;
            scale2 = endScale;

            color1 = color = initColor;
            color2 = endColor;

            rotation = initRotation;
            rotationSpeed = initRotationSpeed;

            timeout = lifetime;
            actualTime = 0;

            waveFrequency = frequency;
            waveAmplitude = amplitude;
            phase = initialphase;

            IsDead = false;

        }

        public override void Draw(GameTime gameTime)
        {
            // Rotating and scaling around the texture's center keeps the particle centered on
            // position.
            Vector2 origin = new Vector2(texture.Bounds.Width/2, texture.Bounds.Height/2);

            spriteBatch.Draw(texture, position, null, color, rotation, origin, scale, SpriteEffects.None, 1);

            base.Draw(gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            actualTime += gameTime.ElapsedGameTime.Milliseconds;

            // A particle past its lifetime only sets IsDead and no longer moves or changes
            // appearance. A lifetime of 0 ends the particle on its first Update, so the percentage
            // division below never sees a zero timeout.
            if (actualTime >= timeout)
                IsDead = true;
            else
            {
                Vector2 unitary;
                float actualPhase;
                float distance;
                switch (type)
                {
                    case Particle2DType.Gravity:
                        speed = speed + acceleration * gameTime.ElapsedGameTime.Milliseconds;
                        position = position + speed * gameTime.ElapsedGameTime.Milliseconds;
                        //shake movement
                        if (waveAmplitude != 0)
                            if (speed.X != 0 || speed.Y != 0)
                            {
                                // The unit velocity turned a quarter turn, (-Y, X), is
                                // perpendicular to the path. The particle is pushed along it by
                                // amplitude times a cosine of elapsed time, so it weaves across
                                // its direction of travel. The offset is added each frame rather
                                // than set. Nonzero speed is required because a zero vector has no
                                // direction.
                                unitary = speed;
                                unitary.Normalize();
                                actualPhase = (float)Math.Cos(actualTime * (waveFrequency / 1000) + phase);
                                position.X += -unitary.Y * waveAmplitude * actualPhase;
                                position.Y += unitary.X * waveAmplitude * actualPhase;
                            }
                        
                        break;
                    case Particle2DType.Atraction:
                        // Acceleration points from the particle toward objective and grows with
                        // the square of the distance, scaled by atraction divided by 1000000000,
                        // so a far particle is pulled harder than a near one.
                        acceleration = objective - position;
                        distance = acceleration.Length();
                        acceleration.Normalize();
                        acceleration *= (atraction/1000000000) * distance * distance;
                        speed = speed + acceleration * gameTime.ElapsedGameTime.Milliseconds;
                        position = position + speed * gameTime.ElapsedGameTime.Milliseconds;
                        break;
                    default:
                        speed = speed + acceleration * gameTime.ElapsedGameTime.Milliseconds;
                        position = position + speed * gameTime.ElapsedGameTime.Milliseconds;
                        break;
                }

                // The percentage runs from 0 at birth toward 1 at timeout. For example, with a
                // 1000 ms lifetime at 250 ms it is 0.25, so a scale going from 1 to 2 becomes
                // 1.25.
                float percentage = (float)actualTime / timeout;

                float actualScale;
                linearInterpolation(scale1, scale2, percentage, out actualScale);

                byte R;
                byte G;
                byte B;
                byte A;
                linearInterpolation(color1.R, color2.R, percentage, out R);
                linearInterpolation(color1.G, color2.G, percentage, out G);
                linearInterpolation(color1.B, color2.B, percentage, out B);
                linearInterpolation(color1.A, color2.A, percentage, out A);
                // The parabola 4p(1-p) is 0 at birth and death and 1 at mid-life, giving 0.75 at
                // p=0.25. Multiplying the color by it fades the particle in and out on top of the
                // interpolated channels.
                float alpha = 4 * percentage * (1 - percentage);

                scale = actualScale;
                color.R = R;
                color.G = G;
                color.B = B;
                color.A = A;
                color *= alpha;

                rotation += rotationSpeed * gameTime.ElapsedGameTime.Milliseconds;
                base.Update(gameTime);
            }
        }

        private void linearInterpolation(float init, float end, float percentage, out float result)
        {
            result = (end - init) * percentage + init;
        }
        private void linearInterpolation(int init, int end, float percentage, out int result)
        {
            result = (int)((end - init) * (percentage + init));
        }
        private void linearInterpolation(byte init, byte end, float percentage, out byte result)
        {
            // With init 0, end 200 and percentage 0.25 this gives (200-0)*0.25+0 = 50, and the
            // cast drops any fraction.
            result = (byte)((end - init) * percentage + init);
        }
    }
}
