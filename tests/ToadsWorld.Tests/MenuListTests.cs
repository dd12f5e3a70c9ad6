/*
 * Drives the menu screens with keys, pad buttons, taps and a drag, then checks the screen dump and
 * what the settings and score managers hold. Each test starts at the main menu from a fresh Game
 * with a fresh data folder. Where a screen needs data, ScoreManager is filled directly. The
 * keyboard binding test goes on into play to show that a key bound in the options drives the frog.
 */
using System.Linq;
using CocosSharp;
using Obnelio.ToadsWorld;
using Obnelio.ToadsWorld.Achievements;
using Xunit;

namespace ToadsWorld.Tests
{
    public class MenuListTests
    {
        [Fact]
        public void InputOptionsBindKeysThatThenDriveTheFrog()
        {
            var game = Game.AtMainMenu(touch: false, keyboard: true);
            game.TapButton("sprite_text_button_options.png");
            game.TapButton("sprite_text_button_input.png");
            Assert.Equal("MenuInputOptionsScene", game.SceneName);
            Assert.True(game.Shows("label \"Control\""));

            // Down then Enter on the control row turns on the switched controls.
            game.Key(CCKeys.Down);
            game.Key(CCKeys.Enter);
            Assert.True(SettingsManager.Current.UserControlSwitched);
            // Two rows further down, Enter waits for a key for the move binding. Escape cancels
            // that wait, so the D that follows changes nothing and the row still shows Shift.
            game.Key(CCKeys.Down);
            game.Key(CCKeys.Down);
            game.Key(CCKeys.Enter);
            game.Key(CCKeys.Escape);
            game.Key(CCKeys.D);
            Assert.True(game.Shows("label \"Shift\""));
            // Enter waits again, and after Pause it is D that ends up shown. The setting stays
            // Shift until the screen is left.
            game.Key(CCKeys.Enter);
            game.Key(CCKeys.Pause);
            game.Key(CCKeys.D);
            Assert.True(game.Shows("label \"D\""));
            Assert.Equal(CCKeys.Shift, SettingsManager.Current.KeyboardKeyMove);

            // Going back stores the new key in the settings and in user defaults under its name.
            game.TapButton("sprite_text_button_back.png");
            Assert.Equal(CCKeys.D, SettingsManager.Current.KeyboardKeyMove);
            Assert.Equal("D", CCUserDefault.SharedUserDefault.GetStringForKey("KeyboardKeyMove", null));

            game.TapButton("sprite_text_button_play.png");
            game.Run(1f);
            float x = game.Frog.FrogBody().Position.x;
            // With touch off, holding the bound D key runs the frog more than 3 units in a second.
            game.Host.Key(CCKeys.D, true);
            game.Run(1f);
            Assert.True(game.Frog.FrogBody().Position.x > x + 3);
        }

        [Fact]
        public void PadButtonsAreBoundByTheNextPress()
        {
            var game = Game.AtMainMenu(touch: false, gamepad: true);
            game.TapButton("sprite_text_button_options.png");
            game.TapButton("sprite_text_button_input.png");
            // Two D-pad downs and A reach the jump binding. Of the presses that follow, Y is what
            // shows, and leaving through the options button stores it by name.
            game.Host.DPad("Down", true);
            game.Host.DPad("Down", true);
            game.Host.PadButton("A", true);
            game.Host.PadButton("Start", true);
            game.Host.PadButton("Y", true);
            Assert.True(game.Shows("label \"Y\""));
            game.TapButton("sprite_text_button_options.png");
            Assert.Equal("Y", SettingsManager.Current.GamepadButtonJumpString);
            Assert.Equal("Y", SettingsManager.Current.GamepadButtonJump.Name);
        }

        [Fact]
        public void ScoresListTheBestTwentyFiveAndScroll()
        {
            var game = Game.AtMainMenu(keyboard: true);
            game.TapButton("sprite_text_button_scores.png");
            Assert.True(game.Shows("label \"Play a game first!\""));
            game.TapButton("sprite_text_button_back.png");

            // Saves 26 scores worth 100 to 2600, one more than the list holds.
            for (int i = 1; i <= 26; i++)
            {
                ScoreManager.Current.SaveScore(new Obnelio.ToadsWorld.Score.Score { PlayerName = "P" + i, Level = i % 10 + 1, ScoreValue = i * 100 });
            }
            game.TapButton("sprite_text_button_scores.png");
            // A row's labels come rank first, then name, with the score as the fifth label. The
            // top row is P26 with 2600, and P18 is past the first screen.
            var labels = game.Screen.Where(l => l.StartsWith("label")).ToList();
            Assert.Equal("label \"1.\"", labels[0].Substring(0, 10));
            Assert.Contains("label \"P26\"", labels[1]);
            Assert.Contains("label \"2600\"", labels[4]);
            Assert.DoesNotContain(labels, l => l.Contains("\"P18\""));

            // Down moves into the list and Right scrolls it. At the end, rank 25 shows, P26 has
            // scrolled off, and P1, the lowest score, is never listed.
            game.Key(CCKeys.Down);
            for (int i = 0; i < 30; i++) game.Key(CCKeys.Right);
            var scrolled = game.Screen.Where(l => l.StartsWith("label")).ToList();
            Assert.Contains(scrolled, l => l.Contains("\"25.\""));
            Assert.DoesNotContain(scrolled, l => l.Contains("\"P26\"") || l.Contains("\"P1\""));

            game.TapButton("sprite_text_button_goals.png");
            Assert.Equal("MenuAchievementsScene", game.SceneName);
        }

        [Fact]
        public void GoalsShowTheCurrentStageAndTheEnd()
        {
            var game = Game.AtMainMenu();
            // Saving key 21 and reloading it into the current score checks its row. Rows 0 and 1
            // are Mosquito Muncher, unchecked, and rows 3 and 4 are Getting the flow, checked.
            ScoreManager.Current.SaveAchievements(AchievementKeys.kAchievementKey21);
            ScoreManager.Current.LoadAchievements(SceneManager.Current.GetScore());
            game.TapButton("sprite_text_button_scores.png");
            game.TapButton("sprite_text_button_goals.png");
            Assert.True(game.Shows("sprite sprite_text_menu_goals_stage1.png"));
            var rows = game.Screen.Where(l => l.Contains("checkbox") || l.StartsWith("label")).ToList();
            Assert.Contains("unchecked", rows[0]);
            Assert.Contains("\"Mosquito Muncher\"", rows[1]);
            Assert.Contains("_checked", rows[3]);
            Assert.Contains("\"Getting the flow\"", rows[4]);

            // The two-digit format gives keys 01 to 30, unlocking every goal. The screen is
            // entered again so it reads the reloaded state.
            for (int i = 1; i <= 30; i++)
            {
                ScoreManager.Current.SaveAchievements($"kAchievementKey{i:00}");
            }
            ScoreManager.Current.LoadAchievements(SceneManager.Current.GetScore());
            game.TapButton("sprite_text_button_scores.png");
            game.TapButton("sprite_text_button_goals.png");
            Assert.True(game.Shows("label \"All achievements unlocked!\""));
        }

        [Fact]
        public void StoreRefusesThePurchaseAndShowsAnOwnedPackage()
        {
            var game = Game.AtMainMenu();
            game.TapButton("sprite_text_button_store.png");
            // Buying fails here, so the store keeps its buy button and the package setting stays
            // off. A second game that owns the product shows owned instead.
            game.TapButton("sprite_text_button_buy.png");
            Assert.Equal("MenuStoreScene", game.SceneName);
            Assert.True(game.Shows("sprite_text_button_buy.png"));
            Assert.False(game.Shows("sprite_text_button_owned.png"));
            Assert.False(SettingsManager.Current.IsLevelPackage1Active);

            var owner = Game.AtMainMenu(ownLevelPackage: true);
            owner.TapButton("sprite_text_button_store.png");
            Assert.True(owner.Shows("sprite sprite_text_button_owned.png"));
            Assert.False(owner.Shows("sprite_text_button_buy.png"));
            owner.TapButton("sprite_text_button_menu.png");
            Assert.Equal("MenuScene", owner.SceneName);
        }

        [Fact]
        public void HelpPagesMoveOneAtATimeAndStopAtTheEnds()
        {
            var game = Game.AtMainMenu(keyboard: true);
            game.TapButton("sprite_text_button_help.png");
            Assert.True(game.Shows("sprite sprite_help_1.png"));
            game.Key(CCKeys.Down);
            // Left on the first page stays there. Right moves one page, and ten more stop at page
            // 7.
            game.Key(CCKeys.Left);
            Assert.True(game.Shows("sprite sprite_help_1.png"));
            game.Key(CCKeys.Right);
            Assert.True(game.Shows("sprite sprite_help_2.png"));
            Assert.False(game.Shows("sprite sprite_help_1.png"));
            for (int i = 0; i < 10; i++) game.Key(CCKeys.Right);
            Assert.True(game.Shows("sprite sprite_help_7.png"));

            // A rightward drag of 414 from page 7 goes back one page.
            game.Drag(game.Where("sprite sprite_help_7.png"), 414);
            Assert.True(game.Shows("sprite sprite_help_6.png"));
            game.TapButton("sprite_text_button_back.png");
            Assert.Equal("MenuScene", game.SceneName);
        }

        [Fact]
        public void MosquitoesFlyAcrossMenuScreens()
        {
            var game = Game.AtMainMenu();
            game.TapButton("sprite_text_button_store.png");
            // Polls up to 600 frames for any mosquito sprite on the store screen.
            var seen = Enumerable.Range(0, 600).Any(_ => { game.Host.Frame(); return game.Shows("sprite sprite_mosquito_"); });
            Assert.True(seen);
        }
    }
}
