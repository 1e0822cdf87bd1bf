// Stand-in for SilverSprite's input: the stand-in's window feeds the pointer and the keys held in
// it; there is no game pad, so its buttons are never pressed.
using System.Collections.Generic;

namespace SilverArcade.SilverSprite.Input {
    public enum ButtonState { Released, Pressed }

    /// <summary>
    /// Only Space exists here, while the library's Keys names every key, with Space likewise 32.
    /// </summary>
    public enum Keys { Space = 32 }

    public struct MouseState {
        public int X;
        public int Y;
        public ButtonState LeftButton;
    }

    public static class Mouse {
        internal static int x;
        internal static int y;
        internal static ButtonState left;

        public static MouseState GetState() {
            MouseState state = new MouseState();
            state.X = x;
            state.Y = y;
            state.LeftButton = left;
            return state;
        }
    }

    public struct KeyboardState {
        private HashSet<Keys> held;

        internal KeyboardState(HashSet<Keys> held) {
            this.held = held;
        }

        public bool IsKeyDown(Keys key) {
            return held.Contains(key);
        }
    }

    public static class Keyboard {
        internal static HashSet<Keys> held = new HashSet<Keys>();

        public static KeyboardState GetState() {
            return new KeyboardState(new HashSet<Keys>(held));
        }
    }

    public struct GamePadButtons {
        public ButtonState Back;
    }

    public struct GamePadState {
        public GamePadButtons Buttons;
    }

    public static class GamePad {
        public static GamePadState GetState(PlayerIndex index) {
            return new GamePadState();
        }
    }
}
