/*
 * Base for menu scenes: subclasses assign _menuLayer in their constructor, and the scene forwards
 * InitMenu, the enter event and the transition-finished event to it.
 */
using Box2D.Collision;
using CocosSharp;
using Obnelio.ToadsWorld.Layers.Menu;

namespace Obnelio.ToadsWorld.Scenes
{
    public class MenuBaseScene : CCScene
    {
		public MenuBaseLayer _menuLayer;

		public MenuBaseScene( CCGameView gameView ) : base( gameView ) { }

		public void InitMenu() {
			_menuLayer.InitMenu();
		}

		public override void OnEnter() {
			base.OnEnter();
			_menuLayer.OnMenuTransitionStart();
		}

		public override void OnEnterTransitionDidFinish() {
			base.OnEnterTransitionDidFinish();
			_menuLayer.OnMenuTransitionEnd();
		}
	}
}
