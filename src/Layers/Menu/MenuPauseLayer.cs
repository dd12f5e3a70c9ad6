/*
 * Shows a pause panel centred on screen, with three stacked buttons: resume, restart and main
 * menu. Each handler plays the button sound and then hands control to SceneManager.Current.
 * Restart and main menu both call ResetGame before changing scene, while resume returns to the
 * game scene without resetting.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Helpers;

namespace Obnelio.ToadsWorld.Layers.Menu
{
	public class MenuPauseLayer : MenuBaseInputLayer
	{
		public MenuPauseLayer()
		{
			var mainResolution = SceneManager.Current.GameView.DesignResolution;

			// setup background
			var panel = new CCSprite("sprite_ui_background3.png");
			panel.Position = new CCPoint(mainResolution.Width / 2, mainResolution.Height / 2);
			AddChild(panel);

			// setup title
			var titleText = new CCSprite("sprite_text_menu_game_paused.png");
			// Centred horizontally, 40 units below the panel's top edge.
			titleText.Position = new CCPoint(panel.ContentSize.Width / 2, panel.ContentSize.Height - 40);
			panel.AddChild(titleText);

			// setup menu items
			var resumeButton = new CCMenuItemSpriteOverlay(
				new CCSprite("sprite_ui_button1_normal.png"),
				new CCSprite("sprite_ui_button1_pressed.png"),
				ResumeGame
			);
			resumeButton.SetOverlayImage(new CCSprite("sprite_text_button_resume.png"));

			var restartButton = new CCMenuItemSpriteOverlay(
				new CCSprite("sprite_ui_button1_normal.png"),
				new CCSprite("sprite_ui_button1_pressed.png"),
				RestartGame
			);
			restartButton.SetOverlayImage(new CCSprite("sprite_text_button_restart.png"));

			var menuButton = new CCMenuItemSpriteOverlay(
				new CCSprite("sprite_ui_button1_normal.png"),
				new CCSprite("sprite_ui_button1_pressed.png"),
				MenuGame
			);
			menuButton.SetOverlayImage(new CCSprite("sprite_text_button_menu.png"));

			var buttons = new CCMenu(resumeButton, restartButton, menuButton);
			buttons.AlignItemsVertically(10);
			// The buttons are spaced 10 units apart and centred on the panel, 20 units below its
			// middle.
			buttons.Position = new CCPoint(panel.ContentSize.Width / 2, panel.ContentSize.Height / 2 - 20);
			panel.AddChild(buttons);

			AddInputElements(resumeButton, restartButton, menuButton);
		}

		public void ResumeGame(object sender)
		{
			CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
			SceneManager.Current.ResumeToGameScene();
		}

		public void RestartGame(object sender)
		{
			CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
			// Reset runs before the level scene starts, so the restart begins from the reset
			// state.
			SceneManager.Current.ResetGame();
			SceneManager.Current.StartNextLevelScene();
		}

		public void MenuGame(object sender)
		{
			CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
			SceneManager.Current.ResetGame();
			SceneManager.Current.StartMainMenuScene();
		}
	}
}
