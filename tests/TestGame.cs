using System;
using System.Collections.Generic;
using System.Reflection;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace erutnevdAtxeT.Tests {
    /// <summary>
    /// Drives Game2D the way the stand-in's Game.Run does, feeding the pointer and keys the way
    /// its window does, and reads what the player sees from Game2D's own fields.
    /// </summary>
    class TestGame : Game2D {
        /// <summary>
        /// While Run plays the game, each Update first takes one step; once none is left the game
        /// exits.
        /// </summary>
        public Queue<Action> script;

        public TestGame(bool initialize = true) {
            Mouse.x = -100;
            Mouse.left = ButtonState.Released;
            Keyboard.held.Clear();
            if (initialize) {
                Initialize();
                frame();
            }
        }

        protected override void Update(GameTime gameTime) {
            if (script != null) {
                if (script.Count == 0) {
                    Exit();
                    return;
                }
                script.Dequeue()();
            }
            base.Update(gameTime);
        }

        public void frame() {
            Update(new GameTime(TimeSpan.FromMilliseconds(16)));
            Draw(new GameTime(TimeSpan.FromMilliseconds(16)));
        }

        /// <summary>
        /// Pointer over the button, press, one frame, release, one frame.
        /// </summary>
        public void click(string label) {
            press(label);
            frame();
            Mouse.left = ButtonState.Released;
            frame();
        }

        public void press(string label) {
            TextButton button = Array.Find(buttons(), b => b.text == label && b.state != TextButton.State.INVISIBLE);
            Assert.NotNull(button);
            Mouse.x = (int)button.xy.X + 2;
            Mouse.y = (int)button.xy.Y + 2;
            Mouse.left = ButtonState.Pressed;
        }

        public TextButton[] buttons() {
            return get<TextButton[]>("buttons");
        }

        public TextButton button(string label) {
            return Array.Find(buttons(), b => b.text == label);
        }

        public string[] visible_labels() {
            return Array.ConvertAll(Array.FindAll(buttons(), b => b.state != TextButton.State.INVISIBLE), b => b.text);
        }

        public T get<T>(string name) {
            return (T)typeof(Game2D).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
        }

        public string state() {
            return get<object>("game_state").ToString();
        }

        public string text() {
            return get<string>("current_text");
        }
    }
}
