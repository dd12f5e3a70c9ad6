/*
 * Menu scene showing the input options layer; MenuBaseScene forwards InitMenu and transition
 * events to it.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Layers.Menu;

namespace Obnelio.ToadsWorld.Scenes
{
    public class MenuInputOptionsScene : MenuBaseScene
    {
        public MenuInputOptionsScene(CCGameView gameView) : base(gameView) {

            _menuLayer = new MenuInputOptionsLayer();
            AddChild(_menuLayer);
        }

    }
}
