/*
 * Runs a backwards text adventure. The player starts on the story's final screen and steps back
 * through a graph of Node objects, each with one sentence and an optional picture. Each frame,
 * Update reads the mouse and update_buttons turns a release over a pressed button into
 * take_action_on_button. While PLAYING, Update then rebuilds current_text and current_graphic from
 * current_node and its current option. take_action_on_button and switch_state share the button
 * array, game_state, was_playing and current_node, and set_button_locations must run after any
 * label change because positions come from measured widths. Draw only renders what those methods
 * left in the fields.
 */
using System;

using System.Linq;
using System.Windows;
using System.Windows.Input;

using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;
using SilverArcade.SilverSprite.Audio;

namespace erutnevdAtxeT {
    /// <summary>
    /// The framework drives this class: LoadContent and Initialize run once at start, then Update
    /// and Draw run every frame. Every screen (menu, help, play, win) shares the single set of
    /// fields below and is chosen only by game_state and by which buttons are visible.
    /// </summary>
    public class Game2D : Game {

        // Handle positioning and sizing of two button rows.
        private const int MARGIN = 5;
        /// <summary>
        /// Each index constant below names one slot of buttons, so the six values 0 to 5 must stay
        /// distinct and below NUMBER_OF_BUTTONS; take_action_on_button switches on the same values.
        /// </summary>
        private const int NUMBER_OF_BUTTONS = 6;
        private const int END_BUTTON = 0;
        private const int NO_BUTTON = 1;
        private const int BEFORE_BUTTON = 2;
        private const int QUIT_BUTTON = 3;
        private const int HELP_BUTTON = 4;
        private const int MUTE_BUTTON = 5;
        /// <summary>
        /// The END, NO and BEFORE actions copy this into timer, and Update counts timer down by
        /// frame_time seconds, so 50 lasts about fifty seconds of play.
        /// </summary>
        private const double time_out_amount = 50;
        private TextButton[] buttons = new TextButton[NUMBER_OF_BUTTONS];

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        // Variables for datastructure that determines the game.
        private Node end_new_game_node;
        /// <summary>
        /// The node the player stands on. Entering PLAYING from the menu resets it to
        /// end_new_game_node, and the BEFORE action replaces it with its own current option.
        /// </summary>
        private Node current_node;

        // Images.
        private Texture2D clear_pixel;
        private Texture2D white_pixel;
        private Texture2D light_blue_pixel;
        private Texture2D blue_pixel;
        /// <summary>
        /// Picture drawn to the left of the text box. Update sets it from nodes and the help screen
        /// sets help_graphic; when it is null, Draw gives the text box the full width.
        /// </summary>
        private Texture2D current_graphic;
        private Texture2D saved_panda_texture;
        private Texture2D dead_panda_texture;
        private Texture2D wrote_letters_texture;
        private Texture2D depressed_texture;
        private Texture2D panda_in_road_texture;
        private Texture2D green_light_texture;
        private Texture2D red_light_texture;
        private Texture2D held_back_texture;
        private Texture2D got_whipped_texture;
        private Texture2D limo_texture;
        private Texture2D saw_mom_texture;
        private Texture2D located_poacher_texture;
        private Texture2D shot_poacher_texture;
        private Texture2D help_graphic;
        private Vector2 current_graphic_xy;

        // Title logo.
        private SpriteFont logo_font;
        private string logo_text = "erutnevdAtxeT";

        // Text in text box.
        private SpriteFont button_font;
        private string current_text;
        private SilverArcade.SilverSprite.Graphics.Color current_text_color = SilverArcade.SilverSprite.Graphics.Color.Black;

        // Text has position.
        private Vector2 current_text_xy;

        // Logo at the beginning.
        private Vector2 logo_xy;

        // Need to pad the beginning of each button note-narrative option sentence.
        private int prefix_index = 0;
        /// <summary>
        /// Lead-ins drawn in red in front of the sentence after each NO press; prefix_index walks
        /// through them and wraps from 4 back to 0.
        /// </summary>
        private string[] prefixes = new string[] { "Oh, that's right... ", "Right, right, you didn't do that... ", "Okay, I see... ", "Well, then maybe... ", "I'm pretty sure... " };
        /// <summary>
        /// True after END or BEFORE, when the sentence shown is the first one offered at a node and
        /// gets no lead-in; NO sets it false.
        /// </summary>
        private bool first_option;

        // Screen shows all this stuff.
        private Rectangle text_box;
        private Texture2D text_box_texture;
        private SilverArcade.SilverSprite.Graphics.Color background_color = SilverArcade.SilverSprite.Graphics.Color.BurlyWood;
        /// <summary>
        /// On the WINNER screen, Update moves background_color one entry along this array every
        /// frame and wraps from Crimson back to Blue.
        /// </summary>
        private SilverArcade.SilverSprite.Graphics.Color[] crazy_colors = new SilverArcade.SilverSprite.Graphics.Color[] {
            SilverArcade.SilverSprite.Graphics.Color.Blue, SilverArcade.SilverSprite.Graphics.Color.Red, SilverArcade.SilverSprite.Graphics.Color.Green,
            SilverArcade.SilverSprite.Graphics.Color.Yellow, SilverArcade.SilverSprite.Graphics.Color.Purple, SilverArcade.SilverSprite.Graphics.Color.Orange,
            SilverArcade.SilverSprite.Graphics.Color.Pink, SilverArcade.SilverSprite.Graphics.Color.Cyan, SilverArcade.SilverSprite.Graphics.Color.Crimson };
        private int crazy_color_index = 0;

        /// <summary>
        /// Which screen Update and Draw handle. LOSER reuses the menu buttons on a yellow
        /// background.
        /// </summary>
        private enum State { PLAYING, HELP, LOSER, WINNER, MENU };

        // Variables for buttons behaviors.
        private State game_state;
        private SilverArcade.SilverSprite.Audio.SoundEffect music;
        private SilverArcade.SilverSprite.Audio.SoundEffectInstance music_instance;
        private bool is_mute = false;
        /// <summary>
        /// Set on entering PLAYING and cleared on entering MENU. It decides where the Help screen
        /// returns to, and whether PLAYING restarts at end_new_game_node.
        /// </summary>
        private bool was_playing = false;
        /// <summary>
        /// Left mouse button this frame; together with prev_mpressed it marks a click on the one
        /// frame where the button goes from pressed to released.
        /// </summary>
        private bool mpressed;
        private bool prev_mpressed = false;
        private int mx;
        private int my;
        /// <summary>
        /// Seconds taken by the last frame, built from the milliseconds part of ElapsedGameTime;
        /// for example 16 ms gives 0.016.
        /// </summary>
        private double frame_time;
        private double timer;

        public Game2D() {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            int w = 700;
            graphics.PreferredBackBufferWidth = w;
            // With w = 700 the back buffer is 700 by 1400 / 3 = 466 after integer division.
            graphics.PreferredBackBufferHeight = (2 * w) / 3;
        }

        /// <summary>
        /// Runs once per Update after the mouse fields are refreshed. It walks the visible buttons
        /// in index order, sets each one's state and colours from the mouse, and fires the action
        /// for a button released this frame.
        /// </summary>
        private void update_buttons() {
            for (int i = 0; i < NUMBER_OF_BUTTONS; i++) {
                if (TextButton.State.INVISIBLE != buttons[i].state) {
                    // Being under the cursor clears the button's timer, so its highlight colours
                    // are not held over once the cursor leaves.
                    if (buttons[i].hit(mx, my)) {
                        buttons[i].timer = 0;
                        if (mpressed) {
                            buttons[i].state = TextButton.State.DOWN;
                            buttons[i].background_color = SilverArcade.SilverSprite.Graphics.Color.Blue;
                            buttons[i].color = SilverArcade.SilverSprite.Graphics.Color.White;
                        }
                        else if (!mpressed && prev_mpressed) {
                            // A release counts only for a button already DOWN. A release over a
                            // button that was never pressed, or over one made visible earlier in
                            // this loop by a state switch, does nothing.
                            if (TextButton.State.DOWN == buttons[i].state) {
                                buttons[i].state = TextButton.State.JUST_RELEASED;
                            }
                        }
                        else {
                            // The cursor rests over the button with the mouse up; this also moves
                            // a JUST_RELEASED button out of that state on the next pass, so its
                            // action fires only once.
                            buttons[i].state = TextButton.State.HOVER;
                            buttons[i].background_color = SilverArcade.SilverSprite.Graphics.Color.LightBlue;
                            buttons[i].color = SilverArcade.SilverSprite.Graphics.Color.Black;
                        }
                    }
                    else {
                        // Leaving a button sets it to UP at once, but its colours go back to white
                        // on black only after its own timer has run out.
                        buttons[i].state = TextButton.State.UP;
                        if (buttons[i].timer > 0) {
                            buttons[i].timer = buttons[i].timer - frame_time;
                        }
                        else {
                            buttons[i].background_color = SilverArcade.SilverSprite.Graphics.Color.White;
                            buttons[i].color = SilverArcade.SilverSprite.Graphics.Color.Black;
                        }
                    }
                    // The action runs inside the loop. A state switch here has already changed the
                    // buttons with higher indices before the loop reaches them in this same frame.
                    if (buttons[i].state == TextButton.State.JUST_RELEASED) {
                        take_action_on_button(i);
                    }
                }
            }
        }

        /// <summary>
        /// Handles one button click. The index decides what happens, END and HELP also depend on
        /// the current game_state, and QUIT on its own label.
        /// </summary>
        private void take_action_on_button(int i) {
            switch (i) {
                case MUTE_BUTTON:
                    if (is_mute) {
                        music_instance.Play();
                        is_mute = false;
                        buttons[MUTE_BUTTON].text = "Mute";
                        // The two labels differ in width and MUTE is centred horizontally, so the
                        // positions must be recomputed.
                        set_button_locations();
                    } else {
                        music_instance.Pause();
                        is_mute = true;
                        buttons[MUTE_BUTTON].text = "Unmute";
                        set_button_locations();
                    }
                    break;
                case HELP_BUTTON:
                    // Pressed while help is open, the button closes it. The label is restored and
                    // relaid out before the switch, because switch_state does not reset it for
                    // PLAYING.
                    if (State.HELP == game_state) {
                        buttons[HELP_BUTTON].text = "Help";
                        set_button_locations();
                        // If play had started since the last menu, this returns to it with
                        // current_node unchanged.
                        if (was_playing)
                            switch_state(State.PLAYING);
                        else
                            switch_state(State.MENU);
                    }
                    else {
                        switch_state(State.HELP);
                    }
                    break;
                case END_BUTTON:
                    // In MENU this starts play. In any other state where END is visible it leads
                    // back to the menu; this includes WINNER, where the same button reads "New
                    // game...".
                    timer = time_out_amount;
                    if (State.MENU == game_state)
                        switch_state(State.PLAYING);
                    else
                        switch_state(State.MENU);
                    first_option = true;
                    break;
                case NO_BUTTON:
                    timer = time_out_amount;
                    // Only the node's own option changes here and current_node stays. Update reads
                    // the option through get_current_option on the next frame and shows the new
                    // sentence.
                    current_node.get_next();
                    first_option = false;

                    // Cycles 0, 1, 2, 3, 4, 0 over the five lead-ins, so consecutive NO presses
                    // get different openers.
                    prefix_index = (prefix_index + 1) % prefixes.Length;
                    break;
                case BEFORE_BUTTON:
                    timer = time_out_amount;
                    // Steps back one screen: the option being shown becomes the node the player
                    // stands on, and its first offer is shown without a lead-in.
                    current_node = current_node.get_current_option();
                    first_option = true;
                    break;
                case QUIT_BUTTON:
                    // The label tells the two cases apart: MENU and WINNER set it to the quit
                    // text, PLAYING sets it to "End over again (menu)", and HELP keeps whatever
                    // label was there when it opened. C# == on strings compares contents.
                    if ("I never even started (quit)" == buttons[QUIT_BUTTON].text) {
                        Exit();
                    }
                    else {
                        switch_state(State.MENU);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Starts from every button hidden and the default text and background colours. It then
        /// shows and relabels only what the target screen needs, and stores game_state last.
        /// </summary>
        private void switch_state(State new_state) {
            
            // Make all buttons invisible.
            for (int i = 0; i < NUMBER_OF_BUTTONS; i++)
            {
                buttons[i].state = TextButton.State.INVISIBLE;
            }

            current_text_color = SilverArcade.SilverSprite.Graphics.Color.Black;
            background_color = SilverArcade.SilverSprite.Graphics.Color.BurlyWood;

            switch (new_state)
            {
                case State.HELP:
                    buttons[QUIT_BUTTON].state = TextButton.State.UP;
                    buttons[HELP_BUTTON].state = TextButton.State.UP;
                    buttons[MUTE_BUTTON].state = TextButton.State.UP;

                    // Labels are set before set_button_locations because the layout uses each
                    // button's measured width.
                    buttons[HELP_BUTTON].text = "Back to game";
                    set_button_locations();
                    current_text = "This is a backwards text adventure game. When you \"End a new game\", you are presented with the last screen of a text adventure. You're told what happened to you. You can disagree (\"No I " + 
                                       "didn't\") or agree and continue backwards through the narrative (\"Yeah, but what'd I do before that\"). Hold the space bar to refresh your \"foresight\". The goal is to " +
                                       "reach the beginning screen of the text adventure: \"New game...\"";

                    // While help is shown, Update leaves current_text and current_graphic alone,
                    // so this text and picture stay until another state replaces them.
                    current_graphic = help_graphic;
                    current_text_color = SilverArcade.SilverSprite.Graphics.Color.DarkGreen;
                    break;
                case State.MENU:
                    // Show end game button, clear text screen.
                    buttons[END_BUTTON].state = TextButton.State.UP;
                    // Show quit game option.
                    buttons[QUIT_BUTTON].state = TextButton.State.UP;
                    // show help game option.
                    buttons[HELP_BUTTON].state = TextButton.State.UP;
                    buttons[MUTE_BUTTON].state = TextButton.State.UP;

                    // The exact string matters: QUIT_BUTTON's action exits the program only when
                    // the label equals it.
                    buttons[QUIT_BUTTON].text = "I never even started (quit)";
                    buttons[END_BUTTON].text = "End a new game";
                    buttons[HELP_BUTTON].text = "Help";
                    set_button_locations();

                    // The menu draws only the logo, so the previous sentence is cleared.
                    current_text = "";
                    // Clearing this makes the next PLAYING start again from end_new_game_node and
                    // sends Help back to the menu.
                    was_playing = false;
                    break;
                case State.WINNER:
                    // Show end game button, clear text screen.
                    buttons[END_BUTTON].state = TextButton.State.UP;
                    // Show quit game option.
                    buttons[QUIT_BUTTON].state = TextButton.State.UP;
                    // show help game option.
                    buttons[HELP_BUTTON].state = TextButton.State.UP;
                    buttons[MUTE_BUTTON].state = TextButton.State.UP;

                    // Unlike MENU, this leaves current_text and was_playing as they were. The
                    // label says "New game..." but pressing it goes to MENU, because game_state is
                    // WINNER and not MENU.
                    buttons[END_BUTTON].text = "New game...";
                    buttons[QUIT_BUTTON].text = "I never even started (quit)";
                    set_button_locations();
                    break;
                case State.LOSER:
                    // The recursive call shows the menu buttons and briefly stores MENU. The
                    // yellow background is set after it, and game_state becomes LOSER at the end
                    // of this outer call.
                    switch_state(State.MENU);
                    background_color = SilverArcade.SilverSprite.Graphics.Color.Yellow;
                    break;
                case State.PLAYING:
                    // Show no and before buttons.
                    buttons[NO_BUTTON].state = TextButton.State.UP;
                    buttons[BEFORE_BUTTON].state = TextButton.State.UP;
                    buttons[HELP_BUTTON].state = TextButton.State.UP;
                    buttons[MUTE_BUTTON].state = TextButton.State.UP;
                    // Show quit game option.
                    buttons[QUIT_BUTTON].state = TextButton.State.UP;

                    buttons[QUIT_BUTTON].text = "End over again (menu)";
                    // Set after the reset to black above, so play text is drawn in violet while
                    // help text is drawn in dark green.
                    current_text_color = SilverArcade.SilverSprite.Graphics.Color.DarkViolet;
                    set_button_locations();
                    // Returning from Help keeps the player's position; only a fresh start from the
                    // menu begins at the final screen.
                    if (!was_playing)
                        current_node = end_new_game_node;
                    was_playing = true;
                    break;
                default:
                    break;
            }
            
            game_state = new_state;

        }

        /// <summary>
        /// Word-wraps text for DrawString by inserting newlines. Words are added one at a time, and
        /// the current line is closed before any word that would make it wider than the box minus
        /// 20 pixels. Null or empty text gives an empty string.
        /// </summary>
        string parseText(string text, Rectangle bound_box, SpriteFont font) {
            if ("".Equals(text) || null == text)
                return "";
            string newText = string.Empty;
            string appended = string.Empty;

            string[] words = text.Split(' ');
            foreach (string word in words) {
                // For a 480-wide box a line breaks once it would pass 460 pixels. A word wider
                // than the limit still stays whole on its own line, and if it is the first word an
                // empty line comes before it.
                if (font.MeasureString(newText + word).Length() > (bound_box.Width - 20)) {
                    appended += newText + '\n';
                    newText = string.Empty;
                }
                newText += word + ' ';
            }
            // The result keeps a trailing space after the last word.
            return appended + newText;
        }

        /// <summary>
        /// Places END in the centre of the screen and MUTE centred along the top. HELP goes
        /// top-left, QUIT top-right, NO bottom-left and BEFORE bottom-right, each MARGIN from the
        /// edges. For example, a 700-wide client and a 120-wide QUIT give x = 700 - 120 - 5 = 575.
        /// </summary>
        private void set_button_locations() {
            // Set positions now that text has been measured.
            // Full title screen buttons.
            buttons[END_BUTTON].xy.X = Window.ClientBounds.Width / 2 - buttons[END_BUTTON].get_width() / 2;
            buttons[END_BUTTON].xy.Y = Window.ClientBounds.Height / 2 - buttons[END_BUTTON].get_height() / 2;
            buttons[MUTE_BUTTON].xy.X = Window.ClientBounds.Width / 2 - buttons[MUTE_BUTTON].get_width() / 2;
            buttons[MUTE_BUTTON].xy.Y = MARGIN;
            
            // Game play top row.
            buttons[NO_BUTTON].xy.X = MARGIN;
            buttons[NO_BUTTON].xy.Y = Window.ClientBounds.Height - buttons[NO_BUTTON].get_height() - MARGIN;
            buttons[BEFORE_BUTTON].xy.X = Window.ClientBounds.Width - buttons[BEFORE_BUTTON].get_width() - MARGIN;
            buttons[BEFORE_BUTTON].xy.Y = Window.ClientBounds.Height - buttons[BEFORE_BUTTON].get_height() - MARGIN;
            buttons[QUIT_BUTTON].xy.X = Window.ClientBounds.Width - buttons[QUIT_BUTTON].get_width() - MARGIN;
            buttons[QUIT_BUTTON].xy.Y = MARGIN;
            buttons[HELP_BUTTON].xy.X = MARGIN;
            buttons[HELP_BUTTON].xy.Y = MARGIN;
        }

        /// <summary>
        /// Builds the story graph once. It must run after LoadContent because each Node keeps the
        /// texture passed to it. add_available(target, fragment) gives a node an option; Update
        /// then shows the target's text followed by this node's fragment for it, so the graph is
        /// read from effect back to cause.
        /// </summary>
        private void build_game_graph() {
            // End nodes.
            end_new_game_node = new Node(null, null);

            // Nodes.
            Node panda_saved = new Node("You saved a panda", saved_panda_texture);
            Node sees_that_panda_is_dead = new Node("You saw that a panda was dead", dead_panda_texture);
            Node writes_petition_letters = new Node("You wrote many letters to a zoo asking them to free the pandas", wrote_letters_texture);
            Node becomes_depressed = new Node("You became depressed about the state of giant pandas", depressed_texture);
            Node sees_mom = new Node("You saw your mom", saw_mom_texture);
            // A null graphic makes Draw give the text box the full screen width.
            Node wakes_up_sick = new Node("You woke up feeling sick", null);
            Node dream_end = new Node("You woke up feeling great", null);

            // Fill out narrative nodes.
            sees_mom.add_available(sees_mom, ", but you couldn't believe it was her. You rubbed your eyes.");
            sees_mom.add_available(dream_end, ", and heard a gentle knocking on your door. You thought, \"Am I dreaming or do I smell my mother's vegan bacon cooking on the George " +
                                       "Foreman grill?\"");
            sees_mom.add_available(wakes_up_sick, ", and, oh boy, what a nightmare. Or was it a nightmare? You became scared that it wasn't.");
            becomes_depressed.add_available(sees_mom, ", and confronted her with your feelings about the plite of the giant pandas.");
            becomes_depressed.add_available(becomes_depressed, ", so you thought about other things for a while.");
            becomes_depressed.add_available(dream_end, ", but then you remembered that reality was not the same as the dream you'd just had. You recalled that in reality your brain was not super large and" + 
                                       " you didn't have tons of friends and that all the animals were not safe and free.");
            becomes_depressed.add_available(wakes_up_sick, "  because of your disturbing dreams. You tried to forget about the pandas for once. But you couldn't.");
            becomes_depressed.add_available(panda_saved, ", but you knew that this was only one out of many still unsafe.");
            becomes_depressed.add_available(sees_that_panda_is_dead, ", and you didn't even know how it died you just knew that some one had to pay.");
            Node locates_poacher = new Node("You located the nearest panda poacher", located_poacher_texture);
            locates_poacher.add_available(sees_mom, ", and she reminded you that the group of panda poachers were staying at your neighbors. You put on some poacher hunting clothes.");
            locates_poacher.add_available(wakes_up_sick, ", and remembered the group of panda poachers staying at your neighbors. You ran out of the house in a semi-nude fury.");
            locates_poacher.add_available(dream_end, " because you knew where to find the panda poachers. You took your time eating a good breakfast. You did the necessary " +
                                       "streches need to be an excellent panda-poacher poacher.");
            locates_poacher.add_available(locates_poacher, ", but he evaded you once again. You said to yourself, \"Self, try to remember to catch up with the poacher when you finally locate " +
                                       "him again.\"");
            writes_petition_letters.add_available(writes_petition_letters, ", but unfortunately they didn't do any good. However, you remembered that scene in Shawshank Redemption.");
            writes_petition_letters.add_available(becomes_depressed, ". On the street you saw a PETA protest and you got inspired to hate zoos.");
            writes_petition_letters.add_available(locates_poacher, ". He said, \"Yeah, you think I'm bad, you should see what they do to pandas at zoos!\" So you went to a zoo and saw the miserable pandas there.");
            Node shoot_poacher = new Node("You shot the panda poacher in the face", shot_poacher_texture);
            shoot_poacher.add_available(locates_poacher, ", and you grabbed your gun.");
            shoot_poacher.add_available(sees_mom, ", but you were so worked up that you imagined she was a panda poacher. You also imagined the egg she was about to crack (kill in your mind) " +
                                       "was a round panda bear.");
            Node suddenly_sees_panda_on_road = new Node("You suddenly saw a giant panda sprawled like a sunbathing idiot in the middle of the hot, tarry asphalt in your lane only meters in front of you", panda_in_road_texture);
            Node panda_on_road_aftermath = new Node("You held your back where its metal pronged tip had struck your exposed skin", held_back_texture);
            Node whip_aftermath = new Node("You got whipped like butter or cream or egg yolks or the clothing of the woman in the Devo video", got_whipped_texture);
            Node notices_red_light = new Node("You suddenly realized the light was red", red_light_texture);
            Node pulled_away = new Node("You pulled away from the curb", null);
            Node notices_other_car = new Node("You noticed another car pull along side you", null);
            Node steps_out_of_limo = new Node("You stepped out of a limo", limo_texture);
            notices_other_car.add_available(steps_out_of_limo, " and into a bright red car, probably a Ferrari you thought.");
            notices_other_car.add_available(notices_red_light, ". You thought, \"Oh Em Geezus, I almost ran red cause I was driving with my eyes closed.\"");
            whip_aftermath.add_available(notices_other_car, ". And you asked out loud, more to yourself then anyone else, \"When does it end?\"");
            whip_aftermath.add_available(pulled_away, ". You proceeded into dangerous territory.");
            Node begs_child = new Node("You begged your child not to do it", null);
            begs_child.add_available(pulled_away, ". You looked to the back seat and saw you child asleep. \"How long will this last?\" you foolishly and ironically said out loud, waking the child.");
            // Some options are passed as new NodeLink().set_target(...) instead of the node
            // itself. Each such target is also linked directly, with its own fragment.
            begs_child.add_available(new NodeLink().set_target(pulled_away), ". You looked to the back seat and saw you child asleep. You enjoyed sleeping children but also enjoyed children that were awake so you woke up the child.");
            panda_on_road_aftermath.add_available(begs_child, ", but the bastard threw the pewter stegosaurus at you anyway. You winced with pain and the saddness of a disrespected parent");
            panda_on_road_aftermath.add_available(new NodeLink().set_target(begs_child), ", but a child is a child and your child is also a child and that child, your child, bit you with teeth covered in" + 
                                       " adolescent dental braces.");
            panda_on_road_aftermath.add_available(whip_aftermath, " by the driver of another car holding a long leather whip");
            panda_on_road_aftermath.add_available(new NodeLink().set_target(whip_aftermath), " by the driver of another less flashy car with a ten-foot tongue studded with metal piercings.");
            panda_on_road_aftermath.add_available(suddenly_sees_panda_on_road, ", and you thought, \"I hope this is the last damn panda I ever see.\"");
            panda_on_road_aftermath.add_available(new NodeLink().set_target(suddenly_sees_panda_on_road), ", and you thought, \"I hope this is the last damn panda I ever see.\"");
            Node slammed_brakes = new Node("You slammed on your brakes", null);
            Node saw_green_light = new Node("You saw that the light turned green", green_light_texture);
            saw_green_light.add_available(slammed_brakes, " and waited for the light to turn green.");
            saw_green_light.add_available(saw_green_light, " but the cars in front of you were so slow that you couldn't make it through " +
                                       "the intersection. You cried inside, just a little, out of self pity and doubt about your state: swallowed by automobiles");
            pulled_away.add_available(sees_that_panda_is_dead, ". But you thought, \"Oh well, at least this species is no longer Critically Endangered, just Endangered.\"");
            pulled_away.add_available(panda_saved, ". But you thought, \"I'd feel better if at least this species was still Critically Endangered, not just Endangered.\"");
            pulled_away.add_available(steps_out_of_limo, ", and made your way (if you could call doing what you were doing \"making your way\" to your car");
            pulled_away.add_available(new NodeLink().set_target(steps_out_of_limo), ". You thought, \"That was weird. I could have sworn that limo was mine. Oh no, that's right this is my car over here.\"");
            notices_red_light.add_available(panda_on_road_aftermath, " and immediately you wondered if this was the result of your driving or your good looks.");
            notices_red_light.add_available(saw_green_light, ". \"Or was it, still green?\" you thought, \"I wonder if I am color blind.\"");
            notices_red_light.add_available(whip_aftermath, " by your feelings. You condemned your submission to the penal infustructure that is the american highway system and its mind numbing traffic and web of earth consuming roadways.");
            notices_red_light.add_available(pulled_away, " and drove fast down the busy street barely watching for police cars and traffic signals.");
            saw_green_light.add_available(notices_red_light, ". \"Or was it, still red?\" you thought, \"I wonder if I am color blind.\""); 
            slammed_brakes.add_available(begs_child, " and thankfully your child obeyed you. You would have had to issue spankings for an act like throwing your wallet out the window. \"Nobody gives " +
                                      "spankings these days,\" you thought.");
            slammed_brakes.add_available(panda_on_road_aftermath, ". Then you rolled down your window and shouted more obscene remarks at the other driver.");
            slammed_brakes.add_available(saw_green_light, ", but before you could advance hardly a centimeter a police hurried in front of you through the intersection.");
            slammed_brakes.add_available(notices_red_light, ". \"When did that light turn red? I didn't even see it in its yellow, well oficially amber, state,\" you pondered.");
            suddenly_sees_panda_on_road.add_available(slammed_brakes, "! \"More obstacles! When will this end?!\" you rhetorically demanded yourself.");
            suddenly_sees_panda_on_road.add_available(suddenly_sees_panda_on_road, ", and you barely managed to miss it. This time you were alright, but you worried that you " +
                                        "wouldn't be so lucky with the next bear fast approaching.");
            suddenly_sees_panda_on_road.add_available(notices_red_light, ", but you remembered that you were color blind so the red might be green. You took your chances and drove on through.");
            suddenly_sees_panda_on_road.add_available(panda_on_road_aftermath, ". You thought, \"Who does this guy think he is? The bad guy from the chariot scene in Ben Hur?\"");
            suddenly_sees_panda_on_road.add_available(new NodeLink().set_target(panda_on_road_aftermath), ". You thought, \"Who does this guy think he is? The egotistical Swedish champion Borg Guillarson from the " + 
                                        "Disney family feature Iron Will?\"");
            suddenly_sees_panda_on_road.add_available(new NodeLink().set_target(panda_on_road_aftermath), ". You thought, \"Who does this guy think he is? Indiana Jones from Indiana Jones and the Emperor's " + 
                                       "Tomb the computer game based on the three now four movies?\"");
            panda_saved.add_available(writes_petition_letters, ", and it finally paid off. The zoo freed a panda.");
            panda_saved.add_available(shoot_poacher, ", and rushed to aid the panda. You gave it panda-CPR.");
            panda_saved.add_available(suddenly_sees_panda_on_road, ", yet you gracefully swerved your red Ferrari F40 (did it come in any other colors?) around the bear maintaining your speed.");
            sees_that_panda_is_dead.add_available(shoot_poacher, ", but the bullet went through his head and you saw it proceede into the belly of the panda bear.");
            sees_that_panda_is_dead.add_available(writes_petition_letters, ", but this only encouraged the zoos to get more pandas to spite you and the PETA zealots. The PETA people brainwashed you, and you snuck into a zoo and strangle a panda. You thought it was the only way to bring the panda to peace.");
            sees_that_panda_is_dead.add_available(suddenly_sees_panda_on_road, ", but (alas) you had no time to react. You smashed your beautiful car into the panda " + 
                                       "(putting red X's on its eyes and doing untold damage to inner organs).");
            // Only these two options lead out of the starting node. With panda_saved as the option
            // the first screen reads "You saved a panda, and YOU WON THE GAME!!".
            end_new_game_node.add_available(panda_saved, ", and YOU WON THE GAME!!");
            end_new_game_node.add_available(sees_that_panda_is_dead, ", and YOU LOST THE GAME!!");
        }

        protected override void Initialize() {
            // Buttons and graph are built after base.Initialize, which in this XNA-style framework
            // calls LoadContent, because both use fonts and textures loaded there.
            base.Initialize();

            // Create buttons.
            buttons[END_BUTTON] = new TextButton("End a new game", new Vector2(), white_pixel, light_blue_pixel, blue_pixel, button_font);
            buttons[NO_BUTTON] = new TextButton("No, I didn't", new Vector2(), white_pixel, light_blue_pixel, blue_pixel, button_font);
            buttons[BEFORE_BUTTON] = new TextButton("Yeah, but what'd I do before that", new Vector2(), white_pixel, light_blue_pixel, blue_pixel, button_font);
            buttons[QUIT_BUTTON] = new TextButton("I never even started (quit)", new Vector2(), white_pixel, light_blue_pixel, blue_pixel, button_font);
            buttons[HELP_BUTTON] = new TextButton("Help", new Vector2(), white_pixel, light_blue_pixel, blue_pixel, button_font);
            buttons[MUTE_BUTTON] = new TextButton("Mute", new Vector2(), white_pixel, light_blue_pixel, blue_pixel, button_font);
            // Buttons start at an empty Vector2, so they are laid out here once their text can be
            // measured.
            set_button_locations();

            IsMouseVisible = true;
            text_box = new Rectangle();
            current_text_xy = new Vector2();
            current_graphic_xy = new Vector2();
            logo_xy = new Vector2();
            // The graph must exist before play starts, since entering PLAYING reads
            // end_new_game_node.
            build_game_graph();
            // Comes after the buttons are created, because switch_state writes to every slot of
            // the array.
            switch_state(State.MENU);
            // The returned instance is kept so that the Mute button can pause and resume this same
            // playback.
            music_instance = music.Play(1, 0, 0, true);
        }

        protected override void LoadContent() {
            // Asset names below are looked up under the Content root set in the constructor.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            button_font = Content.Load<SpriteFont>("Button");
            logo_font = Content.Load<SpriteFont>("Logo");
            clear_pixel = Content.Load<Texture2D>("images/clear-pixel");
            white_pixel = Content.Load<Texture2D>("images/white-pixel");
            light_blue_pixel = Content.Load<Texture2D>("images/light-blue-pixel");
            blue_pixel = Content.Load<Texture2D>("images/blue-pixel");
            saved_panda_texture = Content.Load<Texture2D>("images/panda");
            dead_panda_texture = Content.Load<Texture2D>("images/panda-xed-out");
            wrote_letters_texture = Content.Load<Texture2D>("images/letter-to-zoo");
            depressed_texture = Content.Load<Texture2D>("images/depressed");
            saw_mom_texture = Content.Load<Texture2D>("images/saw-mom");
            located_poacher_texture = Content.Load<Texture2D>("images/located-poacher");
            help_graphic = Content.Load<Texture2D>("images/help");
            shot_poacher_texture = Content.Load<Texture2D>("images/shot-poacher");
            got_whipped_texture = Content.Load<Texture2D>("images/got-whipped");
            green_light_texture = Content.Load<Texture2D>("images/green-light");
            held_back_texture = Content.Load<Texture2D>("images/held-back");
            limo_texture = Content.Load<Texture2D>("images/limo");
            panda_in_road_texture = Content.Load<Texture2D>("images/panda-in-road");
            red_light_texture = Content.Load<Texture2D>("images/red-light");
            music = Content.Load<SoundEffect>("audio/9-noitulover");
        }

        protected override void UnloadContent() {
        }

        /// <summary>
        /// Each frame it refreshes the mouse and frame time, runs button handling, and then, only
        /// in PLAYING, decides what sentence and picture the play screen shows. In WINNER it only
        /// cycles the background colour.
        /// </summary>
        protected override void Update(GameTime gameTime) {
            // Allows the game to exit.
           if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                Exit();
            // Store useful frame level information.
            frame_time = gameTime.ElapsedGameTime.Milliseconds / 1000.0;
            MouseState ms = Mouse.GetState();
            mx = ms.X;
            my = ms.Y;
            // The old value must be saved before mpressed is overwritten, or update_buttons could
            // never see the pressed-to-released edge.
            prev_mpressed = mpressed;
            mpressed = ms.LeftButton == ButtonState.Pressed;

            if (timer > 0)
                timer -= frame_time;

            // Button actions run before the state switch below, so a state changed by a click is
            // already handled in this same frame.
            update_buttons();
            
            switch (game_state)
            {
                case State.MENU:
                    break;
                case State.WINNER:
                    background_color = crazy_colors[crazy_color_index = (crazy_color_index + 1) % crazy_colors.Length];
                    break;
                case State.LOSER:
                    break;
                case State.HELP:
                    break;
                case State.PLAYING:
                    // When the current node offers no option, play ends on the WINNER screen.
                    Node next_node = current_node.get_current_option();
                    if (null == next_node){
                        switch_state(State.WINNER);
                    }
                    else {
                        // Holding space shows the node the player stands on, in place of the
                        // option in front of it.
                        if (SilverArcade.SilverSprite.Input.Keyboard.GetState().IsKeyDown(Keys.Space)) {
                            // At end_new_game_node the text is null, so a hint replaces the
                            // sentence and the previous picture stays.
                            if (current_node == null || null == current_node.text) {
                                current_text = "Holding space will reveal the action you will do next, but you haven't chosen a future yet...";
                            }
                            else {
                                current_text = current_node.text;
                                current_graphic = current_node.graphic;
                            }
                        }
                        else {
                            // This is the normal display: the option's sentence plus this node's
                            // ending for it. At panda_saved with writes_petition_letters as the
                            // option it reads "You wrote many letters to a zoo asking them to free
                            // the pandas, and it finally paid off. The zoo freed a panda."
                            current_text = next_node.text + current_node.partial_dict[next_node];
                            current_graphic = next_node.graphic;
                        }
                    }
                    break;
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime) {

            // The background colour is whatever switch_state or the WINNER colour cycle last set.
            GraphicsDevice.Clear(background_color);
            base.Draw(gameTime);
            spriteBatch.Begin();
            switch (game_state) {
                case State.MENU:
                    // Draw logo.
                    logo_xy.X = Window.ClientBounds.Width / 2 - logo_font.MeasureString(logo_text).X / 2;
                    logo_xy.Y = MARGIN + buttons[QUIT_BUTTON].get_rectangle().Height;
                    // Draws the logo five times, stacked downward, in black with falling alpha:
                    // 255, 204, 153, 102 and 51.
                    for (int i = 0; i < 5; i++)
                    {
                        spriteBatch.DrawString(logo_font, logo_text, logo_xy, new SilverArcade.SilverSprite.Graphics.Color(0, 0, 0, (byte)(255 * (1 - i / 5.0))));
                        logo_xy.Y += MARGIN + logo_font.MeasureString(logo_text).Y;
                    }
                    break;
                case State.WINNER:
                    break;
                case State.LOSER:
                    break;
                case State.PLAYING:
                // Play and help share one layout: a white text box below the top button row and
                // above the bottom one, with an optional picture to its left.
                case State.HELP:

                    // Starting text box takes up most of screen width.
                    text_box.X = MARGIN;
                    // Put tex box below row of buttons.
                    text_box.Y = MARGIN + buttons[QUIT_BUTTON].get_rectangle().Height;

                    // Position text
                    current_text_xy.X = text_box.X + MARGIN;
                    current_text_xy.Y = text_box.Y + MARGIN;

                    // Size text box. From start of the text box to end of screen minus some padding.
                    text_box.Width = Window.ClientBounds.Width - 2 * MARGIN - text_box.X;
                    // Full height of screen minus padding and button height.
                    text_box.Height = Window.ClientBounds.Height - text_box.Y - MARGIN - buttons[BEFORE_BUTTON].get_rectangle().Height;

                    // Draw image if there is such an image to draw.
                    if (null != current_graphic) {
                        // The box moves right past the picture. With a 200-wide picture in a
                        // 700-wide client, x = 5 + 200 + 5 = 210 and width = 700 - 10 - 210 = 480;
                        // the picture is centred vertically.
                        text_box.X = MARGIN + current_graphic.Width + MARGIN;
                        current_text_xy.X = text_box.X + MARGIN;
                        text_box.Width = Window.ClientBounds.Width - 2 * MARGIN - text_box.X;
                        current_graphic_xy.X = MARGIN;
                        current_graphic_xy.Y = Window.ClientBounds.Height / 2 - current_graphic.Height / 2;
                        spriteBatch.Draw(current_graphic, current_graphic_xy, SilverArcade.SilverSprite.Graphics.Color.White);
                    }

                    // Draw text box.
                    spriteBatch.Draw(white_pixel, text_box, new SilverArcade.SilverSprite.Graphics.Color(255, 255, 255));
                    // The whole sentence, lead-in included, is wrapped and drawn in the text
                    // colour. Wrapping it together keeps line breaks the same as if the lead-in
                    // were part of the text.
                    string text_to_display = parseText((first_option ? "" : prefixes[prefix_index]) + current_text, text_box, button_font);
                    spriteBatch.DrawString(button_font, text_to_display, current_text_xy, current_text_color);
                    string prefix = parseText(first_option ? "" : prefixes[prefix_index], text_box, button_font);
                    // The lead-in alone is drawn again at the same origin in red, covering its
                    // first copy so only the opener shows red.
                    spriteBatch.DrawString(button_font, prefix, current_text_xy, SilverArcade.SilverSprite.Graphics.Color.Red);

                    break;
            }

            // Draw buttons.
            for (int i = 0; i < NUMBER_OF_BUTTONS; i++) {
                if (TextButton.State.INVISIBLE != buttons[i].state) {
                    // Each visible button's background texture fills its rectangle, tinted with
                    // the colour update_buttons chose for its state.
                    spriteBatch.Draw(buttons[i].get_texture(), buttons[i].get_rectangle(), buttons[i].background_color);
                    spriteBatch.DrawString(buttons[i].font, buttons[i].text, buttons[i].xy, buttons[i].color);
                }
            }
            spriteBatch.End();
            
        }
    }
}
