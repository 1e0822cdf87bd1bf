// Stand-in for SilverSprite's graphics: draws with System.Drawing into a back buffer that the
// stand-in's window shows.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace SilverArcade.SilverSprite.Graphics {
    public class GraphicsDevice {
        internal Bitmap back_buffer;

        public GraphicsDevice(int width, int height) {
            back_buffer = new Bitmap(width, height);
        }

        public void Clear(Color color) {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(back_buffer))
                g.Clear(color.to_drawing());
        }
    }

    public class SpriteBatch {
        private GraphicsDevice device;
        private System.Drawing.Graphics g;

        public SpriteBatch(GraphicsDevice device) {
            this.device = device;
        }

        /// <summary>
        /// Here a second Begin just replaces the drawing surface, and a Draw without Begin fails on
        /// a null surface. The library's SpriteBatch throws InvalidOperationException for either
        /// misuse.
        /// </summary>
        public void Begin() {
            g = System.Drawing.Graphics.FromImage(device.back_buffer);
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.TextRenderingHint = SpriteFont.hint;
        }

        public void End() {
            g.Dispose();
            g = null;
        }

        public void Draw(Texture2D texture, SilverArcade.SilverSprite.Vector2 position, Color color) {
            draw(texture, (int)position.X, (int)position.Y, texture.Width, texture.Height, color);
        }

        public void Draw(Texture2D texture, SilverArcade.SilverSprite.Rectangle destination, Color color) {
            draw(texture, destination.X, destination.Y, destination.Width, destination.Height, color);
        }

        /// <summary>
        /// Multiplies each pixel of the texture by the colour at its own size, then stretches the
        /// result over the box and blends it over what is there by its alpha.
        /// </summary>
        private void draw(Texture2D texture, int x, int y, int width, int height, Color color) {
            ColorMatrix tint = new ColorMatrix();
            tint.Matrix00 = color.r / 255f;
            tint.Matrix11 = color.g / 255f;
            tint.Matrix22 = color.b / 255f;
            tint.Matrix33 = color.a / 255f;
            using (ImageAttributes attributes = new ImageAttributes())
            using (Bitmap tinted = new Bitmap(texture.Width, texture.Height))
            using (System.Drawing.Graphics tg = System.Drawing.Graphics.FromImage(tinted)) {
                attributes.SetColorMatrix(tint);
                tg.DrawImage(texture.bitmap, new System.Drawing.Rectangle(0, 0, texture.Width, texture.Height), 0, 0, texture.Width, texture.Height, GraphicsUnit.Pixel, attributes);
                g.DrawImage(tinted, new System.Drawing.Rectangle(x, y, width, height));
            }
        }

        public void DrawString(SpriteFont font, string text, SilverArcade.SilverSprite.Vector2 position, Color color) {
            using (SolidBrush brush = new SolidBrush(color.to_drawing()))
                g.DrawString(text, font.font, brush, position.X, position.Y, SpriteFont.format);
        }
    }

    public class Texture2D {
        internal Bitmap bitmap;

        internal Texture2D(Bitmap bitmap) {
            this.bitmap = bitmap;
        }

        public int Width { get { return bitmap.Width; } }
        public int Height { get { return bitmap.Height; } }

        /// <summary>
        /// Copies the pixels row by row, each packed with alpha in the top byte, then blue, green
        /// and red.
        /// </summary>
        public void GetData<T>(T[] data) where T : struct {
            uint[] pixels = new uint[Width * Height];
            for (int y = 0; y < Height; y++) {
                for (int x = 0; x < Width; x++) {
                    System.Drawing.Color c = bitmap.GetPixel(x, y);
                    pixels[x + y * Width] = ((uint)c.A << 24) | ((uint)c.B << 16) | ((uint)c.G << 8) | c.R;
                }
            }
            Buffer.BlockCopy(pixels, 0, data, 0, pixels.Length * 4);
        }
    }

    public class SpriteFont {
        // Measuring and drawing share this layout, so a measured string covers what is drawn.
        internal static readonly StringFormat format = make_format();
        internal const TextRenderingHint hint = TextRenderingHint.AntiAlias;
        private static readonly System.Drawing.Graphics measurer = make_measurer();

        internal Font font;

        internal SpriteFont(string name, float size) {
            font = new Font(name, size);
        }

        /// <summary>
        /// Sizes come from System.Drawing's typographic layout of a system font. They need not
        /// match what the library's SpriteFont measures from its own glyph data, so layout that
        /// fits here may shift with the real fonts.
        /// </summary>
        public SilverArcade.SilverSprite.Vector2 MeasureString(string text) {
            SizeF size = measurer.MeasureString(text, font, int.MaxValue, format);
            SilverArcade.SilverSprite.Vector2 v = new SilverArcade.SilverSprite.Vector2();
            v.X = size.Width;
            v.Y = size.Height;
            return v;
        }

        private static StringFormat make_format() {
            StringFormat f = (StringFormat)StringFormat.GenericTypographic.Clone();
            f.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            return f;
        }

        private static System.Drawing.Graphics make_measurer() {
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
            g.TextRenderingHint = hint;
            return g;
        }
    }

    /// <summary>
    /// Only fifteen named colours are defined here, while the library's Color names the full set of
    /// web colours.
    /// </summary>
    public struct Color {
        internal byte r, g, b, a;

        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }

        public Color(byte r, byte g, byte b, byte a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        internal System.Drawing.Color to_drawing() {
            return System.Drawing.Color.FromArgb(a, r, g, b);
        }

        private static Color named(KnownColor known) {
            System.Drawing.Color c = System.Drawing.Color.FromKnownColor(known);
            return new Color(c.R, c.G, c.B, c.A);
        }

        public static readonly Color Black = named(KnownColor.Black);
        public static readonly Color White = named(KnownColor.White);
        public static readonly Color Red = named(KnownColor.Red);
        public static readonly Color Green = named(KnownColor.Green);
        public static readonly Color Blue = named(KnownColor.Blue);
        public static readonly Color LightBlue = named(KnownColor.LightBlue);
        public static readonly Color Yellow = named(KnownColor.Yellow);
        public static readonly Color Purple = named(KnownColor.Purple);
        public static readonly Color Orange = named(KnownColor.Orange);
        public static readonly Color Pink = named(KnownColor.Pink);
        public static readonly Color Cyan = named(KnownColor.Cyan);
        public static readonly Color Crimson = named(KnownColor.Crimson);
        public static readonly Color BurlyWood = named(KnownColor.BurlyWood);
        public static readonly Color DarkViolet = named(KnownColor.DarkViolet);
        public static readonly Color DarkGreen = named(KnownColor.DarkGreen);
    }
}
