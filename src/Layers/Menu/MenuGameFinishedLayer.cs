/*
 * Shows a panel for a finished game with a title, the total time, the score and a single button
 * back to the main menu. The constructor builds both labels and fills them via
 * UpdateGameStatistics before attaching them to the background sprite. It then registers the
 * button for input. UpdateGameStatistics takes the current score from SceneManager, reads the
 * total time from its achievement state, and saves the score when it is positive. MenuGame pauses
 * the running scene, resets the game and starts the main menu scene.
 */
namespace Obnelio.ToadsWorld.Layers.Menu;

using System;
using Obnelio.ToadsWorld.Helpers;
using CocosSharp;

public class MenuGameFinishedLayer : MenuBaseInputLayer
{
    #region Private Properties

    CCLabel _timeLabel;
    CCLabel _scoreLabel;

    #endregion
    #region Constructor

    public MenuGameFinishedLayer() : base()
    {
        CCSizeI visibleSize = SceneManager.Current.GameView.DesignResolution;

        CCSprite background3 = new CCSprite("sprite_ui_background3.png");
        background3.Position = new CCPoint(visibleSize.Width / 2, visibleSize.Height / 2);
        this.AddChild(background3);

        CCSprite titleSprite = new CCSprite("sprite_text_menu_game_finished.png");
        titleSprite.Position = new CCPoint(background3.ContentSize.Width / 2, background3.ContentSize.Height - 55);
        background3.AddChild(titleSprite);

        var menuButton = new CCMenuItemSpriteOverlay(
            new CCSprite("sprite_ui_button1_normal.png"),
            new CCSprite("sprite_ui_button1_pressed.png"), this.MenuGame);
        menuButton.SetOverlayImage(new CCSprite("sprite_text_button_menu.png"));

        // With a single item there is no AlignItemsVertically call. The menu sits 85 units below
        // the panel center, lower than the two-button screens place theirs.
        var menu = new CCMenu(menuButton);
        menu.Position = new CCPoint(background3.ContentSize.Width / 2, background3.ContentSize.Height / 2 - 85);
        background3.AddChild(menu);

        _timeLabel = new CCLabel(SceneManager.Current.Font, "", CCSize.Zero, CCLabelFormat.BitMapFont);
        _timeLabel.Position = new CCPoint(background3.ContentSize.Width / 2, background3.ContentSize.Height / 2 + 0);
        _timeLabel.AnchorPoint = new CCPoint(0.5f, 0.5f);
        _timeLabel.Scale = 0.5f * SceneManager.Current.FontScale;

        _scoreLabel = new CCLabel(SceneManager.Current.Font, "", CCSize.Zero, CCLabelFormat.BitMapFont);
        // Time sits at the panel center and score 30 units below it, for example y 200 and 170 on
        // a 400-high panel.
        _scoreLabel.Position = new CCPoint(background3.ContentSize.Width / 2, background3.ContentSize.Height / 2 - 30);
        _scoreLabel.AnchorPoint = new CCPoint(0.5f, 0.5f);
        _scoreLabel.Scale = 0.5f * SceneManager.Current.FontScale;

        // Runs after both labels exist, since it writes their Text, and before they are attached,
        // so they first appear already filled.
        UpdateGameStatistics();

        background3.AddChild(_timeLabel);
        background3.AddChild(_scoreLabel);

        AddInputElements(menuButton);
    }
    #endregion
    #region Public Methods

    public void UpdateGameStatistics()
    {
        var score = SceneManager.Current.GetScore();
        // Uses one decimal place, so a total of 12.34 shows as "Time 12.3 seconds".
        string timeText = string.Format("Time {0:0.0} seconds", score.GetAchievementState().timeTotal);
        string scoreText = string.Format("Score {0}", score.ScoreValue);
        _timeLabel.Text = timeText;
        _scoreLabel.Text = scoreText;

        // Zero scores are displayed but not saved. Each call with a positive score saves it again.
        if (score.ScoreValue > 0)
        {
            ScoreManager.Current.SaveScore(score);
        }
    }

    #endregion
    #region Events

    public void MenuGame(Object sender)
    {
        CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
        SceneManager.Current.PauseSchedulerAndActionsRecursive(this.Director.RunningScene);
        SceneManager.Current.ResetGame();
        SceneManager.Current.StartMainMenuScene();
    }
    #endregion
}
