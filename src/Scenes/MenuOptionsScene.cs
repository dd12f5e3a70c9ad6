/*
 * Menu scene showing the options layer, relying on MenuBaseScene to forward InitMenu and
 * transition events.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Layers.Menu;

namespace Obnelio.ToadsWorld.Scenes
{
    public class MenuOptionsScene : MenuBaseScene
    {
        public MenuOptionsScene( CCGameView gameView ) : base( gameView ) {

            _menuLayer = new MenuOptionsLayer();
            AddChild( _menuLayer );
        }
    }
}
