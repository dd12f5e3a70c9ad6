/*
 * Builds the achievements submenu inside the scroller from MenuScrollerBaseLayer. InitMenu
 * evaluates the active achievement group, picks the matching stage title sprite, then lays out one
 * row per achievement key with a checked or unchecked box and a two-line label. The back and
 * scores buttons play a click sound and switch to the main menu or the high score scene. When the
 * group's key list is null, no rows are added and a centred message is placed on the layer itself
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CocosSharp;
using Obnelio.ToadsWorld.Achievements;
using Obnelio.ToadsWorld.Helpers;

namespace Obnelio.ToadsWorld.Layers.Menu
{
    public class MenuAchievementsLayer : MenuScrollerBaseLayer
    {
        /// <summary>
        /// Returns the title chosen in InitMenu, so it reflects the active group only once that
        /// assignment has run.
        /// </summary>
        public override string GetTitleSpriteName()
        {
            return MenuTitle;
        }

        public override CCMenuItemSpriteOverlay SetupLeftButton()
        {
            CCMenuItemSpriteOverlay button = new CCMenuItemSpriteOverlay(
                new CCSprite( "sprite_ui_button1_normal.png" ),
                new CCSprite( "sprite_ui_button1_pressed.png" ),
                 LeftButton );
            button.SetOverlayImage(
                new CCSprite( "sprite_text_button_back.png" ) );

            return button;
        }

        public override CCMenuItemSpriteOverlay SetupRightButton()
        {
            CCMenuItemSpriteOverlay button = new CCMenuItemSpriteOverlay(
                new CCSprite( "sprite_ui_button1_normal.png" ),
                new CCSprite( "sprite_ui_button1_pressed.png" ),
                RightButton );
            button.SetOverlayImage(
                new CCSprite( "sprite_text_button_scores.png" ) );

            return button;
        }

        public void LeftButton( object sender )
        {
            CCAudioEngine.SharedEngine.PlayEffect( "Sounds/sound_menu_button.wav" );

            SceneManager.Current.StartMainMenuSceneFromSubMenu();
        }

        public void RightButton( object sender )
        {
            CCAudioEngine.SharedEngine.PlayEffect( "Sounds/sound_menu_button.wav" );

            SceneManager.Current.StartHighScoreSceneWithoutTransition();
        }

        public override void InitMenu()
        {
            // The active group must be evaluated before the title is picked and the keys are read.
            // Once every stage is done, the last stage's title stays.
            Obnelio.ToadsWorld.Achievements.Achievements achievements = SceneManager.Current.GetScore().GetAchievements();
            achievements.EvaluateActiveAchievementGroup();

            switch ( achievements.ActiveAchievementGroup )
            {
                case 0: MenuTitle = "sprite_text_menu_goals_stage1.png"; break;
                case 1: MenuTitle = "sprite_text_menu_goals_stage2.png"; break;
                case 2: MenuTitle = "sprite_text_menu_goals_stage3.png"; break;
                case 3: MenuTitle = "sprite_text_menu_goals_stage4.png"; break;
                case 4: MenuTitle = "sprite_text_menu_goals_stage5.png"; break;
                case 5: MenuTitle = "sprite_text_menu_goals_stage6.png"; break;
                case 6: MenuTitle = "sprite_text_menu_goals_stage7.png"; break;
                case 7: MenuTitle = "sprite_text_menu_goals_stage8.png"; break;
                case 8: MenuTitle = "sprite_text_menu_goals_stage9.png"; break;
                // Default falls through to case 9, so any group index outside 0 to 8, negative
                // values included, also gets the stage 10 title.
                default:
                case 9: MenuTitle = "sprite_text_menu_goals_stage10.png"; break;
            }

            // Runs after MenuTitle is assigned and before the Scroller line height and row count
            // are set here.
            base.InitMenu();

            Scroller.LineHeight = 55;

            List<string> group = achievements.GetCurrentActiveGroupAchievementKeys();
            // RowsCount has to be set before the loop because each row's y position is computed
            // from it; a null list gives zero rows.
            Scroller.RowsCount = group != null ? group.Count : 0;


            if( group != null ) {
                for( int row = 0; row < group.Count; row++ ) {

                    string achievementKey = group[row];

                    // Rows run downward from the top, one LineHeight apart; for example, with 3
                    // rows and LineHeight 55, rows 0, 1 and 2 get y = 173, 118 and 63.
                    int anchorY = Scroller.RowsCount * Scroller.LineHeight - row * Scroller.LineHeight + 8; // second number is top edge adjustment for the vertical center of the group of 3 items
                    CCSprite achievementCheckBoxImage = null;

                    if( achievements.IsAchievementUnlocked( achievementKey ) ) {
                        achievementCheckBoxImage = new CCSprite( "sprite_ui_checkbox_checked.png" );
                    } else {
                        achievementCheckBoxImage = new CCSprite( "sprite_ui_checkbox_unchecked.png" );
                    }

                    // A top-left anchor puts the box's top edge at anchorY, level with the top of
                    // the title label added next, which uses the same anchor.
                    achievementCheckBoxImage.AnchorPoint = new CCPoint( 0, 1 );
                    achievementCheckBoxImage.Position = new CCPoint( 15, anchorY );
                    Scroller.AddChild( achievementCheckBoxImage );

                    string achievementTitle = achievements.GetAchievementTextForKey( achievementKey );
                    string achievementDescription = achievements.GetAchievementDescriptionForKey( achievementKey );
                    AddAchievementText( achievementTitle, achievementDescription, 45, anchorY );

                }
                // Called once, after every row has been added.
                UpdateScrollerSize();
            } else {
                CCSizeI windowSize = SceneManager.Current.GameView.DesignResolution;
                // Goes on this layer rather than the scroller, centred horizontally at y 180.
                AddDefaultLabel("All achievements unlocked!", windowSize.Width/2, 180);
            }
        }

        /// <summary>
        /// Adds two top-left anchored bitmap labels to the scroller: the title at half scale and
        /// the description at three-eighths scale 18 units lower, both multiplied by FontScale. For
        /// example, a row at y 173 has its description's top at 155 and its text starting 45 units
        /// from the left, to the right of the checkbox at 15.
        /// </summary>
        public void AddAchievementText( string title, string description, int positionX, int positionY )
        {

            CCLabel label = new CCLabel( SceneManager.Current.Font, title, CCSize.Zero, CCLabelFormat.BitMapFont );
            label.AnchorPoint = new CCPoint( 0, 1 );
            label.Opacity = 255;
            label.Tag = 22;
            label.Scale = 0.5f * SceneManager.Current.FontScale;
            label.Position = new CCPoint( positionX, positionY );

            Scroller.AddChild( label );

            CCLabel subLabel = new CCLabel( SceneManager.Current.Font, description, CCSize.Zero, CCLabelFormat.BitMapFont );
            subLabel.AnchorPoint = new CCPoint( 0, 1 );
            subLabel.Opacity = 255;
            subLabel.Tag = 22;
            subLabel.Scale = 0.375f * SceneManager.Current.FontScale;
            subLabel.Position = new CCPoint( positionX, positionY - 18 );
            Scroller.AddChild( subLabel );
        }


        /// <summary>
        /// Unlike AddAchievementText, centres the label on its position and adds it to the layer
        /// instead of the scroller, so it does not scroll with the rows.
        /// </summary>
        public void AddDefaultLabel( string text, int positionX, int positionY ) {
            CCLabel label = new CCLabel( SceneManager.Current.Font, text, CCSize.Zero, CCLabelFormat.BitMapFont );
            label.AnchorPoint = new CCPoint( 0.5f, 0.5f );
            label.Opacity = 255;
            label.Tag = 22;
            label.Scale = 0.5f * SceneManager.Current.FontScale;
            label.Position = new CCPoint( positionX, positionY );

            AddChild( label );
        }
    }
}
