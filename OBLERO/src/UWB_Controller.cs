/*
 * Mirrors one player's gamepad input in a local struct so the rest of the game can read buttons,
 * D-pad, sticks and triggers the same way whether a pad is plugged in or not. Each call to
 * UpdateGamePadState refreshes the stored snapshot. It copies the state of the pad for
 * m_PlayerIndex when that pad reports connected; otherwise it builds the same fields from keyboard
 * keys. The properties return copies of the nested structs, so callers should call
 * UpdateGamePadState once per frame before reading them. Values persist unchanged between calls.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace OBLERO
{
    /// <summary>
    /// Owns one input snapshot and the player index it polls; nothing here is shared between
    /// instances.
    /// </summary>
    public class UWB_Controller
    {
        /// <summary>
        /// Held by value, so the field assignments in UpdateGamePadState change this stored copy in
        /// place. Before the first update every field holds its default: released buttons and zero
        /// sticks and triggers.
        /// </summary>
        private UWB_GamePadStruct m_GamePad;
        /// <summary>
        /// Selects which gamepad slot GamePad.GetState is asked for on every update.
        /// </summary>
        private PlayerIndex m_PlayerIndex;

        /// <summary>
        /// Only records the index; no input is read until UpdateGamePadState runs.
        /// </summary>
        public UWB_Controller(PlayerIndex playerIndex)
        {
            m_PlayerIndex = playerIndex;
            m_GamePad = new UWB_GamePadStruct();
        }

        /// <summary>
        /// Returns a copy of the struct, so changing its fields through this property does not
        /// alter the stored state.
        /// </summary>
        public UWB_DPad DPad
        {
            get { return m_GamePad.Dpad; }
        }

        public UWB_GamePadThumbSticks ThumbSticks
        {
            get { return m_GamePad.ThumbSticks; }
        }

        public UWB_Buttons Buttons
        {
            get { return m_GamePad.Buttons; }
        }

        public UWB_GamePadTriggers Triggers
        {
            get { return m_GamePad.Triggers; }
        }

        public void setVibration(float left, float right)
        {
            m_GamePad.SetVibration(left, right);
        }

        /// <summary>
        /// Call this each frame; the branch picks the input source per call, so unplugging or
        /// plugging a pad switches sources on the next update.
        /// </summary>
        public void UpdateGamePadState()
        {
            GamePadState gamePad = GamePad.GetState(m_PlayerIndex);
            // Connection is judged from the first snapshot; the copies below take each value from
            // its own GetState call.
            if (gamePad.IsConnected)
            {
                // assign buttons
                m_GamePad.Buttons.A = GamePad.GetState(m_PlayerIndex).Buttons.A;
                // Button states are copied across unchanged, so Pressed and Released keep their
                // gamepad meaning.
                m_GamePad.Buttons.B = GamePad.GetState(m_PlayerIndex).Buttons.B;
                m_GamePad.Buttons.Back = GamePad.GetState(m_PlayerIndex).Buttons.Back;
                m_GamePad.Buttons.LeftShoulder = GamePad.GetState(m_PlayerIndex).Buttons.LeftShoulder;
                m_GamePad.Buttons.LeftStick = GamePad.GetState(m_PlayerIndex).Buttons.LeftStick;
                m_GamePad.Buttons.RightShoulder = GamePad.GetState(m_PlayerIndex).Buttons.RightShoulder;
                m_GamePad.Buttons.RightStick = GamePad.GetState(m_PlayerIndex).Buttons.RightStick;
                m_GamePad.Buttons.Start = GamePad.GetState(m_PlayerIndex).Buttons.Start;
                m_GamePad.Buttons.X = GamePad.GetState(m_PlayerIndex).Buttons.X;
                m_GamePad.Buttons.Y = GamePad.GetState(m_PlayerIndex).Buttons.Y;
                // assign dPad
                m_GamePad.Dpad.Up = GamePad.GetState(m_PlayerIndex).DPad.Up;
                // The D-pad directions are copied one by one into the same four fields the
                // keyboard branch fills.
                m_GamePad.Dpad.Down = GamePad.GetState(m_PlayerIndex).DPad.Down;
                m_GamePad.Dpad.Left = GamePad.GetState(m_PlayerIndex).DPad.Left;
                m_GamePad.Dpad.Right = GamePad.GetState(m_PlayerIndex).DPad.Right;
                // assign thumbsticks
                m_GamePad.ThumbSticks.Left = GamePad.GetState(m_PlayerIndex).ThumbSticks.Left;
                // Stick vectors are taken as the pad reports them, with no further scaling here.
                m_GamePad.ThumbSticks.Right = GamePad.GetState(m_PlayerIndex).ThumbSticks.Right;
                // assign triggers
                m_GamePad.Triggers.Left = GamePad.GetState(m_PlayerIndex).Triggers.Left;
                // Trigger values are copied as reported, unlike the keyboard branch, which can
                // only produce 0 or 1.
                m_GamePad.Triggers.Right = GamePad.GetState(m_PlayerIndex).Triggers.Right;
            }
            else   // so use the keyboard to simulate the gamepad
            {
                // assign buttons using keyboard
                m_GamePad.Buttons.A = Keyboard.GetState().IsKeyDown(Keys.NumPad0) ? ButtonState.Pressed : ButtonState.Released;
                // Face and menu buttons map mostly to numeric keypad keys (NumPad0 for A, Decimal
                // for B, NumPad7 for Back, NumPad8 for Start, NumPad9 for X, NumPad6 for Y). The
                // shoulder and stick clicks use the letter keys Y, U and N and the comma key.
                m_GamePad.Buttons.B = Keyboard.GetState().IsKeyDown(Keys.Decimal) ? ButtonState.Pressed : ButtonState.Released;
                m_GamePad.Buttons.Back = Keyboard.GetState().IsKeyDown(Keys.NumPad7) ? ButtonState.Pressed : ButtonState.Released;
                m_GamePad.Buttons.LeftShoulder = Keyboard.GetState().IsKeyDown(Keys.Y) ? ButtonState.Pressed : ButtonState.Released;
                m_GamePad.Buttons.LeftStick = Keyboard.GetState().IsKeyDown(Keys.N) ? ButtonState.Pressed : ButtonState.Released;
                m_GamePad.Buttons.RightShoulder = Keyboard.GetState().IsKeyDown(Keys.U) ? ButtonState.Pressed : ButtonState.Released;
                m_GamePad.Buttons.RightStick = Keyboard.GetState().IsKeyDown(Keys.OemComma) ? ButtonState.Pressed : ButtonState.Released;
                m_GamePad.Buttons.Start = Keyboard.GetState().IsKeyDown(Keys.NumPad8) ? ButtonState.Pressed : ButtonState.Released;
                m_GamePad.Buttons.X = Keyboard.GetState().IsKeyDown(Keys.NumPad9) ? ButtonState.Pressed : ButtonState.Released;
                m_GamePad.Buttons.Y = Keyboard.GetState().IsKeyDown(Keys.NumPad6) ? ButtonState.Pressed : ButtonState.Released;

                // assign dPad using keyboard
                m_GamePad.Dpad.Up = Keyboard.GetState().IsKeyDown(Keys.NumPad5) ? ButtonState.Pressed : ButtonState.Released;
                // D-pad keys are NumPad5 for up, NumPad1 for down, NumPad4 for left and NumPad2
                // for right.
                m_GamePad.Dpad.Down = Keyboard.GetState().IsKeyDown(Keys.NumPad1) ? ButtonState.Pressed : ButtonState.Released;
                m_GamePad.Dpad.Left = Keyboard.GetState().IsKeyDown(Keys.NumPad4) ? ButtonState.Pressed : ButtonState.Released;
                m_GamePad.Dpad.Right = Keyboard.GetState().IsKeyDown(Keys.NumPad2) ? ButtonState.Pressed : ButtonState.Released;

                // Fresh zero vectors each call, so a released key contributes nothing from an
                // earlier frame.
                Vector2 leftThumbStick = new Vector2();
                Vector2 rightThumbStick = new Vector2();

                // Each axis is +1 for one key minus 1 for the opposite key. Right alone gives X =
                // 1, both Left and Right give 0. Holding Right and Up gives (1, 1), which is not
                // normalized and has a length of about 1.41.
                leftThumbStick.X = Keyboard.GetState().IsKeyDown(Keys.Right) ? 1.0f : 0.0f;
                leftThumbStick.X -= Keyboard.GetState().IsKeyDown(Keys.Left) ? 1.0f : 0.0f;
                leftThumbStick.Y = Keyboard.GetState().IsKeyDown(Keys.Up) ? 1.0f : 0.0f;
                leftThumbStick.Y -= Keyboard.GetState().IsKeyDown(Keys.Down) ? 1.0f : 0.0f;
                m_GamePad.ThumbSticks.Left = leftThumbStick;

                // The right stick uses K/J for +X/-X and I/M for +Y/-Y, with the same arithmetic
                // as the left stick.
                rightThumbStick.X = Keyboard.GetState().IsKeyDown(Keys.K) ? 1.0f : 0.0f;
                rightThumbStick.X -= Keyboard.GetState().IsKeyDown(Keys.J) ? 1.0f : 0.0f;
                rightThumbStick.Y = Keyboard.GetState().IsKeyDown(Keys.I) ? 1.0f : 0.0f;
                rightThumbStick.Y -= Keyboard.GetState().IsKeyDown(Keys.M) ? 1.0f : 0.0f;
                m_GamePad.ThumbSticks.Right = rightThumbStick;

                // Triggers are all-or-nothing here: RightAlt drives the left trigger and
                // RightControl the right, each set to 0 or 1.
                m_GamePad.Triggers.Left = Keyboard.GetState().IsKeyDown(Keys.RightAlt) ? 1.0f : 0.0f;
                m_GamePad.Triggers.Right = Keyboard.GetState().IsKeyDown(Keys.RightControl) ? 1.0f : 0.0f;
            }
        }

        /// <summary>
        /// Groups the four input parts in one value type so a single field holds the whole
        /// snapshot.
        /// </summary>
        public struct UWB_GamePadStruct
        {
            public UWB_Buttons Buttons;
            public UWB_DPad Dpad;
            public UWB_GamePadThumbSticks ThumbSticks;
            public UWB_GamePadTriggers Triggers;

            public void SetVibration(float left, float right)
            {
            }
        }

        /// <summary>
        /// One ButtonState per pad button, using the XNA enum so either input source can fill it.
        /// </summary>
        public struct UWB_Buttons
        {
            public ButtonState A;
            public ButtonState B;
            public ButtonState Back;
            public ButtonState LeftShoulder;
            public ButtonState LeftStick;
            public ButtonState RightShoulder;
            public ButtonState RightStick;
            public ButtonState Start;
            public ButtonState X;
            public ButtonState Y;
        }

        /// <summary>
        /// The four D-pad directions, each filled independently, so opposite directions can both
        /// read Pressed from the keyboard.
        /// </summary>
        public struct UWB_DPad
        {
            public ButtonState Down;
            public ButtonState Left;
            public ButtonState Right;
            public ButtonState Up;
        }

        /// <summary>
        /// One Vector2 per stick; the keyboard path only produces components of -1, 0 or 1.
        /// </summary>
        public struct UWB_GamePadThumbSticks
        {
            public Vector2 Left;
            public Vector2 Right;
        }

        /// <summary>
        /// Trigger amounts as floats; the keyboard path yields only 0 or 1.
        /// </summary>
        public struct UWB_GamePadTriggers
        {
            public float Left;
            public float Right;
        }
    }
}
