#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The touches and gestures of the current frame, read once a frame by the ScreenManager.
    /// Where no touch panel is connected (a desktop), the left mouse button stands in for one
    /// finger.
    /// </summary>
    class InputState
    {
        public TouchCollection TouchState = new TouchCollection(new TouchLocation[0]);

        public readonly List<GestureSample> Gestures = new List<GestureSample>();

        /// <summary>
        /// True on the frame the phone's Back button goes down, and not while it stays held. The
        /// keyboard's Escape key or a game pad's Back button stands in for it.
        /// </summary>
        public bool BackPressed;

        /// <summary>
        /// Whether the Back stand-in was held last frame.
        /// </summary>
        bool backDown;

        /// <summary>
        /// Whether the mouse button was held last frame.
        /// </summary>
        bool mouseDown;

        public void Update()
        {
            Gestures.Clear();
            bool back = Keyboard.GetState().IsKeyDown(Keys.Escape)
                        || GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed;
            BackPressed = back && !backDown;
            backDown = back;
            if (TouchPanel.GetCapabilities().IsConnected)
            {
                TouchState = TouchPanel.GetState();
                while (TouchPanel.IsGestureAvailable)
                {
                    Gestures.Add(TouchPanel.ReadGesture());
                }
                return;
            }

            MouseState mouse = Mouse.GetState();
            Vector2 position = new Vector2(mouse.X, mouse.Y);
            if (mouse.LeftButton == ButtonState.Pressed)
            {
                TouchLocationState touchLocationState = mouseDown ? TouchLocationState.Moved : TouchLocationState.Pressed;
                TouchState = new TouchCollection(new TouchLocation[] { new TouchLocation(1, touchLocationState, position) });
                mouseDown = true;
            }
            else
            {
                TouchState = new TouchCollection(new TouchLocation[0]);
                // Lifting the finger is a tap, for the screens that read gestures.
                if (mouseDown && (TouchPanel.EnabledGestures & GestureType.Tap) != 0)
                {
                    Gestures.Add(new GestureSample(GestureType.Tap, TimeSpan.Zero, position, Vector2.Zero, Vector2.Zero, Vector2.Zero));
                }
                mouseDown = false;
            }
        }
    }
}
