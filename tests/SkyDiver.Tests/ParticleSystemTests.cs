/*
 * Checks the particle system end to end in a running game harness. Particles are loaded from an
 * XML settings file, emitted for a few 33 ms frames and then run until they have all died. The
 * expected particle count and longest lifetime come from that same file. A final check puts one
 * particle into attraction mode and confirms it moves only sideways.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Particles;
using Xunit;

namespace SkyDiver.Tests
{
    public class ParticleSystemTests
    {
        const string Settings = "Content/Particles/salpicadurasangre.xml";

        [Fact]
        public void ASplashFliesApartAndDiesWithinItsLifetime()
        {
            using (GameHarness harness = new GameHarness())
            {
                // The file is opened from the test output directory so the expected values follow
                // the same settings that LoadXML reads.
                XElement file = XElement.Load(Path.Combine(AppContext.BaseDirectory, Settings));
                ParticleSystem system = new ParticleSystem(harness.Game, harness.Manager.SpriteBatch,
                                                           harness.Game.Content.Load<Texture2D>("Particles/square"));
                system.LoadXML(Settings);
                system.Initialize();
                List<Particle2D> particles = GameHarness.Field<List<Particle2D>>(system, "particles");
                Assert.Equal((int)file.Element("particles"), particles.Count);

                system.EmissionPosition = new Vector2(240, 400);
                system.particleColor1 = Color.Red;
                system.particleColor2 = Color.Red;
                system.StartEmission();
                // Every Update call reuses this frame, so each call advances the simulation by 33
                // ms.
                GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(33));
                system.Update(frame);
                system.Update(frame);
                foreach (Particle2D particle in particles)
                {
                    Assert.False(particle.IsDead);
                    // After two frames (66 ms), every particle must be more than 2 units from the
                    // emission point, so a particle that has not moved fails.
                    Assert.True(Vector2.Distance(new Vector2(240, 400), GameHarness.Field<Vector2>(particle, "position")) > 2);
                }

                int longest = (int)file.Element("lifetime").Attribute("max");
                // Elapsed starts at 66 to count the two frames already run, and the loop stops
                // once it reaches the maximum lifetime. The total simulated time is therefore
                // never less than that lifetime.
                for (int elapsed = 66; elapsed < longest; elapsed += 33)
                {
                    system.Update(frame);
                }
                Assert.All(particles, particle => Assert.True(particle.IsDead));

                // An attracted particle heads for its objective, whatever its acceleration.
                Particle2D attracted = particles[0];
                attracted.Initialize(Particle2DType.Atraction, Vector2.Zero, Vector2.Zero, new Vector2(100, 0), 1000, new Vector2(0, 1),
                                     1, 1, Color.Red, Color.Red, 0, 0, 1000, 0, 0, 0);
                attracted.Update(frame);
                Vector2 moved = GameHarness.Field<Vector2>(attracted, "position");
                Assert.True(moved.X > 0);
                // Y must stay exactly zero even though a (0,1) vector is passed to Initialize.
                Assert.Equal(0, moved.Y);
            }
        }
    }
}
