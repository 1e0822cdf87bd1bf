/*
 * Checks the building blocks the job tests lean on: the option cursor of Node and NodeLink, the
 * word wrapping of Game2D's private parseText, and TextButton's hit area, outer rectangle, texture
 * choice and press handling. The Node and NodeLink tests build small graphs directly, passing null
 * as the second argument. The others take the game from TestGame, which has already run Initialize
 * and one frame. parseText is reached by reflection, so renaming it or changing its parameters
 * breaks that test at run time rather than at compile time.
 */
using System.Reflection;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;
using Xunit;

namespace erutnevdAtxeT.Tests {
    /// <summary>
    /// The rules the jobs rest on.
    /// </summary>
    public class RuleTests {
        [Fact]
        public void node_get_current_option_stays_and_get_next_moves_and_wraps() {
            Node a = new Node("a", null), b = new Node("b", null), n = new Node("n", null);
            // add_available returns the node it was called on, so calls chain, and options keep
            // the order they were added in, a before b.
            Assert.Same(n, n.add_available(a, "1").add_available(b, "2"));
            // get_current_option reads the cursor without moving it. get_next advances first and
            // then returns, wrapping from the last option back to the first: with the cursor at a,
            // next gives b, and next again gives a.
            Assert.Same(a, n.get_current_option());
            Assert.Same(a, n.get_current_option());
            Assert.Same(b, n.get_next());
            Assert.Same(b, n.get_current_option());
            Assert.Same(a, n.get_next());
        }

        [Fact]
        public void node_without_options_gives_null() {
            // With no options, both calls give null rather than throwing.
            Node n = new Node("n", null);
            Assert.Null(n.get_current_option());
            Assert.Null(n.get_next());
        }

        [Fact]
        public void node_link_shares_its_targets_options_but_keeps_its_own_cursor() {
            Node target = new Node("t", null), a = new Node("a", null), b = new Node("b", null);
            target.add_available(a, "1");
            Node link = new NodeLink().set_target(target);
            // b is added after the link is set, yet the link sees it, so the link reads the
            // target's option list rather than a copy made at set_target.
            target.add_available(b, "2");
            // The link takes its text from the target.
            Assert.Equal("t", link.text);
            Assert.Same(a, link.get_current_option());
            // partial_dict maps each option node to the label it was added with.
            Assert.Equal("1", link.partial_dict[a]);
            Assert.Same(b, link.get_next());
            Assert.Equal("2", link.partial_dict[b]);
            // The link's get_next moved only its own cursor, so the target still stands at a.
            Assert.Same(a, target.get_current_option());
        }

        [Fact]
        public void parse_text_breaks_before_the_word_that_overflows() {
            TestGame game = new TestGame();
            SpriteFont font = game.get<SpriteFont>("button_font");
            // Because it is looked up by name and binding flags, parseText must stay a private
            // instance method taking text, box and font in that order.
            MethodInfo parse = typeof(Game2D).GetMethod("parseText", BindingFlags.NonPublic | BindingFlags.Instance);
            Rectangle box = new Rectangle();
            // The box is 21 pixels wider than "aaa bbb", which the expected output shows is room
            // for both words with their trailing spaces but not for ccc too. Every word keeps a
            // trailing space, and the newline goes before the word that would overflow.
            box.Width = (int)font.MeasureString("aaa bbb").Length() + 21;
            Assert.Equal("aaa bbb \nccc ", parse.Invoke(game, new object[] { "aaa bbb ccc", box, font }));
            // Null and empty text both give the empty string.
            Assert.Equal("", parse.Invoke(game, new object[] { null, box, font }));
            Assert.Equal("", parse.Invoke(game, new object[] { "", box, font }));
        }

        [Fact]
        public void text_button_hits_its_text_only_and_its_rectangle_adds_the_margin() {
            TextButton button = new TestGame().button("End a new game");
            Rectangle r = button.get_rectangle();
            // get_rectangle grows the text bounds by MARGIN on every side: were MARGIN 4, text at
            // x 100 would give a rectangle from x 96 that is 8 pixels wider.
            Assert.Equal((int)button.xy.X - TextButton.MARGIN, r.X);
            Assert.Equal((int)button.xy.Y - TextButton.MARGIN, r.Y);
            Assert.Equal((int)button.get_width() + 2 * TextButton.MARGIN, r.Width);
            Assert.Equal((int)button.get_height() + 2 * TextButton.MARGIN, r.Height);
            // hit uses the text bounds only, so a point one pixel inside the rectangle but left of
            // or above the text misses. The two misses below need MARGIN to be at least 2.
            Assert.True(button.hit((int)button.xy.X + 1, (int)button.xy.Y + 1));
            Assert.False(button.hit(r.X + 1, (int)button.xy.Y + 1));
            Assert.False(button.hit((int)button.xy.X + 1, r.Y + 1));
        }

        [Fact]
        public void text_button_texture_follows_its_state() {
            TextButton button = new TestGame().button("Help");
            // DOWN and HOVER each pick their own texture, and every other state, including
            // INVISIBLE and JUST_RELEASED, falls back to up_texture.
            button.state = TextButton.State.DOWN;
            Assert.Same(button.down_texture, button.get_texture());
            button.state = TextButton.State.HOVER;
            Assert.Same(button.hover_texture, button.get_texture());
            foreach (TextButton.State state in new[] { TextButton.State.UP, TextButton.State.INVISIBLE, TextButton.State.JUST_RELEASED }) {
                button.state = state;
                Assert.Same(button.up_texture, button.get_texture());
            }
        }

        [Fact]
        public void a_press_that_starts_off_a_button_fires_nothing_when_released_over_it() {
            TestGame game = new TestGame();
            Mouse.x = 350;
            Mouse.y = 400;
            // The press starts at 350,400, off the Help button, and one frame records it there.
            Mouse.left = ButtonState.Pressed;
            game.frame();
            TextButton help = game.button("Help");
            Mouse.x = (int)help.xy.X + 2;
            Mouse.y = (int)help.xy.Y + 2;
            // Releasing over Help after the pointer moved onto it leaves the game at MENU, because
            // a release only fires the button the press began on.
            Mouse.left = ButtonState.Released;
            game.frame();
            Assert.Equal("MENU", game.state());
        }
    }
}
