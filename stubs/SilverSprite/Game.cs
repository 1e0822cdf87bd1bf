// Stand-in for SilverSprite's game loop: a plain Windows Forms window that calls Update and Draw
// about 60 times a second and shows the GraphicsDevice's back buffer.
using System;
using System.Diagnostics;
using System.Windows.Forms;
using SilverArcade.SilverSprite.Content;
using SilverArcade.SilverSprite.Graphics;
using ButtonState = SilverArcade.SilverSprite.Input.ButtonState;
using Keyboard = SilverArcade.SilverSprite.Input.Keyboard;
using Keys = SilverArcade.SilverSprite.Input.Keys;
using Mouse = SilverArcade.SilverSprite.Input.Mouse;

namespace SilverArcade.SilverSprite {
    public class Game {
        public ContentManager Content { get; private set; }
        public GraphicsDevice GraphicsDevice { get; private set; }
        public GameWindow Window { get; private set; }
        public bool IsMouseVisible { get; set; }

        internal GraphicsDeviceManager graphics_manager;
        private Form form;

        public Game() {
            Content = new ContentManager();
            Window = new GameWindow(this);
        }

        public void Run() {
            form = new GameForm(this);
            form.ClientSize = new System.Drawing.Size(Window.ClientBounds.Width, Window.ClientBounds.Height);
            Initialize();
            if (!IsMouseVisible)
                Cursor.Hide();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan last = clock.Elapsed;
            Timer timer = new Timer();
            timer.Interval = 1000 / 60;
            timer.Tick += delegate {
                TimeSpan now = clock.Elapsed;
                GameTime game_time = new GameTime(now - last);
                last = now;
                Update(game_time);
                if (form.IsDisposed)
                    return;
                Draw(game_time);
                form.Invalidate();
            };
            timer.Start();
            Application.Run(form);
            timer.Stop();
            UnloadContent();
        }

        public void Exit() {
            if (form != null)
                form.Close();
        }

        /// <summary>
        /// Makes the graphics device at the preferred size, then loads the content.
        /// </summary>
        protected virtual void Initialize() {
            GraphicsDevice = new GraphicsDevice(Window.ClientBounds.Width, Window.ClientBounds.Height);
            LoadContent();
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Shows the back buffer and feeds the pointer and keys to Mouse and Keyboard.
        /// </summary>
        private class GameForm : Form {
            private Game game;

            public GameForm(Game game) {
                this.game = game;
                Text = "erutnevdAtxeT";
                FormBorderStyle = FormBorderStyle.FixedSingle;
                MaximizeBox = false;
                DoubleBuffered = true;
            }

            protected override void OnPaint(PaintEventArgs e) {
                if (game.GraphicsDevice != null)
                    e.Graphics.DrawImageUnscaled(game.GraphicsDevice.back_buffer, 0, 0);
            }

            protected override void OnPaintBackground(PaintEventArgs e) { }

            protected override void OnMouseMove(MouseEventArgs e) {
                Mouse.x = e.X;
                Mouse.y = e.Y;
            }

            protected override void OnMouseDown(MouseEventArgs e) {
                OnMouseMove(e);
                if (e.Button == MouseButtons.Left)
                    Mouse.left = ButtonState.Pressed;
            }

            protected override void OnMouseUp(MouseEventArgs e) {
                OnMouseMove(e);
                if (e.Button == MouseButtons.Left)
                    Mouse.left = ButtonState.Released;
            }

            protected override void OnKeyDown(KeyEventArgs e) {
                Keyboard.held.Add((Keys)e.KeyCode);
            }

            protected override void OnKeyUp(KeyEventArgs e) {
                Keyboard.held.Remove((Keys)e.KeyCode);
            }
        }
    }

    public class GraphicsDeviceManager {
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }

        public GraphicsDeviceManager(Game game) {
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.graphics_manager = this;
        }
    }

    public class GameWindow {
        private Game game;

        internal GameWindow(Game game) {
            this.game = game;
        }

        public Rectangle ClientBounds {
            get {
                Rectangle bounds = new Rectangle();
                bounds.Width = game.graphics_manager.PreferredBackBufferWidth;
                bounds.Height = game.graphics_manager.PreferredBackBufferHeight;
                return bounds;
            }
        }
    }

    /// <summary>
    /// Only ElapsedGameTime is carried here, while the library's GameTime also reports the total
    /// game time.
    /// </summary>
    public class GameTime {
        public TimeSpan ElapsedGameTime { get; private set; }

        public GameTime(TimeSpan elapsed) {
            ElapsedGameTime = elapsed;
        }
    }

    /// <summary>
    /// Vector2 here has just X, Y and Length, with no constructor or operators. The library's
    /// Vector2 has a two-float constructor and arithmetic, so code written against this one has to
    /// set X and Y one at a time.
    /// </summary>
    public struct Vector2 {
        public float X;
        public float Y;

        public float Length() {
            return (float)Math.Sqrt(X * X + Y * Y);
        }
    }

    /// <summary>
    /// Rectangle here is four bare fields with no constructor or Contains, while the library's
    /// Rectangle has both.
    /// </summary>
    public struct Rectangle {
        public int X;
        public int Y;
        public int Width;
        public int Height;
    }

    /// <summary>
    /// Only One is defined here, while the library's PlayerIndex also has Two, Three and Four.
    /// </summary>
    public enum PlayerIndex { One }
}
