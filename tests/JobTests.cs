/*
 * Plays the game through the same input a player gives. Each test sets the pointer and keys in
 * Mouse and Keyboard, advances Game2D one frame at a time through TestGame, and reads the result
 * back from Game2D's private fields by name. A click is a press frame followed by a release frame,
 * so every change asserted after click has had both frames to happen. Mouse and Keyboard are
 * static and shared, so each TestGame constructor first parks the pointer off screen, releases the
 * button and clears the keys, and the tests run one at a time. Two tests instead call Run, which
 * opens a real window and plays a queued script, one step per Update, until the queue empties and
 * the game exits.
 */
using System;
using System.Collections.Generic;
using SilverArcade.SilverSprite.Audio;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;
using Xunit;

namespace erutnevdAtxeT.Tests {
    /// <summary>
    /// One test for each job in shared/JOBS.md, played through Game2D as a player plays it.
    /// </summary>
    public class JobTests {
        /// <summary>
        /// Labels and story lines are matched exactly against TextButton.text and current_text, so
        /// any change of wording in Game2D must be made here too.
        /// </summary>
        const string END = "End a new game";
        const string NO = "No, I didn't";
        const string YEAH = "Yeah, but what'd I do before that";
        const string MENU = "End over again (menu)";
        const string QUIT = "I never even started (quit)";
        const string WON = "You saved a panda, and YOU WON THE GAME!!";

        [Fact]
        public void start_opens_the_menu_with_the_music_looping() {
            TestGame game = new TestGame(false);
            // With initialize false, Run does the Initialize. The first tick runs this empty step
            // plus one Update and Draw. The second tick finds the queue empty and exits, so the
            // assertions see the game after exactly one frame.
            game.script = new Queue<Action>(new Action[] { () => { } });
            game.Run();
            Assert.Equal("MENU", game.state());
            Assert.Equal(Color.BurlyWood, game.get<Color>("background_color"));
            Assert.Equal(new[] { END, QUIT, "Help", "Mute" }, game.visible_labels());
            // playing is the flag that Play sets and Pause clears, so this shows Play ran on the
            // music and no Pause followed.
            Assert.True(game.get<SoundEffectInstance>("music_instance").playing);
        }

        [Fact]
        public void buttons_answer_the_pointer() {
            TestGame game = new TestGame();
            TextButton help = game.button("Help");
            // xy is the top-left of the label text, and hit counts the text only, so two pixels in
            // lands on the button without touching its margin.
            Mouse.x = (int)help.xy.X + 2;
            Mouse.y = (int)help.xy.Y + 2;
            game.frame();
            Assert.Equal(Color.LightBlue, help.background_color);
            // The press is read on the next frame, which turns the hovered button blue with white
            // text.
            Mouse.left = ButtonState.Pressed;
            game.frame();
            Assert.Equal(Color.Blue, help.background_color);
            Assert.Equal(Color.White, help.color);
            // Dragging to 350,400 with the button still held returns Help to UP with its resting
            // colours, so leaving a button during a press drops its pressed look.
            Mouse.x = 350;
            Mouse.y = 400;
            game.frame();
            Assert.Equal(TextButton.State.UP, help.state);
            Assert.Equal(Color.White, help.background_color);
            Assert.Equal(Color.Black, help.color);
            game.click("Help");
            Assert.Equal("HELP", game.state());
        }

        [Fact]
        public void end_a_new_game_shows_the_end_of_the_story() {
            TestGame game = new TestGame();
            game.click(END);
            Assert.Equal("PLAYING", game.state());
            // The lead-in from prefixes is not part of current_text, which here equals the story
            // line exactly.
            Assert.Equal(WON, game.text());
            Assert.Equal(Color.DarkViolet, game.get<Color>("current_text_color"));
            // Assert.Same checks that the very texture object loaded into saved_panda_texture is
            // the one drawn, not an equal copy.
            Assert.Same(game.get<Texture2D>("saved_panda_texture"), game.get<Texture2D>("current_graphic"));
            // END and QUIT, shown on the menu, no longer appear, since visible_labels leaves out
            // every INVISIBLE button.
            Assert.Equal(new[] { NO, YEAH, MENU, "Help", "Mute" }, game.visible_labels());
        }

        [Fact]
        public void no_shows_the_next_option_with_a_new_lead_in_and_wraps() {
            TestGame game = new TestGame();
            game.click(END);
            game.click(NO);
            Assert.Equal("You saw that a panda was dead, and YOU LOST THE GAME!!", game.text());
            // first_option is false once No has moved past the first option of the event.
            Assert.False(game.get<bool>("first_option"));
            Assert.Equal("Right, right, you didn't do that... ", game.get<string[]>("prefixes")[game.get<int>("prefix_index")]);
            // This event offers two options: one No moves to the losing line and a second No wraps
            // back to WON, each time with a different lead-in from prefixes.
            game.click(NO);
            Assert.Equal(WON, game.text());
            Assert.Equal("Okay, I see... ", game.get<string[]>("prefixes")[game.get<int>("prefix_index")]);
        }

        [Fact]
        public void yeah_makes_the_shown_event_current_and_shows_its_first_option() {
            TestGame game = new TestGame();
            game.click(END);
            game.click(NO);
            // Yeah on the losing line makes that line's event current, so the next text is that
            // event's first option and first_option is true again.
            game.click(YEAH);
            Assert.StartsWith("You shot the panda poacher in the face, but the bullet", game.text());
            Assert.True(game.get<bool>("first_option"));
        }

        [Fact]
        public void holding_space_shows_the_current_event() {
            TestGame game = new TestGame();
            game.click(END);
            // Space is read in Update, so each change to held needs a frame before the text
            // changes. Before any Yeah there is no chosen event, so the placeholder line shows.
            Keyboard.held.Add(Keys.Space);
            game.frame();
            Assert.Equal("Holding space will reveal the action you will do next, but you haven't chosen a future yet...", game.text());
            // Keys are cleared before the click so that its two frames show options, not the
            // held-space view.
            Keyboard.held.Clear();
            game.click(YEAH);
            Keyboard.held.Add(Keys.Space);
            game.frame();
            Assert.Equal("You saved a panda", game.text());
            Assert.Same(game.get<Texture2D>("saved_panda_texture"), game.get<Texture2D>("current_graphic"));
            // Releasing space and running a frame brings back the current event's option line.
            Keyboard.held.Clear();
            game.frame();
            Assert.StartsWith("You wrote many letters", game.text());
        }

        [Fact]
        public void reaching_an_event_with_nothing_before_it_wins() {
            TestGame game = new TestGame();
            // These seven answers walk back to the event that has nothing before it, and one more
            // Yeah on it gives WINNER.
            foreach (string label in new[] { END, YEAH, YEAH, NO, YEAH, YEAH, NO })
                game.click(label);
            Assert.StartsWith("You woke up feeling great", game.text());
            game.click(YEAH);
            Assert.Equal("WINNER", game.state());
            HashSet<Color> seen = new HashSet<Color>();
            // Nine 16 ms frames must show every colour of crazy_colors and no other, so the colour
            // cycle has to visit them all within that time.
            for (int i = 0; i < 9; i++) {
                game.frame();
                seen.Add(game.get<Color>("background_color"));
            }
            Assert.Equal(new HashSet<Color>(game.get<Color[]>("crazy_colors")), seen);
            // From the winning screen, the New game button returns to MENU.
            game.click("New game...");
            Assert.Equal("MENU", game.state());
        }

        [Fact]
        public void help_shows_the_help_text_and_goes_back_where_it_came_from() {
            TestGame game = new TestGame();
            // Help returns to wherever it was opened. From MENU, Back to game goes to MENU; from
            // PLAYING, after END and YEAH, it goes to PLAYING with the story line it left.
            game.click("Help");
            Assert.StartsWith("This is a backwards text adventure game.", game.text());
            Assert.Equal(Color.DarkGreen, game.get<Color>("current_text_color"));
            Assert.Same(game.get<Texture2D>("help_graphic"), game.get<Texture2D>("current_graphic"));
            game.click("Back to game");
            Assert.Equal("MENU", game.state());
            game.click(END);
            game.click(YEAH);
            game.click("Help");
            Assert.Equal("HELP", game.state());
            game.click("Back to game");
            Assert.Equal("PLAYING", game.state());
            Assert.StartsWith("You wrote many letters", game.text());
            // button gives null if no button reads Help, and .text would then throw, so this
            // checks that the Help button took its label back.
            Assert.Equal("Help", game.button("Help").text);
        }

        [Fact]
        public void mute_pauses_the_music_and_unmute_resumes_it() {
            TestGame game = new TestGame();
            game.click("Mute");
            // The Mute button itself is relabelled Unmute rather than replaced, since the same
            // object reads Mute again after unmuting.
            TextButton mute = game.button("Unmute");
            Assert.False(game.get<SoundEffectInstance>("music_instance").playing);
            // The relabelled button is recentred on x = 350: for a label 80 pixels wide, X becomes
            // 350 - 40 = 310.
            Assert.Equal(350 - mute.get_width() / 2, mute.xy.X);
            game.click("Unmute");
            Assert.True(game.get<SoundEffectInstance>("music_instance").playing);
            Assert.Equal("Mute", mute.text);
        }

        [Fact]
        public void end_over_again_goes_to_the_menu_and_quit_ends_the_program() {
            TestGame game = new TestGame();
            game.click(END);
            game.click(MENU);
            Assert.Equal("MENU", game.state());
            TestGame run = new TestGame(false);
            // Tick one does nothing, tick two points at QUIT and presses, and tick three releases,
            // so Game2D's Update fires Quit and exits with one no-op step still queued. Had Quit
            // not exited, tick four would take that step and the count would be zero.
            run.script = new Queue<Action>(new Action[] { () => { }, () => run.press(QUIT), () => Mouse.left = ButtonState.Released, () => { } });
            run.Run();
            Assert.Single(run.script);
        }

        [Fact]
        public void begging_the_child_not_to_do_it_shows_both_endings_of_pulling_away() {
            TestGame game = new TestGame();
            // This path reaches the begging event, whose current option quotes the question, and
            // No moves to the other ending.
            foreach (string label in new[] { END, YEAH, NO, NO, YEAH, YEAH, YEAH })
                game.click(label);
            Assert.Contains("\"How long will this last?\" you foolishly", game.text());
            game.click(NO);
            Assert.Contains("You enjoyed sleeping children", game.text());
        }
    }
}
