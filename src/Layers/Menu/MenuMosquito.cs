/*
 * A menu decoration node holding one mosquito sprite with a looping three-frame animation and a
 * random Speed from 0.5 up to, but not including, 1.5. The animation is built once in the
 * constructor and only starts when StartAnimation is called.
 */
using System;
using CocosSharp;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Layers.Menu
{
	public class MenuMosquito : CCNode
	{
		CCRepeatForever _mosquitoAction;
		CCSprite _mosquito;

		public float Speed { get; set; }
		
		public MenuMosquito () : base()
		{
			Speed = (float) SceneManager.Random.NextDouble() + 0.5f;
			_mosquito = new CCSprite (String.Format ("sprite_mosquito_{0}.png", 1));
			AddChild (_mosquito);

			var frames = new List<CCSpriteFrame> ();
			for (int i = 1; i <= 3; i++) {
				frames.Add (CCSpriteFrameCache.SharedSpriteFrameCache [String.Format ("sprite_mosquito_{0}.png", i)]);
			}

			var animation = new CCAnimation (frames, 0.04f) {
				RestoreOriginalFrame = false
			};
			// Three frames at 0.04 s give a 0.12 s loop. The same action instance is reused by
			// every StartAnimation call.
			_mosquitoAction = new CCRepeatForever (new CCAnimate (animation));
		}

		public void StartAnimation ()
		{
			// Stops any current action first so only one copy of the loop runs on the sprite.
			_mosquito.StopAllActions ();
			_mosquito.RunAction (_mosquitoAction);
		}
	}
}
