/*
 * Builds the input-options screen: a background, a panel with a control-switch toggle and, only
 * when a keyboard or gamepad is detected, labelled rebinding widgets for jump and move. Each
 * widget's callback writes its new value straight into SettingsManager.Current. Nothing is
 * persisted until one of the two navigation buttons calls SaveSettings before changing scene. The
 * constructor registers the interactive elements with the base layer in top-to-bottom screen order
 * and calls InitItems only after all of them are registered.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Helpers;

namespace Obnelio.ToadsWorld.Layers.Menu
{
	public class MenuInputOptionsLayer : MenuBaseLayer
	{
		/// <summary>
		/// Kept as fields so ToggleUserControls can compare the toggle's SelectedItem against them
		/// by reference to tell which switch state is shown.
		/// </summary>
		CCMenuItemSpriteOverlay _userControlSwitchOnItem;
		CCMenuItemSpriteOverlay _userControlSwitchOffItem;

		public MenuInputOptionsLayer () : base ()
		{
			var screenSize = SceneManager.Current.GameView.DesignResolution;

			// Background image
			var background = new CCSprite ("sprite_ui_menu_background2.png") {
				Position = new CCPoint (0, screenSize.Height / 2),
				AnchorPoint = new CCPoint (0, 0.5f)
			};
			AddChild (background);

			// Centered horizontally at height 184; every row added below is placed in this panel's
			// local coordinates.
			var panel = new CCSprite("sprite_ui_background1.png")
			{
				Position = new CCPoint(screenSize.Width / 2, 184)
			};

			AddChild(panel);

			var userControlsText = new CCSprite ("sprite_text_menu_switch_controls.png") {
				Position = new CCPoint (20, 200),
				AnchorPoint = new CCPoint (0, 0.5f)
			};

			panel.AddChild (userControlsText);

			// These stay null without a keyboard; the later block that reads their Y positions
			// runs under the same IsKeyboardPresent check, so they are not read while null.
			CCSprite keyboardKeyJumpText = null;
			CCSprite keyboardKeyMoveText = null;
			// Label rows sit 42 units apart on the panel (200, 158, 116, 74, 32), and each row
			// keeps its fixed height even when the other device type is absent.
			if (CCDevice.IsKeyboardPresent) {
				// Text sprites for key bindings
				keyboardKeyJumpText = new CCSprite ("sprite_text_menu_keyboard_jump.png") {
					Position = new CCPoint (20, 158),
					AnchorPoint = new CCPoint (0, 0.5f)
				};
				panel.AddChild (keyboardKeyJumpText);

				keyboardKeyMoveText = new CCSprite ("sprite_text_menu_keyboard_move.png") {
					Position = new CCPoint (20, 116),
					AnchorPoint = new CCPoint (0, 0.5f)
				};
				panel.AddChild (keyboardKeyMoveText);
			}

			CCSprite gamepadButtonJumpText = null;
			CCSprite gamepadButtonMoveText = null;
			if (CCDevice.IsGamepadPresent) {
				// Text sprites for button bindings
				gamepadButtonJumpText = new CCSprite ("sprite_text_menu_gamepad_jump.png") {
					Position = new CCPoint (20, 74),
					AnchorPoint = new CCPoint (0, 0.5f)
				};
				panel.AddChild (gamepadButtonJumpText);

				gamepadButtonMoveText = new CCSprite ("sprite_text_menu_gamepad_move.png") {
					Position = new CCPoint (20, 32),
					AnchorPoint = new CCPoint (0, 0.5f)
				};
				panel.AddChild (gamepadButtonMoveText);
			}

			// Menu items to a control switch
			_userControlSwitchOnItem = new CCMenuItemSpriteOverlay (
				new CCSprite ("sprite_button_switch_on.png"),
				new CCSprite ("sprite_button_switch_on.png"),
				null);
			_userControlSwitchOffItem = new CCMenuItemSpriteOverlay (
				new CCSprite ("sprite_button_switch_off.png"),
				new CCSprite ("sprite_button_switch_off.png"),
				null);
			// The toggle's index follows the argument order: 0 is the on item and 1 is the off
			// item.
			CCMenuItemToggle userControlToggle = new CCMenuItemToggle (
				ToggleUserControls,
				_userControlSwitchOnItem,
				_userControlSwitchOffItem);
			// A stored UserControlSwitched of true selects index 0 and shows the switch as on;
			// false selects index 1.
			userControlToggle.SelectedIndex = SettingsManager.Current.UserControlSwitched ? 0 : 1;
			CCMenu userControlSwitch = new CCMenu (userControlToggle);
			userControlSwitch.ContentSize = userControlToggle.ContentSize;
			// x is the panel width minus 20 minus half the switch width, e.g. a 600-wide panel and
			// an 80-wide switch give 540; y matches the user-controls label row.
			userControlSwitch.Position = new CCPoint (panel.ContentSize.Width - 20 - userControlSwitch.ContentSize.Width / 2, userControlsText.Position.Y);
			userControlSwitch.AnchorPoint = new CCPoint(1, 0.5f);
			panel.AddChild (userControlSwitch);

			// Text bindings for key-input and button-input
			CCInputAssignKeyboardKey buttonKeyboardKeyJump = null, buttonKeyboardKeyMove = null;
			if (CCDevice.IsKeyboardPresent) {
				// Buttons for key bindings
				buttonKeyboardKeyJump = new CCInputAssignKeyboardKey (SceneManager.Current.Font, SettingsManager.Current.KeyboardKeyJumpString, OnKeyboardKeyJumpAssigned);
				// Anchor x of 1 with x at panel width minus 20 keeps the key text right-aligned,
				// so longer key names grow leftward toward the label.
				buttonKeyboardKeyJump.Position = new CCPoint (panel.ContentSize.Width - 20, keyboardKeyJumpText.Position.Y);
				buttonKeyboardKeyJump.AnchorPoint = new CCPoint (1, 0.5f);
				panel.AddChild (buttonKeyboardKeyJump);

				buttonKeyboardKeyMove = new CCInputAssignKeyboardKey (SceneManager.Current.Font, SettingsManager.Current.KeyboardKeyMoveString, OnKeyboardKeyMoveAssigned);
				buttonKeyboardKeyMove.Position = new CCPoint (panel.ContentSize.Width - 20, keyboardKeyMoveText.Position.Y);
				buttonKeyboardKeyMove.AnchorPoint = new CCPoint (1, 0.5f);
				panel.AddChild (buttonKeyboardKeyMove);
			}
				
			CCInputAssignGamepadButton buttonGamepadButtonJump = null, buttonGamepadButtonMove = null;
			if (CCDevice.IsGamepadPresent) {
				// Buttons for button bindings
				buttonGamepadButtonJump = new CCInputAssignGamepadButton (SceneManager.Current.Font, SettingsManager.Current.GamepadButtonJumpString, OnGamepadButtonJumpAssigned);
				buttonGamepadButtonJump.Position = new CCPoint (panel.ContentSize.Width - 20, gamepadButtonJumpText.Position.Y);
				buttonGamepadButtonJump.AnchorPoint = new CCPoint (1, 0.5f);
				panel.AddChild (buttonGamepadButtonJump);

				buttonGamepadButtonMove = new CCInputAssignGamepadButton (SceneManager.Current.Font, SettingsManager.Current.GamepadButtonMoveString, OnGamepadButtonMoveAssigned);
				buttonGamepadButtonMove.Position = new CCPoint (panel.ContentSize.Width - 20, gamepadButtonMoveText.Position.Y);
				buttonGamepadButtonMove.AnchorPoint = new CCPoint (1, 0.5f);
				panel.AddChild (buttonGamepadButtonMove);
			}

			// Navigation-Buttons
			CCMenuItemSpriteOverlay goToMainMenu = new CCMenuItemSpriteOverlay (
				new CCSprite ("sprite_ui_button1_normal.png"),
				new CCSprite ("sprite_ui_button1_pressed.png"),
				GoToMainMenu);
			goToMainMenu.SetOverlayImage (new CCSprite ("sprite_text_button_back.png"));

			CCMenuItemSpriteOverlay goToOptions = new CCMenuItemSpriteOverlay (
				new CCSprite ("sprite_ui_button1_normal.png"),
				new CCSprite ("sprite_ui_button1_pressed.png"),
				GoToOptions);
			goToOptions.SetOverlayImage (new CCSprite ("sprite_text_button_options.png"));

			CCMenu switchMenu = new CCMenu (goToMainMenu, goToOptions);
			// Places the back and options buttons side by side, 20 units apart, centered 36 units
			// above the bottom of the screen.
			switchMenu.AlignItemsHorizontally (20);
			switchMenu.Position = new CCPoint (screenSize.Width / 2, 36);
			AddChild (switchMenu);

			// Registration order follows the screen from top to bottom, and the device-specific
			// widgets are added only when their device was found above.
			AddInputElement (userControlToggle);
			if (CCDevice.IsKeyboardPresent) {
				AddInputElements (buttonKeyboardKeyJump, buttonKeyboardKeyMove);
			}
			if (CCDevice.IsGamepadPresent) {
				AddInputElements (buttonGamepadButtonJump, buttonGamepadButtonMove);
			}
			AddInputElements (goToMainMenu, goToOptions);

			InitItems ();
		}

		#region Button functions

		/// <summary>
		/// Reads the toggle's SelectedItem and stores true for the on item and false for the off
		/// item; any other item leaves the setting unchanged.
		/// </summary>
		void ToggleUserControls (object sender)
		{
			CCAudioEngine.SharedEngine.PlayEffect ("Sounds/sound_menu_button.wav");

			CCMenuItemToggle toggle = (CCMenuItemToggle)sender;
			if (toggle.SelectedItem == _userControlSwitchOnItem) {
				SettingsManager.Current.UserControlSwitched = true;
			} else if (toggle.SelectedItem == _userControlSwitchOffItem) {
				SettingsManager.Current.UserControlSwitched = false;
			}
		}

		/// <summary>
		/// Like the three handlers after it, this only updates the in-memory setting; the value is
		/// written out when GoToMainMenu or GoToOptions calls SaveSettings.
		/// </summary>
		void OnKeyboardKeyJumpAssigned (string key)
		{
			SettingsManager.Current.KeyboardKeyJumpString = key;
		}

		void OnKeyboardKeyMoveAssigned (string key)
		{
			SettingsManager.Current.KeyboardKeyMoveString = key;
		}

		void OnGamepadButtonJumpAssigned (string button)
		{
			SettingsManager.Current.GamepadButtonJumpString = button;
		}

		void OnGamepadButtonMoveAssigned (string button)
		{
			SettingsManager.Current.GamepadButtonMoveString = button;
		}


		/// <summary>
		/// Saves first, so every change made on this screen is persisted before the main menu scene
		/// replaces it.
		/// </summary>
		void GoToMainMenu (object sender)
		{
			SettingsManager.Current.SaveSettings ();

			CCAudioEngine.SharedEngine.PlayEffect ("Sounds/sound_menu_button.wav");

			SceneManager.Current.StartMainMenuSceneFromSubMenu ();
		}

		/// <summary>
		/// Same save-then-leave order as GoToMainMenu, but returns to the options scene without a
		/// transition.
		/// </summary>
		void GoToOptions (object sender)
		{
			SettingsManager.Current.SaveSettings ();

			CCAudioEngine.SharedEngine.PlayEffect ("Sounds/sound_menu_button.wav");

			SceneManager.Current.StartOptionsSceneWithoutTransition ();
		}

		#endregion
	}
}
