/*
 * Menu scene showing the high score layer, with InitMenu and transitions forwarded by
 * MenuBaseScene.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Layers.Menu;

namespace Obnelio.ToadsWorld.Scenes
{
    public class MenuHighScoreScene : MenuBaseScene
    {
        public MenuHighScoreScene( CCGameView gameView ) : base( gameView ) {

            _menuLayer = new MenuHighScoreLayer();
            AddChild( _menuLayer );
        }
	}
}
