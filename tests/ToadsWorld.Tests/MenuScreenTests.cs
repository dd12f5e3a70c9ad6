/*
 * Drives the options screen the way a player would, by tapping named sprites and labels, pressing
 * hardware keys and dragging slider knobs. It then checks what is drawn and what SettingsManager,
 * ScoreManager, the audio engine and CCUserDefault hold. Each test enters the screen through
 * AtOptions, and most check saved values after leaving with the back button.
 */
using System.Linq;
using CocosSharp;
using Obnelio.ToadsWorld;
using Obnelio.ToadsWorld.Scenes;
using Xunit;

namespace ToadsWorld.Tests
{
    public class MenuScreenTests
    {
        /// <summary>
        /// Fails early if the options tap did not land on the options scene, so a broken menu
        /// surfaces here and not as a confusing later assertion.
        /// </summary>
        private static Game AtOptions(bool keyboard = false)
        {
            var game = Game.AtMainMenu(keyboard: keyboard);
            game.TapButton("sprite_text_button_options.png");
            Assert.Equal("MenuOptionsScene", game.SceneName);
            return game;
        }

        [Fact]
        public void PlayerNameIsTypedOnTheOnScreenKeyboardAndSavedOnBack()
        {
            var game = AtOptions();
            Assert.True(game.Shows("label \"Unnamed\""));
            Assert.False(game.Shows("label \"Q\""));
            game.Tap("sprite sprite_ui_player_textbox.png");
            Assert.True(game.Shows("label \"Q\""));

            // BACK removes the d of "Unnamed", and &123 and ABC come before the digit and the
            // letters. The expected "UnnameQ7 WWW" has twelve characters and keeps only three of
            // the five W taps and no Z. So the name is expected to stop growing at that length.
            game.Tap("label \"BACK\"");
            game.Tap("label \"Q\"");
            game.Tap("label \"&123\"");
            game.Tap("label \"7\"");
            game.Tap("label \"ABC\"");
            game.Tap("label \"SPACE\"");
            for (int i = 0; i < 5; i++) game.Tap("label \"W\"");
            game.Host.Key(CCKeys.Z, true);
            Assert.Equal("UnnameQ7 WWW", ShownPlayerName(game));

            // Tapping the background closes the keyboard, since the Q key is gone. The name must
            // be in SettingsManager once back returns to the main menu.
            game.Tap("sprite sprite_ui_menu_background2.png");
            Assert.False(game.Shows("label \"Q\""));
            game.TapButton("sprite_text_button_back.png");
            Assert.Equal("MenuScene", game.SceneName);
            Assert.Equal("UnnameQ7 WWW", SettingsManager.Current.PlayerName);
        }

        /// <summary>
        /// Takes the first label starting with "Unname", which fits every name typed here because
        /// each starts by deleting the d of "Unnamed". The text between the first pair of quotes is
        /// kept, and trailing underscores are dropped.
        /// </summary>
        private static string ShownPlayerName(Game game) =>
            game.Screen.First(l => l.StartsWith("label \"Unname")).Split('"')[1].TrimEnd('_');

        [Fact]
        public void HardwareKeysTypeIntoTheFocusedNameBox()
        {
            // Down opens the name box's keyboard, and Back and D4 edit the text. The Right, Enter,
            // Up, Enter presses that follow are expected to add exactly one Q.
            var game = AtOptions(keyboard: true);
            game.Key(CCKeys.Down);
            Assert.True(game.Shows("label \"Q\""));
            game.Key(CCKeys.Back);
            game.Key(CCKeys.D4);
            game.Key(CCKeys.Right);
            game.Key(CCKeys.Enter);
            game.Key(CCKeys.Up);
            game.Key(CCKeys.Enter);
            Assert.Equal("Unname4Q", ShownPlayerName(game));
        }

        [Fact]
        public void SlidersSetTheVolumesAndAreSavedOnLeaving()
        {
            var game = AtOptions(keyboard: true);
            var knob = game.Where("sprite sprite_ui_slider_indicator.png");
            // A 1000-unit drag to the left overshoots the track, so the volume is expected at its
            // floor of 0.
            game.Drag(knob, -1000);
            Assert.Equal(0f, CCAudioEngine.SharedEngine.BackgroundMusicVolume);

            // The fourth Right gives exactly 1 after 0.95, so the effects volume is expected to
            // stop at the top of its range.
            game.Key(CCKeys.Down);
            game.Key(CCKeys.Down);
            game.Key(CCKeys.Down);
            game.Key(CCKeys.Right);
            game.Key(CCKeys.Right);
            game.Key(CCKeys.Right);
            Assert.Equal(0.95f, CCAudioEngine.SharedEngine.EffectsVolume, 3);
            game.Key(CCKeys.Right);
            Assert.Equal(1f, CCAudioEngine.SharedEngine.EffectsVolume);

            game.TapButton("sprite_text_button_back.png");
            Assert.Equal("0", CCUserDefault.SharedUserDefault.GetStringForKey("BackgroundVolume", null));
            Assert.Equal("1", CCUserDefault.SharedUserDefault.GetStringForKey("FxVolume", null));
        }

        [Fact]
        public void ResetAsksFirstThenResetsSettingsScoresAndAchievements()
        {
            var game = AtOptions();
            game.Tap("sprite sprite_ui_player_textbox.png");
            game.Tap("label \"Q\"");
            game.Tap("sprite sprite_ui_menu_background2.png");
            SettingsManager.Current.PlayerName = "Kermit";
            ScoreManager.Current.SaveScore(new Obnelio.ToadsWorld.Score.Score { PlayerName = "Kermit", Level = 2, ScoreValue = 900 });
            ScoreManager.Current.SaveAchievements("kAchievementKey12");

            game.TapButton("sprite_text_button_reset.png");
            Assert.True(game.Shows("dialog \"Reset Game\""));
            Assert.True(game.Host.PressDialogButton("No"));
            Assert.Single(ScoreManager.Current.GetScores());
            Assert.Equal("Kermit", SettingsManager.Current.PlayerName);

            // The knob's position, read before the drag, must match after the reset, so the slider
            // is expected back where it started.
            var knob = game.Where("sprite sprite_ui_slider_indicator.png");
            game.Drag(knob, -1000);
            game.TapButton("sprite_text_button_reset.png");
            Assert.True(game.Host.PressDialogButton("Yes"));
            Assert.Empty(ScoreManager.Current.GetScores());
            Assert.Empty(ScoreManager.Current.GetUnlockedAchievements());
            Assert.False(SceneManager.Current.GetScore().GetAchievements().IsAchievementUnlocked("kAchievementKey12"));
            Assert.Equal("Unnamed", SettingsManager.Current.PlayerName);
            Assert.Equal(0.8f, SettingsManager.Current.BackgroundVolume);
            Assert.Equal(knob.X, game.Where("sprite sprite_ui_slider_indicator.png").X);
            game.TapButton("sprite_text_button_back.png");
            Assert.Equal("Unnamed", CCUserDefault.SharedUserDefault.GetStringForKey("PlayerName", null));
        }

        [Fact]
        public void SyncToggleConnectsAndDisconnectsTheGameService()
        {
            var game = AtOptions();
            // The toggle is saved as "True" at once, without leaving the screen. Turning it off
            // makes the same submission return false.
            game.TapButton("sprite_button_switch_off.png");
            Assert.True(game.Shows("button sprite_button_switch_on.png"));
            Assert.True(SettingsManager.Current.SyncScoresOnline);
            Assert.Equal("True", CCUserDefault.SharedUserDefault.GetStringForKey("SyncScoresOnline", null));
            Assert.True(SceneManager.Current.GameService.SubmitOverallScore(10));

            game.TapButton("sprite_button_switch_on.png");
            Assert.False(SettingsManager.Current.SyncScoresOnline);
            Assert.False(SceneManager.Current.GameService.SubmitOverallScore(10));
        }
    }
}
