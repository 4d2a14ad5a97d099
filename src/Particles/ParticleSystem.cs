/*
 * Runs a fixed pool of gravity particles that burst together from one point, each given values
 * drawn uniformly from ranges read from an XML settings file. The calls must come in order.
 * LoadXML sets the particle count and the ranges, Initialize then creates that many particles, and
 * StartEmission gives every particle its random start. Calling Initialize before LoadXML leaves
 * the pool empty, and calling StartEmission before Initialize does nothing. Update and Draw touch
 * only particles that are not dead, and the pool never grows or shrinks between Initialize calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particles
{
    /// <summary>
    /// A pool of Particle2D thrown out together from EmissionPosition, with values drawn at random
    /// within the ranges of a settings file. It draws inside the caller's SpriteBatch.Begin/End.
    /// </summary>
    class ParticleSystem : DrawableGameComponent
    {
        public Vector2 EmissionPosition;
        /// <summary>
        /// StartEmission reads these colours when it runs, so they must be set before each
        /// emission.
        /// </summary>
        public Color particleColor1;
        public Color particleColor2;

        SpriteBatch spriteBatch;
        Texture2D particleTexture;
        List<Particle2D> particles;
        Random random;

        /// <summary>
        /// The ranges below are read by between(): X is the low end and Y the high end.
        /// acceleration alone is a fixed x/y vector and is not randomised.
        /// </summary>
        int numParticles;
        Vector2 lifetime;
        Vector2 speedX;
        Vector2 speedY;
        Vector2 acceleration;
        Vector2 initScale;
        Vector2 endScale;
        Vector2 initRotation;
        Vector2 rotationSpeed;
        Vector2 amplitude;
        Vector2 frequency;

        public ParticleSystem(Game game, SpriteBatch spriteBatch, Texture2D particleTexture) : base(game)
        {
            this.spriteBatch = spriteBatch;
            this.particleTexture = particleTexture;
            this.particles = new List<Particle2D>();
            this.random = new Random();
        }

        /// <summary>
        /// Reads the settings; each range is kept as (min, max) and the path is relative to the
        /// program's folder.
        /// </summary>
        public void LoadXML(string path)
        {
            XElement settings;
            // The stream is closed as soon as the XML is parsed; later reads work on the loaded
            // tree.
            using (System.IO.Stream stream = TitleContainer.OpenStream(path))
            {
                settings = XElement.Load(stream);
            }
            // The invariant culture makes a value such as 0.5 parse the same on every locale. A
            // missing element makes Value throw here rather than falling back to a default.
            this.numParticles = int.Parse(settings.Element("particles").Value, CultureInfo.InvariantCulture);
            this.lifetime = range(settings, "lifetime");
            this.speedX = range(settings, "speedX");
            this.speedY = range(settings, "speedY");
            XElement element = settings.Element("acceleration");
            // acceleration uses x and y attributes instead of min and max, so it is read directly
            // and every particle shares it.
            this.acceleration = new Vector2(number(element, "x"), number(element, "y"));
            this.initScale = range(settings, "initScale");
            this.endScale = range(settings, "endScale");
            this.initRotation = range(settings, "initRotation");
            this.rotationSpeed = range(settings, "rotationSpeed");
            this.amplitude = range(settings, "amplitude");
            this.frequency = range(settings, "frequency");
        }

        /// <summary>
        /// Builds the pool the settings ask for; every particle starts dead.
        /// </summary>
        public override void Initialize()
        {
            // Clearing first means a second Initialize rebuilds the pool instead of adding to it.
            this.particles.Clear();
            for (int i = 0; i < this.numParticles; i++)
            {
                this.particles.Add(new Particle2D(Game, this.spriteBatch, this.particleTexture));
            }
            base.Initialize();
        }

        /// <summary>
        /// (Re)starts every particle at EmissionPosition, going from particleColor1 to
        /// particleColor2.
        /// </summary>
        public void StartEmission()
        {
            foreach (Particle2D particle in this.particles)
            {
                // Every particle gets its own draws. With speedX of (-1, 1) and a NextDouble of
                // 0.75, the x speed is -1 + 0.75 × 2 = 0.5.
                Vector2 speed = new Vector2(between(this.speedX), between(this.speedY));
                // The lifetime draw is truncated to int, so a range of (500, 800) yields 500 to
                // 799. The last argument is drawn from 0 up to 2π.
                particle.Initialize(Particle2DType.Gravity, EmissionPosition, speed, Vector2.Zero, 0, this.acceleration,
                                    between(this.initScale), between(this.endScale), particleColor1, particleColor2,
                                    between(this.initRotation), between(this.rotationSpeed), (int)between(this.lifetime),
                                    between(this.amplitude), between(this.frequency), between(new Vector2(0, MathHelper.TwoPi)));
            }
        }

        public override void Update(GameTime gameTime)
        {
            foreach (Particle2D particle in this.particles)
            {
                // Dead particles stay in the list and are skipped, until the next StartEmission
                // initialises them again.
                if (!particle.IsDead)
                {
                    particle.Update(gameTime);
                }
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (Particle2D particle in this.particles)
            {
                if (!particle.IsDead)
                {
                    particle.Draw(gameTime);
                }
            }
            base.Draw(gameTime);
        }

        private float between(Vector2 range)
        {
            // NextDouble lies in [0, 1), so the result lies in [min, max) and is exactly min when
            // both ends match. A reversed range still yields values between its two ends.
            return range.X + (float)this.random.NextDouble() * (range.Y - range.X);
        }

        private static Vector2 range(XElement settings, string name)
        {
            XElement element = settings.Element(name);
            // Both the min and max attributes must be present, or number() throws.
            return new Vector2(number(element, "min"), number(element, "max"));
        }

        private static float number(XElement element, string attribute)
        {
            return float.Parse(element.Attribute(attribute).Value, CultureInfo.InvariantCulture);
        }
    }
}
