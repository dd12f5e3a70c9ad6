/*
 * Shows the centered splash image, then after one second runs SceneManager.Current.Init on the
 * main thread and opens the main menu; Tick unschedules itself first, so it runs once.
 */
using System;
using CocosSharp;

namespace Obnelio.ToadsWorld.Layers.Menu
{
    public class IntroLayerWithoutDelay : CCLayer
    {

		public IntroLayerWithoutDelay () {

			CCSizeI designResolution = SceneManager.Current.GameView.DesignResolution;

			CCSprite sprite = new CCSprite( String.Format( "{0}/splashscreen.png", SceneManager.Current.ImagePath ) );
			sprite.Position = new CCPoint( designResolution.Width / 2, designResolution.Height / 2 );
			AddChild( sprite );


			Schedule(Tick, 1);
		}

		public void Tick( float dt ) {
			Unschedule(Tick);

            SceneManager.Current.Init();
			SceneManager.Current.StartMainMenuScene();
		}
	}
}
