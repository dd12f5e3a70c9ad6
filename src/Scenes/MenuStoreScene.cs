/*
 * Menu scene showing the store layer, with InitMenu and transitions forwarded by MenuBaseScene.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Layers.Menu;

namespace Obnelio.ToadsWorld.Scenes
{
    public class MenuStoreScene : MenuBaseScene
    {
        public MenuStoreScene(CCGameView gameView) : base(gameView) {

            _menuLayer = new MenuStoreLayer();
            AddChild(_menuLayer);
        }
    }
}
