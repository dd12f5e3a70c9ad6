/*
 * Fills the shared scroller menu with the saved scores, highest first and at most 25, with one row
 * of five labels per score. With no scores it shows a fixed message instead. The overrides supply
 * the title image and two buttons. The left button returns to the main menu, and the right one
 * opens the achievements screen without a transition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CocosSharp;
using Obnelio.ToadsWorld.Helpers;
using Obnelio.ToadsWorld.Score;

namespace Obnelio.ToadsWorld.Layers.Menu
{
    public class MenuHighScoreLayer : MenuScrollerBaseLayer
    {
        public override string GetTitleSpriteName()
        {
            return "sprite_text_menu_scores.png";
        }

        public override CCMenuItemSpriteOverlay SetupLeftButton()
        {
            var button = new CCMenuItemSpriteOverlay(
                                         new CCSprite("sprite_ui_button1_normal.png"),
                                         new CCSprite("sprite_ui_button1_pressed.png"),
                                         LeftButton);
            button.SetOverlayImage(new CCSprite("sprite_text_button_back.png"));

            return button;
        }

        public override CCMenuItemSpriteOverlay SetupRightButton()
        {
            var button = new CCMenuItemSpriteOverlay(
                                         new CCSprite("sprite_ui_button1_normal.png"),
                                         new CCSprite("sprite_ui_button1_pressed.png"),
                                         RightButton);
            button.SetOverlayImage(new CCSprite("sprite_text_button_goals.png"));

            return button;
        }

        public void LeftButton(object sender)
        {
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");

            SceneManager.Current.StartMainMenuSceneFromSubMenu();
        }

        public void RightButton(object sender)
        {
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");

            SceneManager.Current.StartAchievementsSceneWithoutTransition();
        }

        public override void InitMenu()
        {
            // The base setup runs before Scroller is configured here.
            base.InitMenu();

            Scroller.LineHeight = 22;

            List<Obnelio.ToadsWorld.Score.Score> scores = ScoreManager.Current.GetScores();
            if (scores.Any())
            {
                // OrderByDescending is stable, so equal scores keep the order that GetScores
                // returned.
                var sortedScores = scores.OrderByDescending(x => x.ScoreValue).ToList();

                Scroller.RowsCount = Math.Min(sortedScores.Count, 25);
                // With 25 rows this is 156 - 550 = -394; with 3 rows it is 156 - 66 = 90.
                Scroller.ScrollTop = 156 - Scroller.RowsCount * 22;

                for (int i = 0; i < Scroller.RowsCount; ++i)
                {
                    AddScore(sortedScores[i], i, Scroller.RowsCount);
                }
                UpdateScrollerSize();
            }
            else
            {
                var viewSize = SceneManager.Current.GameView.DesignResolution;

                AddDefaultLabel("Play a game first!", viewSize.Width / 2, 180);
            }
        }

        public void AddScore(Obnelio.ToadsWorld.Score.Score score, int i, int totalCount)
        {
            // Rows count down from the top. With 25 rows, rank 1 (i = 0) sits at y 550 and rank 25
            // at y 22, each row one 22-point line apart.
            var positionY = totalCount * Scroller.LineHeight - i * Scroller.LineHeight;

            // Rank numbers end at x 40 and names start at x 50. "L" ends at x 285 where the level
            // begins, so the two read as one label, and scores end at x 400.
            AddScoreLabel(true, string.Format("{0}.", i + 1), 40, positionY);
            AddScoreLabel(false, score.PlayerName, 50, positionY);
            AddScoreLabel(true, string.Format("L"), 285, positionY);
            AddScoreLabel(false, string.Format("{0}", score.Level), 285, positionY);
            AddScoreLabel(true, string.Format("{0}", score.ScoreValue), 400, positionY);
        }

        public void AddScoreLabel(bool rightAlign, string text, int positionX, int positionY)
        {
            var label = new CCLabel(SceneManager.Current.Font, text, CCSize.Zero, CCLabelFormat.BitMapFont);
            // Anchor (1, 0) puts the label's bottom-right corner at the given point, and (0, 0)
            // puts its bottom-left corner there.
            label.AnchorPoint = rightAlign ? new CCPoint(1, 0) : new CCPoint(0, 0);
            label.Opacity = Byte.MaxValue;
            label.Tag = 22;
            label.Scale = 0.5f * SceneManager.Current.FontScale;
            label.Position = new CCPoint(positionX, positionY);
            // Added to the scroller, so score rows move when it scrolls.
            Scroller.AddChild(label);
        }

        public void AddDefaultLabel(string text, int positionX, int positionY)
        {
            var label = new CCLabel(SceneManager.Current.Font, text, CCSize.Zero, CCLabelFormat.BitMapFont);
            label.AnchorPoint = new CCPoint(0.5f, 0.5f);
            label.Opacity = Byte.MaxValue;
            label.Tag = 22;
            label.Scale = 0.5f * SceneManager.Current.FontScale;
            label.Position = new CCPoint(positionX, positionY);
            // Added to the layer itself and centered, so this message does not scroll.
            AddChild(label);
        }
    }
}
