using SilverArcade.SilverSprite.Audio;
using SilverArcade.SilverSprite.Graphics;
using Xunit;

namespace erutnevdAtxeT.Tests {
    public class JobTests {
        [Fact]
        public void start_opens_the_menu_with_the_music_looping() {
            TestGame game = new TestGame(false);
            game.exit_after_first_frame = true;
            game.Run();
            Assert.Equal("MENU", game.state());
            Assert.Equal(Color.BurlyWood, game.get<Color>("background_color"));
            Assert.Equal(new[] { "End a new game", "I never even started (quit)", "Help", "Mute" }, game.visible_labels());
            Assert.True(game.get<SoundEffectInstance>("sei").playing);
        }

        [Fact]
        public void begging_the_child_not_to_do_it_shows_both_endings_of_pulling_away() {
            TestGame game = new TestGame();
            foreach (string label in new[] { "End a new game", "Yeah, but what'd I do before that", "No, I didn't", "No, I didn't",
                    "Yeah, but what'd I do before that", "Yeah, but what'd I do before that", "Yeah, but what'd I do before that" })
                game.click(label);
            Assert.Contains("\"How long will this last?\" you foolishly", game.get<string>("current_text"));
            game.click("No, I didn't");
            Assert.Contains("You enjoyed sleeping children", game.get<string>("current_text"));
        }
    }
}
