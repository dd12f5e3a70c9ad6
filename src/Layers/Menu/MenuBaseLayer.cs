/*
 * Base menu layer that keeps four decorative MenuMosquito nodes flying right to left. InitItems
 * creates them, OnMenuTransitionStart hides them, and OnMenuTransitionEnd puts each at a random x
 * of 520 to 1000 and y of 80 to 280, shows it and starts the per-frame Tick. InitItems must run
 * before the transition calls or Tick, which index the list directly.
 */
using System;
using System.Collections.Generic;
using Box2D.Controllers;
using CocosSharp;
using Obnelio.ToadsWorld.Helpers;
using Box2D.Common;
using Obnelio.ToadsWorld.Objects.Items;

namespace Obnelio.ToadsWorld.Layers.Menu
{
    public class MenuBaseLayer : MenuBaseInputLayer
    {
		private List<MenuMosquito> _mosquitos;

		public MenuBaseLayer() {
		}

		public virtual void InitMenu() {
		}

		public void InitItems() {
			_mosquitos = new List<MenuMosquito>();

			for ( int row = 0; row < 4; row++ ) {
				MenuMosquito menuMosquito = new MenuMosquito();
				AddChild( menuMosquito );

				_mosquitos.Add( menuMosquito );
			}
		}

		public void OnMenuTransitionStart() {
			for ( int row = 0; row < 4; row++ ) {
				_mosquitos[row].Visible = false;
			}
		}

		public void OnMenuTransitionEnd() {

			for ( int row = 0; row < 4; row++ ) {
				MenuMosquito mosquito = _mosquitos[row];
				mosquito.Position = new CCPoint((float) (SceneManager.Random.NextDouble()* 480.0 + 520.0), (float) (SceneManager.Random.NextDouble()* 200.0 + 80.0) );
                mosquito.Visible = true;
				mosquito.StartAnimation();
			}

			Schedule( Tick );
		}

		public void Tick( float dt ) {

			for ( int row = 0; row < 4; row++ ) {
				MenuMosquito mosquito = _mosquitos[row];
				mosquito.Position = new CCPoint(mosquito.Position.X - mosquito.Speed, mosquito.Position.Y);

				// Each frame a mosquito moves left by its Speed; once past x -520 it is respawned
				// at a random spot in the same range used at transition end.
				if (mosquito.Position.X < -520.0f)
                {
                    mosquito.Position = new CCPoint((float) (SceneManager.Random.NextDouble()*480.0 + 520.0), (float) (SceneManager.Random.NextDouble()*200.0 + 80.0) );
                }
			}
		}
	}
}
