/*
 * Menu scene showing the help layer; MenuBaseScene forwards InitMenu and transition events to it.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Layers.Menu;

namespace Obnelio.ToadsWorld.Scenes
{
    public class MenuHelpScene : MenuBaseScene
    {
        public MenuHelpScene( CCGameView gameView ) : base( gameView ) {

            _menuLayer = new MenuHelpLayer();
            AddChild( _menuLayer );
        }
	}
}
