/*
 * Menu scene whose layer is the achievements screen; MenuBaseScene forwards InitMenu and
 * transition events to it.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Layers.Menu;

namespace Obnelio.ToadsWorld.Scenes
{
    public class MenuAchievementsScene : MenuBaseScene
    {
        public MenuAchievementsScene( CCGameView gameView ) : base( gameView ) {

            _menuLayer = new MenuAchievementsLayer();
            AddChild( _menuLayer );
        }
    }
}
