/*
 * Main menu scene; its MenuLayer receives InitMenu and transition events through MenuBaseScene.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Layers.Menu;

namespace Obnelio.ToadsWorld.Scenes
{
    public class MenuScene : MenuBaseScene
    {
        public MenuScene( CCGameView gameView ) : base( gameView ) { 

            _menuLayer = new MenuLayer();
            AddChild(_menuLayer); 
        }
	}
}
