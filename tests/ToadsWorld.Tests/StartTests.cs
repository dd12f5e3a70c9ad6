/*
 * Covers startup and the main menu: the splash and intro timing, the image set and design
 * resolution chosen from the screen size, the menu buttons with their sounds, the frog credits
 * bubble, and keyboard and gamepad focus navigation. The Game constructor options (screen size,
 * touch, keyboard, gamepad) decide which buttons appear and how input arrives.
 */
using CocosSharp;
using Obnelio.ToadsWorld;
using Xunit;

namespace ToadsWorld.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheSplashThenTheMainMenuWithMusic()
        {
            var game = new Game();
            // The splash is visible right after construction, before any time has passed.
            Assert.True(game.Shows("sprite Images/HD/splashscreen.png"));
            game.Run(0.5f);
            // IntroScene appears after 0.5 seconds, and MenuScene only after a further second.
            Assert.Equal("IntroScene", game.SceneName);

            game.Run(1f);
            Assert.Equal("MenuScene", game.SceneName);
            foreach (var name in new[] { "play", "options", "scores", "store", "help" })
            {
                Assert.True(game.Shows($"sprite_text_button_{name}.png"), name);
            }
            // With the default touch setup there is no quit button. It appears only in the
            // keyboard-only test below.
            Assert.False(game.Shows("sprite_text_button_quit.png"));
            Assert.True(game.Shows("button sprite_frog_1.png"));
            Assert.True(game.Shows("sprite sprite_2.png"));
            Assert.Equal("Sounds/frog_tune.mp3", CCAudioEngine.SharedEngine.BackgroundMusic);
        }

        [Fact]
        public void ScreenSizePicksTheImageSetAndDesignResolution()
        {
            // Both 3:2 sizes get a design width of 480, while 1920×1080 gets 568, which matches
            // 320 × 1920 / 1080 ≈ 568.9 rounded down. The height stays 320 in each case.
            foreach (var (width, height, path, design) in new[] { (480, 320, "Images/LD", 480), (960, 640, "Images/HD", 480), (1920, 1080, "Images/XHD", 568) })
            {
                var game = new Game(width: width, height: height);
                Assert.Equal(path, SceneManager.Current.ImagePath);
                Assert.Equal(design, game.Host.GameView.DesignResolution.Width);
                Assert.Equal(320, game.Host.GameView.DesignResolution.Height);
                Assert.True(game.Shows($"sprite {path}/splashscreen.png"));
            }
        }

        [Fact]
        public void MainMenuButtonsOpenTheirScreens()
        {
            var game = Game.AtMainMenu();
            // The store screen returns through its "menu" button, while the other screens use
            // "back".
            foreach (var (button, scene, back) in new[] {
                ("options", "MenuOptionsScene", "back"), ("scores", "MenuHighScoreScene", "back"),
                ("store", "MenuStoreScene", "menu"), ("help", "MenuHelpScene", "back") })
            {
                game.TapButton($"sprite_text_button_{button}.png");
                // Every menu button plays the same click effect.
                Assert.Equal("Sounds/sound_menu_button.wav", CCAudioEngine.SharedEngine.LastEffect);
                Assert.Equal(scene, game.SceneName);
                game.TapButton($"sprite_text_button_{back}.png");
                Assert.Equal("MenuScene", game.SceneName);
            }
        }

        [Fact]
        public void TappingTheFrogTogglesTheCreditsBubble()
        {
            var game = Game.AtMainMenu();
            Assert.False(game.Shows("sprite_ui_credits_bubble.png"));
            // Tapping the frog shows the bubble and swaps it to the sprite_frog_10 button, which
            // is what must be tapped to hide the bubble again.
            game.TapButton("sprite_frog_1.png");
            Assert.True(game.Shows("sprite_ui_credits_bubble.png"));
            Assert.True(game.Shows("button sprite_frog_10.png"));
            game.TapButton("sprite_frog_10.png");
            Assert.False(game.Shows("sprite_ui_credits_bubble.png"));
        }

        [Fact]
        public void KeysMoveTheFocusWithWrapAroundAndEnterActivates()
        {
            var game = Game.AtMainMenu(touch: false, keyboard: true);
            Assert.True(game.Shows("sprite_text_button_quit.png"));
            // Focus starts on play, so Up wraps around to quit and Down wraps back to play.
            game.Key(CCKeys.Up);
            Assert.True(game.Shows("button sprite_ui_button1_pressed.png + sprite_text_button_quit.png"));
            game.Key(CCKeys.Down);
            Assert.True(game.Shows("button sprite_ui_button1_pressed.png + sprite_text_button_play.png"));
            game.Key(CCKeys.Down);
            // One more Down lands on options. Enter activates it, and a short run lets the scene
            // change.
            game.Key(CCKeys.Enter);
            game.Run(0.1f);
            Assert.Equal("MenuOptionsScene", game.SceneName);
        }

        [Fact]
        public void PadDirectionAndAButtonNavigateTheMenu()
        {
            var game = Game.AtMainMenu(touch: false, gamepad: true);
            // On the gamepad, three Down presses on the D-pad land on the scores button, which A
            // then opens.
            game.Host.DPad("Down", true);
            game.Host.DPad("Down", true);
            game.Host.DPad("Down", true);
            game.Host.PadButton("A", true);
            game.Run(0.1f);
            Assert.Equal("MenuHighScoreScene", game.SceneName);
        }
    }
}
