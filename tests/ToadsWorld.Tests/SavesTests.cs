/*
 * Checks that settings, scores and achievements survive a restart, where Game.AtMainMenu is
 * started again on the first game's DataFolder. It also checks the encrypted level package flag,
 * how reset interacts with that package, and online sync. Sync is observed through GamesClass,
 * which records submitted leaderboard scores and unlocked achievements, and through the dialogs
 * the host shows.
 */
using System.Linq;
using Android.Gms.Games;
using CocosSharp;
using Obnelio.ToadsWorld;
using Xunit;

namespace ToadsWorld.Tests
{
    public class SavesTests
    {
        /// <summary>
        /// Builds a score for a fixed player name, on level 3 unless told otherwise.
        /// </summary>
        private static Obnelio.ToadsWorld.Score.Score NewScore(int value, int level = 3) =>
            new Obnelio.ToadsWorld.Score.Score { PlayerName = "Kermit", Level = level, ScoreValue = value };

        [Fact]
        public void SettingsSurviveARestart()
        {
            // The steps rename the player to "UnnameX", drag music volume to 0 and switch sync on.
            // They then close the keyboard, switch the input control and bind J for jump with
            // Down, Down, Enter. Leaving through back saves everything before the restart.
            var game = Game.AtMainMenu(keyboard: true);
            game.TapButton("sprite_text_button_options.png");
            game.Tap("sprite sprite_ui_player_textbox.png");
            game.Tap("label \"BACK\"");
            game.Tap("label \"X\"");
            var knob = game.Where("sprite sprite_ui_slider_indicator.png");
            game.Drag(knob, -1000);
            game.TapButton("sprite_button_switch_off.png");
            game.Tap("sprite sprite_ui_menu_background2.png");
            game.TapButton("sprite_text_button_input.png");
            game.TapButton("sprite_button_switch_off.png");
            game.Key(CCKeys.Down);
            game.Key(CCKeys.Down);
            game.Key(CCKeys.Enter);
            game.Key(CCKeys.J);
            game.TapButton("sprite_text_button_back.png");

            // Reusing the first game's data folder is what makes this a restart and not a fresh
            // install.
            var next = Game.AtMainMenu(game.DataFolder, keyboard: true);
            var settings = SettingsManager.Current;
            Assert.Equal("UnnameX", settings.PlayerName);
            Assert.Equal(0f, settings.BackgroundVolume);
            Assert.Equal(0f, CCAudioEngine.SharedEngine.BackgroundMusicVolume);
            Assert.True(settings.SyncScoresOnline);
            Assert.True(settings.UserControlSwitched);
            Assert.Equal(CCKeys.J, settings.KeyboardKeyJump);
            next.TapButton("sprite_text_button_options.png");
            Assert.True(next.Shows("label \"UnnameX\""));
            Assert.True(next.Shows("button sprite_button_switch_on.png"));
        }

        [Fact]
        public void ScoresLevelScoresAndAchievementsSurviveARestart()
        {
            var game = Game.AtMainMenu();
            ScoreManager.Current.SaveScore(NewScore(4200));
            ScoreManager.Current.SaveLevelScore(NewScore(4200));
            foreach (var key in new[] { "kAchievementKey12", "kAchievementKey21", "kAchievementKey28", "kAchievementKey19" })
            {
                ScoreManager.Current.SaveAchievements(key);
            }

            var next = Game.AtMainMenu(game.DataFolder);
            Assert.Equal(4200, ScoreManager.Current.GetLevelScores().Single(s => s.Level == 3).Score);
            next.TapButton("sprite_text_button_scores.png");
            Assert.True(next.Shows("label \"Kermit\""));
            Assert.True(next.Shows("label \"4200\""));
            next.TapButton("sprite_text_button_goals.png");
            // A saved achievement shows on the goals screen as a checked checkbox.
            Assert.True(next.Shows("sprite sprite_text_menu_goals_stage2.png"));
            Assert.True(next.Shows("sprite sprite_ui_checkbox_checked.png"));
        }

        [Fact]
        public void TheLevelPackageFlagIsKeptEncryptedAndABadValueLeavesItNotOwned()
        {
            // With the package owned, the stored flag must not contain "True" in plain text, yet
            // it must still read back as owned after a restart.
            var owner = Game.AtMainMenu(ownLevelPackage: true);
            Assert.True(SettingsManager.Current.IsLevelPackage1Active);
            string saved = CCUserDefault.SharedUserDefault.GetStringForKey("LevelPackage1Active", null);
            Assert.DoesNotContain("True", saved);
            Game.AtMainMenu(owner.DataFolder);
            Assert.True(SettingsManager.Current.IsLevelPackage1Active);

            // Without ownership, none of these stored values may turn the flag on: plain "False",
            // plain "True", or the real encrypted value missing its first four characters. Each
            // value is written before Run, so startup finds it stored.
            foreach (var value in new[] { "False", "True", saved.Substring(4) })
            {
                var game = new Game();
                CCUserDefault.SharedUserDefault.SetStringForKey("LevelPackage1Active", value);
                game.Run(1.5f);
                Assert.False(SettingsManager.Current.IsLevelPackage1Active);
            }

            // Ownership wins over a stored "False".
            var later = new Game(ownLevelPackage: true);
            CCUserDefault.SharedUserDefault.SetStringForKey("LevelPackage1Active", "False");
            later.Run(1.5f);
            Assert.True(SettingsManager.Current.IsLevelPackage1Active);
        }

        [Fact]
        public void ResetClearsScoresAndSettingsForGoodButKeepsThePackage()
        {
            var game = Game.AtMainMenu(ownLevelPackage: true);
            ScoreManager.Current.SaveScore(NewScore(100));
            ScoreManager.Current.SaveAchievements("kAchievementKey12");
            game.TapButton("sprite_text_button_options.png");
            game.TapButton("sprite_button_switch_off.png");
            // Confirming reset with sync on must, after a restart, leave no scores or achievements
            // and sync off. The owned package stays active.
            game.TapButton("sprite_text_button_reset.png");
            game.Host.PressDialogButton("Yes");

            var next = Game.AtMainMenu(game.DataFolder);
            Assert.Empty(ScoreManager.Current.GetScores());
            Assert.Empty(ScoreManager.Current.GetUnlockedAchievements());
            Assert.False(SettingsManager.Current.SyncScoresOnline);
            Assert.True(SettingsManager.Current.IsLevelPackage1Active);
            next.TapButton("sprite_text_button_scores.png");
            Assert.True(next.Shows("label \"Play a game first!\""));
        }

        [Fact]
        public void SyncUploadsOfflineDataThenLaterScoresAtOnce()
        {
            var game = Game.AtMainMenu();
            ScoreManager.Current.SaveScore(NewScore(700));
            ScoreManager.Current.SaveScore(NewScore(300));
            ScoreManager.Current.SaveLevelScore(NewScore(700));
            ScoreManager.Current.SaveAchievements("kAchievementKey12");
            // Nothing is submitted while sync is off; scores only pile up offline.
            Assert.Empty(GamesClass.Leaderboards.Submitted);

            game.TapButton("sprite_text_button_options.png");
            game.TapButton("sprite_button_switch_off.png");
            // Turning sync on uploads the offline data and counts each kind in the dialog. The
            // overall scores 700 and 300 go first, then the level score 700. Every stored score
            // must then be marked uploaded.
            Assert.True(game.Shows("dialog \"Google Play Games\": Uploaded 2 overall high score, 1 level high score and 1 achievement from games played offline [OK]"));
            Assert.Equal(new long[] { 700, 300, 700 }, GamesClass.Leaderboards.Submitted.Select(s => s.Score));
            Assert.Equal(new[] { "<achievement-id-12>" }, GamesClass.Achievements.Unlocked);
            Assert.True(ScoreManager.Current.GetScores().All(s => s.IsUploaded));
            game.Host.PressDialogButton("OK");

            // With sync on, a new score is submitted and marked uploaded straight away.
            ScoreManager.Current.SaveScore(NewScore(900));
            Assert.Equal(900, GamesClass.Leaderboards.Submitted.Last().Score);
            Assert.True(ScoreManager.Current.GetScores().Last().IsUploaded);
            game.TapButton("sprite_text_button_back.png");

            // Once the host stops, the service refuses submissions.
            game.Host.Stop();
            Assert.False(SceneManager.Current.GameService.SubmitOverallScore(1));

            var next = Game.AtMainMenu(game.DataFolder);
            // After the restart the saved sync setting reconnects within a second of run time. No
            // dialog appears, because nothing is left to upload.
            Assert.True(next.RunUntil(() => SceneManager.Current.GameService.SubmitOverallScore(1), 1f));
            Assert.Empty(next.Host.Dialogs);
        }

        /// <summary>
        /// Opens options and turns sync on while signed out, which must ask for sign-in first.
        /// </summary>
        private static void SignInAsked(Game game)
        {
            game.TapButton("sprite_text_button_options.png");
            game.TapButton("sprite_button_switch_off.png");
            Assert.True(game.Shows("dialog \"Google Play Games\": Sign in to Google Play Games [Sign in] [Cancel]"));
        }

        [Fact]
        public void ASignInResultOfOkUploadsTheOfflineDataAndNamesWhatWasSent()
        {
            // The upload message names only the kinds that were sent. One score alone mentions
            // only an overall high score, and a level score plus an achievement leave out overall
            // scores.
            foreach (var (scores, levels, achievements, message) in new[] {
                (1, false, false, "Uploaded 1 overall high score from"),
                (0, true, true, "Uploaded 1 level high score and 1 achievement from") })
            {
                var game = Game.AtMainMenu(signedIn: false);
                for (int i = 0; i < scores; i++) ScoreManager.Current.SaveScore(NewScore(500));
                if (levels) ScoreManager.Current.SaveLevelScore(NewScore(500));
                if (achievements) ScoreManager.Current.SaveAchievements("kAchievementKey21");
                SignInAsked(game);
                Assert.True(game.Host.PressDialogButton("Sign in"));
                // The sign-in result arrives while the game runs, so a short run is needed before
                // the upload dialog appears.
                game.Run(0.1f);
                Assert.StartsWith(message, game.Host.Dialogs.Single().Message);
            }
        }

        [Fact]
        public void AFailedSignInShowsTheError()
        {
            var game = Game.AtMainMenu(signedIn: false);
            SignInAsked(game);
            // Cancelling sign-in ends in a single error dialog that names the result.
            Assert.True(game.Host.PressDialogButton("Cancel"));
            game.Run(0.1f);
            Assert.Equal("There was an error while signing into Google Play Games (Canceled)", game.Host.Dialogs.Single().Message);
        }
    }
}
