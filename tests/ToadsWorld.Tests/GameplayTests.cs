/*
 * Plays the game through MainActivity and the host: each test reaches the main menu with
 * Game.AtMainMenu, taps Play, then drives touches, keys and pad buttons frame by frame and checks
 * what Host.Screen lists, the frog's physics body and the score. Score, level and settings are
 * read through SceneManager.Current, ScoreManager.Current and SettingsManager.Current. These are
 * static singletons that every new Game clears, so after a test starts a second game they refer to
 * that game. NextLevel skips a level by calling the scene manager directly instead of playing to
 * the level's end.
 */
using System.Linq;
using CocosSharp;
using Obnelio.ToadsWorld;
using Obnelio.ToadsWorld.Objects.Items;
using Obnelio.ToadsWorld.Scenes;
using Xunit;

namespace ToadsWorld.Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// Taps the Play button as the menu screen shows it, then runs 0.4 s (24 frames) so the
        /// scene switch completes before the scene name is checked.
        /// </summary>
        public static Game Playing(bool touch = true, bool keyboard = false, bool gamepad = false, bool ownLevelPackage = false)
        {
            var game = Game.AtMainMenu(touch: touch, keyboard: keyboard, gamepad: gamepad, ownLevelPackage: ownLevelPackage);
            game.TapButton("sprite_text_button_play.png");
            game.Run(0.4f);
            Assert.Equal("GameScene", game.SceneName);
            return game;
        }

        /// <summary>
        /// Goes through SceneManager.Current on each read, so it always gives the score of the most
        /// recently started game.
        /// </summary>
        private static Obnelio.ToadsWorld.Score.Score Score => SceneManager.Current.GetScore();

        [Fact]
        public void PlayShowsLevelOneWithItsHud()
        {
            var game = Playing();
            Assert.True(game.Shows("sprite sprite_text_level1.png"));
            Assert.True(game.Shows("label \"0\""));
            Assert.True(game.Shows("sprite sprite_ui_hud_energybar_fg.png"));
            Assert.True(game.Shows("button sprite_ui_hud_button_pause.png"));
            Assert.True(game.Shows("label \"Push here to jump\" at 90,50"));
            Assert.Equal(40f, Score.GetTimeBonus().GetTotalBonusTime());
            // Sixteen segments of 256 pixels give a level width of 4096.
            Assert.Equal(16 * 256, SceneManager.Current.GetLevelWidthInPixels());
        }

        [Fact]
        public void HintsFollowTheDeviceAndTheSwitchedControls()
        {
            // Without a touch screen but with keyboard and pad, the hint names the pad shoulder
            // button. The controls are switched before Play is tapped so that the new level picks
            // up the setting.
            var game = Game.AtMainMenu(touch: false, keyboard: true, gamepad: true);
            SettingsManager.Current.UserControlSwitched = true;
            game.TapButton("sprite_text_button_play.png");
            Assert.True(game.Shows("label \"Gamepad LeftShoulder to jump\""));

            // With switched controls on a touch screen, the left-side hint at 90,50 reads "run"
            // instead of "jump".
            var touch = Game.AtMainMenu();
            SettingsManager.Current.UserControlSwitched = true;
            touch.TapButton("sprite_text_button_play.png");
            Assert.True(touch.Shows("label \"Push here to run\" at 90,50"));
        }

        [Fact]
        public void RunSpeedsTheFrogUpToItsCapAndJumpLiftsIt()
        {
            var game = Playing();
            // Lets the frog land first; the highest point over the next 120 frames (2 s) is the
            // resting height that the jump is compared with.
            game.Run(1.5f);
            var body = game.Frog.FrogBody();
            float restingHeight = 0;
            for (int i = 0; i < 120; i++) { game.Host.Frame(); restingHeight = System.Math.Max(restingHeight, body.Position.y); }

            // A finger at x 400, away from the left-side hint area, makes the frog run; after 1.5
            // s its horizontal speed must sit at the cap of 7, checked to two decimals.
            game.Host.TouchDown(400, 160);
            game.Run(1.5f);
            Assert.Equal(7f, body.LinearVelocity.x, 2);
            Assert.True(game.FrogLayer.HasLayerBeenTouched);

            // The running finger stays down while a second one goes down on the left, so the frog
            // jumps while it keeps running.
            game.Host.TouchDown(100, 160);
            float jumpHeight = 0;
            for (int i = 0; i < 120; i++) { game.Host.Frame(); jumpHeight = System.Math.Max(jumpHeight, body.Position.y); }
            Assert.True(jumpHeight > restingHeight + 1, $"{jumpHeight} vs {restingHeight}");
            Assert.True(jumpHeight < 6.5f);
        }

        [Fact]
        public void TheCameraFollowsTheFrogAndZoomsOutAsItClimbs()
        {
            var game = Game.AtMainMenu();
            game.TapButton("sprite_text_button_play.png");
            var layer = game.Host.RunningScene.Children[0];
            // Right after the tap the game layer is still zoomed out below 0.9; after 1.5 s it has
            // reached a scale of 1.
            Assert.True(layer.ScaleX < 0.9f);
            game.Run(1.5f);
            Assert.Equal(1f, layer.ScaleX);
            game.Host.TouchDown(400, 160);
            game.Run(3f);
            // The frog's screen x is its layer position plus the layer offset; after 3 s of
            // running, the camera must hold it at 240, checked to whole pixels.
            Assert.Equal(240f, game.Frog.Position.X + layer.Position.X, 0);
        }

        [Fact]
        public void TheFrogSwimsInAPond()
        {
            var game = Playing();
            // Two skips reach level 3, which has the pond the frog is placed above.
            NextLevel(game);
            NextLevel(game);
            game.Frog.FrogBody().SetTransform(new Box2D.Common.b2Vec2(5166 / 48f, 3f), 0);
            game.Run(1.5f);
            Assert.True(game.Frog.IsSwimming);
            Assert.Equal(1, Score.GetAchievementState().hitNumberOfPonds);
        }
    
        /// <summary>
        /// Returns a snapshot list of the items layer's children. An eaten item leaves the layer,
        /// so a later snapshot no longer contains it.
        /// </summary>
        private static System.Collections.Generic.List<Item> Items(Game game) =>
            game.Host.RunningScene.Children[0].Children.OfType<Obnelio.ToadsWorld.Layers.Game.ItemsLayer>().First()
                .Children.OfType<Item>().ToList();

        private static void NextLevel(Game game)
        {
            // Loads the next level without reaching the level end; 0.1 s (6 frames) lets the new
            // scene take over.
            SceneManager.Current.StartNextLevelScene();
            game.Run(0.1f);
        }

        [Fact]
        public void RunningEatsItemsForTheirPointsAndEnergy()
        {
            var game = Playing();
            var first = Items(game).First();
            game.Host.TouchDown(400, 160);
            game.Run(1.9f);
            // After 1.9 s of running, only the first mosquito has been eaten, for 25 points.
            Assert.Equal(25, Score.ScoreValue);
            Assert.Equal(1, Score.GetAchievementState().hitNumberOfMosquitos);
            game.Run(1.4f);
            Assert.DoesNotContain(first, Items(game));
            // After 3.3 s, nine mosquitoes at 25 and one lemon at 100 give 9 × 25 + 100 = 325.
            Assert.Equal(9 * 25 + 100, Score.ScoreValue);
            Assert.Equal(1, Score.GetAchievementState().hitNumberOfLemons);
        }

        [Fact]
        public void TheLastItemOfAGroupGivesTheBonusAndTheBalloonBonusAfterABalloonBounce()
        {
            var game = Playing();
            var group = Items(game).Where(i => i.GroupId == 1).ToList();
            Assert.Equal(3, group.Count);
            // Items are eaten directly rather than by reaching them. The first two of group 1 add
            // 25 each (50), and the third adds 100, including the group bonus, for 150.
            group[0].Eaten();
            group[1].Eaten();
            Assert.Equal(50, Score.ScoreValue);
            group[2].Eaten();
            Assert.Equal(150, Score.ScoreValue);
            Assert.True(group[2].ScoreBonusSprite.Visible);

            NextLevel(game);
            var balloon = Items(game).OfType<Balloon>().Single();
            group = Items(game).Where(i => i.GroupId == 2).ToList();
            // Eating the balloon records the bounce. The group that follows then adds 25 + 50 +
            // 500 = 575 in all and counts one balloon trick.
            balloon.Eaten();
            Assert.Equal(Balloon.BALLOON_BOUNCE, Score.GetAchievementState().lastBounce);
            int before = Score.ScoreValue;
            group.ForEach(i => i.Eaten());
            Assert.Equal(before + 25 + 50 + 500, Score.ScoreValue);
            Assert.Equal(1, Score.GetAchievementState().numberOfBalloonTricksTotal);
        }

        [Fact]
        public void CandyCaneStartsPowerModeThatFreezesInsectsAndDrainForThreeSeconds()
        {
            var game = Playing(ownLevelPackage: true);
            NextLevel(game);
            NextLevel(game);
            // A short touch starts the player, which starts the energy drain. Without it, an
            // unchanged energy level would prove nothing about power mode.
            game.Host.TouchDown(400, 160);
            game.Run(0.1f);
            game.Host.TouchUp();
            Items(game).OfType<CandyCane>().First().Eaten();
            Assert.True(game.Frog.IsInPowerMode);
            float energy = Score.GetCurrentEnergy();
            // Energy holds still for 2.5 s of power mode; by 3.5 s the mode has ended and the
            // drain has resumed.
            game.Run(2.5f);
            Assert.Equal(energy, Score.GetCurrentEnergy());
            game.Run(1f);
            Assert.False(game.Frog.IsInPowerMode);
            Assert.True(Score.GetCurrentEnergy() < energy);
        }

        [Fact]
        public void SoapCarriesTheFrogUpUntilTheFrogLeavesIt()
        {
            var game = Playing(ownLevelPackage: true);
            NextLevel(game);
            NextLevel(game);
            NextLevel(game);
            var soap = Items(game).OfType<Soap>().Single();
            // The frog is put near the soap and given 0.5 s to settle before the soap is eaten.
            game.Frog.FrogBody().SetTransform(new Box2D.Common.b2Vec2(3600 / 48f, 2f), 0);
            game.Run(0.5f);
            soap.Eaten();
            game.Run(1f);
            Assert.True(game.Frog.InSoap);
            float height = game.Frog.FrogBody().Position.y;
            game.Run(1f);
            // Inside the soap the frog must climb by more than half a unit in one second.
            Assert.True(game.Frog.FrogBody().Position.y > height + 0.5f);
            // A left-side touch makes the frog jump out of the soap, which also hides the soap.
            game.Host.TouchDown(100, 160);
            game.Run(0.1f);
            Assert.False(game.Frog.InSoap);
            Assert.False(soap.Visible);
        }

        [Fact]
        public void TenInsectsInARowDoubleTheScoreAndAMissedInsectEndsIt()
        {
            var game = Playing();
            var insects = Items(game).OfType<Mosquito>().ToList();
            // Ten mosquitoes in a row, skipping the first, start super flow. Eating the skipped
            // one afterwards must add 50, which is twice its usual 25.
            insects.Skip(1).Take(10).ToList().ForEach(i => i.Eaten());
            int before = Score.ScoreValue;
            game.Run(0.1f);
            Assert.True(game.Frog.IsSuperFlowEnabled);
            insects[0].Eaten();
            Assert.Equal(before + 50, Score.ScoreValue);

            // A second game replaces the singletons, so from here Score reads this game.
            var fresh = Playing();
            // With both fingers down the frog runs and jumps for 6 s; the test expects the
            // broken-streak flag to be set by the end.
            fresh.Host.TouchDown(400, 160);
            fresh.Host.TouchDown(100, 160);
            fresh.Run(6f);
            Assert.True(Score.GetAchievementState().superFlowBrokeTotal);
        }

        [Fact]
        public void EnergyDrainsByLevelOnceThePlayerHasStarted()
        {
            var game = Playing(ownLevelPackage: true);
            // Before any touch, a full second passes with energy still at 1, so nothing drains
            // until the player has started.
            game.Run(1f);
            Assert.Equal(1f, Score.GetCurrentEnergy());
            // Drain per second for each level, compared to three decimals: 0.045 × 1.04 = 0.0468
            // at level 1, 0.061 × 1.16 ≈ 0.0708 at level 4 and 0.085 × 1.32 = 0.1122 at level 8.
            // Level 8 needs the owned package, because the free version ends after level 5.
            foreach (var (level, drain) in new[] { (1, 0.045f * 1.04f), (4, 0.061f * 1.16f), (8, 0.085f * 1.32f) })
            {
                while (SceneManager.Current.GetCurrentLevel() < level) NextLevel(game);
                game.Host.TouchDown(400, 160);
                game.Run(0.1f);
                game.Host.TouchUp();
                float energy = Score.GetCurrentEnergy();
                game.Run(1f);
                Assert.Equal(drain, energy - Score.GetCurrentEnergy(), 3);
            }
        }

        [Fact]
        public void AtZeroEnergyTheFrogDiesAndGameOverShowsLevelAndScoreAndIsSaved()
        {
            var game = Playing();
            game.Host.TouchDown(400, 160);
            // Running 1.9 s eats the first mosquito, which is where the expected "Score 25" comes
            // from.
            game.Run(1.9f);
            game.Host.TouchUp();
            // Subtracting exactly the current energy brings it to zero.
            Score.DecrementEnergy(Score.GetCurrentEnergy());
            game.Run(0.5f);
            Assert.True(Score.IsDead());
            // The frog is already dead after 0.5 s, but the game-over menu only appears after 2 s
            // more.
            Assert.False(game.Shows("sprite_text_menu_game_over.png"));
            game.Run(2f);
            Assert.True(game.Shows("sprite sprite_text_menu_game_over.png"));
            Assert.True(game.Shows("label \"Level 1\""));
            Assert.True(game.Shows("label \"Score 25\""));
            // The game-over score is saved as the only entry in the score list.
            Assert.Equal(25, ScoreManager.Current.GetScores().Single().ScoreValue);

            game.TapButton("sprite_text_button_restart.png");
            Assert.Equal("GameScene", game.SceneName);
            Assert.Equal(1, SceneManager.Current.GetCurrentLevel());
            Assert.False(Score.IsDead());
        }

        [Fact]
        public void PassingTheLevelEndAddsTheTimeBonusSavesTheLevelScoreAndLoadsTheNextLevel()
        {
            var game = Playing();
            game.Run(0.1f);
            game.Host.TouchDown(400, 160);
            // Runs until level 2 loads, for at most 15 s, sleeping 4 ms per frame so background
            // saves can finish.
            Assert.True(game.RunUntil(() => SceneManager.Current.GetCurrentLevel() == 2, 15f));
            float bonus = Score.GetTimeBonus().GetLastLevelBonusTime();
            Assert.True(bonus > 25);
            var saved = ScoreManager.Current.GetLevelScores().Single();
            Assert.Equal(1, saved.Level);
            Assert.Equal(Score.ScoreValue, saved.Score);
            // The saved level score includes the time bonus at 500 points per bonus second; for
            // example, a bonus of 30 s adds 15000.
            Assert.True(Score.ScoreValue > (int)(bonus * 500));

            game.Run(0.3f);
            Assert.True(game.Shows("sprite sprite_text_level2.png"));
            // Level 2 first shows the score without the bonus and counts it up afterwards. After
            // the high-score message and 5 s more, the label shows the full score.
            Assert.True(game.Shows($"label \"{Score.ScoreValue - (int)(bonus * 500)}\""));
            Assert.True(game.RunUntil(() => game.Shows("label \"New Level High Score\""), 1f));
            game.Run(5f);
            Assert.True(game.Shows($"label \"{Score.ScoreValue}\""));
            NextLevel(game);
            // Level 2's saved score is only what was earned in level 2, meaning the total minus
            // level 1's saved score.
            Assert.Equal(Score.ScoreValue - saved.Score, ScoreManager.Current.GetLevelScores().Single(s => s.Level == 2).Score);
        }

        [Fact]
        public void PauseFreezesPlayUntilResumeAndOffersRestartAndMenu()
        {
            var game = Playing(keyboard: true, gamepad: true);
            game.TapButton("sprite_ui_hud_button_pause.png");
            Assert.True(game.Shows("sprite sprite_text_menu_game_paused.png"));
            Assert.False(game.FrogLayer.HasLayerBeenTouched);
            var position = game.Frog.FrogBody().Position;
            // A tap on the playfield while paused must not register as a touch on the frog layer.
            game.Host.Tap(400, 300);
            Assert.False(game.FrogLayer.HasLayerBeenTouched);
            game.Run(1f);
            // The frog's height stays exactly the same for a second while paused and changes again
            // within half a second of resuming.
            Assert.Equal(position.y, game.Frog.FrogBody().Position.y);
            game.TapButton("sprite_text_button_resume.png");
            Assert.False(game.Shows("sprite_text_menu_game_paused.png"));
            game.Run(0.5f);
            Assert.NotEqual(position.y, game.Frog.FrogBody().Position.y);

            // Escape, the Pause key and the pad's Back button each open the pause menu.
            game.Key(CCKeys.Escape);
            Assert.True(game.Shows("sprite_text_menu_game_paused.png"));
            game.TapButton("sprite_text_button_resume.png");
            game.Key(CCKeys.Pause);
            Assert.True(game.Shows("sprite_text_menu_game_paused.png"));
            game.TapButton("sprite_text_button_resume.png");
            game.Host.PadButton("Back", true);
            Assert.True(game.Shows("sprite_text_menu_game_paused.png"));
            game.TapButton("sprite_text_button_restart.png");
            Assert.False(game.Shows("sprite_text_menu_game_paused.png"));
            // Only the press is sent and no frame runs, yet the menu button is found on the next
            // screen read. So the Start press alone has opened the pause menu.
            game.Host.PadButton("Start", true);
            game.TapButton("sprite_text_button_menu.png");
            Assert.Equal("MenuScene", game.SceneName);
        }

        [Fact]
        public void AfterLevelFiveTheFreeVersionEndsWithTheScoreSaved()
        {
            var game = Playing();
            for (int i = 0; i < 4; i++) NextLevel(game);
            Assert.Equal(5, SceneManager.Current.GetCurrentLevel());
            // Adds 300 points so that the saved total is not just the score from play.
            Score.AddScore(300);
            // Finishing level 5 without the package ends the free version and saves the score.
            NextLevel(game);
            Assert.True(game.Shows("sprite sprite_text_menu_end_of_free_version.png"));
            Assert.True(game.Shows($"label \"Score {Score.ScoreValue}\""));
            Assert.Equal(Score.ScoreValue, ScoreManager.Current.GetScores().Single().ScoreValue);
            game.TapButton("sprite_text_button_store.png");
            Assert.Equal("MenuStoreScene", game.SceneName);
        }

        [Fact]
        public void WithThePackageOwnedTheGameFinishesAfterLevelTen()
        {
            var game = Playing(ownLevelPackage: true);
            // Nine skips reach level 10. Two seconds of running there is what the finished screen
            // reports as "Time 2.0 seconds".
            for (int i = 0; i < 9; i++) NextLevel(game);
            Assert.True(game.Shows("sprite sprite_text_level10.png"));
            game.Host.TouchDown(400, 160);
            game.Run(2f);
            NextLevel(game);
            Assert.True(game.Shows("sprite sprite_text_menu_game_finished.png"));
            Assert.True(game.Shows("label \"Time 2.0 seconds\""));
            Assert.True(game.Shows($"label \"Score {Score.ScoreValue}\""));
            Assert.Single(ScoreManager.Current.GetScores());
            game.TapButton("sprite_text_button_menu.png");
            Assert.Equal("MenuScene", game.SceneName);
        }

        [Fact]
        public void AnAchievementShowsAsAMessageWhilePlaying()
        {
            var game = Playing();
            // Queuing key 12 both shows its title during play within a second and persists it as
            // the only unlocked achievement.
            Score.GetAchievements().AddNewAchievementToQueueAndPersist("kAchievementKey12");
            Assert.True(game.RunUntil(() => game.Shows("label \"Mosquito Muncher\""), 1f));
            Assert.Equal("kAchievementKey12", ScoreManager.Current.GetUnlockedAchievements().Single().AchievementKey);
        }

        [Fact]
        public void TheLastAchievementOfAStageAdvancesTheStageAndQueuesStageComplete()
        {
            // Clears the singletons before the Achievements object is built. The game is then run
            // for 1.5 s before the object is used.
            Game.ResetSingletons();
            var achievements = new Obnelio.ToadsWorld.Achievements.Achievements();
            new Game().Run(1.5f);
            // Stage 0 holds three keys; unlocking two of them leaves the stage at 0, and the third
            // advances it to 1.
            Assert.Equal(new[] { "kAchievementKey12", "kAchievementKey21", "kAchievementKey28" }, achievements.GetCurrentActiveGroupAchievementKeys());
            achievements.AddNewAchievementToQueueAndPersist("kAchievementKey21");
            achievements.AddNewAchievementToQueueAndPersist("kAchievementKey12");
            Assert.Equal(0, achievements.ActiveAchievementGroup);
            achievements.AddNewAchievementToQueueAndPersist("kAchievementKey28");
            Assert.Equal(1, achievements.ActiveAchievementGroup);
            // Five reads drain the queue: the three keys in unlock order, then the stage-complete
            // message, then null once the queue is empty.
            var queue = new[] { 1, 2, 3, 4, 5 }.Select(_ => achievements.GetNextAchievementKeyFromQueueIfAvailable()).ToArray();
            Assert.Equal(new[] { "kAchievementKey21", "kAchievementKey12", "kAchievementKey28", "Stage 1 complete", null }, queue);
            // Three achievements are persisted; the stage-complete message is not counted among
            // them.
            Assert.Equal(3, ScoreManager.Current.GetUnlockedAchievements().Count);
        }
    }
}
