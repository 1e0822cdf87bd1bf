/*
 * Holds a text button's label, position, three state textures, font and colours, with the state
 * starting as INVISIBLE. get_texture maps the state to a texture, hit and get_rectangle size the
 * button from the font's measurement of the text, and the private helpers test whether a point
 * lands on an opaque pixel of a texture.
 */
using System.Windows;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace erutnevdAtxeT
{
    class TextButton
    {
        public const int MARGIN = 5;

        public string text;
        public Vector2 xy;

        public Texture2D up_texture;
        public Texture2D hover_texture;
        public Texture2D down_texture;

        public SpriteFont  font;
        public TextButton.State state;
        public double timer;

        public Color color;
        public Color background_color;

        private Rectangle rectangle;

        public enum State
        {
            INVISIBLE,
            DOWN,
            UP,
            JUST_RELEASED,
            HOVER
        }

        public TextButton(string text, Vector2 xy, Texture2D up_texture, Texture2D hover_texture, Texture2D down_texture, SpriteFont font)
        {
            this.text = text;
            this.xy = xy;

            this.up_texture = up_texture;
            this.hover_texture = hover_texture;
            this.down_texture = down_texture;

            this.font = font;
            this.state = State.INVISIBLE;

            this.color = Color.Black;
            this.background_color = Color.White;

            this.rectangle = new Rectangle();
        }

        public Texture2D get_texture()
        {
            switch (state)
            {
                case State.DOWN:
                    return down_texture;
                case State.UP:
                    return up_texture;
                case State.HOVER:
                    return hover_texture;
                // INVISIBLE and JUST_RELEASED fall back to the up texture.
                default:
                    return up_texture;
            }
        }

        private static bool hit_image_alpha(Rectangle rect, Texture2D tex, int x, int y)
        {
            // Scales the point from screen space into texture pixels with integer division; for
            // example, a 100-wide rectangle at X 50 over a 200-wide texture maps x 75 to 50. A
            // zero-sized rectangle makes the division throw.
            return hit_image_alpha(0, 0, tex, (tex.Width * (x - rect.X)) / rect.Width, (tex.Height * (y - rect.Y)) / rect.Height);
        }

        private static bool hit_image_alpha(float tx, float ty, Texture2D tex, int x, int y)
        {
            // Make sure the pixel (x,y) is within the image, need to translate axis
            if (hit_image(tx, ty, tex, x, y))
            {
                // The whole texture is copied into this array on every call, one packed uint per
                // pixel.
                uint[] data = new uint[tex.Width * tex.Height];
                tex.GetData<uint>(data);

                // What data value index does the pixel 
                // correspond to?
                // 2D data translates to a flat array
                if (((x - (int)tx) + (y - (int)ty) * (tex.Width)) < (tex.Width * tex.Height))
                {
                    // Get the color at this pixel     
                    uint pixel = (data[(x - (int)tx) + (y - (int)ty) * (tex.Width)] & 0xFF000000) >> 24;
                    // Confirm the alpha is > 20 out of 255
                    return pixel > 20;
                }
            }
            return false;
        }

        private static bool hit_image( float tx, float ty, Texture2D tex, int x, int y)
        {
            // Both ends are inclusive, so a 10-wide texture at 0 accepts x from 0 through 10.
            return x >= tx && x <= tx + tex.Width && y >= ty && y <= ty + tex.Height;
        }

        public bool hit(int x, int y)
        {
            // Uses the bare text size, so the MARGIN padding added in get_rectangle is not part of
            // the clickable area.
            return x >= xy.X && x <= xy.X + get_width() &&
                    y >= xy.Y && y <= xy.Y + get_height();
        }

        public float get_width()
        {
            return font.MeasureString(text).X; 
        }

        public float get_height()
        {
            return font.MeasureString(text).Y;
        }

        public Rectangle get_rectangle()
        {
            // Pads the text box by MARGIN on every side: text measuring 40 by 12 at (10, 20) gives
            // X 5, Y 15, width 50 and height 22.
            rectangle.X = (int)xy.X - MARGIN;
            rectangle.Y = (int)xy.Y - MARGIN;
            rectangle.Width = (int) get_width() + 2 * MARGIN;
            rectangle.Height = (int) get_height() + 2 * MARGIN;
            return rectangle;
        }
    }
}
