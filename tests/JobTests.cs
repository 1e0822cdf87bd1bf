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
    }
}
