using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using SkyDiver;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SkyDiver.Tests
{
    /// <summary>
    /// The real SkyDiverGame, stepped by hand in 33 ms frames through its ScreenManager, with
    /// touches handed to the top screen as the manager hands them. One game serves every test
    /// (MonoGame's sound cannot start twice in a process): each harness starts it again on a new
    /// splash screen. Its records live in a folder of the tests' own, apart from the player's.
    /// </summary>
    sealed class GameHarness : IDisposable
    {
        static GameHarness()
        {
            string folder = Path.Combine(Path.GetTempPath(), "skydiver-tests-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        }

        static SkyDiverGame game;
        TimeSpan total;

        /// <summary>
        /// Starts the game on the given "record" and "state" files (none when null).
        /// </summary>
        public GameHarness(string record = null, string state = null)
        {
            WriteFile("record", record);
            WriteFile("state", state);
            if (game == null)
            {
                game = new SkyDiverGame();
                game.RunOneFrame();
            }
            else
            {
                Manager.AddScreen(new SplashScreen(), null);
            }
        }

        public SkyDiverGame Game
        {
            get { return game; }
        }

        public static IsolatedStorageFile Store
        {
            get { return IsolatedStorageFile.GetUserStoreForApplication(); }
        }

        public static void WriteFile(string name, string text)
        {
            if (text == null)
            {
                if (Store.FileExists(name))
                {
                    Store.DeleteFile(name);
                }
                return;
            }
            using (StreamWriter writer = new StreamWriter(Store.CreateFile(name)))
            {
                writer.Write(text);
            }
        }

        public static string ReadFile(string name)
        {
            using (StreamReader reader = new StreamReader(Store.OpenFile(name, FileMode.Open)))
            {
                return reader.ReadToEnd();
            }
        }

        public ScreenManager Manager
        {
            get { return Field<ScreenManager>(this.Game, "screenManager"); }
        }

        public List<GameScreen> Screens
        {
            get { return Field<List<GameScreen>>(Manager, "screens"); }
        }

        public GameScreen Top
        {
            get { return Screens[Screens.Count - 1]; }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                this.total += TimeSpan.FromMilliseconds(33);
                GameTime gameTime = new GameTime(this.total, TimeSpan.FromMilliseconds(33));
                Manager.Update(gameTime);
                Manager.Draw(gameTime);
            }
        }

        /// <summary>
        /// Runs frames until the condition holds; false if it does not within the limit.
        /// </summary>
        public bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Frames(1);
            }
            return condition();
        }

        /// <summary>
        /// A finger down at the point for the frames given (one unless told), lifted on the next,
        /// and one frame more with no finger, as between two real taps.
        /// </summary>
        public void Tap(float x, float y, int framesDown = 1)
        {
            InputState input = new InputState();
            input.TouchState = new TouchCollection(new TouchLocation[] { new TouchLocation(1, TouchLocationState.Pressed, new Vector2(x, y)) });
            input.Gestures.Add(new GestureSample(GestureType.Tap, TimeSpan.Zero, new Vector2(x, y), Vector2.Zero, Vector2.Zero, Vector2.Zero));
            for (int i = 0; i < framesDown; i++)
            {
                Top.HandleInput(input);
            }
            Frames(2);
        }

        /// <summary>
        /// Taps the splash away and returns the gameplay screen that replaces it.
        /// </summary>
        public GameplayScreen SkipSplash()
        {
            Tap(240, 400);
            Frames(1);
            return Assert.IsType<GameplayScreen>(Assert.Single(Screens));
        }

        public static T Field<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                {
                    return (T)field.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public void Dispose()
        {
            foreach (GameScreen screen in Screens.ToArray())
            {
                screen.ExitScreen();
            }
        }
    }
}
