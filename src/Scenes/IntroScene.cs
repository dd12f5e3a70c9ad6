/*
 * Intro scene holding the one-second splash layer that initializes the game and opens the main
 * menu.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Layers.Menu;

namespace Obnelio.ToadsWorld.Scenes
{
    public class IntroScene : CCScene
    {
		private CCLayer _introLayer;

		public IntroScene( CCGameView gameView ) : base( gameView ) {

			_introLayer = new IntroLayerWithoutDelay();
			AddChild( _introLayer );
		}
	}
}
